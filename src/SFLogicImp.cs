/*
 * Drives space-flight map logic: it listens for sail, stage and transmit events, keeps a registry
 * of deploy IDs to scene objects, and sends sail and change-map requests to the server. A transmit
 * needs two signals, the server's change-map reply and the end of local preparation, and they can
 * arrive in either order; whichever comes second calls TransmitOut. TransmitOut either goes
 * straight to TransmitIn or, on a map change, shows a curtain, unloads the old stage, loads the
 * new one and reaches TransmitIn through StageReady.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFLogicImp
{
    private SFRes mSFRes;
    private SpaceFlight mSF;
    private SFResLoadImp mSFResLoader;
    /// <summary>
    /// Maps deploy IDs to scene objects. RegisterDeploy fills it, UnLoadStage and Unload empty it,
    /// and sail, show and hide lookups read it.
    /// </summary>
    private Dictionary<uint, GameObject> mDeployDic = new Dictionary<uint, GameObject>(); 

    /// <summary>
    /// Filled lazily by MSController; Unload resets it to null so the next access fetches it again.
    /// </summary>
    private MainShipController mMainShipController;

    private bool mTransmitting;

    private bool mContinueSail;
    private bool mTransPrepareEnd;
    /// <summary>
    /// mTransMsgGot records that the server's change-map reply arrived; mIsChangeMap decides
    /// whether TransmitOut takes the curtain and stage-reload path.
    /// </summary>
    private bool mTransMsgGot, mIsChangeMap;

    /// <summary>
    /// Set by TransmitStart; TransmitIn repositions the main ship only while it is true.
    /// </summary>
    private bool mTransmitFlag;

    private uint mStageDeployID;

    /// <summary>
    /// Seconds accumulated since the last space PVP check; reset to 0 each time it reaches
    /// mCheckSpacePvpRate.
    /// </summary>
    private float mTimeCounter_SpacePvp = 0;
    private float mCheckSpacePvpRate = 3;       // 3秒检查一次
    private bool mbWaitTransmit = false;        // 等进入星球完毕

    public SFLogicImp(SFRes sfRes,SpaceFlight sf,SFResLoadImp sfrLoader)
    {
        mSFRes = sfRes;
        mSF = sf;
        mSFResLoader = sfrLoader;
    }

    #region NetMessage

    /// <summary>
    /// Runs a pending navigation held in SpaceFlight.mnNavigationID, where -1 means none. It
    /// returns early while mbWaitTransmit is set, which lasts from TransmitOut to TransmitIn, and
    /// while the player is in any of the four instance modes. In those cases the ID is kept, so a
    /// later call such as the one at the end of StageReady can still use it. Resetting it to -1
    /// after Sail makes the navigation run once.
    /// </summary>
    public void DoLeadGo()
    {
        if (mbWaitTransmit)
        {
            return ;
        }

        if (-1 != SpaceFlight.mnNavigationID )
        {
            if (FubenMgr.IsPlayerInFuben() || Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch()
                || Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend() || Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben())
            {
                return;
            }
            SpaceFlight.Sail(SpaceFlight.mnNavigationID);
            SpaceFlight.mnNavigationID = -1;
        }
    }

    /// <summary>
    /// Sends a change-map request for the target's map and transfer point. A null argument, or one
    /// with values, takes the target from SpaceFlight.ClickedID; a non-null empty argument keeps
    /// the current TargetID. Clearing mTransPrepareEnd makes TransmitOut wait for a fresh
    /// PrepareTransmitEnd.
    /// </summary>
    public void TransmitStart(EventArgEx arg)
    {
        mTransmitFlag = true;
        mTransmitting = true;
        mTransPrepareEnd = false;
        if (arg == null)
        {
            Player.TargetID = (int)SpaceFlight.ClickedID;
        }
        else if (arg.GetCount() > 0)
        {
            Player.TargetID = (int)SpaceFlight.ClickedID;
        }

        MapDeployField targetField = Table<MapDeployField>.GetField(Player.TargetID);
        SendChangeMapMsg(targetField.MapID, targetField.TransferID);
    }

    private void OnBattleEnd(EventArgEx args)
    {
        if (!mSF.gameObject.activeSelf)
        {
            mSF.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The server's first argument replaces the map-change guess made in SendChangeMapMsg. If
    /// preparation already ended, the transmit continues now; otherwise PrepareTransmitEnd
    /// continues it.
    /// </summary>
    private void OnChangeMapMsgRec(EventArgEx arg)
    {
        mTransMsgGot = true;
        mIsChangeMap = (bool)arg.Get(0);
        if (mTransPrepareEnd)
        {
            TransmitOut();
        }
    }

    /// <summary>
    /// Sailing ends only when the expected end time is at most 30 ahead of the current server time;
    /// a larger gap is logged and Sailing stays true. Example: end 1100 and now 1060 give 40 and
    /// are rejected, while now 1080 gives 20 and ends the sail.
    /// </summary>
    private void OnSailEnd(EventArgEx arg)
    {
        int sailDelay = (int)(Player.SailEndTime - Player.GetCurServerTime());
        if (sailDelay > 30)
        {
            Debug.Log("Warning!! Sail Time Check Failed!  Out of Fault-Tolerance. Target Start Time:" + Player.SailStartTime + " Current Time:" + Player.GetCurServerTime() + " Target End Time:" + Player.SailEndTime);
            return;
        }
        SpaceFlight.Sailing = false;
    }

    #endregion

    /// <summary>
    /// Reads every mode flag before switching off fuben auto-exec. It then exits only the first
    /// matching mode, in the order fuben, endless march, alliance fuben, PVP fuben defence. The
    /// achievement event fires in every case, including when no mode matched.
    /// </summary>
    public static void OnLeaveStage(EventArgEx arg)
    {
        bool isInFuben = FubenMgr.IsPlayerInFuben();
        bool isInEndless = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();        
        bool isInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
        bool isInPvpFubenDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();

        FubenMgr.SetAutoExec(false);

        if (isInFuben)
        {
            CSExitFuben exitFuben = new CSExitFuben();
            Player.SendMessage(exitFuben);
        }
        else if (isInEndless)
        {
            Singleton<EndlessMarchMgr>.Instance().RqExitMarch();
        }
        else if (isInAlliance)
        {
            Singleton<AllianceFubenMgr>.Instance().RqExitFuben();
        }
        else if (isInPvpFubenDefend)
        {
            // An argument marks an exit reported by the PVP battle, and only the value 1 cancels
            // the defence; any other value does nothing. With no argument, the normal exit request
            // is sent.
            if (arg != null && arg.GetCount() > 0)
            {
                int iRet = arg.Get<int>(0);
                if (1 == iRet)                                                     // 战斗退出由pvp战斗控制器发回消息
                {
                    Singleton<PvpFubenMgr>.Instance().PvpDefendCannel();
                }
            }
            else                                                                                // 正常退出
            {
                Singleton<PvpFubenMgr>.Instance().RqExit();
            }
        }

        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_FB, 0, 0);

    }

    /// <summary>
    /// Returns with a warning when there is no target (0). The transfer point defaults to the
    /// table's MapTransferID and the first argument can override it. The send time defaults to now
    /// and the second argument can override it.
    /// </summary>
    private void OnEnterStage(EventArgEx arg)
    {
        mStageDeployID = (uint)Player.TargetID;
        if (mStageDeployID == 0)
        {
            Debug.LogWarning("[进入场景] TargetID == 0");
            return;
        }

        MapDeployField mapField = Table<MapDeployField>.GetField(Player.TargetID);
        uint transferID = mapField.MapTransferID;
        if (arg != null && arg.GetCount() > 0)
        {
            transferID = (uint)arg.Get<int>(0);
        }

        uint sendtime = Player.GetCurServerTime();
        if (arg != null && arg.GetCount() > 1)
        {
            sendtime = arg.Get<uint>(1);
        }

        SpaceFlight.ChangeMap(-1, transferID, sendtime);
    }

	private void OnSailPause(EventArgEx arg)
    {
        OnSailPause_Static();
    }
	
	/// <summary>
	/// Callable without an instance. Stores the pause moment as the sail start time and clears the
	/// target to 0.
	/// </summary>
	public static void OnSailPause_Static()
    {
        // 太阳系星球不来数据 手动 设置为 0
        Player.SailStartTime = Player.GetCurServerTime();     // 保存 暂停一刻时间为 开始航行时间
        Player.TargetID = 0;
    }
	
    private void OnSailContinue(EventArgEx arg)
    {
        ContinueSail((uint)Player.TargetID);
    }

    /// <summary>
    /// Reloads the main ship as a coroutine on the space-flight behaviour; does nothing if that
    /// behaviour or the loader is missing.
    /// </summary>
    private void MainShipChange(EventArgEx arg)
    {
        if (null == mSF || null == mSFResLoader)
        {
            return;
        }
        mSF.StartCoroutine(mSFResLoader.LoadMainShip());
    }

    /// <summary>
    /// Runs the space PVP check at most once per mCheckSpacePvpRate seconds; at 60 fps with a rate
    /// of 3, that is about every 180 frames. When UpdateCheck asks for a refresh, the data is
    /// marked not ready before the player info is requested.
    /// </summary>
    public void Update()
    {
        mTimeCounter_SpacePvp += Time.deltaTime;
        if (mTimeCounter_SpacePvp >= mCheckSpacePvpRate)
        {
            mTimeCounter_SpacePvp = 0;
            if (SpacePVPMgr.Instance.UpdateCheck())
            {
                SpacePVPMgr.Instance.DataReady = false;
                SpacePVPMgr.Instance.RequestBasePlayerInfo();
            }
        }
    }

	/// <summary>
	/// Registers the handlers and applies the saved or first-entry camera position; Unload removes
	/// the registrations.
	/// </summary>
	public void Init()
	{
        RegisterEvents();
        SpaceFlightCamera.LoadCameraPos();
	}

    public void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, new EventMgr.Fun(TransmitStart));
        EventMgr.RegisterEvent(EventEnum.OnBattleEnd, new EventMgr.Fun(OnBattleEnd));
        EventMgr.RegisterEvent(EventEnum.OnMsg_RetEnterMap, new EventMgr.Fun(OnChangeMapMsgRec));
        EventMgr.RegisterEvent(EventEnum.OnLeaveStage, new EventMgr.Fun(OnLeaveStage));
        EventMgr.RegisterEvent(EventEnum.OnEnterStage, new EventMgr.Fun(OnEnterStage));
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, new EventMgr.Fun(OnSailEnd));
        EventMgr.RegisterEvent(EventEnum.OnSailPause, new EventMgr.Fun(OnSailPause));
        EventMgr.RegisterEvent(EventEnum.OnSailContinue, new EventMgr.Fun(OnSailContinue));
        EventMgr.RegisterEvent(EventEnum.MainShipChange, new EventMgr.Fun(MainShipChange));
    }

    public void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, new EventMgr.Fun(TransmitStart));
        EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, new EventMgr.Fun(OnBattleEnd));
        EventMgr.UnRegisterEvent(EventEnum.OnMsg_RetEnterMap, new EventMgr.Fun(OnChangeMapMsgRec));
        EventMgr.UnRegisterEvent(EventEnum.OnLeaveStage, new EventMgr.Fun(OnLeaveStage));
        EventMgr.UnRegisterEvent(EventEnum.OnEnterStage, new EventMgr.Fun(OnEnterStage));
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, new EventMgr.Fun(OnSailEnd));
        EventMgr.UnRegisterEvent(EventEnum.OnSailPause, new EventMgr.Fun(OnSailPause));
        EventMgr.UnRegisterEvent(EventEnum.OnSailContinue, new EventMgr.Fun(OnSailContinue));
        EventMgr.UnRegisterEvent(EventEnum.MainShipChange, new EventMgr.Fun(MainShipChange));
    }
	
    /// <summary>
    /// Handles targets on the current map only. A target on another map, an unknown ID, an
    /// unregistered object or one without SpaceObj stops here, and nothing is sent. TargetID and
    /// SailStartTime are assigned before CalcEndTimeToTarget runs. The MOVE request then carries
    /// the current time and the target narrowed to ushort, and OnSailStart fires last.
    /// </summary>
    public void SailStart(uint deployID)
    {
        MapDeployField field = Table<MapDeployField>.GetField(deployID);
        if (null == field)
        {
			Debug.Log("{SFLogicImp}.{SailStart}.{星球表MapDeployField中不存在ID:" + deployID + "}");
            return;
        }

        // 太阳系航行
        if (field.MapID == Player.MapID)
        {         
            GameObject targetObj = GetTargetSpaceObj(deployID);
            if (null != targetObj)
            {
                SpaceObj obj = targetObj.GetComponent<SpaceObj>();

                if (null != obj)
                {
                    SpaceFlight.Sailing = true;
                    SpaceFlight.UpdateShipPos();
                    Player.TargetID = (int)deployID;
                    Player.SailStartTime = Player.GetCurServerTime();
                    Player.SailEndTime = (uint)Player.CalcEndTimeToTarget();
                    UpdateSailData();

                    CGReqSail msg = new CGReqSail();
                    msg.SailType = (byte)CGReqSail.SailState.MOVE;
                    msg.CurrentTime = Player.GetCurServerTime();
                    msg.TargetID = (ushort)Player.TargetID;
                    Player.SendMessage(msg, Player.GameSession);

                    EventMgr.FireEvent(EventEnum.OnSailStart);

                }
                else
                {
                    Debug.LogError("{SFLogicImp}.{SailStart}.{目标对象上未绑定星体脚本:" + deployID + "}");
                }
            }
            else
            {
                Debug.LogError("{SFLogicImp}.{SailStart}.{星球表mDeployDic中不存在ID:" + deployID + "}");
            }

        }
    }

    /// <summary>
    /// Runs the same checks as SailStart but sends no request and leaves the start and end times as
    /// they are on Player.
    /// </summary>
    public void ContinueSail(uint deployID)
    {
        MapDeployField field = Table<MapDeployField>.GetField(deployID);
        if (null == field)
        {
            return;
        }

        // 太阳系转场
        if (field.MapID == Player.MapID)
        {
            GameObject targetObj = GetTargetSpaceObj(deployID);
            if (null != targetObj)
            {
                SpaceObj obj = targetObj.GetComponent<SpaceObj>();

                if (null != obj)
                {
                    // 航行
                    SpaceFlight.Sailing = true;
                    Player.TargetID = (int)deployID;
                    UpdateSailData();
                }
                else
                {
                    Debug.LogError("{SFLogicImp}.{SailStart}.{目标对象上未绑定星体脚本:" + deployID + "}");
                }
            }
            else
            {
                Debug.LogError("{SFLogicImp}.{SailStart}.{星球表mDeployDic中不存在ID:" + deployID + "}");
            }
        }
    }

    /// <summary>
    /// Returns null for unregistered IDs.
    /// </summary>
    public GameObject GetTargetSpaceObj(uint deployID)
    {
        if (mDeployDic.ContainsKey(deployID))
        {
            return mDeployDic[deployID];
        }
        return null;
    }

    /// <summary>
    /// Sets Sailing only when there is a target and its end time is already earlier than the
    /// current server time; otherwise Sailing is left unchanged.
    /// </summary>
    public void UpdateSailData()
    {
        if (Player.TargetID > 0 && Player.SailEndTime < Player.GetCurServerTime())
        {
            SpaceFlight.Sailing = true;
        }
    }

    /// <summary>
    /// Ignores null objects; a repeated ID replaces the earlier object.
    /// </summary>
    public void RegisterDeploy(uint deployID, GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        if (!mDeployDic.ContainsKey(deployID))
        {
            mDeployDic.Add(deployID, obj);
        }
        else
        {
            mDeployDic[deployID] = obj;
        }
    }

    public void UnRegisterDeploy(uint deployID)
    {
        if (mDeployDic.ContainsKey(deployID))
        {
            mDeployDic.Remove(deployID);
        }
    }

    /// <summary>
    /// Clicking the current target while not sailing shows the arrival tip; any other click shows
    /// the target's info.
    /// </summary>
    public void ClickObject(uint deployID)
    {
        SpaceFlight.ClickedID = deployID;       
        if (SpaceFlight.ClickedID == Player.TargetID && !SpaceFlight.IsSailing)
        {
            SpaceFlightUI.ShowTargetArriveTip(deployID);
        }
        else
        {
            SpaceFlightUI.ShowTargetInfo(deployID);
        }

    }

    /// <summary>
    /// Sail time is distance divided by main ship speed, truncated and floored at 0, and it is 0
    /// when the target is not in the table. On the same map, the target radius and ship radius are
    /// subtracted first: distance 1000, radii 100 and 20, and speed 10 give (1000 - 100 - 20) / 10
    /// = 88. For another map, the distance is measured from Player.VecPos.
    /// </summary>
    public uint GetSailTime(uint deployID)
    {
        int result = 0;
        float shipSpeed = 0.0f;
        MapDeployField targetField = Table<MapDeployField>.GetField(deployID);
        if (null != targetField)
        {
            LeadShipField playerShip = Table<LeadShipField>.GetField((int)Player.MainShipTabID);

            float shipRadius = playerShip.mShipRadius;

            if (null != playerShip)
            {
                shipSpeed = ShipOperate.GetMainShipSpeed();
            }
            else
            {
                Debug.LogError("{SpaceFlight}.{GetSailTime}.{错误 主舰表格中不存在此ID：" + Player.MainShipTabID + " }");
            }

            // 计算目标与飞船所在星球距离
            if(targetField.MapID == Player.MapID)
			{
				result = (int)((Vector3.Distance(targetField.pos, MainShipObj.transform.position) + (-targetField.Radius) - shipRadius) / shipSpeed);
			}
			else
			{
				result = (int)(Vector3.Distance(targetField.pos, Player.VecPos) / shipSpeed);
			}
		}
		
        if(result < 0)
        {
            result = 0;
        }
        return (uint)result;
    }

    /// <summary>
    /// Clears the clicked ID after starting the sail.
    /// </summary>
    public void SailConfirm()
    {
        SailStart(SpaceFlight.ClickedID);
        SpaceFlight.ClickedID = 0;
    }

    public void SendChangeMapMsg(int mapID, uint transferID)
    {
        SendChangeMapMsg(mapID, transferID, Player.GetCurServerTime());
    }

    /// <summary>
    /// A map other than the current one marks a map change until the server reply replaces the
    /// flag. Both IDs are narrowed to short in the request.
    /// </summary>
    public void SendChangeMapMsg(int mapID, uint transferID, uint sendtime)
    {
        if (Player.MapID != (short)mapID)
        {
            mIsChangeMap = true;
        }

        Player.CheckTransformCount();

        CSRequestChangeMap msg = new CSRequestChangeMap();
        msg.MapID = (short)mapID;
        msg.TransferID = (short)transferID;
        msg.TargetID = (uint)Player.TargetID;
        msg.SendTime = sendtime;
        Player.SendMessage(msg);
    }

    public void PrepareTransmitEnd()
    {
        mTransPrepareEnd = true;
        if (mTransMsgGot)
        {
            TransmitOut();
        }
    }

    /// <summary>
    /// Clears both handshake flags so the next transmit waits for both signals again, and holds
    /// mbWaitTransmit until TransmitIn. mIsChangeMap is reset only after it has chosen the path.
    /// </summary>
    public void TransmitOut()
    {
        mbWaitTransmit = true;
        mTransPrepareEnd = false;
        mTransMsgGot = false;

        MSController.TransmitOut();

        if (mIsChangeMap)
        {
            Curtain.ShowCurtain(TransCurShowCB);
        }
        else
        {
            TransmitIn();
        }
        mIsChangeMap = false;
    }
	
	/// <summary>
	/// Curtain-shown callback: drops the old stage, resets the ship, then loads the stage bundle
	/// for the current Player.MapID, which continues in StageResOK.
	/// </summary>
	public void TransCurShowCB()
	{
		if (null != mSFRes.mStage)
		{
			UnLoadStage();
		}

        // 重置主角飞船位置
        MSController.ResetMainShipPos();
        
        MapConfigField stageData = Table<MapConfigField>.GetField((int)Player.MapID);

		mSF.StartCoroutine(mSFResLoader.LoadStage(stageData.StageBundleDir, StageResOK));
	}

    /// <summary>
    /// If FubenMgr takes CallbackOnUIOk to run once its UI is open, this returns and that callback
    /// continues the load. Otherwise the callback runs now and the fuben UI hide event fires.
    /// </summary>
    private void StageResOK(GameObject obj)
    {
        mSFRes.mStage = GameObject.Instantiate(obj) as GameObject;

        if (FubenMgr.CheckForOpenUI(CallbackOnUIOk))
        {
            return;
        }

        CallbackOnUIOk(null);
        EventMgr.FireEvent(EventEnum.TryHideUIForFuben);
    }

    private void CallbackOnUIOk(GameObject objUI)
    {
        if (Curtain.IsShow)
        {
            Curtain.HideCurtain(StageReady);
        }
        else
        {
            StageReady();
        }
    }

    /// <summary>
    /// Destroys the stage, keeps only the prefab of the current main ship body in PrefabDic, and
    /// clears the deploy registry.
    /// </summary>
    public void UnLoadStage()
    {
        GameObject.Destroy(mSFRes.mStage);
        mSFRes.mStage = null;
        string ShipName = GetPrefabName(MSController.mShipBody.name);
        GameObject temp = mSFRes.PrefabDic[ShipName];
        mSFRes.PrefabDic.Clear();
        mSFRes.PrefabDic.Add(temp.name, temp);
        mDeployDic.Clear();
    }

    /// <summary>
    /// The ID must be registered, since GetTargetSpaceObj returns null otherwise; the same holds
    /// for HideObj.
    /// </summary>
    public void ShowObj(ushort aiDeployID)
    {
        GameObject obj = GetTargetSpaceObj(aiDeployID);
        obj.SetActive(true);
    }

    public void HideObj(ushort aiDeployID)
    {
        GameObject obj = GetTargetSpaceObj(aiDeployID);
        obj.SetActive(false);
    }

	/// <summary>
	/// Clears the wait flag so DoLeadGo can run again. It repositions the ship when TransmitStart
	/// set the flag, then fires OnTransmitEnd and sends the transmit logic message.
	/// </summary>
	public void TransmitIn()
	{
        mbWaitTransmit = false;
        if (mTransmitFlag)
        {
            MSController.TransmitEndSetShipPos();
        }
		mTransmitting = false;
        EventMgr.FireEvent(EventEnum.OnTransmitEnd);

        Player.CheckTransformCount();
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TRANSMIT);
	}

    /// <summary>
    /// Cuts the name at the first '(', turning "Ship(Clone)" into "Ship". The name must contain
    /// '('; otherwise IndexOf returns -1 and Substring throws.
    /// </summary>
    string GetPrefabName(string ObjectName)
    {
        string result;
        int index = ObjectName.IndexOf('(');
        result = ObjectName.Substring(0, index);
        return result;
    }

    /// <summary>
    /// TransmitIn runs first so the wait flag is clear before the closing DoLeadGo. After that, a
    /// flagged sail resumes and each mode manager is told the map has loaded.
    /// </summary>
    private void StageReady()
    {
        TransmitIn();
        if (mContinueSail)
        {
            mContinueSail = false;
            SailStart((uint)Player.TargetID);
        }

        FubenMgr.OnLoadMapOk();
        Singleton<EndlessMarchMgr>.Instance().RqBigStepInfo();
        Singleton<PvpFubenMgr>.Instance().OnLoadMapOk();
        Singleton<AllianceFubenMgr>.Instance().OnLoadMapOk();

        StoryManager.ChangeMapStory(Player.MapID);
        DoLeadGo();
    }

    /// <summary>
    /// Keeps the main-camera save flag only while in a fuben and stores the camera pose for the
    /// next LoadCameraPos. It then unloads the ship, drops the cached controller and clears the
    /// registry before removing the handlers.
    /// </summary>
    public void Unload()
    {
        if (!FubenMgr.IsPlayerInFuben())
        {
            FubenMainUI.IsSaveMainCamera = false;
        }
        SpaceFlightCamera.SaveCameraPos();
        if (null != MSController)
        {
            MSController.Unload();
        }
        mMainShipController = null;
        if (null != mDeployDic)
        {
            mDeployDic.Clear();
        }
        UnRegisterEvents();
    }

    /// <summary>
    /// Returns null while the resources or main ship are missing, and tries again on the next
    /// access.
    /// </summary>
    public MainShipController MSController
    {
        get
        {
            if (null == mMainShipController && null != mSFRes && null != mSFRes.mMainShip)
            {
                mMainShipController = mSFRes.mMainShip.GetComponent<MainShipController>();
            }
            return mMainShipController;
        }
    }

    public GameObject MainShipObj
    {
        get
        {
            return mSFRes.mMainShip;
        }
    }

    public bool Transmitting
    {
        get
        {
            return mTransmitting;
        }
    }

    public bool TransPrepareEnd
    {
        get
        {
            return mTransPrepareEnd;
        }

        set
        {
            mTransPrepareEnd = value;
        }
    }

    public bool IsChangeMap
    {
        get
        {
            return mIsChangeMap;
        }
    }

    public Dictionary<uint,GameObject> DeployDic
    {
        get{return mDeployDic;}
    }
}
