using System;
using System.Collections.Generic;
using UnityEngine;
public class Player
{
    /// <summary>
    /// Both sessions are created here and again by Init, and Clear closes and nulls them.
    /// SendMessage compares its target session against mGameSession by reference to decide whether
    /// to stamp a message, so replacing this field through the setter changes which session gets
    /// stamped.
    /// </summary>
    private static BillingSession mBillingSession = new BillingSession();
    private static GameSession mGameSession = new GameSession();
    private static string mUID = string.Empty;
    private static bool mLeveluped = false;
    public static string mPlayerName = string.Empty;
    /// <summary>
    /// Sequence counter for game-session messages. SendMessage increments it before stamping each
    /// message. Because it is a byte, it wraps from 255 back to 0.
    /// </summary>
    private static byte mSessionNum = 0;
    private static PlayerBaseArchive mPlayerBaseArchive = new PlayerBaseArchive();
    /// <summary>
    /// Keyed by each archive's muCommanderGUID.Value. The Commander setter fills it with the
    /// caller's own archive objects rather than copies.
    /// </summary>
    private static Dictionary<long, CommanderArchive> mCommanderArchive = new Dictionary<long, CommanderArchive>();
    private static List<CommanderArchive> mCommanderRecruit = new List<CommanderArchive>();
    private static List<ShipArchive> mShipArchive = new List<ShipArchive>();
    /// <summary>
    /// Keyed by mEquipGUID.Value of the source archive. The stored value is a fresh copy made
    /// through CopyTo.
    /// </summary>
    private static Dictionary<long, EquipArchive> mEquiptArchiveMap = new Dictionary<long, EquipArchive>();
    private static List<EquipArchive> mShipEquipArchive = new List<EquipArchive>();
    private static List<TroopsArchive> mTroopsArchive = new List<TroopsArchive>();
    private static Dictionary<int, TechnologyArchive> mTechnologyArchive = new Dictionary<int, TechnologyArchive>();
    private static List<BuildingArchive> mBuildingArchive = new List<BuildingArchive>();
    /// <summary>
    /// This map and the gem and material maps below are keyed by mItemId. Their setters store the
    /// caller's ItemArchive objects directly.
    /// </summary>
    private static Dictionary<uint, ItemArchive> mItemArchiveMap = new Dictionary<uint, ItemArchive>();
    private static Dictionary<uint, ItemArchive> mMaterialItemMap = new Dictionary<uint, ItemArchive>();
    private static Dictionary<uint, ItemArchive> mGemItemMap = new Dictionary<uint, ItemArchive>();
    private static List<BuildingProduceArchive> mBuildingProduceArchive = new List<BuildingProduceArchive>();
    private static List<RelationArchive> mRelationArchive = new List<RelationArchive>();
    private static MailArchive mMail = new MailArchive();
    private static List<MissionArchive> mMissionArchive = new List<MissionArchive>();
    /// <summary>
    /// The fuben, friend-physical and endless archives are never replaced after construction. Their
    /// setters copy into these instances, so references handed out earlier keep seeing current
    /// data.
    /// </summary>
    private static FubenArchive mFubenArchive = new FubenArchive();
    private static FriendPhysicalGiveArchive mFriendPhysicalGiveArchive = new FriendPhysicalGiveArchive();
    private static ClientTempData mClientTempData = new ClientTempData();
    private static EndlessArchive mEndlessArchive = new EndlessArchive();
    private static List<PvpFubenArchive> mPvpFubenArchiveList = new List<PvpFubenArchive>();
    private static AchievementArchive mAchievements = new AchievementArchive();
    private static Dictionary<uint, TroopStrengthenArchive> mTroopStrengthen = new Dictionary<uint, TroopStrengthenArchive>();
    /// <summary>
    /// mServerTime is the last server time received. mulSecond is the local tick count, in whole
    /// seconds, taken at that moment. GetCurServerTime adds the local seconds elapsed since then to
    /// extrapolate the server clock.
    /// </summary>
    private static uint mServerTime = 0u;
    private static sbyte mServerTimeZone = 0;
    private static long mulSecond = 0;
    private static int muServerActOpen = 0;

    public static byte SessionNum
    {
        get
        {
            return mSessionNum;
        }

        set
        {
            mSessionNum = value;
        }
    }

    public static BillingSession BillingSession
    {
        get
        {
            return mBillingSession;
        }

        set
        {
            mBillingSession = value;
        }
    }

    public static GameSession GameSession
    {
        get
        {
            return mGameSession;
        }

        set
        {
            mGameSession = value;
        }
    }

    public static string UID
    {
        get
        {
            return mUID;
        }

        set
        {
            mUID = value;
        }
    }

    public static uint ServerTime
    {
        get
        {
            return mServerTime;
        }
    }

    public static bool Leveluped
    {
        get
        {
            return mLeveluped;
        }

        set
        {
            mLeveluped = value;
        }
    }

    /// <summary>
    /// Must be called whenever the server reports its time. It pairs that time with a local
    /// snapshot, which every later GetCurServerTime call depends on.
    /// </summary>
    public static void SetServerTime(uint uTime)
    {
        mServerTime = uTime;
        // Integer division by 1000 turns the millisecond tick count into whole seconds and drops
        // the sub-second part.
        mulSecond = TimeUtil.TickCount / 1000;

        Debug.Log("SetServerTime mServerTime: " + mServerTime + ", mulSecond:" + mulSecond);
    }

    public static void SetServerTimeZone(sbyte timezone)
    {
        mServerTimeZone = timezone;
    }

    /// <summary>
    /// Returns server time extrapolated from the last sync. Example: SetServerTime(1000) while
    /// local seconds read 50; thirty local seconds later this returns 1000 + (80 - 50) = 1030. Init
    /// resets both values to zero, so until the next SetServerTime the result is just local tick
    /// seconds.
    /// </summary>
    public static uint GetCurServerTime()
    {
        long ulCurSecond = TimeUtil.TickCount / 1000;

        uint uTemp = (uint)(ulCurSecond - mulSecond);

        uTemp = uTemp + mServerTime;

        return uTemp;
    }

    public static sbyte GetCurServerTimeZone()
    {
        return mServerTimeZone;
    }


