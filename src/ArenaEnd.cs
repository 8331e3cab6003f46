/*
 * Shows the arena battle result. Start binds the buttons and plays the win or lose clip. The
 * public ShowInfo picks the win or fail layout and records each object it shows in CurPanelItems.
 * On the first result of a day it writes the daily reward parameters, then adds a PanelLoader. The
 * static reward fields are shared state read by WinShow, which clears mIsReward after using it.
 * The cost button toggles between the battle statistics view and this panel by hiding or showing
 * CurPanelItems and swapping its label key. The over button closes the battle behind a curtain and
 * fires the battle-end event.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaEnd : MonoBehaviour {

    public GameObject Win;
    public GameObject Failed;
    public GameObject FightCostBtn;
    public GameObject OverBtn;
    public GameObject ReplayBtn;
    public GameObject ShareBtn;
    public GameObject RewardObj;
    public UILabel RewardSorce;
    public UILabel RewardTitle;
    //赢的时候,变化情况
    public GameObject ChangeUp;
    public GameObject ChangeDown;
    public GameObject NoChange;
    //my
    public UILabel MyLevel;
    public UILabel MyName;
    public UILabel MyRank;
    public UILabel MyPower;
    //sel
    public UILabel TargetLvel;
    public UILabel TargetName;
    public UILabel TargetRank;
    public UILabel TargetPower;
    //change
    public UILabel Level;
    public UILabel Name;
    public UILabel Rank;
    public UILabel NoChange_MyPower;
    public UILabel NoChange_EnemyPower;
    public UILabel NoChange_MyName;
    public UILabel NoChange_EnemyName;
    public UILabel MyRank1;
    public UILabel UpRank;
    public UILabel MaxRank;
    public UILabel RewardMoney;

    //Only Rank:
    public GameObject RankObj;
    public GameObject RankTitleObj;
    public Vector3 OnlyRankPos;
    public Vector3 RankPos;
    public Vector3 RewardPos;
    public GameObject Rankbackgroung;

    /// <summary>
    /// Objects that ShowInfo made visible; the cost button hides and reshows exactly this list, so
    /// an object activated but not added here stays on screen over the statistics view.
    /// </summary>
    public List<GameObject> CurPanelItems = new List<GameObject>();  

    /// <summary>
    /// Static reward state: when mIsReward is set, WinShow shows the best rank, rank gain and
    /// currency amount, then resets the flag.
    /// </summary>
    public static bool mIsReward = false;
    public static int mCurrencyType = -1;
    public static int mCurrency = 0;
    public static ushort mMaxRank = 0;
    public static ushort mUpRank = 0;

    /// <summary>
    /// Set by ShowLostCallBack to the object the statistics UI hands back; OnDestroy hides that UI
    /// only when this is non-null.
    /// </summary>
    private GameObject mLostList = null;

    /// <summary>
    /// Toggle for the cost button: true while the statistics view replaces this panel.
    /// </summary>
    private bool showLostList = false;

    /// <summary>
    /// Localization keys written onto the cost button's label: normalID while this panel shows,
    /// returnID while the statistics view shows.
    /// </summary>
    public int normalID = 10200;
    public int returnID = 11080;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(FightCostBtn).onClick = FightCoastOnClick;
        UIEventListener.Get(OverBtn).onClick = FightOverBtnOnClick;
        UIEventListener.Get(ReplayBtn).onClick = ReplayBtnOnClick;

        // The clip is chosen from the battle outcome before Play is called on the shared audio
        // source.
        if (BattleManager.BattleWin)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightwin;
        }
        else
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightfaile;
        }
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    public void ShowInfo()
    {
        if (BattleManager.BattleWin)   //成功的界面
        {
            Win.SetActive(true);
            WinShow();
        }
        else    //失败的界面
        {
            Failed.SetActive(true);
            FailedShow();
        }

        // A zero reward day means the daily first reward has not been set up yet. In that case the
        // reward flag becomes 1, the day field takes today's day count from server time, and the
        // hour field takes the configured begin time.
        int nFirstReward = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD_DAY.mIndex,
                                                                GameMD.MD_ARENA_REWARD_DAY.mStart,
                                                                GameMD.MD_ARENA_REWARD_DAY.mLen); 
        if (nFirstReward == 0)  //设置每天可领取的首次奖励
        {
            int nCurDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
            int nArenaRewardBeginTime = (int)GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex,GameMD.MD_ARENA_REWARD.mStart,GameMD.MD_ARENA_REWARD.mLen,1);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD_DAY.mIndex, GameMD.MD_ARENA_REWARD_DAY.mStart, GameMD.MD_ARENA_REWARD_DAY.mLen, (uint)nCurDayCount);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD_HOUR.mIndex, GameMD.MD_ARENA_REWARD_HOUR.mStart, GameMD.MD_ARENA_REWARD_HOUR.mLen, (uint)nArenaRewardBeginTime);
        }
        // The loader is added only after every label and layout is filled.
        this.gameObject.AddComponent<PanelLoader>();
    }
        
    private void FightOverBtnOnClick(GameObject go)
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    private void ReplayBtnOnClick(GameObject go)
    {
        Curtain.ShowCurtain(RePlayBattle);
    }

    private void RePlayBattle()
    {
        BattlePlayer.RePlayBattle();
    }

    private void WinShow()
    {
        // A rank that differs from the one saved before the fight gets the before/after view with
        // both players; an unchanged rank gets the NoChange block.
        if (Player.PlayerBase.mOldRank != Player.PlayerBase.mRank)
        {
            MyLevel.text = Player.PlayerBase.muLevel.ToString();
            MyName.text = Player.PlayerBase.mszName;
            MyRank.text = (Player.PlayerBase.mRank + 1).ToString();

            TargetLvel.text = ArenaMainUI.ArenaTargeData.mLevel.ToString();
            TargetName.text = ArenaMainUI.ArenaTargeData.mszName;
            // A negative previous rank is shown as "-"; otherwise it is shown one-based.
            if (Player.PlayerBase.mOldRank < 0)
            {
                TargetRank.text = "-";
            }
            else
            {
                TargetRank.text = (Player.PlayerBase.mOldRank + 1).ToString();
            }

            // Name labels are passed as null so only the two power values are written; the names
            // were set above.
            Set2BattleForce(null, MyPower, null, TargetPower);


            RankTitleObj.SetActive(true);
            Rankbackgroung.SetActive(true);

            CurPanelItems.Add(RankTitleObj);
        }
        else //换在同一位置
        {
            NoChange.SetActive(true);
            ChangeUp.SetActive(false);
            ChangeDown.SetActive(false);

            RankTitleObj.SetActive(false);
            Rankbackgroung.SetActive(false);


            CurPanelItems.Add(NoChange);

            Level.text = Player.PlayerBase.muLevel.ToString();
            Name.text = Player.PlayerBase.mszName;
            Rank.text = (Player.PlayerBase.mRank + 1).ToString();

            Set2BattleForce(NoChange_MyName, NoChange_MyPower, NoChange_EnemyName, NoChange_EnemyPower);
        }

        // With a pending reward, the reward block is shown and filled and the rank and reward
        // blocks move to their paired positions. The flag is cleared so a later result shows no
        // reward unless it is set again.
        if (mIsReward)//控制提升排名提升了多少
        {
            RewardObj.SetActive(true);
            CurPanelItems.Add(RewardObj);

            MyRank1.text = (Player.PlayerBase.mRank + 1).ToString();
            MaxRank.text = (mMaxRank+1).ToString();
            UpRank.text = mUpRank.ToString();
            RewardMoney.text = mCurrency.ToString();
            mIsReward = false;

            RankObj.transform.localPosition = new Vector3(RankPos.x, RankPos.y, RankPos.z);
            RewardObj.transform.localPosition = new Vector3(RewardPos.x, RewardPos.y, RewardPos.z);
        }
        else
        {
            // Without a reward, the rank block and the NoChange block both take the single-block
            // position.
            RankObj.transform.localPosition = new Vector3(OnlyRankPos.x, OnlyRankPos.y, OnlyRankPos.z);
            NoChange.transform.localPosition = new Vector3(OnlyRankPos.x, OnlyRankPos.y, OnlyRankPos.z);
        }

        CurPanelItems.Add(RankObj);

        // Score reward equals the configured battle score times the VIP table's arena factor for
        // the player's VIP level; for example 10 and 2 show "20".
        uint SorceRewardCoe = (uint)Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).miArenaReward;
        RewardSorce.text = string.Empty + (GameConfigField.GetValue(GameConfigKeys.ArenaBattleSorce) * SorceRewardCoe);
        CurPanelItems.Add(RewardSorce.gameObject);
        CurPanelItems.Add(RewardTitle.gameObject);

    }

    private void FailedShow()
    {
        NoChange.SetActive(true);
        CurPanelItems.Add(NoChange);
        Level.text = Player.PlayerBase.muLevel.ToString();
        Name.text = Player.PlayerBase.mszName;
        Rank.text = (Player.PlayerBase.mRank + 1).ToString();

        Set2BattleForce(NoChange_MyName, NoChange_MyPower, NoChange_EnemyName, NoChange_EnemyPower);

        NoChange.transform.localPosition = new Vector3(OnlyRankPos.x, OnlyRankPos.y, OnlyRankPos.z);
    }

    /// <summary>
    /// Curtain callback. It closes the battle player, hides the curtain and ends the battle. It
    /// then reports the win or lose achievement event and fires OnBattleEnd carrying the deploy id.
    /// </summary>
    public void CurtainReady()
    {
        BattlePlayer.Close();
        Curtain.HideCurtain();
        BattleDelegate.OnBattleEnd();
        uint result = (uint)ARENA_RESULT.ARENA_RESULT_WIN;
        if (BattleManager.BattleWin == false)
        {
            result = (uint)ARENA_RESULT.ARENA_RESULT_LOSE;
        }
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_WIN, result, 0L);
        //通知战斗结束
        EventArgEx args = new EventArgEx();
        args.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, args);
    }

    private void OnDestroy()
    {
        // The statistics UI is hidden only if it reported its object through ShowLostCallBack.
        if (mLostList != null)
        {
            BattleStatisticUI.Hide();
            mLostList = null;
        }
    }

    /// <summary>
    /// Each click flips between the statistics view and this panel, swapping the visible items and
    /// the button label together.
    /// </summary>
    private void FightCoastOnClick(GameObject go)
    {
        if (!showLostList)
        {
            showLostList = true;
            BattleStatisticUI.Show(false, ShowLostCallBack,gameObject);
            HideCurrentPanel();
            ShowExtraState();
        }
        else
        {
            showLostList = false;
            BattleStatisticUI.Hide();
            ShowCurrentPanel();
            ShowNormalState();
        }
               
    }

    void  ShowCurrentPanel()
    {
        foreach (GameObject obj in CurPanelItems)
        {
            obj.SetActive(true);
        }
    }

    void HideCurrentPanel()
    {
        foreach (GameObject obj in CurPanelItems)
        {
            obj.SetActive(false);
        }
    }

    private void ShowLostCallBack(GameObject obj)
    {
        mLostList = obj;       
    }

    private void ShowNormalState()
    {
        // Only the first UILabel under the button, inactive ones included, gets its key changed;
        // with no label nothing happens.
        UILabel[] labs = FightCostBtn.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;
        if (labs.Length > 0)
            lab = labs[0];
        if (lab != null)
        {
            lab.key = normalID;
        }
    }

    private void ShowExtraState()
    {
        UILabel[] labs = FightCostBtn.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;
        if (labs.Length > 0)
            lab = labs[0];
        if (lab != null)
        {
            lab.key = returnID;
        }
    }

    /// <summary>
    /// Writes names and powers into whichever labels are non-null. The enemy name defaults to the
    /// deploy's name and the enemy power to BattleManager.EnemyPower. PVP-defend and endless
    /// battles then replace both from their managers, and arena battles replace them from the
    /// stored target. Other battle types keep the defaults.
    /// </summary>
    private void Set2BattleForce(UILabel myNameLabel, UILabel myPowerLabel, UILabel enemyNameLabel, UILabel enemyPowerLabel)
    {
        // Empty prefix so numeric values are concatenated into strings.
        string strText = string.Empty;

        if (null != myNameLabel)
        {
            myNameLabel.text = Player.PlayerBase.mszName;
        }

        if (null != myPowerLabel)
        {
            myPowerLabel.text = strText + BattleManager.MyPower.ToString();
        }

        if (null != enemyPowerLabel)
        {
            enemyPowerLabel.text = strText + BattleManager.EnemyPower.ToString();
        }

        if (null != enemyNameLabel)
        {
            enemyNameLabel.text = Table<MapDeployField>.GetField(BattleManager.Deploy).DeployName;
        }

        //Pvp战斗的时候,得到敌我双方的名字和战力
        if (BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS || BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
        {
            if (BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
            {
                if (null != enemyNameLabel)
                {
                    enemyNameLabel.text = Singleton<PvpFubenMgr>.Instance().GetBattleName();
                }

                if (null != enemyPowerLabel)
                {
                    enemyPowerLabel.text = strText + Singleton<PvpFubenMgr>.Instance().GetBattleValue();
                }
            }
            else if (BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS)
            {
                EndlessArchive endlessArchive = Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive();

                if (null != enemyNameLabel)
                {
                    enemyNameLabel.text = endlessArchive.mSimpleArenaData.mszName;
                }

                if (null != enemyPowerLabel)
                {
                    enemyPowerLabel.text = strText + endlessArchive.mSimpleArenaData.mBattleValue;
                }
            }
        }
        else if (BattleManager.BattleLogicType == BattleLogicType.BT_ARENA)
        {
            if (null != enemyNameLabel)
            {
                enemyNameLabel.text = ArenaMainUI.ArenaTargeData.mszName;
            }

            if (null != enemyPowerLabel)
            {
                enemyPowerLabel.text = strText +  ArenaMainUI.ArenaTargeData.mBattleValue;
            }
        }
    }
}
