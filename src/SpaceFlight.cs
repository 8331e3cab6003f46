/*
 * Runs the sailing scene as a single MonoBehaviour and gives the rest of the game a static entry
 * point to it through the mSF instance. Start places the object under the game scene and creates
 * one SFRes. That SFRes is shared by the SFResLoadImp loader and the SFLogicImp logic. While the
 * component is disabled, Start waits for the camera, UI, main ship and stage to load, then
 * initializes the logic and tells the instance-dungeon managers the map is loaded. Stage and UI
 * readiness are two flags, and whichever arrives second triggers LoadReady. The static position
 * and time helpers work from the Player sail data, and UnLoad tears everything down and clears
 * mSF.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//飞行准备：在原导航重构的基础上，重构出航行的状态，可进行航行初始化，过程中可以穿插入其他初始化步骤
public class SpaceFlight : MonoBehaviour
{
    public delegate void LoadResCallBak(string name, GameObject obj);

    public delegate void RegDeployCallBak(int id, GameObject obj);

    /// <summary>
    /// Set in Awake and cleared in UnLoad. Static members that use it without a null check (Sail,
    /// SailConfirm, ClickObject, ChangeMap, SpaceRoot, Transmitting, DeployDic) need a live
    /// instance.
    /// </summary>
    private static SpaceFlight mSF;

    /// <summary>
    /// -1 means nothing is pending. SailingEndOpenFBUI sets these three and ClearSailingEndOpenFBUI
    /// resets them.
    /// </summary>
    public static int mnNavigationID = -1;
    public static int mnFBNum = -1;
    public static int mnMapID = -1;

    /// <summary>
    /// Cached flag, written by IsSailing, CalculateSailTime and the Sailing setter.
    /// </summary>
    private static bool mSailing;
    private static uint mClickID;

    /// <summary>
    /// The same object is handed to the loader and the logic, so both see the camera, UI, ship and
    /// stage that LoadStart instantiates.
    /// </summary>
    private SFRes mRes = new SFRes();
    private SFLogicImp mLogic;
    private SFResLoadImp mResLoader;

    private bool mPauseState;

    private bool mUIReady;
    private bool mStageReady;
    /// <summary>
    /// Static, so it outlives any instance. UnLoad resets it, while the two per-instance flags
    /// above start false on each new instance.
    /// </summary>
    private static bool bLoadReady;

    void Awake()
    {
        // Assigned before Start, so static calls can reach the instance early, but mLogic stays
        // null until Start creates it; that is why many statics also check mSF.mLogic.
        mSF = this;
    }

    IEnumerator Start()
    {
        //由程序先设置飞行状态的挂接，飞行状态是独立的游戏场景状态，仅依赖关卡状态数据，这里的挂接只是为了方便飞行状态内的调试
        //需要在导航和飞行切换时由程序按需挂接/脱离飞行状态

        EventMgr.RegisterEvent(EventEnum.OnApplicationPause, this.ApplicationPauseEvent);

        // Reparenting and then resetting the local transform makes the flight root sit exactly at
        // the scene origin.
        transform.parent = Game.SceneTransform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        transform.localScale = Vector3.one;        

        // Must be set before the loader and logic are built, since they receive mRes and may read
        // SpaceRoot.
        mRes.SpaceRoot = this.transform;

        //initialize loader and load basic resource
        mResLoader = new SFResLoadImp(mRes, this);

        //initialize logic engin
        mLogic = new SFLogicImp(mRes, this, mResLoader);

        // mLogic already exists at this point, so without disabling, Update would call
        // mLogic.Update before Init has run.
        enabled = false;                //避免在加载期间影响

        yield return  StartCoroutine(mResLoader.LoadStart());        

        enabled = true; 

        // Init runs only after LoadStart has filled mRes with the instantiated objects.
        mLogic.Init();

        //导航的材质跟着航行场景，从管理材质的接口获得刷新，不依赖关卡，这里用来统一刷新
        NavigateGameState.SpaceBaseResReady();

        // Waits one frame after init before notifying the dungeon managers.
        yield return null;

        FubenMgr.OnLoadMapOk();
        EndlessMarchMgr.Instance().RqBigStepInfo();
        PvpFubenMgr.Instance().OnLoadMapOk();
        AllianceFubenMgr.Instance().OnLoadMapOk();

        ShipOperate.mIsCalcEffect = true;
    }

    //刷新飞行逻辑
    void Update()
    {
        // Null until Start has created the logic.
        if (mLogic != null)
        {
            mLogic.Update();
        }
    }

    void OnDestroy()
    {
        // Removes the handler registered in Start, so the event no longer calls into a destroyed
        // component.
        EventMgr.UnRegisterEvent(EventEnum.OnApplicationPause, this.ApplicationPauseEvent);
    }

    public bool PauseState
    {
        get { return mPauseState; }
    }

    private void ApplicationPauseEvent(EventArgEx arg)
    {
        // Argument 0 is true when the application is pausing and false when it resumes.
        mPauseState = arg.Get<bool>(0);

        if (mPauseState)
        {
        }
        else
        {
            // On resume, the main ship position is recomputed, going through the static instance
            // with each link null-checked.
            if (mSF != null && mSF.mLogic != null && mSF.mLogic.MSController != null)       //处理返回时的逻辑
                mSF.mLogic.MSController.ReCaculateMainShipPos();
        }
    }

    //外部接口
    #region 外部接口

    public static void SpacePlayerReady()
    {
        // Does nothing until LoadReady has set bLoadReady. When SpacePVPMgr data is already ready
        // at that time, LoadReady runs the same event, wait-close and curtain steps itself, so
        // either order of the two is covered.
        if (bLoadReady)
        {
            EventMgr.FireEvent(EventEnum.OnSpacePvp_CreateAllPlayer);

            WaitUpdate.CloseWaitUpdate();

            if (Curtain.IsShow)
            {
                Curtain.HideCurtain();
            }

            GuidanceManager.ChangeStateGuidance(GameState.Current.GetName());
        }
    }

    public static void LoadReady()
    {
        // Set before the data check, so a later SpacePlayerReady call is allowed through.
        bLoadReady = true;

        if (SpacePVPMgr.Instance.DataReady)
        {
            EventMgr.FireEvent(EventEnum.OnSpacePvp_CreateAllPlayer);

            WaitUpdate.CloseWaitUpdate();

            if (Curtain.IsShow)
            {
                // Unlike the plain hide in SpacePlayerReady, this hide passes CurtainHideDone so
                // the login hang ends once the curtain is gone.
                Curtain.HideCurtain(CurtainHideDone);
            }
        }

		// Fires whether or not the PVP data was ready.
		EventMgr.FireEvent(EventEnum.OnStageReady);

        if (mSF != null && mSF.mLogic != null)
        {
            mSF.mLogic.DoLeadGo();
        }
    }

    static void CurtainHideDone()
    {
        HangManager.Ins.LoginHangEnd();
    }

    public static void StageLoadReady()
    {
        // With no instance the signal is dropped rather than stored.
        if (mSF == null)
        {
            return;
        }

        // Two-flag handshake: if UIReady came first it only set mUIReady, and this call sees it
        // and runs LoadReady. A repeat call after both flags are set runs LoadReady again.
        mSF.mStageReady = true;

        if (mSF.mUIReady)
        {
            LoadReady();
        }
    }

    public static void UIReady()
    {
        if (mSF == null)
        {
            return;
        }

        // Mirror of StageLoadReady. If the stage came first, this call completes the pair.
        mSF.mUIReady = true;

        if (mSF.mStageReady)
        {
            LoadReady();
        }
    }

    //该方法由语言逻辑意义上的导航发送调用到航行状态，内部为物理逻辑意义上的导航
    public static void Sail(int tarID)
    {
        // Needs both mSF and its logic. The int target id is reinterpreted as uint.
        mSF.mLogic.SailStart((uint)tarID);
    }

    public static void Sail(Vector3 tarPos)
    {
    }

    /// <summary>
    /// Records the dungeon id and map id when the map has a dungeon type with a config row. In the
    /// Navigate state, outside every kind of instance, it sails at once. Inside an instance it
    /// stores the id and fires LeadLogic_ExitFuben. In a UI state it stores the id and switches to
    /// Navigate, and inside an instance it also pauses sailing, stops auto execution, leaves the
    /// stage and resets the camera. Returns true on every path.
    /// </summary>
    public static bool SailingEndOpenFBUI(int nNavigationID, int nMapID)
    {
        FubenType type = FubenMgr.GetFubenTypeByMapID(nMapID);
        if (type != FubenType.FB_UNKNOW) //副本
        {
            FubenConfigField field = Table<FubenConfigField>.GetField(nMapID);
            if (field != null)
            {
                mnFBNum = field.miFubenID;
                mnMapID = nMapID;
            }
        }

        String Name = GameState.Current.GetName();
        if (Name == "Navigate") //导航目标
        {
            if (FubenMgr.IsPlayerInFuben() == false &&
                EndlessMarchMgr.Instance().IsInEndlessMarch() == false &&
                PvpFubenMgr.Instance().IsInPvpFubenDefend() == false && 
                AllianceFubenMgr.Instance().IsInAllianceFuben() == false)
            {
                // Cleared because the target is sailed to directly here, so no pending id is kept.
                mnNavigationID = -1; //停止导航
                Sail(nNavigationID); //导航
                return true;
            }

            mnNavigationID = nNavigationID;
            EventMgr.FireEvent(EventEnum.LeadLogic_ExitFuben);

        }
        else //UI界面
        {
            if ( FubenMgr.IsPlayerInFuben() == false &&
                EndlessMarchMgr.Instance().IsInEndlessMarch() == false &&
                PvpFubenMgr.Instance().IsInPvpFubenDefend() == false && 
                AllianceFubenMgr.Instance().IsInAllianceFuben() == false)
            {
                mnNavigationID = nNavigationID;
                GameState.ChangeState("Navigate");
                return true;
            }
            mnNavigationID = nNavigationID;
            GameState.ChangeState("Navigate");  //进入导航状态
            SFLogicImp.OnSailPause_Static();   //航行暂停

            FubenMgr.SetAutoExec(false);
            SFLogicImp.OnLeaveStage(null);   

            FubenMainUI.ResetCameraToNavigate();
        }

        return true;
    }

    /// <summary>
    /// Called by SailConfirm, so confirming a sail drops any pending dungeon or navigation ids.
    /// </summary>
    public static void ClearSailingEndOpenFBUI()
    {
        mnFBNum = -1;
        mnNavigationID = -1;
        mnMapID = -1;
    }




    public static void UpdateShipPos()
    {
        // CalcPlayerCurPos reads speed and ship id from the MD slots before they are overwritten
        // below, so the position uses the values saved by the previous call.
        Vector3 varNewestPlayerPos = CalcPlayerCurPos(Player.PlayerBase.Pos,Player.TargetID,Player.SailStartTime, Player.GetCurServerTime());
        Player.PlayerBase.Pos = varNewestPlayerPos;
        Player.PlayerBase.SetPlayerMD(GameMD.MD_SAIL_BACK_SPEED,
            Mathf.FloorToInt(ShipOperate.GetMainShipSpeed()));

        Player.PlayerBase.SetPlayerMD(GameMD.MD_SAIL_BACK_SHIPID,Player.MainShipTabID);
        // Restarting the clock at now means the next call measures progress from the position just
        // stored.
        Player.SailStartTime = Player.GetCurServerTime(); 
     }

    /// <summary>
    /// Returns where the ship is now on a straight line toward the old target, stopping at the
    /// target's rim. Example: start (0,0,0), target (100,0,0), radius 10, ship radius 0, speed 5,
    /// start time 1000 gives dis 100, distance 90 and arrival 1018. At time 1010 this gives 50/100
    /// = 0.5 of the way, which is (50,0,0). At 1018 or later it gives 90/100 = 0.9, which is
    /// (90,0,0).
    /// </summary>
    public static Vector3 CalcPlayerCurPos(Vector3 varPlayerOldPos,int oldTargetID, uint varOldStartTime, uint varCurTime)
    {
        if (oldTargetID > 0)
        {
            MapDeployField oldTarget = Table<MapDeployField>.GetField(oldTargetID);

            Vector3 varOldTarPos = oldTarget.pos;
            // Truncated toward zero for the arrival branch, for example 10.7 becomes 10, while the
            // distance below uses the untruncated radius.
            float varOldTarRadius = (int)oldTarget.Radius;

            var dis = Vector3.Distance(varPlayerOldPos, varOldTarPos);

            // Speed and ship id come from the MD slots saved by the last UpdateShipPos.
            float speed = Player.PlayerBase.GetPlayerMD(GameMD.MD_SAIL_BACK_SPEED);
            float varMainShipRadius = 0f;
            int mainShipId = Player.PlayerBase.GetPlayerMD(GameMD.MD_SAIL_BACK_SHIPID);
            if (mainShipId > 0)
            {
                LeadShipField lsf = Table<LeadShipField>.GetField(mainShipId);
                varMainShipRadius = lsf.mShipRadius;
            }
            // The travel gap is the centre distance minus both radii, floored. It is clamped to 0
            // below so a ship already inside the rim counts as arrived.
            var distance = Mathf.FloorToInt(dis - oldTarget.Radius - varMainShipRadius);

            if (distance < 0)
            {
                distance = 0;
            }

            // Arrival time is in the same units as the start and current time values.
            var sailTime = (uint)(distance / speed) + varOldStartTime;

            if (varCurTime < sailTime)
            {
                // CalcDir is not normalized, so the travelled length is divided by dis to become a
                // fraction of the full vector.
                var d1 = (float)(varCurTime - varOldStartTime) * speed;
                float v11 = d1 / dis;

                Vector3 varDir = CalcDir(varPlayerOldPos, varOldTarPos);
                Vector3 varPos = varPlayerOldPos + varDir * v11;

                return varPos;
            }
            else
            {
                float v = dis - varOldTarRadius - varMainShipRadius;
                float v2 = v / dis;

                Vector3 varDir = CalcDir(varPlayerOldPos, varOldTarPos);
                //规避一个dis == 0 的结果导致的数值异常
                if(dis <= 0)
                {
                    // When the ship sits on the target centre, the direction is zero and v/dis
                    // would divide by zero, so the world origin is used as the start instead.
                    dis = Vector3.Distance(new Vector3(0,0,0), new Vector3(varOldTarPos.x, varOldTarPos.y,
                        varOldTarPos.z));
                    v = dis - varOldTarRadius - varMainShipRadius;
                    varDir = CalcDir(new Vector3(0, 0, 0), varOldTarPos);

                    v2 = v / dis;
                }

                Vector3 varPos = varPlayerOldPos + varDir * v2;
                
                return varPos;
            }
        }
        // With no target (id 0 or less), the position is returned unchanged.
        return varPlayerOldPos;
    }
    public static Vector3 CalcDir(Vector3 varPlayerOldPos, Vector3 varOldTarPos)
    {
        // Left unnormalized on purpose, because callers scale it by a fraction of the full
        // distance.
        Vector3 varDir = varOldTarPos - varPlayerOldPos;
        return varDir;
    }

    /// <summary>
    /// Sets SailEndTime to now plus the remaining gap over speed. For example, a distance of 100,
    /// radius 10 and speed 5 give 18. Unlike CalcToTargetTime, the ship radius is not subtracted.
    /// If the deploy row is missing, SailEndTime keeps its old value. The flag is only ever raised
    /// here.
    /// </summary>
    public static void CalculateSailTime()
    {
        uint distance = 0;
        float speed = 0f;
		if(Player.TargetID > 0){
	        MapDeployField 	mapDeploy = Table<MapDeployField>.GetField(Player.TargetID);
			if(mapDeploy != null){
		        speed	= ShipOperate.GetMainShipSpeed();
		        distance = (uint)((Vector3.Distance(mapDeploy.pos, Player.VecPos)  - mapDeploy.Radius) / speed);
		        Player.SailEndTime = distance + Player.GetCurServerTime();
			}
	        // This compares against the server time read again after SailEndTime was set, so it
	        // holds while the end time is still ahead of now.
	        if (Player.SailEndTime > Player.GetCurServerTime())
	        {
	            Sailing = true;
	        }
		}
    }


    public static void SailConfirm()
    {
        ClearSailingEndOpenFBUI();
        // Pending ids are cleared first, so the logic confirms with no leftover dungeon target.
        mSF.mLogic.SailConfirm();
    }

    private static void SailStop()
    {


    }

    /// <summary>
    /// Logs a warning and drops the registration when the flight scene or its logic is not up;
    /// obj.name is read for the message.
    /// </summary>
    public static void RegisterDeploy(uint ID, GameObject obj)
    {
        if (mSF == null)
        {
            Debug.LogWarning("SpaceFlight does not have a Instante, DeployID: " + ID + " Name: " + obj.name);
            return;
        }

        if (mSF.mLogic == null)
        {
            Debug.LogWarning("SpaceFlight mLogic does not have a Instante, DeployID: " + ID + " Name: " + obj.name);
            return;
        }

        mSF.mLogic.RegisterDeploy(ID, obj);
    }

    public static void UnRegisterDeploy(uint DeployID)
    {
        // Silently does nothing without an instance or logic.
        if (mSF != null && mSF.mLogic != null)
        {
            mSF.mLogic.UnRegisterDeploy(DeployID);
        }
    }

    public static void RegisterDeploy(int ID, GameObject obj)
    {
        // Negative ids are rejected before the uint cast. Zero is accepted.
        if (ID < 0)
        {
            Debug.LogError("SpaceFlight.RegisterDeploy  Error! ID < 0.  ID:" + ID + " obj Name:" + obj.name);
            return;
        }

        SpaceFlight.RegisterDeploy((uint)ID, obj);
    }

    /// <summary>
    /// Order: clear the load flag, unload the logic, then the loader, which saves the current ship
    /// position and clears prefabs. After that it destroys the object, whose OnDestroy unregisters
    /// the pause event, nulls mSF at once rather than at the end of the frame, and finally unloads
    /// the UI.
    /// </summary>
    public static void UnLoad()
    {
        bLoadReady = false;

        if (mSF != null)
        {
            if (mSF.mLogic != null)
            {
                mSF.mLogic.Unload();
            }
            if (mSF.mResLoader != null)
            {
                mSF.mResLoader.UnLoad();
            }
        }

        if (mSF != null)
        {
            GameObject.Destroy(mSF.gameObject);
        }
        mSF = null;

        SpaceFlightUI.Unload();
    }

    public static void ClickObject(uint deployID)
    {
        mSF.mLogic.ClickObject(deployID);
    }

    public static uint GetSailTime(uint deployID)
    {
        if (mSF != null)
        {
            return mSF.mLogic.GetSailTime(deployID);
        }

        int data = 0;
        // The subtraction is done in uint and the result cast to int, so an end time already
        // passed wraps to a negative value. For example, 1018 − 1020 gives −2, which is clamped to
        // 0.
        data = (int)(Player.SailEndTime - Player.GetCurServerTime());
        if (data <= 0)
        {
            data = 0;
        }

        return (uint)data;
    }

    /// <summary>
    /// Brings the stored position and sail start up to now first, then returns the whole time to
    /// the target's rim after subtracting both radii. For example, gap 100 − 10 − 2 = 88 at speed 4
    /// gives 22. It is truncated to int and floored at 0.
    /// </summary>
    public static int CalcToTargetTime(int deployID)
    {
        UpdateShipPos();

        int retTime = 0;
        float speed = ShipOperate.GetMainShipSpeed();
        MapDeployField mapDeploy = Table<MapDeployField>.GetField(deployID);
        float varMainShipRadius = 0f;
        int mainShipId = Player.MainShipTabID;
        if (mainShipId > 0)
        {
            LeadShipField lsf = Table<LeadShipField>.GetField(mainShipId);
            varMainShipRadius = lsf.mShipRadius;
        }
        retTime = (int)((Vector3.Distance(mapDeploy.pos, Player.VecPos) - mapDeploy.Radius - varMainShipRadius) / speed);

        if (retTime < 0)
        {
            retTime = 0;
        }

        return retTime;
    }

    /// <summary>
    /// Returns null when the flight scene or logic is absent.
    /// </summary>
    public static GameObject GetDeployObject(uint deployID)
    {
        if (mSF != null && mSF.mLogic != null)
        {
            return mSF.mLogic.GetTargetSpaceObj(deployID);
        }
        else
        {
            return null;
        }
    }


    public static GameObject GetResource(string name)
    {
        if (mSF != null)
        {
            return mSF.mRes.GetObj(name);
        }
        else
        {
            return null;
        }
    }

    public static void RegResource(GameObject prefab)
    {
        if (mSF != null)
        {
            // RegObj keys by object name and ignores duplicates, so the first prefab registered
            // under a name is kept.
            mSF.mRes.RegObj(prefab);
        }
    }


    /// <summary>
    /// Hide and Show are a pair: each toggles the UI and the logic's event registration together.
    /// </summary>
    public static void Hide()
    {
        if (mSF != null)
        {
            SpaceFlightUI.Hide();
            mSF.mLogic.UnRegisterEvents();
        }
        else
        {
            Debug.LogWarning("[警告]在航行场景不存在时执行了 SpaceFlight.Hide()");
        }
    }

    public static void Show()
    {
        if (mSF != null)
        {
            SpaceFlightUI.Show();
            mSF.mLogic.RegisterEvents();
        }
        else
        {
            Debug.LogWarning("[警告]在航行场景不存在时执行了 SpaceFlight.Show()");
        }
    }
    #region 传送门

    // 执行传送门效果
    public static void ChangeMap(int mapID, uint transferID, uint sendtime)
    {
        // Needs a live instance and logic.
        mSF.mLogic.SendChangeMapMsg(mapID, transferID,sendtime);
    }
    public static void TransmitPrepareReady()
    {
        mSF.mLogic.PrepareTransmitEnd();
    }
    #endregion

    public static bool MainShipPosCheck(Vector3 pos, float radius)
    {
        // Strict comparison, so a ship exactly at the radius is reported as outside.
        if (Vector3.Distance(pos, Player.VecPos) < radius)
        {
            return true;
        }
        return false;
    }

    public static void FixMainShipPos()
    {
        if (mSF != null)
        {
            mSF.mLogic.MSController.ReCaculateMainShipPos();
        }
    }

    public static Transform SpaceRoot
    {
        get { return mSF.mRes.SpaceRoot; }
    }

    public static uint ClickedID{
        get { return mClickID; }
        set { mClickID = value; }
    }

    public static bool Transmitting
    {
        get { return mSF.mLogic.Transmitting; }
    }

	//该方法由语言逻辑意义上的导航发送经由单例的导航状态调用到航行状态，内部为物理逻辑意义上的传送门
	public static bool IsChangeMap
    {
		get { return mSF.mLogic.IsChangeMap; }
    }

    public static Transform StageRoot
    {
        get
        {
            if (mSF != null && mSF.mRes != null && mSF.mRes.mStage != null)
            {
                return mSF.mRes.mStage.transform;
            }
            return null;
        }
    }

    public static bool IsSailing
    {
        get
        {
	          // With no target it returns false without updating the cached mSailing.
	          if (Player.TargetID == 0)
	          {
	              return false;
	          }

          // Reading this property also rewrites the cached flag that Sailing returns.
          if (Player.SailEndTime > 0 && Player.SailEndTime > Player.GetCurServerTime())//这里有时会有16秒误差（应该是号艇传送的误差）
          {
              mSailing = true;
          }
          else
          {
              mSailing = false;
          }

	      return mSailing;
        }
    }

    public static bool Sailing
    {
        // Returns the last cached value, which is not recomputed here.
        get { return mSailing; }
        set { mSailing = value; }
    }
    //用于和传送门之间的相对速度计算，航行结束所以需要重写获取方案，某些玩家在
    //帮会基地航行时使用这个接口会造成报错，原因是不在某船的范围内，导致钝化
    public static Vector3 MainShipPos
    {
        get
        {
            // Falls back to Player.VecPos when there is no instance or no main ship object,
            // including while LoadMainShip is replacing it.
            if (mSF != null && mSF.mRes.mMainShip != null)
            {
                return mSF.mRes.mMainShip.transform.position;
            }
            else
            {
                return Player.VecPos;
            }
        }
    }

    public static Dictionary<uint, GameObject> DeployDic
    {
        // Exposes the logic's own dictionary, not a copy.
        get { return mSF.mLogic.DeployDic; }
    }

    public static bool IsSpaceScene
    {
        get
        {
            // Uses the same state name that SailingEndOpenFBUI checks.
            if (GameState.Current.GetName() == "Navigate")
            {
                return true;
            }
            return false;
        }
    }

    #endregion
}


//航行状态内部独立的资源管理
public class SFRes
{
    public const string SFCMDir = "Module/SpaceFlight/SpaceFlightCamera";
    /// <summary>
    /// A static initializer, so it captures Game.LanguageText when the class is first initialized;
    /// later language changes do not update it.
    /// </summary>
    public static string SFUIDir = Game.LanguageText + "/UI/Component/SpaceFlightUI/SpaceFlightUI";

    //飞行状态相关UI
    public GameObject mSpaceFlightUI;

    //飞行状态相关场景节点
    public GameObject mMainShip;
    /// <summary>
    /// StageRoot reads this stage object and MainShipPos reads the ship above.
    /// </summary>
    public GameObject mStage;

    //飞行相关三维节点
    public GameObject mSFCamera;

    //逻辑加载资源指示
    public bool mbUIReady;
    public bool mbMSReady;
    public bool mbStReady;
    public bool mbCmReady;

    //活动资源加载
    Dictionary<string, GameObject> mPrefabDic = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set by SpaceFlight.Start and returned by SpaceFlight.SpaceRoot.
    /// </summary>
    private Transform mSpaceRoot;

    public GameObject GetObj(string prefabName)
    {
        // Returns null when no prefab was registered under that name.
        if (mPrefabDic.ContainsKey(prefabName))
            return mPrefabDic[prefabName];
        else
            return null;
    }
    public void RegObj(GameObject obj)
    {
        if (!mPrefabDic.ContainsKey(obj.name))
            mPrefabDic.Add(obj.name, obj);
    }

    /// <summary>
    /// Returns the live dictionary, and UnLoad clears it through this property.
    /// </summary>
    public Dictionary<string, GameObject> PrefabDic
    {
        get { return mPrefabDic; }
    }

    public Transform SpaceRoot
    {
        get { return mSpaceRoot; }
        set { mSpaceRoot = value; }
    }
}

//航行状态内的资源加载
public class SFResLoadImp
{
    SFRes mRes;
    SpaceFlight mSF;

    public delegate void AsyncCBKRetObj(GameObject obj);

    public SFResLoadImp(SFRes res, SpaceFlight sf)
    {
        this.mRes = res;
        this.mSF = sf;
    }

    /// <summary>
    /// Loads the camera, UI, main ship and stage in that order, reusing one AssetLoader. mSF is a
    /// Unity object, so == null also becomes true once the SpaceFlight is destroyed, which ends the
    /// load between steps. The ship and stage table rows are read from the current Player ship and
    /// map ids.
    /// </summary>
    public IEnumerator LoadStart()
    {
        var al = new AssetLoader();

        if (mSF == null)
        {
            yield break;
        }

        yield return mSF.StartCoroutine(al.Load(SFRes.SFCMDir));
        mRes.mSFCamera = GameObject.Instantiate(al.obj) as GameObject;
        // Only the camera is parented under the flight root. The UI, ship and stage are
        // instantiated without a parent here.
        mRes.mSFCamera.transform.parent = mSF.transform;

        LeadShipField lsf = Table<LeadShipField>.GetField(Player.MainShipTabID);
        MapConfigField mcf = Table<MapConfigField>.GetField((int)Player.MapID);

        if (mSF == null)
        {
            yield break;
        }

        yield return mSF.StartCoroutine(al.Load(SFRes.SFUIDir));
        mRes.mSpaceFlightUI = GameObject.Instantiate(al.obj) as GameObject;
        // Registers the instantiated UI as the state's UI root.
        UIMgr.GetInstence().SetStateUIRoot(mRes.mSpaceFlightUI);

        if (mSF == null)
        {
            yield break;
        }

        yield return mSF.StartCoroutine(al.Load(lsf.NaviBundleDir));
        mRes.mMainShip = GameObject.Instantiate(al.obj) as GameObject;
        if (mSF == null)
        {
            yield break;
        }

        yield return mSF.StartCoroutine(al.Load(mcf.StageBundleDir));
        mRes.mStage = GameObject.Instantiate(al.obj) as GameObject;

        // Frees assets that are no longer referenced now that all four objects exist.
        Resources.UnloadUnusedAssets();
    }

    public IEnumerator LoadStage(string bundleDir, AsyncCBKRetObj callbak)
    {
        yield return null;//先返回，不然stage没有创建，报错

        var al = new AssetLoader();
        yield return mSF.StartCoroutine(al.Load(bundleDir));
        // Passes the loaded asset itself to the callback, not an instance of it.
        callbak(al.obj as GameObject);
    }

    //只有阵营跳板的时候才会切换
    public IEnumerator LoadMainShip()
    {
        AssetLoader al = new AssetLoader();
        LeadShipField lsf = Table<LeadShipField>.GetField(Player.MainShipTabID);
        // The old ship is destroyed before the new one loads, so during the wait MainShipPos sees
        // it as null and falls back to Player.VecPos.
        GameObject.Destroy(mRes.mMainShip);

        yield return mSF.StartCoroutine(al.Load(lsf.NaviBundleDir));
        mRes.mMainShip = GameObject.Instantiate(al.obj) as GameObject;
    }

    public void UnLoad()
    {
        // Saves the current computed ship position and sail start before the prefabs are cleared.
        SpaceFlight.UpdateShipPos();
        mRes.PrefabDic.Clear();
    }
}
