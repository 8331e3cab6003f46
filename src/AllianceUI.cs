/*
 * Runs the alliance window. A row of tab buttons switches between one child view at a time: other
 * alliances' list, own alliance info, members, join requests, building with gift boxes, strengthen
 * panel, and alliance battle. nTYPE records the current tab. Each switch goes through HideOtherUI,
 * which destroys every row in mObjList and hides all child panels; the new view is then built and
 * SetTabUIHot marks the selected tab. Laying out a list adds a PanelLoader and clears mBLoadSucc,
 * and closing and most tab clicks are ignored until LoadSucc runs. Later server data enters
 * through RefreshUI and DelChildUI, which page the alliance list ten rows at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AllianceUI : MonoBehaviour {

    /// <summary>
    /// ALLIANCE_ERROR (-1) means no tab is selected. It is nTYPE's starting value and is set again
    /// after a search, so any tab click rebuilds its view. ALLIANCE_GIFT is the strengthen panel
    /// opened by the gift box button, and ALLIANCE_BUILD shows the building panel with the gift box
    /// grid.
    /// </summary>
    public enum ALLIANCE_CHILD_TYPE { ALLIANCE_ERROR = -1, ALLIANCE_BASE = 0, ALLIANCE_TRENDS, ALLIANCE_BUILD, ALLIANCE_GIFT, ALLIANCE_MEMBER,ALLIANCE_BATTLE,ALLIANCE_SELF }
    /// <summary>
    /// Parent of the vertical list. GetInstantiate puts every list row under it, and RefreshUI and
    /// RefreshUITab lay out its UITable and UIDraggablePanel.
    /// </summary>
    public GameObject mListObj;
    /// <summary>
    /// Parent of the gift box grid built by CreateGiftAllianceDataUI; this grid scrolls
    /// horizontally.
    /// </summary>
    public GameObject mGiftListObj;
    /// <summary>
    /// Template for one other-alliance row; each copy carries an AllianceChildUI keyed by
    /// mAllianceID.
    /// </summary>
    public GameObject mChildObj;
    /// <summary>
    /// Scroll bar of mListObj; it is set to 0 to reset the scroll position when a new list or its
    /// first page is shown.
    /// </summary>
    public UIScrollBar mBar;
    /// <summary>
    /// 关闭界面按钮
    /// </summary>
    public GameObject mCloseBtnObj;

    public GameObject mAllianceListBtn;
    public GameObject mAllianceMemberBtn;
    public GameObject mAliianceTrendsBtn;
    public GameObject mAllianceBuildingBtn;
    public GameObject mAllianceGiftBoxBtn;
    public GameObject mAllianceBattleBtn;
    public GameObject mAllianceSelfBtn;
    public UISprite mAllianceBattleSprite;

    /// <summary>
    /// Template for one join request row (AllianceTrendsUI), matched by muGUID in DelChildUI.
    /// </summary>
    public GameObject mTrendsObjTemp;

    public GameObject mAllianceBuildUIObj;
    public UISprite mAllianceBuildSprite;

    public GameObject mAllianceGiftUIObj;
    public UISprite mAllianceGiftSprite;
    public GameObject mGiftObjTemp;
    public UILabel mGiftBuildLvLabel;
    public UILabel mGiftPointLabel;

    /// <summary>
    /// Template for the placeholder row appended when more alliances exist than are listed.
    /// DelLoadingUI removes it before the next page is added.
    /// </summary>
    public GameObject mLoadingUITemp;

    /// <summary>
    /// Panel holding the other-alliance list; it is shown for the list tab and hidden by
    /// HideOtherUI.
    /// </summary>
    public GameObject mNotAllianceUI;
    /// <summary>
    /// Panel with the own alliance's info (AllianceSelfUI); HideOtherUI leaves it active while
    /// nTYPE is ALLIANCE_SELF.
    /// </summary>
    public GameObject mAllianceUI;
    /// <summary>
    /// Every row currently built for the active view, in the list or the gift grid. HideOtherUI
    /// destroys and clears all of them, and the count decides whether a list can be dragged.
    /// </summary>
    public List<GameObject> mObjList = new List<GameObject>();
    public GameObject mMemberObj;
    public GameObject AllianceBattleUI;
    public GameObject StrengthenUI;
    public GameObject TryDailyGift;
    public GameObject DailyGiftUI;
    public AllianceMemberMainUI mMemberMainUI;
    /// <summary>
    /// Set once mMemberMainUI reports a removed member in DelCreateMemberUI, then passed to
    /// mMemberMainUI.Refresh on later member refreshes.
    /// </summary>
    bool bDelMsg = false;

    /// <summary>
    /// Currently shown tab. Click handlers return early when the clicked tab is already this one,
    /// and DelChildUI only acts on rows of this tab.
    /// </summary>
    public ALLIANCE_CHILD_TYPE nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_ERROR;
    /// <summary>
    /// Layout gate: false from the moment a view starts laying out until LoadSucc runs. While it is
    /// false, CreateChildUI, closing and most tab clicks do nothing, so a view cannot be swapped
    /// halfway through its layout.
    /// </summary>
    bool mBLoadSucc = true;
    void Start()
    {
        // Buttons are wired first; then the first tab is chosen: the own alliance view when the
        // player belongs to one, otherwise the list of other alliances.
        UIEventListener.Get(mCloseBtnObj).onClick = OnClickClose;

        UIEventListener.Get(mAllianceListBtn).onClick = OnClickListBtn;
        UIEventListener.Get(mAllianceMemberBtn).onClick = OnClickMemberBtn;
        UIEventListener.Get(mAliianceTrendsBtn).onClick = OnClickTrends;
        UIEventListener.Get(mAllianceBuildingBtn).onClick = OnClickBuilding;
        UIEventListener.Get(mAllianceGiftBoxBtn).onClick = OnClickGiftBox;
        UIEventListener.Get(mAllianceBattleBtn).onClick = OnClickBattle;
        UIEventListener.Get(TryDailyGift).onClick = OnClickDailyGift;
        UIEventListener.Get(mAllianceSelfBtn).onClick = OnClickSelfAll;
        
        if (AllianceManager.CheckSelfInAlliance(false))
        {
            OnClickSelfAll(null);
        }
        else
        {
            OnClickListBtn(null);
        }

        // Sets the red dots and gray tab states once at start; later updates come from
        // OnUpdateAllianceSprite events.
        UpDateSprite(null);

        // While a battle record plays, the whole window is deactivated and then reactivated. These
        // two registrations are removed only in OnDestroy, not in OnDisable, so the done event
        // still reaches the window while it is inactive.
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_RecordBegin, new EventMgr.Fun(OnRecordBegin));
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_RecordDone, new EventMgr.Fun(OnRecordDone));

        EventMgr.RegisterEvent(EventEnum.AllianceChildUILoadSucc, AllianceChildUILoadSucc);

        // Paired with RecoverListener in OnDisable and OnDestroy.
        GameInputEx.HoldListener();
    }

    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnUpdateAllianceSprite, new EventMgr.Fun(UpDateSprite));
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_RecordBegin, new EventMgr.Fun(OnRecordBegin));
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_RecordDone, new EventMgr.Fun(OnRecordDone));
        // Lets the battle panel's FormationUI drop its event registrations along with this window.
        AllianceBattleUI.GetComponent<FormationUI>().UnRegisterEvents();
        GameInputEx.RecoverListener();
    }

    private void OnEnable()
    {
        // Each time the window is shown, the sprite and load-done events are registered; OnDisable
        // removes both registrations again.
        WaitUpdate.CloseWaitUpdate();
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnUpdateAllianceSprite, new EventMgr.Fun(UpDateSprite));
        EventMgr.RegisterEvent(EventEnum.AllianceChildUILoadSucc, AllianceChildUILoadSucc);
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateAllianceSprite, new EventMgr.Fun(UpDateSprite));
        EventMgr.UnRegisterEvent(EventEnum.AllianceChildUILoadSucc, AllianceChildUILoadSucc);
        // Resets the member panel's static delete counter, so a reopened window starts from zero.
        AllianceMemberGLUI.mDelCount = 0;
        // Hides any item tooltip left open by a child view.
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }

    void OnClickClose(GameObject obj)
    {
        // Closing is refused while a view is still laying out.
        if(!mBLoadSucc)
        {
            return;
        }
        UIMgr.GetInstence().HideUI(PathConfig.AllianceUIPath);
    }

    void OnClickListBtn(GameObject obj)
    {
        // Clicking the list tab again does not rebuild it.
        if(nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_BASE)
        {
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
        CreateChildUI(ALLIANCE_CHILD_TYPE.ALLIANCE_BASE);
    }

    void OnClickSelfAll(GameObject obj)
    {
        if(!AllianceManager.CheckSelfInAlliance(true))
        {
            return;
        }
        if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_SELF)
        {
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
        CreateChildUI(ALLIANCE_CHILD_TYPE.ALLIANCE_SELF);
    }
    
    void OnClickMemberBtn(GameObject obj)
    {
        if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            return;
        }

        if(!AllianceManager.CheckSelfInAlliance(true))
        {
            return;
        }

        if (!mBLoadSucc)
        {
            return;
        }
        // A real click (non-null sender) clears the view, marks the member tab and sends
        // AllianceMsg.AllianceCRC(0). Nothing on this path shows mMemberMainUI, which HideOtherUI
        // has hidden; CreateChildUI does that. A null sender, as from code, builds the member view
        // directly through CreateChildUI.
        if (obj != null)
        {
            HideOtherUI();
            SetSelfMemberBtn();
            nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER;
            SetTabUIHot();
            // RefreshUITab closes the layout gate until its PanelLoader reports back.
            RefreshUITab(true);
            AllianceMsg.AllianceCRC(0);
        }
        else
        {
            CreateChildUI(ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER);
        }
    }

    void OnClickTrends(GameObject obj)
    {
        // Rank is checked first: only ALLIANCE_LEADER and ALLIANCE_LEADER_F may open join
        // requests. Anyone else gets a tip, and the tab stays unchanged.
        AllianceMemberType mSelfType = (AllianceMemberType)(AllianceManager.GetAllianceData().mSelfMember.m_uType);
        if (mSelfType != AllianceMemberType.ALLIANCE_LEADER &&  mSelfType != AllianceMemberType.ALLIANCE_LEADER_F)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }
        if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS)
        {
            return;
        }
        if (!AllianceManager.CheckSelfInAlliance(true))
        {
            return;
        }
        // Opening the tab clears the new-request flag and stops the button's pulse before the rows
        // are built.
        AllianceMsg.mbNewTrends = false;
        UpdateTendsCount(AllianceMsg.mbNewTrends);
        CreateChildUI(ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS);
    }

    void OnClickBuilding(GameObject obj)
    {
        if (!AllianceManager.CheckSelfInAlliance(true))
        {
            return;
        }

        if(nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_BUILD)
        {
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
        // nTYPE is set before HideOtherUI so that mAllianceUI, which is kept only for
        // ALLIANCE_SELF, is hidden as well.
        nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_BUILD;
        HideOtherUI();
        mAllianceBuildUIObj.GetComponent<AllianceBuildUI>().Init();
        // Fills the gift grid; RefreshGiftList then lays it out and closes the layout gate.
        CreateGiftAllianceDataUI();
        SetTabUIHot();
        RefreshGiftList();
    }

    void OnClickGiftBox(GameObject obj)
    {
        // AlliancePrepareCheck pushes its own tip when it fails.
        if(!AlliancePrepareCheck())
        {
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
        nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_GIFT;
        HideOtherUI();
        StrengthenUI.GetComponent<AllianceStrengthenUI>().Show();

        SetTabUIHot();
        // No PanelLoader is attached on this path, so the gate is reopened right away.
        mBLoadSucc = true;

    }

    /// <summary>
    /// Gate for the strengthen panel. The player must be in an alliance and pass the alliance level
    /// and building level checks, and AllianceEnterTimeCheck must return 0 or less. Checks run in
    /// that order and stop at the first failure, each pushing a tip built from the configured
    /// requirement. A positive time is taken as seconds still to wait and is formatted by
    /// GameTool.GetStrTimeBySecond into the tip.
    /// </summary>
    bool AlliancePrepareCheck()
    {
        if (!AllianceManager.CheckSelfInAlliance(true))
        {
            return false;
        }

        if (!Singleton<AlliancePropManager>.Ins.AllianceLvCheck())
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedAllLv), GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenAllLv).ToString()));
            return false;
        }

        if (!Singleton<AlliancePropManager>.Ins.AllianceBuildingLvCheck())
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedAllBdLv), GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenBdLv).ToString()));
            return false;
        }

        int time = Singleton<AlliancePropManager>.Ins.AllianceEnterTimeCheck();
        if (time > 0)
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedTime), GameTool.GetStrTimeBySecond(time)));
            return false;
        }

        return true;
    }

    void OnClickBattle(GameObject go)
    {
        if (!mBLoadSucc)
        {
            return;
        }
        if (!AllianceManager.CheckSelfInAlliance(true))
        {
            return;
        }
        if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_BATTLE)
        {
            return;
        }

        //服务器活动关闭
        if (!ServerActOpen.ActCloseTips(ServerActOpenType.SERVER_ACTOPEN_ALNBAT))
        {
            return;
        }

        //联盟等级不足
        int allianceLevel = AllianceManager.GetAllianceData().m_AllianceBaseData.GetAllianceLevel();
        // The required level comes from game config. For example, with a required level of 5, an
        // alliance at level 4 gets the tip with 5 filled in, and the tab stays closed.
        int needLevel = (int)GameConfigField.GetValue(GameConfigKeys.AlnNeedAllLv);
        if (allianceLevel < needLevel)
        {
            string str = StrDicField.GetStr(STRDIC_TYPE.AllianceLevelNotEnough);
            str = string.Format(str, needLevel.ToString());
            CommonTip.PushMsg(str);
            return;
        }

        // The gate closes before FormationUI.Init, and nothing in this method reopens it. It opens
        // again only when LoadSucc runs, for example through the AllianceChildUILoadSucc event.
        mBLoadSucc = false;
        nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_BATTLE;
        HideOtherUI();
        AllianceBattleUI.GetComponent<FormationUI>().Init();
        SetTabUIHot();
    }

    #region 功能实现
    //创建子界面
    public void CreateChildUI(ALLIANCE_CHILD_TYPE type)
    {
        // Shared path for switching views. It refuses while the gate is closed, records the new
        // tab, updates the member buttons, clears the old view and refreshes the request pulse,
        // then builds the view for the type. ALLIANCE_GIFT and ALLIANCE_BATTLE have no branch
        // here, so for them it only clears the view.
        if(!mBLoadSucc)
        {
            return;
        }
        nTYPE = type;
        SetSelfMemberBtn();
        HideOtherUI();
        UpdateTendsCount(AllianceMsg.mbNewTrends);
        if(type == ALLIANCE_CHILD_TYPE.ALLIANCE_BASE)
        {
            AllianceMsg.muNum = 0;
            CreateAllianceBaseDataUI();
            mNotAllianceUI.SetActive(true);
        }
        else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            AllianceMsg.muNum = 0;
            CreateAllianceMemberDataUI();
        }
        else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS)
        {
            CreateTrendsAllianceDataUI();
        }
        else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_BUILD)
        {
            CreateGiftAllianceDataUI();
        }
        else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_SELF)
        {
            ShowAllianceBaseData();
        }
        SetTabUIHot();
        // The own alliance view lays itself out through ShowAllianceBaseData's PanelLoader, so it
        // skips the list relayout.
        if (type != ALLIANCE_CHILD_TYPE.ALLIANCE_SELF)
        {
            RefreshUITab(true);
        }
    }
    //更新界面
    public void RefreshUI(ALLIANCE_CHILD_TYPE type,byte uNum = 0)
    {
        // Entry point for data updates. Gift and request updates always rebuild their view. Any
        // other type rebuilds when it is not the current tab or no rows exist. The exception is
        // member pages after the first, which fall through to the incremental path below.
        if(type == ALLIANCE_CHILD_TYPE.ALLIANCE_GIFT || type == ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS)
        {
            CreateChildUI(type);
            return;
        }
        else if (type != nTYPE || mObjList.Count <= 0)
        {
            if(type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER && uNum > 0)
            {
                
            }
            else
            {
                CreateChildUI(type);
                return;
            }            
        }
        
        nTYPE = type;

        // uNum is a page index of ten entries; for example, page 2 covers positions 20 to 29.
        int nBeginNum = uNum * 10;
        int nEndNum = nBeginNum + 10 - 1;        
        int nNum = 0;
        // The placeholder row of the previous page is removed before new rows are added.
        DelLoadingUI();
        if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_BASE)
        {
            // Caps the window at position 255; for example, page 25 gives 250 to 259, capped to
            // 250 to 255. nEndNum always ends in 9, so after the cap it never equals 256.
            if(nEndNum > 256) nEndNum = 255;
            if(nBeginNum < 0 || nEndNum >= 256)
            {
                return;
            }

            List<AllianceMemberBaseData> LAMBD = AllianceManager.GetOtherAllianceLeader();
            List<AllianceBaseData> LABD = AllianceManager.GetOtherAllianceBaseData();
            // Runs only when the row count differs from the number of leaders held. nNum counts
            // matched alliances other than the player's own, in data order. An alliance that
            // already has a row is updated in place, and a new row is created only when its
            // position falls inside this page's window.
            if (mObjList.Count != LAMBD.Count)               
            {               
                foreach (AllianceBaseData baseD in LABD)
                {
                    if (Player.PlayerBase.muAllianceID == baseD.m_AllianceID)
                    {
                        continue;
                    }
                    bool bBreak = true;
                    foreach (AllianceMemberBaseData data in LAMBD)
                    {
                        if (baseD.m_AllianceID == data.m_AllianceID)
                        {
                            foreach (GameObject obj in mObjList)
                            {
                                if(obj.GetComponent<AllianceChildUI>()==null)
                                {
                                    return;
                                }

                                if (obj.GetComponent<AllianceChildUI>().mAllianceID == baseD.m_AllianceID) 
                                {
                                    obj.GetComponent<AllianceChildUI>().Set(baseD, data);
                                    bBreak = false;
                                }
                            }
                            
                            if(bBreak && nNum >= nBeginNum && nNum <= nEndNum)
                            {
                                GameObject obj = GetInstantiate(mChildObj);
                                obj.GetComponent<AllianceChildUI>().Set(baseD, data);
                                mObjList.Add(obj);
                            }
                            
                            nNum++;
                            // Stops at the first leader match for this alliance.
                            break;
                        }
                    }
                }
            }

            // mAllianceCount minus one leaves out the player's own alliance when the player has one.
            // If more alliances exist than rows, a loading row is appended to request the next page.
            if ((Player.PlayerBase.muAllianceID > 0 ? AllianceManager.mAllianceCount - 1 : AllianceManager.mAllianceCount) > mObjList.Count)
            {
                GameObject loadingObj = GetInstantiate(mLoadingUITemp);
                loadingObj.GetComponent<AllianceLoadingDataUI>().mnType = ALLIANCE_CHILD_TYPE.ALLIANCE_BASE;
                mObjList.Add(loadingObj);
            }                
            // Shows the list panel and hides the own-alliance panel.
            mNotAllianceUI.SetActive(true);
            mAllianceUI.SetActive(false);
        }
        else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            mNotAllianceUI.SetActive(false);
            // Member pages are handled by mMemberMainUI, which is told whether a member was
            // removed.
            mMemberMainUI.Refresh(bDelMsg);
        }
        SetTabUIHot();
        // Only the first page scrolls back; later pages keep the position, so newly added rows
        // appear below the current ones.
        if (uNum == 0)
        {
            mBar.scrollValue = 0;
        }
        UITable table = mListObj.GetComponent<UITable>();
        table.repositionNow = true;
        table.columns = 1;
        table.Reposition();
        // With three rows or fewer, the drag scale is zero and the list cannot be dragged.
        // Otherwise (0,1,0) allows vertical dragging only.
        if (mObjList.Count <= 3)
        {
            mListObj.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mListObj.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1, 0);
        }

        // PanelLoader calls LoadSucc when it is done, which reopens the gate closed on the next
        // line.
        gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;

        mBLoadSucc = false;
    }
    //删除子界面
    public void DelChildUI(ALLIANCE_CHILD_TYPE type, uint uParam)
    {
        // Removes one row after a deletion is reported, but only when the row belongs to the
        // current tab. uParam is an alliance ID for the list, or a GUID for requests and members.
        if (type != nTYPE)
        {
            return;
        }
        bool bDel = false;
        foreach (GameObject Obj in mObjList)
        {
            if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_BASE)
            {
                if (Obj.GetComponent<AllianceChildUI>() != null && Obj.GetComponent<AllianceChildUI>().mAllianceID == uParam)
                {
                    bDel = true;
                }
            }
            else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS)
            {
                if (Obj.GetComponent<AllianceTrendsUI>().muGUID == uParam)
                {
                    bDel = true;
                }
            }
            else if (type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
            {
                if (Obj.GetComponent<AllianceMemberUI>().muGUID == uParam)
                {
                    bDel = true;
                }
            }
            else
            {
                // Other tabs have no removable rows, so the method stops here.
                return;
            }

            if (bDel)
            {
                // The loop breaks right after Remove because changing a List during foreach makes
                // the next step throw.
                mObjList.Remove(Obj);
                Destroy(Obj);
                break;
            }
        }
        // For members, bDel is forced true: mMemberMainUI does the removal itself, and the scroll
        // position is kept instead of reset.
        if(type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            bDel = true;
        }
        if (bDel)
        {
            bool bMoveBar = true;
            if(type == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
            {
                DelCreateMemberUI(uParam);
                bMoveBar = false;
            }
           
            RefreshUITab(bMoveBar);
        }
    }

    void DelCreateMemberUI(uint uParam)
    {
        // Records in bDelMsg that the member panel actually removed an entry.
        if(mMemberMainUI.DelCreateMemberUI(uParam))
        {
            bDelMsg = true;
        }
    }
    //更新界面tab列表
    void RefreshUITab(bool bInitBar)
    {
        // Lays out mListObj again after rows change, optionally resetting the scroll. It closes
        // the gate until its PanelLoader calls LoadSucc, with the same drag rule as the end of
        // RefreshUI.
        if (bInitBar)
        {
            mBar.scrollValue = 0;
        }
        
        UITable table = mListObj.GetComponent<UITable>();
        table.repositionNow = true;
        table.columns = 1;
        table.Reposition();
        if (mObjList.Count <= 3)
        {
            mListObj.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mListObj.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1, 0);
        }

        gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;

        mBLoadSucc = false;
    }
    //刷新礼物
    void RefreshGiftList()
    {
        // Gift grid variant: it scrolls horizontally and becomes draggable only with more than
        // four rows. For example, six boxes give scale (1,0,0). Its PanelLoader sits on
        // mGiftListObj rather than on the window.
        mGiftListObj.GetComponent<UIDraggablePanel>().horizontalScrollBar.scrollValue = 0;
        UITable table = mGiftListObj.GetComponent<UITable>();
        table.repositionNow = true;
        table.Reposition();
        if (mObjList.Count <= 4)
        {
            mGiftListObj.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mGiftListObj.GetComponent<UIDraggablePanel>().scale = new Vector3(1, 0, 0);
        }

        mGiftListObj.AddComponent<PanelLoader>();
        mGiftListObj.GetComponent<PanelLoader>().onCallback = LoadSucc;

        mBLoadSucc = false;
    }
    //创建联盟子UI
    void CreateAllianceBaseDataUI()
    {
        // Builds the first page of the other-alliance list: each alliance with a matching leader,
        // except the player's own, gets a row. It stops at the tenth row. If the alliance count,
        // minus one when the player has an alliance, exceeds the rows, a loading row is added. For
        // example, 15 alliances and a player in one give 14 > 10, so the list holds 11 entries.
        foreach (AllianceBaseData baseD in AllianceManager.GetOtherAllianceBaseData())
        {          
            foreach (AllianceMemberBaseData data in AllianceManager.GetOtherAllianceLeader())
            {
                if (data.m_AllianceID == baseD.m_AllianceID)
                {
                    if(Player.PlayerBase.muAllianceID == baseD.m_AllianceID)
                    {
                        continue;
                    }
                    GameObject obj = GetInstantiate(mChildObj);
                    obj.GetComponent<AllianceChildUI>().Set(baseD, data);
                    mObjList.Add(obj);
                    
                    if (mObjList.Count >= 10)
                    {
                        int iTemp = AllianceManager.mAllianceCount;
                        if (Player.PlayerBase.muAllianceID > 0)
                        {
                            iTemp = (int)AllianceManager.mAllianceCount - 1;
                        }
                        if (iTemp > mObjList.Count)
                        {
                            GameObject loadingObj = GetInstantiate(mLoadingUITemp);
                            loadingObj.GetComponent<AllianceLoadingDataUI>().mnType = ALLIANCE_CHILD_TYPE.ALLIANCE_BASE;
                            mObjList.Add(loadingObj);
                        }
                        return;
                    }
                }
            }
        }
    }
    //创建成员子UI
    void CreateAllianceMemberDataUI()
    {
        // Activates the member panel that HideOtherUI deactivated, then asks it to build its
        // entries.
        mMemberMainUI.gameObject.SetActive(true);
        mMemberMainUI.CreateMember();
    }
    //创建申请信息子UI
    void CreateTrendsAllianceDataUI()
    {
        // Join requests are listed only for ALLIANCE_LEADER and ALLIANCE_LEADER_F; other members
        // and players without an alliance get an empty view.
        if (Player.PlayerBase.muAllianceID <= 0)
        {
            return;
        }
        AllianceData data = AllianceManager.GetAllianceData();
        AllianceMemberBaseData selfData = data.GetAllianceByPlayer(Player.PlayerBase.muGUID);
        byte bType = selfData.m_uType;
        if (bType == (byte)AllianceMemberType.ALLIANCE_LEADER || bType == (byte)AllianceMemberType.ALLIANCE_LEADER_F)
        {
            foreach (KeyValuePair<uint, ApplyAlliance> kvp in data.mApplyMap)
            {
                GameObject obj = GetInstantiate(mTrendsObjTemp);
                obj.GetComponent<AllianceTrendsUI>().Set(kvp.Value);
                mObjList.Add(obj);
            }
        }
    }

    void SetSelfMemberBtn()
    {
        // Without an alliance (muAllianceID 0), the member, own alliance, building, gift box and
        // battle buttons lose their colliders and turn gray; with one, they are restored. The list
        // and request buttons are left alone.
        bool bEnable = true;
        if(Player.PlayerBase.muAllianceID == 0)
        {
            bEnable = false;
        }
        mAllianceMemberBtn.GetComponent<BoxCollider>().enabled = bEnable;
        mAllianceSelfBtn.GetComponent<BoxCollider>().enabled = bEnable;
        mAllianceBuildingBtn.GetComponent<BoxCollider>().enabled = bEnable;
        mAllianceGiftBoxBtn.GetComponent<BoxCollider>().enabled = bEnable;
        mAllianceBattleBtn.GetComponent<BoxCollider>().enabled = bEnable;
        mAllianceMemberBtn.GetComponent<UIImageButton>().target.SetGray(bEnable ? false : true);
        mAllianceSelfBtn.GetComponent<UIImageButton>().target.SetGray(bEnable ? false : true);
        mAllianceBuildingBtn.GetComponent<UIImageButton>().target.SetGray(bEnable ? false : true);
        mAllianceGiftBoxBtn.GetComponent<UIImageButton>().target.SetGray(bEnable ? false : true);
        mAllianceBattleBtn.GetComponent<UIImageButton>().target.SetGray(bEnable ? false : true);
    }
    //创建联盟建设子UI
    void CreateGiftAllianceDataUI()
    {
        // Builds one gift box per AllianceGiftBoxField entry into mGiftListObj, each told the
        // highest alliance building level. The name joins the parity of mIndex + 1 with the box's
        // building level, so mIndex 4 at level 3 gives GiftBox_1_3.
        if (Player.PlayerBase.muAllianceID <= 0)
        {
            return;
        }

        int iBuildLv = HomeData.GetBuildHighestLvByType((byte)BuildType.BUILD_ALLIANCE);

        int nLen = 0;
        foreach (AllianceGiftBoxField data in Table<AllianceGiftBoxField>.GetElemAt())
        {
            nLen++;
            GameObject  tmpObj = Instantiate(mGiftObjTemp) as GameObject;
            tmpObj.name = "GiftBox_"+(data.mIndex + 1) % 2+"_"+data.m_uBuildLv;
            Transform tr = tmpObj.transform;
            tr.parent = mGiftListObj.transform;
            tr.localPosition = Vector3.zero;
            tr.localScale = new Vector3(1, 1, 1);
            tmpObj.SetActive(true);
            tmpObj.GetComponent<AllianceGiftBoxUI>().Set(data, iBuildLv);
            mObjList.Add(tmpObj);
        }
        UITable table = mGiftListObj.GetComponent<UITable>();
        // Columns are half the count rounded up, so the boxes form two rows; for example, seven
        // boxes give four columns, laid out as four and three.
        table.columns = (nLen + 1) / 2;       
       
    }

    //显示联盟基础子UI
    void ShowAllianceBaseData()
    {
        // Unlike the list views, this only activates the own-alliance panel, and a PanelLoader on
        // the window reopens the gate.
        mAllianceUI.SetActive(true);
        gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
    }
    //申请动态按钮提示
    public void UpdateTendsCount(bool bShow)
    {
        // The pulse is a TweenScale. When it is switched off, the scale is reset to one so the
        // button does not stay at a mid-tween size.
        mAliianceTrendsBtn.GetComponent<TweenScale>().enabled = bShow;
        if (!bShow)
        {
            mAliianceTrendsBtn.transform.localScale = Vector3.one;
        }
    }
    //刷新礼物UI
    public void UpdateGiftUI()
    {
        // Fills and shows the building level and point labels that HideOtherUI hides, then opens
        // the gift panel; selfData is the player's own member entry.
        int iBuildLv = HomeData.GetBuildHighestLvByType((byte)BuildType.BUILD_ALLIANCE);
        AllianceMemberBaseData selfData = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
        mGiftBuildLvLabel.text = iBuildLv.ToString();
        mGiftPointLabel.text = selfData.m_uPoint.ToString();
        mGiftBuildLvLabel.gameObject.SetActive(true);
        mGiftPointLabel.gameObject.SetActive(true);
        mAllianceGiftUIObj.SetActive(true);
    }

    //刷新自己联盟信息
    public void UpdateSelfUI()
    {
        // Updates the own-alliance panel only while it is visible.
        if (mAllianceUI.activeSelf)
        {
            mAllianceUI.GetComponent<AllianceSelfUI>().Set(AllianceManager.GetAllianceData().m_AllianceBaseData);
        }
    }
       
    //联盟搜索
    public void AlliacneSearch(AllianceBaseData rData, AllianceMemberBaseData rMemberData)
    {
        // Shows a search result in place of the list: every row is replaced by the single match.
        // nTYPE becomes ALLIANCE_ERROR so that clicking the list tab, otherwise ignored while on
        // that tab, rebuilds the full list. The other-alliance panel's mReturnAllBaseBtn is shown
        // as well.
        foreach (GameObject obj in mObjList)
        {
            Destroy(obj);
        }
        mObjList.Clear();
        GameObject childObj = GetInstantiate(mChildObj);        
        childObj.GetComponent<AllianceChildUI>().Set(rData, rMemberData);
        mObjList.Add(childObj);
        RefreshUITab(true);
        nTYPE = ALLIANCE_CHILD_TYPE.ALLIANCE_ERROR;
        mNotAllianceUI.GetComponent<AllianceOtherUI>().mReturnAllBaseBtn.SetActive(true);
    }
    #endregion

    private void UpDateSprite(EventArgEx arg)
    {
        // Handler for OnUpdateAllianceSprite and the first call in Start. It recomputes the red
        // dots and the gray state of the battle and gift box tabs.
        UpDateBuildSprite();
        UpDateGiftSprite();
        UpDateAlianceBattleTab();
        UpDateAllianceBattleSprite();
        UpDataAlliancePropSprite();
    }


    private void UpDateBuildSprite()
    {
        bool bShow = false;

        if (Player.PlayerBase.muAllianceID != 0)
        {
            // The donation time is stored as a day count in a player param field. The dot shows
            // whenever it differs from today's day count from server time, for example stored 100
            // and today 101.
            int iTime = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TIME.mIndex, GameMD.MD_ALLIANCE_DONATION_TIME.mStart, GameMD.MD_ALLIANCE_DONATION_TIME.mLen);
            int iDay = GameTool.GetDayCount(Player.GetCurServerTime());
            if (iTime != iDay) bShow = true;
        }
        
        mAllianceBuildSprite.gameObject.SetActive(bShow);
    }

    private void UpDateGiftSprite()
    {
        bool bShow = false;
        if (Player.PlayerBase.muAllianceID != 0)
        {
            // Each box has one state bit at its m_uMDbyte offset. A box whose bit is 0 shows the
            // dot only if its building level is reached and the player's points cover its cost.
            // The first such box ends the search.
            foreach(AllianceGiftBoxField field in Table<AllianceGiftBoxField>.GetElemAt())
            {
                int iState = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, (int)field.m_uMDbyte, 1);
                if (iState == 0)
                {
                    int iBuildLv = HomeData.GetBuildHighestLvByType((byte)BuildType.BUILD_ALLIANCE);
                    if (Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, (int)field.m_uMDbyte, 1) == 1)
                    {
                        continue;
                    }
                    if (field.m_uBuildLv > iBuildLv)
                    {
                        continue;
                    }
                    AllianceMemberBaseData selfData = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
                    if(field.m_nAlliancePoint > selfData.m_uPoint)
                    {
                        continue;
                    }
                    
                    bShow = true;
                    break;
                }
            }
        }

        mAllianceGiftSprite.gameObject.SetActive(bShow);
    }

    private void UpDateAlianceBattleTab()
    {
        // The battle tab is grayed while the alliance level is below the configured requirement;
        // the same rule refuses clicks in OnClickBattle.
        int allianceLevel = AllianceManager.GetAllianceData().m_AllianceBaseData.GetAllianceLevel();
        int needLevel = (int)GameConfigField.GetValue(GameConfigKeys.AlnNeedAllLv);
        if (allianceLevel < needLevel)
        {
            UIImageButton iBtn = mAllianceBattleBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(iBtn.target, true);
        }
        else
        {
            UIImageButton iBtn = mAllianceBattleBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(iBtn.target, false);
        }
    }

    private void UpDateAllianceBattleSprite()
    {
        bool bShow = false;

        // The battle red dot follows AllianceBattleMgr.CheckCanReward.
        if (AllianceBattleMgr.Instance.CheckCanReward())
        {
            bShow = true;
        }

        mAllianceBattleSprite.gameObject.SetActive(bShow);
    }

    private void UpDataAlliancePropSprite()
    {
        bool bisOpen = false;

        // The gift box tab turns gray without an alliance, or when the building check fails, or
        // while AllianceEnterTimeCheck still reports time above 0.
        if (Player.PlayerBase.muAllianceID != 0)
        {
            bisOpen = Singleton<AlliancePropManager>.Ins.AllianceBuildingLvCheck() && (Singleton<AlliancePropManager>.Ins.AllianceEnterTimeCheck() <= 0);
        }

        if (!bisOpen)
        {
            UIImageButton iBtn = mAllianceGiftBoxBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(iBtn.target, true);
        }
        else
        {
            UIImageButton iBtn = mAllianceGiftBoxBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(iBtn.target, false);
        }
    }

    
    void DelLoadingUI()
    {
        // Removes only the first loading row, breaking right away since the list changed during
        // foreach.
        foreach (GameObject obj in mObjList)
        {
            if (obj.GetComponent<AllianceLoadingDataUI>() != null)
            {
                mObjList.Remove(obj);
                Destroy(obj);
                break;
            }
        }
    }

    void SetTabUIHot()
    {
        // All five buttons are enabled first, then the current tab's button is disabled to mark it
        // as selected; the gray states are applied afterward.
        mAllianceBuildingBtn.GetComponent<UIImageButton>().Enable(true);
        mAllianceGiftBoxBtn.GetComponent<UIImageButton>().Enable(true);
        mAllianceBattleBtn.GetComponent<UIImageButton>().Enable(true);
        mAllianceMemberBtn.GetComponent<UIImageButton>().Enable(true);
        mAllianceSelfBtn.GetComponent<UIImageButton>().Enable(true);
        if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_BUILD)
        {
            mAllianceBuildingBtn.GetComponent<UIImageButton>().Enable(false);
        }
        else if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_GIFT)
        {
            mAllianceGiftBoxBtn.GetComponent<UIImageButton>().Enable(false);
        }
        else if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_BATTLE)
        {
            mAllianceBattleBtn.GetComponent<UIImageButton>().Enable(false);
        }
        else if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            mAllianceMemberBtn.GetComponent<UIImageButton>().Enable(false);
        }
        else if (nTYPE == ALLIANCE_CHILD_TYPE.ALLIANCE_SELF)
        {
            mAllianceSelfBtn.GetComponent<UIImageButton>().Enable(false);
        }

        UpDateAlianceBattleTab();
        UpDataAlliancePropSprite();
    }

    void HideOtherUI()
    {
        // Clears every row and hides each child panel, so one view is shown at a time. mAllianceUI
        // survives only when nTYPE is already ALLIANCE_SELF, so the new nTYPE must be set before
        // this runs for the own-alliance view to stay.
        foreach (GameObject obj in mObjList)
        {
            Destroy(obj);
        }
        mObjList.Clear();
        mGiftBuildLvLabel.gameObject.SetActive(false);
        mGiftPointLabel.gameObject.SetActive(false);
        mNotAllianceUI.SetActive(false);
        if (nTYPE != ALLIANCE_CHILD_TYPE.ALLIANCE_SELF)
        {
            mAllianceUI.SetActive(false);
        }
        mAllianceBuildUIObj.SetActive(false);
        mAllianceGiftUIObj.SetActive(false);
        AllianceBattleUI.SetActive(false);
        StrengthenUI.SetActive(false);
        mMemberMainUI.gameObject.SetActive(false);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }

    GameObject GetInstantiate(GameObject tempObj)
    {
        // Copies a template under mListObj, resets its local position and scale to (1,1,1), and
        // activates it; UITable then positions it.
        GameObject tmpObj = Instantiate(tempObj) as GameObject;
        Transform tr = tmpObj.transform;
        tr.parent = mListObj.transform;
        tr.localPosition = Vector3.zero;
        tr.localScale = new Vector3(1, 1, 1);
        tmpObj.SetActive(true);
        return tmpObj;
    }

    #region battle ui hide
    void OnRecordBegin(EventArgEx arg)
    {
        // Hides the whole window while a battle record plays; OnRecordDone shows it again.
        gameObject.SetActive(false);
    }

    void OnRecordDone(EventArgEx arg)
    {
        gameObject.SetActive(true);
    }

    void AllianceChildUILoadSucc(EventArgEx arg)
    {
        // Reopens the gate whenever AllianceChildUILoadSucc is raised.
        LoadSucc();
    }

    void LoadSucc()
    {
        mBLoadSucc = true;
    }
    #endregion

    void OnClickDailyGift(GameObject go)
    {
        // Opens the daily gift panel without checking the gate or changing nTYPE.
        DailyGiftUI.SetActive(true);
    }
}
