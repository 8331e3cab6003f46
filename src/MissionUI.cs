/*
 * Drives the mission window, whose three tabs (main, daily and story review) each rebuild a
 * scrolling list of entries under mTransform, tracked in mObjList. Awake picks the opening tab.
 * The main and daily tabs build mission ID lists, order them with SortMainMissionNotFinish and
 * SortFinish, and pass them to CreateChildUI, which creates missing entries and regroups them all.
 * Update keeps the milestone bar current, while UpdateMissionPointCount and ShowFinishCount set
 * the badges. mCurrentPage is shared by the bar, the badges, the milestone popup and
 * FlushCurrentPage's delayed rebuild.
 */
using UnityEngine;
using System.Collections.Generic;


public class MissionUI : MonoBehaviour
{
    public GameObject mCloseBtn;

    public GameObject mObjChild;

    public GameObject mMainBtn;

    public GameObject mDailyBtn;

    /// <summary>
    /// Parent transform for every list entry; its UIDraggablePanel and UITable are adjusted per
    /// tab.
    /// </summary>
    public Transform mTransform;

    public UIScrollBar mBar;

    public UILabel mMainFinCount;

    public UISprite mNewTipsSprite;

    public UISprite mNewTipsLoopSp;

    public GameObject mStoryObj;

    public GameObject mStoryBtn;

    public GameObject mMissionPoinBtn;
	
	//成就点的红色小标
	public UISprite mMissPointCountSp;
	public UILabel mMissPointCountLa;
    public GameObject mMainUIPoin;
	public GameObject mMainPoinObj;
	public UISprite mMainPoinSp;
	public GameObject mMainPoinUIObj;
	public GameObject mLoopPoinUIObj;
	public GameObject mPoinUI;
	public UILabel mMissionLabel;
	public UILabel mMissionCountLa;
	public UISprite mMainCountSp;
	public UILabel mMainCountLa;
	public UISprite mLoopCountSp;
	public UILabel mLoopCountLa;

	public MissionDetail muiDetail;

	private bool mbDragState;

	/// <summary>
	/// Every entry currently under mTransform. Clear destroys them, and CreateChildUI checks this
	/// list so it does not create the same mission twice.
	/// </summary>
	private List<GameObject> mObjList = new List<GameObject>();

	private MissionChildUI mSelectChild;
	public Vector2 mHW = Vector2.zero;

	/// <summary>
	/// Starts at the enum default MAIN, so opening straight into CreateChildObjMain from Awake
	/// still counts as the main page for the bar and badges.
	/// </summary>
	private MISSION_PAGE mCurrentPage;

	/// <summary>
	/// The numeric values are compared with the mType column of mission point rows, so MAIN must
	/// stay 0 and DAILY 1 to match those rows.
	/// </summary>
	public enum MISSION_PAGE
	{
		MAIN = 0,
		DAILY,	
		STORYREVIEW,
	}
	
	public bool DragState
	{
		get
		{
			return mbDragState;
		}
		set
		{
			mbDragState = value;
		}
	}

	private void Awake()
	{
		UIEventListener.Get(mCloseBtn).onClick = OnClickHide;
		UIEventListener.Get(mMainBtn).onClick = OnClickMainBtn;
		UIEventListener.Get(mDailyBtn).onClick = OnClickDailyBtn;
		UIEventListener.Get(mStoryBtn).onClick = OnClickStoryBtn;
		UIEventListener.Get(mMissionPoinBtn).onClick = OnClickPoin;

		// Priority for the opening tab: main if any main mission is finished, then daily if any
		// loop mission is finished, then main if a main mission is available, and otherwise daily.
		if (GetFinishMissionCount(MISSION_TYPE.MISSION_MAINLINE) > 0)
        {
            //如果主线里面有完成了的，就打开主线界面
			CreateChildObjMain();
        }
		else
        {
            //如果主线精了 每日 每周 每月里面有完成的，就打开每日界面
            int nLoopFinish = GetFinishMissionCount(MISSION_TYPE.MISSION_LOOP_DAY) + GetFinishMissionCount(MISSION_TYPE.MISSION_LOOP_WEEK) + GetFinishMissionCount(MISSION_TYPE.MISSION_LOOP_MONTH);
            if (nLoopFinish > 0)
            {
                OnClickDailyBtn(null);
            }
            else
            {
                //如果主线里面有可完成的，就是打开主线旗界面（主线优先）
                if(MissionData.IsHaveMainMission())
                {
                    CreateChildObjMain();
                }
                else
                {
                    OnClickDailyBtn(null);
                }
            }

        }
        
        UpdateMissionPointCount();
		ShowFinishCount();

	    // The new-mission flags are cleared once the window has been built, which marks that new
	    // missions have been seen.
	    MissionData.mIsHaveNewMain = false;
	    MissionData.mIsHaveNewLoop = false;
	}