    /// <summary>
    /// Yields 0 when no sail target is set. Otherwise it looks up the target's position and radius
    /// from the map table, the main ship's speed, and the lead-ship radius for the current main
    /// ship type, then delegates to the overload below.
    /// </summary>
    public static uint CalcEndTimeToTarget()
    {
        if (TargetID > 0)
        {
            MapDeployField mapField = Table<MapDeployField>.GetField(TargetID);
            Vector3 targetPos = mapField.pos;
            float fOldSpeed = ShipOperate.GetMainShipSpeed();

            LeadShipField leadShipField = Table<LeadShipField>.GetField(MainShipTabID);
            return CalcEndTimeToTarget(targetPos, fOldSpeed, mapField.Radius, leadShipField.mShipRadius);
        }
        return 0;
    }

    /// <summary>
    /// Arrival time is SailStartTime plus the whole seconds needed to cover the gap between the two
    /// circles. Example: distance 500, target radius 50, ship radius 20 gives 430; at speed 10 that
    /// is floor(43) = 43 seconds, so a start of 1000 yields 1043. Overlapping circles clamp the gap
    /// to 0, which returns SailStartTime itself.
    /// </summary>
    public static uint CalcEndTimeToTarget(Vector3 vTargetPos, float fOldSpeed, uint uRadius, int shipRadius)
    {
        float fDis = Vector3.Distance(vTargetPos, VecPos) - (float)uRadius - shipRadius;

        if (fDis <= 0)
        {
            fDis = 0;
        }

        // The floored quotient is cast to uint, so fractional seconds are dropped rather than
        // rounded up.
        uint uNeedTime = (uint)Mathf.FloorToInt(fDis / (float)fOldSpeed);
        return SailStartTime + uNeedTime;
    }

    /// <summary>
    /// Same lookup as CalcEndTimeToTarget, compared against the extrapolated server clock. With no
    /// target it reports true, treating the ship as already arrived.
    /// </summary>
    public static bool IsReachTargetPos()
    {
        if (TargetID > 0)
        {
            MapDeployField mapField = Table<MapDeployField>.GetField(TargetID);
            Vector3 targetPos = mapField.pos;
            float fOldSpeed = ShipOperate.GetMainShipSpeed();
            LeadShipField leadShipField = Table<LeadShipField>.GetField(MainShipTabID);
            return CalcEndTimeToTarget(targetPos, fOldSpeed, mapField.Radius, leadShipField.mShipRadius) <= GetCurServerTime();
        }
        return true;
    }

    public static PlayerBaseArchive PlayerBase
    {
        get
        {
            return mPlayerBaseArchive;
        }

        set
        {
            mPlayerBaseArchive = value;
        }
    }

    private static uint muServerOpenTime = 0;
    public static uint ServerOpenTime
    {
        get
        {
            return muServerOpenTime;
        }

        set
        {
            muServerOpenTime = value;
        }
    }

    public static FubenArchive FubenData {
        get {
            return mFubenArchive;
        }

        set {
            // Copies into the existing archive instead of swapping the reference, so holders of
            // FubenData keep a live view.
            value.CopyTo(mFubenArchive);
        }
    }

    public static List<PvpFubenArchive> PvpFubenArchiveList {
        get {
            return mPvpFubenArchiveList;
        }

        set {
            // Rebuilds the list from the incoming one. Each element is copied into a newly created
            // PvpFubenArchive, so the stored list holds its own objects rather than the caller's.
            mPvpFubenArchiveList.Clear();

            for(int i = 0; i < value.Count; ++i){
                PvpFubenArchive archive = new PvpFubenArchive();
                value[i].CopyTo(archive);

                mPvpFubenArchiveList.Add(archive);
            }
        }
    }

    public static EndlessArchive EndlessData
    {
        get
        {
            return mEndlessArchive;
        }

        set
        {
            value.CopyTo(mEndlessArchive);
        }
    }

    public static FriendPhysicalGiveArchive FriendPhysicalGiveData
    {
        get
        {
            return mFriendPhysicalGiveArchive;
        }

        set
        {
            // The copy must land before RelationMgr.CheckRecvPhyFromFriend runs, because that
            // check reads the freshly received data through this property.
            value.CopyTo(mFriendPhysicalGiveArchive);
            RelationMgr.CheckRecvPhyFromFriend();
        }
    }

    public static ClientTempData TempData
    {
        get
        {
            return mClientTempData;
        }
    }

    /// <summary>
    /// Lazily resolved when the stored GUID is 0. It scans all commanders for one whose mParam is 1
    /// and caches its GUID in PlayerBase. The loop does not break, so when several match, the last
    /// one enumerated wins. When none match, the value stays 0 and the scan repeats on every read.
    /// </summary>
    public static long CurCommanderGUID
    {
        get
        {
            if (PlayerBase.mCurCommanderGUID == 0)
            {
                foreach (CommanderArchive cmd in Player.Commander.Values)
                {
                    if (cmd.mParam == 1)
                    {
                        PlayerBase.mCurCommanderGUID = cmd.muCommanderGUID.Value;
                    }
                }
            }
            return PlayerBase.mCurCommanderGUID;
        }
        set
        {
            PlayerBase.mCurCommanderGUID = value;
        }
    }

    public static Dictionary<long, CommanderArchive> Commander
    {
        get
        {
            return mCommanderArchive;
        }

        set
        {
            // Clears, then adds the caller's archives keyed by GUID. A duplicate GUID makes
            // Dictionary.Add throw, leaving the map only partly filled.
            mCommanderArchive.Clear();

            foreach (CommanderArchive archive in value.Values)
            {
                mCommanderArchive.Add(archive.muCommanderGUID.Value, archive);
            }
        }
    }

    public static List<CommanderArchive> CommanderRecruit
    {
        get
        {
            return mCommanderRecruit;
        }

        set
        {
            // Each recruit is copied into a new CommanderArchive so the stored list does not share
            // objects with the incoming list.
            mCommanderRecruit.Clear();

            foreach (CommanderArchive commander in value)
            {
                CommanderArchive sc = new CommanderArchive();
                commander.CopyTo(sc);

                mCommanderRecruit.Add(sc);
            }

        }
    }

