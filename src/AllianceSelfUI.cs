/*
 * Shows the player's own alliance: its name, level, member and point counts against the level
 * row's limits, a scrolling notice, a list of trend rows and role-dependent buttons. Dismiss,
 * level-up, exit and leader handover share one confirm popup. Each of these sets mFunType,
 * UpdateFunUI fills in the question, and OnClickOkDFun sends the matching AllianceMsg request. The
 * trend list is built by Init on the first enable that finds it empty; after that, enabling only
 * scrolls it back to the top.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllianceSelfUI : MonoBehaviour 
{
	/// <summary>
	/// Selects which action the shared confirm popup performs. ALL_ERROR means none, and then
	/// UpdateFunUI returns without showing the popup.
	/// </summary>
	private enum CLICK_FUN_BTN
	{
		ALL_ERROR = 0,
		ALL_DEL = 1,
		ALL_LVUP = 2,
		ALL_EXIT = 3,
		ALL_ABD = 4,
	}

	//-----自己联盟信息-----	
	public  UILabel       mAllianceNameLa;
	public  UILabel       mNameLable;
	public  UILabel       mAllianceLvLa;
	public  UILabel       mAllianceCountLa;
	public  UILabel       mAlliancePoinLa;
	public  int           mAiilanceID;
     
    //------公告和解散------
	public  GameObject    mDismissBtnObj;
	public  GameObject    mLvBtnObj;
	public  GameObject    mTipsBtnObj;
    public  GameObject    mExitBtnObj;
    //------Fun 弹出------ 
    public  GameObject    mFunUI;
    public  GameObject    mCancelFunBtnObj;
    public  GameObject    mOkFunBtnObj;
    public  UILabel       mFunLabel;
    //------Tips 弹出------ 
    public  GameObject    mTipsUI;
    public  GameObject    mCancelTipsBtnObj;
    public  GameObject    mOkTipBtnObj;
    public  UILabel       mTipsLabel;
    /// <summary>
    /// Written by the button handlers and by UpdateFunUIAdb, and read by OnClickOkDFun. It keeps
    /// its last value after a confirm.
    /// </summary>
    private CLICK_FUN_BTN mFunType;
	//------邮件系统------
	public  GameObject    AllianceMailBtn;
	public  GameObject    AllianceMailUI;

	/// <summary>
	/// Holds the target player for ALL_ABD. It is set only by UpdateFunUIAdb and reset to 0 after
	/// every confirm.
	/// </summary>
	private UInt32 		  muGUID;
	// -----联盟动态-------
	public UIScrollBar            mBar;
	public GameObject             mChildObj;
	public Transform              mTransform;
	/// <summary>
	/// Holds the trend rows made by CreateChildObj. Its count decides whether OnEnable rebuilds the
	/// list.
	/// </summary>
	private List< GameObject >    mObjList = new List< GameObject >();
    public TrundleLabel mTrundleLabel;

    void Start() 
    {      
        //-----注册公会按键响应-----
        UIEventListener.Get(mDismissBtnObj).onClick = OnClickDismiss;
        UIEventListener.Get(mLvBtnObj).onClick      = OnClickLv;
        UIEventListener.Get(mTipsBtnObj).onClick    = OnClickTips;
        UIEventListener.Get(mExitBtnObj).onClick    = OnClickExit;

        UIEventListener.Get(mCancelFunBtnObj).onClick = OnClickCancelFun;
        UIEventListener.Get(mOkFunBtnObj).onClick     = OnClickOkDFun;

        UIEventListener.Get(mCancelTipsBtnObj).onClick = OnClickCancelTips;
        UIEventListener.Get(mOkTipBtnObj).onClick      = OnClickOkTips;
        //-------------
		UIEventListener.Get(AllianceMailBtn).onClick  = OnAllianceMail;

		UIEventListener.Get(mTipsUI).onClick = OnClickCancelTips;
        UIEventListener.Get(mFunUI).onClick = OnClickCancelFun;

        //------记录联盟的UID状态-------
        mFunType = CLICK_FUN_BTN.ALL_ERROR;

        //--------记录升级申请玩家的UID-
        muGUID = 0;
    }
    /// <summary>
    /// Init runs whenever the list is empty, including when no rows were made before. A filled list
    /// is not refreshed, only scrolled to the top.
    /// </summary>
    void OnEnable()
    {
        if (mObjList.Count == 0) Init();
        else mBar.scrollValue = 0;
    }
    /// <summary>
    /// Destroys the instantiated trend rows when this object is destroyed.
    /// </summary>
    void OnDestroy(){
        foreach (var temObj in mObjList)
            Destroy(temObj);
        mObjList.Clear();
    }
    //-----弹出邮件界面-------
	void OnAllianceMail(GameObject go)
	{
       // Any member type other than ALLIANCE_MEMBER passes this check.
       AllianceMemberType mMemberType = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
		// 打开联盟邮件只允许盟主和副盟主操作
       if (mMemberType == AllianceMemberType.ALLIANCE_MEMBER)
		{
            string mszContent = StrDicField.GetStr(STRDIC_TYPE.Alliance_Mail_NotAllow);
			CommonTip.PushMsg(mszContent);
            return;
		}
        AllianceMailUI.SetActive(true); 
	} 


    // ---------- 解散 ----------
    void OnClickDismiss(GameObject obj)
    {
        mFunType = CLICK_FUN_BTN.ALL_DEL;
        UpdateFunUI();
    }
    //----------升级 ----------
    void OnClickLv(GameObject obj)
    { 
        mFunType = CLICK_FUN_BTN.ALL_LVUP;
        UpdateFunUI();
    }
    // ---------- 公告 ----------
    void OnClickTips(GameObject obj)
    {
        // 不是副盟主和盟主不能点击公告
		AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        // Here only ALLIANCE_LEADER and ALLIANCE_LEADER_F pass. Any other type is refused.
        if (type != AllianceMemberType.ALLIANCE_LEADER && type != AllianceMemberType.ALLIANCE_LEADER_F)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }

        mTipsUI.SetActive(true);
        UIInput[] messageBox = mTipsUI.GetComponentsInChildren<UIInput>();

        foreach(UIInput box in messageBox)
        {
            box.DoInit = true;
        }

        // A null or empty stored notice falls back to the dictionary's default notice. Either way
        // the label is shown grey.
        if (string.IsNullOrEmpty(AllianceManager.GetAllianceData().m_AllianceBaseData.m_szAllianceTips))
        {
            mTipsLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceTips).mStrContent;
        }
        else
        {
            mTipsLabel.text = AllianceManager.GetAllianceData().m_AllianceBaseData.m_szAllianceTips;        
        }
        mTipsLabel.color = Color.gray;
    }
    // --------- 退出 ---------
    void OnClickExit(GameObject obj)
    {
        mFunType = CLICK_FUN_BTN.ALL_EXIT;
        UpdateFunUI();
    }

    // ---------- 取消 ----------
    void OnClickCancelFun(GameObject obj)
    {
        mFunUI.SetActive(false);
    }
    // --------- 确定 ----------
    void OnClickOkDFun(GameObject obj)
    {
        // The popup closes first, then exactly one request is sent for mFunType; ALL_ERROR sends
        // nothing. Because muGUID is reset afterwards, a handover always needs a new
        // UpdateFunUIAdb call.
        mFunUI.SetActive(false);
        if (mFunType == CLICK_FUN_BTN.ALL_DEL)
        {
            AllianceMsg.DelAlliance();
        }
        else if (mFunType == CLICK_FUN_BTN.ALL_LVUP)
        {
            AllianceMsg.AllianceLevelUp();
        }
        else if (mFunType == CLICK_FUN_BTN.ALL_EXIT)
        {
            AllianceMsg.ExitAlliance();
        }
        else if(mFunType == CLICK_FUN_BTN.ALL_ABD)
        {
            AllianceMsg.LeaderAbdicate(muGUID);
        }
        muGUID = 0;
    }

    // ---------- 取消 ----------
    void OnClickCancelTips(GameObject obj)
    {
        mTipsUI.SetActive(false);
    }
    // --------- 确定 ----------
    void OnClickOkTips(GameObject obj)
    {
        mTipsUI.SetActive(false);
        // Sends the label as the new notice. If it was not edited, that is the stored or default
        // text that OnClickTips put there.
        AllianceMsg.AllianceTips(mTipsLabel.text);
    }
    //----------对方法函数UI进行解释-----
    public void UpdateFunUIAdb(UInt32 uGUID)
    {
        muGUID = uGUID;
        mFunType = CLICK_FUN_BTN.ALL_ABD;
        UpdateFunUI();
    }
    void UpdateFunUI()
    {
        if (mFunType == CLICK_FUN_BTN.ALL_DEL)
        {
            // 解散公会消息
            mFunLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDelAsk).mStrContent;

        }
        else if (mFunType == CLICK_FUN_BTN.ALL_LVUP)
        {
            //升级消息
            mFunLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLvUpAsk).mStrContent;
        }
        else if (mFunType == CLICK_FUN_BTN.ALL_EXIT)
        {
            // 退出联盟
            mFunLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceExitAsk).mStrContent;
        }
        else if (mFunType == CLICK_FUN_BTN.ALL_ABD)
        { 
            //禅让消息
            mFunLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.LeaderAbdicateAsk).mStrContent;
        }
        else return;
        // Reached only for the four known actions.
        mFunUI.SetActive(true);
    }
    /********************************************************************/
    // -------- 设置联盟自身信息 ---------
    public void Set(AllianceBaseData rData)
    {
        // The level's table row gives the limits. For example, level 3 with 12 members and 150
        // points, against a row max of 20 and need of 300, shows "12/20" and "150/300".
        AllianceField afield = Table<AllianceField>.GetField((int)rData.m_uAllianceLevel);
        mAllianceNameLa.text = rData.m_szAllianceName;
        mTrundleLabel.OnPlay(rData.m_szAllianceTips);
        mAllianceLvLa.text   = rData.m_uAllianceLevel.ToString();
        mAllianceCountLa.text = rData.m_uAllianceCount.ToString() + "/" + afield.mMaxCount;
        mAlliancePoinLa.text  = rData.m_uAlliancePoint.ToString() + "/" + afield.mNeedPoint;
        // The leader name is written only while the player has an alliance id. Otherwise the label
        // keeps its earlier text.
        if(Player.PlayerBase.muAllianceID != 0){
            mNameLable.text = AllianceManager.GetAllianceData().GetAllianceLeader().m_szName;
        }
    }
    void Init()
    {
        //--------联盟信息-------------
        Set(AllianceManager.GetAllianceData().m_AllianceBaseData);

        CreateChildObj();
        AllianceMemberType mType = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        // The leader sees dismiss instead of exit, and every other role sees exit.
        if (mType == AllianceMemberType.ALLIANCE_LEADER)
        {
            mDismissBtnObj.SetActive(true);
            mExitBtnObj.SetActive(false);
        }
        else
        {
            mDismissBtnObj.SetActive(false);
            mExitBtnObj.SetActive(true);
        }
    }
    /// <summary>
    /// 生成列表
    /// </summary>
    void CreateChildObj()
    {
        // With no alliance nothing is built, so mObjList stays empty and the next OnEnable calls
        // Init again.
        if (Player.PlayerBase.muAllianceID == 0) return;
        AllianceData Data = AllianceManager.GetAllianceData();
        // Walks mTrendsList from last to first, so rows are added in reverse list order. Each row
        // is still given its own index i.
        for (int i = Data.mTrendsList.Count-1; i>=0; --i)
        {
            GameObject Obj = Instantiate(mChildObj) as GameObject;
            Transform  tf  = Obj.transform;
            tf.parent = mTransform;
            tf.localPosition = Vector3.zero;
            tf.localScale    = new Vector3(1f,1f,1f);          
            Obj.SetActive(true);
            Obj.GetComponent<AllianceTrendsUI>().Set(Data.mTrendsList[i],i);

            mObjList.Add(Obj);
        }
        // After the rows are added, the scroll goes back to the top and the UITable is asked to
        // lay them out again.
        mBar.scrollValue = 0;

        UITable table;
        table = mTransform.GetComponent<UITable>();
        table.repositionNow = true;

        // With three rows or fewer the drag scale is zero, so the list cannot be dragged. More
        // rows allow vertical drag only.
        if (mObjList.Count <= 3){
            mTransform.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }else{
            mTransform.GetComponent<UIDraggablePanel>().scale = new Vector3(0,1,0);
        }          
    }    
}