	private void OnEnable()
	{
		// Paired with RecoverListener in OnDisable, so the two calls match each show and hide of
		// the window.
		GameInputEx.HoldListener();
	}

	private void OnDrag(Vector2 delta)
	{
		mbDragState = true;
	}

	private void OnDisable()
	{
		GameInputEx.RecoverListener();
	}

	public void OnClickHide(GameObject obj)
	{
		Clear();		
		UIMgr.GetInstence().HideUI(PathConfig.MissionPrefab);
        UIMgr.GetInstence().HideUI(PathConfig.QuestcompleteUI);
	}

    /// <summary>
    /// False from the moment CreateChildUI first adds a PanelLoader until LoadCallBack runs; while
    /// false, the main and daily tab clicks are ignored.
    /// </summary>
    private bool mBChang = true;
    private void OnClickMainBtn(GameObject obj)
    {
        if (!mBChang) return;

        mCurrentPage = MISSION_PAGE.MAIN;
        // A null obj means the call came from code (Awake or DelUpdateChildUI). Existing entries
        // are then kept, and CreateChildUI adds only the missing ones.
        if (obj)
        {
            Clear();
        }
        mMainUIPoin.SetActive(true);
    	mMainPoinObj.SetActive(true);
    	mMissionPoinBtn.SetActive(true);
        CreateChildObjMain();
        UpdateMissionPointCount();
    }

	private void OnClickDailyBtn(GameObject obj)
	{
        if (!mBChang) return;

        mCurrentPage = MISSION_PAGE.DAILY;
        if (obj)
        {
            Clear();
        }
        mMainUIPoin.SetActive(true);
		mMainPoinObj.SetActive(true);
		mMissionPoinBtn.SetActive(true);
		CreateChildDaily();
		UpdateMissionPointCount();
	}

	private void OnClickStoryBtn(GameObject obj)
	{
        mCurrentPage = MISSION_PAGE.STORYREVIEW;
        Clear();
		mMainUIPoin.SetActive(false);
		mMainPoinObj.SetActive(false);
		mMainBtn.GetComponent<UIImageButton>().Enable(true);
		mStoryBtn.GetComponent<UIImageButton>().Enable(false);
		mDailyBtn.GetComponent<UIImageButton>().Enable(true);
		//成就点
	    mPoinUI.SetActive(false);
	    mMissionPoinBtn.SetActive(false);

		mLoopPoinUIObj.SetActive(false);
		mMissionLabel.gameObject.SetActive(false);
		mMissionCountLa.gameObject.SetActive(false);
		// Lists story entries from the player's current story ID down to 1, so the newest comes
		// first. A story ID of 0 adds no entries.
		for (int j = Player.PlayerBase.mnStoryID; j > 0; j--)
		{
			StoryRetField tabSR = Table<StoryRetField>.GetField(j);
			GameObject newChildObj = (GameObject)Object.Instantiate(mStoryObj);
			Transform tf = newChildObj.transform;
			tf.parent = mTransform;
			tf.localPosition = Vector3.zero;
			tf.localScale = new Vector3(1f, 1f, 1f);
			newChildObj.SetActive(true);
			newChildObj.GetComponent<ItemClick>().Init(tabSR);
			mObjList.Add(newChildObj);
		}
		mBar.scrollValue = 0f;
		// Scaling only the y axis lets the list drag vertically; the table is then set to one
		// column and laid out again.
		mTransform.GetComponent<UIDraggablePanel>().scale = new Vector3(0f, 1f, 0f);
		UITable table = mTransform.GetComponent<UITable>();
		table.repositionNow = true;
        table.columns = 1;
    }