    public static List<ShipArchive> Ships
    {
        get
        {
            return mShipArchive;
        }

        set
        {
            // Copies each ship into a new archive, then sorts by GUID in descending order.
            // Example: GUIDs 3, 7, 5 end up as 7, 5, 3. MainShipGuid's fallback takes the first
            // valid ship in this order, which is the highest-GUID one.
            mShipArchive.Clear();

            foreach (ShipArchive archive in value)
            {
                ShipArchive sc = new ShipArchive();
                archive.CopyTo(sc);

                mShipArchive.Add(sc);
            }

            mShipArchive.Sort((ShipArchive a1, ShipArchive a2) => {
                return a2.muShipGUID.Value.CompareTo(a1.muShipGUID.Value);
                });
        }
    }

    public static List<RelationArchive> Relation
    {
        get
        {
            return mRelationArchive;
        }

        set
        {
            // Same clear-and-copy refill as the other list setters, so later edits to the caller's
            // list do not affect this one.
            mRelationArchive.Clear();

            foreach (RelationArchive archive in value)
            {
                RelationArchive sc = new RelationArchive();
                archive.CopyTo(sc);

                mRelationArchive.Add(sc);
            }
        }
    }

    public static MailArchive Mail
    {
        get
        {
            return mMail;
        }

        set
        {
            // Replaces the reference outright, unlike Init, which clears the current instance in
            // place.
            mMail = value;
        }
    }

    //装备的值.
    public static Dictionary<long, EquipArchive> Equips
    {
        get
        {
            return mEquiptArchiveMap;
        }

        set
        {
            // The key comes from the source archive and the value is its copy. A repeated
            // mEquipGUID throws from Dictionary.Add partway through.
            mEquiptArchiveMap.Clear();

            foreach (EquipArchive equipArchive in value.Values)
            {
                EquipArchive sc = new EquipArchive();
                equipArchive.CopyTo(sc);

                mEquiptArchiveMap.Add(equipArchive.mEquipGUID.Value, sc);
            }
        }
    }

    //船只身上的装备
    public static List<EquipArchive> ShipEquips
    {
        get
        {
            return mShipEquipArchive;
        }

        set
        {
            // Plain clear-and-copy refill. Unlike Equips, no key is involved, so duplicates are
            // kept.
            mShipEquipArchive.Clear();

            foreach (EquipArchive equipArchive in value)
            {
                EquipArchive sc = new EquipArchive();
                equipArchive.CopyTo(sc);
                mShipEquipArchive.Add(sc);
            }
        }
    }

    public static List<TroopsArchive> Troops
    {
        get
        {
            return mTroopsArchive;
        }

        set
        {
            // Troops are copied one by one so the stored archives are independent objects.
            mTroopsArchive.Clear();

            foreach (TroopsArchive tra in value)
            {
                TroopsArchive sc = new TroopsArchive();
                tra.CopyTo(sc);
                mTroopsArchive.Add(sc);
            }
        }
    }

    public static Dictionary<int, TechnologyArchive> Technologys
    {
        get
        {
            return mTechnologyArchive;
        }

        set
        {
            // The key is read from the copy's muTechnologyId and cast to int. Two archives with
            // the same id throw from Add.
            mTechnologyArchive.Clear();

            foreach (TechnologyArchive arc in value.Values)
            {
                TechnologyArchive sc = new TechnologyArchive();
                arc.CopyTo(sc);
                mTechnologyArchive.Add((int)sc.muTechnologyId, sc);
            }
        }
    }

    public static List<BuildingArchive> Buildings
    {
        get
        {
            return mBuildingArchive;
        }

        set
        {
            mBuildingArchive.Clear();

            foreach (BuildingArchive arc in value)
            {
                BuildingArchive sc = new BuildingArchive();
                arc.CopyTo(sc);

                mBuildingArchive.Add(sc);
            }

            // The halo helper runs only after the list is fully rebuilt, so it sees the complete
            // new building set.
            HaloBuildHelper.OnRecvBuildData_Halo();
        }
    }

    public static Dictionary<uint, ItemArchive> ItemList
    {
        get
        {
            return mItemArchiveMap;
        }

        set
        {
            // Stores the caller's ItemArchive objects as-is, keyed by mItemId. A duplicate item id
            // throws from Add.
            mItemArchiveMap.Clear();
            foreach (ItemArchive arc in value.Values)
            {
                mItemArchiveMap.Add(arc.mItemId, arc);
            }
        }
    }

    public static Dictionary<uint, ItemArchive> GemItems
    {
        get
        {
            return mGemItemMap;
        }

        set
        {
            // Same keyed refill as ItemList, applied to the gem map.
            mGemItemMap.Clear();
            foreach (ItemArchive arc in value.Values)
            {
                mGemItemMap.Add(arc.mItemId, arc);
            }
        }
    }
    public static Dictionary<uint, ItemArchive> MaterialItems
    {
        get
        {
            return mMaterialItemMap;
        }

        set
        {
            // Same keyed refill as ItemList, applied to the material map.
            mMaterialItemMap.Clear();
            foreach (ItemArchive arc in value.Values)
            {
                mMaterialItemMap.Add(arc.mItemId, arc);
            }
        }
    }


    public static List<BuildingProduceArchive> BuildProduce
    {
        get
        {
            return mBuildingProduceArchive;
        }

        set
        {
            // Clear-and-copy refill of production archives into new objects.
            mBuildingProduceArchive.Clear();

            foreach (BuildingProduceArchive archive in value)
            {
                BuildingProduceArchive sc = new BuildingProduceArchive();
                archive.CopyTo(sc);
                mBuildingProduceArchive.Add(sc);
            }
        }
    }

    /// <summary>
    /// Team data lives inside the PlayerBase archive. Assigning PlayerBase therefore also swaps the
    /// team, while this setter copies into the current TeamData in place.
    /// </summary>
    public static PlayerTeamData Team
    {
        get
        {
            return mPlayerBaseArchive.TeamData;
        }

        set
        {
            value.CopyTo(mPlayerBaseArchive.TeamData);
        }
    }

    public static List<MissionArchive> MissionArchive
    {
        get
        {
            return mMissionArchive;
        }

        set
        {
            // Replaces the list reference. Lists obtained earlier from this getter keep pointing
            // at the old object.
            mMissionArchive = value;
        }
    }

