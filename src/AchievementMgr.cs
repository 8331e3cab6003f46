/*
 * Holds the static achievement logic shared by the UI and game systems. Finish and award states
 * are bits in Player.Achievements, located through each table entry's mFinishBit and mAwardBit,
 * while progress counters live in player MD fields named by mMd1 and mMd2. TryFinishAchievements
 * receives an event type and two parameters and checks every non-server entry of that condition
 * type that is not yet finished. It updates counters and calls SetFinish when an entry's condition
 * holds. SetFinish records mLastFinishID, which the end of TryFinishAchievements or a later
 * ShowAchievementTip uses to show the tip UI, and AddAwardToPlayer grants a finished entry's
 * currency once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 成就相关
/// </summary>

public class AchievementMgr
{
    /// <summary>
    /// Stays true when a finish was recorded but the tip could not be shown at once;
    /// ShowAchievementTip reads and clears it.
    /// </summary>
    private static bool mIsNewAchievement = false;
    public static  bool IsNewAchievement
    {
        get { return mIsNewAchievement; }
        set { mIsNewAchievement = value; }
    }

    /// <summary>
    /// ID from the most recent SetFinish; zero means no tip is pending.
    /// </summary>
    private static int mLastFinishID = 0;
    public static int LastFinishID
    {
        get { return mLastFinishID; }
    }

    /// <summary>
    /// Server achievement records; GetServerAchievement searches this list linearly, and the setter
    /// replaces the whole list.
    /// </summary>
    private static List<ServerAchievement> mServerAchevementList = new List<ServerAchievement>();
    public static List<ServerAchievement> ServerAchevementList
    {
        get { return mServerAchevementList; }
        set { mServerAchevementList = value; }
    }

    /// <summary>
    /// Build types that both the BUILDLV and BUILDINT checks require; every listed type must pass
    /// for either achievement.
    /// </summary>
    static int[] mBuildTypeList = new int[]{0, 1, 2, 3, 4, 5, 8, 9, 10, 11, 12, 13, 14,
                                            16, 17, 19, 20, 29, 31, 32, 33, 34, 35, 36, 37, 38};

    /// <summary>
    /// Read on each use, so it follows whatever archive Player currently holds.
    /// </summary>
    public static AchievementArchive Achievements
    {
        get { return Player.Achievements; }
    }

    /// <summary>
    /// Unknown IDs count as unfinished rather than failing.
    /// </summary>
    public static bool IsFinish(int nID)
    {
        AchievementsField pField = Table<AchievementsField>.GetField(nID);
        if (pField == null)
            return false;
        return Achievements.IsFinish(pField.mFinishBit);
    }

    /// <summary>
    /// Unknown IDs are ignored without firing anything. Otherwise the finish bit is set, the ID is
    /// remembered for the tip and OnAchievementFinish is fired.
    /// </summary>
    public static void SetFinish(int nID)
    {
        AchievementsField pField = Table<AchievementsField>.GetField(nID);
        if (pField == null)
            return;
        Achievements.SetFinish(pField.mFinishBit);
        mLastFinishID = nID;
        EventMgr.FireEvent(EventEnum.OnAchievementFinish);
    }

    /// <summary>
    /// Unknown IDs count as unclaimed.
    /// </summary>
    public static bool IsAward(int nID)
    {
        AchievementsField pField = Table<AchievementsField>.GetField(nID);
        if (pField == null)
            return false;
        return Achievements.IsAward(pField.mAwardBit);
    }

    /// <summary>
    /// Private, so within this class award bits are set only through AddAwardToPlayer, after its
    /// checks.
    /// </summary>
    private static void SetAward(int nID)
    {
        AchievementsField pField = Table<AchievementsField>.GetField(nID);
        if (pField == null)
            return;
        Achievements.SetAward(pField.mAwardBit);
    }

    // 被动达成
    // 全局队列
    public static void TryFinishAchievements(ACHIEVEMENT_EVENT type, uint nParam0, System.Int64 nParam1)
    {
        //只处理自己的成就
        foreach (AchievementsField pField in Table<AchievementsField>.GetElemAt())
        {
            // Type-1 entries are server achievements and are not evaluated here.
            if (pField.mType == 1)
                continue;

            // Only entries whose mConditionType equals the event are checked. Already finished
            // ones are skipped next, so their MD counters stop changing after completion.
            if (pField.mConditionType != (int)type)
                continue;
            // 已经完成
            if (IsFinish(pField.mID))
                continue;

            //检查完成任务
            //搞定你的副本星级成就（已通关的任意副本中）
            //搞定你的副本评价成就（已通关的任意副本中）
            if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_PLAYERLV)
            {
                // nParam0 is compared with the first condition value: with mCondition1[0] = 30, a
                // value of 30 or more finishes.
                if(nParam0 >= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_FB)
            {
                // Every positive map ID in mCondition1 needs at least mCondition2 stars. Zero or
                // negative entries are skipped, and if all are skipped the entry finishes.
                bool pRet = true;
                foreach (int val in pField.mCondition1)
                {
                    if (val <= 0)
                        continue;
                    // 先读取星级数
                    int uStar =  FubenMgr.GetStarByFubenMapID(val);
                    if (uStar < pField.mCondition2)
                    {
                        pRet = false;
                        break;
                    }
                }
                if (pRet)
                    SetFinish(pField.mID);
            }
            //每日完成竞技场胜利成就（成功防守不算胜利；每日完成结算时，重置为0）
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_WIN)
            {
                // nParam0 == 1 adds one to the counter in mMd1 and any other value resets it to 0.
                // With a target of 5 and a stored 4, a win stores 5 and finishes.
                int nValue = 0;
                if (nParam0 == 1)
                {
                    nValue = Player.PlayerBase.GetPlayerMD(pField.mMd1);
                    Player.PlayerBase.SetPlayerMD(pField.mMd1, nValue + 1);
                }
                else
                {
                    Player.PlayerBase.SetPlayerMD(pField.mMd1, 0);
                }
                nValue = Player.PlayerBase.GetPlayerMD(pField.mMd1);
                if (nValue >= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            //武器开发完成成就（每次武器开发，MD值增加1，如果武器品质不为 则清除该MD值。首页标签全部完成；累计完成有2个配置表id，首页标签区分。品质改成橙色）
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER)
            {
                // Only the first value in mCondition1 equal to nParam0 is handled; the break
                // follows it whether or not the commander for nParam1 is fully grown.
                foreach (int val in pField.mCondition1)
                {
                    if (val == nParam0)
                    {
                        if (CommanderOpeater.CheckCommanderIsFullGrow(nParam1))
                        {
                            SetFinish(pField.mID);
                            // Writes 1 into this entry's mMd1 field, then evaluates the
                            // COMMANDER_EX entries, whose conditions list other achievement IDs.
                            Player.PlayerBase.SetPlayerMD(pField.mMd1, 1);
                            //累计完成
                            TryFinishForCommander(ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER_EX, nParam0, nParam1);
                        }
                        break;
                    }
                }
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER_EX)
            {
                // pInfo1 is a one-position view into the same MD index. Every position must read
                // 1: with mStart 3 and mLen 4, positions 3 to 6 are checked.
                bool isFinish = true;
                MDInfo pInfo = pField.mMd1;
                MDInfo pInfo1 = new MDInfo(0, 0, 0);
                // The loop runs over the mLen positions from mStart. Each position is read as a
                // 1-bit MD flag.
                for (int i = pInfo.mStart; i < pInfo.mStart + pInfo.mLen; ++i)
                {
                    pInfo1.mIndex = pField.mMd1.mIndex;
                    pInfo1.mStart = i;
                    pInfo1.mLen = 1;
                    if (Player.PlayerBase.GetPlayerMD(pInfo1) != 1)
                    {
                        isFinish = false;
                        break;
                    }
                }

                if (isFinish)
                    SetFinish(pField.mID);   
            }
            //研发中心已研发（每次有研发添加，MD标签增加，1-5于研发中心1-5，检测与成就相同表格的）
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_STAR)
            {
                // Needs every star in the StarReSearchField table open; an empty table finishes.
                bool isFinish = true;
                foreach (StarReSearchField pField2 in Table<StarReSearchField>.GetElemAt())
                {
                    if (PlayerInterface.IsStarOpen((uint)pField2.mStarID) == false)
                    {
                        isFinish = false;
                        break;
                    }
                }
                if (isFinish)
                    SetFinish(pField.mID);
            }
            // 建筑全部升级成就
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDLV)
            {
                // For each listed build type, the highest built level must reach the table's
                // maximum for that type.
                bool isBuildFinish = true;
                for (int i = 0; i < mBuildTypeList.Length; ++i)
                {
                    int nCurLv = HomeData.GetBuildTypeMaxLv((BuildType)mBuildTypeList[i]);
                    int nMaxLv = HomeData.GetBuildTypeMaxLvFormTab((BuildType)mBuildTypeList[i]);
                    if (nCurLv < nMaxLv)
                    {
                        isBuildFinish = false;
                        break;
                    }
                }
                if (isBuildFinish == true)
                    SetFinish(pField.mID);
            }
            // 建筑全部存在成就
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDINT)
            {
                // Each listed build type needs at least one building.
                bool isFinish = true;
                for (int i = 0; i < mBuildTypeList.Length; ++i)
                {
                    if (HomeData.GetBuildCountByType((BuildType)mBuildTypeList[i]) <= 0)
                    {
                        isFinish = false;
                        break;
                    }
                }
                if (isFinish == true)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_MAGIC)
            {
                // mCondition1[0] == -1 means every MagicAddOpenField ID must be in
                // Player.Technologys with a non-null archive. Any other value is a count target
                // for technologies at level mCondition2 or higher.
                bool bFinish = true;
                int nTotal = 0;

                // 全部开发
                if (pField.mCondition1[0] == -1)
                {
                    foreach (MagicAddOpenField pField1 in Table<MagicAddOpenField>.GetElemAt())
                    {
                        // 1. 没有
                        if (!Player.Technologys.ContainsKey(pField1.miID))
                        {
                            bFinish = false;
                            break;
                        }

                        TechnologyArchive ta = Player.Technologys[pField1.miID];
                        // 有，但没有成功
                        if (ta == null)
                        {
                            bFinish = false;
                            break;
                        }
                    }
                }
                // 查找开发
                else
                {
                    // Example: with mCondition1[0] = 3 and mCondition2 = 5, three listed
                    // technologies at level 5 or above finish it; missing or null entries are
                    // skipped rather than failing the check.
                    foreach (MagicAddOpenField pField1 in Table<MagicAddOpenField>.GetElemAt())
                    {
                        if (!Player.Technologys.ContainsKey(pField1.miID))
                            continue;

                        TechnologyArchive ta = Player.Technologys[pField1.miID];
                        if (ta == null)
                            continue;

                        // 等级判断
                        if(ta.muTechnologyLevel < pField.mCondition2)
                            continue;

                        ++nTotal;
                    }

                    // 个数判断
                    if (pField.mCondition1[0] != -1)
                    {
                        if(nTotal < pField.mCondition1[0])
                            bFinish = false;
                    }
                }

                if (bFinish)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_EQUIP)
            {
                //当前船只的装备强化到一定等级
                ShipArchive pArchive = Player.GetMainShip(nParam1);
                // A missing main ship returns from the whole method, so later entries and the tip
                // handling at the end are not reached in this call.
                if (pArchive == null)
                    return;
                bool bFinish = true;
                // Every equipped item must resolve, be orange and, unless mCondition1[0] is -1,
                // have mUseLevel of at least mCondition1[0]; an empty equip list finishes.
                foreach (GUID val in pArchive.mEquipGUID)
                {
                    EquipArchive pArchive1 = ItemOperate.GetShipEquipArchiveByGUID(val.Value);
                    if (pArchive1 == null)
                    {
                        bFinish = false;
                        break;
                    }
                    EquipField pEquipField = Table<EquipField>.GetField(pArchive1.mEquipTabID);

                    // 判断品质 橙的
                    if (pEquipField.mColorType != EquipColorLevel.Orange)
                    {
                        bFinish = false;
                        break;
                    }
                    if (pField.mCondition1[0] != -1 &&
                        pEquipField.mUseLevel < pField.mCondition1[0])
                    {
                        bFinish = false;
                        break;
                    }
                }
                if (bFinish)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_CURRENCY)
            {
                // 钻石
                uint nDiamondCount = Player.PlayerBase.GetCurrencyCount((CurrencyType)pField.mCondition1[0]);
                // mCondition1[0] selects the currency type and mCondition2 is the amount needed.
                if (nDiamondCount >= pField.mCondition2)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_FRIEND)
            {
                //社交圈好友满员
                int Count = RelationMgr.GetFriendData().Count;
                // Finishes once the friend list holds at least mCondition1[0] entries.
                if (Count >= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS)
            {
                //无边无际到达某一步
                int nBigStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep();
                // Requires the current big step to equal mCondition1[0] exactly; a step past it
                // does not finish.
                if (nBigStep == pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_SHIP)
            {
                // 探索者 判断全部船只是否开启
                bool bFinish = true;
                // Only technologies with mbShow set are checked. Each must exist, be non-null and,
                // unless mCondition1[0] is -1, reach that level.
                foreach (TechOpenUpField pField1 in Table<TechOpenUpField>.GetElemAt())
                {
                    if (pField1.mbShow == false)
                        continue;

                    // 开启
                    if (!Player.Technologys.ContainsKey(pField1.TechID))
                    {
                        bFinish = false;
                        break;
                    }

                    TechnologyArchive ta = Player.Technologys[pField1.TechID];
                    // 无效
                    if (ta == null)
                    {
                        bFinish = false;
                        break;
                    }
                    // 等级判断
                    if (pField.mCondition1[0] != -1 && ta.muTechnologyLevel < pField.mCondition1[0])
                    {
                        bFinish = false;
                        break;
                    }
                }
                if (bFinish)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_RANK)
            {
                // 竞技场排名达到某个范围
                uint uRank = (uint)Player.PlayerBase.mRank;
                // A lower rank number passes: with a threshold of 100, ranks 1 to 100 finish.
                if (uRank <= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_WORLD_BOSS_RANK)
            {
                // 世界boss
                if (pField.mCondition2 == 0)
                {
                    // 排名
                    if (nParam0 <= pField.mCondition1[0])
                        SetFinish(pField.mID);
                }
                else
                {
                    // 排名
                    if (nParam0 <= pField.mCondition1[0])
                    {
                        // Streak mode: mMd1 holds the last counted day index and mMd2 the streak
                        // length. An event at or after the cutoff hour counts toward the next day
                        // index.
                        int nLastCountDay = Player.PlayerBase.GetPlayerMD(pField.mMd1);

                        int nDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
                        DateTime pToday = GameTool.ConvertTime(Player.GetCurServerTime(),
                            Player.GetCurServerTimeZone());

                        ActivityOpenField pActivityOpen = Table<ActivityOpenField>.GetField(1);
                        // marrEndTime[0] of activity 1 is divided by 60 and compared with the hour
                        // in the server's time zone.
                        if (pToday.Hour >= (pActivityOpen.marrEndTime[0] / 60))
                        {
                            nDayCount += 1;
                        }

                        // 连续判断
                        if (nLastCountDay != 0 && (nDayCount - nLastCountDay) > 1)
                        {
                            // A gap of more than one day restarts the streak: last day 100 and
                            // today 102 reset both fields, so this event makes the count 1.
                            Player.PlayerBase.SetPlayerMD(pField.mMd1, 0);
                            Player.PlayerBase.SetPlayerMD(pField.mMd2, 0);
                        }

                        // 设置天数
                        Player.PlayerBase.SetPlayerMD(pField.mMd1, nDayCount);
                        // 个数
                        int nCount = Player.PlayerBase.GetPlayerMD(pField.mMd2);
                        // A repeat on the same day index leaves the gap at 0, so the count still
                        // rises by one.
                        Player.PlayerBase.SetPlayerMD(pField.mMd2, nCount + 1);

                        nCount = Player.PlayerBase.GetPlayerMD(pField.mMd2);
                        if (nCount >= pField.mCondition2)
                            SetFinish(pField.mID);
                    }
                }
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_AWARD)
            {
                // 竞技场连续领奖
                if (nParam0 != pField.mCondition1[0])
                    continue;
                // Same streak scheme as the world boss branch, but only for events whose nParam0
                // equals mCondition1[0], with the cutoff hour from ArenaRewardBeginTime.
                int nLastCountDay = Player.PlayerBase.GetPlayerMD(pField.mMd1);

                int nDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
                DateTime pToday = GameTool.ConvertTime(Player.GetCurServerTime(),
                    Player.GetCurServerTimeZone());

                uint nRewardHour = GameConfigField.GetValue(GameConfigKeys.ArenaRewardBeginTime);
                if (pToday.Hour >= nRewardHour)
                {
                    nDayCount += 1;
                }

                // 连续判断
                if (nLastCountDay != 0 && (nDayCount - nLastCountDay) > 1)
                {
                    Player.PlayerBase.SetPlayerMD(pField.mMd1, 0);
                    Player.PlayerBase.SetPlayerMD(pField.mMd2, 0);
                }
                {
                    // 设置天数
                    Player.PlayerBase.SetPlayerMD(pField.mMd1, nDayCount);
                    // 个数
                    int nCount = Player.PlayerBase.GetPlayerMD(pField.mMd2);
                    Player.PlayerBase.SetPlayerMD(pField.mMd2, nCount + 1);
                }
                int nCount1 = Player.PlayerBase.GetPlayerMD(pField.mMd2);
                if (nCount1 >= pField.mCondition2)
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS_BT_FAILE)
            {
                // 无边无际 BT 都败
                uint lastStep = (uint)Player.PlayerBase.GetPlayerMD(pField.mMd1);

                // 一样,增加
                int nCount = 0;

                // 更换,重置
                if (lastStep != nParam0)
                {
                    // mMd1 remembers the step of the last failure and mMd2 the run of failures
                    // there; a new step restarts the run at 1. Three failures at step 12 give 3.
                    Player.PlayerBase.SetPlayerMD(pField.mMd1, nParam0);
                    Player.PlayerBase.SetPlayerMD(pField.mMd2, 1);
                }
                else
                {
                    nCount = Player.PlayerBase.GetPlayerMD(pField.mMd2);
                    Player.PlayerBase.SetPlayerMD(pField.mMd2, nCount + 1);
                }
                nCount = Player.PlayerBase.GetPlayerMD(pField.mMd2);

                if (nCount >= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS_KILL_MONSTER || type == ACHIEVEMENT_EVENT.ACHIEVEMENT_TIME_FB_KILL_MONSTER)
            {
                // Shared by both kill events: nParam0 == 1 adds one kill to mMd1, and other values
                // only re-check the stored count.
                MDInfo pInfo = pField.mMd1;

                int nCount = 0;

                // 击杀
                if (nParam0 == 1)
                {
                    nCount = Player.PlayerBase.GetPlayerMD(pInfo);
                    Player.PlayerBase.SetPlayerMD(pInfo, nCount + 1);
                }
                nCount = Player.PlayerBase.GetPlayerMD(pInfo);

                if (nCount >= pField.mCondition1[0])
                    SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_WORLDBOSS_DAMAGE)
            {
                // hp 增加
                uint nHp = (uint)Player.PlayerBase.GetPlayerMD(pField.mMd1);
                // Adds nParam0 to the running total in mMd1: a stored 4000 plus 1500 gives 5500,
                // which is then checked against mCondition1[0].
                uint nNewHp = nHp + nParam0;
                Player.PlayerBase.SetPlayerMD(pField.mMd1, nNewHp);

                // 检查达成
                if (nNewHp >= pField.mCondition1[0])
                {
                    SetFinish(pField.mID);
                }
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_TIME_FB_RANK)
            {
                // 达成一次即可
                SetFinish(pField.mID);
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_ALLIANCE_FUBEN)
            {
                // 通关 用时
                if (pField.mCondition2 == 1)
                {
                    // With mCondition2 == 1 the check uses nParam1 divided by 1000 as an integer,
                    // so 65000 gives 65. Otherwise nParam0 is compared directly.
                    if (nParam1 / (1000) >= pField.mCondition1[0])
                    {
                        SetFinish(pField.mID);
                    }
                }
                else if (nParam0 >= pField.mCondition1[0])
                {
                    SetFinish(pField.mID);
                }
            }
            else if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_FUBEN_NOT_LOST)
            {
                // 每次通关该副本
                int id1 = Player.PlayerBase.miMapID;
                // Counts only while the player's current map is mCondition1[0]. An nParam0 of 0 or
                // less increments mMd1, finishing when it reaches mCondition2.
                if (pField.mCondition1[0] == id1)
                {
                    // 战斗胜利
                    if (nParam0 <= 0)
                    {
                        // 次数
                        int count = Player.PlayerBase.GetPlayerMD(pField.mMd1) + 1;
                        Player.PlayerBase.SetPlayerMD(pField.mMd1, count);

                        // 检查完成
                        if (count >= pField.mCondition2)
                        {
                            SetFinish(pField.mID);
                        }
                    }
                    else
                    {
                        // Any other result resets the count, so the counted clears must come
                        // without an interruption.
                        Player.PlayerBase.SetPlayerMD(pField.mMd1, 0);
                    }
                }
            }
        }

        // A finish recorded since the last tip, in this or an earlier call, triggers the tip
        // handling.
        if (mLastFinishID > 0)
        {
            mIsNewAchievement = true;
            //开启奖励简报界面【3.1.4上一界面】时，获得勋章界面，开始排队机制
            if(!BattlePlayer.IsBattleing && !GainItemMainUI.IsUseing && !StarRsIngUIMain.IsReseaching)
            {
                // Reuses an open tip UI through ShowEx, otherwise opens it with the ID as
                // argument. While a battle, item-gain or research UI is active, the ID stays
                // pending for ShowAchievementTip.
                GameObject pGo = UIMgr.GetInstence().GetUIObject(PathConfig.AchievementTip);
                if (pGo != null)
                {
                    pGo.GetComponent<AchievementTip>().ShowEx(mLastFinishID);
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.AchievementTip, new object[]{ mLastFinishID});
                }
                mIsNewAchievement = false;
                mLastFinishID = 0;
            }
            // Fired whenever an ID is pending, in addition to the events each SetFinish already
            // fired.
            EventMgr.FireEvent(EventEnum.OnAchievementFinish);
        }
    }
    /// <summary>
    /// 主角 查询 副将
    /// </summary>
    private static void TryFinishForCommander(ACHIEVEMENT_EVENT type, uint nParam0, System.Int64 nParam1)
    {
        //只处理自己的成就
        foreach (AchievementsField pField in Table<AchievementsField>.GetElemAt())
        {
            // Called from the COMMANDER branch with COMMANDER_EX and applies the same type,
            // condition and finished filters as TryFinishAchievements.
            if (pField.mType == 1)
                continue;

            if (pField.mConditionType != (int)type)
                continue;

            // 已经完成
            if (IsFinish(pField.mID))
                continue;

            //检查完成任务
            // 武将全部强化成就 (服主) 
            if (type == ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER_EX)
            {
                // Every positive value in mCondition1 is another achievement ID that must be
                // finished, and non-positive values are skipped. SetFinish here also updates
                // mLastFinishID for the tip.
                bool isFinish = true;
                for (int i = 0; i < pField.mCondition1.Length; ++i)
                {
                    if (pField.mCondition1[i] <= 0)
                        continue;

                    // 检查是否达到
                    if (IsFinish(pField.mCondition1[i]) == false)
                    {
                        isFinish = false;
                        break;
                    }
                }

                if (isFinish)
                    SetFinish(pField.mID);
            }
        }
    }

    /// <summary>
    /// Shows the tip only when a pending ID and the new flag are both set, then clears both either
    /// way, so a pending ID with the flag false is dropped.
    /// </summary>
    public static void ShowAchievementTip()
    {
        if (mLastFinishID > 0 && mIsNewAchievement == true)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.AchievementTip, new object[] { mLastFinishID });
        }
        mIsNewAchievement = false;
        mLastFinishID = 0;
    }

    /// <summary>
    /// 玩家领取奖励
    /// </summary>
    public static bool AddAwardToPlayer(int nAchievementID)
    {
        // Refuses unknown, unfinished and already claimed IDs, so a reward is granted only while
        // its award bit is clear.
        AchievementsField pField = Table<AchievementsField>.GetField(nAchievementID);
        if (pField == null)
            return false;
        if (IsFinish(nAchievementID) == false)
            return false;
        if (IsAward(nAchievementID))
            return false;

        // Currency is added before the award bit is set; the tip list then reports the same
        // currency and amount.
        Player.PlayerBase.AddCurrency((CurrencyType)pField.mCurrencyID, (uint)pField.mCurrencyNum);
        SetAward(nAchievementID);
        CostAndGetTipDataList pList = new CostAndGetTipDataList();
        pList.Clear();
        pList.AddMoney((CurrencyType)pField.mCurrencyID, (uint)pField.mCurrencyNum);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Achievement, pList);
        return true;
    }
    /// <summary>
    /// 当前Tag 带领取奖励的数量
    /// </summary>
    public static int GetAwardCount()
    {
        // Counts type-0 entries that are finished but not claimed, the same test that puts a row
        // in AchievementMain's award group.
        int nTotal = 0;
        foreach (AchievementsField pField in Table<AchievementsField>.GetElemAt())
        {
            if (pField.mType != 0)
                continue;
            // 完整奖励 
            if (IsFinish(pField.mID) && IsAward(pField.mID) == false)
            {
                nTotal++;
            }
        }
        return nTotal;
    }

    public static int GetServerAwardCount()
    {
        // Same count for type-1 entries.
        int nTotal = 0;
        foreach (AchievementsField pField in Table<AchievementsField>.GetElemAt())
        {
            if (pField.mType != 1)
                continue;
            // 完整奖励 
            if (IsFinish(pField.mID) && IsAward(pField.mID) == false)
            {
                nTotal++;
            }
        }
        return nTotal;
    }

    /// <summary>
    /// Returns the first record with the ID, or null when none exists.
    /// </summary>
    public static ServerAchievement GetServerAchievement(int nAchievementID)
    {
        foreach (ServerAchievement pAchivement in ServerAchevementList)
        {
            if (pAchivement.mAchievementID == nAchievementID)
                return pAchivement;
        }
        return null;
    }
}
