/*
 * Decides, for each activity award type, whether a claimable reward should be shown and which
 * items it holds, and sends claim requests to the matching activity. Update is polled and
 * throttled to once every two server seconds, and only while the game state is "Navigate" or
 * "Home". Each private Update method compares server time with its type's NextUpdateTime, then
 * requests server data and/or runs a Check method, and schedules its next check. The Check methods
 * rebuild one AwardInfo entry (IsShow plus item list) from player data and tables, then fire
 * OnActivityAwardInfoChg with the type. Both arrays are indexed by the AwardTypeEnum value, and
 * Clear resets every entry plus the throttle.
 */
using System;
using System.Collections.Generic;

public class ActivityUI_AwardsLogic : Singleton<ActivityUI_AwardsLogic>
{   
    /// <summary>
    /// One bit per award type, written and read only through SetAwardDataFlag and GetAwardDataFlag;
    /// Clear sets every bit back to false.
    /// </summary>
    private System.Collections.BitArray mDataFlag = new System.Collections.BitArray((int)AwardTypeEnum.eMax);
    
    /// <summary>
    /// Slot i belongs to the award type whose enum value is i; the array is sized by eMax, so it
    /// has one slot per real type.
    /// </summary>
    private AwardInfo[] mAwardInfos = new AwardInfo[(int)AwardTypeEnum.eMax];

    /// <summary>
    /// Server time in seconds of the last Update pass that got past the throttle; 0 lets the first
    /// pass run at once.
    /// </summary>
    private long mTimeBegin = 0;

    public ActivityUI_AwardsLogic()
    {
        // Every slot is filled here, so GetAwardInfo, Clear and the Check methods can use the
        // entries without null checks.
        for (int i = 0; i < mAwardInfos.Length; i++)
        {
            mAwardInfos[i] = new AwardInfo();
        }
    }

    /// <summary>
    /// 获取活动界面收取奖励的按钮标题
    /// </summary>
    /// <param name="lType"></param>
    /// <returns></returns>
    public string GetAwardTitleStr(AwardTypeEnum lType)
    {
        // The default covers any value not listed in the switch (such as eMax), which then gets
        // the arena title.
        STRDIC_TYPE strDicType = STRDIC_TYPE.ActivityAward_eArena;
        switch (lType)
        {
            case AwardTypeEnum.eArena:
                strDicType = STRDIC_TYPE.ActivityAward_eArena;
                break;
            case AwardTypeEnum.eWorldBoss:
                strDicType = STRDIC_TYPE.ActivityAward_eWorldBoss;
                break;
            case AwardTypeEnum.eWorldCup:
                strDicType = STRDIC_TYPE.ActivityAward_eWorldCup;
                break;
            case AwardTypeEnum.eAllianceBattle:
                strDicType = STRDIC_TYPE.ActivityAward_eAllianceBattle;
                break;
            case AwardTypeEnum.eTimeFuben:
                strDicType = STRDIC_TYPE.ActivityAward_eTimeFuben;
                break;
            case AwardTypeEnum.eAllianceFuben:
                strDicType = STRDIC_TYPE.ActivityAward_eAllianceFuben;
                break;
        }
        return StrDicField.GetStr(strDicType);
    }

    /// <summary>
    /// 领取活动奖励
    /// </summary>
    public void GetAwardDispatch(AwardTypeEnum aType)
    {
        // Claiming goes through each activity's own manager; a value not listed in the switch
        // (such as eMax) does nothing.
        switch (aType)
        {
            case AwardTypeEnum.eArena:
                RewardMain.ObtainAward();
                break;
            case AwardTypeEnum.eWorldBoss:
                WorldBossLogic.ProcessGetAward();
                break;
            case AwardTypeEnum.eWorldCup:
                PvpWorldCupManager.GetAward();
                break;
            case AwardTypeEnum.eAllianceBattle:
                AllianceBattleMgr.Instance.RequestAward();
                break;
            case AwardTypeEnum.eTimeFuben:
                Singleton<PvpFubenMgr>.Instance().GetRankAward();
                break;
            case AwardTypeEnum.eAllianceFuben:
                Singleton<AllianceFubenMgr>.Instance().RqGetTopAward();
                break;
        }
    }