    public static AchievementArchive Achievements
    {
        get
        {
            return mAchievements;
        }

        set
        {
            // Replaces the reference, while Init clears the current instance instead.
            mAchievements = value;
        }
    }

    public static Dictionary<uint, TroopStrengthenArchive> TroopStrengthen
    {
        get
        {
            return mTroopStrengthen;
        }

        set
        {
            // Replaces the dictionary reference, so earlier holders keep the old map.
            mTroopStrengthen = value;
        }
    }

    /// <summary>
    /// The getter has side effects. When the team's main-ship GUID is invalid or not positive, it
    /// logs, then walks Ships (sorted by descending GUID) and adopts the first ship whose
    /// muShipType is valid and positive. It writes that ship's GUID into Team and resets the team
    /// index to 0. If no ship qualifies, it returns null.
    /// </summary>
    public static GUID MainShipGuid
    {
        get
        {
            if (false == (Validatable.IsValid(Team.mMainShipGUID.Value) 
                && Team.mMainShipGUID.Value > 0))
            {
                Debug.LogError("{Player.Team.mMainShipGUID}.{出战主舰不存在}");
                foreach (var ss in Ships)
                {
                    if (ss.muShipType > 0 
                        && Validatable.IsValid(ss.muShipType))
                    {
                        Team.mMainShipGUID = ss.muShipGUID;
                        Team.mMainShipIndex = 0;
                        Debug.LogWarning("{Player.Team.mMainShipIndex}.{便利Player.Ships 列表中选取第一个合法主舰,GUID:"
                            + ss.muShipGUID + "，主舰在队伍中的索引默认为0}");
                        break;
                    }
                }
            }
            else
            {
                // The normal path returns immediately without touching Ships.
                return Team.mMainShipGUID;
            }
            // Re-checks after the fallback scan. If the scan found nothing, the GUID is still
            // invalid and null is returned.
            if (false == (Validatable.IsValid(Team.mMainShipGUID.Value)
                && Team.mMainShipGUID.Value > 0))
            {
                Debug.LogError("{玩家信息的主舰列表为空}");
                return null;
            }


            return Team.mMainShipGUID;
        }
    }

    /// <summary>
    /// Reading MainShipGuid first may repair the team's main ship and reset its index to 0. When no
    /// main ship exists at all, 1 is returned as the default.
    /// </summary>
    public static byte MainShipIndex
    {
        get
        {
            if (MainShipGuid == null)
            {
                Debug.LogError("{Player}.{MainShipIndex}.{玩家主舰的队伍索引不存在}.{返回默认值1}");
                return 1;
            }
            return Team.mMainShipIndex;
        }
    }

    public static int MainShipTabID
    {
        get
        {
            // Reads TeamData's GUID directly instead of through MainShipGuid, so no repair happens
            // here. A missing ship yields 0 after GetMainShip logs an error.
            ShipArchive sa = GetMainShip(mPlayerBaseArchive.TeamData.mMainShipGUID);
            if (sa != null)
            {
                return (int)sa.muShipType;
            }
            return 0;
        }
    }

    /// <summary>
    /// Linear search of the ship list. The first ship whose GUID matches is returned. On a miss, it
    /// logs the GUID and returns null.
    /// </summary>
    public static ShipArchive GetMainShip(long guid)
    {
        ShipArchive targetShit = null;
        foreach (ShipArchive i in mShipArchive)
        {
            if (i.muShipGUID.Value == guid)
            {
                targetShit = i;
                break;
            }
        }

        if (targetShit != null)
        {
            return targetShit;
        }

        Debug.LogError("{Player}.{GetMainShip}.{错误的GUID}.{GUID：" + guid + "}");

        return null;
    }

    /// <summary>
    /// Same search as the long overload, comparing against guid.Value.
    /// </summary>
    public static ShipArchive GetMainShip(GUID guid)
    {
        ShipArchive targetShit = null;
        foreach (ShipArchive i in mShipArchive)
        {
            if (i.muShipGUID.Value == guid.Value)
            {
                targetShit = i;
                break;
            }
        }

        if (targetShit != null)
        {
            return targetShit;
        }

        Debug.LogError("{Player}.{GetMainShip}.{错误的GUID}.{GUID：" + guid.Value + "}");

        return null;
    }

    /// <summary>
    /// Zero points are ignored. Otherwise points are added, and the talent blink flag is raised
    /// once the player's level reaches TalentUseLevel. The flag is only ever set here, never
    /// cleared.
    /// </summary>
    public static void AddTalentPoint(uint uPoint)
    {
        if (uPoint == 0)
        {
            return;
        }
        mPlayerBaseArchive.mTalentPoint += uPoint;

        uint useLevel = GameConfigField.GetValue(GameConfigKeys.TalentUseLevel);
        if (PlayerBase.muLevel >= useLevel)
        {
            BlinkTipCollect.bToggleTalent = true;
        }
    }
    

    /// <summary>
    /// Fans one player event out to mission completion, arena build stats, monster kill tracking
    /// and dungeon guidance, in that order, with the same three parameters.
    /// </summary>
    public static void PlayerEvent(PLAYER_EVENT type,
                                    int nParam0,
                                    int nParam1,
                                    int nParam2)
    {
        MissionData.TryFinishMission(type,nParam0,nParam1,nParam2);
        ArenaOpeate.ProcBuildEvent(type, nParam0, nParam1, nParam2); //建造事件统计
        MonsterManager.ProcKillMonEvent(type, nParam0, nParam1, nParam2); //杀怪即使更新
        GuidanceManager.FuBenGuidance(type,nParam0,nParam1,nParam2);         //关于副本的引导
    }

    public static void AchievementsEvent(ACHIEVEMENT_EVENT type, uint nParam0 = 0, long nParam1 = 0)
    {
        AchievementMgr.TryFinishAchievements(type, nParam0, nParam1);
    }

    public static short MapID
    {
        get
        {
            return mPlayerBaseArchive.miMapID;
        }

        set
        {
            mPlayerBaseArchive.miMapID = value;
        }
    }

    public static Position Pos
    {
        get
        {
            return mPlayerBaseArchive.mPos;
        }
    }

