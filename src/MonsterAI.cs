/*
 * Drives one map-deployed monster. It patrols random points around its spawn position, stops and
 * turns toward the player when targeted, and hides or reappears as death, respawn and table-driven
 * visibility rules change. Start reads the tables and sets the first state, then a repeating
 * CheckIsCanShow recomputes visibility, while Update moves the monster only when mMoving is set
 * and mChatting is clear. Show and Hide load or destroy the model through the asset loader, and
 * mObjLoading keeps one request in flight. Activation and removal fire OnMonsterObjActiveChg with
 * true or false, the deploy id and the game object.
 */
using UnityEngine;
using System.Collections;
using System;

public class MonsterAI : SpaceObj {

    #region 初始化
    // Use this for initialization
    void Start() {
        Init();

        // The deploy id set on the component keys both this registration and every table lookup
        // below.
        SpaceFlight.RegisterDeploy(deployID, gameObject);
        Initilize();
    }

    void OnEnable() {
        RegisterEvents();
    }

    void OnDisable() {
        UnRegisterEvents();
    }

    public int deployID;

    public AnimationCurve speedCurve;
    public GameObject monsterBody;

    /// <summary>
    /// Read from the monster team table in Initilize; GetRandomPos picks targets up to this
    /// distance from mBasePosition.
    /// </summary>
    float mPatrolRadious;       //巡逻半径

    Vector3 mBasePosition;//基准位置
    /// <summary>
    /// mSourcePos and mTargetPos hold the previous and current patrol targets; SetTarget shifts one
    /// into the other.
    /// </summary>
    Vector3 mTargetPos = Vector3.zero;
    Vector3 mSourcePos = Vector3.zero;

    public float moveSpeed = 6;
    public float visibleCheckRate = 1;//每秒检查一次是否可见

    float mTotalDistance;
    bool mMoving = true;
    bool mDie = false;
    /// <summary>
    /// Set by StopMoving. Update only moves while this is clear, so a stopped monster stays put
    /// even though CheckIsCanShow sets mMoving back to true on every check.
    /// </summary>
    bool mChatting = false;
    bool mIsCanShow = true;
    /// <summary>
    /// True from the moment a body load is queued until BundleLoadReady attaches the body, so
    /// repeated Show calls queue at most one load.
    /// </summary>
    bool mObjLoading = false;

    bool mbRoteToPlayer = false;

    /// <summary>
    /// Stays -1 unless SetEnemyMainShipTabID is called; BundleLoadReady only applies positive
    /// values to the ship material.
    /// </summary>
    int mEnemyMainShipTabId = -1;

    #endregion

    void OnDestroy() {
        // Mirrors the true event fired in Initilize, with the same three arguments in the same
        // order.
        SpaceFlight.UnRegisterDeploy((uint)deployID);
        EventArgEx e = new EventArgEx();
        e.Add(false);
        e.Add(deployID);
        e.Add(gameObject);
        EventMgr.FireEvent(EventEnum.OnMonsterObjActiveChg, e);
    }