	public void ShowDetail(MissionChildUI selectUI, MissionField tab)
	{
		// Kept so ClearSelect can later remove the highlight from this entry.
		mSelectChild = selectUI;
        muiDetail.ShowDetail(this, tab, selectUI);
	}

	public void ClearSelect()
	{
		if (null != mSelectChild)
		{
			mSelectChild.ClearSelectFlag();
		}
	}
	
	private void OnClickPoin(GameObject obj)
	{
		// The popup reads the same page as the bar, so it shows the milestone for the tab on
		// screen.
		mPoinUI.GetComponent<MissionPoinUI>().Init(mCurrentPage);
	}

    private void OnClick()
	{
        muiDetail.HideUI();
    }

	private void Update()
	{
		// The bar is refreshed every frame while it is visible, and the story tab hides it.
		if (mMainPoinObj.activeSelf)
		{
			UpdateBar();
		}
	}

	/// <summary>
	/// Builds up to 20 main entries: finished ones first, by ascending ID, then unfinished ones in
	/// the order of SortMainMissionNotFinish. For example, 5 finished and 30 unfinished give 5 + 15
	/// = 20 entries, a badge of 5 and a label of "20/20".
	/// </summary>
	private void CreateChildObjMain()
	{
        mMainBtn.GetComponent<UIImageButton>().Enable(false);
        mStoryBtn.GetComponent<UIImageButton>().Enable(true);
        mDailyBtn.GetComponent<UIImageButton>().Enable(true);

		mMainPoinUIObj.SetActive(true);
		mLoopPoinUIObj.SetActive(false);

		List<ushort> mList = MissionData.GetMissionList(MISSION_TYPE.MISSION_MAINLINE, 0);
		List<ushort> listFinish = MissionData.GetMissionList(MISSION_TYPE.MISSION_MAINLINE, 1);
		int nFinishCount = listFinish.Count;
		//对已完成的主线排序 从小到大
		listFinish.Sort(SortBig);

		mList = SortMainMissionNotFinish(mList);

		List<ushort> newListFinish = new List<ushort>();
		// With more than 20 finished, only the 20 lowest IDs are shown and no unfinished ones are
		// added.
		if (listFinish.Count > 20)
		{
			for (int j = 0; j < 20; j++)
			{
				newListFinish.Add(listFinish[j]);
			}
			nFinishCount = 20;
		}
		else
		{
			// This aliases listFinish, so the unfinished IDs are appended to that same list.
			newListFinish = listFinish;
			int nCount = 20 - newListFinish.Count;
			for (int i = 0; i < nCount; i++)
			{
				if (mList.Count > i)
				{
					newListFinish.Add(mList[i]);
				}
			}
		}

		mList = SortFinish(newListFinish);

		CreateChildUI(mList);

		mMainCountSp.gameObject.SetActive(nFinishCount > 0 ? true : false);
		mMainCountLa.gameObject.SetActive(nFinishCount > 0 ? true : false);
		mMainCountLa.text = nFinishCount.ToString();

		// The denominator is a fixed 20, not a table value.
		mMissionCountLa.text = mList.Count + "/" + 20;
	}