    public static Vector3 VecPos
    {
        get
        {
            return mPlayerBaseArchive.Pos;
        }
    }

    /// <summary>
    /// Held outside the PlayerBase archive, so neither Init nor replacing PlayerBase resets it.
    /// </summary>
    private static uint mSailEndTime;
    public static uint SailEndTime
    {
        get
        {
            return mSailEndTime;
        }

        set
        {
            mSailEndTime = value;
        }
    }

    public static uint SailStartTime
    {
        get
        {
            return mPlayerBaseArchive.mSailStartTime;
        }

        set
        {
            mPlayerBaseArchive.mSailStartTime = value;
        }
    }

    public static int TargetID
    {
        get
        {
            // The archive stores the target as uint. Values are cast both ways, and 0 means no
            // target for the arrival checks above.
            return (int)mPlayerBaseArchive.mSailTargetID;
        }

        set
        {
            mPlayerBaseArchive.mSailTargetID = (uint)value;
        }
    }


    private static uint mBattleForce = 0;
    /// <summary>
    /// Changes only through UpdateBattleForce.
    /// </summary>
    public static uint BattleForce { get { return mBattleForce; } }
    private static bool mIsShowHelpTips = false; //是否已显示过航海士提示
    private static bool mIsShowOpenBtn = true;

    public static bool IsShowHelpTips
    {
        get { return mIsShowHelpTips; }
        set { mIsShowHelpTips = value; }
    }

    public static bool IsShowOpenBtn
    {
        get { return mIsShowOpenBtn; }
        set { mIsShowOpenBtn = value; }
    }

    //************************************************************************等级相关begin*******************************************************************************
    public static int ServerActOpenFlag
    {
        get{ return muServerActOpen; }
        set{ muServerActOpen = value; }
    }

    /// <summary>
    /// A level counts as maximum when the level-up table row for the current level asks for 0
    /// experience.
    /// </summary>
    public static bool IsPlayerLvMax()
    {
        int initLevel = PlayerBase.muLevel;
        uint nextNeedExp = Table<PlayerLevelUpField>.GetField(initLevel).muExp;
        if (nextNeedExp == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Spends the gained experience level by level from the level-up table. Example: at level 5
    /// needing 100 with 80 held, adding 50 uses 20 to reach level 6 with 30 left. If level 6 needs
    /// 200, those 30 stay as current experience and the loop stops. Non-positive input is ignored.
    /// </summary>
    public static void AddExp(int aiExp)
    {
        if (aiExp <= 0)
        {
            return;
        }

        bool IsLevelUp = false;
        bool IsExpChg = false;

        uint uExp = mPlayerBaseArchive.muExp;

        // The starting level is kept so the level-up events and talent-point maths can compare old
        // and new levels.
        uint nRealLvl = mPlayerBaseArchive.muLevel;//保存初始等级
        uint nCalcLvl = nRealLvl;

        uint uLeftExp = (uint)aiExp;
        while (uLeftExp > 0)
        {
            uint nNeedExp = Table<PlayerLevelUpField>.GetField((int)nCalcLvl).muExp;

            // A requirement of 0 marks the maximum level. Without the max-level feature open, the
            // remaining experience is dropped and muExp is left unchanged. With it open,
            // experience keeps accumulating past the cap.
            if (0 == nNeedExp)
            {
                if (false == ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_LVMAXFUN))
                {
                    break;
                }

                uint uTemp = uExp;

                uint uMax = uint.MaxValue;

                // Saturating add. Example: holding uint.MaxValue - 5 and adding 10 stores
                // uint.MaxValue instead of wrapping around to 4.
                if (uMax - uTemp >= uLeftExp)
                {
                    uTemp = uTemp + uLeftExp;
                }
                else
                {
                    uTemp = uint.MaxValue;
                }
                mPlayerBaseArchive.muExp = uTemp;
                uLeftExp = 0;
            }
            else
            {
                // Experience already above the requirement is moved back into the pool. Example:
                // need 100, hold 130, add 10 → pool 40 and held 100. uNeed then becomes 0, so the
                // player levels up with 40 still to spend.
                if (uExp > nNeedExp)
                {
                    uLeftExp += (uExp - nNeedExp);
                    uExp = nNeedExp;
                }

                uint uNeed = nNeedExp - uExp;
                // Strictly greater, so an exact match still levels up and leaves the pool at 0,
                // which ends the loop.
                if (uNeed > uLeftExp)
                {
                    uExp += uLeftExp;
                    uLeftExp = 0;
                    mPlayerBaseArchive.muExp = uExp;

                    IsExpChg = true;

                    break;
                }
                uExp = 0;
                nCalcLvl++;

                uLeftExp -= uNeed;

                mPlayerBaseArchive.muExp = uExp;
                // Each completed level is written to the archive immediately, so a later break
                // leaves the archive at the last reached level.
                mPlayerBaseArchive.muLevel = (ushort)nCalcLvl;

                IsLevelUp = true;
                IsExpChg = true;
            }
        }

        // Level-up side effects run once for the whole gain, using the starting and final levels
        // rather than each intermediate level.
        if (IsLevelUp)
        {
            GuidanceManager.mIsEnter = false;
            EventMgr.FireEvent(EventEnum.OnLevelUp, (int)nRealLvl, (int)nCalcLvl);

            StoryManager.LevelUpStory();
            PlayerEvent(PLAYER_EVENT.EVENT_PLAYERLV, 4, (int)nCalcLvl, 1);
            PhysicalInterface.LvUpAddPhy();
            BattleManager.LvUpCheck((int)nRealLvl, (int)nCalcLvl);
            // Talent points are granted only for levels at or above TalentOpenLevel. Example: open
            // level 10, old 8, new 12 → uOldLv becomes 9 and the delta is 3, covering levels 10,
            // 11 and 12. From 11 to 12 the delta is 1.
            uint talentOpenLevel = GameConfigField.GetValue(GameConfigKeys.TalentOpenLevel);
            if (nCalcLvl >= talentOpenLevel)
            {
                uint uOldLv = nRealLvl;
                if ( uOldLv < talentOpenLevel)
                {
                    uOldLv = talentOpenLevel - 1;
                }
                if (nCalcLvl > uOldLv)
                {
                    uint uLevelDelta = nCalcLvl - uOldLv;
                    uint uAddPoint = GameConfigField.GetValue(GameConfigKeys.LvupAddTamentPoint);
                    AddTalentPoint(uLevelDelta * uAddPoint);
                }
            }
            // The level-up award and achievement are reported for the final level only, not for
            // skipped intermediate levels.
            LvUpAwardMgr.Instance.SetAward((int)nCalcLvl, true);
            AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_PLAYERLV, nCalcLvl, 0);
            PlatformUtil.TrackEventWithLabel("PlayerLevel", nCalcLvl.ToString());
        }

        // Fired after the level-up handlers, and also when experience changed without a level-up.
        if (IsExpChg)
        {
            EventMgr.FireEvent(EventEnum.OnExpChg);
        }
    }

