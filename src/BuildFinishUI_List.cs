/*
 * Keeps one floating UI entry over each home building's model, showing a countdown, an action
 * button or a status sprite, plus a separate set of building-name tips. UpdateBuildData runs on
 * the HomeBuildLoadFinish and BuildStateChange events and then schedules itself again every
 * second. Each pass walks every building record, creates entries through ShowBuildUpUI and
 * refreshes countdowns through UpDateBuildTime. In the player's own home it also adds storage-full
 * and level-up sprites. Entries live in a static list that outlives the component, and the static
 * bUpdate flag gates both that refresh and the per-frame repositioning in Update.
 * MoveShowBuildName shows either the finish entries or the name tips, never both, and records
 * which one in mBuildNameTipsState.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildFinishUI_List : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned by CreateBuildUpUI for each per-building entry.
    /// </summary>
    public GameObject mFinishList;

    /// <summary>
    /// Parent of every cloned entry and name tip; their local positions are set in this transform's
    /// space.
    /// </summary>
    public Transform mTransform;
    /// <summary>
    /// Offset handed to UpdateBuildNamePos while a building is being dropped in the overlook
    /// camera, in place of the 40 used by MoveShowBuildName.
    /// </summary>
    public int mEditBuildNameZ = -40;
	public TweenAlpha alphaAnimator;
	public GameObject mBuildName;

    /// <summary>
    /// Static gate shared by all instances: while false, UpdateBuildData only reschedules itself
    /// and Update skips repositioning. ShowOrHideUI and MoveShowBuildName write it, and Awake sets
    /// it true.
    /// </summary>
    private static bool bUpdate = true;

    /// <summary>
    /// All live entries. ShowBuildUpUI creates at most one per building GUID; CreateBuildUpUI does
    /// not add to this list, so its callers must.
    /// </summary>
    private static List<GameObject> mFinishBtnList = new List<GameObject>();

    /// <summary>
    /// One-shot request read by Update: hides all entries, stops updates, then clears itself.
    /// </summary>
    private static bool bDelBuildUpUI = false;

    /// <summary>
    /// Request read by Update to show all entries again after a delay measured with
    /// TimeUtil.TickCount; it stays set until that delay has passed.
    /// </summary>
    private static bool bAllShowBuildUpUI = false;

    public static List<GameObject> FinishBtnList
    {
        get
        {
            return mFinishBtnList;
        }
    }

    public static bool DelBuildUpUI
    {
        get
        {
            return bDelBuildUpUI;
        }
        set
        {
            bDelBuildUpUI = value;
        }
    }

    public static bool AllShowBuildUpUI
    {
        get
        {
            return bAllShowBuildUpUI;
        }
        set
        {
            bAllShowBuildUpUI = value;
        }
    }

    /// <summary>
    /// TickCount at which the pending show-all request was first seen; 0 means not yet recorded.
    /// </summary>
    private long mCount;

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so the static Show and Hide act on the enabled
	/// instance, or on nothing.
	/// </summary>
	public static BuildFinishUI_List mBuildFinishUI = null;

	/// <summary>
	/// 0 while the finish entries are shown, 1 while the building-name tips are shown in their
	/// place; only MoveShowBuildName changes it.
	/// </summary>
	private byte mBuildNameTipsState;
	public byte BuildNameTipsState
	{
		get{return mBuildNameTipsState;}
	}

	/// <summary>
	/// While true, Update re-places the name tips every frame through UpdateEditBuildNamePos.
	/// </summary>
	private bool mbBuildOnDrop;

	public bool BuildOnDrop
	{
		set{mbBuildOnDrop = value;}
		get{return mbBuildOnDrop;}
	}

    /// <summary>
    /// The static fields outlive any instance, so they are reset here before the two event hooks
    /// are registered; OnDestroy removes the same hooks.
    /// </summary>
    private void Awake()
    {
        bUpdate = true;
        mCount = 0;
        bDelBuildUpUI = false;
        bAllShowBuildUpUI = false;

        EventMgr.RegisterEvent(EventEnum.HomeBuildLoadFinish, UpdateFinishUI);
        EventMgr.RegisterEvent(EventEnum.BuildStateChange, UpdateFinishUI);
    }

    private void Update()
    {
		if (BuildOnDrop)
		{
			UpdateEditBuildNamePos ();
		}


        // Handled before the show-all request, so if both are set the hide runs first and, by
        // resetting mCount, restarts the show delay.
        if (DelBuildUpUI)
        {
            mCount = 0;
            ShowOrHideUI(false);
            DelBuildUpUI = false;
            bUpdate = false;
        }


        if (AllShowBuildUpUI)
        {
            // The first frame of a request only records the start tick, so the check below needs
            // TickCount to advance by at least 1: a start of 500 shows the entries once TickCount
            // reaches 501.
            if (mCount == 0)
            {
                mCount = TimeUtil.TickCount;
            }

            if (mCount + 1 <= TimeUtil.TickCount)
            {
                AllShowBuildUpUI = false;
                bUpdate = true;
                ShowOrHideUI(true);
                // Refreshes at once instead of waiting for the next scheduled run.
                UpdateBuildData();
            }
        }

        if (bUpdate)
        {
            // Positions come from the building models in Home.BuildMap, so nothing is moved until
            // the home has loaded.
            if (!Home.LoadFinish)
            {
                return;
            }
			UpdateBulidUpUIPos();
        }
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.HomeBuildLoadFinish, UpdateFinishUI);
        EventMgr.UnRegisterEvent(EventEnum.BuildStateChange, UpdateFinishUI);
    }

	void OnEnable()
	{
		mBuildFinishUI = this;     
	}

	void OnDisable()
	{
		mBuildFinishUI = null;  
	}

    /// <summary>
    /// Callback for both registered events; the event argument is not used.
    /// </summary>
    private void UpdateFinishUI(EventArgEx arg)
    {
        UpdateBuildData();
    }
        

    /// <summary>
    /// Refreshes every entry, then schedules itself one second later with Invoke, also on the early
    /// returns taken while bUpdate is false or no building data exists yet. When a countdown has
    /// run out, the building is marked done: state 2 becomes 100 and state 1 becomes 101. Later
    /// passes skip those states, and ClearAllBuildUpUI moves them back.
    /// </summary>
    private void UpdateBuildData()
    {
        if (!bUpdate)
        {
            this.Invoke("UpdateBuildData", 1.0f);
            return;
        }
        uint nCurTime = Player.GetCurServerTime();
        if (HomeDataSource.BuildDataList == null)
        {
            this.Invoke("UpdateBuildData", 1.0f);
            return;
        }

        // Buildings of table type 3; UpdateStarHingeFull sums their troop storage capacity.
        List<BuildingArchive> buildList = new List<BuildingArchive>();

        // State 0 buildings, handed to UpdateBuildingState for level-up and cleanup checks.
        List<BuildingArchive> starBuildIngList = new List<BuildingArchive>();
        for (int i = 0; i < HomeDataSource.BuildDataList.Count; ++i)
        {
            BuildingArchive BuildInfo = HomeDataSource.BuildDataList[i];
            if (BuildInfo == null)
            {
                continue;
            }

            GameObject buildObj = Home.GetBuildObj(BuildInfo.m_uBuildGUID);
            if (null == buildObj)
            {
                continue;
            }

            BuildObjInfo buildObjInfo = buildObj.GetComponent<BuildModelList>().GetBuildObjInfo();
            if (null == buildObjInfo)
            {
                continue;
            }

            // Skipped while its creation move is still in progress.
            if (buildObjInfo.mbCreateMove)
            {
                continue;
            }

            BulidField buildTab = Table<BulidField>.GetField(BuildInfo.m_uBuildType);
            if (buildTab.mType == 3) {
                buildList.Add(BuildInfo);
            }

            // 100 and 101 mark countdowns already finished and announced below, so they are not
            // processed again.
            if (BuildInfo.m_nBuildState == 100
                || BuildInfo.m_nBuildState == 101)
            {
                continue;
            }
            // State 0 buildings still go on to the busy check below after this.
            if (BuildInfo.m_nBuildState == 0) {
                ShowBuildUpUI(BuildInfo, nCurTime);
                starBuildIngList.Add(BuildInfo);
            }

            if (!HomeData.IsBuildBusy(BuildInfo, nCurTime))
            {
                continue;
            }

            bool bRemoveMsg = false;
            // Creates the entry for a countdown that has already run out, if the building has none
            // yet.
            if (BuildInfo.m_uFinishTime < nCurTime)
            {
                bRemoveMsg = ShowBuildUpUI(BuildInfo, nCurTime);
            }
            // True when this building's entry was just switched from a countdown to its finish
            // button.
            bRemoveMsg = UpDateBuildTime(BuildInfo, nCurTime);
            if (HomeData.IsBuildFunBusy(BuildInfo, nCurTime))
            {
                UpDateBuildTime(BuildInfo, nCurTime);
            }

            // Changing the state keeps later passes from repeating the refresh and the
            // OnBuildStateChg event for the same completion; states other than 1 and 2 fire
            // nothing.
            if (bRemoveMsg)
            {
                bool bRefresh = false;
                if (BuildInfo.m_nBuildState == 2)
                {//拆除或者升级倒计时完成
                    BuildInfo.m_nBuildState = 100;
                    bRefresh = true;
                }
                if (BuildInfo.m_nBuildState == 1)
                {//建造倒计时完成
                    BuildInfo.m_nBuildState = 101;
                    bRefresh = true;
                }
                if (bRefresh)
                {
                    Home.mHomeScirpt.UpdateBuildFunBtnList();
                    EventMgr.FireEvent(EventEnum.OnBuildStateChg);
                }
            }

        }

        // Storage-full and level-up sprites apply only in the player's own home.
        if (HomeDataSource.IsInSelfHome())
        {
            UpdateStarHingeFull(buildList);

            UpdateBuildingState(starBuildIngList, nCurTime);
        }
        this.Invoke("UpdateBuildData", 1.0f);
    }

    /// <summary>
    /// Updates the bulid up UIP os.
    /// </summary>

    public static void UpdateBulidUpUIPos()
    {
        // Runs every frame from Update while bUpdate is set and re-projects each entry over its
        // building's model. Entries lacking a BuildFinishUI, a building record or a model in
        // Home.BuildMap stay where they are.
        foreach (GameObject obj in FinishBtnList)
        {
            if (obj == null)
            {
                continue;
            }
            if (obj.GetComponent<BuildFinishUI>() == null)
            {
                continue;

            }
            ulong GUID = obj.GetComponent<BuildFinishUI>().mGUID;
            BuildingArchive BuildInfo = HomeData.GetBuild(GUID);
            if (BuildInfo == null)
            {
                continue;
            }
            GameObject buildObj = null;
			if (Home.BuildMap.ContainsKey(BuildInfo.m_uBuildGUID))
			{
                buildObj = Home.BuildMap[BuildInfo.m_uBuildGUID];
            }
            if (buildObj == null)
            {
                continue;
            }
            // An entry that shows a countdown sits higher: z 30 and offset 25, against 0 and 15
            // for a plain button.
            int z = 0;
            int offsetY = 15;
            if (obj.GetComponent<BuildFinishUI>().mTime.activeSelf)
            {
                z = 30;
                offsetY = 25;
            }
            Vector3 posUI = GameTool.GetUI2DPosByWorld3DPos(buildObj.transform.localPosition, z, offsetY);
            // The entry keeps its own depth; only x and y follow the building.
            posUI.z = obj.transform.localPosition.z;
            obj.transform.localPosition = posUI;
        }
    }
    /// <summary>
    /// Refreshes the countdown on this building's entry and, once the remaining time reaches zero,
    /// turns it into the matching action button and returns true. It returns false outside the own
    /// home, while time remains, or when troop guidance holds back the button for table types 0,
    /// 26, 27 and 28. If no entry matches the GUID, it falls back to ShowBuildUpUI and returns
    /// false.
    /// </summary>
    private bool UpDateBuildTime(BuildingArchive build, uint uCurTime)
    {
        if (!HomeDataSource.IsInSelfHome())
        {
            return false;
        }
        if (Home.BuildMap == null)
        {
            return false;
        }
        for (int i = 0; i < FinishBtnList.Count; i++)
        {
            BuildFinishUI btnInfo = FinishBtnList[i].GetComponent<BuildFinishUI>();
            ulong uGUID = btnInfo.mGUID;
            if (uGUID != build.m_uBuildGUID)
            {
                continue;
            }
			if (Home.BuildMap.ContainsKey(build.m_uBuildGUID))
			{
                // The label shows the remaining time from the query with true, and the flag tells
                // ShowTimeLabel whether any is left; completion is judged on the query with false
                // below.
                int nFunBusyTime = (int)HomeData.GetRaminBuildBusyTime(build, uCurTime, true);
                if (nFunBusyTime > 0)
                {
                    btnInfo.ShowTimeLabel(nFunBusyTime, build, true);
                }
                else
                {
                    btnInfo.ShowTimeLabel(nFunBusyTime, build, false);
                }
                nFunBusyTime = (int)HomeData.GetRaminBuildBusyTime(build, uCurTime, false);
                if (nFunBusyTime <= 0)
                {
                    // Same choice as ShowBuildUpUI: states 2 or 100 give ReqHome 5, states 1 or
                    // 101 give ReqHome 6, and any other state gives a produce request that keeps
                    // an earlier 8 or 9, else uses 5.
                    MsgDef msgType = MsgDef.Error;
                    BuildObjInfo buildObjInfo = Home.BuildMap[uGUID].GetComponent<BuildModelList>().GetBuildObjInfo();
                    byte msg = 0;
                    if (build.m_nBuildState == 2 || build.m_nBuildState == 100)
                    {
                        msgType = MsgDef.ReqHome;
                        msg = 5;
                    }
                    else if (build.m_nBuildState == 1 || build.m_nBuildState == 101)
                    {
                        msgType = MsgDef.ReqHome;
                        msg = 6;
                    }
                    else
                    {
                        msgType = MsgDef.CSRqBuildingProduce;
                        if (buildObjInfo.mMsgType == 8)
                        {
                            msg = 8;
                        }
                        else if (buildObjInfo.mMsgType == 9)
                        {
                            msg = 9;
                        }
                        else
                        {
                            msg = 5;
                        }

                        BulidField tab = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
                        if (tab.mType == 0
                            || tab.mType == 26
                            || tab.mType == 27
                            || tab.mType == 28)
                        {
                            // Returns before ShowBtn, so the entry keeps its countdown and the
                            // building info keeps its previous message.
                            if (GuidanceManager.IsInTroopGuidance())
                            {
                                return false;
                            }
                        }
                    }
                    btnInfo.ShowBtn(msgType, build, msg);
                    // Recorded on the building info, where ShowBuildUpUI compares against it and
                    // ClearBuildUpUI resets it.
                    buildObjInfo.mMsgType = msg;
                    buildObjInfo.mMsgDef = msgType;
                    return true;
                }
                return false;
			}
        }
        // Reached when no entry matches this GUID, or when the matching entry's building is
        // missing from Home.BuildMap; in that second case ShowBuildUpUI returns at once because an
        // entry already exists.
        ShowBuildUpUI(build, uCurTime);
        return false;
    }

    /// <summary>
    /// Creates the entry for a building that has none yet and returns true when it did. State 0
    /// buildings pick a button by table type. Any other state shows a countdown while its finish
    /// time lies ahead, then a ReqHome finish button in the own home. The chosen message is stored
    /// on the building's BuildObjInfo.
    /// </summary>
    private bool ShowBuildUpUI(BuildingArchive BuildInfo, uint uCurTime)
    {
        // One entry per building: an existing entry for this GUID ends the call with no changes.
        for (int j = 0; j < FinishBtnList.Count; j++)
        {
            BuildFinishUI btnInfo = FinishBtnList[j].GetComponent<BuildFinishUI>();
            if (btnInfo.mGUID == BuildInfo.m_uBuildGUID)
            {
                return false;
            }
        }
		if (!Home.BuildMap.ContainsKey(BuildInfo.m_uBuildGUID))
		{
            return false;
        }
        GameObject buildObj = Home.BuildMap[BuildInfo.m_uBuildGUID];
        if (buildObj == null)
        {
            return false;
        }
        BuildObjInfo buildObjInfo = buildObj.GetComponent<BuildModelList>().GetBuildObjInfo();
        if (buildObjInfo == null)
        {
            return false;
        }
        // The model's info must belong to this same building record.
        if (BuildInfo.m_uBuildGUID == buildObjInfo.mGUID)
        {
        	BulidField tab = HomeTabLogic.GetBuildTab((int)BuildInfo.m_uBuildType);
            if (tab == null)
            {
                return false;
            }
            bool bShow = false;
            bool bBusy = false;
            MsgDef msgType = MsgDef.Error;
            byte msg = 0;
            if (BuildInfo.m_nBuildState == 0)
            {
                switch (tab.mType)
                {
                    #region 矿产
                    case 4:
                    case 5:
                    case 38:
                        {
                            if (HomeDataSource.IsInSelfHome())
                            {//可以建造
                                bShow = true;
                                ResMineField resTab = HomeTabLogic.GetResMineTabByBuild(tab.mIndex);
                                // The collect button appears once the stored resource reaches the
                                // table threshold: 120 stored against an mResRegValue of 100 shows
                                // it, 99 does not.
                                if (HomeData.GetResCount(BuildInfo.m_uBuildGUID, uCurTime) >= resTab.mResRegValue)
                                {
                                    msg = 7;
                                    msgType = MsgDef.CSRqBuildingProduce;
                                    // Not re-created while the building info already records this
                                    // same collect message.
                                    if (buildObjInfo.mMsgDef == msgType
                                        && buildObjInfo.mMsgType == msg)
                                    {
                                        bShow = false;
                                    }
                                }
                                else
                                {
                                    bShow = false;
                                }
                            }
                            break;
                        }
		            #endregion
                    #region 联盟
			        case 10:
                        {
                            // Shown only when visiting another player's home, and only if that
                            // owner is a friend or the home belongs to an alliance member.
                            if (!HomeDataSource.IsInSelfHome())
                            {//可以触发事件
                                bShow = false;
                                if (RelationMgr.IsFriend(OtherPlayer.PlayerGuid)
                                    || HomeDataSource.InAllianceMemberHome())
                                {
                                    bShow = true;
                                    bBusy = false;
                                    msg = 18;
                                    msgType = MsgDef.CSRqBuildingProduce;
                                }
                            }
                            else
                            {
                                bShow = false;
                            }
                            break;
                        }
                    #endregion
                    #region 剧情
                    case 11:
                        {
                            if (HomeDataSource.IsInSelfHome()
                                && MissionData.HaveMission)
                            {//可以触发事件
                                bShow = true;
                                msg = 123;
                                msgType = MsgDef.CGMission;
                            }
                            break;
                        } 
                    #endregion
                    #region 联盟动态
			        case 32:
                        {
                            if (HomeDataSource.IsInSelfHome() && AllianceMsg.BuildTrends)
                            {//可以触发事件
                                bShow = true;
                                bBusy = false;
                                msgType = MsgDef.CGAlliance;
                            }

                            break;
                        }
                    #endregion
                    #region 普通建筑
                    default:
                        {
                            // For a busy building, a positive remaining time from the true query
                            // shows a countdown. Otherwise it shows a produce button with message
                            // 5, which troop guidance holds back for types 0, 26, 27 and 28.
                            if (HomeData.IsBuildBusy(buildObjInfo.mGUID, uCurTime))
                            {
                                ulong funRTime = HomeData.GetRaminBuildBusyTime(buildObjInfo.mGUID, uCurTime, true);//升级剩余时间
                                if (funRTime > 0)
                                {//升级中

                                    bShow = true;
                                    bBusy = true;
                                }
                                else if (tab.mType == 0
                                            || tab.mType == 26
                                            || tab.mType == 27
                                            || tab.mType == 28)
                                {
                                    if (!GuidanceManager.IsInTroopGuidance())
                                    {
                                        msg = 5;
                                        msgType = MsgDef.CSRqBuildingProduce;
                                        bShow = true;
                                    }
                                }
                                else
                                {
                                    msg = 5;
                                    msgType = MsgDef.CSRqBuildingProduce;
                                    bShow = true;
                                }
                            }
                            else if (tab.mType == 2)
                            {
                                if (HomeDataSource.IsInSelfHome()
                                    && BlinkTipCollect.ToggleTechCenter)
                                { //野蛮人攻击科技研究所事件
                                    bShow = true;
                                    bBusy = false;
                                    msg = 19;
                                    msgType = MsgDef.CSRqBuildingProduce;
                                }
                                else
                                {
                                    bShow = false;
                                    buildObjInfo.mMsgDef = MsgDef.Error;
                                }
                            }

                            break;
                        }
                    #endregion
                }
            }
            else
            {//升级或者拆除进度条
                // For non-idle states, a finish time of 1000 at server time 990 keeps the
                // countdown. At 1000 or later, only the own home gets a finish button.
                if (BuildInfo.m_uFinishTime > uCurTime)
                {
                    bShow = true;
                    bBusy = true;
                }
                else
                {
                    if (HomeDataSource.IsInSelfHome())
                    {//可以完成进度条
                        if (BuildInfo.m_nBuildState == 2 || BuildInfo.m_nBuildState == 100)
                        {//拆除或者升级倒计时完成
                            msgType = MsgDef.ReqHome;
                            msg = 5;
                            bShow = true;
                        }
                        else if (BuildInfo.m_nBuildState == 1 || BuildInfo.m_nBuildState == 101)
                        {//建造倒计时完成
                            msg = 6;
                            msgType = MsgDef.ReqHome;
                            bShow = true;
                        }
                    }
                }
            }
            if (bShow)
            {
                // The entry is created only here and joins FinishBtnList last, after its display
                // has been set up.
                GameObject obj = CreateBuildUpUI(buildObj);
                BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
                if (btnInfo == null)
                {
                    return false;
                }
                btnInfo.Clear();
                buildObjInfo.mMsgType = msg;
                buildObjInfo.mMsgDef = msgType;
                if (bBusy)
                {
                    // A busy entry shows the remaining time from the true query instead of a
                    // button.
                    btnInfo.ShowTimeLabel((int)HomeData.GetRaminBuildBusyTime(buildObjInfo.mGUID, uCurTime, true), BuildInfo, true);
                }
                else
                {
                    btnInfo.ShowBtn(msgType, BuildInfo, msg);
                }
                obj.SetActive(true);
                FinishBtnList.Add(obj);
                return true;
            }            
            return false;	
        }
        return false;
    }

	/// <summary>
	/// Clones the entry prefab under mTransform at the building's projected position, with offset
	/// 40 and depth 0. It leaves FinishBtnList alone, so each caller adds the clone itself.
	/// </summary>
	private GameObject CreateBuildUpUI(GameObject buildObj)
	{
        GameObject btnList = Instantiate(mFinishList) as GameObject;
        Transform t = btnList.transform;
        t.parent = mTransform;
        t.localScale = new Vector3(1, 1, 1);
		Vector3 posUI = GameTool.GetUI2DPosByWorld3DPos(buildObj.transform.localPosition, 0, 40);
        t.localPosition = new Vector3(posUI.x, posUI.y, 0);

        return btnList;
	}

	/// <summary>
	/// Fades the list from transparent to opaque; Reset before Play restarts the tween from the new
	/// start value.
	/// </summary>
	private void FadeIn()
	{
		alphaAnimator.from = 0f;
		alphaAnimator.to = 1f;
		alphaAnimator.Reset();
		alphaAnimator.Play(true);
	}


	/// <summary>
	/// Same as FadeIn but from opaque to transparent; the static Hide uses it.
	/// </summary>
	private void FadeOut()
	{
		alphaAnimator.from = 1f;
		alphaAnimator.to = 0f;
		alphaAnimator.Reset();
		alphaAnimator.Play(true);
	}

    /// <summary>
    /// Destroys every entry and empties the list. For each destroyed entry it also resets the
    /// message type on every building info and moves state 101 back to 1 and state 100 back to 2,
    /// so the next UpdateBuildData pass handles finished countdowns again and rebuilds their
    /// buttons. With an empty list no building info is touched.
    /// </summary>
    public static void ClearAllBuildUpUI()
    {
        for (int i = 0; i < FinishBtnList.Count; i++)
        {

            BuildFinishUI btnInfo = FinishBtnList[i].GetComponent<BuildFinishUI>();
            if (btnInfo == null)
            {
                continue;
            }
            btnInfo.Clear();

            // Deactivated first because Destroy only takes effect at the end of the frame.
            FinishBtnList[i].SetActive(false);

            Destroy(FinishBtnList[i]);
            for (int j = 0; j < Home.BuildMap.Count; j++)
            {
                GameObject buildObj = Home.BuildMap.ElementAt(j).Value;
                BuildObjInfo buildObjInfo = buildObj.GetComponent<BuildModelList>().GetBuildObjInfo();
                if (buildObjInfo == null)
                {
                    continue;
                }
                buildObjInfo.mMsgType = 0;

                BuildingArchive build = HomeData.GetBuild(buildObjInfo.mGUID);
                if (build == null)
                {
                    continue;
                }
                if (build.m_nBuildState == 101)
                {
                    build.m_nBuildState = 1;
                }
                if (build.m_nBuildState == 100)
                {
                    build.m_nBuildState = 2;
                }
            }
        }
        FinishBtnList.Clear();
    }

    /// <summary>
    /// Also sets bUpdate, so hiding stops the repositioning and makes UpdateBuildData wait until
    /// something shows the entries again.
    /// </summary>
    public static void ShowOrHideUI(bool bShow)
    {
        bUpdate = bShow;
        foreach (GameObject obj in FinishBtnList)
        {
            obj.SetActive(bShow);
        }
    }

    /// <summary>
    /// Destroys the entry of the given building and resets that building's recorded message to 0
    /// and MsgDef.Error, so ShowBuildUpUI can create a fresh entry on a later pass. Nothing is
    /// removed when no building record exists for the GUID.
    /// </summary>
    public static void ClearBuildUpUI(ulong GUID)
    {
        for (int i = 0; i < FinishBtnList.Count; i++)
        {

            BuildFinishUI btnInfo = FinishBtnList[i].GetComponent<BuildFinishUI>();
            if (btnInfo == null)
            {
                continue;
            }
            BuildingArchive build = HomeData.GetBuild(GUID);
            if (build == null)
            {
                continue;
            }
            if (btnInfo.mGUID == build.m_uBuildGUID)
            {
                btnInfo.Clear();

                FinishBtnList[i].SetActive(false);

                Destroy(FinishBtnList[i]);
                FinishBtnList[i] = null;
                FinishBtnList.RemoveAt(i);
                                
                for (int j = 0; j < Home.BuildMap.Count; j++)
                {
                    GameObject buildObj = Home.BuildMap.ElementAt(j).Value;
                    BuildObjInfo buildObjInfo = buildObj.GetComponent<BuildModelList>().GetBuildObjInfo();
                    if (buildObjInfo == null)
                    {
                        continue;
                    }
                    if (buildObjInfo.mGUID != build.m_uBuildGUID)
                    {
                        continue;
                    }
                    buildObjInfo.mMsgType = 0;
                    buildObjInfo.mMsgDef = MsgDef.Error;
                }
            }
        }
    }
    /// <summary>
    /// Returns the first entry for the GUID, or null when none exists.
    /// </summary>
    private GameObject GetBuildUpUI(ulong GUID)
    {
        foreach (GameObject obj in FinishBtnList)
        {
            BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
            if (btnInfo.mGUID == GUID)
            {
                return obj;
            }
        }
        return null;
    }
    /// <summary>
    /// Compares the total troop volume with the summed capacity of the type 3 storage buildings:
    /// capacities 50 and 30 give 80, and a volume of 80 or more counts as full. When full, each
    /// idle storage building shows the storage-full sprite, with an entry created if needed. When
    /// not full, those entries are removed unless they show a level-up hint (mIsLv).
    /// </summary>
    private void UpdateStarHingeFull(List<BuildingArchive> buildList)
    {
        if (buildList.Count <= 0)
        {
            return;
        }
        uint tchMax = 0;
        foreach (var item in buildList)
        {
            TroopsStorageField tsf = Table<TroopsStorageField>.GetField(item.m_uBuildType);
            tchMax += (uint)tsf.mMaxCount;
        }
        uint curTch = (uint)TroopInterface.GetAllTroopVolume();
        foreach (BuildingArchive item in buildList)
        {
            // States 1, 2, 100 and 101 are left alone so their countdown or finish entries stay.
            if (item.m_nBuildState == 1 || item.m_nBuildState == 101 || item.m_nBuildState == 2 || item.m_nBuildState == 100)
            {
                continue;
            }
            GameObject obj = GetBuildUpUI(item.m_uBuildGUID);
            if (curTch >= tchMax)
            {
                if (null == obj)
                {
                    GameObject buildObj = Home.BuildMap[item.m_uBuildGUID];
                    GameObject objTemp = CreateBuildUpUI(buildObj);
                    BuildFinishUI btnInfo = objTemp.GetComponent<BuildFinishUI>();
                    btnInfo.Clear();
                    btnInfo.ShowOtherSprite(item);
                    FinishBtnList.Add(objTemp);
                }
                else
                {
                    BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
                    btnInfo.ShowOtherSprite(item);
                }
            }
            else
            {
                if (obj != null)
                {
                    BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
                    if (!btnInfo.mIsLv)
                    {
                        ClearBuildUpUI(item.m_uBuildGUID);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Works on this pass's state 0 buildings. It removes entries that must give way: a level-up
    /// entry while the building is busy or while a resource building is ready to collect, and an
    /// alliance-trends entry whose button is not CGAlliance while trends are pending. It then adds
    /// a level-up sprite wherever the player's level meets the next building level's requirement.
    /// </summary>
    private void UpdateBuildingState(List<BuildingArchive> buildLsit, uint uCurTime)
    {
        foreach (BuildingArchive item in buildLsit)
        {
            GameObject obj = GetBuildUpUI(item.m_uBuildGUID);
            if (HomeData.IsBuildFunBusy(item.m_uBuildGUID, uCurTime))
            {
                if (null != obj)
                {
                    BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
                    if (btnInfo.mIsLv)
                    {
                        ClearBuildUpUI(item.m_uBuildGUID);
                    }
                }
                continue;
            }
            BulidField buildTab = Table<BulidField>.GetField(item.m_uBuildType);
            if (buildTab.mType == 32)//联盟动态
            {
                if (null != obj
                    && AllianceMsg.BuildTrends
                    && obj.GetComponent<BuildFinishUI>().mBtn.GetComponent<BuildFinish_Click>().mMsgDefType != MsgDef.CGAlliance)
                {
                    ClearBuildUpUI(item.m_uBuildGUID);
                    continue;
                }
            }
            else if (buildTab.mType == 4
                || buildTab.mType == 5
                || buildTab.mType == 38)
            {
                ResMineField resTab = HomeTabLogic.GetResMineTabByBuild(buildTab.mIndex);
                if (HomeData.GetResCount(item.m_uBuildGUID, uCurTime) >= resTab.mResRegValue)
                {
                    if (null != obj)
                    {
                        BuildFinishUI btnInfo = obj.GetComponent<BuildFinishUI>();
                        if (btnInfo.mIsLv)
                        {
                            ClearBuildUpUI(item.m_uBuildGUID);
                            continue;
                        }
                    }
                }
            }

            // A requirement of 0 gives no level-up hint; a requirement of 12 is met from player
            // level 12 upward.
            int nLevelUpNeedPlayerLv = HomeData.GetNextLvNeedPlayerLv((int)item.m_uBuildType);
            if (nLevelUpNeedPlayerLv != 0 && Player.PlayerBase.muLevel >= nLevelUpNeedPlayerLv)
            {
                if (buildTab.mType == 2 && BlinkTipCollect.ToggleTechCenter)
                { //野蛮人攻击科技研究所事件
                    // A pending tech-center event gives way to the level-up hint; clearing the
                    // toggle stops ShowBuildUpUI from offering message 19.
                    BlinkTipCollect.ToggleTechCenter = false;
                    ClearBuildUpUI(item.m_uBuildGUID);
                }

                if (null == obj)
                {
                    GameObject buildObj = Home.BuildMap[item.m_uBuildGUID];
                    GameObject objTemp = CreateBuildUpUI(buildObj);
                    BuildFinishUI btnInfo = objTemp.GetComponent<BuildFinishUI>();
                    btnInfo.ShowBuildLvSprite(item);
                    FinishBtnList.Add(objTemp);
                }
            }
        }
    }

	/// <summary>
	/// Swaps between the finish entries and the building-name tips. Nothing happens in the overlook
	/// camera states or while BuildObjInfo.mAllClick or Home.CreateMove is set. Hiding the names
	/// acts only when they are showing. Showing them is refused under an active guidance mask, and
	/// also when the entries were already hidden by something else, that is bUpdate false with
	/// state 0.
	/// </summary>
	public void MoveShowBuildName(bool bShow)
	{
        if (HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle ||
            HomeCamera.Type == HomeCameraType.HomeCamera_Overlooking)
        {
            return;
        }
        if (BuildObjInfo.mAllClick)
        {
            return;
        }
		if(Home.CreateMove){
			return;
		}
		if (!bShow) {
			if (mBuildNameTipsState != 1) {
				return;
			}
            mBuildNameTipsState = 0;
			bUpdate = true;
			ShowOrHideUI(true);
			ShowOrHideBuildNameList (false);
		} else {
			GameObject guidanceMask = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
			if(guidanceMask != null && guidanceMask.activeSelf)
				return;
			
			if (!bUpdate && mBuildNameTipsState == 0) {
				return;
			}
			bUpdate = false;
			mBuildNameTipsState = 1;
			ShowOrHideUI (false);
			if (mBuildNameList.Count == 0) {
				return;
			}
			// Placing the tips also activates them; offset 40 matches the one CreateBuildUpUI uses
			// for new entries.
			UpdateBuildNamePos (40);
		}
	}

    /// <summary>
    /// Activates every tip whose building still has a model and places it over that model at depth
    /// 0. z goes in the third argument of GetUI2DPosByWorld3DPos, the slot UpdateBulidUpUIPos uses
    /// for offsetY.
    /// </summary>
    public void UpdateBuildNamePos(int z)
    {
        foreach (GameObject obj in mBuildNameList)
        {
            if (obj == null)
            {
                continue;
            }
            ulong GUID = obj.GetComponent<BuildNameTips>().mBuildGUID;
            if (!Home.BuildMap.ContainsKey(GUID))
            {
                continue;
            }
            obj.SetActive(true);
            GameObject buildObj = Home.BuildMap[GUID];
            Vector3 posUI = GameTool.GetUI2DPosByWorld3DPos(buildObj.transform.localPosition, 0, z);
            obj.transform.localPosition = new Vector3(posUI.x, posUI.y, 0);
        }
    }

	/// <summary>
	/// Per-frame placement while a building is being dropped in, only in the idle overlook camera,
	/// with mEditBuildNameZ as the offset.
	/// </summary>
	public void UpdateEditBuildNamePos()
	{
        if (HomeCamera.Type != HomeCameraType.HomeCamera_OverlookIdle)
        {
            return;
        }
		if (BuildObjInfo.mAllClick)
		{
			return;
		}
		if(Home.CreateMove){
			return;
		}
		UpdateBuildNamePos (mEditBuildNameZ);
	}


	#region BuildNameTips
	/// <summary>
	/// Static like the entry list, so tips outlive the component until ResetStaticData or
	/// ClearBuildNameList destroys them.
	/// </summary>
	public static List<GameObject> mBuildNameList = new List<GameObject>();
	
	/// <summary>
	/// Clears shared state between sessions: drops pending requests and destroys every entry and
	/// name tip. bUpdate is left as it is; Awake resets it.
	/// </summary>
	public static void ResetStaticData()
	{
		bDelBuildUpUI = false;
		bAllShowBuildUpUI = false;
		foreach (GameObject obj in mFinishBtnList)
		{
			Destroy(obj);		
		}
		mFinishBtnList.Clear();
		ClearBuildNameList();
	}

	public static void ClearBuildNameList()
	{
		foreach (GameObject obj in mBuildNameList)
		{
			Destroy(obj);		
		}
		mBuildNameList.Clear();
	}

    /// <summary>
    /// Creates a hidden tip for a building that has a model. The listed table types get none.
    /// MoveShowBuildName or UpdateEditBuildNamePos shows it later.
    /// </summary>
    public void CreateBuildNameTips(BuildingArchive build)
	{
		BulidField buildTab = Table<BulidField>.GetField(build.m_uBuildType);
		if (buildTab.mType == 16 || buildTab.mType == 29 || buildTab.mType == 30 || buildTab.mType == 31
           || buildTab.mType == 8 || buildTab.mType == 9 || buildTab.mType == 17 || buildTab.mType == 18
           || buildTab.mType == 19 || buildTab.mType == 20 || buildTab.mType == 25)
		{
			return;
		}
		if (!Home.BuildMap.ContainsKey(build.m_uBuildGUID))
		{
            return;
        }
		GameObject obj = Instantiate(mBuildName) as GameObject;
		Transform t = obj.transform;
		t.parent = mTransform;
		t.localScale = new Vector3(1, 1, 1);
		t.localPosition = new Vector3(0,0,0);
		obj.SetActive(false);
		obj.GetComponent<BuildNameTips>().Init(build,buildTab);
		mBuildNameList.Add(obj);
		return;
	}

	/// <summary>
	/// Only the first tip carrying the old GUID is retargeted.
	/// </summary>
	public void ChangeBuildNameObjGUID(ulong uOldGUID, ulong uNewGUID)
	{
		foreach (GameObject obj in mBuildNameList)
		{
			if (null == obj)
			{
				continue;
			}
			ulong iGUID = obj.GetComponent<BuildNameTips>().mBuildGUID;
			if (iGUID == uOldGUID)
			{
				obj.GetComponent<BuildNameTips>().mBuildGUID = uNewGUID;
				break;
			}
		}		

	}

    /// <summary>
    /// Destroys the first matching tip but leaves its reference in mBuildNameList; the null checks
    /// in the other loops skip it once it is destroyed.
    /// </summary>
    public void  DelBuildNameTips(ulong uGUID)
	{
		foreach (GameObject obj in mBuildNameList)
		{
			if (obj == null)
			{
				continue;
			}
			ulong iGUID = obj.GetComponent<BuildNameTips>().mBuildGUID;
			if (iGUID == uGUID)
			{
                Destroy(obj);
                break;
			}
		}
	}

	/// <summary>
	/// Only toggles visibility; positions come from UpdateBuildNamePos.
	/// </summary>
	public void ShowOrHideBuildNameList(bool bShow)
	{
		foreach (GameObject obj in mBuildNameList)
		{
			if (obj == null)
			{
				continue;
			}
			obj.SetActive(bShow);
		}
	}
	#endregion
	/// <summary>
	/// Static fade-out of the enabled instance; it has no effect when no instance is enabled.
	/// </summary>
	public static void Hide()
	{
		if (BuildFinishUI_List.mBuildFinishUI != null)
		{
			BuildFinishUI_List.mBuildFinishUI.FadeOut ();
		}
	}
	
	public static void Show()
	{
		if (BuildFinishUI_List.mBuildFinishUI != null)
		{
			BuildFinishUI_List.mBuildFinishUI.FadeIn ();
		}
	}
}