	private void CreateChildDaily()
	{
		mMainBtn.GetComponent<UIImageButton>().Enable(true);
		mStoryBtn.GetComponent<UIImageButton>().Enable(true);
		mDailyBtn.GetComponent<UIImageButton>().Enable(false);

		mMainPoinUIObj.SetActive(false);
		mLoopPoinUIObj.SetActive(true);
		List<ushort> listLoopDay = new List<ushort>();
		List<ushort> listLoopWeek = new List<ushort>();
		List<ushort> listLoopMonth = new List<ushort>();
		int nLoopCount = 0;
		// Counts finished non-main missions for the badge, then orders the loop lists as month,
		// then week, then day, before SortFinish moves the finished ones to the front.
		foreach (MissionArchive mtab in MissionData.MissionArchiveList)
		{
			MissionField tab = Table<MissionField>.GetField(mtab.m_uMissionID);
			if (tab.mType == (int)MISSION_TYPE.MISSION_MAINLINE)
			{
				continue;
			}
			if (mtab.m_Finish == 1)
			{
				nLoopCount += 1;
			}
			if (tab.mType == (int)MISSION_TYPE.MISSION_LOOP_MONTH)
			{
				listLoopMonth.Add(mtab.m_uMissionID);
			}
			else if (tab.mType == (int)MISSION_TYPE.MISSION_LOOP_WEEK)
			{
				listLoopWeek.Add(mtab.m_uMissionID);
			}
			else if (tab.mType == (int)MISSION_TYPE.MISSION_LOOP_DAY)
			{
				listLoopDay.Add(mtab.m_uMissionID);
			}
		}
		List<ushort> listLoop = new List<ushort>();

		foreach (ushort mID in listLoopMonth)
		{
			listLoop.Add(mID);
		}
		foreach (ushort mID in listLoopWeek)
		{
			listLoop.Add(mID);
		}
		foreach (ushort mID in listLoopDay)
		{
			listLoop.Add(mID);
		}
        listLoop = SortFinish(listLoop);

		CreateChildUI(listLoop);

		mLoopCountSp.gameObject.SetActive(nLoopCount > 0 ? true : false);
		mLoopCountLa.gameObject.SetActive(nLoopCount > 0 ? true : false);
		mLoopCountLa.text = nLoopCount.ToString();

		// Unlike the main tab, the daily list is not capped, so the count can go above 20.
		mMissionCountLa.text = listLoop.Count + "/" + 20;
	}