    public static void AddCommanderExp(uint uExp)
    {
        // Adds without an overflow check, then lets the commander UI decide whether to blink.
        PlayerBase.mCommanderExp += uExp;
        CommanderOpeater.CheckCurCmdBlink();
    }

    public static void UpdateBattleForce(long lShipGUID)
    {
        // Cached result read back through BattleForce. It is not recomputed until this is called
        // again.
        mBattleForce = ShipOperate.GetMainShipBattleForce(lShipGUID);
    }
    //************************************************************************等级相关end*********************************************************************************

    //************************************************************************队伍相关begin*******************************************************************************
    public static void SaveFormation()
    {
        // Saved keys join a fixed prefix, the slot index and the commander GUID with no separator.
        // Example: slot 2 for GUID 77 is stored under "BattleTroops277". The main-ship index is
        // saved per commander alongside.
        long guid = CurCommanderGUID;
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM; ++i)
        {
            PlayerPrefs.SetInt("BattleTroops" + i + guid.ToString(), (int)Team.Troop[i]);
        }
        PlayerPrefs.SetInt("MainShipPos" + guid.ToString(), (int)Team.mMainShipIndex);
        // PlayerPrefs.Save writes the pending values to disk instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
    //************************************************************************队伍相关end*********************************************************************************

    public static void CheckTransformCount()
    {
        //现在时间
        uint uCurServerTime = GetCurServerTime();

        //上次现在次数时间
        uint uLastSetCountTime = PlayerBase.mTransmitTime;
        //现在是多少天
        uint uCurDay = (uint)GameTool.GetDayCount(uCurServerTime);
        //现在整点时间
        DateTime kDatetime = GameTool.ConvertTime(GetCurServerTime(), GetCurServerTimeZone());
        //获取设定的时间
        uint uSetDayHourTime = GameConfigField.GetValue(GameConfigKeys.eTransmitUpdateTime);

        // The transmit count refills only once a new day has started and the configured hour has
        // passed. Example: last refill on day 100, now day 101 at hour 3 with reset hour 5 →
        // nothing changes until hour 5. mTransmitTime holds a day count, not a timestamp.
        if (uCurDay > uLastSetCountTime && kDatetime.Hour >= uSetDayHourTime)
        {
            PlayerBase.mTransmitCount = (byte)GameConfigField.GetValue(GameConfigKeys.MaxTransmitCount);
            PlayerBase.mTransmitTime = uCurDay;
        }
    }

    /// <summary>
    /// Creates new sessions and new instances for most containers, and clears pvp, mail and
    /// achievements in place. Recruits, relations, gem and material maps, missions, fuben, endless
    /// data, UID and the session counter are left untouched. Zeroing the time pair makes
    /// GetCurServerTime return raw local seconds until SetServerTime runs again.
    /// </summary>
    public static void Init()
    {
        mBillingSession = new BillingSession();
        mGameSession = new GameSession();
        mPlayerBaseArchive = new PlayerBaseArchive();
        mCommanderArchive = new Dictionary<long, CommanderArchive>();
        mShipArchive = new List<ShipArchive>();
        mEquiptArchiveMap = new Dictionary<long, EquipArchive>();
        mShipEquipArchive = new List<EquipArchive>();
        mTroopsArchive = new List<TroopsArchive>();
        mTechnologyArchive = new Dictionary<int, TechnologyArchive>();
        mBuildingArchive = new List<BuildingArchive>();
        mItemArchiveMap = new Dictionary<uint, ItemArchive>();
        mBuildingProduceArchive = new List<BuildingProduceArchive>();
        mPvpFubenArchiveList.Clear();
        mMail.Clear();
        mTroopStrengthen = new Dictionary<uint, TroopStrengthenArchive>();
        mAchievements.Clear();
        mServerTime = 0;
        mulSecond = 0;
    }

    public static void AddRechargeRMB(int nRMB)
    {
        // Adds the amount straight to the total, with no check on the sign of the input.
        PlayerBase.muRMB += (uint)nRMB;
    }

    /// <summary>
    /// Ignores non-positive amounts. The VIP level stored before the recharge is read first and
    /// passed with the newly computed level to CheckSignin. Only then is the new level saved, so
    /// the comparison sees both values.
    /// </summary>
    public static void AddRechargeToken(int nToken)
    {
        if (nToken <= 0)
        {
            return;
        }

        PlayerBase.muRechargeToken += (uint)nToken;
        MDInfo mdVIP = GameMD.MD_VIP_LEVEL;
        int nLastVipLv = mPlayerBaseArchive.GetPlayerParam(mdVIP);
        int nCurVipLv = GetVIPLevel();

        CheckSignin(nLastVipLv, nCurVipLv);

        mPlayerBaseArchive.SetPlayerParam(mdVIP, (uint)nCurVipLv);

        EventMgr.FireEvent(EventEnum.OnUpdateRecharge);
    }

