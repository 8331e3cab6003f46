/*
 * Builds and shows chat-related UI. A cost/gain list is merged by kind and id, rendered as colored
 * NGUI text and pushed into the client-tip chat channel. The chat window loads a channel's history
 * from ChatMgr, buffers records that arrive through the OnChatRecordUpdate event and adds them one
 * per interval, then lays out rows once their heights are known. Each chat row sizes its
 * background to its line count and, when clicked, opens a shared action menu for that record. A
 * separate banner pops system records from ChatMgr in turn and hides itself once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects amounts keyed by kind and type id so each pair appears once; GetStr turns them into one
/// tip string.
/// </summary>
public class CostAndGetTipDataList
{
    public enum DataType
    {
        eMoney,
        eItem, 
        eEquip, 
    };

    public class CostAndGetTipData
    {
        public DataType mTipType;
        /// <summary>
        /// Id within the kind: currency type for money, table key for items and equipment; GetStr
        /// uses it for lookup.
        /// </summary>
        public int miDataType;
        public uint muDataNum;
    }

    private List<CostAndGetTipData> mList = new List<CostAndGetTipData>();

    /// <summary>
    /// True when nothing has been added since construction or the last Clear; PushCommonTip uses
    /// this to skip empty tips.
    /// </summary>
    public bool IsNull()
    {
        return mList.Count == 0;
    }

    public void Clear()
    {
        mList.Clear();
    }

    public void AddMoney(CurrencyType aType, uint uNum)
    {
        // Zero is skipped. The cast to int also turns amounts of 2147483648 or more negative, so
        // they are skipped as well.
        if ((int)uNum <= 0)
        {
            return;
        }

        AddData(DataType.eMoney, (int)aType, uNum);
    }

    public void AddItem(int aType, uint uNum)
    {
        
    }

    public void AddEquip(int aType, uint uNum)
    {
        
    }

    public void AddEquip(int aType)
    {
        
    }

    /// <summary>
    /// Merges duplicates: adding 50 and then 30 of one currency leaves a single entry of 80, not
    /// two entries. New pairs are appended, so GetStr keeps first-added order.
    /// </summary>
    public void AddData(DataType aTipType, int aiType, uint auValue)
    {
        foreach (CostAndGetTipData mData in mList)
        {
            if(mData.mTipType == aTipType && mData.miDataType == aiType)
            {
                mData.muDataNum += auValue;
                return;
            }
        }

        CostAndGetTipData aData = new CostAndGetTipData();
        aData.mTipType = aTipType;
        aData.miDataType = aiType;
        aData.muDataNum = auValue;
        mList.Add(aData);
    }

    /// <summary>
    /// Concatenates each entry's text in list order; returns an empty string for an empty list.
    /// </summary>
    public string GetStr()
    {
        string aStr = string.Empty;
        foreach (CostAndGetTipData aData in mList)
        {
            aStr += GetStr(aData);
        }
        return aStr;
    }

    /// <summary>
    /// Each entry becomes a green amount then a grey name using NGUI color tags, followed by a
    /// space, e.g. 100 of a currency gives "[00FF00]100 [d7d7d7]&lt;name&gt; ".
    /// </summary>
    public string GetStr(CostAndGetTipData aData)
    {
        string ret = string.Empty;
        if (aData.mTipType == DataType.eMoney)
        {
            // Unknown currency ids yield an empty string with no trailing space, so such an entry
            // adds nothing to the tip.
            if (!Table<CurrencyField>.IsHaveField(aData.miDataType))
            {
                return string.Empty;
            }

            ret = CurrencyField.GetMoneyNameByMoneyType(aData.miDataType);
            ret = "[00FF00]" + aData.muDataNum + " [d7d7d7]" + ret;
        }
        else if (aData.mTipType == DataType.eItem)
        {
            ItemField aField = Table<ItemField>.GetField(aData.miDataType);
            ret = aField.mItemName;
            ret = "[00FF00]" + aData.muDataNum + " [d7d7d7]" + ret;
        }
        else if (aData.mTipType == DataType.eEquip)
        {
            EquipField aField = Table<EquipField>.GetField(aData.miDataType);
            ret = aField.mEquipName;
            ret = "[00FF00]" + aData.muDataNum + " [d7d7d7]" + ret;
        }

        // A kind other than the three handled falls through with ret empty and returns a lone
        // space.
        ret += " ";

        return ret;
    }
}

/// <summary>
/// Static entry points that turn a tip list into one line in the client-tip chat channel.
/// </summary>
public class CostAndGetTipLogic
{
    /// <summary>
    /// Both public overloads convert their enum to int and share one private path, so a currency
    /// logic type and a common type index the same description table.
    /// </summary>
    public static void PushCostMoneyTip(CurrencyLogicType aType, CostAndGetTipDataList aDataList)
    {
        int iType = (int)aType;
        PushCommonTip(iType, aDataList);
    }

    public static void PushCommonTip(CostAndGetTipCommonType aType, CostAndGetTipDataList aDataList)
    {
        int iType = (int)aType;
        PushCommonTip(iType, aDataList);
    }
    
    private static void PushCommonTip(int aType, CostAndGetTipDataList aDataList)
    {
        int iType = aType;
        // The table description is the tip prefix; with no description for this type nothing is
        // shown even if the list has entries.
        string aStrDesc = CostTipField.GetStr(iType);
        if (string.IsNullOrEmpty(aStrDesc))
        {
            return;
        }

        if (aDataList.IsNull())
        {
            return;
        }

        string aStr = aDataList.GetStr();
        if (string.IsNullOrEmpty(aStr))
        {
            return;
        }

        // Result is "<description> <entries>", e.g. one money entry gives "<description>
        // [00FF00]100 [d7d7d7]<name> ".
        aStrDesc = aStrDesc + " " + aStr;

        PushCostTip(aStrDesc);
    }

    private static void PushCostTip(string aStr)
    {
        string str = aStr;
        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        ChatMgr.AddClientToChannel(ChatChannelType.eClientTip, str);
    }
}

/// <summary>
/// Two lists hold the window's state: mDym keeps the row objects on screen in display order, and
/// mDataList buffers incoming records not yet shown. miReCalc and miScroolDirty spread the layout
/// work over later frames.
/// </summary>
public class ChatUI : MonoBehaviour
{
    public GameObject objBtnExit;
    public GameObject objBtnSend;
    public GameObject panelMenu;
    public GameObject panelTemplate;
    /// <summary>
    /// Read by ChatUIItemMenu to disable alliance applications while the alliance channel is shown.
    /// </summary>
    public ChatChannelType CurType
    {
        get { return mCurType; }
    }
    public UIImageButton spriteAllicaneChannel;
    public UIImageButton spriteWorldChannel;
    public UIImageButton spriteAllChannel;
    public UIImageButton spriteClientTipChannel;
    public UIImageButton spriteMail;
    public UIImageButton spriteVisit;
    public UIImageButton spriteAddFriend;
    public UIInput inputContent;
    public GameObject panelFather;
    public UIScrollBar scroll;
    public UILabel labelSendType;
    public float addNewChatIntervalTime = 0.5f;     // 新消息的等待时间
    public int maxCacheRecord = 300;      //存储聊天信息的个数上限

    /// <summary>
    /// Channel being viewed; starts at eAll and is applied in Start.
    /// </summary>
    private ChatChannelType mCurType = ChatChannelType.eAll;
    /// <summary>
    /// Channel used for sending; SetCurChannelType only ever stores world or alliance here.
    /// </summary>
    private ChatChannelType mCurSendType;
    private List<GameObject> mDym = new List<GameObject>();
    /// <summary>
    /// Row whose menu is open; AddNewDymObj compares against it so that removing that row closes
    /// the menu.
    /// </summary>
    private GameObject mCurSel = null;
    private UITable mTableScript;
    /// <summary>
    /// Count of pending layout passes; Update handles one per frame once every row reports a
    /// height.
    /// </summary>
    private int miReCalc = 0;
    /// <summary>
    /// Tick value of the last attempt to add a buffered record; it paces additions in Update.
    /// </summary>
    private ulong mStartTime = 0;
    private float mfScroolValue = 0;
    private List<ChatRecord> mDataList = new List<ChatRecord>();
    /// <summary>
    /// Scroll state: 1 after RefreshUI, set to 0 by a completed layout pass; at 0 the next idle
    /// frame repositions and scrolls, then it drops to -1 and stays there.
    /// </summary>
    private int miScroolDirty = -1;

    void Awake()
    {
        mTableScript = panelFather.GetComponent<UITable>();

        UIEventListener.Get(objBtnExit).onClick += ClkBtnExit;
        UIEventListener.Get(objBtnSend).onClick += ClkBtnSendChat;
        // Clicks on this window's own collider close the menu; that collider is enabled only while
        // the menu is open.
        UIEventListener.Get(this.gameObject).onClick += OnClkCloseMenu;

        //频道选择
        UIEventListener.Get(spriteAllicaneChannel.gameObject).onClick += OnClkTabBtn;
        UIEventListener.Get(spriteWorldChannel.gameObject).onClick += OnClkTabBtn;
        UIEventListener.Get(spriteAllChannel.gameObject).onClick += OnClkTabBtn;
        UIEventListener.Get(spriteClientTipChannel.gameObject).onClick += OnClkTabBtn;
    }

    void Start()
    {
        SetCurChannelType(mCurType);
    }

    void OnEnable()
    {
        // Listening happens only while enabled, so records arriving while the window is disabled
        // are not buffered here.
        EventMgr.RegisterEvent(EventEnum.OnChatRecordUpdate, OnChatRecordUpdate);
        // OnDisable restores "Normal" and recovers the input listener, so these two handlers must
        // stay paired.
        CSHeartBeatMgr.SetType("Chat");
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnChatRecordUpdate, OnChatRecordUpdate);
        CSHeartBeatMgr.SetType("Normal");
        GameInputEx.RecoverListener();
    }

    void OnChatRecordUpdate(EventArgEx arg)
    {
        ChatRecord aNewData = arg.Get<ChatRecord>(0);
        
        // Accepts records of the viewed channel, every record when viewing All, and records whose
        // channel byte is 1 while the viewed channel's value is 127.
        if(aNewData.mbyChannelType == (byte)mCurType || mCurType == ChatChannelType.eAll
            || (aNewData.mbyChannelType == 1 && (byte)mCurType == 127))
        {
            // Beyond maxCacheRecord (300 by default) further records are dropped until Update
            // drains the buffer.
            if (mDataList.Count < maxCacheRecord)
            {
                mDataList.Add(aNewData);
            }
        }
    }

    /// <summary>
    /// Takes the oldest buffered record, or null when empty, so records appear in arrival order.
    /// </summary>
    ChatRecord PopOnCacheData()
    {
        if (mDataList.Count <= 0)
        {
            return null;
        }

        ChatRecord ret = mDataList[0];
        mDataList.Remove(mDataList[0]);
        return ret;
    }

    void ClkBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ChatUI);
    }

    void ClkBtnSendChat(GameObject obj)
    {
        ChatChannelType aChannelType = mCurSendType;
        // Without an alliance the send is refused with a message, and the input text is kept.
        if (aChannelType == ChatChannelType.eALLIACNE && Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        string aStrContent = inputContent.text;
        aStrContent = aStrContent.Trim();
        // Whitespace-only input is ignored.
        if (aStrContent.Length <= 0)
        {
            return;
        }

        // Input is cleared only when ChatMgr accepts the message, so a refused one stays editable.
        if (ChatMgr.SendChat(aChannelType, aStrContent))
        {
            inputContent.text = string.Empty;
        }
    }

    void OnClkTabBtn(GameObject obj)
    {
        // Falls back to world if the clicked object matches no tab.
        ChatChannelType aSelType = ChatChannelType.eWORLD;
        if(spriteAllicaneChannel.gameObject == obj)
        {
            aSelType = ChatChannelType.eALLIACNE;
        }
        else if(spriteWorldChannel.gameObject == obj)
        {
            aSelType = ChatChannelType.eWORLD;
        }
        else if(spriteAllChannel.gameObject == obj)
        {
            aSelType = ChatChannelType.eAll;
        }
        else if(spriteClientTipChannel.gameObject == obj)
        {
            aSelType = ChatChannelType.eClientTip;
        }
        
        // The alliance tab is refused without membership, leaving the current channel unchanged.
        if (aSelType == ChatChannelType.eALLIACNE && Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }
        
        SetCurChannelType(aSelType);
    }

    /// <summary>
    /// Viewing All or ClientTip keeps the previous send channel, so the label keeps showing the
    /// last world or alliance choice.
    /// </summary>
    void SetCurChannelType(ChatChannelType aType)
    {
        mCurType = aType;
        if(aType == ChatChannelType.eWORLD || aType == ChatChannelType.eALLIACNE)
        {
            mCurSendType = aType;
        }
        labelSendType.text = ChatMgr.GetChannelNameByType(mCurSendType);
        RefreshUI();
    }

    void RefreshUI()
    {
        //这期间消息会丢失(
        miScroolDirty = 1;
        // Buffered records are dropped because the channel's whole history is reloaded from
        // ChatMgr below.
        mDataList.Clear();
        ClearDymObj();
        SetUIImageButtonHot();

        // Each history record becomes a row immediately; AddNewDymObj may remove old rows past the
        // channel's limit.
        var aDataList = ChatMgr.GetChatConentByChannelType(mCurType);
        foreach (ChatRecord aData in aDataList)
        {
            AddNewDymObj(aData);
        }
        
        miReCalc++;         //控件的size是后更新的
    }

    void ClearDymObj()
    {
        // 销毁动态元素
        foreach (GameObject aObj in mDym)
        {
            GameObject.Destroy(aObj);
        }
        mDym.Clear();
    }

    void SetUIImageButtonHot()
    {
        ChatChannelType aCurType = mCurType;
        // The tab of the viewed channel is disabled, so the active tab cannot be clicked again.
        spriteAllChannel.Enable((aCurType != ChatChannelType.eAll));
        spriteWorldChannel.Enable((aCurType != ChatChannelType.eWORLD));
        spriteClientTipChannel.Enable((aCurType != ChatChannelType.eClientTip));
        spriteAllicaneChannel.Enable((aCurType != ChatChannelType.eALLIACNE));
    }

    void AddNewDymObj(ChatRecord aData)
    {
        // The limit comes from the record's own channel, so in the All view the cap varies with
        // each incoming record.
        int miMaxRecord = ChatMgr.GetMaxRecordByChannelType((ChatChannelType)aData.mbyChannelType);

        if (mDym.Count >= miMaxRecord)
        {
            // The menu is closed first so it does not stay open for a destroyed row.
            if (mCurSel == mDym[0])
            {
                CloseMenu();
            }

            GameObject.Destroy(mDym[0]);
            mDym.RemoveAt(0);
        }

        // 生成新的GameObject
        GameObject objTemp = NGUITools.AddChild(panelFather, panelTemplate);
        // The first row starts at the template's position; later rows copy the last row's position
        // until the UITable reposition in Update puts them in place.
        objTemp.transform.localPosition = panelTemplate.transform.localPosition;

        if (mDym.Count > 0)
        {
            objTemp.transform.localPosition = mDym[mDym.Count-1].transform.localPosition;
        }

        mDym.Add(objTemp);

        // SetInfo runs before SetActive(true) because ChatUIItem formats its text in OnEnable and
        // needs the record by then.
        objTemp.GetComponent<ChatUIItem>().SetInfo(aData, OnSelCallBack);
        objTemp.SetActive(true);
    }

    void OnClkCloseMenu(GameObject obj)
    {
        CloseMenu();
    }

    void OnSelCallBack(ChatRecord aData, GameObject obj)
    {
        // SetInfo must precede SetActive because ChatUIItemMenu reads the record in OnEnable. The
        // collider enabled here lets a click outside the menu close it.
        panelMenu.GetComponent<ChatUIItemMenu>().SetInfo(aData, CloseMenu);
        panelMenu.SetActive(true);
        gameObject.GetComponent<BoxCollider>().enabled = true;
        mCurSel = obj;
    }

    public void CloseMenu()
    {
        // Has no effect when the menu is already hidden, so repeated calls do nothing more.
        if (NGUITools.GetActive(panelMenu))
        {
            panelMenu.SetActive(false);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            CannelSel();
        }
    }

    void CannelSel()
    {
        if (mCurSel != null)
        {
            mCurSel.GetComponent<ChatUIItem>().CannelSel();         
        }
        
    }

    /// <summary>
    /// Each frame does one of three things: a pending layout pass, adding one buffered record once
    /// the interval has passed, or the deferred reposition and scroll.
    /// </summary>
    void Update()
    {
        if (miReCalc > 0)
        {
            // 整理
            float fSumHeight = 0f;
            float fGap = mTableScript.padding.y;
            foreach (GameObject obj in mDym)
            {
                float fItemHeight = obj.GetComponent<ChatUIItem>().GetHeight();
                // A row not yet measured stops the pass; miReCalc stays unchanged, so the pass is
                // retried next frame.
                if (fItemHeight < 1)
                {
                    return;
                }

                fSumHeight += obj.GetComponent<ChatUIItem>().GetHeight() - fGap;
            }

            // Lets the next idle frame reposition and scroll.
            miScroolDirty = 0;

            miReCalc--;
        }
        else
        {
            // The interval is in seconds while ticks are compared in thousandths, so 0.5 becomes
            // 500; at most one buffered record is added per interval.
            if (mStartTime + (ulong)(addNewChatIntervalTime * 1000) < (ulong)TimeUtil.TickCount)
            {
                ChatRecord aData = PopOnCacheData();
                if (aData != null)
                {
                    AddNewDymObj(aData);
                    // A new row needs its own layout pass once its height is known.
                    miReCalc += 1;
                }

                mStartTime = (ulong)TimeUtil.TickCount;
            }
            else
            {
                if (miScroolDirty == 0)
                {
                    mTableScript.Reposition();
                    panelFather.GetComponent<UIDraggablePanel>().ResetPosition();

                    bool bMoveVer = panelFather.GetComponent<UIDraggablePanel>().shouldMoveVertically;
                    mfScroolValue = 0f;
                    if (bMoveVer)
                    {
                        // The scroll value becomes 1 when the content is taller than the view,
                        // otherwise 0.
                        mfScroolValue = 1f;
                    }

                    scroll.scrollValue = mfScroolValue;
                }

                if (miScroolDirty>=0)
                {
                    miScroolDirty--;
                }
                
            }

            
        }
    }

    void OnSubmit()
    {
        // ClkBtnSendChat ignores its argument, so null is passed.
        ClkBtnSendChat(null);
    }
}

/// <summary>
/// One chat row: it formats its record when enabled, grows its background and collider to the line
/// count and reports the resulting height to ChatUI.
/// </summary>
public class ChatUIItem : MonoBehaviour
{
    public UILabel labelContent;
    public Transform bgImgTransform;
    public float fNewLineAddHeight = 25.0f;

    private ChatRecord mData;
    private CallBack mCallBack;
    /// <summary>
    /// The background's vertical scale after the last CalcHeight; it stays 0 until the first run,
    /// and ChatUI's layout pass waits for that.
    /// </summary>
    private float mfHeight = 0;
    private bool mbCalcHeight = false;
    /// <summary>
    /// Growth added by the last CalcHeight, removed before the next one.
    /// </summary>
    private Vector3 mvApplied = Vector3.zero;

    public delegate void CallBack(ChatRecord arg, GameObject obj);
    public void SetInfo(ChatRecord aInfo, CallBack aCallBack)
    {
        mData = aInfo;
        mCallBack = aCallBack;
    }

    public float GetHeight()
    {
        return mfHeight;
    }

    public void CannelSel()
    {
        
    }

    void Awake()
    {

    }

    void Start()
    {
        // Start runs once; later text changes recalculate through the flag checked in Update.
        CalcHeight();
    }

    void OnEnable()
    {
        RefreshUI();
    }
   
    void RefreshUI()
    {
        labelContent.text = ChatMgr.FormatChatContent((ChatChannelType)mData.mbyChannelType, mData.mstrName, mData.mstrContent, mData.mbyVipLv);
        // Height is measured a frame later in Update, after the label has laid out its lines.
        mbCalcHeight = true;
    }
    
    void OnClick()
    {
        // Records with player id 0 open no menu.
        if (mData.muPlayerID > 0)
        {
            mCallBack(mData, gameObject);
        }
    }

    void CalcHeight()
    {
        //没办法，等到行数计算完毕该函数才有效。
        float fLineSum = labelContent.relativeSize.y;
        // Each line after the first adds fNewLineAddHeight. For example, 3 lines at 25 add 50.
        // The growth from the previous run is taken off first, so repeated runs do not accumulate.
        Vector3 vAdd = new Vector3(0, fNewLineAddHeight * (fLineSum - 1), 0);
        
        bgImgTransform.localScale = bgImgTransform.localScale - mvApplied + vAdd;
        if (bgImgTransform.parent != null)
        {
            BoxCollider aCollider = bgImgTransform.parent.GetComponent<BoxCollider>();
            if (aCollider != null)
            {
                aCollider.size = aCollider.size - mvApplied + vAdd;
            }
        }

        mvApplied = vAdd;
        // Scale y is used as the row height, e.g. a base of 40 with 3 lines at 25 gives 90.
        mfHeight = bgImgTransform.localScale.y;
    }

    void Update()
    {
        if (mbCalcHeight)
        {
            mbCalcHeight = false;
            CalcHeight();
        }
        
    }
}

/// <summary>
/// Menu of actions on the sender of one chat record, filled by ChatUI.OnSelCallBack.
/// </summary>
public class ChatUIItemMenu : MonoBehaviour
{
    public UIImageButton imgbtnMail;
    public UIImageButton imgbtnVisit;
    public UIImageButton imgbtnAddFriend;
    public UIImageButton imgbtnApplyAlliance;
    public UIImageButton imgbtnChatBlack;
    public UILabel labelname;
    public UILabel labelId;

    /// <summary>
    /// Set in the inspector; ClkMail closes the menu through it directly, while the other actions
    /// use the callback from SetInfo.
    /// </summary>
    public ChatUI mChatUI;
    public delegate void CallBackCloseMenu();
    

    private ChatUIItemMenu.CallBackCloseMenu mCallBack;
    private ChatRecord mData = new ChatRecord();
    public void SetInfo(ChatRecord aData, ChatUIItemMenu.CallBackCloseMenu aCallBack)
    {
        aData.CopyTo(mData);
        mCallBack = aCallBack;
    }

    void Awake()
    {
        UIEventListener.Get(imgbtnMail.gameObject).onClick += ClkMail;
        UIEventListener.Get(imgbtnVisit.gameObject).onClick += ClkVisit;
        UIEventListener.Get(imgbtnAddFriend.gameObject).onClick += ClkAddFriend;
        UIEventListener.Get(imgbtnApplyAlliance.gameObject).onClick += ClkApplyAlliance;
        UIEventListener.Get(imgbtnChatBlack.gameObject).onClick += ClkAddChatBlack;
    }

    private void OnEnable()
    {
        // Refreshes on each enable, so SetInfo must be called before the menu is activated.
        RefreshUI();
    }

    void ClkMail(GameObject obj)
    {
        mChatUI.CloseMenu();

        CommonMailWriteCmd aCmd = new CommonMailWriteCmd();
        aCmd.mTargetGUID = mData.muPlayerID;
        aCmd.mDefalutTitle = mData.mstrName;

        MailDelegate.WriteMail(aCmd);
    }

    void ClkVisit(GameObject obj)
    {
        // Visiting hides the whole chat window rather than just the menu.
        HomeDataSource.SendEnterOtherPlayerHome(mData.muPlayerID);
        UIMgr.GetInstence().HideUI(PathConfig.ChatUI);
    }

    void ClkAddFriend(GameObject obj)
    {
        RelationMgr.ProcessAddFriendUIEvent(mData.muPlayerID);
        mCallBack();
    }

    void ClkAddChatBlack(GameObject obj)
    {
        ChatMgr.AddPlayerToChatBlackList(mData.muPlayerID, (ChatChannelType)mData.mbyChannelType);
        mCallBack();
    }

    void ClkApplyAlliance(GameObject obj)
    {
        AllianceMsg.ApplyAllianceByChatMsg(mData.muPlayerID);
    }

    void RefreshUI()
    {
        labelname.text = mData.mstrName;
        labelId.text = string.Format(
            StrDicField.GetStr(STRDIC_TYPE.PlayerIDTip), mData.muPlayerID);

        //是否是好友
        GameTool.SetImgGray(imgbtnAddFriend.target, 
            RelationMgr.IsFriend((mData.muPlayerID)));
        // For a friend the button is grey and disabled.
        imgbtnAddFriend.Enable(!RelationMgr.IsFriend((mData.muPlayerID)));

        //是否能申请入盟
        bool baCanApplyAlliance = true;
        // Applying needs no current alliance, an alliance building in the home, and a view other
        // than the alliance channel.
        if (Player.PlayerBase.muAllianceID != 0 
            || HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE) == null
            || mChatUI.CurType == ChatChannelType.eALLIACNE)
        {
            baCanApplyAlliance = false;
        }
        GameTool.SetImgGray(imgbtnApplyAlliance.target, !baCanApplyAlliance);
        imgbtnApplyAlliance.Enable((baCanApplyAlliance));

        //是否可以添加黑名单
        bool bInBlckList = ChatMgr.IsInChatBlackList(mData.muPlayerID, mData.mbyChannelType);
        // For a sender already on the blacklist the button is grey and disabled.
        GameTool.SetImgGray(imgbtnChatBlack.target, bInBlckList);
        imgbtnChatBlack.Enable((!bInBlckList));

    }
}

/// <summary>
/// Banner that shows system chat records one after another and hides itself when ChatMgr has none
/// left.
/// </summary>
public class PublicChatUI : MonoBehaviour
{
    public float delayTimeNormal = 2.0f;
    public float delayTimeBusy = 1.0f;
    /// <summary>
    /// Display times in milliseconds, taken from the record or from the second-based defaults, e.g.
    /// delayTimeNormal 2.0 gives 2000.
    /// </summary>
    public ulong mDelayTimeNormalEx = 0;
    public ulong mDelayTimeBusyEx = 0;

    public UILabel label;
    public TweenAlpha showTween;
    public TweenAlpha hideTween;
    public TrundleLabel trundlelb;
    /// <summary>
    /// Formatted text of the record being shown.
    /// </summary>
    private string mNextStrDesc = string.Empty;
    
    void Awake()
    {
        // When the show tween finishes, the text scroll starts; when the hide tween finishes, the
        // next record is shown or the banner closes.
        showTween.onFinished = OnShowFinished;
        hideTween.onFinished = OnHideFinished;
    }

    void Start()
    {
        //显示第一个
        ShowNextSys();
    }

    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnSysChatRecordUpdate, OnSysUpdataEvent);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSysChatRecordUpdate, OnSysUpdataEvent);
    }

    void OnSysUpdataEvent(EventArgEx arg)
    {
    }

    void ShowNextSys()
    {
        FillContent();
        showTween.Reset();
        showTween.Play(true);
    }

    /// <summary>
    /// Pops until it gets a non-null record; if the queue empties first, the banner hides and the
    /// fields keep their previous values.
    /// </summary>
    void FillContent()
    {
        ChatRecord aRecord = null; 
        while (aRecord == null)
        {
            if (!ChatMgr.IsHasSysChat())
            {
                UIMgr.GetInstence().HideUI(PathConfig.PublicChatUI);
                return;
            }
            aRecord = ChatMgr.PopupSystemChatRecord();
        }

        // A record's own delay is used when positive.
        if (aRecord.mPublicDelayTime > 0)
        {
            mDelayTimeNormalEx = aRecord.mPublicDelayTime;
        }
        else
        {
            mDelayTimeNormalEx = (ulong)(delayTimeNormal * 1000);
        }

        if (aRecord.mPublicBusyDelayTime > 0)
        {
            mDelayTimeBusyEx = aRecord.mPublicBusyDelayTime;
        }
        else
        {
            mDelayTimeBusyEx = (ulong)(delayTimeBusy * 1000);
        }
        
        mNextStrDesc = ChatMgr.FormatChatContent((ChatChannelType)aRecord.mbyChannelType,
                aRecord.mstrName, aRecord.mstrContent, aRecord.mbyVipLv);
    }

    void OnShowFinished(UITweener tween)
    {
        trundlelb.OnPlay(mNextStrDesc);
        trundlelb.PlayFinish = OnTextPlayFinish;
    }

    void OnHideFinished(UITweener tween)
    {
        if (ChatMgr.IsHasSysChat())
        {
            ShowNextSys();
        }
        else
        {
            UIMgr.GetInstence().HideUI(PathConfig.PublicChatUI);
        }

    }

    /// <summary>
    /// The next record replaces the text directly without replaying the show tween.
    /// </summary>
    void OnTextPlayFinish()
    {
        if (ChatMgr.IsHasSysChat())
        {
            FillContent();
            OnShowFinished(null);
        }
        else
        {
            UIMgr.GetInstence().HideUI(PathConfig.PublicChatUI);
        }
    }

}

/// <summary>
/// Opens the chat window when this object is clicked.
/// </summary>
public class ShowChatUI : MonoBehaviour
{
    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ChatUI);
    }
}
