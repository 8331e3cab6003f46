/*
 * Drives the arena rank reward panel. Start reads the player's previous rank from the argument
 * registered for this UI, builds the first-place and own-rank reward slots, and sets the claim
 * button state and a countdown to the next reward hour. Claiming goes through the static
 * ObtainAward, which credits currencies, records the claim day and hour in player params and
 * notifies the server. Two once-a-second invokes tick the countdown and poll CheckDataOverTime;
 * when the claim period has passed, a rank request is sent. FlushRewardInfo lets callers push a
 * new rank and redraw the own-rank section, and the static mSelfOldRank is shared with
 * ObtainAward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RewardMain : MonoBehaviour
{
    /// <summary>
    /// Parent and template for the three first-place reward slots, which are stacked vertically by
    /// Firstspacing.
    /// </summary>
    public GameObject FirstParent;
    public GameObject FirstTemplate;
    public UILabel SelfRank;
    /// <summary>
    /// Container and template for the player's own reward slots; its active state also gates
    /// DrawSelfReward, which builds nothing while it is hidden.
    /// </summary>
    public GameObject SelfParaent;
    public GameObject SelfTemplate;
    public GameObject ObtainRewardBtn;
    /// <summary>
    /// Grayed whenever claiming is not possible, that is when there is no rank or the reward was
    /// already claimed.
    /// </summary>
    public UISprite BtnImage;
	public GameObject ExitBtn;
    public GameObject Tips;
    public UISprite BtnBackGround;
    /// <summary>
    /// Shows mCurTime formatted by FormatTime.
    /// </summary>
    public UILabel Countdown;
    /// <summary>
    /// NoRewardUI is shown for rank -1/-2 or a rank no table row covers; alreadyDraw is shown after
    /// a claim.
    /// </summary>
    public GameObject NoRewardUI;
    public GameObject alreadyDraw;

    /// <summary>
    /// Firstspacing is the vertical gap between first-place slots and Selfspacing the horizontal
    /// gap between own-rank slots, so with 100 the own slots sit at x = 0, 100, 200.
    /// </summary>
    public int Firstspacing = 100;
    public int Selfspacing = 100;
	/// <summary>
	/// Holds the three first-place slots at indices 0–2 followed by own-rank slots from index 3;
	/// DrawSelfReward reads indices 3–5, so DrawFirstReward must run first.
	/// </summary>
	List<GameObject> mObjList = new List<GameObject>();
    /// <summary>
    /// Seconds left until the next reward hour; FormatTime decrements it once per second.
    /// </summary>
    private int mCurTime;

    /// <summary>
    /// Zero-based rank, displayed as rank + 1; static so ObtainAward can read it without an
    /// instance.
    /// </summary>
    public static short mSelfOldRank = -2;		//小于0表示没有领取奖励或者没有参加比赛
 

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
        UIEventListener.Get(ObtainRewardBtn).onClick = OnClickObtainBtn;
        // Reads the short argument registered for this UI path when it was opened.
        mSelfOldRank = UIMgr.GetInstence().GetUIArg<short>(PathConfig.RewardUIDir, 0);

        // Player param flag where 1 means the reward of the current period was already claimed;
        // any other value leaves it claimable.
        int obtain = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart,
            GameMD.MD_ARENA_REWARD.mLen);

        // Both -2 and -1 mean no ranking; any other value is treated as a zero-based rank.
        if(mSelfOldRank == -2 || mSelfOldRank == -1)
        {
            SelfRank.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Rank5000back).mStrContent;
            NoRewardUI.SetActive(true);
            SelfParaent.SetActive(false);
            GameTool.SetImgGray(BtnImage, true);
        }
        else
        {
            // The rank is stored zero-based, so 0 displays as 1.
            SelfRank.text = (mSelfOldRank + 1).ToString();
            NoRewardUI.SetActive(false);
            if(obtain == 1)
            {
                alreadyDraw.SetActive(true);
                SelfParaent.SetActive(false);
                GameTool.SetImgGray(BtnImage, true);
            }
            else
            {
                SelfParaent.SetActive(true);
                alreadyDraw.SetActive(false);
                GameTool.SetImgGray(BtnImage, false);
            } 
        }
        
        
        // DrawFirstReward must run before DrawSelfReward because the self slots are read at
        // mObjList indices 3–5, after the three first-place slots.
        DrawFirstReward();
        DrawSelfReward();
        // The countdown is computed only when the reward has already been claimed; otherwise
        // mCurTime keeps its current value, zero on a fresh panel.
        if (obtain == 1)
        {
            //已经领取奖励
            DateTime dt = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());

            int hour = (int)GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime);

            //算出距离现在领取奖励的时间
            if (dt.Hour >= hour)
            {
                // The reward hour has passed today, so count to that hour tomorrow: with hour 21
                // at 22:30:15, (21 + 2) * 3600 - 1800 - 15 = 80985 s, which is 22:29:45.
                mCurTime = (hour + (24 - dt.Hour)) * 60 * 60 - dt.Minute * 60 - dt.Second;
            }
            else
            {
                // The reward hour is still ahead today: with hour 21 at 19:10:00, 2 * 3600 - 600 =
                // 6600 s.
                mCurTime = (hour - dt.Hour) * 60 * 60 - dt.Minute * 60 - dt.Second;
            }
        }
        // Both timers are invoked by method name, so renaming FormatTime or CheckIsObtainReward
        // stops them without a compile error; each fires at once and then every second until
        // cancelled.
        InvokeRepeating("FormatTime", 0, 1);
        InvokeRepeating("CheckIsObtainReward", 0, 1);
        gameObject.GetComponentInChildren<RewardList>().InitRewardList();
        gameObject.AddComponent<PanelLoader>();
    }
    // 领取奖励
    // true：成功
    // false：不可以领取
    static public bool ObtainAward()
    {
        int obtain = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart,
           GameMD.MD_ARENA_REWARD.mLen);
        // A claimed flag blocks a second claim before anything is granted.
        if(obtain == 1)
        {
            CommonTip.PushMsg(STRDIC_TYPE.AlreadyReward);
            return false;
        }
            

        //获得排名奖励
        int rank = mSelfOldRank;

        // Reads the static rank, so Start or FlushRewardInfo must have set it; any negative rank
        // is refused with the same tip.
        if (rank < 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.AlreadyReward);
            return false;
        }

        //查找奖励
        ArenaRewardField pReward = null;
        // Takes the first table row whose inclusive mMin..mMax range contains the zero-based rank;
        // if rows overlap, the earlier one in iteration order wins.
        foreach (ArenaRewardField File in Table<ArenaRewardField>.GetElemAt())
        {
            if (rank >= File.mMin && rank <= File.mMax)
            {
                pReward = File;
                break;
            }
        }

        if (pReward == null)
        {
            // A rank that no row covers logs an error and grants nothing.
            Debug.LogError("Find Reward Error, Rank=" + rank + "  GUID=" + Player.PlayerBase.muGUID);
            return false;
        }
        // The multiplier comes from the player's VIP row and scales only MONEY rewards: mNum1 =
        // 1000 with miArenaReward = 2 grants 2000, and a multiplier of 0 grants 0.
        uint VIP = (uint)Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).miArenaReward;
        CostAndGetTipDataList CostAndGetTipsDataList = new CostAndGetTipDataList();
        CostAndGetTipsDataList.Clear();

        // Items added between AddBegin and AddEnd form the batch that PublicReward.Show displays
        // at the end.
        PublicReward.AddBegin();
       

        // Each of the three slots is granted only when its currency is not -1, and the same amount
        // goes to the wallet, the reward popup and the get tip.
        if (pReward.mCurrency1 != -1)
        {
            uint num = pReward.mNum1;

            if(pReward.mCurrency1 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }
            Player.PlayerBase.AddCurrency((CurrencyType)pReward.mCurrency1, num);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)pReward.mCurrency1, (int)num);


			CostAndGetTipsDataList.AddMoney((CurrencyType)pReward.mCurrency1, num);
        }
        if (pReward.mCurrency2 != -1)
        {
            uint num = pReward.mNum2;
            if (pReward.mCurrency2 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }
            Player.PlayerBase.AddCurrency((CurrencyType)pReward.mCurrency2, num);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)pReward.mCurrency2, (int)num);

			CostAndGetTipsDataList.AddMoney((CurrencyType)pReward.mCurrency2, num);
        }
        if (pReward.mCurrency3 != -1)
        {
            uint num = pReward.mNum3;
            if (pReward.mCurrency3 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }
            Player.PlayerBase.AddCurrency((CurrencyType)pReward.mCurrency3, num);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)pReward.mCurrency3, (int)num);


			CostAndGetTipsDataList.AddMoney((CurrencyType)pReward.mCurrency3, num);
        }

        
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_ArenaRank, CostAndGetTipsDataList);
        // The server is told about the claim after the client has already credited the currencies
        // locally.
        CSReqArenaReward kArenaRank = new CSReqArenaReward();
        Player.SendMessage(kArenaRank, Player.GameSession);

        //记录天数
        int day = GameTool.GetDayCount(Player.GetCurServerTime());
        DateTime dt = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());

        // Flag 1 plus the claim day count and server-local hour are what CheckDataOverTime later
        // reads to decide when the claim period ends.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart,
            GameMD.MD_ARENA_REWARD.mLen, 1);

        Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD_DAY.mIndex, GameMD.MD_ARENA_REWARD_DAY.mStart,
            GameMD.MD_ARENA_REWARD_DAY.mLen, (uint)day);

        Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD_HOUR.mIndex, GameMD.MD_ARENA_REWARD_HOUR.mStart,
           GameMD.MD_ARENA_REWARD_HOUR.mLen, (uint)dt.Hour);
        PublicReward.AddEnd();

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ARENA_RANK_REWARD);

        PublicReward.Show();

        //领取成功后增加资产识别数据
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_AWARD, (uint)Player.PlayerBase.mRank, 0);

        //重新请求比武红点数据
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckArenaAwardData();

        return true;
    }
    void OnClickObtainBtn(GameObject go)
    {
        // A refused claim leaves the panel unchanged; everything below runs only after a
        // successful claim.
        if (!ObtainAward())
            return;

        //领取奖励
        DateTime dt = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());

            int hour = (int)GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime);
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
            PlayNormalSound.sui_AudioSource.audio.Play();
            //算出距离现在领取奖励的时间s
            alreadyDraw.SetActive(true);
            SelfParaent.SetActive(false);
            // Same countdown formula as in Start, restarted from the moment of the claim.
            if (dt.Hour >= hour)
            {
                mCurTime = (hour + (24 - dt.Hour)) * 60 * 60 - dt.Minute * 60 - dt.Second;
            }
            else
            {
                mCurTime = (hour - dt.Hour) * 60 * 60 - dt.Minute * 60 - dt.Second;
            }

            GameTool.SetImgGray(BtnImage, true);
        
    }

    /// <summary>
    /// Builds one tip string: a prefix followed by a formatted name and amount for each slot whose
    /// currency is not -1, using the same MONEY-only VIP scaling as ObtainAward.
    /// </summary>
    void PushRewardMsg(ArenaRewardField pFile)
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.GetSomething);
        uint VIP = (uint)Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).miArenaReward;

        if (pFile.mCurrency1 != -1)
        {
            uint num = pFile.mNum1;
           

            if (pFile.mCurrency1 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }

			// The currency id is used as the key into the currency table to get its display name.
			CurrencyField pField = Table<CurrencyField>.GetField(pFile.mCurrency1);
            str += string.Format(StrDicField.GetStr(STRDIC_TYPE.ArenaRewardStr), pField.mMoneyName, num.ToString());
        }
        if (pFile.mCurrency2 != -1)
        {
            uint num = pFile.mNum2;
            if (pFile.mCurrency2 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }
			CurrencyField pField = Table<CurrencyField>.GetField(pFile.mCurrency2);
			str += string.Format(StrDicField.GetStr(STRDIC_TYPE.ArenaRewardStr), pField.mMoneyName, num.ToString());
        }
        if (pFile.mCurrency3 != -1)
        {
            uint num = pFile.mNum3;
            if (pFile.mCurrency3 == (uint)CurrencyType.MONEY)
            {
                num *= VIP;
            }
			CurrencyField pField = Table<CurrencyField>.GetField(pFile.mCurrency3);
			str += string.Format(StrDicField.GetStr(STRDIC_TYPE.ArenaRewardStr), pField.mMoneyName, num.ToString());
        }
        CommonTip.PushMsg(str);
    }

    void OnClickExitBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.RewardUIDir);
    }

    void DrawFirstReward()
    {
        // Always creates three slots stacked downward at y = 0, -Firstspacing and -2 *
        // Firstspacing.
        for (int i = 0; i < 3; ++i)
        {
            GameObject item = NGUITools.AddChild(FirstParent, FirstTemplate);
            item.transform.localPosition = new Vector3(0, -i * Firstspacing, FirstTemplate.transform.localPosition.z);
            mObjList.Add(item);
        }

        // Shows the reward row fetched with key 0, without VIP scaling.
        var pReward = Table<ArenaRewardField>.GetField(0);

        // Slots whose currency is -1 are not touched here, so they keep the active state copied
        // from the template.
        if (pReward.mCurrency1 != -1)
        {
            mObjList[0].SetActive(true);
            mObjList[0].GetComponent<RewardCurrency>().Init(pReward.mNum1, pReward.mCurrency1);
        }


        if (pReward.mCurrency2 != -1)
        {
            mObjList[1].SetActive(true);
            mObjList[1].GetComponent<RewardCurrency>().Init(pReward.mNum2, pReward.mCurrency2);
        }

        if (pReward.mCurrency3 != -1)
        {
            mObjList[2].SetActive(true);
            mObjList[2].GetComponent<RewardCurrency>().Init(pReward.mNum3, pReward.mCurrency3);
        }
    }

    void DrawSelfReward()
    {
        // Nothing is built while the own-reward container is hidden, so a player with no rank or
        // an already-claimed reward gets no self slots until FlushRewardInfo reactivates it.
        if (!SelfParaent.activeSelf)
            return ;

        //查找奖励
        ArenaRewardField pReward = null;
        // Same inclusive range lookup as ObtainAward, so the preview matches what a claim would
        // grant before VIP scaling.
        foreach (ArenaRewardField File in Table<ArenaRewardField>.GetElemAt())
        {
            if (mSelfOldRank >= File.mMin && mSelfOldRank <= File.mMax)
            {
                pReward = File;
                break;
            }
        }

       
        // The slots are created before the lookup result is checked, so three slots are added even
        // when no row matches.
        for (int i = 0; i < 3; ++i)
        {
            GameObject item = NGUITools.AddChild(SelfParaent, SelfTemplate);
            item.transform.localPosition = new Vector3(i * Selfspacing, SelfTemplate.transform.localPosition.y, SelfTemplate.transform.localPosition.z);
            mObjList.Add(item);
        }

        // A rank with no covering row is shown the same way as having no rank.
        if (pReward == null)
        {
            SelfRank.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Rank5000back).mStrContent;
            NoRewardUI.SetActive(true);
            SelfParaent.SetActive(false);
            return;
        }

        if (pReward.mCurrency1 != -1)
        {
            mObjList[3].SetActive(true);
            mObjList[3].GetComponent<RewardCurrency>().Init(pReward.mNum1, pReward.mCurrency1);
        }
        else
        {
            mObjList[3].SetActive(false);
        }

        if (pReward.mCurrency2 != -1)
        {
            mObjList[4].SetActive(true);
            mObjList[4].GetComponent<RewardCurrency>().Init(pReward.mNum2, pReward.mCurrency2);
        }
        else
        {
            mObjList[4].SetActive(false);
        }

        if (pReward.mCurrency3 != -1)
        {
            mObjList[5].SetActive(true);
            mObjList[5].GetComponent<RewardCurrency>().Init(pReward.mNum3, pReward.mCurrency3);
        }
        else
        {
            mObjList[5].SetActive(false);
        }
    }

    /// <summary>
    /// NGUI sends OnClick to this object when its collider is clicked, and any such click closes
    /// the reward tip.
    /// </summary>
    void OnClick()
    {
        Tips.GetComponent<RewardTips>().Hide();
    }

    void FormatTime()
    {
        // Shows the value before decrementing, so the first tick displays the full remaining time.
        Countdown.text = GameTool.GetStrTimeBySecond(mCurTime);
        mCurTime--;
    }

    static public bool CheckDataOverTime()
    {
        // Returns true and clears the claimed flag once at least 24 hours, counted from the reward
        // hour that opened the claim period, have passed.
        int day = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD_DAY.mIndex, GameMD.MD_ARENA_REWARD_DAY.mStart,
            GameMD.MD_ARENA_REWARD_DAY.mLen);

        int hour = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD_HOUR.mIndex, GameMD.MD_ARENA_REWARD_HOUR.mStart,
           GameMD.MD_ARENA_REWARD_HOUR.mLen);
        DateTime dt = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone()); 
        int curday = GameTool.GetDayCount(Player.GetCurServerTime());

        int rewardhour = (int)GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime);

        int rewardstate = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart,
            GameMD.MD_ARENA_REWARD.mLen);

        int pastTime = 0;
        
        // A claim made before the reward hour belongs to the period that opens later that same
        // day: with rewardhour 21 and a claim on day D at 10:00, day D at 21:00 gives 3 + 0 + 21 =
        // 24.
        if(hour < rewardhour)
        {
            pastTime = (24 - rewardhour) + (curday - day) * 24 + dt.Hour;
        }
        else
        {
            // A claim at or after the reward hour belongs to the period that opened that day, so
            // one day less is counted: with a claim on day D at 22:00, day D+1 at 20:00 gives 3 +
            // 0 + 20 = 23 and at 21:00 gives 24.
            pastTime = (24 - rewardhour) + (curday - day - 1) * 24 + dt.Hour;
        }
        // Only a claimed state is reset, and the flag becoming 0 keeps this from firing again in
        // the same period.
        if (pastTime >= 24 && rewardstate == 1)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart,
            GameMD.MD_ARENA_REWARD.mLen, 0);

            //重新请求比武红点数据
            Singleton<ActivityUI_AwardsLogic>.Instance().CheckArenaAwardData();
            return true;
        }

        return false;
    }

    void CheckIsObtainReward()
    {
        //从锦标赛结束时间过来的一天，就可以领取了
        if (  CheckDataOverTime())
        {

            //请求更新排名信息
            CGReqArenaRank cReq = new CGReqArenaRank();
            // Once the period rolls over, a fresh rank is requested and a wait overlay shown; the
            // poll then cancels itself, so the request goes out only once per panel.
            Player.SendMessage(cReq);
            WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0, false);

            CancelInvoke("CheckIsObtainReward");
            GameTool.SetImgGray(BtnImage, false);

        }
    }

    public void FlushRewardInfo(short nRank)
    {
        // Updates the shared static rank that ObtainAward reads.
        mSelfOldRank = nRank;
        if (mSelfOldRank == -2 || mSelfOldRank == -1)
        {
            SelfRank.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Rank5000back).mStrContent;
            NoRewardUI.SetActive(true);
            SelfParaent.SetActive(false);
        }
        else
        {
            SelfRank.text = (mSelfOldRank + 1).ToString();
            NoRewardUI.SetActive(false);
        }

        // Reactivates the own-reward container whatever the branch above chose, so DrawSelfReward
        // can run; if no table row covers the rank, DrawSelfReward hides it again.
        alreadyDraw.SetActive(false);
        SelfParaent.SetActive(true);
        DrawSelfReward();
        // Adds a PanelLoader only if none is attached yet.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }
}
