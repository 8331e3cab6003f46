/*
 * Client-side controller for the alliance battle activity (activity 3), kept as a lazily created
 * singleton. A static Update tick, throttled to about once a second, watches when the activity
 * starts and ends and, inside one-minute windows after the configured start and end times, clears
 * the player's first star ID or asks the server for the battle result. Most other methods either
 * build a CGAllianceBattle message with a type tag and send it, or act on replies already stored
 * in AllianceBattleDataBase by showing UI, tips or events. Several fields carry a value from a
 * request to its reply handler: mTempStarID, mTryToKickGUID, mWaitToOpen and tempEnemyGUID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllianceBattleMgr
{
    #region 变量

    /// <summary>
    /// Star ID saved by SetTargetStar or RequestTargetStarInfoEx and read later by SetTargetSucess
    /// and TargetStarAllianceInfoReady. It holds only the most recent request.
    /// </summary>
    private int mTempStarID;
    /// <summary>
    /// Set by RequestOpenTroopUI so that ShowTroopUI opens the troops UI only when this manager
    /// asked for team data to open it.
    /// </summary>
    private bool mWaitToOpen;

    private AllianceBattleMsgType mAllianceEnemyResult;
    /// <summary>
    /// GUID of the member named in the last KickOff, kept until KickOffOk or KickOffFailed resets
    /// it to 0. Only one pending kick is tracked, so a second KickOff replaces the first.
    /// </summary>
    private uint mTryToKickGUID;

    /// <summary>
    /// Blocks BattleResultCheck once it is true. Only the public IsChecked setter writes it in this
    /// class.
    /// </summary>
    private bool mIsChecked;

	//记数器
	private float mTimeCounter;

    /// <summary>
    /// Whether the activity was running at the last tick. UpdateBeginEndFlag compares it with the
    /// current state to detect the activity starting.
    /// </summary>
    private bool bBeginCheck;
    /// <summary>
    /// Whether the activity was not running at the last tick. It is used to detect the activity
    /// ending.
    /// </summary>
    private bool bEndCheck;
    /// <summary>
    /// Raised when the activity starts and consumed by TryCleanAllStarID.
    /// </summary>
    private bool bNeedReqBegin;
    /// <summary>
    /// Raised when the activity ends and consumed by RequestTimeOk.
    /// </summary>
    private bool bNeedReqEnd;

    #endregion

    #region 单例

    /// <summary>
    /// The instance is created on the first read of Instance. Clear replaces it with a fresh
    /// object, which resets every field.
    /// </summary>
    private static AllianceBattleMgr mInstance = null;

    public static AllianceBattleMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AllianceBattleMgr();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Each call adds Time.deltaTime inside CountTime, so if this runs every frame the three checks
    /// below run roughly once per second. UpdateBeginEndFlag runs first because the two checks
    /// after it read the flags it raises.
    /// </summary>
    public static void Update()
    {
		//超过一定时间做
        if (!Instance.CountTime())
        {
            return;
        }

        // The begin and end flags must be refreshed before the checks that consume them. Otherwise
        // a start or end seen this tick would only be acted on a second later.
        Instance.UpdateBeginEndFlag();
        Instance.BattleBeginCheck();
        Instance.BattleResultCheck();
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// Leaves every field at its default (0, false), so the first UpdateBeginEndFlag treats the
    /// previous state as neither fighting nor not fighting.
    /// </summary>
    public AllianceBattleMgr()
    {
    }

    #endregion

    #region 成员方法
    public AllianceBattleMsgType AllianceEnemyResult
    {
        get { return mAllianceEnemyResult; }
        set { mAllianceEnemyResult = value; }
    }

    public bool IsChecked
    {
        get { return mIsChecked; }
        set { mIsChecked = value; }
    }

    /// <summary>
    /// 更新开始与结束的状态
    /// </summary>
    void UpdateBeginEndFlag()
    {
		//判断是否开始了此活动
        if (!bBeginCheck && CheckIsFighting())
        {
            bNeedReqBegin = true;
        }

        // Stored after the edge test so the next tick compares against this tick's state.
        bBeginCheck = CheckIsFighting();

		//判断是否此活动结束
        if (!bEndCheck && !CheckIsFighting())
        {
            bNeedReqEnd = true;
        }

        // Stored as the negation so that the test above fires on the transition into the
        // not-fighting state.
        bEndCheck = !CheckIsFighting();
    }

    /// <summary>
    /// 战斗结果检查
    /// </summary>
    public void BattleResultCheck()
    {
        //未上线
        if (Player.PlayerBase.muGUID == uint.MaxValue || Player.PlayerBase.muGUID == 0)
        {
            return;
        }

        //已经检查过
        if (mIsChecked) return;

        //判断请求时间
        if (!InRequestTime())
        {
            return;
        }

        // Consumes bNeedReqEnd, so later ticks in the same window return here and no duplicate
        // request follows.
        if (!RequestTimeOk())
        {
            return;
        }

        //地面站未开启
        if (!ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_ALNBAT))
        {
            return;
        }

        //请求到结束时间
        RequestAllianceBattleResult();
    }

    /// <summary>
    /// When the player enters the start window still holding a first star ID above 0, that ID is
    /// reset to 0. This runs only once per detected start.
    /// </summary>
    private void BattleBeginCheck()
    {
        if (Player.PlayerBase.mStarID[0] <= 0) return;

        if (!InRequestBeginTime())
        {
            return;
        }

        //有大于0的星球，说明进入活动时间的时候已经占领星球
        TryCleanAllStarID();
    }

    /// <summary>
    /// Clears only the first entry of mStarID and lowers bNeedReqBegin. It does nothing if no start
    /// was detected since the last clear.
    /// </summary>
    void TryCleanAllStarID()
    {
        if (bNeedReqBegin)
        {
            Player.PlayerBase.mStarID[0] = 0;
            bNeedReqBegin = false;
        }
    }

    /// <summary>
    /// One-shot read of bNeedReqEnd: it returns true once and clears the flag.
    /// </summary>
    private bool RequestTimeOk()
    {
        if (bNeedReqEnd)
        {
            bNeedReqEnd = false;
            return true;
        }

        return false;
    }

	/// <summary>
	/// 一定间隔计时
	/// </summary>
    private bool CountTime()
    {
        // muGUID is unsigned, so "<= 0" means exactly 0. While not logged in, the counter does not
        // advance.
        if (Player.PlayerBase.muGUID <= 0 || Player.PlayerBase.muGUID == uint.MaxValue) return false;
        mTimeCounter += Time.deltaTime;

        // Strictly more than one second must have built up. The counter resets to 0, so any
        // overshoot is dropped. Example: at 0.016 s per frame it passes 1.0 on the 63rd call
        // (about 1.008 s), and the next period starts again from 0.
        if (mTimeCounter > 1.0f)
        {
            mTimeCounter = 0.0f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 请求时间检查
    /// </summary>
    /// <returns></returns>
    private bool InRequestTime()
    {
        // Converts server time into the server's time zone and reduces it to seconds since
        // midnight. Example: 21:00:30 gives 75630.
        DateTime curTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        int nowSecond = curTime.Hour * 60 * 60 + curTime.Minute * 60 + curTime.Second;

        // The activity must be configured for this weekday. DayOfWeek is passed as its integer
        // value, where Sunday is 0.
        if (!ActivityOpenLogic.IsOpenWeek(3, (int)curTime.DayOfWeek))
        {
            return false;
        }

        ActivityOpenField activityOpenField = Table<ActivityOpenField>.GetField(3);
        // The table's first end time is multiplied by 60, so it is treated as minutes after
        // midnight. Example: 1260 gives 75600, which is 21:00:00.
        int nBegin = activityOpenField.marrEndTime[0] * 60; ;
        int nEnd = nBegin + 60;

        // Both bounds are exclusive, so the window covers seconds 1 to 59 after the end time. In
        // the 1260 example that is 21:00:01 through 21:00:59.
        if (nowSecond > nBegin && nowSecond < nEnd)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same window test as InRequestTime, but it starts from the first configured start time of
    /// activity 3 instead of the end time.
    /// </summary>
    private bool InRequestBeginTime()
    {
        DateTime curTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        int nowSecond = curTime.Hour * 60 * 60 + curTime.Minute * 60 + curTime.Second;

        if (!ActivityOpenLogic.IsOpenWeek(3, (int)curTime.DayOfWeek))
        {
            return false;
        }

        ActivityOpenField activityOpenField = Table<ActivityOpenField>.GetField(3);
        int nBegin = activityOpenField.marrStartTime[0] * 60; ;
        int nEnd = nBegin + 60;

        if (nowSecond > nBegin && nowSecond < nEnd)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    public void Clear()
    {
        mInstance= null;
        mInstance = new AllianceBattleMgr();

        AllianceBattleDataBase.Instance.Clear();
    }

    #region 网络请求数据
    /// <summary>
    /// 请求更新数据
    /// </summary>
    public void RequestAllTeamData()
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLCAPTAINC_CRC;
        msg.MsgBody.m_AllianceBatCRCMsg.m_uCRC = GetAllBaseInfoCRC();

        Player.SendMessage(msg);
    }

	/// <summary>
	/// 请求更新队伍数据
	/// </summary>
    public void RequestTeamData(uint guid)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_CRC;
        msg.MsgBody.m_AlnBatTeamMsg.m_uTeamGUID = guid;

		//老数据CRC
        ALNAllTeamData data = AllianceBattleDataBase.Instance.GetCurrentTeamData();
		if (data != null)
		{
			msg.MsgBody.m_AlnBatTeamMsg.m_AllianceBatCRCMsg.m_uCRC = data.GetTeamCRC();
		}

        Player.SendMessage(msg);
    }

    /// <summary>
    /// Copies the local TeamGUIDs order into the message array from index 0 and sends it as a
    /// position change. The copy requires the message array to be at least as long as TeamGUIDs.
    /// </summary>
    public void UploadTeamData()
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEM_CHANGEPOS;
        AllianceBattleDataBase.Instance.TeamGUIDs.CopyTo(msg.MsgBody.m_AlnBatShipPosMsg.m_uGUID, 0);

        Player.SendMessage(msg);
    }

    /// <summary>
    /// 加入某个队伍
    /// </summary>
    public void JoinTeam(uint guid)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_ADD;
        msg.MsgBody.m_uGUID = guid;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// 离开队伍
    /// </summary>
    public void LeaveTeam()
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_EXIT;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// 踢人
    /// </summary>
    public void KickOff(uint guid)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_KICK;
        msg.MsgBody.m_uGUID = guid;

        Player.SendMessage(msg);
        mTryToKickGUID = guid;
    }

    /// <summary>
    /// Drops the remembered member from local data, then resets the pending GUID to 0.
    /// </summary>
    public void KickOffOk()
    {
        AllianceBattleDataBase.Instance.RemoveTeamMateData(mTryToKickGUID);
        mTryToKickGUID = 0;
    }

    public void KickOffFailed()
    {
        mTryToKickGUID = 0;
    }

    /// <summary>
    /// Linear scan of the local teammate dictionary for an entry whose base GUID equals the
    /// player's own GUID.
    /// </summary>
    public bool IsMyselfInTeam()
    {
        Dictionary<uint, ALNTeamMateData>.Enumerator enumertor = AllianceBattleDataBase.Instance.TeamMateDatas.GetEnumerator();
        while (enumertor.MoveNext())
        {
            if (enumertor.Current.Value.m_ALNTeamBaseData.m_uGUID == Player.PlayerBase.muGUID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A team counts as full at 5 or more locally held teammates.
    /// </summary>
    public bool IsTeamFull()
    {
        return AllianceBattleDataBase.Instance.TeamMateDatas.Count >= 5;
    }

    /// <summary>
    /// 活动是否开启中
    /// </summary>
    /// <returns></returns>
    public bool CheckIsFighting()
    {
        uint time = Player.GetCurServerTime();
        bool bOk = ActivityMgr.CheckActivityEnable(3, time);
        return bOk;
    }

    /// <summary>
    /// 设置攻击的星球
    /// </summary>
    /// <param name="starID"></param>
    public void SetTargetStar(int starID)
    {
        mTempStarID = starID;
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLSELECT_STAR;
        msg.MsgBody.m_uAttStarID = starID;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// Stores the saved star ID as the attack star. If another request changed mTempStarID in
    /// between, that later value is stored.
    /// </summary>
    public void SetTargetSucess()
    {
        //本地保存为攻击目标
        AllianceBattleDataBase.Instance.AttackStarID = mTempStarID;
    }

    /// <summary>
    /// CRC，重新请求敌军编队
    /// </summary>
    public void RequestNewEnemy(int starID)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_ATTTEAM;
        msg.MsgBody.m_AlnBatEnemyTeamCRCMsg.m_nAttStarID = starID;
        msg.MsgBody.m_AlnBatEnemyTeamCRCMsg.m_uCRC = GetEnemyTeamCRC();

        MapDeployField tempField = Table<MapDeployField>.GetField(starID);
        if (tempField.DeployType != (int) DEPLOY_TYPE.AllianceStar)
        {
            Debug.LogError("错误的星球ID " + starID);
            return;
        }

        Player.SendMessage(msg);
    }


    /// <summary>
    /// Plain sum of each enemy team's CRC plus its m_uDie value, with null entries skipped.
    /// Different data can produce the same total, and uint addition wraps around in an unchecked
    /// context.
    /// </summary>
    uint GetEnemyTeamCRC()
    {
        uint crc = 0;
        foreach (AlnBatEnemy batEnemy in AllianceBattleDataBase.Instance.GetAllEnemyTeam())
        {
            if (batEnemy == null) continue;

            crc += batEnemy.m_ALNAllTeamData.GetTeamCRC();
            crc += batEnemy.m_uDie;
        }

        return crc;
    }

    /// <summary>
    /// 根据选中的星球ID请求该星球的情报（用于面板更新）
    /// </summary>
    /// <param name="nStarID">目标星球ID</param>
    public void RequestTargetStarInfo(int nStarID)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_ALNBASEDATA;
        msg.MsgBody.m_uAttStarID = nStarID;

        MapDeployField tempField = Table<MapDeployField>.GetField(nStarID);
        if (tempField.DeployType != (int)DEPLOY_TYPE.AllianceStar)
        {
            Debug.LogError("错误的星球ID " + nStarID);
            return;
        }

        Player.SendMessage(msg);
    }

    /// <summary>
    /// 请求远程pve数据
    /// </summary>
    public static void RequestBatPveDataMsg()
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_PVEDATA;
        msg.MsgBody.m_AllianceBatCRCMsg.m_uCRC = AllianceManager.GetAllianceData().mSelfMember.GetCRC();
        Player.SendMessage(msg);
    }

    /// <summary>
    /// 根据选中的星球ID请求该星球的情报（用于面板打开）
    /// </summary>
    /// <param name="nStarID">目标星球ID</param>
    public void RequestTargetStarInfoEx(int nStarID)
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestStarInfo);
        WaitUpdate.ShowWaitUpdate(str);

        mTempStarID = nStarID;
        //开启星球情报界面
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte) AllianceBattleMsgType.CG_ALL_ALNBASEDATAEX;
        msg.MsgBody.m_uAttStarID = nStarID;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// Enemy GUID set by Attack (or through CurrentEnemyGUID) and used by BeatPlayer to flag that
    /// enemy as beaten.
    /// </summary>
    uint tempEnemyGUID;
    public uint CurrentEnemyGUID
    {
        get
        {
            return tempEnemyGUID;
        }
        set
        {
            tempEnemyGUID = value;
        }
    }

    /// <summary>
    /// 进攻某个玩家
    /// </summary>
    public void Attack(int nStarID, uint nPlayerGUID)
    {
        BattleDelegate.BattleStart(new AllianceBattleCommand() { mStarID = nStarID, mTargetGUID = nPlayerGUID});
        tempEnemyGUID = nPlayerGUID;
    }

    public void BeatPlayer()
    {
        AllianceBattleDataBase.Instance.SetBeatenFlag(tempEnemyGUID);
    }


    /// <summary>
    /// 请求某个军团某个成员编队数据
    /// </summary>
    public void RequestTeamDataByMyGUID(uint muGUID)
    {
        AllianceBattleDataBase.Instance.IsMyTeamReady = false;
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALLTEAM_CRC;
        msg.MsgBody.m_AlnBatTeamMsg.m_uTeamGUID = muGUID;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// True when the given GUID equals the current leader GUID held in the data store, including
    /// when both are 0.
    /// </summary>
    public bool IsLeader(uint muGUID)
    {
        uint leaderId = AllianceBattleDataBase.Instance.GetCurLeaderGUID();
        if (leaderId == muGUID)
        {
            return true;
        }

        return false;
    }

    #region 战报

    /// <summary>
    /// 请求战报列表
    /// </summary>
    public void RequestRecList(int nPage, bool bAttack)
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestBattleInfo);
        WaitUpdate.ShowWaitUpdate(str);

        byte attType = 0;
        if (bAttack)
        {
            attType = 1;
        }
        else
        {
            attType = 0;
        }

        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_BASEVIDEO;
        msg.MsgBody.m_AlnBatAskBaseVideoMsg.m_uAttOrDef = attType;
        msg.MsgBody.m_AlnBatAskBaseVideoMsg.m_uIndex = (byte)nPage;
        Player.SendMessage(msg);
    }

    /// <summary>
    /// Hands the record index and side to a battle command. The actual replay data arrives later
    /// and goes to PlayRecord.
    /// </summary>
    public void RequestRecord(int nIndex, bool bAttack)
    {
        BattleDelegate.BattleStart(new AllianceRecordCommand() { nCount = nIndex, bAttack = bAttack });
    }

	/// <summary>
	/// 根据服务器传回来的数据来进行回放
	/// </summary>
    public void PlayRecord(AlnBatVideoDataMsg m_AlnBatVideoDataMsg)
    {
        BattleDataPacket packet = new BattleDataPacket();
        packet.m_DeployID = (uint) m_AlnBatVideoDataMsg.m_AlnBatVideo.m_BaseData.m_nStarID;
        packet.mRandSeed = m_AlnBatVideoDataMsg.m_AlnBatVideo.m_uRandSeed;

        packet.LogicType = BattleLogicType.BT_ALLIANCE;

        AlnShipMemory[] attShipMems = new AlnShipMemory[5];
        BitFlag attFlag = new BitFlag(8);
        // Recorded entries are placed by their server position, not by their array order. Null
        // entries leave their slot empty and their flag bit unset.
        for (int i = 0; i < attShipMems.Length; i++)
        {
            if (m_AlnBatVideoDataMsg.m_AlnBatVideo.m_AttTeamData[i] == null)
            {
                continue;
            }

            ALNTeamMateData tempData = m_AlnBatVideoDataMsg.m_AlnBatVideo.m_AttTeamData[i];

            int nIndex = Position2Index(tempData.m_uPos);

            // Example: an attacker with m_uPos 7 lands in slot 4 with bit 4 set.
            attShipMems[nIndex] = tempData.m_ShipMemory;
            attFlag.SetBit(nIndex, true);
        }

        packet.m_SelfData.m_BattleAllianceSelfData.m_ShipMems = attShipMems;
        packet.m_SelfData.m_BattleAllianceSelfData.m_ShipFlag = attFlag;
        // The attacking side uses battle type 2 and the defending side, below, uses 3.
        packet.m_SelfData.m_BattleType = 2;

        AlnShipMemory[] defShipMems = new AlnShipMemory[5];
        BitFlag defFlag = new BitFlag(8);
        for (int i = 0; i < attShipMems.Length; i++)
        {
            if (m_AlnBatVideoDataMsg.m_AlnBatVideo.m_DefTeamData[i] == null)
            {
                continue;
            }

            ALNTeamMateData tempData = m_AlnBatVideoDataMsg.m_AlnBatVideo.m_DefTeamData[i];
            int nIndex = Position2Index(tempData.m_uPos);
            defShipMems[nIndex] = tempData.m_ShipMemory;
            defFlag.SetBit(nIndex, true);
        }

        packet.m_EnemyData.m_AllianceEnemyData.m_ShipMems = defShipMems;
        packet.m_EnemyData.m_AllianceEnemyData.m_ShipFlag = defFlag;
        packet.m_EnemyData.m_BattleType = 3;

        BG_BattleManager mgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        // The battle manager is cleaned before the balance is generated from the packet, so no
        // state from the previous battle is mixed in.
        mgr.Clean();

        BattleManager.Balance = BG_BattleGenerator.GenerateClientBalance(packet);
        BattleManager.Drops.Clear();
        BattleDelegate.OnBattleReady();
    }

    /// <summary>
    /// 服务器位置是从1-3，4-6，7-9.转换成数组
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private int Position2Index(int pos)
    {
        int[] posMap = new int[5] { 1, 2, 3, 4, 7 };

        for (int i = 0; i < posMap.Length; i++)
        {
            if (posMap[i] == pos)
            {
                return i;
            }
        }

        return 0;
    }
    #endregion
    /// <summary>
    /// 根据ID获取设计师战力
    /// </summary>
    /// <param name="nID">设计师表格ID</param>
    public int GetMonsterAllianceForce(int nID)
    {
        int battleforce = 0;
        AllianceBattleField monsterField = Table<AllianceBattleField>.GetField(nID);

        foreach (int nLegionID in monsterField.AllianceTeams)
        {
            MonsterTeamField teamField = Table<MonsterTeamField>.GetField(nLegionID);

            for (int i = 0; i < teamField.MonsterIDs.Length; i++)
            {
                int teamMemberID = teamField.MonsterIDs[i];
                if (teamMemberID > 0)
                {
                    MonsterField teamMemberField = Table<MonsterField>.GetField(teamMemberID);
                    battleforce += teamMemberField.battleForce;
                }
            }
        }

        return battleforce;
    }

    #region 领奖与活动结算

    /// <summary>
    /// 请求奖励列表
    /// </summary>
    public void RequestAwardList()
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestAwardList);
        WaitUpdate.ShowWaitUpdate(str);

        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_RANKING;

        Player.SendMessage(msg);
    }

    public void RequeseAlnPvePoint(byte uCount)
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte) AllianceBattleMsgType.CG_ALL_PVESORT;
        msg.MsgBody.m_PveSortIndex = uCount;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// Both the fight-reward and attack-reward result types open the award list UI. Every other
    /// result type does nothing.
    /// </summary>
    public void HandleRankResult()
    {
        AlnBatBaseRankMsg data = AllianceBattleDataBase.Instance.GetAllianceRankData();
        AlnResType type = (AlnResType)data.m_nRes;

        switch (type)
        {
            case AlnResType.TYPE_FIGHTREWARD:
                {
                    ShowAwardList();
                }break;
            case AlnResType.TYPE_ATTREWARD:
                {
                    ShowAwardList();
                }break;
            default:
                {

                }break;
        }
    }

    /// <summary>
    /// 领取奖励成功
    /// </summary>
    public void RankRewardSucc()
    {
        AlnBatBaseRankMsg data = AllianceBattleDataBase.Instance.GetAllianceRankData();
        AllianceBattleRewardField tempField;
 
        AlnResType type = (AlnResType)data.m_nRes;
        switch (type)
        {
            case AlnResType.TYPE_FIGHTREWARD:
                {
                    AddRandReward();
                    // Set before the panel is shown so that later reads of the rank data see the
                    // normal state and not a pending reward.
                    data.m_nRes = 1;//alliance归零重置为正常显示进度条
                    AllianceBattleDataBase.Instance.GetAllTeamInfo().m_uCanReward = 0;
                    tempField = Table<AllianceBattleRewardField>.GetField(2);
                    PublicReward.AddBegin();
                    for (int i = 0; i < tempField.m_Money.Length; i++)
                    {
                        if (tempField.m_Money[i] > 0)
                        {
                            PublicReward.AddItem(TopUpAwardType.eMoney, i, tempField.m_Money[i]);
                        }
                    }
                    PublicReward.AddEnd();
                    PublicReward.Show();
                    
                    CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ALLIANCEBATTLE);
                }
                break;
            default:
                {

                }
                break;
        }

        Singleton<ActivityUI_AwardsLogic>.Instance().CheckAllianceBattleAwardData();
    }

    /// <summary>
    /// 奖励进提示界面，添加到奖励仓库
    /// </summary>
    void AddRandReward()
    {
        CostAndGetTipDataList tipData = new CostAndGetTipDataList();
        tipData.Clear();
        AllianceBattleRewardField tempField = Table<AllianceBattleRewardField>.GetField(2);

        for (int i = 0; i < tempField.m_Money.Length; i++)
        {
            Player.PlayerBase.AddCurrency((CurrencyType)i, (uint)tempField.m_Money[i]);
            tipData.AddMoney((CurrencyType)i, (uint)tempField.m_Money[i]);
        }

        int itemid = tempField.m_ItemID;
        if (itemid > 0)
        {
            int count = tempField.m_ItemCount;
            if (ItemOperate.AddNewItem((uint)itemid, (uint)count))
            {
                tipData.AddItem(itemid, (uint)count);
            }
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_GetAllianceBattle, tipData);
    }

    #endregion
    /// <summary>
    /// Returns 0 for every point value.
    /// </summary>
    public int GetRankID(int uPoint)
    {
        return 0;
    }

    /// <summary>
    /// The GameObject argument is not read. The method closes the verification UI before sending
    /// the award request.
    /// </summary>
    void RequestDefAward(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        RequestAward();
    }

	/// <summary>
	/// 未参加地面战请求出错
	/// </summary>
	public void NotJoinBattle()
	{
		string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_NotJoinBattle);
		CommonTip.PushMsg(str);		
	}

	
    /// <summary>
    /// 显示奖励列表
    /// </summary>
    public void ShowAwardList()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.FormationFightAwardUI);
    }

	/// <summary>
	/// 是否星球正在攻击中
	/// </summary>
	/// <param name="starID">星球索引</param>
	public bool IsAttackingStar(int starID)
	{
		if (!CheckIsFighting())
		{
			return false;
		}

		if (starID <= 0 || AllianceBattleDataBase.Instance.AttackStarID <= 0)
		{
			return false;
		}

		if (starID == AllianceBattleDataBase.Instance.AttackStarID)
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// 是否是防守的星球
    /// </summary>
    /// <param name="starID"></param>
    /// <returns></returns>
    public bool IsDefenceStar(int starID)
    {
        if (!CheckIsFighting())
        {
            return false;
        }

        int nStarID = AllianceBattleDataBase.Instance.CurrentAllianceStarID();

        return starID == nStarID;
    }

    /// <summary>
    /// The reverse of IsDefenceStar: a match with the current alliance star counts only while the
    /// activity is not running.
    /// </summary>
    public bool IsOccupyingStar(int starID)
    {
        if (CheckIsFighting())
        {
            return false;
        }

        //活动结束
        int nStarID = AllianceBattleDataBase.Instance.CurrentAllianceStarID();

        if (nStarID == starID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 显示战报列表
    /// </summary>
    public void ShowRecordList()
    {
        if (null == UIMgr.GetInstence().GetUIObject(PathConfig.FormationavUI))
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FormationavUI);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnAllianceBattle_RecBaseDataReady);
        }
        
    }

    public void VideoListEmpty()
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_VideoListEmpty);
        CommonTip.PushMsg(str);
    }

    /// <summary>
    /// Takes the last positive star ID in the result. Example: [0, 12, 0, 30] gives 30. A star
    /// means success: a success tip with its deploy name, the attack star reset and the can-reward
    /// count copied from the result. With no star, only result 2 gives a tip. The end event and the
    /// award recheck always run.
    /// </summary>
    public void AllianceBattleResultReady()
    {
        AlnBatBaseResMsg batResult = AllianceBattleDataBase.Instance.GetAllianceBattleResult();

        string str = string.Empty;
        int nStarID = 0;

        for (int i = 0; i < batResult.m_nStarID.Length; i++)
        {
            if (batResult.m_nStarID[i] > 0)
            {
                nStarID = batResult.m_nStarID[i];
            }
        }

        if (nStarID > 0)
        {
            MapDeployField tempField = Table<MapDeployField>.GetField(nStarID);
            str = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttSucess), tempField.DeployName);
            AllianceBattleDataBase.Instance.GetAllTeamInfo().m_nAttStarID = 0;
            AllianceBattleDataBase.Instance.GetAllTeamInfo().m_uCanReward = batResult.m_uCanReward; // 由于之前的服务器参数更改，需再次赋服务器值
            
        }
        else
        {
            if (batResult.m_nRes == 2)
            {
                str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AllianceBattleNotWin);
            }
        }

        if (!string.IsNullOrEmpty(str))
        {
            CommonTip.PushMsg(str);
        }
		
		EventMgr.FireEvent(EventEnum.OnAllianceBattle_AlnBatEnd);

        Singleton<ActivityUI_AwardsLogic>.Instance().CheckAllianceBattleAwardData();
    }

    public void AllianceBattle_ActivityEnd()
    {
        RequestAllianceBattleResult();
    }

    /// <summary>
    /// Players with alliance ID 0 send nothing, so this is a no-op outside an alliance.
    /// </summary>
    public void RequestAllianceBattleResult()
    {
        if (Player.PlayerBase.muAllianceID == 0)
        {
            return;
        }

        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_BATBASERES;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// 请求联军作战信息
    /// </summary>
    public void RequestAllianceFightInfo()
    {
        if (Player.TargetID > 0)
        {
            string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestTeamInfo);
            WaitUpdate.ShowWaitUpdate(str);

            RequestTeamDataByMyGUID(Player.PlayerBase.muGUID);

            int nClickStarID = (int) SpaceFlight.ClickedID;
            if (nClickStarID > 0)
            {                
                RequestNewEnemy(Player.TargetID);
                RequestTargetStarInfo(Player.TargetID);
                RequestBatPveDataMsg();
            }
            else if (Player.TargetID == AllianceBattleDataBase.Instance.AttackStarID && !SpaceFlight.Sailing)
            {
                RequestNewEnemy(Player.TargetID);
                RequestTargetStarInfo(Player.TargetID);
                RequestBatPveDataMsg();
            }
            else
            {
                WaitUpdate.CloseWaitUpdate();
                str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestInfoFaild);
                CommonTip.PushMsg(str);
            }
        }
    }

    /// <summary>
    /// Hides the begin UI first when it exists, then shows the fight UI.
    /// </summary>
    public void ShowFightUI()
    {
        //从之前打开的界面
        if (null != UIMgr.GetInstence().GetUIObject(PathConfig.FormationBeginUI))
        {
            UIMgr.GetInstence().HideUI(PathConfig.FormationBeginUI);
        }

        UIMgr.GetInstence().ShowUI(PathConfig.FormationFightUI);
    }

    /// <summary>
    /// Handles the star info reply for RequestTargetStarInfoEx. The star ID is copied before
    /// mTempStarID may be reset. An attackable star becomes the attack star. In the space scene,
    /// while targeting that attack star, not sailing and during the activity, it moves straight to
    /// fight info; in every other case it opens the begin UI.
    /// </summary>
    public void TargetStarAllianceInfoReady()
    {
        int nStarID = mTempStarID;
        AlnBatAllBaseMsg bMsg = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        if (bMsg.m_uIsAtt > 0)
        {
            AllianceBattleDataBase.Instance.AttackStarID = mTempStarID;

        }
        else
        {
            mTempStarID = 0;
        }


        if (SpaceFlight.IsSpaceScene)
        {
            if (Player.TargetID > 0 && !SpaceFlight.IsSailing && nStarID == AllianceBattleDataBase.Instance.AttackStarID
                    && CheckIsFighting() && Player.TargetID == AllianceBattleDataBase.Instance.AttackStarID)
            {
                RequestAllianceFightInfo();
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.FormationBeginUI);
            }
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FormationBeginUI);
        }
    }

    /// <summary>
    /// Returns false when no base info is held, and true for any positive team flag.
    /// </summary>
    public bool IsMeInTeam()
    {
        AlnBatAllBaseMsg data = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        if (data == null) return false;

        return data.m_uIsHaveTeam > 0;
    }

    /// <summary>
    /// A captain flag of 0 or 255 counts as not captain.
    /// </summary>
    public bool IsMySelfLeader()
    {
        AlnBatAllBaseMsg data = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        byte bCaption = data.m_uIsCaptain;

        if (bCaption == 0 || bCaption == 255) return false;
        return bCaption > 0;
    }

    /// <summary>
    /// Same as IsMeInTeam but a flag value of 255 counts as not in a team. It does not test for
    /// missing base info.
    /// </summary>
    public bool IsMySelfInTeamEx()
    {
        AlnBatAllBaseMsg data = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        byte bInTeam = data.m_uIsHaveTeam;

        if (bInTeam == 0 || bInTeam == 255) return false;
        return bInTeam > 0;
    }

    /// <summary>
    /// A leader GUID of 0 or uint.MaxValue means no leader, so the result is false even if the
    /// player's own GUID has one of those values.
    /// </summary>
    public bool IsMySelfLeaderEx()
    {
        uint uLeaderGUID = AllianceBattleDataBase.Instance.GetTeamLeaderGUID();

        if (uLeaderGUID == 0 || uLeaderGUID == uint.MaxValue) return false;

        return uLeaderGUID == Player.PlayerBase.muGUID;
    }

    public bool IsInAttackList(int nStarID)
    {
        return nStarID == AllianceBattleDataBase.Instance.AttackStarID;
    }

  	/// <summary>
	/// 未占领星球
	/// </summary>
	public void NotOccupy()
	{
		string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AllianceBattleNotWin);
		CommonTip.PushMsg(str);
	}

    /// <summary>
    /// Sets mWaitToOpen before requesting team data so that the later ShowTroopUI call opens the
    /// troops UI.
    /// </summary>
    public void RequestOpenTroopUI(uint teamGUID)
    {
        mWaitToOpen = true;
		
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestTeamInfo);
        WaitUpdate.ShowWaitUpdate(str);
        RequestTeamData(teamGUID);
    }

    /// <summary>
    /// Opens the troops UI for the current leader only when RequestOpenTroopUI set the flag. The
    /// flag is cleared either way.
    /// </summary>
    public void ShowTroopUI()
    {
        if (mWaitToOpen)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.TroopsUI, AllianceBattleDataBase.Instance.GetCurLeaderGUID());
        }

        mWaitToOpen = false;
    }

    public void TroopsUIClosed()
    {
        mWaitToOpen = false;
    }

	/// <summary>
	///  请求领取奖励
	/// </summary>
	public void RequestAward()
	{
		string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestAwardList);
        WaitUpdate.ShowWaitUpdate(str);


        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_RANKREWARD;

        Player.SendMessage(msg);

	}

    /// <summary>
    /// 联盟战斗提示
    /// </summary>
    /// <param name="m_Type"></param>
    public void ShowAllianceBattleTip(AllianceBattleMsgType m_Type)
    {
        string str = string.Empty;
        switch (m_Type)
        {
            case AllianceBattleMsgType.GC_BAT_NOTATTTEAM:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_SearchingEnemy);
                } break;
            case AllianceBattleMsgType.GC_ALLCAPTAINCRC_DATA:
                {

                } break;
            case AllianceBattleMsgType.GC_BAT_NOTOPER:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTOPER);
                } break;
            case AllianceBattleMsgType.GC_ALLUPDATESHIP_FAIL:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_ALLUPDATESHIP_FAIL);
                }break;
            case AllianceBattleMsgType.GC_BAT_NOTJOIN:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTJOIN);

                } break;
            case AllianceBattleMsgType.GC_BAT_NOTVIDEO:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTVIDEO);
                }break;
            case AllianceBattleMsgType.GC_ALLUPDATESHIP_SUCC:
                {                    
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_ALLUPDATESHIP_SUCC);
                } break;
            case AllianceBattleMsgType.GC_BAT_SELECTSTARFULL:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_TargetStarAlready);
                }break;
            case AllianceBattleMsgType.GC_BAT_REWARDERROR:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AwardRefused);
                } break;
            case AllianceBattleMsgType.GC_BAT_NOTATTSTAR:
                {
                    str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_NotJoinBattle);
                } break;
            default:
                {
                    str = string.Empty;
                } break;
        }

        if (!string.IsNullOrEmpty(str))
        {
            CommonTip.PushMsg(str);
        }
    }

    public void UpdateShipData()
    {


        CGAllianceBattle cgUpdateShipMsg = new CGAllianceBattle();
        cgUpdateShipMsg.MsgBody.m_Type = (byte)AllianceBattleMsgType.CG_ALL_UPDATESHIP;

        Player.SendMessage(cgUpdateShipMsg);
    }

    /// <summary>
    /// The local ship copy is rebuilt and the update event fired only on success. On failure
    /// nothing changes locally.
    /// </summary>
    public void UpdateShipDataDone(bool bSucc)
    {
        if (bSucc)
        {
            UpdateMyShipDataLocal();
            EventMgr.FireEvent(EventEnum.OnAllianceBattle_UpdateMainShipData);
        }
    }

    /// <summary>
    /// Refreshes the player's own teammate entry. It stops when the player is not in the held team
    /// or has no main ship. It copies the player's talents into the entry, rebuilds a clean ship
    /// memory for the entry's position, and if the player captains the current team, copies the
    /// active commander into the team and activates its skills.
    /// </summary>
    private void UpdateMyShipDataLocal()
    {
        ALNTeamMateData teamMate = AllianceBattleDataBase.Instance.GetTeamMemberInfo(Player.PlayerBase.muGUID);
        if (teamMate == null)
        {
            return;
        }

        long guid = Player.MainShipGuid.Value;
        ShipArchive archive = Player.GetMainShip(guid);
        if (archive == null)
        {
            return;
        }

        // 合成天赋信息到战到力计算里面
        TalentArchive talentArchive = TalentOperator.TalentData;
        // Talents are copied first because the rebuilt ship memory below is made from this entry's
        // talent archive.
        talentArchive.CopyTo(teamMate.m_ShipMemory.m_TalentArchive);

        teamMate.m_ShipMemory.m_ShipMemory = ShipOperate.MakeCleanShipMemory(teamMate.m_uPos, null, teamMate.m_ShipMemory.m_TalentArchive);

        ALNAllTeamData data = AllianceBattleDataBase.Instance.GetCurrentTeamData();
        if (data != null)
        {
            if (data.m_uCaptainGUID == Player.PlayerBase.muGUID)
            {
                CommanderOpeater.GetCommanderByGUID(Player.PlayerBase.mCurCommanderGUID).CopyTo(data.m_CommanderArchive);

                CommanderOpeater.AlnBatCommanderSkillActive(data.m_CommanderArchive);
            }
        }
    }

    public int GetAttackingStar()
    {
        return AllianceBattleDataBase.Instance.GetAllTeamInfo().m_nAttStarID;
    }

    /// <summary>
    /// m_nInIndex marks the player's own slot in the captain list. A negative index or an empty
    /// slot means false. Otherwise the captain's GUID in that slot is compared with the given one.
    /// </summary>
    public bool IsMyTeam(uint guid)
    {
        AllianceAllCaptainMsg allMsg = AllianceBattleDataBase.Instance.GetAllTeamInfo();

        int index = allMsg.m_nInIndex;
        if (index < 0)
        {
            return false;
        }

        AllCaptainBaseDataMsg tempMsg = allMsg.m_AllCaptainBaseDataMsg[index];

        if (tempMsg == null)
        {
            return false;
        }

        return tempMsg.m_BaseData.m_uGUID == guid;
    }

    public byte GetPreAllianceBattleRecType()
    {
        return AllianceBattleDataBase.Instance.GetAllTeamInfo().m_uBatType;
    }

    /// <summary>
    /// A star counts as owned when the defending alliance name is non-empty.
    /// </summary>
    public bool IsStarHasOwner()
    {
        AlnBatAllBaseMsg allMsg = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();

        return !string.IsNullOrEmpty(allMsg.m_szDefAllName);
    }

    public string GetENameByGUID(uint m_uCaptainGUID)
    {
        ALNTeamMateData teamMate = AllianceBattleDataBase.Instance.GetEnemyTeamMateByGUID(m_uCaptainGUID);

        if (teamMate != null)
        {
            return teamMate.m_ALNTeamBaseData.m_szName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Same grant-and-tip steps as AddRandReward, but with reward row 1 and the attack-reward tip
    /// type.
    /// </summary>
    public void AddAttackAward()
    {
        CostAndGetTipDataList tipData = new CostAndGetTipDataList();
        tipData.Clear();

        AllianceBattleRewardField tempField = Table<AllianceBattleRewardField>.GetField(1);
        for (int i = 0; i < tempField.m_Money.Length; i++)
        {
            Player.PlayerBase.AddCurrency((CurrencyType) i, (uint) tempField.m_Money[i]);
            tipData.AddMoney((CurrencyType) i, (uint) tempField.m_Money[i]);
        }

        int itemid = tempField.m_ItemID;
        if (itemid > 0)
        {
            int count = tempField.m_ItemCount;
            if (ItemOperate.AddNewItem((uint)itemid, (uint)count))
            {
                tipData.AddItem(itemid, (uint)count);
            }
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceBattle, tipData);
    }

    /// <summary>
    /// Adds up each non-null enemy member's ship effect. Each ship is recomputed with the enemy
    /// team's commander, but the star, alliance property and top-level inputs come from the local
    /// PlayerBase. Unknown enemy GUIDs give 0.
    /// </summary>
    public uint GetEnemyTeamBattleForce(uint uGUID)
    {
        AlnBatEnemy batEnemy = AllianceBattleDataBase.Instance.GetEnemyTeamByGUID(uGUID);
        if (batEnemy == null)
        {
            return 0;
        }

        uint uForce = 0;
        CommanderArchive commArchive = batEnemy.m_ALNAllTeamData.m_CommanderArchive;

        foreach (ALNTeamMateData teamMate in batEnemy.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (teamMate == null) continue;

            ShipMemory shipMem = ShipOperate.CalcAlnShipMemory(teamMate.m_ShipMemory.m_ShipMemory,
                teamMate.m_uPos,
                Player.PlayerBase.mStarID,
                Player.PlayerBase.m_AlliancePropExp,
                commArchive,
                teamMate.m_ShipMemory.m_TalentArchive, Player.PlayerBase.mTopLv
                );

            uint uShipForce = ShipOperate.GetMainShipBattleEffect(shipMem, teamMate.m_uPos);

            uForce += uShipForce;
        }

        return uForce;
    }

    /// <summary>
    /// Plain sum of the attack star ID (cast to uint), the can-reward count, and for each non-null
    /// captain its CRC, team count, commander table ID and battle effect. It is sent by
    /// RequestAllTeamData.
    /// </summary>
    public uint GetAllBaseInfoCRC()
    {
        uint uCRC = 0;
        AllianceAllCaptainMsg allMsg = AllianceBattleDataBase.Instance.GetAllTeamInfo();

        uCRC += (uint)allMsg.m_nAttStarID;
        uCRC += allMsg.m_uCanReward;

        foreach (AllCaptainBaseDataMsg tempMsg in allMsg.m_AllCaptainBaseDataMsg)
        {
            if (tempMsg == null) continue;

            uCRC += tempMsg.GetCaptainCRC();
            uCRC += tempMsg.GetTeamCount();
            uCRC += tempMsg.GetCommanderTabID();
            uCRC += tempMsg.m_uBattleEff;
        }

        return uCRC;
    }

    /// <summary>
    /// Calls ShowTroopUI only when the troops UI is not already open. ShowTroopUI still needs
    /// mWaitToOpen to open it.
    /// </summary>
    public void TeamNotChangeOpen()
    {
        GameObject uiObj = UIMgr.GetInstence().GetUIObject(PathConfig.TroopsUI);

        if (uiObj == null)
        {
            ShowTroopUI();
        }
    }

    /// <summary>
    /// Same per-ship calculation as GetEnemyTeamBattleForce, applied to the current team data. It
    /// returns 0 when no team data is held.
    /// </summary>
    public uint GetMyTeamBattleForce()
    {
        ALNAllTeamData data = AllianceBattleDataBase.Instance.GetCurrentTeamData();

        if (data == null)
        {
            return 0;
        }

        uint uForce = 0;
        CommanderArchive commArchive = data.m_CommanderArchive;

        foreach (ALNTeamMateData teamMate in data.m_ALNTeamMateData)
        {
            if (teamMate == null) continue;

            ShipMemory shipMem = ShipOperate.CalcAlnShipMemory(teamMate.m_ShipMemory.m_ShipMemory,
                teamMate.m_uPos,
                Player.PlayerBase.mStarID,
                Player.PlayerBase.m_AlliancePropExp,
                commArchive,
                teamMate.m_ShipMemory.m_TalentArchive, Player.PlayerBase.mTopLv
                );

            uint uShipForce = ShipOperate.GetMainShipBattleEffect(shipMem, teamMate.m_uPos);

            uForce += uShipForce;
        }

        return uForce;
    }

    /// <summary>
    /// 专门是领奖界面判断创建界面使用的
    /// </summary>
    /// <returns></returns>
    public bool IsMySelfLeaderPro()
    {
        foreach (AllCaptainBaseDataMsg tempMsg in AllianceBattleDataBase.Instance.GetAllTeamInfo().m_AllCaptainBaseDataMsg)
        {
            if (null == tempMsg)
            {
                continue;
            }

            if (Player.PlayerBase.muGUID == tempMsg.m_BaseData.m_uGUID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 请求自己联军的积分信息
    /// </summary>
    public void ReqMyAlliancePointInfo()
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(str);


        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte) AllianceBattleMsgType.CG_ALL_BATPOINT;

        Player.SendMessage(msg);
    }

    public void ReqAlliancePointInfo()
    {
         string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(str);


        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte) AllianceBattleMsgType.CG_ALL_POINTRANK;

        Player.SendMessage(msg);
    }

    /// <summary>
    /// Opens the point info UI when it is not open, otherwise notifies it with an event.
    /// </summary>
    public void AlliancePointInfoReady()
    {
        if (UIMgr.GetInstence().GetUIObject(PathConfig.FormationFightInfoUI) == null)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FormationFightInfoUI);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnAllianceBattle_AllincePointReady);
        }        
    }

    /// <summary>
    /// Fires only when the point info UI is already open. If it is closed, the reply is ignored
    /// here.
    /// </summary>
    public void TeamPointInfoReady()
    {
        if (UIMgr.GetInstence().GetUIObject(PathConfig.FormationFightInfoUI) != null)
        {
            EventMgr.FireEvent(EventEnum.OnAllianceBattle_TeamPointReady);
        }
    }

    public void ReqMyAlliancePoint()
    {
        CGAllianceBattle msg = new CGAllianceBattle();
        msg.MsgBody.m_Type = (byte) AllianceBattleMsgType.CG_ALL_BATPOINT;

        Player.SendMessage(msg);
    }

    public void AlliancePointReady()
    {
        EventMgr.FireEvent(EventEnum.OnAllianceBattle_MyAlnPointReady);
    }

    /// <summary>
    /// Fires the blink event only while a reward can be claimed.
    /// </summary>
    public void CheckAwardBlink()
    {
        if (CheckCanReward())
        {
            EventMgr.FireEvent(EventEnum.OnAllianceMemApply);
        }
    }

    public bool CheckCanReward()
    {
        AllianceAllCaptainMsg allMsg = AllianceBattleDataBase.Instance.GetAllTeamInfo();

        return allMsg.m_uCanReward > 0;
    }

    /// <summary>
    /// The alliance blink tip is on only when the player is in an alliance and a reward can be
    /// claimed. The sprite update event fires in both cases.
    /// </summary>
    public void UpdateMessageInfo()
    {
        BlinkTipCollect.ToggleAlliance = Player.PlayerBase.muAllianceID > 0 && CheckCanReward();
        EventMgr.FireEvent(EventEnum.OnUpdateAllianceSprite);
    }

    #endregion

    #endregion 成员方法
}
