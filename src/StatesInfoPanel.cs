/*
 * Drives the collapsible status panel that reports building, troop-production, tech-research and
 * sailing activity, and turns a bar's index into a bulk speed-up or transmit request. Start
 * registers one timer whose callbacks run the four Update*Info methods. Each of those rebuilds a
 * cached list and writes either the bar's text or a bit in mFlag, and the bits decide the open
 * button's icon colour. Opening works in steps: InfoBarShowAll locks movement and folds every bar,
 * then InfoBarShowEnd fills each bar as its animation ends. The SAIL bar's end releases the lock
 * and sets mExpanding, and from then on the ticks refresh the labels. Static entry points reach
 * the panel through mStaticSelf, which is the last instance whose Start ran.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BitFlagType = System.Int32;

public class StatesInfoPanel : MonoBehaviour 
{
    /// <summary>
    /// Guidance step IDs during which a click is not allowed to fold the bars while the guidance
    /// arrow is shown.
    /// </summary>
    public int[] EventStoryIDNotClose;
    /// <summary>
    /// Guidance step in which TokenConsume shows the troop speed-up story UI instead of spending
    /// currency.
    /// </summary>
    public int EventStoryID;
    public GameObject LastEventCol;

    /// <summary>
    /// Each value is both the index into infoBars and the bit position in mFlag.
    /// </summary>
    public enum StateInfoEnum : int 
    {
        BUILDING = 0,
        TROOPS = 1,
        TECH = 2,
        SAIL = 3
    }

    public MainUIEx mMainUI;

    [SerializeField]
    StateInfoBar[] infoBars;

    [SerializeField]
    GameObject OpenButton;
    

    [SerializeField]
    UISprite OpenButtonIcon;

    [SerializeField]
    string redIcon;

    [SerializeField]
    string whiteIcon;

    /// <summary>
    /// Holds the per-second refresh timer; Update advances it with the frame time.
    /// </summary>
    private CustomTimerHandler mCTmHandler = new CustomTimerHandler();
    /// <summary>
    /// GUIDs of buildings still under construction, rebuilt on each tick by RefreshBuildingInfos.
    /// </summary>
    private List<UInt64> mBuildingList = new List<UInt64>();
    private List<BuildingProduceArchive> mTroopBuildList = new List<BuildingProduceArchive>();
    private List<BuildingProduceArchive> mTechBuildList = new List<BuildingProduceArchive>();
    /// <summary>
    /// One bit per StateInfoEnum value; UpdateButtonIcon turns the button red when any of them is
    /// set.
    /// </summary>
    private BitFlag mFlag = new BitFlag(4);

    /// <summary>
    /// Set by PriInfoBarShowAll and cleared when the SAIL bar finishes showing or hiding, so a
    /// second fold can't start mid-animation.
    /// </summary>
    bool mMovingLock = false; // prevent concurrent event
    /// <summary>
    /// True once the bars are fully shown; it makes the ticks rewrite label text instead of only
    /// updating signs.
    /// </summary>
    bool mExpanding = false;
    /// <summary>
    /// Set when a transmit is requested during a sail, so OnSailEnd knows to close the currency
    /// dialog it opened.
    /// </summary>
    bool mTransDialogFlag = false;

    OpenButtonAnimController mOpenBtnCtrl;

    /// <summary>
    /// Blocks a single fold. It is set by the guidance check or by the OnStatesInfoWidgetsClick
    /// event, and OnClick clears it after every call.
    /// </summary>
    bool mCloseEventDisable = false;

    private bool mOpen = false;

    public static StatesInfoPanel mStaticSelf = null;

	void Start () 
    {
        mStaticSelf = this;

        // The same ticker runs all four refreshes in the order building, troops, tech, sail, each
        // with a delay and repeat time of 1.
        CustomTimer cmdBuildTicker = new CustomTimer();
        cmdBuildTicker.CallBacks += this.UpdateBuildingInfo;
        cmdBuildTicker.CallBacks += this.UpdateTroopsInfo;
        cmdBuildTicker.CallBacks += this.UpdateTechInfo;
        cmdBuildTicker.CallBacks += this.UpdateSailInfo;
        cmdBuildTicker.DelayTime = 1f;
        cmdBuildTicker.RepeatTime = 1f;
        mCTmHandler.AddTimer(cmdBuildTicker);

        UIEventListener.Get(OpenButton).onClick += this.OpenButtonOnClick;

        mOpenBtnCtrl = OpenButton.GetComponent<OpenButtonAnimController>();

        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.RegisterEvent(EventEnum.OnStatesInfoWidgetsClick, OnStatesInfoWidgetsClick);

        // Makes this object the click listener for GameInputEx, which is how OnClick below
        // receives clicks.
        GameInputEx.clickListener = gameObject;

    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnStatesInfoWidgetsClick, OnStatesInfoWidgetsClick);
    }

    /// <summary>
    /// General click handler. It folds the bars only when the panel is open and no guidance step or
    /// open-button event has blocked it, and it always clears the block at the end.
    /// </summary>
    void OnClick()
    {
        if (mOpen)
        {
            if (GuidanceManager.GuidanceArrowheadObj != null)
            {
                foreach (int id in EventStoryIDNotClose)
                {
                    if (Player.PlayerBase.mGuidanceID == id)
                    {
                        mCloseEventDisable = true;
                        break;
                    }
                }
            }

            if (!mCloseEventDisable)
            {
                InfoBarShowAll();
            }
        }

        mCloseEventDisable = false;
    }

    /// <summary>
    /// After folding, it fires OnStatesInfoWidgetsClick, whose handler sets mCloseEventDisable so
    /// the next OnClick does not fold the bars a second time.
    /// </summary>
    void OpenButtonOnClick(GameObject go)
    {
        if (GuidanceManager.GuidanceArrowheadObj != null)
        {
            foreach (int id in EventStoryIDNotClose)
            {
                if (Player.PlayerBase.mGuidanceID == id)
                {
                    mCloseEventDisable = true;
                    break;
                }
            }
        }

        if (!mCloseEventDisable)
        {
            InfoBarShowAll();
            
        }

        EventMgr.FireEvent(EventEnum.OnStatesInfoWidgetsClick);

    }

    void LastColOnClick(GameObject go)
    {
        go.SetActive(false);

        InfoBarShowAll();

    }

    void OnStatesInfoWidgetsClick(EventArgEx arg)
    {
        mCloseEventDisable = true;

    }

    /// <summary>
    /// Does nothing while the navigation map is shown. Otherwise it looks up the target's deploy
    /// entry and asks the server to change map, narrowing MapID and TransferID to short.
    /// </summary>
    void TransmitTo(UInt32 targetID)
    {
        if (!NavigateMap.IsShow)
        {
            Player.CheckTransformCount();
            MapDeployField md = Table<MapDeployField>.GetField(targetID);
            Player.SendMessage(new CSRequestChangeMap() { MapID = (short)md.MapID, TransferID = (short)md.TransferID, TargetID = (UInt32)Player.TargetID });
        }
    }

    void OnTransmitStart (EventArgEx arg)
    {
        mTransDialogFlag = false;
        // In the "Navigate" state the transmit is not sent from here.
        if (GameState.Current.GetName() != "Navigate")
        {
            TransmitTo((UInt32)Player.TargetID);
        }
    }

    void OnSailEnd (EventArgEx arg)
    {
        // Only hides the currency dialog if TokenConsume opened it for a transmit during the
        // current sail.
        if (mTransDialogFlag)
        {
            mTransDialogFlag = false;
            UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
        }
    }

	void Update () 
    {
        mCTmHandler.UpdateProc(Time.deltaTime);
	}

    /// <summary>
    /// Returns early while mMainUI reports an animation in progress. Otherwise it acts on
    /// mStaticSelf, so a call on any instance folds the registered panel.
    /// </summary>
    public void InfoBarShowAll()
    {
        if (null != mMainUI && mMainUI.IsDoAnim(true, true))
        {
            return;
        }

        if (mStaticSelf != null)
        {
            if (mStaticSelf.mOpen)
            {
                mStaticSelf.mOpen = false;
            }
            mStaticSelf.PriInfoBarShowAll();
            mStaticSelf.mOpenBtnCtrl.FoldEvent();
        }
    }

    #region Token Consume Start

    /// <summary>
    /// Called with a bar index. Bars 0 to 2 add the remaining seconds of each active job as TIME
    /// costs for one bulk speed-up, and bar 3 spends a transmit count to end the current sail.
    /// </summary>
    public static void TokenConsume(int stateInfoBarIndex)
    {
        StateInfoEnum infoEnum = (StateInfoEnum)stateInfoBarIndex;
        UInt32 curSvrTime = Player.GetCurServerTime();
        switch (infoEnum)
        {
            case StateInfoEnum.BUILDING:
                {
                    MassiveSpeedUpCurrencyCmd cmdCost = new MassiveSpeedUpCurrencyCmd();
                    cmdCost.mbNormalShow = false;
                    // For example, two buildings with 30 and 90 seconds left add TIME costs of 30
                    // and 90. Finished jobs with 0 or less left are skipped.
                    foreach (BuildingArchive ba in Player.Buildings)
                    {
                        if (ba.m_nBuildState != 0)
                        {
                            int remainTime = (int)(ba.m_uFinishTime - Player.GetCurServerTime());
                            if (remainTime <= 0)
                            {
                                continue;
                            }
                            cmdCost.AddCost(CurrencyType.TIME, (UInt32)remainTime);
                            cmdCost.mSpeedUpType = MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_BUILDINGS;
                        }
                    }
                    // UseCurrency is called even when no building qualified, in which case no cost
                    // was added and mSpeedUpType was never set.
                    CurrencyExProxy.UseCurrency(cmdCost);
                }
                break;
            case StateInfoEnum.TROOPS:
                {
                    MassiveSpeedUpCurrencyCmd cmdCost = new MassiveSpeedUpCurrencyCmd();
                    cmdCost.mbNormalShow = false;
                    bool bGuildTip = false;
                    int buildCount = 0; //存在一个造兵队列也算在建筑城市建兵的状态
                    // bGuildTip becomes true if any troop queue has already finished, or (below)
                    // if there are no troop queues at all.
                    foreach (BuildingProduceArchive pba in Player.BuildProduce)
                    {
                        pba.GetCtrlType();
                        if (pba.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
                        {
                            buildCount++;
                            int remainTime = (int)(pba.mFinishTime - Player.GetCurServerTime());
                            if(remainTime <= 0)
                            {
                                bGuildTip = !bGuildTip ? true : true;
                                continue;
                            }
                            cmdCost.AddCost(CurrencyType.TIME, (UInt32)remainTime);
                            cmdCost.mSpeedUpType = MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TROOPS;

                        }
                        
                    }
                    if(buildCount <= 0)
                    {
                        bGuildTip = !bGuildTip ? true : true;
                    }

                    // 教学过程中
                    if (bGuildTip && Player.PlayerBase.mGuidanceID== StatesInfoPanel.mStaticSelf.EventStoryID)
                    {
                        UIMgr.GetInstence().ShowUI(PathConfig.TroopSpeedUpStoryUI);
                        return;
                    }

                    CurrencyExProxy.UseCurrency(cmdCost);
                }
                break;
            case StateInfoEnum.TECH:
                {
                    MassiveSpeedUpCurrencyCmd cmdCost = new MassiveSpeedUpCurrencyCmd();
                    cmdCost.mbNormalShow = false;
                    foreach (BuildingProduceArchive pba in Player.BuildProduce)
                    {
                        pba.GetCtrlType();
                        if (pba.GetCtrlType() == BuildFunCtrlEnum.TechOpen || pba.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
                        {
                            // Tech timing comes from TechCenterDelegate for the producing
                            // building's GUID rather than from pba.mFinishTime.
                            int remainSecond = (int)TechCenterDelegate.GetTechCenterProduceRemainTime(pba.mBuildGuid, curSvrTime);
                            if (remainSecond <= 0)
                            {
                                continue;
                            }
                            cmdCost.AddCost(CurrencyType.TIME, (UInt32)remainSecond);
                            cmdCost.mSpeedUpType = MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TECHS;
                        }
                    }
                    CurrencyExProxy.UseCurrency(cmdCost);
                }
                break;
            case StateInfoEnum.SAIL:
                if (SpaceFlight.IsSailing)
                {
                    // The target must pass TransmitCheck; otherwise a tip is shown and nothing is
                    // spent.
                    if (!StatesInfoPanel.TransmitCheck(Player.TargetID))
                    {
                        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TargetCanNotTransmitTo).mStrContent);
                        return;
                    }
                    // The transmit is only offered while the sail has time left. mTransDialogFlag
                    // lets OnSailEnd close the dialog if the sail finishes first.
                    if (Player.SailEndTime > Player.GetCurServerTime())
                    {
                        if (SpaceFlight.IsSpaceScene)
                        {
                            SpaceFlight.ClickedID = (UInt32)Player.TargetID;
                        }
                        mStaticSelf.mTransDialogFlag = true;
                        TransmitCurrencyCmd cmd = new TransmitCurrencyCmd();
                        cmd.mbNormalShow = true;
                        // Costs exactly one transmit count; mbNormalShow is true here, unlike the
                        // speed-up commands.
                        cmd.AddCost(CurrencyType.TRANSMITCOUNT, 1);
                        CurrencyExProxy.UseCurrency(cmd);
                    }
                }
                break;
            default:
                break;
        }
    }

    #endregion Token Consume End

    #region Info Bar Proc: Show & Hide

    /// <summary>
    /// Called with a bar that finished showing. It fills that bar's text, and the SAIL case also
    /// ends the move lock and starts expanded refreshing.
    /// </summary>
    public static void InfoBarShowEnd(StateInfoBar readyBar) 
    {
        StateInfoEnum infoEnum = (StateInfoEnum)readyBar.StateInfoBarIndex;
        switch (infoEnum)
        {
            case StateInfoEnum.BUILDING:
                if (mStaticSelf != null)
                {
                    mStaticSelf.BuildingLabelReady();
                }
                break;
            case StateInfoEnum.TROOPS:
                if (mStaticSelf != null)
                {
                    mStaticSelf.TroopsLabelReady();
                }
                break;
            case StateInfoEnum.TECH:
                if (mStaticSelf != null)
                {
                    mStaticSelf.TechLabelReady();
                }
                break;
            case StateInfoEnum.SAIL:
                if (mStaticSelf != null)
                {
                    mStaticSelf.SailLabelReady();
                    mStaticSelf.mMovingLock = false;
                    mStaticSelf.mExpanding = true;
                }
                break;
            default:
                break;
        }
        // Set after every bar, whatever its index, so OnClick treats the panel as open.
        mStaticSelf.mOpen = true;
    }

    /// <summary>
    /// Called with a bar that finished hiding. Only the SAIL case releases mMovingLock; the per-bar
    /// closed hooks have empty bodies.
    /// </summary>
    public static void InfoBarHideEnd(StateInfoBar readyBar) 
    {
        StateInfoEnum infoEnum = (StateInfoEnum)readyBar.StateInfoBarIndex;
        switch (infoEnum)
        {
            case StateInfoEnum.BUILDING:
                if (mStaticSelf != null)
                {
                    mStaticSelf.BuildingLabelClosed();
                }
                break;
            case StateInfoEnum.TROOPS:
                if (mStaticSelf != null)
                {
                    mStaticSelf.TroopsLabelClosed();
                }
                break;
            case StateInfoEnum.TECH:
                if (mStaticSelf != null)
                {
                    mStaticSelf.TechLabelClosed();
                }
                break;
            case StateInfoEnum.SAIL:
                if (mStaticSelf != null)
                {
                    mStaticSelf.SailLabelClosed();
                    mStaticSelf.mMovingLock = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// IDs of 0 or less fail. HOME, ENTRANCE and MINING targets pass, a STAR target passes only if
    /// PlayerInterface reports it open, and any other deploy type fails.
    /// </summary>
    static bool TransmitCheck(int targetID)
    {
        if (targetID <= 0)
        {
            return false;
        }
        MapDeployField mapField = Table<MapDeployField>.GetField(targetID);
        DEPLOY_TYPE type = (DEPLOY_TYPE)mapField.DeployType;
        switch (type)
        {
            case DEPLOY_TYPE.HOME:
            case DEPLOY_TYPE.ENTRANCE:
            case DEPLOY_TYPE.MINING:
                {
                    return true; 
                }
            case DEPLOY_TYPE.STAR:
                {
                    bool bDeployOpen = PlayerInterface.IsStarOpen((UInt32)targetID);
                    if (bDeployOpen)
                    {
                        return true;
                    }
                    return false; 
                }
            default: { } break;
        }
        return false;
    }


    /// <summary>
    /// Ignored while a move is already running. It locks, clears mExpanding so ticks stop writing
    /// labels, and calls FoldEvent on every bar.
    /// </summary>
    void PriInfoBarShowAll()
    {
        if (mMovingLock)
        {
            return;
        }
        mMovingLock = true;

        if (mExpanding)
        {
            mExpanding = false;
        }

        foreach (StateInfoBar infoBar in infoBars)
        {
            infoBar.FoldEvent();
        }
    }

    void BuildingLabelReady() 
    {
        int i = (int)StateInfoEnum.BUILDING;

        // The building list is refreshed by the ticker, but this also rewrites it together with
        // mFlag's bit before the bar is shown.
        UpdateBuildingInfo();

        infoBars[i].ShowStateInfo();
    }

    void TroopsLabelReady() 
    {
        int i = (int)StateInfoEnum.TROOPS;

        infoBars[i].ShowStateInfo();
    }

    void TechLabelReady() 
    {
        int i = (int)StateInfoEnum.TECH;

        infoBars[i].ShowStateInfo();
    }

    void SailLabelReady() 
    {
        int i = (int)StateInfoEnum.SAIL;

        // Refreshes the sail sign, or its label if the panel is already expanding, before showing
        // the bar.
        UpdateSailInfo();

        infoBars[i].ShowStateInfo();
    }

    void BuildingLabelClosed() 
    {

    }

    void TroopsLabelClosed() 
    {

    }

    void TechLabelClosed() 
    {

    }

    void SailLabelClosed() 
    {
        
    }

    #endregion Info Bar Proc: Show & Hide

    #region Info Bar Proc: Refresh

    /// <summary>
    /// Refresh pattern shared by all four bars. While expanded, the label is rewritten and the sign
    /// is still updated. While moving, and not expanded, the sign update is skipped. Otherwise only
    /// the sign is updated.
    /// </summary>
    void UpdateBuildingInfo() 
    {
        RefreshBuildingInfos();
        if (mExpanding)
        {
            UpdateBuildingLabel();
        }
        else if (mMovingLock)
        {
            return;
        }

        UpdateBuildingSign();
    }

    void RefreshBuildingInfos()
    {
        mBuildingList.Clear();
        foreach (BuildingArchive ba in Player.Buildings)
        {
            if (ba.m_nBuildState != 0 )
            {
                int remainTime = (int)(ba.m_uFinishTime - Player.GetCurServerTime());
                if (remainTime <= 0)
                {
                    continue;
                }
                mBuildingList.Add(ba.m_uBuildGUID);
            }
        }
    }

    /// <summary>
    /// Sets the BUILDING bit when at least one building is still under construction, then
    /// recomputes the icon.
    /// </summary>
    void UpdateBuildingSign()
    {
        if (mBuildingList.Count > 0)
        {
            mFlag.SetBit((int)StateInfoEnum.BUILDING, true);
        }
        else
        {
            mFlag.SetBit((int)StateInfoEnum.BUILDING, false);
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// Writes one line per active building as its name plus the formatted remaining time. With no
    /// active build it shows the queue use, e.g. "&lt;queue text&gt; 1/2" for a building count of 1
    /// and a queue count of 2, and then resets the bar.
    /// </summary>
    void UpdateBuildingLabel()
    {
        int i = (int)StateInfoEnum.BUILDING;

        if (mBuildingList.Count > 0)
        {
            StringList strList = new StringList();

            foreach (UInt64 guid in mBuildingList)
            {
                BuildingArchive ba = HomeData.GetBuildByGUID(guid);
                BulidField bulidField = Table<BulidField>.GetField(ba.m_uBuildType);

                // The time is read again here, so an entry that ran out since the refresh is
                // dropped from the text.
                int remainTime = (int)(ba.m_uFinishTime - Player.GetCurServerTime());
                if (remainTime <= 0)
                {
                    continue;
                }
                
                string tValueStr = GameTool.GetStrTimeBySecond(remainTime).ToString();

                string infoStr = string.Concat(bulidField.mName, string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildingConstructing).mStrContent, tValueStr).ToString());

                strList.Add(infoStr);
            }

            infoBars[i].SetStateInfo(strList.ToArray());
        }
        else
        {
            string tLog = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildQueue).mStrContent + " " + HomeData.GetBuildingCount() + "/" + Player.PlayerBase.GetBuildQueueCount();
            infoBars[i].SetStateInfo(tLog);

            infoBars[i].ResetStateInfo();
        }
    }

    void UpdateTroopsInfo()
    {
        RefreshTroopInfos();
        if (mExpanding)
        {
            UpdateTroopLabel();
        }
        else if (mMovingLock)
        {
            return;
        }

        UpdateTroopSign();
    }

    /// <summary>
    /// Keeps only troop-making queues with time left, so finished queues do not count as busy.
    /// </summary>
    void RefreshTroopInfos()
    {
        mTroopBuildList.Clear();
        foreach (BuildingProduceArchive pba in Player.BuildProduce)
        {
            pba.GetCtrlType();
            if (pba.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
            {
                int remainTime = (int)(pba.mFinishTime - Player.GetCurServerTime());
                if (remainTime <= 0)
                {
                    continue;
                }
                mTroopBuildList.Add(pba);
            }
        }
    }

    void UpdateTroopSign()
    {
        if (mTroopBuildList.Count > 0)
        {
            mFlag.SetBit((int)StateInfoEnum.TROOPS, true);
        }
        else
        {
            mFlag.SetBit((int)StateInfoEnum.TROOPS, false);
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// Queues whose building can't be found by GUID are skipped rather than shown.
    /// </summary>
    void UpdateTroopLabel()
    {
        int i = (int)StateInfoEnum.TROOPS;

        if (mTroopBuildList.Count > 0)
        {
            StringList strList = new StringList();

            foreach (BuildingProduceArchive pba in mTroopBuildList)
            {
                BuildingArchive ba = HomeData.GetBuildByGUID(pba.mBuildGuid);

                if (ba == null)
                {
                    continue;
                }

                BulidField bulidField = Table<BulidField>.GetField(ba.m_uBuildType);

                int remainTime = (int)(pba.mFinishTime - Player.GetCurServerTime());

                if(remainTime <= 0)
                {
                    continue;
                }

                string tValueStr = GameTool.GetStrTimeBySecond(remainTime).ToString();

                string infoStr = string.Concat(bulidField.mName, string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopsProducing).mStrContent, tValueStr).ToString());

                strList.Add(infoStr);
            }

            infoBars[i].SetStateInfo(strList.ToArray());
        }
        else
        {
            string tLog = Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFacWastIdling).mStrContent;
            infoBars[i].SetStateInfo(tLog);

            infoBars[i].ResetStateInfo();
        }
    }

    void UpdateTechInfo()
    {
        RefreshTechInfos();
        if (mExpanding)
        {
            UpdateTechLabel();
        }
        else if (mMovingLock)
        {
            return;
        }

        UpdateTechSign();
    }

    /// <summary>
    /// TechOpen and TechLvUp queues both count, and each is kept only while TechCenterDelegate
    /// reports seconds left.
    /// </summary>
    void RefreshTechInfos()
    {
        mTechBuildList.Clear();
        foreach (BuildingProduceArchive pba in Player.BuildProduce)
        {
            pba.GetCtrlType();
            if (pba.GetCtrlType() == BuildFunCtrlEnum.TechOpen || pba.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
            {
                UInt32 curSvrTime = Player.GetCurServerTime();
                int remainSecond = (int)TechCenterDelegate.GetTechCenterProduceRemainTime(pba.mBuildGuid, curSvrTime);
                if (remainSecond <= 0)
                {
                    continue;
                }
                mTechBuildList.Add(pba);
            }
        }
    }

    void UpdateTechSign()
    {
        if (mTechBuildList.Count > 0)
        {
            mFlag.SetBit((int)StateInfoEnum.TECH, true);
        }
        else
        {
            mFlag.SetBit((int)StateInfoEnum.TECH, false);
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// Finds the display name by the chain mDataType → TechTroopsMapField → TroopsID → tab ID →
    /// ChildShipField.
    /// </summary>
    void UpdateTechLabel()
    {
        int i = (int)StateInfoEnum.TECH;

        if (mTechBuildList.Count > 0)
        {
            StringList strList = new StringList();

            UInt32 curSvrTime = Player.GetCurServerTime();
            foreach (BuildingProduceArchive pba in mTechBuildList)
            {
                TechTroopsMapField troopMapField = Table<TechTroopsMapField>.GetField(pba.mCommonData.mDataType);
                UInt32 troopsTabID = TroopInterface.GetTabIDByTroopType((UInt32)troopMapField.TroopsID);
                ChildShipField childField = Table<ChildShipField>.GetField(troopsTabID);

                int remainSecond = (int)TechCenterDelegate.GetTechCenterProduceRemainTime(pba.mBuildGuid, curSvrTime);
                if (remainSecond <= 0)
                {
                    continue;
                }

                string infoStr = string.Empty;

                if (pba.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
                {
                    infoStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.TechOpening), childField.mName, GameTool.GetStrTimeBySecond(remainSecond));
                }
                else
                {
                    // The level shown is the one being researched, so a troop at level 3 shows 4.
                    UInt32 troopLv = TroopInterface.GetTroopsLv((UInt32)troopMapField.TroopsID) + 1;
                    infoStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.TechUpdating), childField.mName, troopLv.ToString(), GameTool.GetStrTimeBySecond(remainSecond));
                }

                strList.Add(infoStr);
            }

            infoBars[i].SetStateInfo(strList.ToArray());
        }
        else
        {
            string tLog = Table<StrDicField>.GetField((int)STRDIC_TYPE.TechCenterIdling).mStrContent;
            infoBars[i].SetStateInfo(tLog);

            infoBars[i].ResetStateInfo();
        }
    }

    /// <summary>
    /// Has no list refresh of its own; the sail state is read directly from SpaceFlight and Player.
    /// </summary>
    void UpdateSailInfo()
    {
        if (mExpanding)
        {
            UpdateSailLabel();
        }
        else if (mMovingLock)
        {
            return;
        }

        UpdateSailSign();
    }

    void UpdateSailSign()
    {
        if (SpaceFlight.IsSailing)
        {
            // The unsigned difference is cast to int, so an end time of 100 at server time 105
            // gives -5 and clears the bit.
            int remainTime = (int)(Player.SailEndTime - Player.GetCurServerTime());
            if (remainTime >= 0)
            {
                mFlag.SetBit((int)StateInfoEnum.SAIL, true);
            }
            else
            {
                mFlag.SetBit((int)StateInfoEnum.SAIL, false);
            }

        }
        else
        {
            mFlag.SetBit((int)StateInfoEnum.SAIL, false);
        }

        UpdateButtonIcon();
    }

    void UpdateSailLabel()
    {
        int i = (int)StateInfoEnum.SAIL;

        if (SpaceFlight.IsSailing)
        {
            UInt32 secStamp = Player.SailEndTime - Player.GetCurServerTime();
            // At exactly zero seconds left, the previous text is left in place.
            if (secStamp == 0)
            {
                return;
            }

            string tLog = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MainShipSailing).mStrContent, GameTool.GetStrTimeBySecond((int)secStamp)).ToString();

            infoBars[i].SetStateInfo(tLog);
        }
        else
        {
            string tLog = Table<StrDicField>.GetField((int)STRDIC_TYPE.MainShipStandingBy).mStrContent;
            infoBars[i].SetStateInfo(tLog);

            infoBars[i].ResetStateInfo();
        }
        
    }

    #endregion Info Bar Proc: Refresh

    #region Button Icon Proc

    /// <summary>
    /// Uses the red sprite when the value read from the flag's four state bits is nonzero, and
    /// white otherwise; nothing happens without an icon.
    /// </summary>
    void UpdateButtonIcon()
    {
        if ((OpenButtonIcon != null))
        {
            if (mFlag.GetBitValue(0, 4) > 0)
            {
                OpenButtonIcon.spriteName = redIcon;
            }
            else
            {
                OpenButtonIcon.spriteName = whiteIcon;
            }
        }
    }
    
    #endregion Button Icon Proc
}