    public AwardInfo GetAwardInfo(AwardTypeEnum lType)
    {
        // Valid only for types below eMax; eMax equals the array length, so passing it throws.
        return mAwardInfos[(int)lType];
    }

    /// <summary>
    /// 每2秒检查一次信息
    /// </summary>
    public void Update()
    {
        uint curTime = Player.GetCurServerTime();

        // The uint time is widened to long, so the subtraction cannot wrap. Example: a last pass
        // at 1000 skips a call at 1001 and runs one at 1002.
        if (curTime - mTimeBegin < 2)
        {
            return;
        }
        // The timestamp is stored before the state check, so a pass made outside Navigate/Home
        // still uses up the two-second window.
        mTimeBegin = curTime;

        if (GameState.Current == null) return;
        string stateName = GameState.Current.GetName();
        if (stateName != "Navigate" && stateName != "Home")
        {
            return;
        }
        // These four types are polled on every pass; world cup and alliance battle are polled only
        // while their server activity switch is open.
        UpdateArenaAwardData();
        UpdateWorldBoss();
        UpdateTimeFuben();
        UpdateAllianceFuben();

        // 世界杯活动显示
        if (ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_WORLCCUP))
        {
            UpdateWorldCup();
        }
        // 联盟战结算奖励
        if (ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_ALNBAT))
        {
            UpdateAllianceBattle();
        }
    }

    public void Clear()
    {
        // Resetting mTimeBegin and every NextUpdateTime to 0 makes the next Update pass re-poll
        // every type at once.
        mDataFlag.SetAll(false);
        for (int i = 0; i < mAwardInfos.Length; i++)
        {
            mAwardInfos[i].Clear();
        }
        mTimeBegin = 0;
    }

    /// <summary>
    /// 已获取过至少一次数据
    /// </summary>
    /// <returns></returns>
    public bool IsDataReady()
    {
        return true;
    }

    public void SetAwardDataFlag(AwardTypeEnum eType, bool aFlag)
    {
        mDataFlag[(int)eType] = aFlag;
    }

    public bool GetAwardDataFlag(AwardTypeEnum eType)
    {
        return mDataFlag[(int)eType];
    }

    /// <summary>
    /// 可领取奖励数
    /// </summary>
    /// <returns></returns>
    public int GetCanGetAwardNum()
    {
        // Counts entries whose IsShow is true, ignoring their item lists; e.g. arena and world cup
        // shown gives 2.
        int lNum = 0;
        for (int i = 0; i < mAwardInfos.Length; i++)
        {
            if (mAwardInfos[i].IsShow)
            {
                ++lNum;
            }
        }
        return lNum;
    }

    /// <summary>
    /// 检查竞技场结算数据变化
    /// </summary>
    public void CheckArenaAwardData()
    {
        int lIdx = (int)AwardTypeEnum.eArena;
        int lRank = RewardMain.mSelfOldRank;
        // A negative old rank hides the arena award.
        if (lRank < 0)
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eArena);
            return;
        }
        int valSeted = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex, GameMD.MD_ARENA_REWARD.mStart, GameMD.MD_ARENA_REWARD.mLen);
        // A stored value of 1 in this player parameter field hides the award.
        if (valSeted == 1)
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eArena);
            return;
        }
        ArenaRewardField field = null;
        // Takes the first table row whose inclusive [mMin, mMax] range contains the rank; e.g.
        // rank 5 matches a 1..10 row even if a later row also covers 5.
        foreach (ArenaRewardField curField in Table<ArenaRewardField>.GetElemAt())
        {
            if (lRank >= curField.mMin && lRank <= curField.mMax)
            {
                field = curField;
                break;
            }
        }
        // A rank outside every table range hides the award.
        if (field == null)
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eArena);
            return;
        }
        mAwardInfos[lIdx].IsShow = true;
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        // The list is owned by the AwardInfo and reused, so it is cleared before refilling to stop
        // items from piling up across checks.
        itemList.Clear();
        // A currency of -1 marks an empty slot; up to three money items are added, in slot order.
        if (field.mCurrency1 != -1)
        {
            uint value = field.mNum1;
            AwardItem item = new AwardItem();
            item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
            item.mlItemType = field.mCurrency1;
            item.mlItemValue = value;
            itemList.Add(item);
        }
        if (field.mCurrency2 != -1)
        {
            uint value = field.mNum2;
            AwardItem item = new AwardItem();
            item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
            item.mlItemType = field.mCurrency2;
            item.mlItemValue = value;
            itemList.Add(item);
        }
        if (field.mCurrency3 != -1)
        {
            uint value = field.mNum3;
            AwardItem item = new AwardItem();
            item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
            item.mlItemType = field.mCurrency3;
            item.mlItemValue = value;
            itemList.Add(item);
        }
        OnAwardStateChg(AwardTypeEnum.eArena);
    }

    /// <summary>
    /// 检查限时副本防守奖励数据变化
    /// </summary>
    public void CheckTimeFubenData()
    {
        int lIdx = (int)AwardTypeEnum.eTimeFuben;
        // Set hidden first, so every early return below leaves it hidden.
        mAwardInfos[lIdx].IsShow = false;

        PvpFubenDefendRankInfo rankInfo = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankInfo();
        int timeCalcNum = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankCalcDayCount(Player.GetCurServerTime());

        // The rank info must belong to the day before the current calc day; e.g. a calc day count
        // of 10 needs GetDayTime() == 9. Null info or a zero guid also hides it.
        if (rankInfo == null || rankInfo.muGuid == 0 || timeCalcNum - 1 != rankInfo.GetDayTime())
        {
            //老数据
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eTimeFuben);
            return;
        }

        if (rankInfo.IsGetAward())
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eTimeFuben);
            return;
        }

        // Only the player whose guid is on the rank record gets the award.
        if (rankInfo.muGuid != Player.PlayerBase.muGUID)
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eTimeFuben);
            return;
        }
        mAwardInfos[lIdx].IsShow = true;
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        itemList.Clear();

        // The award amounts are fixed config values, not rank-based; the money item is added
        // before the item.
        int itemType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemType);
        int itemNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemNum);

        int moneyType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyType);
        int moneyNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyNum);

        AwardItem item = new AwardItem();
        item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
        item.mlItemType = moneyType;
        item.mlItemValue = moneyNum;
        itemList.Add(item);

        item = new AwardItem();
        item.mTypeEnum = AwardItem.ItemTypeEnum.eItem;
        item.mlItemType = itemType;
        item.mlItemValue = itemNum;
        itemList.Add(item);

        OnAwardStateChg(AwardTypeEnum.eTimeFuben);
    }

    /// <summary>
    /// 检查世界boss奖励数据变化
    /// </summary>
    public void CheckWorldBossAwardData()
    {
        int lIdx = (int)AwardTypeEnum.eWorldBoss;
        // The award is hidden while the world boss activity is open, so it can only appear after
        // the activity has ended.
        if (ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldBoss))
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eWorldBoss);
            return;
        }
        if (!WorldBossLogic.IsCanGetAward())
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eWorldBoss);
            return;
        }
        // IsShow is not reset here; it is set true only when a valid money slot is found below.
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        itemList.Clear();
        // WorldBossLogic.GetAwardIdx selects the reward table row.
        WorldBossAwardField field = Table<WorldBossAwardField>.GetField(WorldBossLogic.GetAwardIdx());
        for (int i = 0; i < field.marrMoneyType.Length; i++)
        {
            // Only the first slot with a non-negative money type and a positive amount is added,
            // then the loop stops.
            if (field.marrMoneyType[i] >= 0 && field.marrMoneyNum[i] > 0)
            {
                AwardItem item = new AwardItem();
                item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
                item.mlItemType = field.marrMoneyType[i];
                item.mlItemValue = field.marrMoneyNum[i];
                itemList.Add(item);

                mAwardInfos[lIdx].IsShow = true;
                break;
            }
        }
        OnAwardStateChg(AwardTypeEnum.eWorldBoss);
    }

    /// <summary>
    /// 检查联盟副本奖励数据变化
    /// </summary>
    public void CheckAllianceFubenAwardData()
    {
        int lIdx = (int)AwardTypeEnum.eAllianceFuben;
        // Needs both an alliance and the fuben manager's IsCanGetAward(false) to be true;
        // otherwise the award is hidden.
        if(Player.PlayerBase.muAllianceID <= 0 || !Singleton<AllianceFubenMgr>.Instance().IsCanGetAward(false))
        {
            //老数据
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eAllianceFuben);
            return;
        }
        mAwardInfos[lIdx].IsShow = true;
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        itemList.Clear();

        uint itemType = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemType);
        uint itemNum = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemNum);

        uint moneyNum = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardMoneyNum);

        AwardItem item = new AwardItem();
        // The alliance money item sets no mlItemType, so it stays 0 from the constructor.
        item.mTypeEnum = AwardItem.ItemTypeEnum.eAllianceMoney;
        item.mlItemValue = moneyNum;
        itemList.Add(item);

        item = new AwardItem();
        item.mTypeEnum = AwardItem.ItemTypeEnum.eItem;
        item.mlItemType = itemType;
        item.mlItemValue = itemNum;
        itemList.Add(item);
        OnAwardStateChg(AwardTypeEnum.eAllianceFuben);
    }
    /// <summary>
    /// 检查联盟战奖励数据变化
    /// </summary>
    public void CheckAllianceBattleAwardData()
    {
        int lIdx = (int)AwardTypeEnum.eAllianceBattle;
        // Without an alliance (ID 0 or less) the battle award is hidden.
        if (Player.PlayerBase.muAllianceID <= 0)
        {
            //老数据
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eAllianceBattle);
            return;
        }
        if (!AllianceBattleMgr.Instance.CheckCanReward())
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eAllianceBattle);
            return;
        }
        mAwardInfos[lIdx].IsShow = true;
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        itemList.Clear();
        // The items are always read from reward table row 2, whatever the player's result.
        AllianceBattleRewardField field = Table<AllianceBattleRewardField>.GetField(2);
        for (int i = 0; i < field.m_Money.Length; i++)
        {
            if (field.m_Money[i] > 0)
            {
                AwardItem item = new AwardItem();
                item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
                // The array index is used as the money type; e.g. m_Money[3] = 50 gives money type
                // 3, amount 50. Zero or negative slots are skipped.
                item.mlItemType = i;
                item.mlItemValue = field.m_Money[i];
                itemList.Add(item);
            }
        }
        OnAwardStateChg(AwardTypeEnum.eAllianceBattle);
    }

    /// <summary>
    /// 检查世界杯奖励数据变化
    /// </summary>
    public void CheckWorldCupAwardData()
    {
        int lIdx = (int)AwardTypeEnum.eWorldCup;

        uint commonOverTime = ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldCup);
        uint signOverTime = ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldCupSign);

        // If the sign-up phase's latest end time is later than the main world cup's, the award is
        // hidden.
        if (signOverTime > commonOverTime)
        {
            //老数据
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eWorldCup);
            return;
        }

        WorldCupRewardField rewardField = null;
        // Picks the first table row that the world cup manager reports as claimable.
        foreach (WorldCupRewardField tmepField in Table<WorldCupRewardField>.GetElemAt())
        {
            if (!PvpWorldCupManager.IsCanGetAward(tmepField.ID))
            {
                continue;
            }
            rewardField = tmepField;
            break;
        }

        //检查是否有可领奖数据
        if (rewardField == null)
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eWorldCup);
            return;
        }
        //检查是否领过奖
        if (PvpWorldCupManager.IsGetedAward(rewardField.ID))
        {
            mAwardInfos[lIdx].IsShow = false;
            OnAwardStateChg(AwardTypeEnum.eWorldCup);
            return;
        }
        mAwardInfos[lIdx].IsShow = true;
        List<AwardItem> itemList = mAwardInfos[lIdx].GetItemList();
        itemList.Clear();
        for (int i = 0; i < rewardField.mAwardItemTypes.Length; i++)
        {
            int itemType = rewardField.mAwardItemTypes[i];
            int itemNum = rewardField.mAwardItemNums[i];

            // Item slots with a non-positive type or count are skipped.
            if (itemType <= 0 || itemNum <= 0)
            {
                continue;
            }

            AwardItem item = new AwardItem();
            item.mTypeEnum = AwardItem.ItemTypeEnum.eItem;
            item.mlItemType = itemType;
            item.mlItemValue = itemNum;
            itemList.Add(item);
        }

        // The single money reward is added after the items, and only if its type is 0 or more and
        // its amount is positive.
        if (rewardField.miAwardMoneyType >= 0 && rewardField.miAwardMoneyNum > 0)
        {
            AwardItem item = new AwardItem();
            item.mTypeEnum = AwardItem.ItemTypeEnum.eMoney;
            item.mlItemType = rewardField.miAwardMoneyType;
            item.mlItemValue = rewardField.miAwardMoneyNum;
            itemList.Add(item);
        }
        OnAwardStateChg(AwardTypeEnum.eWorldCup);
    }

    private void OnAwardStateChg(AwardTypeEnum lType)
    {
        // The type travels with the event so listeners can refresh just that entry.
        EventMgr.FireEvent(EventEnum.OnActivityAwardInfoChg, lType);
    }


    #region RQ功能
    private void RqArenaAward()
    {
        // Arena sends a CGReqArenaRank message directly, while the other Rq methods below go
        // through their managers.
        CGReqArenaRank rq = new CGReqArenaRank();
        rq.SetSpeRq(true);
        Player.SendMessage(rq);
    }

    private void RqTimeFubenAward()
    {
        Singleton<PvpFubenMgr>.Instance().RqPvpDefendRankInfo();
    }

    private void RqAllianceFubenAward()
    {
        Singleton<AllianceFubenMgr>.Instance().SendRqAllianceFubenMgrInfoForAward();
    }

    private void RqAllianceBattleAward()
    {
        AllianceBattleMgr.Instance.RequestAllTeamData();
    }

    private void RqWorldCupAward()
    {
        PvpWorldCupManager.RqAwardInfo();
    }
    #endregion

    #region UPDATE功能
    private void UpdateTimeFuben()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eTimeFuben];
        // Sends only the server request here; it does not re-run CheckTimeFubenData. The next poll
        // is at the manager's defend-rank over time.
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            RqTimeFubenAward();
            info.NextUpdateTime = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankOverTime();
        }
    }

    private void UpdateWorldBoss()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eWorldBoss];
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            //设置下次检查时间
            CheckWorldBossAwardData();
            // Next check is 3 seconds after the boss activity's over time; e.g. an over time of
            // 5000 sets 5003, and the strict > test runs the check at 5004.
            info.NextUpdateTime = ActivityOpenLogic.GetOverTime((int)ActivityMenuTypeID.eWorldBoss) + 3;
        }
    }

    private void UpdateArenaAwardData()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eArena];
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            //向服务器请求竞技场奖励数据
            RqArenaAward();
            //设置下次检查时间
            uint baseTimeSec = GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime) * 60 * 60;
            uint curTime = Player.GetCurServerTime();
            DateTime curDateTime = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
            // Seconds since midnight in the server's time zone.
            int curDaySec = (curDateTime.Hour * 60 * 60) + (curDateTime.Minute * 60) + curDateTime.Second;
            if (curDaySec >= baseTimeSec)
            {
                // Already past today's reward time, so aim at tomorrow's: e.g. curDaySec 80000 and
                // base 75600 give 86400 - 4400 = 82000, plus 3 seconds.
                info.NextUpdateTime = curTime + (24 * 60 * 60 - (curDaySec - baseTimeSec)) + 3;
            }
            else
            {
                // Before today's reward time the wait is just the gap plus 3; e.g. 70000 against
                // 75600 gives 5603.
                info.NextUpdateTime = curTime + (baseTimeSec - curDaySec) + 3;
            }
            RewardMain.CheckDataOverTime();
        }
    }

    /// <summary>
    /// 每次获取联盟副本奖励数据检查时间
    /// </summary>
    private void UpdateAllianceFuben()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eAllianceFuben];
        if (Player.PlayerBase.muAllianceID <= 0)
        {
            // The NextUpdateTime > 0 guard clears the entry and fires the event once; after Clear
            // it is 0, so later passes just return.
            if (info.NextUpdateTime > 0)
            {
                info.Clear();
                OnAwardStateChg(AwardTypeEnum.eAllianceFuben);
            }
            return;
        }
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            //检查本地奖励数据
            CheckAllianceFubenAwardData();
            //向服务器请求联盟副本奖励数据
            RqAllianceFubenAward();
            //设置下次检查时间
            info.NextUpdateTime = (uint)ActivityOpenLogic.GetRecentlyEndTime(12);
        }
    }

    /// <summary>
    /// 每次获取联盟战奖励数据检查时间
    /// </summary>
    private void UpdateAllianceBattle()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eAllianceBattle];
        if (Player.PlayerBase.muAllianceID <= 0)
        {
            // Same one-time reset as the alliance fuben: clear once on leaving the alliance, then
            // stay quiet.
            if (info.NextUpdateTime > 0)
            {
                info.Clear();
                OnAwardStateChg(AwardTypeEnum.eAllianceBattle);
            }
            return;
        }
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            //检查本地奖励数据
            CheckAllianceBattleAwardData();
            //向服务器请求联盟战奖励数据
            RqAllianceBattleAward();
            //设置下次检查时间
            info.NextUpdateTime = (uint)ActivityOpenLogic.GetOverTime((int)ActivityMenuTypeID.eAllianceBattle);
        }
    }

    private void UpdateWorldCup()
    {
        AwardInfo info = mAwardInfos[(int)AwardTypeEnum.eWorldCup];
        // Walks the sign-up phases in order (SignShow, SignCount, SignPre, Sign). Whichever is
        // open schedules the next poll 3 seconds after the next phase starts and requests award
        // info. If none is open, it polls again 3 seconds later.
        if (Player.GetCurServerTime() > info.NextUpdateTime)
        {
            uint commonOverTime = ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldCup);
            uint signOverTime = ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldCupSign);
            // A sign-up that ends after the main activity sends this to a local check, with the
            // next poll at the next SignShow start. The return skips the OverTime update below.
            if (signOverTime > commonOverTime)
            {
                info.NextUpdateTime = ActivityOpenLogic.GetRecentlyStartTime((int)ActivityMenuTypeID.eWorldCupSignShow) + 3;
                CheckWorldCupAwardData();
                return;
            }
            if (ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldCupSignShow))
            {
                info.NextUpdateTime = ActivityOpenLogic.GetRecentlyStartTime((int)ActivityMenuTypeID.eWorldCupSignCount) + 3;
                RqWorldCupAward();
            }
            else if (ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldCupSignCount))
            {
                info.NextUpdateTime = ActivityOpenLogic.GetRecentlyStartTime((int)ActivityMenuTypeID.eWorldCupSignPre) + 3;
                RqWorldCupAward();
            }
            else if (ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldCupSignPre))
            {
                info.NextUpdateTime = ActivityOpenLogic.GetRecentlyStartTime((int)ActivityMenuTypeID.eWorldCupSign) + 3;
                RqWorldCupAward();
            }
            else if (ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldCupSign))
            {
                info.NextUpdateTime = ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldCupSign) + 3;
                RqWorldCupAward();
            }
            else
            {
                info.NextUpdateTime = Player.GetCurServerTime() + 3;
            }
            // AwardInfo.GetOverTime counts down to this sign-up end time while it is positive.
            info.OverTime = signOverTime;
        }
    }
    #endregion

    /// <summary>
    /// 奖励信息
    /// </summary>
    public class AwardItem
    {
        public enum ItemTypeEnum
        {
            eNull = 0,
            eItem = 1,
            eEquip = 2,
            eMoney = 3,
            eAllianceMoney = 4,
        }
        /// <summary>
        /// mlItemType holds a currency or item type code, depending on mTypeEnum; mlItemValue holds
        /// the amount.
        /// </summary>
        public ItemTypeEnum mTypeEnum;
        public long mlItemType;
        public long mlItemValue;
        public AwardItem()
        {
            Clear();
        }

        public void Clear()
        {
            mTypeEnum = ItemTypeEnum.eNull;
            mlItemType = 0;
            mlItemValue = 0;
        }

        public bool Valid()
        {
            // An item counts only with a positive amount and a kind other than eNull.
            return mlItemValue > 0 && mTypeEnum != ItemTypeEnum.eNull;
        }
    }
    /// <summary>
    /// 奖励类型
    /// </summary>
    public enum AwardTypeEnum
    {
        eArena = 0,         //竞技场
        eWorldBoss = 1,     //世界boss
        eWorldCup = 2,      //世界杯
        eAllianceBattle = 3,//联盟战
        eTimeFuben = 4,     //限时副本
        eAllianceFuben = 5, //联盟副本
        /// <summary>
        /// eMax sizes both arrays in the logic class. A new type needs a value below it, plus cases
        /// in the title and claim switches.
        /// </summary>
        eMax = 6,
    }
    //奖励数据
    public class AwardInfo
    {
        private bool mbShow;
        /// <summary>
        /// When positive, GetOverTime counts down to this instead of mlNextUpdateTime; only the
        /// world cup sets it here.
        /// </summary>
        private long mlOverTime;
        /// <summary>
        /// Absolute server time after which the owning Update method polls this type again; 0 means
        /// poll on the next pass.
        /// </summary>
        private long mlNextUpdateTime;
        private List<AwardItem> mItemList = new List<AwardItem>();

        public AwardInfo()
        {

        }

        public void Clear()
        {
            mItemList.Clear();
            mbShow = false;
            mlOverTime = 0;
            mlNextUpdateTime = 0;
        }

        public bool IsShow
        {
            get { return mbShow; }
            set { mbShow = value; }
        }
        public long OverTime
        {
            get { return mlOverTime; }
            set { mlOverTime = value; }
        }
        public long NextUpdateTime
        {
            get { return mlNextUpdateTime; }
            set { mlNextUpdateTime = value; }
        }

        public long GetOverTime()
        {
            // Returns seconds left, which can be negative once the time has passed; e.g. OverTime
            // 0, NextUpdateTime 1000 and a server time of 940 give 60.
            if (OverTime > 0)
            {
                return OverTime - Player.GetCurServerTime();
            }
            return mlNextUpdateTime - Player.GetCurServerTime();
        }

        /// <summary>
        /// Returns the live list, not a copy; the Check methods clear and refill it in place.
        /// </summary>
        public List<AwardItem> GetItemList()
        {
            return mItemList;
        }
    }
}