    #region 点击Monster事件
    void OnClick() {
        //出副本战斗点击出发
        if (FubenMgr.IsPlayerInFuben() ||
            Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch() ||
            Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend() ||
            Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben()) {
            // While this guidance step is active, clicks in instanced battles are ignored.
            if (GuidanceManager.mGuidanceID == 56) {
                return;
            }
            EventMgr.FireEvent(EventEnum.OnFubenMonsterClk, new object[] { deployID });
        } else { //太空点击出发
            // The target check runs after ClickObject, so it sees whatever target the click left
            // set.
            SpaceFlight.ClickObject((uint)deployID);
            if (Player.TargetID == deployID) {
                StopMoving();
            }
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// Handles OnSailEnd; the monster stops only when it is the player's current target.
    /// </summary>
    void MainShipArrived(EventArgEx arg) {
        if (Player.TargetID == deployID) {
            StopMoving();
        }
    }

    void BattleEndEvent(EventArgEx arg) {
    }

    /// <summary>
    /// Handles OnAttackMonsterCancel, resuming patrol only for the targeted monster.
    /// </summary>
    void OnAtakMonCancel(EventArgEx arg) {
        if (Player.TargetID == deployID) {
            ContinueMove();
        }
    }

    #endregion

    public void SetEnemyMainShipTabID(int auID) {
        mEnemyMainShipTabId = auID;
    }

    public bool NeedUI {
        // True only while the monster is dead awaiting respawn and would otherwise pass the
        // visibility checks.
        get { return mDie && mIsCanShow; }
    }

    void AsyncLoadCallBack(GameObject obj) {
        // Instantiates the loaded prefab under modelNode with an identity local transform and
        // moves it to the Scene layer.
        monsterBody = Instantiate(obj) as GameObject;
        monsterBody.transform.parent = modelNode;
        monsterBody.transform.localPosition = Vector3.zero;
        monsterBody.transform.localScale = Vector3.one;
        monsterBody.transform.localRotation = Quaternion.Euler(0, 0, 0);
        LayerTool.SetLayer(monsterBody, LayerMask.NameToLayer("Scene"));
    }

    protected override void Update() {
        if (mMoving && !mChatting) {
            // Coming within 1 unit of the target counts as arrival and picks a new random point.
            if (Vector3.Distance(transform.position, mTargetPos) < 1.0f) {
                Arrived();
            } else {
                // The monster advances along its own forward axis while turning toward the target,
                // so it travels on a curve rather than straight to the point.
                transform.position += transform.forward * moveSpeed * Time.deltaTime;

                //先取得要朝向的向量
                Quaternion targetRotation = Quaternion.LookRotation(mTargetPos - transform.position);
                // A Slerp factor of Time.deltaTime * 5 covers about 8% of the remaining angle per
                // frame at 60 fps.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
            }
        } else if (mbRoteToPlayer) {
            if (Player.TargetID == deployID) {
                Quaternion targetRotation = Quaternion.LookRotation(Player.VecPos - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
                if (transform.rotation == targetRotation) {
                    mbRoteToPlayer = false;
                }
            }
        }
    }

    public float TotalDistance { get { return mTotalDistance; } }

    public void SetTarget(Vector3 tarPos) {
        // The source is the previous target, not the current position, so TotalDistance is
        // measured target to target: from (0,0,0) to (3,0,4) it is 5.
        mSourcePos = mTargetPos;
        mTargetPos = tarPos;
        mTotalDistance = Vector3.Distance(mSourcePos, mTargetPos);
    }

    #region Monster移动方法

    public void StopMoving() {
        // Freezes patrol and starts the turn toward the player in Update.
        mChatting = true;
        mMoving = false;
        mbRoteToPlayer = true;
    }

    public void ContinueMove() {
        // Clears the stop and turn flags and resumes patrol toward the existing mTargetPos.
        mChatting = false;
        mMoving = true;
        mbRoteToPlayer = false;
    }

    #endregion

    #region 副本Monster重生方法

    public void MonsterDie() {
        Hide();

        MonsterTeamField mtf = GetTeamFromDeploy(deployID);
        mDie = true;
        // With a RebornTime of 2, the respawn runs after (2 + 1) * 60 = 180 seconds.
        Invoke("MonsterReborn", (mtf.RebornTime + 1) * 60);//重生时间，要转化为秒
    }

    public void MonsterReborn() {
        mDie = false;
        // Respawn only shows the model when the visibility checks pass; otherwise the next
        // CheckIsCanShow decides.
        if (mIsCanShow == true) {
            Show();
        }

        MonsterManager.RemoveRebornMonster(deployID);
        // Clears any stop from targeting, so a reborn monster resumes patrol once shown.
        mChatting = false;
    }

    #endregion

    #region 显示隐藏Monster方法

    public void Hide() {
        SpaceFlightUI.HideTargetName((uint)deployID);
        // The collider is disabled even when no body is loaded, so a hidden monster cannot be
        // clicked.
        m_SphereCol.enabled = false;

        if (monsterBody == null) {
            return;
        }

        UnLoadResBody();
    }

    public void Show() {
        SpaceFlightUI.ShowTargetName((uint)deployID);
        // With a body already present, Show returns before the collider line and before any new
        // load.
        if (monsterBody != null) {
            return;
        }

        Vector3 mainPos = SpaceFlight.MainShipPos;
        Vector3 monsterPos = transform.position;
        float distance = Vector3.Distance(mainPos, monsterPos);
        // The distance to the main ship is handed to the loader with the request.
        StartCoroutine(LoadResBody(distance));

        m_SphereCol.enabled = true;

    }
    #endregion

    #region 初始化方法

    void Initilize() {
        // The spawn position becomes the patrol centre and the first target, so the first Update
        // arrives at once and picks a random point.
        mBasePosition = transform.position;
        mTargetPos = mBasePosition;
        mSourcePos = mBasePosition;

        MapDeployField df = Table<MapDeployField>.GetField(deployID);
        MonsterTeamField mtf = Table<MonsterTeamField>.GetField(df.MonsterTeamID);
        mPatrolRadious = mtf.PatrolRadious;

        // A monster that MonsterManager reports as respawning starts dead and schedules
        // MonsterReborn after the time the manager returns for it.
        mDie = CheckDie();
        if (mDie) {
            Invoke("MonsterReborn", MonsterManager.GetRebornTime(deployID));
        }

        mIsCanShow = CheckShowRequirement();

        EventArgEx e = new EventArgEx();
        e.Add(true);
        e.Add(deployID);
        e.Add(gameObject);
        EventMgr.FireEvent(EventEnum.OnMonsterObjActiveChg, e);

        if (mDie == false && mIsCanShow == true) {
            mMoving = true;
            Show();
        } else {
            mMoving = false;
            Hide();
        }

        // The first check runs immediately, then repeats every visibleCheckRate seconds.
        InvokeRepeating("CheckIsCanShow", 0, visibleCheckRate);
    }
    #endregion

    #region 运动方法

    void Arrived() {
        SetTarget(GetRandomPos());
    }

    Vector3 GetRandomPos() {
        // The radius is drawn uniformly, so points cluster toward the centre, and Y stays at
        // mBasePosition.y. With radius 10 and an angle of π/2, the point lies 10 units along +X
        // from the base.
        float xRandom = UnityEngine.Random.Range(0, mPatrolRadious);
        float angleRandom = UnityEngine.Random.Range(0, Mathf.PI * 2);
        Vector3 randomPos = (new Vector3(Mathf.Sin(angleRandom) * xRandom, 0, Mathf.Cos(angleRandom) * xRandom)) + mBasePosition;
        return randomPos;
    }
    #endregion

    MonsterTeamField GetTeamFromDeploy(int dID) {
        MapDeployField df = Table<MapDeployField>.GetField(dID);
        MonsterTeamField mtf = Table<MonsterTeamField>.GetField(df.MonsterTeamID);
        return mtf;
    }

    #region AssetBundle
    IEnumerator LoadResBody(float dis) {
        // Returns without a new request while one is pending; the coroutine finishes on its first
        // step because it never waits.
        if (mObjLoading == true)
            yield break;
        mObjLoading = true;
        SpaceObjLoader.AddLoadList(bundleDir, new SpaceObjLoader.ObjCallback(BundleLoadReady), dis);
    }

    private void BundleLoadReady(GameObject obj) {
        if (obj == null) {
            return;
        }

        if (modelNode == null)
            return;

        monsterBody = NGUITools.AddChild(modelNode.gameObject, obj);
        LayerTool.SetLayer(monsterBody, LayerMask.NameToLayer("Scene"));

        // mObjLoading is cleared only after a body has been attached.
        mObjLoading = false;

        if (mEnemyMainShipTabId > 0) {
            ShipMaterial mat = monsterBody.GetComponentInChildren<ShipMaterial>();
            if (mat != null) {
                mat.SetShipTabID(mEnemyMainShipTabId);
            }
        }

        ColorAffector ca = monsterBody.GetComponent<ColorAffector>();
        // Tinting applies only when the prefab has a ColorAffector, the deploy row exists with
        // DeployType 1, and the monster row has ChangeColor set.
        if (null != ca && Table<MapDeployField>.IsHaveField(deployID)) {
            MapDeployField df = Table<MapDeployField>.GetField(deployID);
            if (df.DeployType == 1) {
                MonsterTeamField mtf = Table<MonsterTeamField>.GetField(df.MonsterTeamID);
                if (mtf != null) {
                    MonsterField monster = Table<MonsterField>.GetField(mtf.MonsterNpcID);
                    if (monster != null && monster.ChangeColor) {
                        ca.SetColor(monster.SpecialColor);
                    }
                }
            }
        }

        ApplyInitParam();
    }

    void UnLoadResBody() {
        Destroy(monsterBody);
        monsterBody = null;
    }
    #endregion

    #region CheckFunc
    bool CheckDie() {
        if (MonsterManager.CheckMonsterReborning(deployID)) {
            return true;
        }
        return false;
    }

    bool CheckShowRequirement() {
        bool bShow = true;

        uint iServerTime = Player.GetCurServerTime();

        // Seconds since midnight in server time: a server time of 90000 gives 90000 % 86400 =
        // 3600.
        uint iTime = iServerTime % (60 * 60 * 24);

        uint Sec = iTime;

        MonsterTeamField mtf = GetTeamFromDeploy(deployID);
        MonsterAIField ai = Table<MonsterAIField>.GetField(mtf.MonsterAIID);

        bool b = false;
        // The time check passes if any segment contains the time, with both ends inclusive; with
        // no segments the monster is hidden.
        foreach (TimeSeg timeSeg in ai.timeSegs) {
            if (Sec >= timeSeg.TimeFrom && Sec <= timeSeg.TimeTo) {
                b = b || true;
            } else {
                b = b || false;
            }
        }

        // Each check returns false at its first failure, so reaching the end means every check
        // passed.
        if(b) {
            bShow = bShow && b;
        } else {
            return false;
        }

        //等级检查
        if ((UInt32)Player.PlayerBase.muLevel >= ai.RequireLevel) {
            bShow = bShow && true;
        } else {
            return false;
        }

        //剧情检查
        if (Player.PlayerBase.mnStoryID >= ai.RequireStoryProgress) {
            bShow = bShow && true;
        } else {
            return false;
        }

        // 任务检查
        if (ai.RequireMission == 0) {
            bShow = bShow && true;
        } else {
            return false;
        }

        // 指挥官技能
        if (ai.RequireCmdSkill == 0 || 
            CommanderOpeater.IsHaveCommanderSkill(ai.RequireCmdSkill)) {
            bShow = bShow && true;
        } else {
            return false;
        }
       

        //距离检查
        Vector3 mainPos = SpaceFlight.MainShipPos;
        Vector3 monsterPos = transform.position;
        float distance = Vector3.Distance(mainPos, monsterPos);
        // Because visibility depends on the main ship being within RequireDistance, the periodic
        // check shows or hides monsters as the ship moves.
        if (distance <= ai.RequireDistance) {
            bShow = bShow && true;
        } else {
            return false;
        }

        return bShow;
    }

    void CheckIsCanShow() {
        // Invoke callbacks still run on a disabled component, so this guard stops visibility
        // changes while it is disabled.
        if(!enabled) {
            return;
        }
        mIsCanShow = CheckShowRequirement();
        // Repeated calls are tolerated: Show returns early once a body is loaded, and LoadResBody
        // ignores calls while a load is pending.
        if (mDie == false && mIsCanShow == true) {
            mMoving = true;
            Show();
        } else {
            mMoving = false;
            Hide();
        }
    }
    #endregion

    #region Register
    void RegisterEvents() {
        // Paired with UnRegisterEvents in OnDisable, so these handlers only run while the
        // component is enabled.
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, MainShipArrived);
        EventMgr.RegisterEvent(EventEnum.OnBattleEnd, BattleEndEvent);
        EventMgr.RegisterEvent(EventEnum.OnAttackMonsterCancel, OnAtakMonCancel);
    }

    void UnRegisterEvents() {
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, MainShipArrived);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, BattleEndEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAttackMonsterCancel, OnAtakMonCancel);
    }

    void OnDrag(Vector2 delta) {
        // Passes drag deltas on the monster to the space flight camera.
        SpaceFlightCamera.MoveEvent(delta);
    }
    #endregion
}
