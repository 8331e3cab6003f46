/*
 * Drives the player's flagship in the space flight scene. Start parents it under the space root,
 * places it from player state, registers the sail and transmit event handlers, and then loads the
 * body and effect prefabs in turn before showing the body. The event handlers set mMove and the
 * target. Update then moves the ship toward that target, slows it inside the target's collider
 * radius plus the ship radius, and fires OnSailEnd once it is slow enough. Trigger callbacks hide
 * the body and play enter and leave effects while the ship passes intermediate stars. A static
 * rotation carries the heading from one instance to the next through Unload and OnShipBodyLoaded.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 胜利方的旗舰
/// </summary>
public class MainShipController : MonoBehaviour
{
	/// <summary>
	/// Start loads the five transition effect paths once each; engineEff is loaded again every time
	/// the engine jet is rebuilt.
	/// </summary>
	public string bundleDir = string.Empty;
	public string transStarInDir = string.Empty;
    public string transStarOutDir = string.Empty;
    public string transEffPrepareDir = string.Empty;
    public string transEffStartDir = string.Empty;
    public string transEffEndDir = string.Empty;
    public string engineEff = string.Empty;
	/// <summary>
	/// Seconds between the transmit-start event and reporting readiness to SpaceFlight;
	/// mPrepareStageEnterTime is the same delay for entering a stage or leaving one.
	/// </summary>
	public float mPrepareTransTime = 2f;
	public float mPrepareStageEnterTime	= 0.1f;

	/// <summary>
	/// A snapshot of the target position taken in MoveTo; it is exposed through TargetPos and does
	/// not follow the target afterwards.
	/// </summary>
	Vector3 mTargetPos = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Extra distance beyond the target's radius at which ResetMainShipPos places the ship.
	/// </summary>
	public float defaultStartRadius = 40f;

	//这两个参数是主舰的缓冲参数。当主舰行驶到距离目标(targetDis + mInitSelfRadius)之内时有效。
	//mSlowRate是减速比例，mMinSpeed是停止速度。
	public float mMinSpeed;
	/// <summary>
	/// Applied once per frame, not scaled by time, so the speed decays geometrically. For example,
	/// a speed of 10, a rate of 0.9 and a minimum of 1 need 22 frames, because 0.9^22 is about
	/// 0.098.
	/// </summary>
	public float mSlowRate;
	//以上。

	private float mRotateSpeed	= 4f;

    /// <summary>
    /// Static, so it outlives the ship object. Unload saves the heading here and the next
    /// OnShipBodyLoaded applies it.
    /// </summary>
    private static Quaternion mMainShipRot = Quaternion.Euler(0, 0, 0);
    /// <summary>
    /// A one-shot flag read at the end of Start: if it is set, the ship faces its target once
    /// loading is done, and the flag is cleared.
    /// </summary>
    private static bool	mIsNeedLookat = false;

	/// <summary>
	/// 自身刚体
	/// </summary>
	public Transform shipBodyRoot;
	/// <summary>
	/// The instantiated body. OnTriggerStay checks its activeSelf, while hiding and showing is done
	/// on shipBodyRoot.
	/// </summary>
	public GameObject mShipBody;

    /// <summary>
    /// AsyncLoadEngineJet places one jet instance at each point.
    /// </summary>
    public Transform[] enginePosList;                                                               // 引擎点
    public GameObject engineCollector;

	public float mStopDistance;

	/// <summary>
	/// True while sailing; it gates movement in Update, the engine sound loop and all three trigger
	/// handlers.
	/// </summary>
	bool mMove = false;
	float mSpeed = 0.0f;

	/// <summary>
	/// The radius of this collider marks where deceleration begins.
	/// </summary>
	SphereCollider mTargetCol;							// 星球的触发器碰撞。
	/// <summary>
	/// Read from LeadShipField in Start; it stays zero until that load step has run.
	/// </summary>
	float mInitSelfRadius;								// 主舰的最初半径。
	/// <summary>
	/// The distance to the star measured on the previous OnTriggerStay. Entering or leaving resets
	/// it to 0, so the next stay frame only records a fresh distance.
	/// </summary>
	float mColliderDis;

	/// <summary>
	/// 当前碰撞到的星球ID
	/// </summary>
	int mColStarID = 0;

	private Transform mTargetTrans;

	private GameObject mEnterStarEffect;
	private GameObject mLeaveStarEffect;
	private GameObject mPrepareTransmit;
	private GameObject mTransBegEffect;
	private GameObject mTransEndEffect;

	private GameObject mESEPrefab;
	private GameObject mLSEPrefab;
	private GameObject mPTPrefab;
	private GameObject mTBEPrefab;
	private GameObject mTEEPrefab;

    /// <summary>
    /// Held during AsyncLoadEngineJet so that overlapping calls exit at once instead of building a
    /// second collector.
    /// </summary>
    private bool engineLoadLock = false;

    /// <summary>
	/// 获得当前的朝向。用于LookAt解决。
	/// </summary>
    public static bool IsNeedLookat
    {
        get { return mIsNeedLookat; }
        set { mIsNeedLookat = value; }
    }

	public Transform TransCache
	{
		get { return transform; }
	}

	/// <summary>
	/// Runs as a coroutine. Placement and event registration happen before the first yield, so sail
	/// events can arrive while assets are still loading; the body root stays hidden until every
	/// load has finished.
	/// </summary>
	IEnumerator Start()
	{
        shipBodyRoot.gameObject.SetActive(false);

		AssetLoader al = new AssetLoader ();

        //初始变化：主舰父级，位置目标位置，角度，指向目标，监听事件，保持摄像机，飞行器。加载Mesh
        transform.parent = SpaceFlight.SpaceRoot;
        transform.position = Player.PlayerBase.Pos; // If not,when main ship is free, it will be zero.
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        SpaceFlightCamera.Target = transform;
        RegisterEvent();
        // While sailing, this places the ship on the line from the target toward Player.VecPos;
        // otherwise, if there is a target, it falls back to ResetMainShipPos.
        ReCaculateMainShipPos();
     
        // The same loader is reused, and al.obj holds only the latest result, so each prefab must
        // be read straight after its own load.
        yield return StartCoroutine (al.Load (bundleDir));
		SpaceFlight.RegResource (al.obj as GameObject);
        OnShipBodyLoaded(al.obj as GameObject);
        LeadShipField lsf = Table<LeadShipField>.GetField(Player.MainShipTabID);
		mInitSelfRadius = lsf.mShipRadius;
		yield return StartCoroutine(al.Load(transStarInDir));
		mESEPrefab = al.obj as GameObject;
		yield return StartCoroutine(al.Load(transStarOutDir));
		mLSEPrefab = al.obj as GameObject;
		yield return StartCoroutine (al.Load (transEffPrepareDir));
		mPTPrefab = al.obj as GameObject;
		yield return StartCoroutine (al.Load (transEffStartDir)); 
		mTBEPrefab = al.obj as GameObject;
		yield return StartCoroutine (al.Load (transEffEndDir));
		mTEEPrefab = al.obj as GameObject;
        // If a sail was already in progress when the scene loaded and no OnSailStart has set mMove
        // yet, the sail restarts toward the stored target.
        if (SpaceFlight.IsSailing && !mMove && Player.TargetID > 0)
        {
            SpaceFlight.Sail (Player.TargetID);
        }
        if (IsNeedLookat)
        {
            GameObject targetObj = SpaceFlight.GetDeployObject((uint)Player.TargetID);
            if (targetObj)
            {
                TransCache.LookAt(targetObj.transform.position);
            }
            IsNeedLookat = false;
        }
        // The body appears only after every effect prefab is available.
        shipBodyRoot.gameObject.SetActive(true);
        FitCameraPos();
    }

    void Update()
	{
		if (mMove && !SpaceFlight.Transmitting && mTargetTrans != null) {
		//朝向和运动没完成。
			Vector3 dir = (mTargetTrans.position - TransCache.position).normalized;

			// Each frame the ship steps speed × deltaTime along a freshly computed direction, so
			// it tracks a target that moves.
			TransCache.Translate( dir * Time.deltaTime * mSpeed, Space.World);
			FitCameraPos();
			float dis = 0;
            dis = Vector3.Distance(TransCache.position, mTargetTrans.position);
			// The slow zone begins at the target collider radius plus the ship radius. For
			// example, a radius of 20 and a ship radius of 5 start braking at 25 units.
			if (mTargetCol.radius + mInitSelfRadius >= dis) {
				mSpeed *= mSlowRate;
				if(mSpeed <= mMinSpeed) {
                    //主舰到达目的地
					TargetArrive();
                    ShutEngine();
				}
			}
			//机身和航线方向
            Quaternion tRot = Quaternion.LookRotation(mTargetTrans.position - transform.position);
            // Turns toward the target at a fraction of deltaTime × 4 per frame rather than
            // snapping to it.
            transform.rotation = Quaternion.Slerp(transform.rotation, tRot, Time.deltaTime * mRotateSpeed);
		}
        //实现主舰播放声音的逻辑
        if (mMove)
        {
            // While moving, playback restarts at 0.40 s whenever the clip stops or passes 1.6 s,
            // so only that stretch of the clip loops.
            if (!audio.isPlaying || audio.time > 1.6f)
            {
                //如果是飞行状态
                audio.time = 0.40f;
                audio.Play();
            }
        }
        else
        {
            if(audio.isPlaying)
            {
                //如果停止飞行
                audio.Stop();
            }
        }
        
	}

    /// <summary>
    /// 船体加载完毕后的回调事件
    /// </summary>
    /// <param name="obj"></param>
    void OnShipBodyLoaded(GameObject obj)
    {
        mShipBody = Instantiate(obj) as GameObject;
        mShipBody.transform.parent = shipBodyRoot;
        mShipBody.transform.localScale = Vector3.one;
        mShipBody.transform.localPosition = Vector3.zero;
        mShipBody.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // Both branches end with the ship taking the saved static rotation, which stays the
        // identity until an Unload stores a heading.
        if (mMainShipRot != Quaternion.Euler(0, 0, 0))
        {
            transform.rotation = mMainShipRot;
        }
        else
        {
            mMainShipRot = Quaternion.Euler(0, 0, 0);
        }
        transform.rotation = mMainShipRot;
        LayerTool.SetLayer(mShipBody, LayerMask.NameToLayer("Scene"));
    }

	void OnMove(Vector2 delta)
	{
        SpaceFlightCamera.MoveEvent(delta);
	}
	#region 事件函数

    /// <summary>
    /// Resolves the deploy object for Player.TargetID and passes its transform and SpaceObj sphere
    /// collider to MoveTo.
    /// </summary>
    void OnSailStart(EventArgEx arg)
    {
        uint targetID = (uint)Player.TargetID;
        GameObject targetObj = SpaceFlight.GetDeployObject(targetID);
        SpaceObj targetComp = targetObj.GetComponent<SpaceObj>();
        MoveTo(targetObj.transform, targetComp.m_SphereCol);
    }

    /// <summary>
    /// Keeps the target and mSpeed, so OnSailContinue resumes at the same speed.
    /// </summary>
    void OnSailPause(EventArgEx arg)
    {
        mMove = false;
        ShutEngine();
    }

    /// <summary>
    /// Resumes with the earlier target and speed and rebuilds the jet, which the pause destroyed.
    /// </summary>
    void OnSailContinue(EventArgEx arg)
    {
        mMove = true;
        CreateEngineJet();
    }

    void OnTransmitPrepare(EventArgEx arg)
    {
		mMove = false;
		DoTransPrepare ();
		// Invoke finds the method by its name string, so renaming OnTransPrepareEnd stops the
		// readiness report.
		Invoke ("OnTransPrepareEnd", mPrepareTransTime);
    }

	void OnTransPrepareEnd()
	{
        SpaceFlight.TransmitPrepareReady();
	}

    void OnEnterStage(EventArgEx arg)
    {
		mMove = false;
		DoTransPrepare ();
		Invoke ("OnEnterStagePrepareEnd", mPrepareStageEnterTime);
    }

	/// <summary>
	/// Ons the enter stage prepare end.
	/// </summary>
	void OnEnterStagePrepareEnd()
	{
        SpaceFlight.TransmitPrepareReady();
	}

    /// <summary>
    /// Changes neither movement nor effects; it only reports readiness after the short delay.
    /// </summary>
    void OnLeaveStage(EventArgEx arg)
    {
		Invoke ("OnLeaveStagePrepareEnd", mPrepareStageEnterTime);
    }

	void OnLeaveStagePrepareEnd ()
	{
        SpaceFlight.TransmitPrepareReady();
	}

    void OnTransEnd(EventArgEx arg)
    {
        DoTransEnd();
		mMove = false;
    }

    /// <summary>
    /// 传送或进入星点传送失败。
    /// </summary>
    /// <param name="arg"></param>
	void OnTransferFailed(EventArgEx arg)
	{
		// Removes only the prepare effect; mMove and the body's visibility stay as they are.
		if (mPrepareTransmit != null)
		{
			Destroy(mPrepareTransmit);
		}
	}

	#endregion

	#region 碰撞事件
	void OnTriggerEnter(Collider col)
	{
		Star s = col.GetComponent<Star> ();

		if (s != null) {//碰到的是星球。
			//必须执行主舰特效与相关处理。
			if (s.StarID != mColStarID && mMove)
            {//赛道中行驶的中间星球且碰撞星球ID与上一碰撞ID不同
                // Reset so that OnTriggerStay begins measuring this star afresh.
                mColliderDis = 0;
                // The destination star is skipped because arrival there is handled by the slowdown
                // in Update.
                if (s.StarID != Player.TargetID && s.m_NeedTransferEffect)
                {//该星球不是我们的目的地,需要播放进入星系特效
                    //执行进入特效。执行完后换掉主舰模型即可。
                    mColStarID = s.StarID;
                    DoTransStarIn();
                    if (mShipBody != null)
                    {
                        shipBodyRoot.gameObject.SetActive(false);
                    }
				}
			}
		}
	}

	/// <summary>
	/// A second path into the enter effect for stars that the enter callback did not trigger. It
	/// runs only while the ship closes in and is heading toward the star.
	/// </summary>
	void OnTriggerStay(Collider col)
	{
		if (mMove && mShipBody.activeSelf)
		{
            float dis = Vector3.Distance(TransCache.position, col.transform.position);
            // The first stay frame after a reset only stores the distance, because no distance is
            // below 0. For example, a stored 100 followed by a measured 95 reaches the check; a
            // measured 105 just stores 105.
            if (dis < mColliderDis)
            {
                mColliderDis = dis;
                Star s = col.GetComponent<Star>();
                if (s != null && s.StarID != Player.TargetID && s.m_NeedTransferEffect && s.StarID != mColStarID)
                {
                    bool agree = false;                                                     //进入条件是否满足

                    Vector3 shipDir = this.transform.forward.normalized;                    //主飞船方向
                    Vector3 starDir = (col.transform.position - transform.position).normalized; //主飞船与星球方向
                    float angle = Vector3.Angle(shipDir, starDir);                          //此夹角表示主飞船方向与触发器到主飞船方向的夹角
                    // Both bounds are strict, so a star at exactly 0° or at 80° or more from the
                    // ship's forward direction does not qualify.
                    if (angle > 0 && angle < 80)
                    {
                        agree = true;
                    }
                    if (agree)
                    {
                        mColStarID = s.StarID;//赋值主舰经过的星球ID
                        DoTransStarIn();
                        if (mShipBody != null)
                        {
                            shipBodyRoot.gameObject.SetActive(false);
                            mColliderDis = 0;
                        }
                    }
                }
            }
            else
            {
                mColliderDis = dis;
            }
        }
    }

	void OnTriggerExit(Collider col)
	{
        // Any collider leaving while the ship sails with its body hidden restores the body, plays
        // the leave effect and rebuilds the engine. Clearing mColStarID lets that star trigger
        // again later.
        if (mShipBody!=null&&mMove && !shipBodyRoot.gameObject.activeSelf)
        {
            DoTransStarOut();
            shipBodyRoot.gameObject.SetActive(true);
            mColliderDis = 0;
            mColStarID = 0;
        }
    }
	#endregion

	/// <summary>
	/// 初始化引擎对象-多个挂点一个喷射器
	/// </summary>
	void CreateEngineJet()
	{
        // The old collector is destroyed before the new load starts. If a load is already running,
        // the new coroutine stops at the lock and the running one builds the collector.
        if (engineCollector != null)
        {
            Destroy(engineCollector);
        }

        StartCoroutine(AsyncLoadEngineJet());
	}

    IEnumerator AsyncLoadEngineJet()
    {
        if(engineLoadLock == true)
        {
            yield break;
        }
        engineLoadLock = true;

        //读取资源
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(engineEff));

        //挂点复原
        engineCollector = new GameObject("EngineCollector");
        // The collector sits under shipBodyRoot, so hiding the body also hides the jets.
        engineCollector.transform.parent = shipBodyRoot;
        ResetTransform(engineCollector);

        for (int i = 0; i < enginePosList.Length; i++)
        {
            GameObject jet = Instantiate(al.obj) as GameObject;
            // The jet is zeroed under its engine point to take that point's pose, and is then
            // moved under the collector; setting Transform.parent keeps the world pose.
            jet.transform.parent = enginePosList[i];
            ResetTransform(jet);
            jet.transform.parent = engineCollector.transform;
        }

        LayerTool.SetLayer(engineCollector, LayerMask.NameToLayer("Scene"));

        engineLoadLock = false;
    }

    void ResetTransform(GameObject obj)
    {
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        obj.transform.localScale = Vector3.one;
    }

    void RunEngine()
    {
        if (engineCollector != null)
        {
            engineCollector.SetActive(true);
        }
    }

    /// <summary>
    /// The collector is destroyed rather than hidden, so the next CreateEngineJet loads the jet
    /// again.
    /// </summary>
    void ShutEngine()
    {
        if (engineCollector != null)
        {
            Destroy(engineCollector);
        }
    }

	public Vector3 TargetPos
	{
		get { return mTargetPos; }
	}

	/// <summary>
	/// Stores the target and starts movement. The speed comes from ShipOperate when Player has the
	/// main ship's archive; otherwise an error is logged and the speed falls back to 1.
	/// </summary>
	public void MoveTo(Transform targetTrans, SphereCollider col)
	{
		mTargetCol = col;
        mTargetTrans = targetTrans;
		mTargetPos = mTargetTrans.position;

		mMove = true;
        ShipArchive ship = Player.GetMainShip(Player.MainShipGuid);
        if (ship != null)
        {
            mSpeed = ShipOperate.GetMainShipSpeed();
            // Clears the trigger tracking so that stars on the new route all count as new.
            mColliderDis = 0;
            mColStarID = 0;
            CreateEngineJet();
        }
        else
        {
            Debug.LogError("{MainShipController}.{MoveTo}.{主舰在表格中不存在,队伍索引：" + Player.MainShipIndex + "}.{对应Team中的TabID：" + Player.MainShipTabID + "}");
            mSpeed = 1.0f;
        }
	}

	/// <summary>
	/// 从Main场景进入时重新定位到起始半径Z=40的球的边缘。
    /// 当没有主舰变量目标值、无效索引主线任务无效空岛星云时将主舰的位置设置为开始游戏时的位置。
	/// </summary>
	public void ResetMainShipPos()
	{
		Vector3 from = Vector3.zero;
        float radius = this.defaultStartRadius;
		float to = 0;
        if (Player.TargetID != 0)
        {
            MapDeployField mapDeploy = Table<MapDeployField>.GetField(Player.TargetID);
            if (mapDeploy.MapID == Player.MapID)
            {
                from = mapDeploy.pos;
                to = mapDeploy.Radius;
                int leftSec = (int)(Player.SailEndTime - Player.GetCurServerTime());
                if (leftSec <= 0)
                {
                    TransCache.position = Player.PlayerBase.Pos;
                }
                Ray r = new Ray(from, TransCache.position - from);
                Vector3 pt = r.GetPoint(radius + to);
                if (Vector3.Distance(from, TransCache.position) < to)
                {
                    r = new Ray(from, Vector3.zero - from);
                    pt = r.GetPoint(radius + to);
                }

                TransCache.position = pt;
            }
            else
            {
                TransCache.position = Player.VecPos;
            }
        }
        else
        {
            TransCache.position = Player.VecPos;
        }

		// from is still zero when there is no target on this map, so the ship then faces the world
		// origin.
		TransCache.LookAt(from);
		FitCameraPos();
	}

    /// <summary>
    /// 传送结束后重新设置主舰的位置。
    /// </summary>
    public void TransmitEndSetShipPos()
    {
        // Puts the ship at the ship radius plus the target radius from the target's centre, toward
        // Player.VecPos. For example, a target at the origin with radius 30, a ship radius of 5
        // and VecPos (100,0,0) give (35,0,0).
        if (Player.TargetID > 0)
        {
            MapDeployField mapDeploy = Table<MapDeployField>.GetField(Player.TargetID);
            Vector3 source = mapDeploy.pos;
            Vector3 target = Player.VecPos;

            Ray r = new Ray(source, target - source);
            Vector3 pt = r.GetPoint(mInitSelfRadius + mapDeploy.Radius);
            TransCache.position = pt;
            transform.LookAt(source);

        }
        else
        {
            TransCache.position = Player.VecPos;
        }

        FitCameraPos();
    }

	/// <summary>
	/// 重新计算主舰的位置主要是用于刷新时的再次计算
	/// </summary>
	public void ReCaculateMainShipPos()
	{
		// Rebuilds the sailing position from the remaining time: the distance from the target is
		// leftTime × speed + radius. For example, 10 left, a speed of 3 and a radius of 20 give 50
		// units out along the line toward Player.VecPos.
		if (SpaceFlight.IsSailing && Player.TargetID > 0) 
		{
            MapDeployField mapDeploy = Table<MapDeployField>.GetField(Player.TargetID);
			Vector3 source = mapDeploy.pos;
			Vector3 target = Player.VecPos;
			float targetRadius = (float)mapDeploy.Radius;
            float speed = ShipOperate.GetMainShipSpeed();
            uint endTime = Player.SailEndTime;
            uint leftTime = 0;
            // The check keeps leftTime at 0 once the end time has passed, instead of letting the
            // unsigned subtraction wrap around.
            if (endTime > Player.GetCurServerTime())
            {
                leftTime = endTime - Player.GetCurServerTime();
            }
			float length = leftTime*speed+targetRadius;
			Ray r = new Ray(source,target - source);
			Vector3 pt = r.GetPoint(length);
			TransCache.position = pt;
            SpaceFlight.UpdateShipPos();
		}
		else if(Player.TargetID>0)
		{
			ResetMainShipPos();
		}		

		FitCameraPos();
	}

	public void TransmitOut()
	{
		DoTransBegin();
	}

    /// <summary>
    /// 船到达星球时停下来。
    /// </summary>
    public void TargetArrive()
    {
        mMove = false;

        EventMgr.FireEvent(EventEnum.OnSailEnd);
    }

    /// <summary>
    /// 主舰的卸载相关特效回收等等。
    /// </summary>
    public void Unload()
    {
        // Saves the heading into the static field so that the next ship instance restores it.
        mMainShipRot = transform.rotation;
    }

    /// <summary>
	/// 传送，启用主舰的尾巴管道特效
	/// </summary>
	private void DoTransPrepare()
    {
        ShutEngine();
		if (mPTPrefab != null) 
        {
            // The effect is spawned at the ship and then moved under StageRoot with its world
            // position kept, so it stays where the ship was. It has no timed destroy; DoTransBegin
            // or OnTransferFailed removes it.
            mPrepareTransmit = Instantiate(mPTPrefab) as GameObject;
            mPrepareTransmit.transform.parent = transform;
			mPrepareTransmit.transform.localPosition = Vector3.zero;
            mPrepareTransmit.transform.parent = SpaceFlight.StageRoot;
            LayerTool.SetLayer(mPrepareTransmit, LayerMask.NameToLayer("Scene"));
		}

        //准备飞跃音效
        PlayNormalSound.sui_AudioSource.clip =  PlayNormalSound.ssail_TransBegin;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

	private void DoTransBegin()
	{
        if (mPrepareTransmit != null)
        {
            Destroy(mPrepareTransmit);
        }

		if (mTBEPrefab != null) 
        {
            mTransBegEffect = Instantiate(mTBEPrefab) as GameObject;
            mTransBegEffect.transform.parent = transform;
            mTransBegEffect.transform.localPosition = Vector3.zero;
            mTransBegEffect.transform.parent = SpaceFlight.StageRoot;
            LayerTool.SetLayer(mTransBegEffect, LayerMask.NameToLayer("Scene"));
            Destroy(mTransBegEffect, 2.0f);
		}
        shipBodyRoot.gameObject.SetActive(false);
	}

    private void DoTransEnd()
    {
        // The begin effect is cut short only when the map changes; otherwise its own two-second
        // destroy removes it.
        if (SpaceFlight.IsChangeMap && mTransBegEffect != null)
        {
            Destroy(mTransBegEffect);
        }

		if (mTEEPrefab != null) 
        {
            mTransEndEffect = Instantiate(mTEEPrefab) as GameObject;
			mTransEndEffect.transform.parent = transform;
			mTransEndEffect.transform.localPosition = Vector3.zero;
            mTransEndEffect.transform.parent = SpaceFlight.StageRoot;
            LayerTool.SetLayer(mTransEndEffect, LayerMask.NameToLayer("Scene"));
            Destroy(mTransEndEffect, 2.0f);
        }
        shipBodyRoot.gameObject.SetActive(true);

        //音效播放
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.ssail_TransEnd;
        PlayNormalSound.sui_AudioSource.audio.Play();

        ShutEngine();
    }

    /// <summary>
    /// 进入星球主舰施放特效
    /// </summary>
    void DoTransStarIn()
    {
        // Shares the transmit-end sound clip.
        ShutEngine();

		if (mESEPrefab != null) 
        {
            mEnterStarEffect = Instantiate(mESEPrefab) as GameObject;
            mEnterStarEffect.transform.parent = transform;
            mEnterStarEffect.transform.localPosition = Vector3.zero;
            mEnterStarEffect.transform.parent = SpaceFlight.StageRoot;
            LayerTool.SetLayer(mEnterStarEffect, LayerMask.NameToLayer("Scene"));
            Destroy(mEnterStarEffect, 2.0f);
		}
        //音效播放
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.ssail_TransEnd;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    /// <summary>
    /// 离开星球主舰施放特效
    /// </summary>
    void DoTransStarOut()
    {
		if (mLSEPrefab != null) 
        {
            mLeaveStarEffect = Instantiate(mLSEPrefab) as GameObject;
            mLeaveStarEffect.transform.parent = transform;
            mLeaveStarEffect.transform.localPosition = Vector3.zero;
            mLeaveStarEffect.transform.parent = SpaceFlight.StageRoot;
            LayerTool.SetLayer(mLeaveStarEffect, LayerMask.NameToLayer("Scene"));
            Destroy(mLeaveStarEffect, 2.0f);
		}

        // DoTransStarIn destroyed the jet, so it is rebuilt here on leaving the star.
        CreateEngineJet();
    }

    void FitCameraPos()
    {
        // Called after every position change so that the camera rig stays centred on the ship.
        if (SpaceFlightCamera.SFCamTrans != null)
        {
            SpaceFlightCamera.SFCamTrans.position = TransCache.position;
        }
    }

    #region EventMgr与Main场景接络
    /// <summary>
    /// UnRegisterEvent mirrors these eight pairs and runs in OnDestroy, so the two lists must stay
    /// matched.
    /// </summary>
    private void RegisterEvent()
    {
        EventMgr.RegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, OnTransmitPrepare);
        EventMgr.RegisterEvent(EventEnum.OnTransmitEnd, OnTransEnd);
        EventMgr.RegisterEvent(EventEnum.OnEnterStage, OnEnterStage);
        EventMgr.RegisterEvent(EventEnum.OnLeaveStage, OnLeaveStage);
        EventMgr.RegisterEvent(EventEnum.OnMsg_RetEnterMapFailed, OnTransferFailed);
        EventMgr.RegisterEvent(EventEnum.OnSailPause, OnSailPause);
        EventMgr.RegisterEvent(EventEnum.OnSailContinue, OnSailContinue);
    }

    private void UnRegisterEvent()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, OnTransmitPrepare);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitEnd, OnTransEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnEnterStage, OnEnterStage);
        EventMgr.UnRegisterEvent(EventEnum.OnLeaveStage, OnLeaveStage);
        EventMgr.UnRegisterEvent(EventEnum.OnMsg_RetEnterMapFailed, OnTransferFailed);
        EventMgr.UnRegisterEvent(EventEnum.OnSailPause, OnSailPause);
        EventMgr.UnRegisterEvent(EventEnum.OnSailContinue, OnSailContinue);
    }

    private void OnDrag(Vector2 delta)
    {
        SpaceFlightCamera.MoveEvent(delta);
    }
    #endregion

    private void OnDestroy()
    {
        UnRegisterEvent();
    }

}
