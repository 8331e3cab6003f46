/*
 * Runs the home base's building grid: it builds a table of grid cells (mDT) when the component
 * wakes, loads every building in HomeDataSource.BuildDataList through coroutines, and keeps
 * BuildMap (GUID to scene object) and each cell's occupant GUID in step. Most state is static, so
 * other classes steer it through static properties; Update polls the request flags ClickBtnClick,
 * OpenBuildStoreUI and RetMsgType and resets each once handled. A new building goes
 * SetCreaetModel, SetModel (cost check and spend), OnCurrencyUse, LoadBuildPre, LoadBuildFinish,
 * CreateBuildByCameraPos, and SendCreateBuildMsg then commits or cancels it. Moves of existing
 * buildings wait in mMoveQueue until OKMove sends them or CancelMove rolls them back, and
 * ResetStaticData clears the shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 这个类用来处理基地内的建筑物
public class Home : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// Parent transform for every building object this class loads; LoadBuildFinish and
    /// SetLoadFinishBuildInfo attach new objects under it before scaling them.
    /// </summary>
    public Transform mLaneManager = null;
    /// <summary>
    /// Grid size: InitMap creates mRowX * mRowY cells in row-major order, so a cell's index is row
    /// * mRowY + column.
    /// </summary>
    public int mRowX = 10;
    public int mRowY = 10;
    /// <summary>
    /// Cell size in world units; InitMap spaces cells by these values, and tiles and building
    /// models are scaled by them divided by ten (integer division, so 50 gives a scale of 5).
    /// </summary>
    public int mAreaW = 50;
    public int mAreaH = 50;
    /// <summary>
    /// World x and z of the top-left corner of cell 0; x grows with the column and z falls with the
    /// row.
    /// </summary>
    public int mMapBeginX = -250;
    public int mMapBeginZ = 250;
    /// <summary>
    /// Resource path of the land tile prefab; ShowAllLand instantiates it through Prefabs.
    /// </summary>
    public string mStrLandResPath = "Module/Home/HomeLand";
    public int mBeingCreaetIndex2 = 0;
    public List<int> mBegineCreateList = new List<int>();
    public int mBeingCreaetIndex1 = 100;
    public int mEndCreateIndex1 = 200;
    public int mEndCreateIndex2 = 199;
    public int mBeingCreaetIndex3 = 201;
    public int mEndCreateIndex3 = 399;
    /// <summary>
    /// Grid overlay shown by OnCreateBuildFinsh while a new building is being placed and hidden
    /// again by SendCreateBuildMsg.
    /// </summary>
    public GameObject mMapGrid = null;
    /// <summary>
    /// Template that CreateBackground clones to grow the footprint tile pool.
    /// </summary>
    public GameObject mLand = null;
    /// <summary>
    /// Effect templates that CheckBuildFinishEffect clones for table types 4, 5 and 38; every other
    /// type loads its effect asynchronously instead.
    /// </summary>
    public GameObject mBuildEffResObj = null;
    public GameObject mBuildEffOreObj = null;
    public GameObject mBuildEffSeniorOreObj = null;

    /// <summary>
    /// Tiles ShowAllLand creates for occupied cells; kept apart from the footprint pool
    /// mBackground, so DelBackground does not remove them.
    /// </summary>
    private List<GameObject> mBackgroundList = new List<GameObject>();
    /// <summary>
    /// Set in Init so static code can reach this object and component.
    /// </summary>
    public static GameObject mHomeObj = null;
    public static Home mHomeScirpt = null;
    /// <summary>
    /// Set by SetHomeCamera; stays null until that is called.
    /// </summary>
    public static GameObject mLookAtCamer = null;
    public static HomeCamera mHomeCamera = null;

    /// <summary>
    /// Extra cells laid out past each edge of the grid by InitMap; each copies the index of the
    /// real edge cell it extends, so GetDTIndexByPos maps a point just outside the grid to that
    /// edge cell.
    /// </summary>
    private List<DT> mDTEx = new List<DT>();

    /// <summary>
    /// Kind of the last server reply; GC_ERROR means nothing is pending, and RetMsg handles one
    /// reply per frame and then sets it back to GC_ERROR.
    /// </summary>
    private static HomeRetType mRetMsgType = default(HomeRetType);
    /// <summary>
    /// Set by SetCreaetModel and cleared by SetModel at once, so one shop click leads to at most
    /// one cost request.
    /// </summary>
    private static bool mCilik = false;
    /// <summary>
    /// Button picked in the building function list; UpDateBuildFunUI acts on it and returns it to
    /// Home_Idle.
    /// </summary>
    private static HomeButtonType mClickBtnClick = HomeButtonType.Home_Idle;
    /// <summary>
    /// GUID to scene object for every loaded building. Keys must match the archives' m_uBuildGUID,
    /// which is why ChangeGUIG re-keys the entry when a GUID is replaced.
    /// </summary>
    private static Dictionary<ulong, GameObject> mBuildMap = new Dictionary<ulong, GameObject>();
    private static Dictionary<ulong, GameObject> mStateBuildMap = new Dictionary<ulong, GameObject>();
    /// <summary>
    /// False from the moment a create message is sent until RetMsg sees any reply; while false,
    /// SendCreateBuildMsg and CancelBuild do nothing.
    /// </summary>
    private static bool bSendMsg = true;
    private static int mBuildTabID = -1;
    /// <summary>
    /// Index of the first cell of the footprint currently laid, or -1; the tile layout methods set
    /// it and OnDrop puts it back to -1.
    /// </summary>
    private static short mBuildPos = -1;
    private static ulong mBuildGUID = 0;
    /// <summary>
    /// The grid cells; each holds the occupant's GUID (0 when free) and table id (-1 after
    /// ClearLane frees it). Static, and InitMap appends to it, so ResetStaticData must clear it
    /// before the next Init.
    /// </summary>
    private static List<DT> mDT = new List<DT>();
    /// <summary>
    /// Footprint tile pool; CreateBackground only ever grows it and DelBackground destroys every
    /// tile in it.
    /// </summary>
    private static List<GameObject> mBackground = new List<GameObject>();
    /// <summary>
    /// True when the footprint just laid may be used: the tile layout sets it true, then false on
    /// any blocked cell or short footprint; CancelBuild also clears it. OnDrop and MoveRet treat
    /// false as an invalid drop.
    /// </summary>
    private static bool bCreate = false;
    private static bool bShowBuildUIlist = true;
    /// <summary>
    /// The building object being placed or dragged; null when none.
    /// </summary>
    private static GameObject mModel = null;
    private static bool bIsMove = false;
    private static bool bOpenBuildStoreUI = false;
    /// <summary>
    /// Pending moves of existing buildings: GUID, cell before the first drag (mfPos), target cell
    /// (msPos) and whether to send it (mbMove). OKMove sends the marked ones; CancelMove puts every
    /// listed building back on mfPos.
    /// </summary>
    private static List<MoveQueue> mMoveQueue = new List<MoveQueue>();
    /// <summary>
    /// Server copy of the building a reply concerns; RetMsg hands it to the fail handlers and
    /// clears it after every reply.
    /// </summary>
    private static BuildingArchive mBuildingArchive = new BuildingArchive();
    /// <summary>
    /// Cell of the building whose create message was sent; on GC_BuildFail RetMsg finds the archive
    /// again by this position.
    /// </summary>
    private static short mRetBuildPos = -1;
    /// <summary>
    /// Table id picked in the shop; OnCurrencyUse moves it into mLoadTabID and puts it back to -1.
    /// </summary>
    private static int mCreateTabID = -1;
    /// <summary>
    /// Halo ring object; null until the LoadLineRing coroutine finishes.
    /// </summary>
    private static GameObject mHoloEffObj = null;
    /// <summary>
    /// True while a newly bought building loads (from OnCurrencyUse until OnCreateBuildFinsh or a
    /// failed placement); SetModel and the cancel branch of ResetAllMove ignore input while it is
    /// set.
    /// </summary>
    private static bool mbLoad = false;
    /// <summary>
    /// Table id of the building being loaded; LoadBuildFinish throws the loaded object away when
    /// this is -1 or mbLoad is false, such as after a reset during the load.
    /// </summary>
    private static int mLoadTabID = -1;
    private static bool mLoadFinish = false;
    /// <summary>
    /// True while a new building is being placed and its create message is not yet sent; cleared by
    /// SendCreateBuildMsg on both of its paths.
    /// </summary>
    private static bool mbCreateMove = false;
    /// <summary>
    /// Called once by LoadAllBuildFinish and then cleared; SetCallBack must have set it before the
    /// first home load finishes, because it is called without a null check.
    /// </summary>
    private static LoadCallBack loadCallBack = null;

    public static GameObject Model
    {
        set{ mModel = value; }
        get{ return mModel; }
    }
    public static bool Click
    {
        set { mCilik = value; }
        get { return mCilik; }
    }
    public static HomeRetType RetMsgType
    {
        set { mRetMsgType = value; }
        get { return mRetMsgType; }
    }
    public static HomeButtonType ClickBtnClick
    {
        set { mClickBtnClick = value; }
        get { return mClickBtnClick; }
    }
    public static int BuildTabID
    {
        set { mBuildTabID = value; }
        get { return mBuildTabID; }
    }
    public static short BuildPos
    {
        set { mBuildPos = value; }
        get { return mBuildPos; }
    }
    public static ulong BuildGUID
    {
        set { mBuildGUID = value; }
        get { return mBuildGUID; }
    }
    public static int CreateTabID
    {
        set { mCreateTabID = value; }
        get { return mCreateTabID; }
    }

    public static bool IsMove
    {
        set { bIsMove = value; }
        get { return bIsMove; }
    }
    public static bool IsCreate
    {
        set { bCreate = value; }
        get { return bCreate; }
    }
    public static bool ShowBuildUIlist
    {
        set { bShowBuildUIlist = value; }
        get { return bShowBuildUIlist; }
    }
    public static bool OpenBuildStoreUI
    {
        set { bOpenBuildStoreUI = value; }
        get { return bOpenBuildStoreUI; }
    }
    public static Dictionary<ulong, GameObject> BuildMap
    {
        get { return mBuildMap; }
    }
    public static Dictionary<ulong, GameObject> StateBuildMap
    {
        get { return mStateBuildMap;}
    }
    public static BuildingArchive Building
    {
        set { mBuildingArchive = value; }
        get { return mBuildingArchive; }
    }
    public static short RetBuildPos
    {
        set { mRetBuildPos = value; }
        get { return mRetBuildPos; }
    }
    #region Client数据
    #region Halo彩环，范围圈
    /// <summary>
    /// Returns null until LoadLineRing has finished.
    /// </summary>
    public static GameObject GetLineRingObj()
    {
        return mHoloEffObj;
    }
    #endregion

    public static bool CreateMove
    {
        set { mbCreateMove = value; }
        get { return mbCreateMove; }
    }
    public static bool LoadFinish
    {
        // Setting true fires HomeBuildLoadFinish every time, even when it was already true;
        // setting false fires nothing.
        set 
        { 
            mLoadFinish = value;
            if (mLoadFinish)
            {
                EventMgr.FireEvent(EventEnum.HomeBuildLoadFinish);
            }
        }
        get { return mLoadFinish; }
    }
    public delegate void LoadCallBack(HomeGameState.PreType type);
    #endregion
    #endregion

    #region 底层方法
    private void Awake()
    {
        // Init runs before the handlers are registered; OnDestroy removes the same two handlers so
        // the shared EventMgr does not call into a destroyed component.
        Init();
        EventMgr.RegisterEvent(EventEnum.OnCreateBuildFinsh, OnCreateBuildFinsh);
        EventMgr.RegisterEvent(EventEnum.OnUIOpen, OnUIOpen);
    }

    private void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCreateBuildFinsh, OnCreateBuildFinsh);
        EventMgr.UnRegisterEvent(EventEnum.OnUIOpen, OnUIOpen);
    }
    private void Update()
    {
        HomeUpdate();
    }
    #endregion

    private void HomeUpdate()
    {
        // Panel updates run only while the home UI object is active, but server replies are
        // handled every frame regardless, so a reply is not left waiting while the UI is hidden.
        if (HomeGameState.HomeUIObj && HomeGameState.HomeUIObj.activeSelf)
        {
            UpdateHomeUI();
        }
        UpdateHomeMsg();
        UpdateHomeMap();
    }
    #region UI更新
    private void UpdateHomeUI()
    {
        // Order within a frame: shop request, function button, the move buttons, then the create
        // panel follows the model.
        UpdateBuildStoreUI();
        UpDateBuildFunUI();
        UIUpdate();
        UpdateCreateMsgUIPos(false);
    }
    private void UpdateHomeMsg()
    {
        RetMsg();
    }
    private void UpdateHomeMap()
    {

    }
    #endregion

    #region 基地建筑消息
    public void SetCreaetModel(int nBuildTab)
    {
        // Click must be true for SetModel to act; SetModel clears it again straight away.
        Click = true;
        CreateTabID = nBuildTab;
        SetModel();
    }
    public static void SetCallBack(LoadCallBack callback)
    {
        loadCallBack = callback;
    }
    #endregion

    #region 初始化
    // 初始化建筑物
    // 初始化场景
    // 初始化地图格子
    public void Init()
    {
        // Reply state is reset first. InitMap must fill mDT before InitBuild, because loaded
        // buildings write their occupancy into mDT cells as they arrive; the halo ring then loads
        // on its own coroutine.
        InitStaticValue();
        mHomeObj    = this.gameObject;
        mHomeScirpt = this.gameObject.GetComponent<Home>();

        // 初始化地图格子
        InitMap();

        // 初始化已经建造的建筑物
        InitBuild();
        StartCoroutine(LoadLineRing());
    }
    public void SetHomeCamera(GameObject lookat)
    {
        mLookAtCamer = lookat;
        // lookat must carry a HomeCamera component, or mHomeCamera is left null.
        mHomeCamera = lookat.GetComponent<HomeCamera>();
    }
    public void UpDateLane()
    {
        // Acts only while a model with a real GUID is being handled; its whole work is InitColor,
        // which deactivates every footprint tile.
        if (Model == false)
        {
            return;
        }
        ulong GUID = Model.GetComponent<BuildModelList>().GetBuildObjInfo().mGUID;
        if (GUID == 0)
        {
            return;
        }
        InitColor();
    }
    /// <summary>
    /// Marks the cells covered by a footprint tab.mRowX columns wide and tab.mRowY rows tall
    /// starting at nIndex, and returns the lowest covered index, or -1 when none matched. Example
    /// on a 10 by 10 grid: nIndex 23 is row 2, column 3; a 2 by 2 building covers 23, 24, 33 and 34
    /// and 23 is returned. Cells past the grid edge are not added, so a footprint never wraps onto
    /// the next row.
    /// </summary>
    private int LaneAddBuild(int nIndex, int nTabID, ulong GUID)
    {
        BulidField tab  = Table<BulidField>.GetField(nTabID);
        int begin_line  = nIndex % mRowX;
        int begin_row   = Mathf.FloorToInt(nIndex / mRowY);

        int end_line    = begin_line + tab.mRowX - 1;
        int end_row     = begin_row + tab.mRowY - 1;

        // i walks the cells in the same row-major order InitMap numbered them in, so it equals
        // each cell's index.
        int i = 0;
        List<int> nIndexList = new List<int>();
        for (int x = 0; x < mRowX; x++)
        {
            for (int z = 0; z < mRowY; z++)
            {
                if (z >= begin_line && z <= end_line
                 && x >= begin_row  && x <= end_row)
                {
                    nIndexList.Add(i);
                }
                i++;
            }
        }

        i = 0;
        int Max = -1;
        // Because mDT is in index order, the first match recorded in Max is the smallest covered
        // index, which callers use as the corner for placing the model.
        for (int j = 0; j < mDT.Count; j++)
        {
            for (int z = 0; z < nIndexList.Count; z++)
            {
                if (mDT[j].mIndex == nIndexList[z])
                {
                    mDT[j].mBuildID = nTabID;
                    mDT[j].mBuildGUID = GUID;
                    if (Max == -1)
                    {
                        Max = mDT[j].mIndex;
                    }
                }
            }
        }
        return Max;
    }
    public void LaneAddBuildEx(int nIndex, int nTabID, ulong GUID)
    {
        // Same cell marking as LaneAddBuild but for a single cell, since the end equals the start,
        // and without returning anything.
        int begin_line = nIndex % mRowX;
        int begin_row = Mathf.FloorToInt(nIndex / mRowY);

        int end_line = begin_line;
        int end_row = begin_row;

        int i = 0;
        List<int> nIndexList = new List<int>();
        for (int x = 0; x < mRowX; x++)
        {
            for (int z = 0; z < mRowY; z++)
            {
                if (z >= begin_line && z <= end_line
                 && x >= begin_row && x <= end_row)
                {
                    nIndexList.Add(i);
                }
                i++;
            }
        }

        i = 0;
        int Max = -1;
        for (int j = 0; j < mDT.Count; j++)
        {
            for (int z = 0; z < nIndexList.Count; z++)
            {
                if (mDT[j].mIndex == nIndexList[z])
                {
                    mDT[j].mBuildID = nTabID;
                    mDT[j].mBuildGUID = GUID;
                    if (Max == -1)
                    {
                        Max = mDT[j].mIndex;
                    }
                }
            }
        }
    }
    public List<DT> GetEmptyDTIDList()
    {
        // Collects cells with no occupant GUID; the list holds the grid's own DT objects, so
        // changing them changes the grid.
        List<DT> empty_DT = new List<DT>();
        foreach(var dt in mDT)
        {
            if (dt.mBuildGUID == 0)
            {
                empty_DT.Add(dt);
            }
        }
        return empty_DT;
    }
    #endregion

    #region 格子相关操作
    public static void InitColor()
    {
        // Only deactivates the pooled tiles; they stay in mBackground for reuse.
        for (int i = 0; i < mBackground.Count; i++)
        {
            mBackground[i].SetActive(false);
        }
    }
    #endregion

    #region 建筑物相关操作
    private void SetModel()
    {
        // Click is cleared before any early return, so a refused click is not retried on a later
        // call, and a click during a load is dropped.
        if (Click && !mbLoad)
        {
            Click = false;
            if (Model)
            {
                return;
            }
            // A false KcheckCreateBuild or a positive CanCreateNewBuild result refuses the build:
            // the error panel shows and the shop closes.
            if (HomeData.KcheckCreateBuild(CreateTabID) == false     ||
                HomeData.CanCreateNewBuild(CreateTabID) > 0          )
            {
                HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).SetActive(true);
                UIMgr.GetInstence().HideUI(PathConfig.HomeShopUI);
                return; 
            }
            // The four costs come from the table row; the building itself is not loaded here but
            // in OnCurrencyUse.
            BuildingCurrencyCmd currencycmd = new BuildingCurrencyCmd();
            BulidField tab                  = HomeTabLogic.GetBuildTab(CreateTabID);
            currencycmd.AddCostMoney((uint)tab.mNeedMoney               );
            currencycmd.AddCostOre((uint)tab.mNeedOre                   );
            currencycmd.AddCostSeniorOre((uint)tab.mNeedSeniorOre);
            currencycmd.AddCostToken((uint)tab.mNeedToken               );
            currencycmd.mTabID = CreateTabID;
            CurrencyExProxy.UseCurrency(currencycmd                     );
        }
    }
    public void OnCurrencyUse()
    {
        // Hands the picked table id to the load and raises mbLoad and CreateMove first, so clicks
        // and resets wait until LoadBuildPre has placed the model.
        UIMgr.GetInstence().HideUI(PathConfig.HomeShopUI);
        CreateMove  = true;
        mbLoad = true;
        mLoadTabID = CreateTabID;
        CreateTabID = -1;
        StartCoroutine(LoadBuildPre());
    }
    public void ChangeBuildModel(BuildingArchive build, bool bInit)
    {
        // A null archive or a table row that cannot be found leaves the current model in place.
        if (null == build)
        {
            return;
        }
        int nTabID = (int)build.m_uBuildType;
        BulidField tab = HomeTabLogic.GetBuildTab(nTabID);
        if (null == tab)
        {
            return;
        }
        // The model of its level and the overlay of its state load as the home load lays them, for this building
        // alone: LoadLevelUpBuildPre beside SetBuildBuildingModel would lose the overlay, as it replaces the object the
        // overlay hangs under and clears its mbInit. bInit is LoadInitBuild's: true only for the home load.
        DestroyBuild(build);
        StartCoroutine(LoadChangdeBuildPre(bInit));
    }

    public void SendCreateBuildMsg(HomeButtonType type)
    {
        // Cleared on every call, whichever button led here.
        CreateMove = false;
        if (type == HomeButtonType.Home_BuildMsg)
        {
            // Sending needs no message in flight, a valid footprint (bCreate) and a model being
            // placed; any missing one leaves everything as is.
            if (bSendMsg == false)
            {
                return;
            }
            if (bCreate == false)
            {
                return;
            }

            if (Model == false)
            {
                return;
            }
            // Model is released and sending blocked before the message goes out, so a second press
            // cannot send the same building twice.
            BuildObjInfo info = Model.GetComponent<BuildModelList>().GetBuildObjInfo();
            info.mbCreateMove = false;
            Model = null;
            bSendMsg = false;
            // Kept so a GC_BuildFail reply can find this archive by position.
            RetBuildPos = info.mIndex;
            uint tmCur = Player.GetCurServerTime();
            BuildingArchive Data = HomeData.GetBuildByGUID(info.mGUID);
            Data.m_nBuildPos = info.mIndex;
            Data.m_nBuildState = 2;
            // Swaps the temporary tick-count GUID for the player's next GUID; it has to come
            // before the message is built so cs.GUID carries the new value.
            ChangeGUIG(Data);
            BulidField tab = HomeTabLogic.GetBuildTab((int)Data.m_uBuildType);
            // Finish time is server time plus build time, added as long before casting back: a 60
            // second build started at 1000 finishes at 1060.
            Data.m_uFinishTime = (uint)((long)tab.mTime +(long)tmCur);
            // A build time of zero or less finishes at once: state 0, no finish time, resource
            // gain starts now and the build events fire here instead of on completion.
            if (tab.mTime <= 0)
            {
                Data.m_uFinishTime  = 0;
                Data.m_nBuildState  = 0;
                HomeData.BeginResAdd(Data.m_uBuildGUID, tmCur);
                
                Player.PlayerEvent(PLAYER_EVENT.EVENT_BUILDINT, tab.mType, 1, (int)Data.m_uBuildType);
                Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDINT, 0, 0);

				// 建造完成胜利之神的时间记录下来，后续显示用
				if ((int)tab.mType == 37)
				{
					PvpWorldCupManager.SetPvpWorldCupBuildTime(tmCur);
				}
                HomeData.BuildingSetBlcakMarketRefTime((BuildType)tab.mType, (int)Data.m_uBuildType, tab.mLevel);
                GuidanceManager.TouchGuidanceOnBuild((int)Data.m_uBuildType);
                TechCenterDelegate.OnBuildChg_CheckTech(tab.mType, tab.mLevel);
            }
            HomeUIBase.Update(HomeUIType.ERROR);
            CGHomeMsg cs        = new CGHomeMsg();
            // Type 0 is the create request; Pos, TabID and GUID describe the placed building, and
            // Time is the same server time used for the finish time.
            cs.Type             = 0;
            cs.Pos              = info.mIndex;
            cs.TabID            = info.mTabID;
            cs.GUID             = Data.m_uBuildGUID;
            cs.Time             = tmCur;
            Player.SendMessage(cs, Player.GameSession);
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BUILD);
            // The placement sound is picked by the table type from the shared sound array and
            // played on the building's parent object.
            info.transform.parent.audio.clip = PlayNormalSound.sbuilding_TouchAry[tab.mType];
            info.transform.parent.audio.Play();

            HaloBuildHelper.CheckGainData();

			EventArgEx onCreateArg = new EventArgEx();
			onCreateArg.Add(tab.mType);
			EventMgr.FireEvent(EventEnum.OnCreateBuildSucc, onCreateArg);
        }
        else if (type == HomeButtonType.Home_CloseBuilsMsgUI)
        {
            if (Model)
            {
                // Only the name tip is removed here; CancelBuild destroys the model and its data.
                ulong GUID = Model.GetComponent<BuildModelList>().GetBuildObjInfo().mGUID;
                // 删除Tips
                if (BuildFinishUI_List.mBuildFinishUI != null)
                {
                    BuildFinishUI_List.mBuildFinishUI.DelBuildNameTips(GUID);
                }
            }
            bSendMsg = true;
            CancelBuild(BuildPos);
                // 返还道具(注意：此处需要注意返还道具要在CancelUseCurrency之前)
            Player.PlayerBase.m_EverydayLotteryArchive.SetCostToken(Player.PlayerBase.m_EverydayLotteryArchive.GetCostToken() - CurrencyExProxy.MTkCmd.ExedToken);
            CurrencyExProxy.CancelUseCurrency();
        }
        // The rest is shared by both paths: hide the name list and create panel, destroy the
        // tiles, hide the grid, show the name UI and return the camera to idle.
        if (BuildFinishUI_List.mBuildFinishUI != null)
        {
            BuildFinishUI_List.mBuildFinishUI.ShowOrHideBuildNameList(false);
            BuildFinishUI_List.mBuildFinishUI.BuildOnDrop = false;
        }
        HomeUIBase CreateMsgBase = HomeUIBase.GetHomeUIBase(HomeUIType.CreateBuildUI);
        if (CreateMsgBase)
        {
            CreateMsgBase.SetActive(false);
        }
       
        DelBackground();
        mMapGrid.SetActive(false);
        BuildFinishUI_List.ShowOrHideUI(true);
        HomeCamera.Type = HomeCameraType.HomeCamera_NormalIdle;
    }
    private ulong CreateNewBuildData()
    {
        // Gives the model a temporary GUID from the tick count and marks it client-side and in
        // placement; it occupies its cells, joins BuildMap and HomeData, and gets a name tip.
        // ChangeGUIG replaces the GUID when the build is sent.
        BuildModelList model = Model.GetComponent<BuildModelList>();
        BuildObjInfo info = model.GetBuildObjInfo();
        info.mGUID = (ulong)TimeUtil.TickCount;
        info.mbClient = true;
        info.mbCreateMove = true;
        model.SetBuildObjInfo(info);
        LaneAddBuild(info.mIndex, info.mTabID, info.mGUID);
        BuildMap.Add(info.mGUID, Model);
        HomeData.Add(info.mGUID, info.mIndex, info.mTabID, 
                    (ushort)1, true);

        // 此处必须放到后面，要不无法初始化方向
        BuildingArchive build = HomeData.GetBuildByGUID(info.mGUID);
        BuildFinishUI_List.mBuildFinishUI.CreateBuildNameTips(build);
        return info.mGUID;
    }
    private void ChangeGUIG(BuildingArchive build)
    {
        // Moves the building to a new GUID everywhere this class keeps it: the info component, the
        // BuildMap key, the grid cells, the halo watchers and the name label.
        ulong new_GUID = (ulong)Player.PlayerBase.GetNextGUID();
        ulong old_GUID = build.m_uBuildGUID;
        GameObject obj = BuildMap[build.m_uBuildGUID];
        BuildObjInfo info = obj.GetComponent<BuildModelList>().GetBuildObjInfo();
        info.mGUID = new_GUID;
        obj.GetComponent<BuildModelList>().SetBuildObjInfo(info);
        BuildMap.Remove(old_GUID);
        BuildMap.Add(new_GUID, obj);
        // ClearLane finds the archive by the old GUID, so the archive's own GUID is only replaced
        // at the end, after the cells have been freed and re-marked.
        ClearLane(old_GUID);
        LaneAddBuild(info.mIndex, info.mTabID, info.mGUID);
        build.m_uBuildGUID = new_GUID;

        // 监听功能
        HaloBuildHelper.OnDestroyBuild_Halo(old_GUID);
        HaloBuildHelper.OnBuildCreate_Halo(new_GUID);

        BuildFinishUI_List.mBuildFinishUI.ChangeBuildNameObjGUID(old_GUID, new_GUID);
    }
    public static void ClearBuildData(ulong GUID)
    {
        // Removes a building completely: upgrade UI, scene object, grid cells, then the HomeData
        // record last, because ClearLane still looks the archive up by GUID. The GUID must belong
        // to a known archive.
        BuildFinishUI_List.ClearBuildUpUI(GUID);
        BuildingArchive build = HomeData.GetBuild(GUID, -1);
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            Destroy(BuildMap[build.m_uBuildGUID]);
            BuildMap.Remove(build.m_uBuildGUID);
        }
        ClearLane(GUID);
        HomeData.ClearBuildByGUID(build.m_uBuildGUID);
    }
    private void CancelBuild(short nBuildPos)
    {
        // While a create message awaits its reply, cancelling does nothing, so the sent building
        // is not torn down under the server.
        if (bSendMsg == false)
        {
            return;
        }
        if (Model)
        {
            // The model's GUID is read before it is destroyed, then its grid cells and data are
            // cleared.
            ulong GUID = Model.GetComponent<BuildModelList>().GetBuildObjInfo().mGUID;
            Destroy(Model);
            Model = null;
            ClearBuildData(GUID);
            HomeData.ClearBuildByGUID(GUID);
        }
        bSendMsg = true; 
        bCreate = false;
    }
    private void UpdateBuildStoreUI()
    {
        // A one-shot request: hides the building panels, clears the selection and opens the shop.
        if (OpenBuildStoreUI)
        {
            OpenBuildStoreUI = false;
            HideBuildUI();
            SetBuildFunUIGUID(0, -1, true);
            UIMgr.GetInstence().ShowUI(PathConfig.HomeShopUI);
        }
    }
    public void UpdateBuildFunBtnList()
    {
        // Clears the selection when the selected building is in state 100 or 101.
        BuildingArchive build = GetBuildGUIDByFunUI();
        if (null != build)
        {
            if (build.m_nBuildState == 100 ||
                build.m_nBuildState == 101)
            {
                SetBuildFunUIGUID(0, -1, true);
            }
        }
    }

    public void UpdateCreateMsgUIPos(bool bShow)
    {
        // Places the create panel 40 units below the model's screen position. With bShow false it
        // only follows while the panel is already shown; with bShow true it also shows it.
        // HomeUpdate calls it every frame with false.
        if (Model == false)
        {
            return;
        }
        HomeUIBase CreateMsgBase    = HomeUIBase.GetHomeUIBase(HomeUIType.CreateBuildUI);
        if (false == bShow && CreateMsgBase.Active() == false)
        {
            return;
        }
        Vector3 pos                 = GameTool.GetUI2DPosByWorld3DPos(Model.transform.localPosition);
        CreateMsgBase.gameObject.transform.localPosition = new Vector3(pos.x, pos.y - 40, CreateMsgBase.gameObject.transform.localPosition.z);
        if (!CreateMsgBase.Active())
        {
            CreateMsgBase.SetActive(true);
        }
    }
    private void UpDateBuildFunUI()
    {
        // Nothing to do until a function button sets ClickBtnClick; a missing selected building
        // drops the request.
        if (ClickBtnClick == HomeButtonType.Home_Idle)
        {
            return;
        }
        BuildingArchive build = GetBuildGUIDByFunUI();
        if (null == build)
        {
            ClickBtnClick = HomeButtonType.Home_Idle;
            return;
        }
        string uiPath = string.Empty;
        if (ClickBtnClick == HomeButtonType.Home_DelBulid)
        {
            uiPath = PathConfig.BuildDelUI;
        }
        else if (ClickBtnClick == HomeButtonType.Home_LevelUpBuild)
        {
            uiPath = PathConfig.BuildLevelUpUI;
        }
        else if (ClickBtnClick == HomeButtonType.Home_LookUpBuild)
        {
            uiPath = PathConfig.BuildLookOnUI;
            BulidField tabBuild = Table<BulidField>.GetField((int)build.m_uBuildType);
            // A technology centre that is busy opens its own look-on panel instead of the common
            // one.
            if ((BuildType)tabBuild.mType == BuildType.TechCenter 
                        && HomeData.IsBuildFunBusy(build, Player.GetCurServerTime()))
            {
                uiPath = PathConfig.TechlvupLookOnUI;
            }
        }
        else if (ClickBtnClick == HomeButtonType.Home_Function)
        {
            HideBuildUI();
        }
        else if (ClickBtnClick == HomeButtonType.Home_Cancel)
        {
            uiPath = PathConfig.BuildCancelLevel;
        }
        else if (ClickBtnClick == HomeButtonType.Home_SpeedBuild)
        {
            uiPath = PathConfig.BuildSpeedUI;
        }
        else if (ClickBtnClick == HomeButtonType.Home_HideFunList)
        {
            // This button leaves ClickBtnClick as it is and opens nothing.
            return;
        }
        // The function button has no panel path of its own but still takes this branch, which
        // opens the building's own function UI through LoadBuildFun.
        if (uiPath != string.Empty || ClickBtnClick == HomeButtonType.Home_Function)
        {
            HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList).SetActive(false);
            SetBuildFunUIGUID(0, -1, true); // 清掉快捷按钮栏
            HomeUIBase.SetInfo(build.m_uBuildGUID, build.m_nBuildPos);
            if (ClickBtnClick == HomeButtonType.Home_Function)
            {
                LoadBuildFun();
            }
            else
            {
                bool bOpenPanel = true;
                // 如果是训练兵打开兵营界面
                if (uiPath == PathConfig.BuildLookOnUI)
                {
                    GUID guid = new GUID((long)build.m_uBuildGUID);
                    BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
                    // A troop factory producing troops opens the troop panel with its GUID rather
                    // than the common look-on panel.
                    if (produce != null && produce.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
                    {
                        BulidField tabBuild = Table<BulidField>.GetField((int)build.m_uBuildType);
                        switch((BuildType)tabBuild.mType)
                        {
                            case BuildType.TroopFactory:
                            case BuildType.TroopFactory1:
                            case BuildType.TroopFactory2:
                            case BuildType.TroopFactory3:
                                UIMgr.GetInstence().ShowUI(PathConfig.TroopLookUI, guid);
                                bOpenPanel = false;
                                break;
                        }
                    }
                }
                // 如果是加速 而且队列里已经没有倒计时的，就用tips提示（类似科技中心）
                if (uiPath == PathConfig.BuildSpeedUI)
                {
                    uint tmCur = Player.GetCurServerTime();
                    uint uRemainTime = (uint)HomeData.GetRaminBuildBusyTime(build.m_uBuildGUID, tmCur, true);
                    // Nothing left to speed up: every building except the troop factories shows a
                    // tip instead of the panel; troop factories open it only during the troop
                    // guidance.
                    if (uRemainTime == 0)
                    {
                        // 除兵营外都提示，兵营在第一次建立后会带出train界面
                        BulidField tab = Table<BulidField>.GetField((int)build.m_uBuildType);
                        BuildType type = (BuildType)tab.mType;
                        if (type != BuildType.TroopFactory 
                            && type != BuildType.TroopFactory1 && type != BuildType.TroopFactory2
                            && type != BuildType.TroopFactory3)
                        {
                            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotSpeed).mStrContent;
                            CommonTip.PushMsg(tip);
                            bOpenPanel = false;
                        }
                        else 
                        {
                            if (!GuidanceManager.IsInTroopGuidance())
                            {
                                string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotSpeed).mStrContent; 
                                CommonTip.PushMsg(tip);
                                bOpenPanel = false;
                            }
                        }
                    }
                }
                if (bOpenPanel)
                {
                    UIMgr.GetInstence().ShowUI(uiPath);
                }
                else
                {
                    // When no panel opens, the selection is set to empty and then back to the same
                    // building.
                    HomeUIBase.SetInfo(0, -1);
                    HomeUIBase.SetInfo(build.m_uBuildGUID, build.m_nBuildPos);
                }
            }
        }
        ClickBtnClick = HomeButtonType.Home_Idle; 
    }
    private void RetMsg()
    {
        // GC_ERROR means no reply is waiting; any other reply re-enables sending, whatever its
        // kind.
        if (RetMsgType == HomeRetType.GC_ERROR)
        {
            return;
        }
        bSendMsg = true;
        if (RetMsgType == HomeRetType.GC_BuildSuccess)
        {
            BulidField tab      = HomeTabLogic.GetBuildTab(BuildTabID);
            // BuildGUID and BuildTabID must have been set for this reply; the object then leaves
            // client-side and placement status and scales itself.
            GameObject buildobj = BuildMap[BuildGUID];
            BuildObjInfo info   = buildobj.GetComponent<BuildModelList>().GetBuildObjInfo();
            info.mbClient       = false;
            info.mbCreateMove   = false;
            buildobj.GetComponent<BuildModelList>().SetBuildObjInfo(info);
            if (tab.mBigType == 1 || tab.mBigType == 0)
            {
                InitStaticValue();
            }
            info.ScaleSelf();
        }
        else if (RetMsgType == HomeRetType.GC_BuildFail)
        {
            // The failed building is found by the position saved when the message was sent; its
            // cost is refunded and its data cleared.
            BuildingArchive build = HomeData.GetBuildByPos(RetBuildPos);
            HomeData.BuildAddCurrency((int)build.m_uBuildType);
            ClearBuildData(build.m_uBuildGUID);
            HomeCamera.Type = HomeCameraType.HomeCamera_Normal;
            DelBackground();

            HomeUIBase.Update(HomeUIType.ERROR); 
            // bSendMsg was just set true and Model was set to null when the message was sent, so
            // this call only resets bSendMsg and bCreate.
            CancelBuild(RetBuildPos);
            InitStaticValue();
        }
        else if (RetMsgType == HomeRetType.GC_DestroySuccess)
        {
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_BuildFinish)
        {
            if (BuildMap.ContainsKey(BuildGUID))
            {
                BuildMap[BuildGUID].GetComponent<BuildModelList>().GetBuildObjInfo().mMsgType = 0; 
            }
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_MoveSuccess 
              || RetMsgType == HomeRetType.GC_MoveFail
              || RetMsgType == HomeRetType.GC_NotBuild
              || RetMsgType == HomeRetType.GC_RetBuild)
        {
        }
        else if (RetMsgType == HomeRetType.GC_DestroyFail)
        {
            RetMsg_DestroyFail(Building);
        }
        else if (RetMsgType == HomeRetType.GC_LevelUpFail)
        {
            RetMsg_LevelUpFail(Building);
            HomeUIBase.Update(HomeUIType.ERROR); 
        }
        else if (RetMsgType == HomeRetType.GC_SpeedFail)
        {
            RetMsg_SpeedFail(Building); 
            HomeUIBase.Update(HomeUIType.ERROR); 
        }
        else if (RetMsgType == HomeRetType.GC_BuildFinishFail)
        {
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_LevelUpFinishFail)
        {
            RetMsg_LevelUpFinishFail(Building); 
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_CancelLevelUpFail)
        {
            RetMsg_CancelLevelUpFail(Building); 
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_LevelUpSuccess)
        {
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_LevelUpFinish)
        {
        }
        else if (RetMsgType == HomeRetType.GC_SpeedSuccess)
        {
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        else if (RetMsgType == HomeRetType.GC_CancelLevelUpSuc)
        {
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        // Clearing the archive and resetting the type ensures each reply is handled exactly once.
        Building.Clear();
        RetMsgType = HomeRetType.GC_ERROR; 
    }

    private void RetMsg_DestroyFail(BuildingArchive build)
    {
        // The local record, object and upgrade UI go first; the server copy is then added back as
        // a fresh archive.
        HomeData.ClearBuildByGUID(build.m_uBuildGUID);
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            Destroy(BuildMap[build.m_uBuildGUID]);
            BuildMap.Remove(build.m_uBuildGUID);
        }
        BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);

        // A copy is needed because the shared Building archive is cleared at the end of RetMsg,
        // and HomeData must keep its own.
        BuildingArchive newbuild = new BuildingArchive();
        newbuild.Copy(build);
        HomeData.Add(newbuild);
        ChangeBuildModel(newbuild, false);
        HomeLogic.HanlBuildGetCurr(newbuild, false);
        HomeUIBase.Update(HomeUIType.ERROR); 
        HomeData.RefreshRes(build);
    }
    private void RetMsg_LevelUpFail(BuildingArchive build)
    {
        // As a cancel: the next level's costs come back (the archive is still at state 1), the archive takes the
        // server's building, and a mine, stopped when the upgrade began, makes again from now.
        HomeLogic.HanlBuildGetCurr(HomeData.GetBuildByGUID(build.m_uBuildGUID), true);
        RetMsg_CancelLevelUpFail(build);
        HomeData.BeginResAdd(build.m_uBuildGUID, Player.GetCurServerTime());
    }
    private void RetMsg_SpeedFail(BuildingArchive build)
    {
        // The server copy replaces the archive, the spent tokens held in DeTonken come back and
        // the model is reloaded.
        BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);
        HomeData.SetBuildingArchive(build);
        HomeData.RefreshRes(build);
        // The amount is read before DeTonken is zeroed so the tip can show it.
        var deToken = HomeData.DeTonken;
        Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, HomeData.DeTonken);
        HomeData.DeTonken = 0;
        CostAndGetTipDataList dlist = new CostAndGetTipDataList();     
        dlist.Clear();
        dlist.AddMoney(CurrencyType.TOKEN, deToken);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_SpeedFail, dlist);
        ChangeBuildModel(build, false);
    }
    private void RetMsg_BuildFinishFai(BuildingArchive build)
    {
        BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);
        HomeData.SetBuildingArchive(build);
        ChangeBuildModel(build, false);
    }
    private void RetMsg_LevelUpFinishFail(BuildingArchive build)
    {
        // The server's values are copied into the existing archive in place, so other holders of
        // that archive object see them too.
        if(build == null)
        {
            return ;
        }
        BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);
        BuildingArchive sc = HomeData.GetBuildByGUID(build.m_uBuildGUID);
        sc.Copy(build);
        ChangeBuildModel(build, false);
        HomeData.RefreshRes(build);
    }
    private void RetMsg_CancelLevelUpFail(BuildingArchive build)
    {
        // Replaces the archive with the server copy, refreshes resources and reloads the model to
        // match.
        BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);
        HomeData.SetBuildingArchive(build);
        HomeData.RefreshRes(build);
        ChangeBuildModel(build, false);
    }
    private void RetMsg_SpeedSuccess(ulong GUID, short nPos)
    {
        RetMsg_OK(GUID, nPos);
    }
    public static void RetMsg_LevelUpSuccess(ulong GUID, short nPos)
    {
        // Marks the archive state 1; a building that cannot be found by GUID and position is
        // ignored.
        BuildingArchive build = HomeData.GetBuild(GUID, nPos);
        if (null == build)
        {
            return;
        }
        BulidField Oldtab               = Table<BulidField>.GetField((int)build.m_uBuildType);
        BulidField tabpre               = Table<BulidField>.GetField(Oldtab.mNextIndex);
        build.m_nBuildState             = 1;

    }
    private void RetMsg_CancelLevelUpSuc(ulong GUID, short nPos)
    {
        RetMsg_OK(GUID, nPos);
        BuildingArchive build = HomeData.GetBuildByGUID(GUID);
        if (build != null)
        {
            if (build.m_nBuildState == 2
             || build.m_nBuildState == 100)
            {
                HomeData.ClearBuildByGUID(GUID);
                BuildGUID   = GUID;
			    ClearBuildData(GUID);
            }
            else
            {
                build.m_uFinishTime = 0;
                build.m_nBuildState = 0;
            }
        }
    }
    private void RetMsg_LevelUpFinsh(ulong GUID, short nPos)
    {
        RetMsg_OK(GUID, nPos);
        BuildingArchive build           = HomeData.GetBuildByGUID(GUID);

        BulidField tab                  = Table<BulidField>.GetField((int)build.m_uBuildType);
        BulidField tabpre               = Table<BulidField>.GetField(tab.mNextIndex); 
        build.m_uBuildType              = (uint)tabpre.mIndex;
        build.m_nBuildState             = 0;
        build.m_uFinishTime             = 0;
        BuildTabID                      = (short)tabpre.mIndex;
        // 如果升级后的path不一样需要缩放，就需要先删除再创建
        if (tab.mPath != tabpre.mPath)
        {
            if (BuildMap.ContainsKey(GUID))
            {
                Destroy(BuildMap[GUID]);
                BuildMap.Remove(GUID);
            }
        }
    }
    private static void RetMsg_OK(ulong GUID, short nPos)
    {
        for (int i = 0; i < HomeDataSource.BuildDataList.Count; i++)
        {
            if (HomeDataSource.BuildDataList[i].m_nBuildPos == nPos
             && HomeDataSource.BuildDataList[i].m_uBuildGUID != GUID)
            {
                HomeDataSource.BuildDataList[i].m_uBuildGUID = GUID;
                break;
            }
        }

        foreach (var prua in Player.BuildProduce)
        {
            var builda = HomeData.GetBuildByGUID(prua.mBuildGuid);
            if (builda == null)
            {
                continue;
            }
            if (builda.m_nBuildPos == nPos)
            {
                prua.mBuildGuid = GUID;
                break;
            }
        }
    }
    #endregion

    #region 数据初始化
    private void InitBuild()
    {
        // Objects left from a previous load are destroyed first, so the loader does not skip
        // buildings as already loaded.
        foreach (KeyValuePair<ulong, GameObject> kvp in mBuildMap)
        {
            Destroy(kvp.Value);
        }
        BuildMap.Clear();

        StartCoroutine(LoadChangdeBuildPre(true));
        // With no buildings the coroutine finishes at once without calling LoadAllBuildFinish,
        // since its last check compares 0 with 0, so the finish is signalled here instead.
        if (HomeDataSource.BuildDataList.Count == 0)
        {
            LoadAllBuildFinish();
        }
        BuildFinishUI_List.ClearAllBuildUpUI();
    }
    private static void InitStaticValue()
    {
        // Clears the reply type and the build target fields; RetBuildPos goes to 0 here, not -1.
        RetMsgType  = HomeRetType.GC_ERROR;
        BuildPos    = -1;
        BuildTabID  = -1;
        BuildGUID   = 0;
        RetBuildPos = 0;
    }
    private static void ClearLane(ulong uBuildGUID)
    {
        // Looks the archive up by GUID and frees every cell holding that archive's GUID; the
        // archive must exist.
        BuildingArchive build = HomeData.GetBuild(uBuildGUID, -1);

        for (int i = 0; i < mDT.Count; i++)
        {
            if (mDT[i].mBuildGUID == build.m_uBuildGUID)
            {
                mDT[i].mBuildGUID = 0;
                mDT[i].mBuildID = -1;
            }
        }
    }

    public void ClearLaneEx(ulong uGUID)
    {
        // Same as ClearLane but by the raw GUID, so it works when HomeData no longer has the
        // archive.
        for (int i = 0; i < mDT.Count; i++)
        {
            if (mDT[i].mBuildGUID == uGUID)
            {
                mDT[i].mBuildGUID = 0;
                mDT[i].mBuildID = -1;
            }
        }
    }
    private void InitMap()
    {
        // Creates the real cells. Example with 10 columns and 50-unit cells starting at (-250,
        // 250): cell 23 is row 2, column 3, so mX = -250 + 150 = -100 and mZ = 250 - 100 = 150.
        int nMapIndex = 0;
        for (int i = 0; i < mRowX; i++)
        {
            for (int j = 0; j < mRowY; j++)
            {
                DT dtdata   = new DT();
                dtdata.mIndex = nMapIndex;
                dtdata.mRowX  = i;
                dtdata.mRowY  = j;
                dtdata.mX     = mMapBeginX + mAreaH * j;
                dtdata.mZ     = mMapBeginZ - mAreaW * i;
                mDT.Add(dtdata);
                nMapIndex += 1;
            }   
        }
        // Four rows of extra cells above the grid for each top-row cell, and four below for a cell
        // copied from mDT; each extra cell keeps its source cell's index.
        for (int i = 0; i < mRowX; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                DT dtex         = new DT();
                dtex.mIndex     = i;
                dtex.mX         = mDT[dtex.mIndex].mX;
                // Subtracting a negative moves the cell up: the first extra cell above a top cell
                // at z 250 sits at z 300, the fourth at 450.
                dtex.mZ         = mDT[dtex.mIndex].mZ - (0 - mAreaH * (j + 1));
                mDTEx.Add(dtex);
                DT dtdown       = new DT();
                dtdown.mIndex   = 380 + i;
                dtdown.mX       = mDT[dtdown.mIndex].mX;
                dtdown.mZ       = mDT[dtdown.mIndex].mZ + (0 - mAreaH * (j + 1));
                mDTEx.Add(dtdown); 
            }
        }
        // Four extra columns left of each row's first cell (index i * mRowY) and right of its last
        // cell (mRowY - 1 + i * mRowY).
        for (int i = 0; i < mRowY; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                DT dtLeft     = new DT();
                dtLeft.mIndex = 0 + i * mRowY;
                dtLeft.mX     = mDT[dtLeft.mIndex].mX - mAreaW * (j + 1);
                dtLeft.mZ     = mDT[dtLeft.mIndex].mZ;
                mDTEx.Add(dtLeft);
                DT dtRight    = new DT();
                dtRight.mIndex= mRowY - 1 + i * mRowY;
                dtRight.mX    = mDT[dtRight.mIndex].mX + mAreaW * (j + 1);
                dtRight.mZ    = mDT[dtRight.mIndex].mZ;
                mDTEx.Add(dtRight);
            }
        }
    }
    private void CreateBackground(int nCount, BulidField tab, List<int> mIntList, ulong GUID, bool bInit)
    {
        // Every tile is hidden first; a list whose size differs from nCount is logged and no tiles
        // are shown.
        InitColor();
        if (nCount != mIntList.Count)
        {
            Debug.LogError(" HomeCreateBackground ERROR !! nCount = " + nCount + " mIntList.Count = " + mIntList.Count);
            return;
        }
        // The pool only grows by the shortfall; with six tiles and a four-cell footprint no tile
        // is created.
        if (nCount > mBackground.Count)
        {
            nCount -= mBackground.Count;
            for (int i = 0; i < nCount; i++)
            {
                GameObject go       = Instantiate(mLand)as GameObject;
                go.SetActive(false);
                go.renderer.material.color = Color.green;
                Transform trans     = go.transform;
                int scalex = mAreaW / 10;
                int scaley = mAreaH / 10;
                int scalez = mAreaH / 10;
                trans.localScale = new Vector3(scalex, scaley, scalez);
                mBackground.Add(go);
            }
            // The first-placement layout runs only when the pool had to grow and bInit is set;
            // every other case takes the layout that colours blocked cells.
            if (bInit)
            {
                LoadFinishHomeLandInit(tab, mIntList, GUID);
            }
            else
            {
                LoadFinishHomeLandSet(tab, mIntList, GUID);
            }
        }
        else
        {
            LoadFinishHomeLandSet(tab, mIntList, GUID);
        }
    }

    // 清空创建背景
    private void DelBackground()
    {
        // Tiles are destroyed rather than hidden, so the next layout grows the pool again from
        // empty.
        foreach (GameObject gObj in mBackground)
        {
            gObj.SetActive(false);
            Destroy(gObj);
        }
        mBackground.Clear();
    }
    public void ShowAllLand()
    {
        // One tile per occupied cell, centred on it one unit up: a cell at (-100, 150) with
        // 50-unit cells gets its tile at (-75, 1, 125).
        for (int i = 0; i < mDT.Count; i++)
        {
            if (mDT[i].mBuildID != -1 &&
                mDT[i].mBuildGUID != 0)
            {
                GameObject go = Prefabs.Instantiate(mStrLandResPath);
                go.renderer.material.color = Color.green;
                Transform trans = go.transform;
                int scalex = mAreaW / 10;
                int scaley = mAreaH / 10;
                int scalez = mAreaH / 10;
                trans.localScale = new Vector3(scalex, scaley, scalez);
                int x = mDT[i].mX + mAreaW / 2;
                int y = 1;
                int z = mDT[i].mZ - mAreaH / 2;
                trans.transform.localPosition = new Vector3(x, y, z);
                go.SetActive(true);
                mBackgroundList.Add(go);
            }
        }
    }
    #endregion

    #region 创建Draw
    // 获取建造背景 
    private List<int> GetCreateBuildIndex(int being, int end, int nBegingIndex, BulidField tab, ulong GUID)
    {
        // Tries start cells from being to end, skipping any outside the grid, and returns the
        // footprint of the first start whose cells all lie inside the grid and all hold GUID; an
        // empty list when none fits. Passing 0 as GUID asks for free cells, a building's own GUID
        // lets it reuse its own cells.
        List<int> mIntList  = new List<int>();
        for (int i = being; i <= end; i++)
        {
            if (i < 0)
            {
                continue;
            }
            if (i >= mRowX * mRowY)
            {
                continue;
            }
            // With a fixed start index every pass tests the same footprint, so the result is that
            // footprint or nothing.
            int nIndex      = (nBegingIndex != -1) ? nBegingIndex : i;
            int begin_line  = nIndex % mRowX;
            int begin_row   = Mathf.FloorToInt(nIndex / mRowY);

            int end_line    = begin_line + tab.mRowX - 1;
            int end_row     = begin_row + tab.mRowY - 1;

            int j = 0;
            mIntList.Clear();
            for (int x = 0; x < mRowX; x++)
            {
                for (int z = 0; z < mRowY; z++)
                {
                    if (z >= begin_line && z <= end_line 
                     && x >= begin_row  && x <= end_row  )
                    {
                        mIntList.Add(j);
                    }
                    j++;
                }
            }
            
            // A footprint cut off by the grid edge yields fewer cells than its area and is
            // rejected.
            if (mIntList.Count < tab.mRowX * tab.mRowY)
            {
                continue;
            }
            if (mIntList[0] % mRowX + tab.mRowX - 1 >= mRowX)
            {
                continue;
            }
            if (mIntList[0] % mRowY + tab.mRowY - 1 >= mRowY)
            {
                continue;
            }

            bool bCanSet    = true;
            for (int k = 0; k < mIntList.Count; k++)
            {
                if (mDT[mIntList[k]].mBuildGUID != GUID)
                {
                    bCanSet = false;
                }
            }
            if (bCanSet)
            {
                return mIntList;
            }
        }
        mIntList.Clear();
        return mIntList;
    }
    
    // 创建Draw
    private void CreateDraw(int nTabID, int nBegingIndex, ulong GUID)
    {
        int nMoveIndex  = -1;
        BulidField tab  = HomeTabLogic.GetBuildTab(nTabID);
        List<int> mIntList = new List<int>();


        mIntList = GetCreateBuildIndex(0, mRowX * mRowY - 1, nBegingIndex, tab, GUID);
        if (mIntList.Count != 0)
        {
            nMoveIndex = mIntList[0];
        }

        if (nMoveIndex == -1)
        {
            Debug.LogError("  nBegingIndex = " + nBegingIndex + " mIntList.Count = " + mIntList.Count);
            Draw(0, 0);
        }
        else
        {
            // 创建空白
            CreateBackground(tab.mRowX * tab.mRowY, tab, mIntList, GUID, false);
        }
    }
    // 找离摄像机最近空闲地
    private bool CreateBuildByCameraPos(int nBegingIndex, int nTabID, ulong GUID)
    {
        // Searches from the camera rig's x and z: takes the nearest free cell not tried yet,
        // builds the footprint from it, and on a misfit marks it tried and searches again. On
        // success InitTempBuild lays the tiles and registers the building; false means no untried
        // free cell is left.
        int nCamPosX                = (int)Game.SceneCameraTransform.parent.localPosition.x;
        int nCamPosZ                = (int)Game.SceneCameraTransform.parent.localPosition.z;

        BulidField tab              = HomeTabLogic.GetBuildTab(nTabID);
        int nMoveIndex              = -1;
        List<int> mIntList          = new List<int>();

        Vector3 curpos = new Vector3(nCamPosX, 0, nCamPosZ);
        Vector3 child  = new Vector3(0, 0, 0);
        Vector3 brother = new Vector3(0, 0, 0);
        while(true)
        {
            for (int i = 0; i < mDT.Count; i++)
            {
                // Occupied cells are never a start; distances are measured to each cell's top-left
                // corner.
                if (mDT[i].mBuildGUID != 0)
                {
                    continue;
                }
                // 和、nMoveIndex进行比较取最近的
                child = new Vector3(mDT[i].mX, 0, mDT[i].mZ);
                bool bLeast = false;
                if (nMoveIndex != -1)
                {
                    brother  = new Vector3(mDT[nMoveIndex].mX, 0, mDT[nMoveIndex].mZ);
                    float childdis = Vector3.Distance(child, curpos);
                    float brotherdis = Vector3.Distance(brother, curpos);
                    // Only a strictly closer cell replaces the current pick, so on a tie the cell
                    // met first in mDT order wins.
                    if (brotherdis > childdis)
                    {
                        bLeast = true;
                    }
                }
                else
                {
                    bLeast = true;
                }
                if (bLeast)
                {
                    bool IsCheck = true;
                    // Cells already tried are passed over, so each pass picks a new start.
                    foreach (int val in mIntList)
                    {
                        if (val == i)
                        {
                            IsCheck = false;
                            break;
                        }
                    }
                    if (IsCheck)
                    {
                        nMoveIndex = i;
                    }
                }
            }
            // 没有找到
            if (nMoveIndex == -1)
            {
                return false;
            }
            mIntList.Add(nMoveIndex);
            // Once every cell has been tried the search gives up rather than looping.
            if (mIntList.Count >= mRowX * mRowY)
            {
                return false;
            }

            List<int> tmp = new List<int>();
            int begin_line  = nMoveIndex % mRowX;
            int begin_row   = Mathf.FloorToInt(nMoveIndex / mRowY);

            int end_line    = begin_line + tab.mRowX - 1;
            int end_row     = begin_row + tab.mRowY - 1;

            int j = 0;
            tmp.Clear();
            for (int x = 0; x < mRowX; x++)
            {
                for (int z = 0; z < mRowY; z++)
                {
                    if (z >= begin_line && z <= end_line
                     && x >= begin_row && x <= end_row)
                    {
                        tmp.Add(j);
                    }
                    j++;
                }
            }
            // Reset so the next pass starts its nearest-cell search from scratch.
            nMoveIndex = -1;
            if (tmp.Count < tab.mRowX * tab.mRowY)
            {
                continue;
            }
            if (tmp[0] % mRowX + tab.mRowX - 1 >= mRowX)
            {
                continue;
            }
            if (tmp[0] % mRowY + tab.mRowY - 1 >= mRowY)
            {
                continue;
            }
            bool bCanSet    = true;
            for (int i = 0; i < tmp.Count; i++)
            {
                // The caller passes GUID 0, so only footprints made of free cells are accepted.
                if (mDT[tmp[i]].mBuildGUID != GUID)
                {
                    bCanSet = false;
                }
            }
            if (bCanSet == true )
            {
                InitTempBuild(tab, tmp, GUID);
                return true;
            }
        }
    }
    private void InitTempBuild(BulidField tab, List<int> mIntList, ulong GUID)
    {
        CreateBackground(tab.mRowX * tab.mRowY, tab, mIntList, GUID, true);
    }
    #endregion

    #region Draw逻辑
    private int GetDTIndexByPos(int x, int z)
    {
        // Returns the first cell whose square, corners included, holds the point; a point on a
        // shared edge goes to the cell with the lower index. The extra edge cells are checked only
        // after all real ones, and -1 means the point is off both.
        for (int i = 0; i < mDT.Count; i++)
        {
            int x1 = mDT[i].mX + mAreaH;
            int z1 = mDT[i].mZ - mAreaW;
            if (mDT[i].mX <= x &&
                x1 >= x &&
                mDT[i].mZ >= z &&
                z1 <= z)
            {
                return mDT[i].mIndex;
            }
        }

        foreach(var dt in mDTEx)
        {
            int x1 = dt.mX + mAreaH;
            int z1 = dt.mZ - mAreaW;
            if (dt.mX <= x &&
                x1 >= x &&
                dt.mZ >= z &&
                z1 <= z)
            {
                return dt.mIndex;
            }
        }
        return -1;
    }
    private bool Draw(int x, int z)
    {
        // Requires Model; a point on no cell changes nothing and returns false.
        int nIndex = GetDTIndexByPos(x, z);
        if (nIndex == -1)
        {
            return false;
        }

        BuildModelList model        = Model.GetComponent<BuildModelList>();
        BuildObjInfo info           = model.GetBuildObjInfo();
        BulidField tab              = Table<BulidField>.GetField(info.mTabID);
        ulong uBuildGUID            = info.mGUID;
        int begin_line              = nIndex % mRowX;
        int begin_row               = Mathf.FloorToInt(nIndex / mRowY);
        int end_line                = begin_line + tab.mRowX - 1;
        int end_row                 = begin_row + tab.mRowY - 1;
        // The footprint is pushed back inside the grid rather than rejected: on a 10-wide grid a
        // 3-wide building dropped on column 8 would end at 10, so it ends at 9 and starts at 7.
        if (end_line >= mRowX)
        {
            end_line = mRowX - 1;
            begin_line = end_line - tab.mRowX + 1;
        }
        if (end_row >= mRowY)
        {
            end_row = mRowY - 1;
            begin_row = end_row - tab.mRowY + 1;
        }
        int i = 0;
        List<int> nIndexList = new List<int>();
        for (int j = 0; j < mRowX; j++)
        {
            for (int z1 = 0; z1 < mRowY; z1++)
            {
                if (j >= begin_row && j <= end_row &&
                    z1 >= begin_line && z1 <= end_line)
                {
                    nIndexList.Add(i);
                }
                i++;
            }
        }
        // Laid with bInit false, so cells held by other buildings turn red.
        CreateBackground(tab.mRowX * tab.mRowY, tab, nIndexList, uBuildGUID, false);
        return true;
    }
    void SetModelPos(GameObject obj, Vector3 pos, BulidField tab)
    {
        // 因为中心点的位置不一致，所以需要根据建筑物的大小重新设计位置
        float ofsetx = (float)mAreaW * (tab.mRowX - 1) / 2;
        // Example: a 2 by 2 building on 50-unit cells moves 25 right and 25 down in z from the
        // first cell's centre, to the centre of its four cells.
        float ofsetz = (float)mAreaH * (tab.mRowY - 1) / 2;
        pos = new Vector3(pos.x + ofsetx,
                            pos.y,
                            pos.z - ofsetz);
        obj.transform.localPosition = pos;
    }
    #endregion

    #region UI相关
    // 可以创建新建筑物时显示和建造相关的按钮
    private void UIUpdate()
    {
        // Nothing to do until every building has loaded.
        if (mLoadFinish == false)
        {
            return;
        }
        ShowMoveBtn(true, false);
    }
    public void ShowMoveBtn(bool bShow, bool bShowCancel)
    {
    }
    #endregion
    // 移动
    private void MoveBuildOk()
    {
        // Queues the drag target of an existing building; newly created ones are skipped since
        // their position goes out with the create message. A building already queued only gets a
        // new target, so mfPos keeps the cell it held before the first drag.
        if (Model)
        {
            if (BuildPos == -1)
            {
                return;
            }
            BuildModelList model    = Model.GetComponent<BuildModelList>();
            BuildObjInfo info       = model.GetBuildObjInfo();
            if (info.mbCreateMove)
            {
                return;
            }
            short nIndex            = info.mIndex;
            ulong GUID              = info.mGUID;
            bool bNew               = true;

            if (GUID == 0)
            {
                return;
            }
            // mIndex is not changed while dragging, so it still holds the cell before the drag.
            info.mBeginIndex        = nIndex;
            for (int i = 0; i < mMoveQueue.Count; i++)
            {
                if (mMoveQueue[i].mGUID == GUID)
                {
                    mMoveQueue[i].msPos = BuildPos;
                    bNew                = false; 
                    break;
                }
            }
            if (bNew)
            {
                MoveQueue data      = new MoveQueue();
                data.mGUID          = GUID;
                data.mfPos          = nIndex;
                data.msPos          = BuildPos;
                mMoveQueue.Add(data);
            }
        }
    }

    public void MoveBuild(GameObject obj)
    {
        // Touch raycast on the Home layer; nothing hit means no change.
        RaycastHit hit = GetMoveBuildRay(UICamera.currentTouch.pos);
        if (hit.transform == null)
        {
            return;
        }
        if (hit.transform.gameObject == null)
        {
            return;
        }

        HomeUIBase.GetHomeUIBase(HomeUIType.CreateBuildUI).SetActive(false);
        // The dragged object becomes the Model; for an existing building the arrow UI follows the
        // touch.
        Model = obj;
        if (!CreateMove)
        {
            HomeUIBase homeUI = HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI);
            if (homeUI)
            {
                homeUI.gameObject.GetComponent<BuildArrowUI>().mUpdatePos = true;
                homeUI.gameObject.GetComponent<BuildArrowUI>().TouchPos = UICamera.currentTouch.pos;
            }
        }
        // A footprint was laid, so the drag target is queued.
        if (Draw((int)(hit.point.x), (int)(hit.point.z)))
        {
            MoveBuildOk();
        }
        ShowMoveBtn(true, true);
    }
    public void MoveBuildEx(Vector2 pos)
    {
        // Same as MoveBuild from a given screen point, but Model must already be set and the arrow
        // UI is left alone.
        RaycastHit hit = GetMoveBuildRay(pos);
        if (hit.transform == null)
        {
            return;
        }
        if (hit.transform.gameObject == null)
        {
            return;
        }

        if (Draw((int)(hit.point.x), (int)(hit.point.z)))
        {
            MoveBuildOk();
        }
        ShowMoveBtn(true, true);
    }
    private RaycastHit GetMoveBuildRay(Vector2  pos)
    {
        // Raycast up to 1000 units on the Home layer; on a miss the returned hit has a null
        // transform, which callers check.
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        float Dis = 1000;

        LayerMask mask = (LayerMask)(1 << LayerMask.NameToLayer("Home"));
        Physics.Raycast(ray, out hit, Dis, mask.value);
        return hit;
    }
    public void SetBuildHandlUI(Vector3 buildPos)
    {
        // Moves the function button list to the building's position; logs and returns when the
        // list has no HomeUI_BuildFunBtnList script.
        HomeUIBase homeUI = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
        HomeUI_BuildFunBtnList btnList = homeUI.gameObject.GetComponent<HomeUI_BuildFunBtnList>();
        if (btnList == null)
        {
            Debug.LogError("SetBuildHandlUI script = null !!");
            return;
        }
        btnList.UpdateBtnListPos(buildPos);
    }

    private void OnUIOpen(EventArgEx arg)
    {
        // Chat and guidance panels may open without disturbing a placement or move; any other
        // panel cancels it.
        string uiName = arg.Get<string>(0);
        if (PathConfig.PublicChatUI == uiName || uiName == PathConfig.GuidanceMaskUIPath ||
            PathConfig.GuidanceDialogUIPath == uiName)
        {
            return;
        }

        ResetAllMove(ResetAllMoveType.OPEN_UI);
    }

    public void MoveRet(HomeButtonType type)
    {
        // Tiles and Model are released on both results.
        DelBackground();
        Model = null;
        if(type == HomeButtonType.Move_OK)
        {
            UpDateLane();
            ShowMoveBtn(false, false);
            // A drop on an invalid footprint with moves pending rolls every pending move back
            // instead of sending.
            if (bCreate == false && mMoveQueue.Count > 0)
            {
                CancelMove();
                return; 
            }
            OKMove();

            HaloBuildHelper.CheckGainData();
        }
        else if(type == HomeButtonType.Move_Cancel)
        {
            ResetAllMove(ResetAllMoveType.MOVE_CANCEL);
        }
   }
    public void ResetAllMove(ResetAllMoveType type)
    {
        // A new building being placed (and not still loading) is cancelled as if its close button
        // was pressed, except that an opening panel leaves it be when a full-screen collider or
        // the guidance dialog is up.
        if (CreateMove && !mbLoad)
        {
            if (type == ResetAllMoveType.OPEN_UI)
            {
                if (UIMgr.GetInstence().GetFullCollideActive())
                {
                    return;
                }
                GameObject uiObj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceDialogUIPath);
                if (null != uiObj && uiObj.activeSelf)
                {
                    return;
                }
            }
            SendCreateBuildMsg(HomeButtonType.Home_CloseBuilsMsgUI);
        }
        else if (BuildObjInfo.mAllClick)
        {
            DelBackground();
            Model                   = null;
            CancelMove();
            BuildObjInfo.mAllClick  = false;
            SetBuildObjInfoClick(false);
            ShowBuildUIlist         = true;
            HomeUIBase uiArrow      = HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI);
            if (uiArrow)
            {
                uiArrow.SetActive(false);
            }
        }
    }
    private void OKMove()
    {
        // Every queued entry marked mbMove goes into one message; archive and object positions are
        // updated locally before the reply comes.
        if (BuildFinishUI_List.mBuildFinishUI != null)
        {
            BuildFinishUI_List.mBuildFinishUI.ShowOrHideBuildNameList(false);
        }
        if (mMoveQueue.Count <= 0)
        {
            return;
        }
        CGHomeMsgMove mmsg  = new CGHomeMsgMove();
        mmsg.mCount         = 0;
        for(int i = 0; i < mMoveQueue.Count; i++)
        {
            if (mMoveQueue[i].mbMove == false)
            {
                continue;
            }
            mmsg.mGUID[mmsg.mCount]     = mMoveQueue[i].mGUID;
            mmsg.mPos[mmsg.mCount]      = mMoveQueue[i].msPos;
            mmsg.mCurPos[mmsg.mCount]   = mMoveQueue[i].mfPos;
            mmsg.mCount                 += 1;

            BuildingArchive build = HomeData.GetBuild(mMoveQueue[i].mGUID, -1);
            build.m_nBuildPos     = mMoveQueue[i].msPos;
            GameObject buildObj   = null;
            if (BuildMap.ContainsKey(build.m_uBuildGUID))
            {
                buildObj          = BuildMap[build.m_uBuildGUID];
            }
            buildObj.GetComponent<BuildModelList>().GetBuildObjInfo().mIndex = build.m_nBuildPos;
        }
        // When nothing was marked, no message goes out and the queue is kept.
        if (mmsg.mCount <= 0)
        {
            return;
        }
        CGHomeMsg msg = new CGHomeMsg();
        // Type 7 carries the batch of moves, where type 0 is the create request.
        msg.Type = 7;
        msg.Move = mmsg;
        Player.SendMessage(msg, Player.GameSession); 
        mMoveQueue.Clear();
    }
    private void CancelMove()
    {
        // For each queued building still in BuildMap: free its cells, put it back on mfPos,
        // re-mark the cells and place the model on the first cell returned.
        for (int i = 0; i < mMoveQueue.Count; i++)
        {
            if (mMoveQueue[i].mGUID == 0)
            {
                continue;
            }
            if (BuildMap.ContainsKey(mMoveQueue[i].mGUID))
            {
                ClearLane(mMoveQueue[i].mGUID);
                // 改变nIndex
                BuildObjInfo info   = BuildMap[mMoveQueue[i].mGUID].GetComponent<BuildModelList>().GetBuildObjInfo();
                info.mIndex         = mMoveQueue[i].mfPos;
                info.mBeginIndex    = -1;
                // The first covered cell sets the model's centre, which SetModelPos then shifts by
                // the footprint size.
                int nMax            = LaneAddBuild(info.mIndex, info.mTabID, mMoveQueue[i].mGUID);

                // 绘制建筑
                Vector3 pos         = new Vector3((float)(mDT[nMax].mX + mAreaW / 2), 1, (float)(mDT[nMax].mZ - mAreaH / 2));
                SetModelPos(BuildMap[mMoveQueue[i].mGUID], pos, HomeTabLogic.GetBuildTab(info.mTabID));

                // 监听通知修改
                HaloBuildHelper.OnBuildMoveing_Halo(info.mGUID, info.mIndex);
            }
        }
        // Cleared in all cases, including entries whose building is gone; name labels then follow
        // the moved models.
        mMoveQueue.Clear();
        if (BuildFinishUI_List.mBuildFinishUI != null)
        {
            BuildFinishUI_List.mBuildFinishUI.UpdateEditBuildNamePos();
        }
    }
    #region Dun建筑物消息
    private BuildingArchive GetBuildGUIDByFunUI()
    {
        // The selection comes from HomeUIBase.BuildGUID and BuildPos; null when the function list
        // panel or its script is missing.
        HomeUIBase FunBtnListUIBase = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
        if (FunBtnListUIBase == null)
        {
            return null;
        }
        HomeUI_BuildFunBtnList script = FunBtnListUIBase.gameObject.GetComponent<HomeUI_BuildFunBtnList>();
        if (script == null)
        {
            return null;
        }
        BuildingArchive build = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        return build;
    }
    public void SetBuildFunUIGUID(ulong GUID, short nPos, bool bSet)
    {
        // When the panel or its script is missing nothing changes, not even the static selection;
        // bSet decides only whether the script gets the GUID too.
        HomeUIBase FunBtnListUIBase = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
        if (FunBtnListUIBase == null)
        {
            return;
        }
        HomeUI_BuildFunBtnList script = FunBtnListUIBase.gameObject.GetComponent<HomeUI_BuildFunBtnList>();
        if (script == null)
        {
            return;
        }
        if (bSet)
        {
            script.SetGUID(GUID);
        }
        HomeUIBase.BuildGUID = GUID;
        HomeUIBase.BuildPos  = nPos;
    }
    public void HideBuildUI()
    {
        // The panels a building action can open; each is hidden whether or not it is showing.
        List<string> uiPathLst = new List<string> {
            PathConfig.BuildLevelUpUI,
            PathConfig.BuildLookOnUI,
            PathConfig.BuildDelUI,
            PathConfig.BuildCancelLevel,
            PathConfig.BuildSpeedUI,
        };
        foreach(var path in uiPathLst)
        {
            UIMgr.GetInstence().HideUI(path);
        }
    }
    #endregion

    public void OnClickObj(bool bMove)
    {
        // 非拥有者状态下点击建筑
        if (false == HomeDataSource.IsInSelfHome())
        {
            GameObject friendUI = UIMgr.GetInstence().GetUIObject(PathConfig.FriendMainUI);
            if (null != friendUI)
            {
                friendUI.GetComponent<FriendHomeMainUI>().ShowBuildInfo(0);
            }
            return;
        }

        if(UICamera.currentTouch == null)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;
        bool bClear = false;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform == null)
            {
                return;
            }
            if (hit.transform.gameObject == null)
            {
                return;
            }
            // A hit on an object without BuildObjInfo counts like a click outside; halo selection
            // drops only when this is not a move.
            if(hit.transform.gameObject.GetComponent<BuildObjInfo>() == false)
            {
                bClear = true;
                if(!bMove)
                {
                    HaloBuildHelper.OnBuildCanelSelect();
                }
            }
        }
        else
        {
            bClear = true;
        }
        if(bClear)
        {
            // such as click out of home map
            HomeUIBase FunBtnListUI = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
            GameObject uiObj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
            // An open function list is closed and moves reset, unless the guidance mask is up;
            // otherwise moves reset when the footprint is invalid or a new building is being
            // placed.
            if ((bool)FunBtnListUI && FunBtnListUI.Active() && null == uiObj)
            {
                FunBtnListUI.SetActive(false);
                ResetAllMove(ResetAllMoveType.CLICL_OTHER);
            }
            else if (bCreate == false || CreateMove)
            {
                ResetAllMove(ResetAllMoveType.CLICL_OTHER);
            }
        }
    }
    /// <summary>
    /// true表示新建，false表示移动
    /// </summary>
    public bool OnDrop(GameObject obj)
    {
        // The return value is bCreate as it was on entry, before this drop changes anything.
        bool bCreateing = bCreate;
        BuildObjInfo info = obj.GetComponent<BuildModelList>().GetBuildObjInfo();
        int nMaxIndex = (info.mBeginIndex == -1) ? info.mIndex : info.mBeginIndex;
        if (info.mbCreateMove)
        {
            HomeUIBase CreateMsgBase = HomeUIBase.GetHomeUIBase(HomeUIType.CreateBuildUI);
            Vector3 pos = GameTool.GetUI2DPosByWorld3DPos(obj.transform.localPosition);
            CreateMsgBase.gameObject.transform.localPosition = new Vector3(pos.x, pos.y - 40, CreateMsgBase.gameObject.transform.localPosition.z);
            CreateMsgBase.SetActive(true);
        }
        // An invalid footprint keeps the queued move but unmarks it, so OKMove will not send it.
        if (bCreate == false)
        {
            HaloBuildHelper.OnBuildMoveing_Halo(info.mGUID, BuildPos);
            foreach (MoveQueue unit in mMoveQueue)
            {
                if (unit.mGUID == info.mGUID)
                {
                    unit.mbMove = false;
                    break;
                }
            }
        }
        else
        {
            // A valid drop moves the building onto BuildPos in the grid right away.
            if (BuildPos != -1)
            {
                info.mBeginIndex = -1;
                info.mIndex = BuildPos;
                ClearLane(info.mGUID);
                LaneAddBuild(info.mIndex, info.mTabID, info.mGUID);
                foreach (MoveQueue unit in mMoveQueue)
                {
                    if (unit.mGUID == info.mGUID)
                    {
                        // Dropped back where it started: the entry is removed, and the break below
                        // stops the loop before it goes on over the changed list.
                        if (BuildPos == unit.mfPos)
                        {
                            mMoveQueue.Remove(unit);
                        }
                        else
                        {
                            unit.mbMove = true;
                        }
                        break;
                    }
                }
                // An existing building is sent at once; a new one goes with its create message.
                if (false == info.mbCreateMove)
                {
                    // 由于移动需要发送消息，建造已经发送，这里不发送
                    MoveRet(HomeButtonType.Move_OK);
                }
            }
        }
        
        // No footprint is pending after a drop, and the arrow stops following the touch.
        BuildPos = -1;
        if (HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI))
        {
            HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI).gameObject.GetComponent<BuildArrowUI>().mUpdatePos = false;
        }
        return bCreateing;
    }
    public void SetBuildObjInfoClick(bool bClick)
    {
        // Entries whose object has been destroyed compare equal to null and are skipped.
        foreach (var unit in mBuildMap)
        {
            if (null == unit.Value)
            {
                continue;
            }
            BuildModelList model = unit.Value.GetComponent<BuildModelList>();
            model.GetBuildObjInfo().mbClick = bClick;
        }
    }
    public bool GetBuildObjInfoClick()
    {
        foreach (var unit in mBuildMap)
        {
            if (null == unit.Value)
            {
                continue;
            }
            BuildModelList model = unit.Value.GetComponent<BuildModelList>();
            if (model.GetBuildObjInfo().mbClick == true)
            {
                return true;
            }
        }
        return false;
    }

    public static void ResetStaticData()
    {
        // Pending placements and moves are cancelled first, while the state they need is still
        // there; every flag and shared list is then reset and all building, state and tile objects
        // destroyed.
        if (mHomeScirpt)
        {
            mHomeScirpt.ResetAllMove(ResetAllMoveType.RESET);
        }
        // Setting false fires no load-finish event.
        LoadFinish          = false;
        mRetMsgType         = default(HomeRetType);
        mCilik              = false;
        mClickBtnClick      = HomeButtonType.Home_Idle;
        bSendMsg            = true;
        mBuildTabID         = -1;
        mBuildPos           = -1;
        mBuildGUID          = 0;
        mDT.Clear();
        bCreate             = false;
        bShowBuildUIlist    = true;
        mModel              = null;
        IsMove              = false;
        bOpenBuildStoreUI   = false;
        CreateMove          = false;
        mMoveQueue.Clear();
        mBuildingArchive.Clear();
        mbLoad              = false;

        foreach (var kvp in StateBuildMap)
        {
            Destroy(kvp.Value);
        }
        StateBuildMap.Clear();
        foreach (KeyValuePair<ulong, GameObject> kvp in mBuildMap)
        {
            Destroy(kvp.Value);
        }
        mBuildMap.Clear();
        foreach (var background in mBackground)
        {
            Destroy(background);
        }
        mBackground.Clear();
        Destroy(mHoloEffObj);
        mHoloEffObj = null;

        HomeData.ReBuildClientState();
        TreChestManage.Clear();
        FlyModelData.Clear();
        foreach(var dt in mDT)
        {
            dt.Clear();
        }
        BuildObjInfo.bMove = false;
        BuildObjInfo.mAllClick = false;
        HomeMainUI.ResetStaticDataEx();
    }

    // 更新建筑物动画
    public void UpDateBuileEffect(ulong GUID, BuildEff effType)
    {
        // buildObj stays null when the building has no object; WORK_FINISH refreshes the working
        // effect and then adds the finish effect.
        BuildingArchive build               = HomeData.GetBuild(GUID, -1);
        GameObject buildObj = null;
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            buildObj                        = BuildMap[build.m_uBuildGUID];
        }
        if(effType == BuildEff.WORKING)
        {
            UpDateBuildWorkingEffect(build, buildObj);
        }
        else if(effType == BuildEff.FINISH)
        {
            StartCoroutine(LoadBuildFinishEffPre(buildObj, build));
        }
        else if (effType == BuildEff.HARVEST)
        {

        }
        else if (effType == BuildEff.WORK_FINISH)
        {
             UpDateBuildWorkingEffect(build, buildObj);
             CheckBuildFinishEffect(build, buildObj);
        }
        else if (effType == BuildEff.DESTROY)
        {
            StartCoroutine(LoadBuildDestroyEffPre(buildObj, build));
        }
    }
    public void UpDateBuildAnim(GameObject gameObj, ulong GUID, uint uParm)
    {
        // Hands the object, GUID and value to the harvest panel's HarvestBaseUI.
        GameObject go = HomeUIBase.GetHomeUIBase(HomeUIType.HarvestUI).gameObject;
        go.GetComponent<HarvestBaseUI>().Create(gameObj, GUID, uParm);
    }
    private void UpDateBuildWorkingEffect(BuildingArchive build, GameObject buildObj)
    {
        // The building's model object must carry BuildObjEffect.
        BuildModelList info = buildObj.GetComponent<BuildModelList>();
        BuildObjEffect script = info.GetGameObject().GetComponent<BuildObjEffect>();
        script.UpdateEffect(build.m_uBuildGUID);
    }
    private void UpDateBuildFinishEffect(BuildingArchive build, GameObject buildObj, GameObject effObj)
    {
        // Attached at the building's origin with unit scale.
        effObj.transform.parent = buildObj.transform;
        effObj.transform.localPosition  = Vector3.zero;
        effObj.transform.localScale     = new Vector3(1,1,1);
        effObj.SetActive(true);
        effObj.AddComponent<BuildObjEffect>();
        BuildObjEffect script = effObj.GetComponent<BuildObjEffect>();
        script.mbUpdate                 = true;
        // Adds the current server time to whatever the new component's muEndDurTime already holds.
        script.muEndDurTime             += Player.GetCurServerTime();
    }
    private void CheckBuildFinishEffect(BuildingArchive build, GameObject buildObj)
    {
        // Types 4, 5 and 38 clone an inspector template at once; any other type loads its effect
        // asynchronously.
        BulidField tab = Table<BulidField>.GetField((int)build.m_uBuildType); 
        GameObject mEffectObject = null;
        if (tab.mType == 4)
        {
            mEffectObject = Instantiate(mBuildEffResObj) as GameObject;
        }
        else if (tab.mType == 5)
        {
			mEffectObject = Instantiate(mBuildEffOreObj) as GameObject;
        }
        else if (tab.mType == 38)
        {
            mEffectObject = Instantiate(mBuildEffSeniorOreObj) as GameObject;
        }
        
        if (mEffectObject != null)
        {
            UpDateBuildFinishEffect(build, buildObj, mEffectObject);
        }
        else
        {
            StartCoroutine(LoadBuildFinishEffPre(buildObj, build));
        }
    }
    private void UpDateBuildHarvestEffect(GameObject gameObj, GameObject effObj, BuildingArchive build, uint uPram)
    {

    }
    public void SetBuildLevelModel(BuildingArchive build)
    {
        // Buildings in state 2 or 100 keep their current model.
        if (build.m_nBuildState == 2 ||
            build.m_nBuildState == 100)
        {
            return;
        }
        StartCoroutine(LoadLevelUpBuildPre(build));
    }
    public void SetAllBuildingModel(bool bShow)
    {
        // Every listed building must already be in BuildMap. States 2 and 100 use mBuildingModel,
        // states 1 and 101 mLevelingModel; when one is missing on show it is loaded through
        // SetBuildBuildingModel.
        foreach(BuildingArchive build in HomeDataSource.BuildDataList)
        {
            GameObject buildObj = null;
            if (BuildMap.ContainsKey(build.m_uBuildGUID))
            {
                buildObj = BuildMap[build.m_uBuildGUID];
            }
            BuildModelList info = buildObj.GetComponent<BuildModelList>();
            if (build.m_nBuildState == 2 ||
                build.m_nBuildState == 100)
            {
                if (bShow)
                {
                    if (info.mBuildingModel == null)
                    {
                        SetBuildBuildingModel(build, bShow);
                    }
                    else
                    {
                        // Re-attached under the model object before it is shown again.
                        info.mBuildingModel.transform.parent = info.GetGameObject().transform;
                        info.mBuildingModel.SetActive(bShow);
                    }
                }
                else
                {
                    if (info.mBuildingModel)
                    {
                        info.mBuildingModel.SetActive(bShow);
                    }
                }
            }
            else if (build.m_nBuildState == 1 ||
                     build.m_nBuildState == 101)
            {
                if (bShow)
                {
                    if (info.mLevelingModel == null)
                    {
                        SetBuildBuildingModel(build, bShow);
                    }
                    else
                    {
                        info.mLevelingModel.transform.parent = info.GetGameObject().transform;
                        info.mLevelingModel.SetActive(bShow);
                    }
                }
                else
                {
                    if (info.mLevelingModel)
                    {
                        info.mLevelingModel.SetActive(bShow);
                    }
                }
            }           
        }
    }
    public void SetBuildBuildingModel(BuildingArchive build, bool bShow)
    {
        GameObject buildObj                     = null;
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            buildObj                            = BuildMap[build.m_uBuildGUID];
        }
        // Showing sets mbInit and lets the component Load its parts; hiding removes the building
        // overlay.
        BuildModelList info                     = buildObj.GetComponent<BuildModelList>();
        if (bShow)
        {
            info.mbInit                         = true;
            info.Load();
        }
        else
        {
            info.DelBuildingObj();
        }
    }
    public static GameObject GetBuildObj(ulong GUID)
    {
        // Null when the GUID has no archive or the archive has no loaded object.
        BuildingArchive build = HomeData.GetBuild(GUID, -1);
        if (null == build)
        {
            return null;
        }
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            return BuildMap[build.m_uBuildGUID];
        }
        return null;
    }
    public static GameObject GetBuildObj(BuildingArchive build)
    {
        if (null == build)
        {
            return null;
        }
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            return BuildMap[build.m_uBuildGUID];
        }
        return null;
    }
    public static bool DestroyBuild(ulong GUID)
    {
        // True only when an object was found and destroyed; the archive and the grid cells are
        // left as they are.
        BuildingArchive build = HomeData.GetBuild(GUID, -1);
        if (build == null)
        {
            return false;
        }
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            Destroy(BuildMap[build.m_uBuildGUID]);
            BuildMap.Remove(build.m_uBuildGUID);
            return true;
        }
        return false;
    }
    public static bool DestroyBuild(BuildingArchive build)
    {
        if (build == null)
        {
            return false;
        }
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            Destroy(BuildMap[build.m_uBuildGUID]);
            BuildMap.Remove(build.m_uBuildGUID);
            return true;
        }
        return false;
    }
    private void LoadAllBuildFinish()
    {
        // The callback fires once and is cleared, then LoadFinish announces the end of loading and
        // the chest manager on this object starts.
        loadCallBack(HomeGameState.PreType.HomeMap);
        loadCallBack = null;
        LoadFinish = true;
        TreChestManage treChestManage = this.gameObject.GetComponent<TreChestManage>();
        treChestManage.Init();

        // 创建显示名称
        if (BuildFinishUI_List.mBuildFinishUI != null)
        {
            foreach (BuildingArchive data in HomeDataSource.BuildDataList)
            {
                BuildFinishUI_List.mBuildFinishUI.CreateBuildNameTips(data);
            }
        }
    }
    #region 资源加载


    private void OnCreateBuildFinsh(EventArgEx arg)
    {
        // The load has ended; when the model survived placement the create panel appears under it,
        // the grid shows and the name list hides.
        mbLoad = false;
        mLoadTabID = -1;
        if (Model != null)
        {
            // 重新计算创建UI位置
            HomeUIBase CreateMsgBase = HomeUIBase.GetHomeUIBase(HomeUIType.CreateBuildUI);
            Vector3 pos = GameTool.GetUI2DPosByWorld3DPos(Model.transform.localPosition);
            CreateMsgBase.gameObject.transform.localPosition = new Vector3(pos.x, pos.y - 40, CreateMsgBase.gameObject.transform.localPosition.z);
            CreateMsgBase.SetActive(true);
     
            mMapGrid.SetActive(true);
            BuildFinishUI_List.ShowOrHideUI(false);
        }
    }
    private IEnumerator LoadBuildPre()
    {
        // Two loads through one loader: the container prefab from BundlesPath, then the level's
        // model by name from mstrBuildPath, indexed by level - 1 since levels start at 1.
        BulidField tab      = Table<BulidField>.GetField(mLoadTabID);
            
        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(tab.BundlesPath));

        if (assetLoader.obj != null)
        {
            GameObject obj = Instantiate(assetLoader.obj) as GameObject;
            BuildModelList  model   = obj.GetComponent<BuildModelList>();
            string strBuildPath     = model.mstrBuildPath[tab.mLevel-1];
            yield return StartCoroutine(assetLoader.LoadByName(tab.BundlesPath, strBuildPath));
            if (assetLoader.obj != null)
            {
                GameObject buildObj = Instantiate(assetLoader.obj) as GameObject;
                model.SetBuildObj(buildObj);
                LoadBuildFinish(obj);
            }
        }
    }
    private void LoadBuildFinish(GameObject gameObj)
    {
        // A reset during the load clears mbLoad or mLoadTabID, so the late object is destroyed
        // instead of placed.
        if (!mbLoad || mLoadTabID == -1)
        {
            if(gameObj)
            {
                Destroy(gameObj);
            }
            return;
        }

        BuildObjInfo info                   = gameObj.GetComponent<BuildModelList>().GetBuildObjInfo();
        info.Clear();
        info.mTabID                         = mLoadTabID;
        Transform trans                     = gameObj.transform;
        trans.parent                        = mLaneManager;
        int scalex = mAreaW / 10;
        int scaley = mAreaH / 10;
        int scalez = mAreaH / 10;
        trans.localScale = new Vector3(scalex, scaley, scalez);
        // Hidden until a place is found; bSendMsg is reopened for the coming create message.
        gameObj.SetActive(false);
        gameObj.GetComponent<BuildModelList>().SetBuildObjInfo(info);
        Model                               = gameObj;
        bSendMsg                            = true;
        // GUID 0 asks for free cells only; with none left the object goes, the error panel shows
        // and the load flags clear.
        if (CreateBuildByCameraPos(-1, info.mTabID, 0) == false)
        {
            Destroy(Model);
            Model = null;
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).SetActive(true);
            UIMgr.GetInstence().HideUI(PathConfig.HomeShopUI);
            HomeCamera.Type                 = HomeCameraType.HomeCamera_Normal;
            mbLoad                          = false;
            mLoadTabID                      = -1;
        }
    }
    private void SetLoadFinishBuildInfo(GameObject gameObj, BuildingArchive build)
    {
        Transform trans = gameObj.transform;
        trans.parent    = mLaneManager;
        int scalex = mAreaW / 10;
        int scaley = mAreaH / 10;
        int scalez = mAreaH / 10;
        trans.localScale = new Vector3(scalex, scaley, scalez);
        // Marks the cells from the archive's position and centres the model on the first covered
        // cell, shifted by its footprint size.
        int nindex      = LaneAddBuild(build.m_nBuildPos, (int)build.m_uBuildType, build.m_uBuildGUID);
        int x = mDT[nindex].mX + mAreaW / 2;
        int y = 1;
        int z = mDT[nindex].mZ - mAreaH / 2;
        SetModelPos(gameObj, new Vector3((float)x, (float)y, (float)z), HomeTabLogic.GetBuildTab((int)build.m_uBuildType));
        gameObj.SetActive(true);
    }
    private IEnumerator LoadLevelUpBuildPre(BuildingArchive build)
    {
        GameObject buildObj     = GetBuildObj(build.m_uBuildGUID);
        BuildModelList modleList= buildObj.GetComponent<BuildModelList>();
        BulidField tab          = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
        // The level's model name comes from the object already in BuildMap, indexed by level - 1.
        string strBuildPath     = modleList.mstrBuildPath[tab.mLevel - 1];

        AssetLoader assetLoader   = new AssetLoader();
        yield return StartCoroutine(assetLoader.LoadByName(tab.BundlesPath, strBuildPath));
        if (assetLoader.obj != null)
        {
            GameObject gameObj                  = Instantiate(assetLoader.obj) as GameObject;
            gameObj.SetActive(true);
            // The info gets the archive's position, GUID and table id before the old model is
            // dropped and the component cleared, and is then set back.
            BuildObjInfo Delinfo                = modleList.GetBuildObjInfo();
            Delinfo.mIndex                      = build.m_nBuildPos;
            Delinfo.mGUID                       = build.m_uBuildGUID;
            Delinfo.mTabID                      = (int)build.m_uBuildType;
            modleList.DelBuildObj();
            modleList.Clear();
            modleList.SetBuildObj(gameObj);
            modleList.SetBuildObjInfo(Delinfo);
        }
    }
    /// <summary>
    /// Buildings load one after another and share one loader. Entries with GUID 0 or world id 0, or
    /// already in BuildMap, are skipped. A construction or levelling overlay is attached under the
    /// model when the state calls for one.
    /// </summary>
    private IEnumerator LoadChangdeBuildPre(bool bInit)
    {
        AssetLoader assetLoader = new AssetLoader();
        foreach (BuildingArchive build in HomeDataSource.BuildDataList)
        {
            // Entries with GUID 0, world id 0 or an object already loaded are skipped, which is
            // how one building can be reloaded alone after DestroyBuild.
            if (build.m_uBuildGUID == 0 || build.m_uWorldId == 0 || BuildMap.ContainsKey(build.m_uBuildGUID))
            {
                continue;
            }
            BulidField tab  = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
            if (tab == null)
            {
                continue;
            }
            // 地图需要加载的模型-->地图
            yield return StartCoroutine(assetLoader.Load(tab.BundlesPath));
            if (assetLoader.obj != null)
            {
                GameObject obj                  = Instantiate(assetLoader.obj) as GameObject;
                BuildModelList  model           = obj.GetComponent<BuildModelList>();
                // Levels start at 1, so level 3 loads mstrBuildPath[2].
                string strBuildPath             = model.mstrBuildPath[tab.mLevel - 1];
                yield return StartCoroutine(assetLoader.LoadByName(tab.BundlesPath, strBuildPath));
                if (assetLoader.obj != null)
                {
                    GameObject buildObj         = Instantiate(assetLoader.obj) as GameObject;                    
                    model.SetBuildObj(buildObj);
                    LoadInitBuild(obj, build, bInit);
                    string strBuildingPath      = string.Empty;
                    // States 2 and 100 attach the construction overlay, states 1 and 101 the
                    // levelling overlay; other states get none.
                    if (build.m_nBuildState == 2 ||
                        build.m_nBuildState == 100)
                    {
                        strBuildingPath         = tab.BuildingBundlesPath;
                    }
                    else if (build.m_nBuildState == 1 ||
                             build.m_nBuildState == 101)
                    {
                        strBuildingPath         = tab.LevelingBundlesPath;
                    }
                    if (!string.IsNullOrEmpty(strBuildingPath))
                    {
                        yield return StartCoroutine(assetLoader.Load(strBuildingPath));
                        if (model == null)
                        {
                            Debug.LogError("ERROR: LoadChangdeBuildPre 1 build.m_uBuildType = " + build.m_uBuildType);
                        }
                        else if (model.GetGameObject() == null)
                        {
                            Debug.LogError("ERROR: LoadChangdeBuildPre 2 build.m_uBuildType = " + build.m_uBuildType);
                        }
                        else if (assetLoader.obj != null)
                        {
                            GameObject objBuilding  = Instantiate(assetLoader.obj) as GameObject;
                            objBuilding.transform.parent        = model.GetGameObject().transform;
                            objBuilding.transform.localPosition = Vector3.zero;
                            objBuilding.transform.localScale    = Vector3.one;
                            objBuilding.SetActive(true);
                            if (build.m_nBuildState == 2)
                            {
                                model.mBuildingModel = objBuilding;
                            }
                            else if (build.m_nBuildState == 1)
                            {
                                model.mLevelingModel = objBuilding;
                            }
                        }
                    }
                }
            }
        }
        // When some entries were skipped, LoadInitBuild never sees the map reach the list size, so
        // the finish is signalled here; when it did, this check is false and the finish is not
        // repeated.
        if (bInit && BuildMap.Count != HomeDataSource.BuildDataList.Count)
        {
            LoadAllBuildFinish();
        }
    }

    private void LoadInitBuild(GameObject gameObj, BuildingArchive build, bool bInit)
    {
        // A building loaded meanwhile keeps its first object; this copy is dropped.
        if (BuildMap.ContainsKey(build.m_uBuildGUID))
        {
            Destroy(gameObj);
            return;
        }
        gameObj.SetActive(true);
        BuildModelList info = gameObj.GetComponent<BuildModelList>();
        if (!info)
        {
            gameObj.AddComponent<BuildModelList>();
            info = gameObj.GetComponent<BuildModelList>();
        }
        info.Clear();
        info.mbInit = bInit;
        BuildObjInfo buildInfo = info.GetBuildObjInfo();
        buildInfo.mIndex = build.m_nBuildPos;
        buildInfo.mGUID = build.m_uBuildGUID;
        buildInfo.mTabID = (int)build.m_uBuildType;
        info.SetBuildObjInfo(buildInfo);
        SetLoadFinishBuildInfo(gameObj, build);
        BuildMap.Add(build.m_uBuildGUID, gameObj);
        // The last building of a full load signals that loading has finished.
        if (bInit && BuildMap.Count == HomeDataSource.BuildDataList.Count)
        {
            LoadAllBuildFinish();
        }
    }
    private IEnumerator LoadHomeLand(int nIndex, BulidField tab, List<int> mIntList, ulong GUID, bool bInit)
    {
        yield return null;
        WWW wwwPrefab = null;

        string strPath = AssetBundleVersion.mAssetBundlesPath + mStrLandResPath + ".assetbundle";
        if (System.IO.File.Exists(strPath))
        {
            wwwPrefab = new WWW("file:///" + strPath);
        }
        else
        {
            GameObject gameObj = Prefabs.Instantiate(mStrLandResPath);
            LoadFinishHomeLand(gameObj, nIndex, tab, mIntList, GUID, bInit);
            yield break;
        }

        yield return wwwPrefab;
        if (string.IsNullOrEmpty(wwwPrefab.error))
        {
            GameObject gameObj = Instantiate(wwwPrefab.assetBundle.mainAsset) as GameObject;
            LoadFinishHomeLand(gameObj, nIndex, tab, mIntList, GUID, bInit);
            wwwPrefab.assetBundle.Unload(false);
        }
    }
    private IEnumerator LoadLineRing()
    {
        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(PathConfig.HaloLightPrefab));
        GameObject obj = Instantiate(assetLoader.obj) as GameObject;
        Vector3 localPos = new Vector3();
        // The prefab's local position is saved and set again after re-parenting, because changing
        // the parent keeps the world position instead.
        localPos = obj.transform.localPosition;
        if (null != Home.mHomeObj)
        {
            obj.transform.parent = gameObject.transform;
        }
        obj.transform.localPosition = localPos;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.SetActive(false);
        obj.AddComponent<HaloEffectCtrl>();
        mHoloEffObj = obj;
    }
    private void LoadFinishHomeLand(GameObject gameObj, int nIndex, BulidField tab, 
        List<int> mIntList, ulong GUID, bool bInit)
    {
        gameObj.SetActive(false);
        gameObj.renderer.material.color = Color.green;
        Transform trans = gameObj.transform;
        int scalex = mAreaW / 10;
        int scaley = mAreaH / 10;
        int scalez = mAreaH / 10;
        trans.localScale = new Vector3(scalex, scaley, scalez);
        mBackground.Add(gameObj);

        if (nIndex + 1 == mIntList.Count)
        {
            if (bInit) 
            {
                LoadFinishHomeLandInit(tab, mIntList, GUID);
            }
            else
            {
                LoadFinishHomeLandSet(tab, mIntList, GUID);
            }
        }
    }
    private void LoadFinishHomeLandInit(BulidField tab, List<int> mIntList, ulong GUID)
    {
        // Shows a tile at each footprint cell's centre and marks the spot placeable; the first
        // cell becomes BuildPos and the model's index.
        for (int i = 0; i < mIntList.Count; i++)
        {
            mBackground[i].SetActive(true);
            mBackground[i].renderer.material.color = Color.green;
            float x = mDT[mIntList[i]].mX + mAreaW / 2;
            float y = 1;
            float z = mDT[mIntList[i]].mZ - mAreaH / 2;
            mBackground[i].transform.localPosition = new Vector3(x, y, z);
        }
        bCreate                                    = true;
        BuildPos                                   = (short)mIntList[0];
        BuildModelList info                        = Model.GetComponent<BuildModelList>();
        BuildObjInfo  Buildinfo                    = info.GetBuildObjInfo();
        Buildinfo.mBeginIndex                      = (short)mIntList[0];
        Buildinfo.mIndex                           = (short)mIntList[0];
        info.SetBuildObjInfo(Buildinfo);
        // The GUID passed in is replaced by the new temporary one, which the halo selection then
        // uses.
        GUID = CreateNewBuildData();
        SetModelPos(Model, mBackground[0].transform.localPosition, tab);
        Model.SetActive(true);
        info.Load();

        // 监听
       HaloBuildHelper.OnBuildSelect(GUID);
    }
    private void LoadFinishHomeLandSet(BulidField tab, List<int> mIntList, ulong uBuildGUID)
    {
        bCreate = true;
        int nBackIndex = 0;
        // Walking mDT in index order hands tile 0 to the lowest cell, which SetModelPos then uses
        // as the model's corner.
        for (int i = 0; i < mDT.Count; i++)
        {
            for (int j = 0; j < mIntList.Count; j++)
            {
                if (mDT[i].mIndex == mIntList[j])
                {
                    if (nBackIndex >= mBackground.Count)
                    {
                        Debug.LogError("LoadFinishHomeLandSet nBackIndex ERROR nBackIndex = " + nBackIndex + " Count = " + mBackground.Count);
                    }
                    mBackground[nBackIndex].SetActive(true);
                    mBackground[nBackIndex].renderer.material.color = Color.green;
                    float x = mDT[i].mX + mAreaW / 2;
                    float y = 1;
                    float z = mDT[i].mZ - mAreaH / 2;
                    mBackground[nBackIndex].transform.localPosition = new Vector3(x, y, z);
                    if (mDT[i].mBuildGUID > 0 && mDT[i].mBuildID >= 0)
                    {
                        // With GUID 0 any occupant blocks the cell; otherwise only a different
                        // building does, so a building may move onto its own cells.
                        if (uBuildGUID == 0 || (uBuildGUID > 0 && mDT[i].mBuildGUID != uBuildGUID))
                        {
                            mBackground[nBackIndex].renderer.material.color = Color.red;
                            bCreate = false;
                        }
                    }
                    else
                    {
                        mBackground[nBackIndex].renderer.material.color = Color.green;
                    }
                    nBackIndex++;
                }
            }
        }
        if (tab == null)
        {
            Debug.LogError("LoadFinishHomeLandSet tab ERROR nBackIndex");
        }
        if (null == Model)
        {
            Debug.LogError("LoadFinishHomeLandSet Model ERROR nBackIndex");
        }
        if (null == Model.GetComponent<BuildModelList>())
        {
            Debug.LogError("LoadFinishHomeLandSet BuildModelList ERROR nBackIndex");
        }
        if (null == Model.GetComponent<BuildModelList>().GetBuildObjInfo())
        {
            Debug.LogError("LoadFinishHomeLandSet GetBuildObjInfo ERROR nBackIndex"); 
        }
        // 虽然点到了地图，但是可能会出界备用阴影格子不足，需要进行如下判断
        if (nBackIndex != tab.mRowX * tab.mRowY)
        {
            bCreate = false;
            for (int i = 0; i < nBackIndex; i++)
            {
                mBackground[i].renderer.material.color = Color.red;
            }
        }
        BuildPos = (short)mIntList[0];

        BuildObjInfo info = Model.GetComponent<BuildModelList>().GetBuildObjInfo();
        // mBeginIndex keeps the first cell of a drag.
        if (info.mBeginIndex == -1)
        {
            info.mBeginIndex = info.mIndex;
        }
        Vector3 OldPos = Model.transform.position;
        SetModelPos(Model, mBackground[0].transform.localPosition, tab);
        // The move sound plays only when the model actually moved and no sound is already playing.
        if (OldPos != Model.transform.position && !Model.audio.isPlaying)
        {
            Model.audio.clip = PlayNormalSound.sbuilding_Move;
            Model.audio.Play();
        }
        // 监听通知修改
        HaloBuildHelper.OnBuildMoveing_Halo(info.mGUID, BuildPos);

        if (BuildArrowUI.mbIsShow)
        {
            GameObject go = HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI).gameObject;
            go.GetComponent<BuildArrowUI>().Show(info.mGUID, info.mIndex);
        }
    }
    // 刷新publish_end资源
    private IEnumerator LoadBuildFinishEffPre(GameObject buildObj, BuildingArchive build)
    {
        // The effect path comes from the building's finish icon row.
        BuildFinishIconField finishTab = HomeTabLogic.GetFinishIconTab(build);

        AssetLoader assetLoader   = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(finishTab.GetBunFinishPath));
        if (assetLoader.obj != null)
        {
            GameObject obj              = Instantiate(assetLoader.obj) as GameObject;
            UpDateBuildFinishEffect(build, buildObj, obj);
        }
    }
    // 刷新拆除建筑物效果
    private IEnumerator LoadBuildDestroyEffPre(GameObject buildObj, BuildingArchive build)
    {
        // The position is read before the load, so the effect can still be placed if the building
        // object is destroyed meanwhile; the effect sits 5 units above it and is destroyed after 2
        // seconds.
        Vector3 pos                 = buildObj.transform.position;
        BuildFinishIconField finishTab = HomeTabLogic.GetFinishIconTab(build);

        AssetLoader assetLoader   = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(finishTab.GetBunDestroyPath));
        if (assetLoader.obj != null)
        {
            GameObject obj          = Instantiate(assetLoader.obj) as GameObject;
            Destroy(obj, 2.0f);
            obj.transform.position = new Vector3(pos.x, pos.y + 5, pos.z);
        }
    }
    private IEnumerator LoadBuildHarvestEffPre(GameObject gameObj, BuildingArchive build, string strBunPath, string strcPath, uint uPram)
    {
        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(strBunPath));
        if (assetLoader.obj != null)
        {
            GameObject obj = Instantiate(assetLoader.obj) as GameObject;
            UpDateBuildHarvestEffect(gameObj, obj, build, uPram);
        }
    }

    #endregion

    #region ResetImage
    public void LoadSprite(GameObject obj, UISprite sprite, string strdir, string imageName)
    {
        StartCoroutine(LoadSpriteEx(obj, sprite, strdir, imageName));
    }
    private IEnumerator LoadSpriteEx(GameObject obj, UISprite sprite, string strdir, string imageName)
    {
        // The request is "dir:name"; after loading the sprite gets the atlas and name, is sized
        // pixel-perfect and shown with obj.
        string[] str = { strdir + ":" + imageName };
        AtlasLoader assetLoader = new AtlasLoader();
        yield return StartCoroutine(assetLoader.Load(str));
        sprite.atlas    = assetLoader.GetSprite(strdir);
        sprite.spriteName = imageName;
        sprite.MakePixelPerfect();
        sprite.gameObject.SetActive(true);
        obj.SetActive(true);
    }
    #endregion
    #region LoadHomeUI
    public void LoadHomeUI(HomeUIType uiType)
    {
        // The UI type's value indexes HomeUIBase.PathList.
        string strPath      = HomeUIBase.PathList[(int)uiType];
        UIMgr.GetInstence().ShowUI(strPath);
    }
    public void LoadHomeUI(HomeUIType uiType, Transform parent)
    {
        StartCoroutine(LoadHomeUIEx(uiType, parent));
    }
    public void LoadHomeUI(HomeUIType uiType, Transform parent, ulong BuildGUID)
    {
        StartCoroutine(LoadHomeUIEx(uiType, parent, BuildGUID));
    }
    private IEnumerator LoadHomeUIEx(HomeUIType uiType, Transform parent)
    {
        // Instantiated under parent at the type's PosList position; a HomeUIBase is registered and
        // shown, and pending callbacks run once it is in place.
        string strPath      = HomeUIBase.PathList[(int)uiType];
        Vector3 pos         = HomeUIBase.PosList[(int)uiType];

        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(strPath));
        if (assetLoader.obj != null)
        {
            GameObject uiObj                = Instantiate(assetLoader.obj) as GameObject;
            uiObj.transform.parent          = parent;
            uiObj.transform.localPosition   = pos;
            uiObj.transform.localScale      = new Vector3(1, 1, 1);
            HomeUIBase uiBase     = uiObj.GetComponent<HomeUIBase>();
            if (uiBase)
            {
                HomeUIBase.Register(uiBase);
                uiBase.SetActive(true);
            }
            else
            {
                uiObj.SetActive(true);
            }
            HomeUIBase.RunCallBack();
        }
    }
    private IEnumerator LoadHomeUIEx(HomeUIType uiType, Transform parent, ulong BuildGUID)
    {
        // Like the two-argument form, but the panel is only registered: it is not shown and no
        // callbacks run.
        string strPath      = HomeUIBase.PathList[(int)uiType];
        Vector3 pos         = HomeUIBase.PosList[(int)uiType];

        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(strPath));
        if (assetLoader.obj != null)
        {
            GameObject objUI                = Instantiate(assetLoader.obj) as GameObject;
            objUI.transform.parent          = parent;
            objUI.transform.localPosition   = pos;
            objUI.transform.localScale      = new Vector3(1, 1, 1);
            HomeUIBase uiBase     = objUI.GetComponent<HomeUIBase>();
            if (uiBase)
            {
                HomeUIBase.Register(uiBase);            
            }
        }
    }

    public void DelHomeUI(HomeUIType uiType)
    {
        // Closing a panel also clears the selected building.
        UIMgr.GetInstence().HideUI(HomeUIBase.PathList[(int)uiType]);
        HomeUIBase.BuildGUID    = 0;
        HomeUIBase.BuildPos     = -1;
    }
    #endregion
    // 建筑物功能
    private void LoadBuildFun()
    {
        // Opens the function panel that matches the table type of the selected building; types 11,
        // 32 and 37 call their own openers, and a type with no panel opens nothing.
        string uiPath                       = string.Empty;
        BuildingArchive build               = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        if (null == build)
        {
            return;
        }
        BulidField tab                      = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
        if (null == tab)
        {
            return;
        }
        if (tab.mType == 0 ||
            tab.mType == 26 ||
            tab.mType == 27 ||
            tab.mType == 28)
        {
            uiPath                          = PathConfig.TroopFactoryUI;
        }
        else if (tab.mType == 1)
        {
            uiPath = PathConfig.ShipFactoryUI;
        }
        else if (tab.mType == 4 ||
                 tab.mType == 5 ||
                 tab.mType == 38)
        {
            uiPath = PathConfig.ResMineUII;
        }
        else if (tab.mType == 6 || tab.mType == 7)
        {
            uiPath = PathConfig.ResStorageUI;
        }
        else if (tab.mType == 2)
        {
            uiPath = PathConfig.TechnologyUI;
        }
        else if (tab.mType == 10)
        {
            uiPath = PathConfig.MagicUppUI;
        }
        else if (tab.mType == 3)
        {
            uiPath                          = PathConfig.StarHingeFunUI;
        }
        else if (tab.mType == 13)
        {
            uiPath = PathConfig.CommanderRecruitUI;
        }
        else if (tab.mType == 11)
        {
            MissionUI.OpenUI(true);
        }
        else if (tab.mType == 12)
        {
            uiPath = PathConfig.ArenaUIDir;
        }
        else if (tab.mType == 14)
        {
            uiPath = PathConfig.BlackMarketUI;
        }
        else if (tab.mType == 32)
        {
            AllianceMsg.UpdateAllianceMse(0);
        }
        else if (tab.mType == 33)
        {
            uiPath = PathConfig.EquipGradeUI;
        }
        else if (tab.mType == 34)
        {
            uiPath = PathConfig.StoragePhyiscalUI;
        }
        else if (tab.mType == 35)
        {
            uiPath = PathConfig.TalentUIPath;
        }
        else if (tab.mType == 36)
        {
            uiPath = PathConfig.GemMainUI;
        }
        else if (tab.mType == 37) 
        {
            PvpWorldCupManager.RqOpenMainUI();
            return;
        }
        
        if (uiPath == string.Empty)
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(uiPath);
    }
    #region 常见枚举
    public enum BuildEff
    {
        /// <summary>
        /// Effect kinds that UpDateBuileEffect dispatches on.
        /// </summary>
        WORKING         = 0,
        FINISH          = 1,
        HARVEST         = 2,
        WORK_FINISH     = 3, // 工作完成
        DESTROY         = 4, // 拆除
    }
    #endregion
}