    /// <summary>
    /// Grants the VIP sign-in bonus flag when today's sign-in is already done, the bonus was not
    /// handled today, the VIP level changed, and the change crossed today's row threshold. Example:
    /// sign day 3 reads row 2; with mVipLv 2, going from VIP 1 to 3 sets the flag.
    /// </summary>
    public static void CheckSignin(int nLastVipLV, int nCurVipLv)
    {
        MDInfo mdSignDay = GameMD.MD_SIGNIN_DAY;
        int nSignDay = mPlayerBaseArchive.GetPlayerParam(mdSignDay);

        //每天只能签到一次
        MDInfo mdSignDate = GameMD.MD_SIGNIN_DATE;
        int nSignDate = mPlayerBaseArchive.GetPlayerParam(mdSignDate);

        //每天只针对vip增加领取一次
        MDInfo mdVipDate = GameMD.MD_VIP_DATE;
        int nVipDate = mPlayerBaseArchive.GetPlayerParam(mdVipDate);

        int nCurDate = GameTool.GetDayCount(Player.GetCurServerTime());//天计数
        if (nCurDate == nSignDate && nVipDate != nCurDate && nLastVipLV != nCurVipLv)
        {
            // Sign-in days count from 1 while rows are read from 0, hence the minus one.
            DailySignField field = Table<DailySignField>.GetField((nSignDay - 1));
            if (nCurVipLv >= field.mVipLv && nLastVipLV < field.mVipLv && field.mVipLv > 0)
            {
                MDInfo mdVipReward = GameMD.MD_VIP_REWARD;
                PlayerBase.SetPlayerMD(mdVipReward, 1);
            }
        }
        // Today's date is recorded even when no reward was granted. Later recharges on the same
        // day then fail the nVipDate check.
        mPlayerBaseArchive.SetPlayerParam(mdVipDate, (uint)nCurDate);
    }

    public static int GetRechargeRMB()
    {
        return (int)PlayerBase.muRMB;
    }

    public static int GetRechargeTokenCount()
    {
        return (int)PlayerBase.muRechargeToken;
    }

    /// <summary>
    /// VIP thresholds are cumulative over the table's rows in enumeration order. Example: counts
    /// 10, 50, 100 at indices 1, 2, 3 give thresholds 10, 60, 160. A total of 70 yields VIP 2, and
    /// below 10 yields 0.
    /// </summary>
    public static byte GetVIPLevel()
    {
        int total = GetRechargeTokenCount();

        byte vipLv = 0;

        int nRechargeCount = 0;//充值钻石计数
        foreach (RechargeField field in Table<RechargeField>.GetElemAt())
        {
            nRechargeCount += field.mnCount;
            if (total >= nRechargeCount)
            {
                vipLv = (byte)field.mIndex;
            }
        }
        return vipLv;
    }

    /// <summary>
    /// Daily allowance is one free draw, plus one per CfgCost tokens spent, plus one for any VIP
    /// level. Example: cost 100, spent 250 → 3, or 4 with VIP. Having used 1 leaves 3. The result
    /// never drops below 0, and CfgCost must be non-zero for the division.
    /// </summary>
    public static int GetEveryDayLottSurplusCount()
    {
        uint CfgCost = Table<GameConfigField>.GetField((int)GameConfigKeys.EveryDayLottery).mValue;
        int Count = (int)(PlayerBase.m_EverydayLotteryArchive.GetCostToken()/CfgCost)+1;
        if (GetVIPLevel()>0) {
            Count = Count + 1;
        }
        if (PlayerBase.m_EverydayLotteryArchive.GetCount() >= Count)
        {
            return 0;
        }
        return Count - PlayerBase.m_EverydayLotteryArchive.GetCount();
    }

    public static void ClearEveryDayLottData()
    {
        // Resets points, count, day, spent tokens and point reward, so the allowance above starts
        // again from one base draw.
        PlayerBase.m_EverydayLotteryArchive.SetCurPoint(0); //积分
        PlayerBase.m_EverydayLotteryArchive.SetCount(0);    //剩余抓捕次数
        PlayerBase.m_EverydayLotteryArchive.SetTime(0);//当前天数
        PlayerBase.m_EverydayLotteryArchive.SetCostToken(0);//花费钻石

        PlayerBase.m_EverydayLotteryArchive.SetPointReward(0);
    }

