/*
 * Drives the end-of-battle screen for mining battles. Start wires the three buttons and plays the
 * win or fail clip chosen by BattleManager.BattleWin. ShowInfo toggles the win or fail banner and
 * reads the current StarCaptureBattleCmd to show either the capture or the rob panel. It then
 * fills both sides' names and powers and records every widget it turned on in CurPanelItems. The
 * cost button swaps between a battle statistics view and those recorded widgets. The over button
 * runs a curtain transition that closes the battle, fires OnBattleEnd and hides this screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class MineFightEndUI : MonoBehaviour
{
    public GameObject uiWin;
    public GameObject uiFailed;
    public GameObject uiFightCostBtn;
    public GameObject uiOverBtn;
    public GameObject uiReplayBtn;
    
    public MingBattleRobUI uiRob;
    public MineBattleCaptureUI uiCapture;

    public UILabel myName;
    public UILabel myPower;

    public UILabel enemyName;
    public UILabel enemyPower;

    /// <summary>
    /// Set by BattleStatisticUI's callback; a non-null value tells OnDestroy that the statistics
    /// view still has to be hidden.
    /// </summary>
    private GameObject mLostList;
    /// <summary>
    /// True while the cost button shows the statistics view; each click flips it.
    /// </summary>
    private bool showLostList;

    /// <summary>
    /// Label keys for the cost button text: returnID while statistics are shown, normalID
    /// otherwise.
    /// </summary>
    public int normalID = 10200;
    public int returnID = 11080;

    /// <summary>
    /// Widgets that ShowInfo turned on, kept so the statistics toggle can hide and restore them as
    /// a group.
    /// </summary>
    public List<GameObject> CurPanelItems = new List<GameObject>();
    void Start()
    {
        UIEventListener.Get(uiFightCostBtn).onClick = FightCoastOnClick;
        UIEventListener.Get(uiOverBtn).onClick = FightOverBtnOnClick;
        UIEventListener.Get(uiReplayBtn).onClick = ReplayBtnOnClick;

        // Uses the same BattleWin flag that ShowInfo reads, so the sound matches the banner.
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
    void OnEnable()
    {
       
    }
    public void ShowInfo()
    {
        bool bWin = BattleManager.BattleWin;

        if (bWin)
        {
            uiWin.SetActive(true);
            uiFailed.SetActive(false);
        }
        else
        {
            uiFailed.SetActive(true);
            uiWin.SetActive(false);
        }

        StarCaptureBattleCmd pBCmd = BattleDelegate.GetBattleCmd() as StarCaptureBattleCmd;

        // Any other kind of battle command stops here, so no panel, names or powers are filled and
        // CurPanelItems stays empty.
        if (pBCmd == null)
            return;

        uint nPtID = pBCmd.mMiningID;

        // Capture type 0 shows the capture panel with the miner's name. Any other value shows the
        // rob panel with the rob count from Player.TempData.
        if (pBCmd.mCaptureType == 0)
        {
            string strCaptureName = pBCmd.mMingingPlayerName;

            uiCapture.gameObject.SetActive(true);
            CurPanelItems.Add(uiCapture.gameObject);

            uiCapture.Show(nPtID, bWin, strCaptureName);
        }
        else
        {
            uint nRobCount = Player.TempData.mRobCount;

            uiRob.gameObject.SetActive(true);
            CurPanelItems.Add(uiRob.gameObject);

            uiRob.Show(nPtID, bWin, nRobCount);
        }

        // The four name and power labels join CurPanelItems, so the statistics toggle hides them
        // along with the panel.
        Set2BattleForce(myName, myPower, enemyName, enemyPower);
        CurPanelItems.Add(myName.gameObject);
        CurPanelItems.Add(myPower.gameObject);
        CurPanelItems.Add(enemyName.gameObject);
        CurPanelItems.Add(enemyPower.gameObject);

        // The check keeps a second ShowInfo call from adding another PanelLoader.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    private void FightOverBtnOnClick(GameObject go)
    {
        // ShowCurtain takes a callback, so the closing work runs in CurtainReady once the curtain
        // is up.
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

    private void ShareBtnOnClick(GameObject go)
    {

    }
    
    /// <summary>
    /// Order: close the battle player, lower the curtain, notify BattleDelegate, fire OnBattleEnd
    /// with the deploy ID as its argument, then hide this screen.
    /// </summary>
    public void CurtainReady()
    {
        BattlePlayer.Close();
        Curtain.HideCurtain();
        BattleDelegate.OnBattleEnd();

        EventArgEx arg = new EventArgEx();
        arg.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, arg);

        UIMgr.GetInstence().HideUI(PathConfig.MineFightEndUI);
    }
    void OnDestroy()
    {
        if (mLostList != null)
        {
            // Hides the statistics view only if its callback ran, then drops the reference.
            BattleStatisticUI.Hide();
            mLostList = null;
        }
    }
    /// <summary>
    /// The first click opens statistics, hides the recorded widgets and switches the button text to
    /// returnID. The next click reverses all three.
    /// </summary>
    private void FightCoastOnClick(GameObject go)
    {
        if (!showLostList)
        {
            showLostList = true;
            BattleStatisticUI.Show(false, ShowLostCallBack, gameObject);
            HideCurrentPanel();
            this.SetCostBtn(true);
        }
        else
        {
            showLostList = false;
            BattleStatisticUI.Hide();
            ShowCurrentPanel();
            this.SetCostBtn(false);
        }
        
    }

    private void ShowCurrentPanel()
    {
        foreach (GameObject obj in CurPanelItems)
        {
            obj.SetActive(true);
        }
    }

    private void HideCurrentPanel()
    {
        foreach(GameObject obj in CurPanelItems)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the object BattleStatisticUI hands back when it opens.
    /// </summary>
    private void ShowLostCallBack(GameObject obj)
    {
        mLostList = obj;
    }

    /// <summary>
    /// Starts from the player's own name and power and the deploy table's name for the enemy. It
    /// then overrides the enemy side by battle type: PvP defend reads PvpFubenMgr, endless reads
    /// the saved arena data, and star capture against a non-PVE enemy reads the miner's name and
    /// the point's battle value. Each null label is skipped.
    /// </summary>
    private void Set2BattleForce(UILabel myNameLabel,UILabel myPowerLabel,UILabel enemyNameLabel,UILabel enemyPowerLabel)
    {
        // Prefix placed before every power number, so a power of 5320 shows as the prefix followed
        // by "5320".
        string battleForce = StrDicField.GetStr(STRDIC_TYPE.BattleForce);

        if (myNameLabel != null)
        {
            myNameLabel.text = Player.PlayerBase.mszName;
        }

        if (myPowerLabel != null)
        {
            myPowerLabel.text = battleForce + BattleManager.MyPower.ToString();
        }

        if (enemyPowerLabel != null)
        {
            enemyPowerLabel.text = battleForce + BattleManager.EnemyPower.ToString();
        }

        if (enemyNameLabel != null)
        {
            enemyNameLabel.text = Table<MapDeployField>.GetField(BattleManager.Deploy).DeployName;
        }

        if ((BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS) 
            || BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND )
        {
            if (BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
            {
                if (enemyNameLabel != null)
                {
                    enemyNameLabel.text = Singleton<PvpFubenMgr>.Instance().GetBattleName();
                }

                if (enemyPowerLabel != null)
                {
                    enemyPowerLabel.text = battleForce + Singleton<PvpFubenMgr>.Instance().GetBattleValue().ToString();
                }
            }
            else if (BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS)
            {
                EndlessArchive TempEndlessData = Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive();
                if (enemyNameLabel != null)
                {
                    enemyNameLabel.text = TempEndlessData.mSimpleArenaData.mszName;
                }

                if (enemyPowerLabel != null)
                {
                    enemyPowerLabel.text = battleForce + TempEndlessData.mSimpleArenaData.mBattleValue.ToString();
                }
            }
        }
        else
        {
            if (BattleManager.BattleLogicType == BattleLogicType.BT_STAR_CAPTURE)
            {
                // A PVE star capture enemy keeps the deploy table name and
                // BattleManager.EnemyPower set above.
                if (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
                    return;

                StarCaptureBattleCmd pBCmd = BattleDelegate.GetBattleCmd() as StarCaptureBattleCmd;

                if (pBCmd != null)
                {
                    uint nPtID = pBCmd.mMiningID;
                    MiningPoint pData = Singleton<MiningManager>.Instance().GetMiningPoint(nPtID);

                    if (pData != null)
                    {
                        if (enemyNameLabel != null)
                        {
                            enemyNameLabel.text = pBCmd.mMingingPlayerName;
                        }

                        if (enemyPowerLabel != null)
                        {
                            enemyPowerLabel.text = battleForce + pData.mBattleValue.ToString();
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Only the first UILabel under the button is changed, with inactive children included; a
    /// button without labels is left as it is.
    /// </summary>
    private void SetCostBtn(bool bStatics)
    {
        UILabel[] labels = uiFightCostBtn.GetComponentsInChildren<UILabel>(true);

        UILabel label = null;

        if (labels.Length > 0)
        {
            label = labels[0];
        }

        if (label != null)
        {
            if (bStatics)
            {
                label.key = returnID;
            }
            else
            {
                label.key = normalID;
            }
        }
    }


}