	private void CreateChildUI(List<ushort> mList)
	{
		// Skips IDs that already have an entry, so rebuilding after FlushCurrentPage recreates
		// only the entry that was destroyed.
		foreach (ushort mID in mList)
		{
			bool bCreate = true;
			foreach (GameObject obj in mObjList)
			{
				if (obj.GetComponent<MissionChildUI>().mMissionID == mID)
				{
					bCreate = false;
					break;
				}
			}

			if (!bCreate)
			{
				continue;
			}

			MissionField tab = Table<MissionField>.GetField((int)mID);
			
			GameObject newChildObj = (GameObject)Object.Instantiate(mObjChild);
			Transform tf = newChildObj.transform;
			tf.parent = mTransform;
			tf.localPosition = Vector3.zero;
			tf.localScale = new Vector3(1f, 1f, 1f);			
			newChildObj.SetActive(true);
			newChildObj.GetComponent<MissionChildUI>().Init(tab, false, MissionData.GetMissionByID(mID).m_Finish);
			mObjList.Add(newChildObj);
		}

		//根据任务 完成状态 类型排序
		List<GameObject> finishList = new List<GameObject>();
		List<GameObject> processList = new List<GameObject>();
        List<GameObject> finishlist = new List<GameObject>();
		foreach (GameObject obj in mObjList)
		{
			ushort mID = (ushort)obj.GetComponent<MissionChildUI>().mMissionID;
			MissionArchive tabM = MissionData.GetMissionByID(mID);
			if (tabM == null)
			{
				continue;
			}
			// Each entry is detached and attached again group by group, so that it is appended
			// under mTransform in the new order.
			obj.transform.parent = null;
			if (tabM.m_Finish == 1)
			{
				finishList.Add(obj);
			}
			else
			{
				MissionField tabF = Table<MissionField>.GetField(mID);
                if (tabF.mnGetType == 1)
                {
                    finishlist.Add(obj);
                }
                else
                {
                    processList.Add(obj);
                }
				
			}
		}
		mObjList.Clear();		
		foreach (GameObject obj in finishList)
		{
			Transform tf = obj.transform;
			tf.parent = mTransform;
			tf.localPosition = Vector3.zero;
			tf.localScale = new Vector3(1f, 1f, 1f);
			mObjList.Add(obj);
		}
		
		foreach (GameObject obj in processList)
		{
			Transform tf = obj.transform;
			tf.parent = mTransform;
			tf.localPosition = Vector3.zero;
			tf.localScale = new Vector3(1f, 1f, 1f);
			mObjList.Add(obj);
		}

        foreach (GameObject obj in finishlist)
        {
            Transform tf = obj.transform;
            tf.parent = mTransform;
            tf.localPosition = Vector3.zero;
            tf.localScale = new Vector3(1f, 1f, 1f);
            mObjList.Add(obj);
        }
		
		GameTool.UITabReposition(mObjList, mHW, Vector2.zero, 1);
		mBar.scrollValue = 0f;
		// With three or fewer entries, dragging is turned off by zeroing the scale, since the list
		// fits without scrolling.
		if (mObjList.Count <= 3)
		{
			mTransform.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
		}
		else
		{
			mTransform.GetComponent<UIDraggablePanel>().scale = new Vector3(0f, 1f, 0f);
		}
        // Only the first build adds the PanelLoader, and tab switches stay blocked until it calls
        // LoadCallBack.
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
            gameObject.GetComponent<PanelLoader>().onCallback = LoadCallBack;
            mBChang = false;
        }
    }

	private void UpdateBar()
	{
		int nCurrCount = 0;
		if (mCurrentPage == MISSION_PAGE.MAIN)
		{
			nCurrCount = MissionData.DoMissionFinishCount();
		}
		else if (mCurrentPage == MISSION_PAGE.DAILY)
		{
			nCurrCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT.mIndex, GameMD.MD_LOOP_MISSION_COUNT.mStart, GameMD.MD_LOOP_MISSION_COUNT.mLen);
		}
		else
		{
			return;
		}

		MissionPoinField tabCurr = null;

		int nNextID = -1;
		// Takes the first row for this page, in table order, whose end point is above the count;
		// on an exact hit, the row's next ID is used instead. For example, with rows 0–10 and
		// 10–20, a count of 10 shows 10/20 with an empty fill, and a count of 5 shows 5/10 with a
		// fill of 0.5.
		foreach (MissionPoinField tab in Table<MissionPoinField>.GetElemAt())
		{
			if (tab.mType == (int)mCurrentPage)
			{
				if (nCurrCount < tab.mEndPoin)
				{
					tabCurr = tab;
					break;
				}
				else if (nCurrCount == tab.mEndPoin)
				{
					nNextID = tab.mNextID;
					break;
				}
			}
		}

		if (-1 != nNextID)
		{
			tabCurr = Table<MissionPoinField>.GetField(nNextID);
		}

		int nTargetCount = 0;
		int nStart = 0;
        if (tabCurr != null)
        {
            nStart = tabCurr.mBeginPoin;
            nTargetCount = tabCurr.mEndPoin;
        }
        else
        {
            // When no row applies, both the count and the target are 0, so the label reads "0/0".
            nCurrCount = 0;
        }
		
		// The two 0.1f factors cancel out; they make the division a float division.
		float filAmount = (nCurrCount - nStart) * 0.1f / ((nTargetCount - nStart) * 0.1f);

		mMainPoinSp.fillAmount = filAmount;
		mMainFinCount.text = nCurrCount + "/" + nTargetCount;
	}

	/// <summary>
	/// Ascending comparer for mission IDs, used with List.Sort.
	/// </summary>
	private int SortBig(ushort a, ushort b)
	{
		if (a > b)
		{
			return 1;
		}
		else if (a < b)
		{
			return -1;
		}
		return 0;
	}

    /// <summary>
    /// Returns a new list with finished IDs first and the rest after, each group keeping its input
    /// order. The input list loses its finished IDs as a side effect.
    /// </summary>
    private List<ushort> SortFinish(List<ushort> nList)
	{
		List<ushort> nFinishList = new List<ushort>();
		foreach (ushort n in nList)
		{
			MissionArchive tabM = MissionData.GetMissionByID(n);

			// Assumes every ID has an archive record; GetMissionByID must not return null here.
			if (tabM.m_Finish == 1)
			{
				nFinishList.Add(n);
			}
		}

		foreach (ushort n in nFinishList)
		{	
			foreach (ushort n2 in nList)
			{
				if (n == n2)
				{
					nList.Remove(n2);
					break;
				}
			}
		}

		foreach (ushort n in nList)
		{
			nFinishList.Add(n);
		}
		return nFinishList;
	}

	private void Clear()
	{
		foreach (GameObject obj in mObjList)
		{
			Destroy(obj);
		}
		mObjList.Clear();
	}

	private void ShowFinishCount()
	{
		List<ushort> mainList = MissionData.GetMissionList(MISSION_TYPE.MISSION_MAINLINE, 1);
        List<ushort> mainList1 = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_DAY, 1);
        List<ushort> mainList2 = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_MONTH, 1);
        List<ushort> mainList3 = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_WEEK, 1);
		int nMainCount = mainList.Count;
        int nLoopCount = mainList1.Count + mainList2.Count + mainList3.Count;

		bool bShow = true;
		// Both badges display at most 20, and are hidden when the count is 0.
		if (nMainCount > 20)
		{
			nMainCount = 20;
		}
		else if (nMainCount <= 0)
		{
			bShow = false;
		}
		mMainCountSp.gameObject.SetActive(bShow);
		mMainCountLa.gameObject.SetActive(bShow);
		mMainCountLa.text = nMainCount.ToString();

		//每日任务 数字
		bShow = true;
		if (nLoopCount > 20)
		{
			nLoopCount = 20;
		}
		else if (nLoopCount <= 0)
		{
			bShow = false;
		}
		mLoopCountSp.gameObject.SetActive(bShow);
		mLoopCountLa.gameObject.SetActive(bShow);
		mLoopCountLa.text = nLoopCount.ToString();
	}

	/// <summary>
	/// The window is shown or hidden only when an InfoCenter building exists. A build state of 0
	/// also clears that building's build-up UI, and the mission flag is reset in every case.
	/// </summary>
	public static void OpenUI(bool bShow)
	{
		MissionData.HaveMission = false;
		BuildingArchive tabB = HomeData.GetBuildByType(BuildType.InfoCenter);
		if (tabB != null)
		{
			if (tabB.m_nBuildState == 0)
			{
				BuildFinishUI_List.ClearBuildUpUI(tabB.m_uBuildGUID);
			}
		
			if (bShow)
			{
				UIMgr.GetInstence().ShowUI(PathConfig.MissionPrefab);
			}
			else
			{
				UIMgr.GetInstence().HideUI(PathConfig.MissionPrefab);
			}
		}
	}

    //刷新当前页面	
    public void FlushCurrentPage(ushort uMissionID)
    {
        // Does nothing unless the mission window exists.
        if (UIMgr.GetInstence().GetUIObject(PathConfig.MissionPrefab) == null)
        {
            return;
        }

        foreach (GameObject obj in mObjList)
        {
            MissionChildUI child = obj.GetComponent<MissionChildUI>();
            if (child != null && child.mMissionID == uMissionID)
            {
                Destroy(obj);
                // The loop exits right after removing, so the changed list is never enumerated
                // again.
                mObjList.Remove(obj);
                break;
            }
        }

        // Destroy is deferred to the end of the frame, so the rebuild waits briefly; the destroyed
        // entry is then gone, and CreateChildUI recreates it.
        Invoke("DelUpdateChildUI", 0.02f);
    }

    private void DelUpdateChildUI()
    {
        if (mCurrentPage == MISSION_PAGE.MAIN)
        {
            OnClickMainBtn(null);
        }
        else if (mCurrentPage == MISSION_PAGE.DAILY)
        {
            OnClickDailyBtn(null);
        }
        else
        {
            return;
        }
        MissionData.HaveMission = false;
    }

	/// <summary>
	/// Counts milestone rows for the current page that are past the claimed stage and already
	/// reached by the count. For example, with stage 2 claimed and count 25, rows of stage 3 ending
	/// at 20 and stage 4 ending at 30 give a badge of 1. With no such row, the badge is hidden and
	/// the button's blink stops at full alpha.
	/// </summary>
	public void UpdateMissionPointCount()
	{
		byte uMissonStage = 255;
		int uMissionCount = 0;
		if (mCurrentPage == MISSION_PAGE.MAIN)
		{
			uMissonStage = (byte)Player.PlayerBase.GetPlayerParam(GameMD.MD_MISSIONPOIN_MAIN_COUNT.mIndex, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mStart, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mLen);
			uMissionCount = MissionData.DoMissionFinishCount();
		}
		else if (mCurrentPage == MISSION_PAGE.DAILY)
		{
			uMissonStage = (byte)Player.PlayerBase.GetPlayerParam(GameMD.MD_MISSIONPOIN_LOOP_COUNT.mIndex, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mStart, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mLen);
			uMissionCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT.mIndex, GameMD.MD_LOOP_MISSION_COUNT.mStart, GameMD.MD_LOOP_MISSION_COUNT.mLen);
		}

		int nNewPointCount = 0;
		bool bShow = false;
		
		foreach (MissionPoinField tab in Table<MissionPoinField>.GetElemAt())
		{
			if (tab.mType == (int)mCurrentPage
				&& tab.mStage > uMissonStage
				&& uMissionCount >= tab.mEndPoin)
			{
				nNewPointCount += 1;
				bShow = true;
			}
		}
		mMissPointCountSp.gameObject.SetActive(bShow);
		mMissPointCountLa.gameObject.SetActive(bShow);
		mMissPointCountLa.text = nNewPointCount.ToString();
		
		mMissionPoinBtn.GetComponent<TweenAlpha>().enabled = bShow;
		if (!bShow)
		{
			mMissionPoinBtn.GetComponent<TweenAlpha>().alpha = 1f;
		}
	}

    private void LoadCallBack()
    {
        mBChang = true;
    }

    /// <summary>
    /// Regroups unfinished main missions by player level 1–60, ascending IDs within each level. All
    /// mnGetType 1 missions come first, then all mnGetType 0 ones. IDs with another get type, or a
    /// level outside 1–60, are dropped. The input list is cleared, refilled and returned.
    /// </summary>
    List<ushort> SortMainMissionNotFinish(List<ushort> nMissionList)
    {
        Dictionary<byte, List<ushort>> dickill = new Dictionary<byte, List<ushort>>();
        Dictionary<byte, List<ushort>> dicsave = new Dictionary<byte, List<ushort>>();
        foreach (ushort _id in nMissionList)
        {
            MissionField tab = Table<MissionField>.GetField(_id);
            // The level is cast to byte, so a level above 255 wraps before the 1–60 loop checks
            // it.
            byte _lv = (byte)tab.mPlayerLv;
            if (tab.mnGetType == 0)
            {
                if (dickill.ContainsKey(_lv))
                {
                    dickill[_lv].Add(_id);
                }
                else
                {
                    List<ushort> _missionlist = new List<ushort>();
                    _missionlist.Add(_id);
                    dickill.Add(_lv,_missionlist);
                }
            }
            else if(tab.mnGetType == 1)
            {
                if (dicsave.ContainsKey(_lv))
                {
                    dicsave[_lv].Add(_id);
                }
                else
                {
                    List<ushort> _missionlist = new List<ushort>();
                    _missionlist.Add(_id);
                    dicsave.Add(_lv, _missionlist);
                }
            }
        }
        List<ushort> t_Retlist = new List<ushort>();
        List<ushort> save_list = new List<ushort>();
        for (byte i = 1; i <= 60; i++)
        {
            if (dickill.ContainsKey(i))
            {
                dickill[i].Sort(SortBig);
                foreach (ushort _id in dickill[i])
                {
                    t_Retlist.Add(_id);
                }
            }
            if (dicsave.ContainsKey(i))
            {
                dicsave[i].Sort(SortBig);
                foreach (ushort _id in dicsave[i])
                {
                    save_list.Add(_id);
                }
            }
        }
        nMissionList.Clear();
        foreach (ushort _id in save_list)
        {
            nMissionList.Add(_id);
        }
        foreach (ushort _id in t_Retlist)
        {
            nMissionList.Add(_id);
        }
        return nMissionList;
    }

    /// <summary>
    /// Walks the whole archive list, so each call looks up the table row of every mission.
    /// </summary>
    private int GetFinishMissionCount(MISSION_TYPE eType)
    {
        int _ret = 0;
        foreach (MissionArchive mtab in MissionData.MissionArchiveList)
        {
            MissionField tab = Table<MissionField>.GetField(mtab.m_uMissionID);
            if (tab.mType == (int)eType
                && mtab.m_Finish == 1)
            {
                _ret++;
            }
        }
        return _ret;
    }
}