    /// <summary>
    /// Maps indices 1 to 10 onto the matching fund parameters. Any other index returns 1, which
    /// CheckGrowUpFund treats as already claimed.
    /// </summary>
    public static int GetGrowUpFundMD(int nIndex)
    {
        switch (nIndex)
        {
            case 1:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_1);
            case 2:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_2);
            case 3:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_3);
            case 4:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_4);
            case 5:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_5);
            case 6:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_6);
            case 7:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_7);
            case 8:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_8);
            case 9:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_9);
            case 10:
                return mPlayerBaseArchive.GetPlayerParam(GameMD.MD_GROWUPFUND_10);

        }
        return 1;
    }

    /// <summary>
    /// Marks one fund tier with value 1. Indices outside 1 to 10 fall through the switch and change
    /// nothing.
    /// </summary>
    public static void SetGrowUpFundMD(int nIndex)
    {
        uint uiValue = 1;
        switch (nIndex)
        {
            case 1:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_1, uiValue);
                break;
            case 2:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_2, uiValue);
                break;
            case 3:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_3, uiValue);
                break;
            case 4:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_4, uiValue);
                break;
            case 5:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_5, uiValue);
                break;
            case 6:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_6, uiValue);
                break;
            case 7:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_7, uiValue);
                break;
            case 8:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_8, uiValue);
                break;
            case 9:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_9, uiValue);
                break;
            case 10:
                mPlayerBaseArchive.SetPlayerParam(GameMD.MD_GROWUPFUND_10, uiValue);
                break;
        }
    }

    /// <summary>
    /// Returns 0 while the fund flag parameter is 0. Otherwise it counts the tiers whose level
    /// requirement is met and whose parameter is not 1.
    /// </summary>
    public static int CheckGrowUpFund()
    {
        if (PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 0)
        {
            return 0;
        }
        int nTotal = 0;
        foreach (GrowUpFundField field in Table<GrowUpFundField>.GetElemAt())
        {
            if (field.muNeedLv > PlayerBase.muLevel)
            {
                continue;
            }
            if (GetGrowUpFundMD(field.mIndex) != 1)
            {
                nTotal++;
            }
        }

        return nTotal;
    }

    public static bool SetCommanderHandBook(int nIndex, byte uIsHave)
    {
        // Writes by direct index, so nIndex must lie within the collection's bounds. The method
        // always returns true.
        mPlayerBaseArchive.m_CommanderHandBook[nIndex] = uIsHave;

        return true;
    }

    public static byte GetCommanderHandBook(int nIndex)
    {
        return mPlayerBaseArchive.m_CommanderHandBook[nIndex];
    }

    public static bool SetEquipHandBook(int nIndex, byte uIsHave)
    {
        // Same direct-index write as the commander handbook, with the same bounds requirement and
        // a constant true result.
        mPlayerBaseArchive.m_EquipHandBook[nIndex] = uIsHave;

        return true;
    }

    /// <summary>
    /// Dumps every listed currency and the first ten random seeds to the log. mRandSeeds must have
    /// at least ten entries.
    /// </summary>
    public static void LogDataFile()
    {
        Debug.Log("----------------SelfDta Begin-------------------------");

        Debug.Log("CurrencyType.TOKEN: " + PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
        Debug.Log("CurrencyType.MONEY: " + PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Debug.Log("CurrencyType.ORE: " + PlayerBase.GetCurrencyCount(CurrencyType.ORE));
        Debug.Log("CurrencyType.SENIORORE: " + PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE));
        Debug.Log("CurrencyType.TIME: " + PlayerBase.GetCurrencyCount(CurrencyType.TIME));
        Debug.Log("CurrencyType.PHYSICAL: " + PlayerBase.GetCurrencyCount(CurrencyType.PHYSICAL));
        Debug.Log("CurrencyType.TRANSMITCOUNT: " + PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT));
        Debug.Log("CurrencyType.CASH: " + PlayerBase.GetCurrencyCount(CurrencyType.CASH));
        Debug.Log("CurrencyType.ARENASCORE: " + PlayerBase.GetCurrencyCount(CurrencyType.ARENASCORE));
        Debug.Log("CurrencyType.BUILDQUEUE: " + PlayerBase.GetCurrencyCount(CurrencyType.BUILDQUEUE));
        Debug.Log("CurrencyType.WAFER: " + PlayerBase.GetCurrencyCount(CurrencyType.WAFER));
        Debug.Log("CurrencyType.ENDLESSMONEY: " + PlayerBase.GetCurrencyCount(CurrencyType.ENDLESSMONEY));
        Debug.Log("CurrencyType.CMDEXP: " + PlayerBase.GetCurrencyCount(CurrencyType.CMDEXP));
        Debug.Log("CurrencyType.FRIENDMONEY: " + PlayerBase.GetCurrencyCount(CurrencyType.FRIENDMONEY));
        Debug.Log("CurrencyType.RMBTOKEN: " + PlayerBase.GetCurrencyCount(CurrencyType.RMBTOKEN));
        Debug.Log("CurrencyType.GamblingMoney1" + PlayerBase.GetCurrencyCount(CurrencyType.GAMBLINGMONEY1));
        Debug.Log("CurrencyType.GamblingMoney2" + PlayerBase.GetCurrencyCount(CurrencyType.GAMBLINGMONEY2));

        Debug.Log("RandSeed eRST_COMMEN: " + PlayerBase.mRandSeeds[0]);
        Debug.Log("RandSeed eRST_REFRSH_COMMANDER: " + PlayerBase.mRandSeeds[1]);
        Debug.Log("RandSeed eRST_REFRSH_BATTLE_EYE: " + PlayerBase.mRandSeeds[2]);
        Debug.Log("RandSeed eRST_MONEY_LOTTER_ONCE: " + PlayerBase.mRandSeeds[3]);
        Debug.Log("RandSeed eRST_MONEY_LOTTER_MUTI: " + PlayerBase.mRandSeeds[4]);
        Debug.Log("RandSeed eRST_TOKEN_LOTTER_ONCE: " + PlayerBase.mRandSeeds[5]);
        Debug.Log("RandSeed eRST_TOKEN_LOTTER_MUTI: " + PlayerBase.mRandSeeds[6]);
        Debug.Log("RandSeed eRST_USEITEM: " + PlayerBase.mRandSeeds[7]);
        Debug.Log("RandSeed eRST_EQUIP_PLAY: " + PlayerBase.mRandSeeds[8]);
        Debug.Log("RandSeed eRST_GEM_PLAY: " + PlayerBase.mRandSeeds[9]);
        Debug.Log("----------------SelfDta END-------------------------");
    }

    public static byte GetEquipHandBook(int nIndex)
    {
        return mPlayerBaseArchive.m_EquipHandBook[nIndex];
    }

    /// <summary>
    /// Fails without changing anything when current experience is too low. Otherwise it subtracts
    /// and fires OnExpChg. The level is never lowered.
    /// </summary>
    public static bool ReduceExp(uint uValue)
    {
        uint curValue = Player.PlayerBase.muExp;
        if (curValue < uValue)
        {
            return false;
        }
        PlayerBase.muExp = curValue - uValue;
        EventMgr.FireEvent(EventEnum.OnExpChg);
        return true;
    }

    /// <summary>
    /// Closes and drops both sessions. Init must run again to create new ones before SendMessage
    /// has a session to use.
    /// </summary>
    public static void Clear()
    {
        if (mBillingSession != null)
        {
            mBillingSession.Close();
            mBillingSession = null;
        }
        if (mGameSession != null)
        {
            mGameSession.Close();
            mGameSession = null;
        }
        mIsShowOpenBtn = true;
    }

    /// <summary>
    /// Defaults to the game session, so the message gets the stamping below.
    /// </summary>
    public static void SendMessage(Message msg)
    {
        SendMessage(msg, mGameSession);
    }

    public static void SendMessage(Message msg, Session s)
    {
        // Only game-session messages are stamped with the next sequence number, the extrapolated
        // server time, the player GUID and the game session ID. Messages for any other session are
        // sent unchanged.
        if (s == mGameSession)
        {
            mSessionNum++;
            msg.MsgNum = mSessionNum;
            msg.MsgServerTime = GetCurServerTime();
            msg.MsgGUID = Player.PlayerBase.muGUID;
            msg.MsgSessionID = Player.PlayerBase.muGameSessionID;
        }

        s.SendMessage(msg);

        // After queuing, NetworkLogic.Execute runs on the same session that was just used.
        NetworkLogic.Execute(s);
    }
}
