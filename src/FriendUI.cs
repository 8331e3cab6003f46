/*
 * Runs the friend window, which has three main tabs (friends, social push data, blacklist) and two
 * sets of sub-tabs. Start reads optional UI arguments to preselect tabs, shows the window, wires
 * the buttons and subscribes to relation events, which OnDestroy unsubscribes. Showing a list gets
 * entries from Player.Relation filtered by type, or from RelationMgr push data, sorts them, clones
 * panelTemplate once per entry and tracks each row in mDicDym by player guid, while mDymType
 * records which list is shown. Relation events then re-sort rows, add or remove single rows, or
 * flag a full rebuild for LateUpdate. Most clicks are ignored while a sprite load requested
 * through SetNeedLoadResFlag is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendUI : TechUIEventDispatch
{
    public enum MainTabType
    {
        Friend,
        Social,
        BlackList,
    }

    /// <summary>
    /// The order matters: values below BlackAdd belong to the friend main tab and are kept in
    /// mCurSubType, while BlackAdd and BlackList are kept in mCurBlackSubType.
    /// </summary>
    public enum SubTabType
    {
        Friend,
        Invite,
        Ask,
        BlackAdd,
        BlackList,
    }

    public UIImageButton mainTabFriend;
    public UIImageButton mainTabSocial;
    public UIImageButton mainTabBlack;

    public UIImageButton subTabFriend;
    public UIImageButton subTabInvite;
    public UIImageButton subTabAsk;
    public UIImageButton subTabBlackAdd;
    public UIImageButton subTabBlackList;

    public GameObject panelDymTop;
    public GameObject panelDymBottom;
    public GameObject panelScrool;
    public GameObject panelInvite;
    public GameObject panelList;
    public GameObject panelTemplate;
    public GameObject panelSubTab;
    public GameObject panelBlackListSubTab;
    public UILabel friendNumLabel;
    public UILabel askNumLabel;
    public GameObject askBgImg;
    public UILabel inputLabel;

    public UIScrollBar scrollbar;
    public float moveFactor;

    public GameObject refreshBtn;

    public UILabel labelInviteCode;
    public UILabel labelPhysicalMaxCount;
    public UILabel labelCanGetPhysicalCont;
    public GameObject objDelAllAsk = null;
    public GameObject objCanGetPhysical = null;
    public GameObject objBtnIntimacyDes = null;
    public GameObject objPanelIntimacy = null;
    public GameObject objBtnAddFriend = null;
    public GameObject objBtnAddBlackList = null;

    public GameObject BlackListInfoBtn = null;
    public int ExplainID;
    private MainTabType mCurMainType = MainTabType.Friend;
    private SubTabType mCurSubType = SubTabType.Friend;
    private SubTabType mCurBlackSubType = SubTabType.BlackList;

    private bool mbShowSubTab = true;
    /// <summary>
    /// Maps each player guid to its row object. Dictionary.Add throws on a repeated guid, so each
    /// shown list must hold a player at most once.
    /// </summary>
    private Dictionary<uint, GameObject> mDicDym = new Dictionary<uint, GameObject>();
    /// <summary>
    /// -2 means no list is built, as on the invite tabs or right after a tab click. Otherwise it
    /// holds the RelationType of the shown list as an int.
    /// </summary>
    private int mDymType = -2;
    private string mStrNumInitStr;
    private string mAskNumInitStr;
    private string mStrInputBoxInitStr = string.Empty;
    private bool mbNeedRefresh = false;
    private bool mbNeedLoadRes = false;
    /// <summary>
    /// Starts true so that clicks work before any load has been requested.
    /// </summary>
    private bool mbLoadResOk = true;

    public delegate void CallBackLoadRes();
    private CallBackLoadRes mLoadResOk;

    /// <summary>
    /// Asks for a sprite load on the next LateUpdate. Callbacks are combined into one multicast
    /// delegate and run once when the load finishes.
    /// </summary>
    public void SetNeedLoadResFlag(CallBackLoadRes aCallBack)
    {
        mbNeedLoadRes = true;
        if (aCallBack != null)
            mLoadResOk += aCallBack;
    }

    public bool IsLoadResOk()
    {
        return mbLoadResOk;
    }

	/// <summary>
	/// With at least two UI arguments, argument 0 picks the main tab and argument 1 the sub-tab.
	/// For example, arguments (2, 4) give the BlackList main tab, and 4 is stored in
	/// mCurBlackSubType because it is not below BlackAdd.
	/// </summary>
	void Start ()
    {
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.FriendUI) >= 2)
        {
            mCurMainType = (MainTabType)UIMgr.GetInstence().GetUIArg<int>(PathConfig.FriendUI, 0);
            SubTabType type = (SubTabType)UIMgr.GetInstence().GetUIArg<int>(PathConfig.FriendUI, 1);
            if (type < SubTabType.BlackAdd)
                mCurSubType = type;
            else
                mCurBlackSubType = type;
        }

        panelList.GetComponent<UITable>().sorted = true;
        OnShow();
        UIEventListener.Get(objDelAllAsk).onClick += OnClkDelAllAsk;
        UIEventListener.Get(objBtnIntimacyDes).onClick += OnClkIntimacyDes;
        UIEventListener.Get(objBtnAddFriend).onClick += OnClkInvite;
        UIEventListener.Get(objBtnAddBlackList).onClick += OnClkInvite;
        UIEventListener.Get(BlackListInfoBtn).onClick += OnClkBlackListInfo;

        RelationMgr.OnFriendUIOpen();

        // The label's starting text is kept so the input box can be reset to it after each add
        // attempt.
        mStrInputBoxInitStr = inputLabel.text;

        RegisterUIEvent();
        EventMgr.RegisterEvent(EventEnum.OnRelationUpdate, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnResortFriend, ReSortData);
        EventMgr.RegisterEvent(EventEnum.OnRelationChange, OnRelationChange);

        // No callback is passed, so this only makes the first LateUpdate start LoadSynRes.
        SetNeedLoadResFlag(null);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnRelationUpdate, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnResortFriend, ReSortData);
        EventMgr.UnRegisterEvent(EventEnum.OnRelationChange, OnRelationChange);
    }

    public void OnEnable()
    {
        // Holds the game input listener while the window is enabled. OnDisable recovers it, so the
        // two calls stay paired.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    protected override void RegisterUIEvent()
    {
        RegEvent("MainTab_OnClk", OnClkMainTab);
        RegEvent("SubTab_OnClk", OnClkSubTab);
        RegEvent("Close_OnClk", OnClkClose);
        RegEvent("Refresh_OnClk", OnRefreshClk);
    }

    private void OnClkBlackListInfo(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }
    /// <summary>
    /// Ignored while sprites load. Any pending load or rebuild is dropped, and the rows are cleared
    /// before switching. arg[0] is a numeric string, for example "2" for BlackList, and int.Parse
    /// throws on any other text.
    /// </summary>
    private void OnClkMainTab(object[] arg)
    {
        if (!IsLoadResOk())
            return;
        mbNeedLoadRes = false;
        mbNeedRefresh = false;
        ClearDymContent();
        mDymType = -2;
        SetMainTab((MainTabType)(int.Parse((string)arg[0])));
    }

    private void OnClkSubTab(object[] arg)
    {
        if (!IsLoadResOk())
            return;
        mbNeedLoadRes = false;
        mbNeedRefresh = false;
        ClearDymContent();
        mDymType = -2;
        SetSubTab((SubTabType)(int.Parse((string)arg[0])));
    }

    /// <summary>
    /// Both add buttons share this handler, and the sender decides between friend and blacklist. An
    /// input that does not parse, or parses to 0, leaves input at 0, so nothing is sent. For
    /// example, "12345" adds 12345, while "abc" only resets the box.
    /// </summary>
    private void OnClkInvite(GameObject obj)
    {
        bool lbFriend = obj == objBtnAddFriend;
        string strText = inputLabel.text;
        uint input = 0;
        uint.TryParse(strText, out input);
        if (input == 0)
        {
            inputLabel.text = mStrInputBoxInitStr;
            return;
        }
        if (lbFriend)
        {
            RelationMgr.ProcessAddFriendUIEvent(input);
        }
        else
        {
            RelationMgr.ProcessAddBlackListUIEvent(input);
        }
        inputLabel.text = mStrInputBoxInitStr;
    }
    private void OnClkClose(object[] arg)
    {
        UIMgr.GetInstence().HideUI(PathConfig.FriendUI);
    }

    /// <summary>
    /// Refreshes the counters. The physical count and its marker show only when the count is above
    /// 0. The ask badge text updates only for a nonzero count and is hidden at 0. The number label
    /// uses blacklist or friend limits depending on the main tab. The physical line gets the
    /// remaining amount and then the maximum: a maximum of 20 with 5 already taken passes 15 and
    /// 20.
    /// </summary>
    private void ShowBaseInfo()
    {
        int count = RelationMgr.GetCanGetPhysicalCount();
        if (count > 0)
        {
            labelCanGetPhysicalCont.text = string.Empty + RelationMgr.GetCanGetPhysicalCount();
            objCanGetPhysical.SetActive(true);
        }
        else
        {
            labelCanGetPhysicalCont.text = string.Empty;
            objCanGetPhysical.SetActive(false);
        }

        if (mAskNumInitStr == null)
            mAskNumInitStr = askNumLabel.text;
        uint askNum = RelationMgr.GetAskNum();
        if (askNum > 0)
        {
            askNumLabel.text = askNum.ToString();
        }
        askNumLabel.gameObject.SetActive(askNum != 0);
        askBgImg.SetActive(askNum != 0);
        if (mCurMainType == MainTabType.BlackList)
        {
            mStrNumInitStr = StrDicField.GetStr(STRDIC_TYPE.FriendUI_BlackListNUM);
            friendNumLabel.text = string.Format(mStrNumInitStr, RelationMgr.GetBlackListNum(), RelationMgr.GetMaxBlackListNum());
        }
        else
        {
            mStrNumInitStr = StrDicField.GetStr(STRDIC_TYPE.FriendUI_FriendNUM);
            friendNumLabel.text = string.Format(mStrNumInitStr, RelationMgr.GetFriendNum(), RelationMgr.GetMaxFriendNum());
        }
        labelInviteCode.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.FriendUI_MyInviteCode), Player.PlayerBase.muGUID);
        labelPhysicalMaxCount.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.FriendCanGetPhysicalValue), RelationMgr.GetCurRecvPhyMaxNum() - Player.FriendPhysicalGiveData.muGetedDataNum, RelationMgr.GetCurRecvPhyMaxNum());
    }

    private void OnShow()
    {
        SetMainTab(mCurMainType);
    }

    /// <summary>
    /// Between this call and OnLoadResOkCallBack, tab, refresh and delete-all clicks are ignored,
    /// and LateUpdate holds back rebuilds.
    /// </summary>
    public void LoadSynRes()
    {
        mbLoadResOk = false;
        UIResHelper.LoadSpriteRes(gameObject, OnLoadResOkCallBack);
    }

    /// <summary>
    /// Queued callbacks run once and are then cleared, so a later load does not call them again.
    /// </summary>
    private void OnLoadResOkCallBack()
    {
        mbLoadResOk = true;
        if (mLoadResOk != null)
            mLoadResOk();
        mLoadResOk = null;
    }

    /// <summary>
    /// The selected tab's button is disabled and the other two are enabled. Friend and BlackList
    /// restore their last sub-tab, and Social hides the sub-tabs and lists push data. ShowBaseInfo
    /// runs last, so the counters match the new tab.
    /// </summary>
    private void SetMainTab(MainTabType aType)
    {
        mCurMainType = aType;
        mainTabFriend.Enable(mCurMainType != MainTabType.Friend);
        mainTabSocial.Enable(mCurMainType != MainTabType.Social);
        mainTabBlack.Enable(mCurMainType != MainTabType.BlackList);

        if (aType == MainTabType.Friend)
        {
            ShowSubTab(true);
            SetSubTab(mCurSubType);
            refreshBtn.SetActive(false);
            mStrNumInitStr = StrDicField.GetStr(STRDIC_TYPE.FriendUI_FriendNUM);
            friendNumLabel.text = string.Format(mStrNumInitStr, RelationMgr.GetFriendNum(), RelationMgr.GetMaxFriendNum());
        }
        else if (aType == MainTabType.Social)
        {
            HideSubTab();
            ShowSocialContent();
            refreshBtn.SetActive(true);
            objDelAllAsk.SetActive(false);
        }
        else if (aType == MainTabType.BlackList)
        {
            ShowSubTab(false);
            SetSubTab(mCurBlackSubType);
            refreshBtn.SetActive(false);
        }
        ShowBaseInfo();
    }

    /// <summary>
    /// The sub-tab is stored in one of two fields by range, so the other main tab keeps its own
    /// selection. Invite and BlackAdd share the invite panel and differ only in which add button is
    /// visible. The delete-all button shows on Ask and BlackList, and OnClkDelAllAsk picks its
    /// action by main tab.
    /// </summary>
    private void SetSubTab(SubTabType aSubType)
    {
        if (aSubType < SubTabType.BlackAdd)
            mCurSubType = aSubType;
        else
            mCurBlackSubType = aSubType;
        
        subTabFriend.Enable(mCurSubType != SubTabType.Friend);
        subTabInvite.Enable(mCurSubType != SubTabType.Invite);
        subTabAsk.Enable(mCurSubType != SubTabType.Ask);
        subTabBlackAdd.Enable(mCurBlackSubType != SubTabType.BlackAdd);
        subTabBlackList.Enable(mCurBlackSubType != SubTabType.BlackList);

        if (aSubType == SubTabType.Friend)
        {
            ShowFriendContent();
            objDelAllAsk.SetActive(false);
        }
        else if (aSubType == SubTabType.Invite)
        {
            ShowInviteContent();
            objDelAllAsk.SetActive(false);
            objBtnAddFriend.SetActive(true);
            objBtnAddBlackList.SetActive(false);
        }
        else if (aSubType == SubTabType.Ask)
        {
            ShowAskContent();
            objDelAllAsk.SetActive(true);
        }
        else if (aSubType == SubTabType.BlackAdd)
        {
            ShowInviteContent();
            objDelAllAsk.SetActive(false);
            objBtnAddFriend.SetActive(false);
            objBtnAddBlackList.SetActive(true);
        }
        else if (aSubType == SubTabType.BlackList)
        {
            ShowBlackListContent();
            objDelAllAsk.SetActive(true);
        }
    }

    /// <summary>
    /// panelDymTop is shifted back only when coming from the hidden state. mbShowSubTab applies the
    /// moveFactor offset once per hide and show pair. For example, y 100 with moveFactor 50 goes to
    /// 150 on hide and back to 100 on show. It starts true, so the first show does not move
    /// anything.
    /// </summary>
    private void ShowSubTab(bool abFriend)
    {
        panelSubTab.SetActive(abFriend);
        panelBlackListSubTab.SetActive(!abFriend);

        if (mbShowSubTab)
            return;

        mbShowSubTab = true;
        panelDymBottom.SetActive(false);
        Vector3 vec = panelDymTop.transform.localPosition;
        panelDymTop.transform.localPosition = new Vector3(vec.x, vec.y - moveFactor, vec.z);
    }

    private void HideSubTab()
    {
        if (!mbShowSubTab)
            return;

        mbShowSubTab = false;
        panelDymBottom.SetActive(true);
        panelSubTab.SetActive(false);
        panelBlackListSubTab.SetActive(false);

        Vector3 vec = panelDymTop.transform.localPosition;
        panelDymTop.transform.localPosition = new Vector3(vec.x, vec.y + moveFactor, vec.z);
    }

    private void ShowFriendContent()
    {
        panelList.SetActive(true);
        panelScrool.SetActive(true);
        panelInvite.SetActive(false);

        panelDymBottom.SetActive(false);

        CreateRelationInfo(RelationType.Friend);
    }

    /// <summary>
    /// No rows are built here, so mDymType keeps whatever value it had before.
    /// </summary>
    private void ShowInviteContent()
    {
        panelList.SetActive(false);
        panelScrool.SetActive(false);
        panelInvite.SetActive(true);

        panelDymBottom.SetActive(true);
    }

    private void ShowAskContent()
    {
        panelList.SetActive(true);
        panelScrool.SetActive(true);
        panelInvite.SetActive(false);

        panelDymBottom.SetActive(false);
        CreateRelationInfo(RelationType.Ask);
    }

    private void ShowSocialContent()
    {
        panelList.SetActive(true);
        panelScrool.SetActive(true);
        panelInvite.SetActive(false);

        CreateRelationInfo(RelationType.PushData);
    }

    private void ShowBlackListContent()
    {
        panelList.SetActive(true);
        panelScrool.SetActive(true);
        panelInvite.SetActive(false);

        CreateRelationInfo(RelationType.BlackList);
    }

    /// <summary>
    /// Rebuilds the shown list from scratch. Only the friend and ask lists are sorted. Rows get
    /// increasing sort IDs in list order, starting at 0, and panelList's UITable was set to sorted
    /// in Start. The scrollbar is reset to 0 and the table is told to reposition.
    /// </summary>
    private void CreateRelationInfo(RelationType liType)
    {
        mDymType = (int)liType;
        ClearDymContent();
        List<RelationArchive> listInfo = null;

        if (liType == RelationType.PushData)
        {
            listInfo = RelationMgr.GetPushData();
        }
        else
        {
            listInfo = new List<RelationArchive>();
            foreach (RelationArchive it in Player.Relation)
            {
                if (it.mRelationType == (int)liType)
                    listInfo.Add(it);
            }
        }

        if (liType == RelationType.Friend)
        {
            listInfo.Sort(SortFriend);
        }
        else if (liType == RelationType.Ask)
        {
            listInfo.Sort(SortAsk);
        }

        int nSortID = 0;
        foreach (RelationArchive item in listInfo)
        {
            GameObject go = AddDymContent();
            Friend_TempleteUI script = go.GetComponent<Friend_TempleteUI>();
            script.SetInfo(item, liType == RelationType.PushData, this);
            script.SetSortID(nSortID);
            mDicDym.Add(item.muPlayerID, go);
            nSortID++;
        }
        scrollbar.scrollValue = 0;
        panelList.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Comparator where 1 puts aData2 first. A higher received count comes first. Ties are then
    /// ordered into four groups: taken with none given, then not taken with none given, then given
    /// but not taken, then given and taken. For example, with equal received counts, A (taken, 0
    /// given) goes ahead of B (not taken, 3 given) through the second check. List.Sort is not
    /// stable, so rows that compare as 0 may end up in any order.
    /// </summary>
    private int SortFriend(RelationArchive aData1, RelationArchive aData2)
    {
        int recvCount1 = RelationMgr.GetPhysicalRecvCountByFriendID(aData1.muPlayerID);
        int recvCount2 = RelationMgr.GetPhysicalRecvCountByFriendID(aData2.muPlayerID);
        bool bget1 = RelationMgr.IsGetPhysicalFromFriendID(aData1.muPlayerID);
        bool bget2 = RelationMgr.IsGetPhysicalFromFriendID(aData2.muPlayerID);

        int giveCount1 = RelationMgr.GetPhysicalGiveToPlayerCount(aData1.muPlayerID);
        int giveCount2 = RelationMgr.GetPhysicalGiveToPlayerCount(aData2.muPlayerID);

        if (recvCount2 > recvCount1)
            return 1;
        else if (recvCount2 < recvCount1)
            return -1;

        if (bget2 && giveCount2 == 0 && !(bget1 && giveCount1 == 0))
            return 1;
        else if (bget1 && giveCount1 == 0 && !(bget2 && giveCount2 == 0))
            return -1;


        if (!bget2 && giveCount2 == 0 && !(!bget1 && giveCount1 == 0))
            return 1;
        else if (!bget1 && giveCount1 == 0 && !(!bget2 && giveCount2 == 0))
            return -1;


        if (giveCount2 > 0 && !bget2 && !(giveCount1 > 0 && !bget1))
            return 1;
        else if (giveCount1 > 0 && !bget1 && !(giveCount2 > 0 && !bget2))
            return -1;


        if (giveCount2 > 0 && bget2 && !(giveCount1 > 0 && bget1))
            return 1;
        else if (giveCount1 > 0 && bget1 && !(giveCount2 > 0 && bget2))
            return -1;

        return 0;
    }

    /// <summary>
    /// Orders ask entries by ascending muFriendTime, so earlier requests come first.
    /// </summary>
    private int SortAsk(RelationArchive aData1, RelationArchive aData2)
    {
        if (aData1.muFriendTime < aData2.muFriendTime)
            return -1;
        else if (aData1.muFriendTime > aData2.muFriendTime)
            return 1;
        return 0;
    }

    /// <summary>
    /// Unity's Destroy removes the objects at the end of the frame. The dictionary is cleared at
    /// once, so new rows can reuse the same guids.
    /// </summary>
    private void ClearDymContent()
    {
        foreach (KeyValuePair<uint, GameObject> it in mDicDym)
        {
            Destroy(it.Value);
        }
        mDicDym.Clear();
    }

    /// <summary>
    /// Setting transform.parent keeps the world transform, so the local position and scale are set
    /// again afterwards to match the template.
    /// </summary>
    private GameObject AddDymContent()
    {
        GameObject go = Instantiate(panelTemplate) as GameObject;
        go.transform.parent = panelList.transform;
        go.transform.localPosition = panelTemplate.transform.localPosition;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Nothing is rebuilt here. A full rebuild is flagged only when the event tag matches the list
    /// being shown, and it runs later in LateUpdate. A null argument is ignored.
    /// </summary>
    private void RefreshUI(EventArgEx arg)
    {
        if (arg != null)
        {
            string strarg = arg.Get<string>(0);
            if (strarg == "RecvPushData")
            {
                if (mDymType == -1)
                    mbNeedRefresh = true;
            }
            else if (strarg == "DelAllAsk")
            {
                if (mDymType == (int)RelationType.Ask)
                    mbNeedRefresh = true;
            }
            else if (strarg == "DelBlackList")
            {
                if (mDymType == (int)RelationType.BlackList)
                    mbNeedRefresh = true;
            }
        }

    }

    /// <summary>
    /// Updates the counters, then reorders the existing rows without adding or removing any. Sort
    /// IDs count every entry, even ones with no row, so they can skip: in list [A,B,C] with no row
    /// for B, A gets 0 and C gets 2.
    /// </summary>
    private void ReSortData(EventArgEx arg)
    {
        ShowBaseInfo();
        if (mDymType == -2)
            return;
        RelationType liType = (RelationType)mDymType;
        List<RelationArchive> listInfo = null;
        if (liType == RelationType.PushData)
        {
            listInfo = RelationMgr.GetPushData();
        }
        else
        {
            listInfo = new List<RelationArchive>();
            foreach (RelationArchive it in Player.Relation)
            {
                if (it.mRelationType == (int)liType)
                    listInfo.Add(it);
            }
        }
        if (liType == RelationType.Friend)
        {
            listInfo.Sort(SortFriend);
        }
        else if (liType == RelationType.Ask)
        {
            listInfo.Sort(SortAsk);
        }
        int nSortID = 0;
        foreach (RelationArchive item in listInfo)
        {
            if (mDicDym.ContainsKey(item.muPlayerID))
            {
                GameObject go = mDicDym[item.muPlayerID];
                Friend_TempleteUI script = go.GetComponent<Friend_TempleteUI>();
                script.SetSortID(nSortID);
            }
            nSortID++;
        }

        panelList.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Rebuilds everything through OnShow, which applies the current main tab and its sub-tab
    /// again.
    /// </summary>
    private void RefreshUI()
    {
        OnShow();
        UITable table = panelList.GetComponent<UITable>();
        table.repositionNow = true;
    }

    /// <summary>
    /// Ignored while sprites load. The push data is refreshed first so that the re-sort works on
    /// the new entries.
    /// </summary>
    private void OnRefreshClk(object[] arg)
    {
        if (!IsLoadResOk())
            return;
        RelationMgr.RefreshPushData();
        ReSortData(null);

    }

    /// <summary>
    /// A flagged rebuild waits until loading is done, and a load request also waits for a load that
    /// is already running. The rebuild is checked before the load, so both can run in the same
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (mbNeedRefresh && IsLoadResOk())
        {
            RefreshUI();
            mbNeedRefresh = false;
        }
        if (mbNeedLoadRes && IsLoadResOk())
        {
            mbNeedLoadRes = false;
            LoadSynRes();
        }
    }

    /// <summary>
    /// One button serves both lists. The main tab decides whether it clears the blacklist or the
    /// pending asks.
    /// </summary>
    private void OnClkDelAllAsk(GameObject obj)
    {
        if (!IsLoadResOk())
            return;
        if (mCurMainType == MainTabType.BlackList)
        {
            RelationMgr.ProcessDelAllBlackListUIEvent();
        }
        else
        {
            
            RelationMgr.ProcessDelAllAskUIEvent();
        }
    }

    private void OnClkIntimacyDes(GameObject obj)
    {
        if (!IsLoadResOk())
            return;
        objPanelIntimacy.SetActive(true);
    }

    /// <summary>
    /// The event argument carries a player guid. For lists other than push data, an entry whose
    /// relation type differs from the shown list is treated as gone. A row that is gone is marked
    /// dirty and dropped from tracking. A new entry gets a row with provisional sort ID 99, and
    /// ReSortData then gives it its real place. ShowBaseInfo runs even when the argument is null.
    /// </summary>
    private void OnRelationChange(EventArgEx arg)
    {
        ShowBaseInfo();
        if (arg != null)
        {
            uint playerGuid = arg.Get<uint>(0);
            if (mDymType == -2)
                return;
            RelationType liType = (RelationType)mDymType;
            RelationArchive data = null;
            if (liType == RelationType.PushData)
            {
                data = RelationMgr.GetPushData(playerGuid); 
            }
            else
            {
                data = RelationMgr.GetRelationData(playerGuid);
                if (data != null && data.mRelationType != mDymType)
                    data = null;
            }

            if (data == null)
            {
                if (mDicDym.ContainsKey(playerGuid))
                {
                    GameObject go = mDicDym[playerGuid];
                    Friend_TempleteUI script = go.GetComponent<Friend_TempleteUI>();
                    script.SetDirty();
                    mDicDym.Remove(playerGuid);
                    scrollbar.scrollValue = 0;
                    panelList.GetComponent<UITable>().repositionNow = true;
                }
            }
            else
            {
                if (!mDicDym.ContainsKey(playerGuid))
                {
                    GameObject go = AddDymContent();
                    Friend_TempleteUI script = go.GetComponent<Friend_TempleteUI>();
                    script.SetInfo(data, liType == RelationType.PushData, this);
                    script.SetSortID(99);
                    mDicDym.Add(playerGuid, go);
                    ReSortData(null);
                }
            }
        }
    }
}
