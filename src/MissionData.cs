/*
 * Keeps the player's active mission list and drives its life cycle: loop missions are offered from
 * the InfoCenter building's level and quotas, and main missions from player level. Add appends
 * each new archive, and AddMissionTryFinish then seeds it from current game state. Game events
 * flow through TryFinishMission into Try, which advances per-slot progress, clamps it to table
 * targets and calls SetFinish once every slot is met. Completed main missions are recorded as
 * single bits in player params by MissionFinish and read back by IsDoMission. SendMissionMsg pays
 * rewards, removes the archive and pulls in follow-up missions. All state is static and shared,
 * and most changes fire EventMgr events so the UI can recount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionData
{
    /// <summary>
    /// Raised when main missions are handed out by GetHaveMissionList or GetHaveMissionList_Reward;
    /// the loop flag below is raised by BuildLvUpAddMission. Init clears both.
    /// </summary>
    static public bool mIsHaveNewMain = false;
    static public bool mIsHaveNewLoop = false;

    /// <summary>
    /// Backing field for HaveMission; Init writes it directly, so resetting does not fire the
    /// button event.
    /// </summary>
    static bool mGetHaveMission = false;

    static public int mnNavigationID = -1;

    /// <summary>
    /// Returns the player's own list object, so every add and remove in this class changes
    /// Player.MissionArchive itself.
    /// </summary>
    static public List<MissionArchive> MissionArchiveList
    {

        get { return Player.MissionArchive; }
    }
    /// <summary>
    /// Reserve subtracted from the 450 limit before new missions are accepted, both in
    /// GetHaveMissionList and in CheckDay.
    /// </summary>
    static int mDiffMissionCount = 20;

    /// <summary>
    /// 是否有任务
    /// </summary>
    static public bool HaveMission
    {
        get 
        {
            return mGetHaveMission;
        }

        // Fires OnMissionBtn with the new value on every assignment, even when the value does not
        // change, which is why SetFinish checks the flag before setting it.
        set 
        {
            mGetHaveMission = value;
            EventArgEx pArg = new EventArgEx();
            pArg.Add(mGetHaveMission);
            EventMgr.FireEvent(EventEnum.OnMissionBtn, pArg);
        }
    }

    static public void Init()
    {
        mGetHaveMission = false;
        mIsHaveNewMain = false;
        mIsHaveNewLoop = false;
    }

    /// <summary>
    /// Appends a fresh archive, then immediately seeds its progress from current state, which may
    /// finish it at once. Add itself does not check for an existing archive with the same ID.
    /// </summary>
    static public void Add(ushort uMissionID)
    {
        MissionArchive info = new MissionArchive();
        info.Clear();
        info.m_uMissionID = uMissionID;
        MissionArchiveList.Add(info);

        AddMissionTryFinish(uMissionID);
        EventMgr.FireEvent(EventEnum.OnUpdateMissionUICount);
    }

    /// <summary>
    /// 移除任务
    /// </summary>
    static public void RemMissionByType(MISSION_TYPE type)
    {
        // IDs are collected first and removed in a second pass, because removing from
        // MissionArchiveList while enumerating it would throw.
        List<ushort> rem = new List<ushort>();
        foreach (MissionArchive var in MissionArchiveList)
        {
            MissionField tab = Table<MissionField>.GetField((int)var.m_uMissionID);
            if (tab.mType == (int)type)
            {
                rem.Add(var.m_uMissionID);
            }
        }
        foreach(var removeID in rem)
        {
            foreach(var var in MissionArchiveList)
            {
                if (removeID == var.m_uMissionID)
                {
                    // Each collected ID removes only the first matching archive, and the break
                    // leaves the enumeration before the changed list is read again.
                    MissionArchiveList.Remove(var);
                    break;
                }
            }
        }
        EventMgr.FireEvent(EventEnum.OnUpdateMissionUICount);
    }
    static public void RemMissionByID(ushort missionID)
    {
        foreach (MissionArchive var in MissionArchiveList)
        {
            if (var.m_uMissionID == missionID)
            {
                // Removes only the first match and fires the count event only when something was
                // removed; the break stops the enumerator from continuing over the changed list.
                MissionArchiveList.Remove(var);
                EventMgr.FireEvent(EventEnum.OnUpdateMissionUICount);
                break;
            }
        }
    }

    static public void RemMissionByBuild(BuildType type)
    {
        // Only the InfoCenter affects missions here, and then only the three loop types are
        // removed; main missions stay.
        if (type == BuildType.InfoCenter)
        {
            RemMissionByType(MISSION_TYPE.MISSION_LOOP_DAY);
            RemMissionByType(MISSION_TYPE.MISSION_LOOP_WEEK);
            RemMissionByType(MISSION_TYPE.MISSION_LOOP_MONTH);
        }
    }


    /// <summary>
    /// Linear search returning the first archive with the ID, or null when there is none. Callers
    /// such as AddMissionTryFinish and MissionDetail.ShowDetail read fields from the result
    /// directly, so they rely on the ID being archived.
    /// </summary>
    static public MissionArchive GetMissionByID(ushort missionID)
    {
        foreach (MissionArchive var in MissionArchiveList)
        {
            if (var.m_uMissionID == missionID)
            {
                return var;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the first archive with the ID as finished and raises HaveMission if it was false; the
    /// UI count event fires even when no archive matched.
    /// </summary>
    static public void SetFinish(ushort missionID)
    {
        foreach (MissionArchive var in MissionArchiveList)
        {
            if (var.m_uMissionID == missionID)
            {
                var.m_Finish = 1;

                if (!HaveMission)
                {
                    HaveMission = true;
                }

                break;
            }
        }
        EventMgr.FireEvent(EventEnum.OnUpdateMissionUICount);
    }
    static public int GetMissionMaxID
    {
        get 
        {
            // Each player param slot from MD_MISSION_BEGIN to MD_MISSION_END inclusive holds 32
            // one-bit flags. With slot indexes 10 and 12, the maximum is 2 * 32 + 32 = 96 mission
            // bits.
            return ((int)GameMD.MD_MISSION_END.mIndex - (int)GameMD.MD_MISSION_BEGIN.mIndex) * 32 + 32;
        }
    }
    /// <summary>
    /// Counts set completion bits over IDs 1 to GetMissionMaxID; the property is recomputed on each
    /// loop test and again inside each IsDoMission call.
    /// </summary>
    static public int DoMissionFinishCount()
    {
        int nReturn = 0;
        for (int i = 1; i <= GetMissionMaxID; i++)
        {
            if (IsDoMission(i))
            {
                nReturn++;
            }
        }
        
        return nReturn;
    }

    /// <summary>
    /// Mission bits are 1-based; values outside 1..GetMissionMaxID read as not done and never touch
    /// player params.
    /// </summary>
    static public bool IsDoMission(int nMissionByte)
    {
        int nMaxMission = GetMissionMaxID;
        if (nMissionByte <= 0 || nMissionByte > nMaxMission)
        {
            return false;
        }

        // Integer division picks the slot and the remainder picks the bit: nMissionByte 33 gives
        // slot BEGIN + 1, bit 0, while 32 gives slot BEGIN, bit 31.
        int nIndex = (int)Mathf.FloorToInt((nMissionByte - 1) / 32) + (int)GameMD.MD_MISSION_BEGIN.mIndex;
        int nStart = (nMissionByte -1) % 32;
        int nLen = 1;

        // A length of 1 reads a single bit, so the value is 0 or 1.
        int nValue = Player.PlayerBase.GetPlayerParam(nIndex, nStart, nLen);
        return nValue == 1 ? true : false;
    }
    /// <summary>
    /// Uses the same slot and bit mapping as IsDoMission but sets the bit; out-of-range values are
    /// ignored without any message.
    /// </summary>
    static public void MissionFinish(int nMissionByte)
    {
        int nMaxMission = GetMissionMaxID;
        if (nMissionByte <= 0 || nMissionByte > nMaxMission)
        {
            return;
        }

        int nIndex = (int)Mathf.FloorToInt((nMissionByte - 1) / 32) + (int)GameMD.MD_MISSION_BEGIN.mIndex;
        int nStart = (nMissionByte - 1) % 32;
        int nLen = 1;

        Player.PlayerBase.SetPlayerParam(nIndex, nStart, nLen, 1);
    }
    static public bool IsHaveMission(ushort uMissionID)
    {
        foreach (MissionArchive var in MissionArchiveList)
        {
            if (var.m_uMissionID == uMissionID)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Main missions are table rows with mType 0; archives whose row is missing are skipped.
    /// </summary>
    static public bool IsHaveMainMission()
    {
        foreach (MissionArchive var in MissionArchiveList)
        {
            MissionField pTab = Table<MissionField>.GetField((int)var.m_uMissionID);
            if (pTab != null && pTab.mType == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entry point for gameplay events. The three params are passed to Try unchanged: for most
    /// events param0 is the key matched against a slot's mPram and param1 is the amount.
    /// </summary>
    static public void TryFinishMission(PLAYER_EVENT evet, int param0, int param1, int param2)
    {
        // An event with a once-only player flag stops here after SetOnceMissionMD has set that
        // flag; events without a flag always read 0 and continue.
        if (GetOnceMissionMD(evet) == 1)
        { return; }

        foreach (MissionArchive var in MissionArchiveList)
        {
            // Finished archives are skipped, so their progress no longer changes.
            if (var.m_Finish == 1)
            { continue; }

            MissionField pTab = Table<MissionField>.GetField((int)var.m_uMissionID);
            // mLittleType holds each slot's event type. Try is called once per archive when any
            // slot listens for this event, and Try then matches slots by mPram.
            foreach (int evt in pTab.mLittleType)
            {
                if (evt != (int)evet)
                { continue; }
                Try(evet, param0, param1, param2, pTab, var);
                break;
            }
        }

        // A level-up can unlock main missions gated by mPlayerLv, and an InfoCenter build event
        // satisfies GetHaveMissionList's InfoCenter requirement, so both re-run it with adding
        // enabled.
        if (evet == PLAYER_EVENT.EVENT_PLAYERLV)
        {
            GetHaveMissionList(true, true);
        }
        else if (evet == PLAYER_EVENT.EVENT_BUILDINT)
        {
            if (param0 == (int)BuildType.InfoCenter)
            {
                MissionData.GetHaveMissionList(true, true);
                EventMgr.FireEvent(EventEnum.OnMissionBtnColl);
            }
        }
    }

    /// <summary>
    /// Advances one archive's slots for an event. Slots run in parallel across misTab.mPram (key),
    /// misTab.mPramCount (target, with -1 meaning unused) and mission.m_Pram (progress).
    /// </summary>
    static void Try(PLAYER_EVENT evet, int param0, int param1, int param2,
        MissionField misTab,
        MissionArchive mission)
    {
        int eventLittleType = 1;    // 0 为 lv , 1为count
        int currParam = param0;
        int count = param1;

        // Kill-monster events carry an extra leading sub-type: param0 selects it, param1 is the
        // key and param2 the amount, and only sub-type 1 counts progress below.
        if (evet == PLAYER_EVENT.EVENT_KILLMONSTER)
        {
            eventLittleType = param0;
            currParam = param1;
            count = param2;
        }
        if (eventLittleType == 1)
        {
            bool bAddTip = true;
            // For building level, stage star, ship level and ship stage events, the amount is an
            // absolute value to store rather than an increment to add.
            if (evet == PLAYER_EVENT.EVENT_BUILDLV
                || evet == PLAYER_EVENT.EVENT_FB_STAR
                || evet == PLAYER_EVENT.EVENT_SHIP_LEVELUP
                || evet == PLAYER_EVENT.EVENT_SHIP_STAGELV)
            {
                bAddTip = false;
            }

            for (int i = 0; i < misTab.mPram.Count; ++i)
            {
                if (misTab.mPram[i] != currParam)
                { continue; }
                // Slots already at their target are left alone, so repeated events cannot push
                // them past it.
                if (misTab.mPramCount[i] == mission.m_Pram[i])
                { continue; }
                if (misTab.mPramCount[i] == -1)
                { continue; }
                // The sum is formed in long before the cast to uint. Example: progress 8, count 5
                // and target 10 give 13, which the check below clamps to 10.
                uint nValue =   (uint)((long)mission.m_Pram[i] + count);
                if (!bAddTip)
                {
                    nValue = (uint)count;
                }
                mission.SetPram(i, nValue);
                if (mission.m_Pram[i] > misTab.mPramCount[i])
                {
                    mission.SetPram(i, (uint)misTab.mPramCount[i]);
                }
            }

            // The mission is finished only when every slot with a real target has progress equal
            // to it; -1 slots are ignored.
            int bFinish = 1;
            for (int i = 0; i < misTab.mPramCount.Count; ++i)
            {
                if (misTab.mPramCount[i] != -1 &&
                    misTab.mPramCount[i] != mission.m_Pram[i])
                {
                    bFinish = 0;
                    break;
                }
            }
            if (bFinish == 1)
            {
                // If the main-mission bit for this row is already set, the archive stays
                // unfinished and an error is logged instead.
                if (IsDoMission(misTab.mnMainMissonByte))
                {
                    Debug.LogError("MissionData:Try Doing ERROR !!! MissionID = " + mission.m_uMissionID);
                    return;
                }
                // The once-only flag is set before SetFinish, so later events of this type return
                // early in TryFinishMission.
                SetOnceMissionMD(evet);
				SetFinish(mission.m_uMissionID);
                
            }
        }
    }
    
    /// <summary>
    /// Builds the list of candidate missions that are not yet archived. bMain selects main missions
    /// unlocked by player level; otherwise it selects rows whose mBuildLv equals the InfoCenter's
    /// level. With bSend the candidates are added, subject to capacity; without it they are only
    /// returned, though HaveMission is still raised when the list is non-empty.
    /// </summary>
    static public List<ushort> GetHaveMissionList(bool bSend, bool bMain)
    {
        uint uLevel = Player.PlayerBase.muLevel;
        List<ushort> mlist = new List<ushort>();
        BuildingArchive build = HomeData.GetBuildByType(BuildType.InfoCenter);
        // Without an InfoCenter, no missions of either kind can be offered.
        if(build == null)
        {
            HaveMission = false;
            return mlist;
        }

        BulidField buildTab = Table<BulidField>.GetField((int)build.m_uBuildType);

        foreach (MissionField var in Table<MissionField>.GetElemAt())
        {
            if (IsHaveMission((ushort)var.mIndex))
            { continue; }

            if (bMain)
            {
                if (var.mPlayerLv > (long)uLevel)
                { continue; }
                // Only default-get main missions that were never completed are offered here;
                // reward-get ones arrive through GetHaveMissionList_Reward.
                if (var.mType == 0)
                {
                    if (var.mnGetType != (int)GetMissonRewardType.eRewardType_Default)
                    { continue; }
                    if (IsDoMission(var.mnMainMissonByte))
                    { continue; }
                    mlist.Add((ushort)var.mIndex);
                }
            }
            else
            {
                // This branch does not filter by mission type or player level.
                if ((int)var.mBuildLv != buildTab.mLevel)
                { continue; }
                mlist.Add((ushort)var.mIndex);
            }
        }

        if (bSend)
        {
            // Free room under the 450 limit after the 20 reserve. Example: with 425 archived, 450
            // - 20 - 425 = 5.
            int nCanAdd = (int)(450 - mDiffMissionCount - MissionArchiveList.Count);
            if (nCanAdd <= 0)
            {
                mlist.Clear();
                HaveMission = false;
                string strMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.MissionFull).mStrContent;
                CommonTip.PushMsg(strMsg);
            }
            else
            {
                // Keeps the first nCanAdd candidates in table order; with room for 5 and 8
                // candidates, indexes 0 to 4 are added and the rest are left for a later call.
                if (nCanAdd < mlist.Count)
                {
                    int nIndex = nCanAdd;
                    List<ushort> newList = new List<ushort>();
                    for (int i = 0; i < nIndex; i++)
                    {
                        newList.Add(mlist[i]);
                    }
                    mlist.Clear();
                    mlist = newList;
                }
                foreach (ushort var in mlist)
                {
                    Add(var);
                }
            }

        }
        
        if (mlist.Count > 0)
        {
            HaveMission = true;
            if (bMain)
            {
                mIsHaveNewMain = true;
            }
        }
        return mlist;
    }
    /// <summary>
    /// Collects follow-ups of a finished main mission. Each positive ID in pTab.mGetIdList that
    /// exists, is a main mission with the reward-get type and is not yet completed is added
    /// immediately. These adds skip the capacity check that GetHaveMissionList uses.
    /// </summary>
    static public List<ushort> GetHaveMissionList_Reward(MissionField pTab)
    {
        List<ushort> mlist = new List<ushort>();
        if (pTab.mType != 0)
        {
            return mlist;
        }
        foreach (int var in pTab.mGetIdList)
        {
            if (var <= 0)
            { continue; }
            if (!Table<MissionField>.IsHaveField(var))
            {
                continue;
            }
            MissionField pOther = Table<MissionField>.GetField(var);
            if (pOther.mType != 0)
            {
                continue;
            }
            if (pOther.mnGetType != (int)GetMissonRewardType.eRewardType_ByReward)
            { continue; }

            if (IsDoMission(pOther.mnMainMissonByte))
            { continue; }

            mlist.Add((ushort)var);
        }


        foreach (ushort var in mlist)
        {
            Add(var);
        }

        if (mlist.Count > 0)
        {
            HaveMission = true;
            mIsHaveNewMain = true;
        }
        return mlist;
    }

    /// <summary>
    /// Seeds a just-added main mission's progress from current game state, so goals that are
    /// already met count at once; loop missions keep zero progress. It reads slots 0 to 2 directly,
    /// so the row's lists need at least three entries, and it relies on Add having appended the
    /// archive first.
    /// </summary>
    static public void AddMissionTryFinish(ushort uMissionID)
    {
        MissionArchive pMissionAct = GetMissionByID(uMissionID);
        MissionField tab = Table<MissionField>.GetField((int)uMissionID);

        if (tab.mType != 0)
        {
            return;
        }
        for(int i = 0; i < 3; ++i)
        {
            // Unused slots, with a -1 target, are skipped; the final check ignores them too.
            if (tab.mPramCount[i] == -1)
            { continue; }

            // Sub-type 0 counts buildings of the type in mPram. Each branch below clamps progress
            // to the slot's target.
            if (tab.mLittleType[i] == 0)
            {
                pMissionAct.m_Pram[i] = (uint)HomeData.GetBuildCountByType((BuildType)tab.mPram[i]);
                if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                {
                    pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                }
            }
            else if (tab.mLittleType[i] == 1)
            {
                // Sub-type 1 uses the level from the building's BulidField row; with no such
                // building, the slot stays unchanged.
                BuildingArchive pArchive = HomeData.GetBuildByType((BuildType)tab.mPram[i]);
                if (pArchive != null)
                {
                    BulidField pLevel = Table<BulidField>.GetField((int)pArchive.m_uBuildType);
                    if (pLevel.mLevel >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                    else
                    { pMissionAct.m_Pram[i] = (uint)pLevel.mLevel; }
                }
            }
            else if (tab.mLittleType[i] == 3)
            {
                // Sub-type 3 adds the held item count to existing progress instead of replacing
                // it.
                int itemCount = ItemOperate.GetItemNumByItemId((uint)tab.mPram[i]);
                if (itemCount > 0)
                {
                    pMissionAct.m_Pram[i] += (uint)itemCount;
                    if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                }
            }
            else if (tab.mLittleType[i] == 4)
            {
                // Sub-type 4 is all-or-nothing: the slot jumps to the target once player level
                // reaches it, and otherwise stays as it is.
                if (Player.PlayerBase.muLevel >= tab.mPramCount[i])
                {
                    pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                }
            }
            else if (tab.mLittleType[i] == 19)
            {
                TechnologyArchive ar = HomeData.GetTechnologyArchive(tab.mPram[i]);
                if (ar != null)
                {
                    pMissionAct.m_Pram[i] = ar.muTechnologyLevel;
                    if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                }
            }
            else if (tab.mLittleType[i] == 18)
            {
                int level = 0;
                // Sub-type 18 takes the highest mShipLevel among ships whose original type matches
                // mPram; sub-type 16 below does the same with mCurStageLv.
                foreach(var ship in Player.Ships)
                {
                    if ((long)ship.GetOrgType() == tab.mPram[i])
                    {
                        LeadShipField sTab = Table<LeadShipField>.GetField(ship.muShipType);
                        if (sTab.mShipLevel > level)
                        {
                            level = sTab.mShipLevel;
                        }
                    }
                }
                if (level > 0)
                {
                    pMissionAct.m_Pram[i] = (uint)level;
                    if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                }
            }
            else if (tab.mLittleType[i] == 16)
            {
                int level = 0;
                foreach (var ship in Player.Ships)
                {
                    if ((long)ship.GetOrgType() == tab.mPram[i])
                    {
                        LeadShipField sTab = Table<LeadShipField>.GetField(ship.muShipType);
                        if (sTab.mCurStageLv > level)
                        {
                            level = sTab.mCurStageLv;
                        }
                    }
                }
                if (level > 0)
                {
                    pMissionAct.m_Pram[i] = (uint)level;
                    if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                }
            }
            else if (tab.mLittleType[i] == 8 || tab.mLittleType[i] == 22 || tab.mLittleType[i] == 2)
            {
                // Sub-types 8, 22 and 2 read a map's stars, and sub-type 2 first maps its mPram
                // through MapDeployField to a MapID. A missing deploy row or a map ID below 1000
                // skips the slot.
                int mapID = tab.mPram[i];
                if (tab.mLittleType[i] == 2)
                {
                    MapDeployField pMap = Table<MapDeployField>.GetField(tab.mPram[i]);
                    if (pMap == null) continue;
                    mapID = pMap.MapID;
                }
                if (mapID < 1000) continue;
                int stars = FubenMgr.GetStarByFubenMapID(mapID);
                // Any stars count as cleared. Sub-types 8 and 2 record 1, while 22 records the
                // star count, so 2 stars against a target of 3 leaves the slot unfinished.
                if (stars != 0)
                {
                    uint pomit = 0;
                    if (tab.mLittleType[i] == 8)
                    {
                        pomit = 1;
                    }
                    else if (tab.mLittleType[i] == 22)
                    {
                        pomit = (uint)stars;
                    }
                    else
                    {
                        pomit = 1;
                    }

                    pMissionAct.m_Pram[i] = pomit;
                    if (pMissionAct.m_Pram[i] >= tab.mPramCount[i])
                    {
                        pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                    }
                }
            }
            else if (tab.mLittleType[i] == 26)
            {
                // Sub-types 26 and 20 are also all-or-nothing: a nonzero invite param, or a
                // passing commander level check, sets the slot to its target.
                if (Player.PlayerBase.GetPlayerParam(GameMD.MD_INVITE_NUM) !=0)
                {
                    pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                }
            }
            else if (tab.mLittleType[i] == 20)
            {
                if( CommanderOpeater.CheckCommanderLv((uint)tab.mPramCount[i]))
                {
                    pMissionAct.m_Pram[i] = (uint)tab.mPramCount[i];
                }
            }
        }

        // Applies the same completion rule as Try, once, after seeding.
        for(int i = 0; i < tab.mPramCount.Count; ++i)
        {
            if(
                tab.mPramCount[i] != -1 
                && tab.mPramCount[i] != pMissionAct.m_Pram[i])
            {
                return;
            }
        }
        SetFinish(pMissionAct.m_uMissionID);
    }

    /// <summary>
    /// Handles a day, week or month rollover. It closes the mission UI, then for each loop type in
    /// the message drops that type's current missions and draws a fresh set through CheckDay with
    /// adding on.
    /// </summary>
    static public void IsHaveCheckDay(CheckDayMsg type)
    {
        UIMgr.GetInstence().HideUI(PathConfig.MissionPrefab);
        List<MISSION_TYPE> Ltp = new List<MISSION_TYPE>();
        if (type == CheckDayMsg.Check_Day)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_DAY);
        }
        else if (type == CheckDayMsg.Check_Week)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_WEEK);
        }
        else if (type == CheckDayMsg.Check_Mon)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_MONTH);
        }
        else if (type == CheckDayMsg.Check_DayAndMon)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_DAY);
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_MONTH);
        }
        else if (type == CheckDayMsg.Check_DayAndWeek)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_DAY);
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_WEEK);
        }
        else if (type == CheckDayMsg.Check_All)
        {
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_DAY);
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_WEEK);
            Ltp.Add(MISSION_TYPE.MISSION_LOOP_MONTH);
        }

        foreach(var t in Ltp)
        {
            RemMissionByType(t);
            CheckDay(t, true);
        }
    }

    /// <summary>
    /// Draws loop missions of one type for the current InfoCenter level. Candidates are unarchived
    /// rows with a matching mBuildLv and mType, and the quota comes from the InfoCenter row. The
    /// drawn IDs are always returned, but they are added only when bAdd is set and capacity allows.
    /// </summary>
    static public List<ushort> CheckDay(MISSION_TYPE type,bool bAdd)
    {
        List<ushort> mlist = new List<ushort>();

        BuildingArchive build = HomeData.GetBuildByType(BuildType.InfoCenter);

        // Without an InfoCenter, all loop missions are removed and nothing is drawn.
        if(build == null)
        {
            RemMissionByBuild(BuildType.InfoCenter);
            return mlist;
        }

        BulidField buildTab = Table<BulidField>.GetField((int)build.m_uBuildType);

        List<ushort> nHave = new List<ushort>();
        foreach (MissionField var in Table<MissionField>.GetElemAt())
        {
            if (var.mBuildLv != buildTab.mLevel || var.mType != (int)type)
            { continue; }

            if (IsHaveMission((ushort)var.mIndex))
            { continue; }

            nHave.Add((ushort)var.mIndex);
        }

        int dayOrWeek = 0;
        if(type == MISSION_TYPE.MISSION_LOOP_DAY)
        {
            dayOrWeek = buildTab.mDayMissionCount;
        }
        else if(type == MISSION_TYPE.MISSION_LOOP_WEEK)
        {
            dayOrWeek = buildTab.mWeekMissionCount;
        }
        else if (type == MISSION_TYPE.MISSION_LOOP_MONTH)
        {
            dayOrWeek = buildTab.mMonthMissionCount;
        }
        else
        { return mlist; }

        // Fewer candidates than the quota yields an empty result, so a partial set is never handed
        // out.
        if (dayOrWeek > nHave.Count)
        {
            return mlist;
        }

        List<ushort> canList = new List<ushort>();
        if (nHave.Count > dayOrWeek)
        {
            // Takes quota consecutive candidates, starting at a random index and wrapping to the
            // start. Example: with 5 candidates, quota 3 and begin 4, EndCount is 1, so index 4 is
            // taken, then indexes 0 and 1.
            int begin = (int)RandomPro.GetRand(0);
            begin %= nHave.Count;
            int EndCount = nHave.Count - begin;
            if (EndCount >= dayOrWeek)
            {
                for (int i = begin; i < begin + dayOrWeek; i++)
                {
                    canList.Add(nHave[i]);
                }
            }
            else
            {
                for (int i = begin; i < nHave.Count; i++)
                {
                    canList.Add(nHave[i]);
                }
                for (int i = 0; i < (dayOrWeek - EndCount); i++)
                {
                    canList.Add(nHave[i]);
                }
            }
        }
        else
        {
            // With exactly quota candidates, all are taken and canList shares the nHave list.
            canList = nHave;
        }

        if (canList.Count > 0)
        {
            HaveMission = true;
        }
        // Fewer than 20 free places under 450 blocks the add and clears HaveMission, even when
        // candidates were found; the drawn list is still returned.
        if ( 450 - (long)MissionArchiveList.Count < mDiffMissionCount)
        {
            HaveMission = false;
        }
        else if (bAdd)
        {
            foreach (ushort var in canList)
            {
                Add(var);
                Debug.Log(" 跨天刷新的任务 =========== " + var);
            }
        }
        return canList;
    }

    /// <summary>
    /// Called on a building level-up. BuildLvUpAddMission ignores anything but the InfoCenter, and
    /// the collection event fires in either case.
    /// </summary>
    static public void BuildLv(int buildID, int nextBuildID)
    {
        BuildLvUpAddMission(buildID, nextBuildID, false);
        EventMgr.FireEvent(EventEnum.OnMissionBtnColl);
    }

    /// <summary>
    /// 信息中心升级增加的任务
    /// </summary>
    static public void BuildLvUpAddMission(int buildID, int nextBuildID, bool bBuilding)
    {
        BulidField tab = Table<BulidField>.GetField(buildID);
        if (tab.mType != (int)BuildType.InfoCenter)
            return;
        BulidField nextTab = Table<BulidField>.GetField(nextBuildID);

        // Extra missions per type from the level-up. Example: a day quota rising from 3 to 5 gives
        // dayAdd 2, while a decrease gives a negative value and that type is skipped.
        int dayAdd      = nextTab.mDayMissionCount - tab.mDayMissionCount;
        int weekAdd     = nextTab.mWeekMissionCount - tab.mWeekMissionCount;
        int monthAdd    = nextTab.mMonthMissionCount - tab.mMonthMissionCount;

        // With bBuilding, the full quotas of buildID's row are used instead of the difference, and
        // the early return does not apply.
        if (bBuilding)
        {
            dayAdd = tab.mDayMissionCount;
            weekAdd = tab.mWeekMissionCount;
            monthAdd = tab.mMonthMissionCount;
        }
        else if (dayAdd <= 0 && weekAdd <= 0 && monthAdd <= 0)
        { return; }

        List<MISSION_TYPE> ltp = new List<MISSION_TYPE>();
        if (dayAdd > 0) { ltp.Add(MISSION_TYPE.MISSION_LOOP_DAY); }
        if (weekAdd > 0) { ltp.Add(MISSION_TYPE.MISSION_LOOP_WEEK); }
        if (monthAdd > 0) { ltp.Add(MISSION_TYPE.MISSION_LOOP_MONTH); }

        foreach (var type in ltp)
        {
            int nRefreshCount = 0;
            if (type == MISSION_TYPE.MISSION_LOOP_DAY)
            {
                nRefreshCount = dayAdd;
            }
            else if (type == MISSION_TYPE.MISSION_LOOP_WEEK)
            {
                nRefreshCount = weekAdd;
            }
            else if (type == MISSION_TYPE.MISSION_LOOP_MONTH)
            {
                nRefreshCount = monthAdd;
            }

            // Without adding, CheckDay returns either a full quota drawn at the current InfoCenter
            // level or nothing; only the first nRefreshCount of these are added.
            List<ushort> lmission = CheckDay(type, false);

            // An empty candidate list skips only this type, so later types in ltp are still
            // processed.
            if (lmission.Count <= 0)
            { continue; }

            for (int i = 0; i < nRefreshCount; i++)
            {
                // Indexes past the drawn list are skipped, so at most lmission.Count missions are
                // added.
                if (i >= lmission.Count)
                { continue; }
                Add(lmission[i]);
            }
            // Raised once any type had candidates to draw from.
            mIsHaveNewLoop = true;
        }
    }

    /// <summary>
    /// Only EVENT_SVAE_FORMATION has a stored once-only flag; every other event, including
    /// EVENT_STAR_EXPLORE, returns 0 and is never blocked. The -1 placeholder is never read,
    /// because every other path returns first.
    /// </summary>
    static byte GetOnceMissionMD(PLAYER_EVENT type)
    {
        MDInfo info = new MDInfo(-1, -1, -1);
        if (type == PLAYER_EVENT.EVENT_STAR_EXPLORE)
        {
            return 0;
        }
        else if (type == PLAYER_EVENT.EVENT_SVAE_FORMATION)
        {
            info = GameMD.MD_MISSION_SVAE_FORMATION;
        }
        else
        { return 0; }


        return (byte)Player.PlayerBase.GetPlayerParam(info.mIndex, info.mStart, info.mLen);
    }

    /// <summary>
    /// Returns archived IDs of one type in the given finish state; an nFinish other than 0 or 1
    /// matches nothing.
    /// </summary>
    static public List<ushort> GetMissionList(MISSION_TYPE nType, byte nFinish)
    {
        List<ushort> ltp = new List<ushort>();
        foreach (MissionArchive var in MissionArchiveList)
        {
            MissionField pField = Table<MissionField>.GetField((int)var.m_uMissionID);
            if (pField.mType != (int)nType)
            { continue; }

            if (var.m_Finish == 1 && nFinish == 1)
            {
                ltp.Add(var.m_uMissionID);
            }
            else if (var.m_Finish == 0 && nFinish == 0)
            {
                ltp.Add(var.m_uMissionID);
            }
        }

        return ltp;
    }

    /// <summary>
    /// Mirrors GetOnceMissionMD: only EVENT_SVAE_FORMATION has its flag set to 1.
    /// </summary>
    static void SetOnceMissionMD(PLAYER_EVENT type)
    {
        MDInfo info = new MDInfo(-1, -1, -1);
        if(type == PLAYER_EVENT.EVENT_STAR_EXPLORE)
        {
            return;
        }
        else if (type == PLAYER_EVENT.EVENT_SVAE_FORMATION)
        {
            info = GameMD.MD_MISSION_SVAE_FORMATION;
        }
        else
        { return; }

        Player.PlayerBase.SetPlayerParam(info.mIndex, info.mStart, info.mLen, 1);
    }


    /// <summary>
    /// Takes effect once per player. The MD_ACCOUNT flag is set before the event fires, and then a
    /// CGClientEvent of type 1 is sent to the server.
    /// </summary>
    static public void ChangeAccount()
    {
        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_ACCOUNT.mIndex, GameMD.MD_ACCOUNT.mStart, GameMD.MD_ACCOUNT.mLen) == 1)
            return;
        Player.PlayerBase.SetPlayerParam(GameMD.MD_ACCOUNT.mIndex, GameMD.MD_ACCOUNT.mStart, GameMD.MD_ACCOUNT.mLen, 1);
        TryFinishMission(PLAYER_EVENT.EVENT_ACC_NUM, 10, 1, 1);
        CGClientEvent msg = new CGClientEvent();
        msg.Type = 1;
        Player.SendMessage(msg, Player.GameSession);
    }

    /// <summary>
    /// Handles mission actions from the UI. OPEN only opens MissionUI and sends nothing. FINISH
    /// claims a finished mission: it records completion, removes the archive, pays rewards,
    /// notifies the server and pulls in follow-ups. POINT claims a mission-point stage.
    /// </summary>
    static public void SendMissionMsg(CGMission.CGMissionType type, int nParam)
    {
        CGMission msg = new CGMission();
        msg.Type = (byte)type;

        if (type == CGMission.CGMissionType.CG_MISSION_OPEN)
        {
            MissionUI.OpenUI(true);
            return;
        }
        else if (type == CGMission.CGMissionType.CG_MISSION_FINISH)
        {
            ushort nMissionID = (ushort)nParam;
            MissionArchive pMissionAct = GetMissionByID(nMissionID);
            // Claiming an unfinished mission does nothing. The archive must exist, since its field
            // is read directly.
            if (pMissionAct.m_Finish == 0)
            { return; }
             MissionField misTab = Table<MissionField>.GetField((int)nMissionID);

            // Main missions set their completion bit; types 1 to 3 instead increase the loop
            // mission counter by one.
            if (misTab.mType == 0)
            {
                MissionFinish(misTab.mnMainMissonByte);
            }
            else if (misTab.mType == 2 || misTab.mType == 1 ||misTab.mType == 3)
            {
               int loopCount =  Player.PlayerBase.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT.mIndex, GameMD.MD_LOOP_MISSION_COUNT.mStart, GameMD.MD_LOOP_MISSION_COUNT.mLen) + 1;
               Player.PlayerBase.SetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT.mIndex, GameMD.MD_LOOP_MISSION_COUNT.mStart, GameMD.MD_LOOP_MISSION_COUNT.mLen, (uint)loopCount);
            }

            // The archive is removed before rewards are handled; misTab still holds the reward
            // data.
            RemMissionByID(nMissionID);
            MissionCompleteUI.Clear();
            MissionCompleteUI.ExpValue = misTab.mExp;
            CostAndGetTipDataList pCostAndGetTipData = new CostAndGetTipDataList();
            pCostAndGetTipData.Clear();
            for (int i = 0; i < 3; ++i)
            {
                // Reward slots 0 to 2: mCurr is a currency code whose amount feeds the matching
                // completion UI field, and only non-negative codes with positive amounts are paid.
                switch (misTab.mCurr[i])
                {
                    case 0:
                        MissionCompleteUI.TokenValue = misTab.mCurrCount[i];
                        break;
                    case 1:
                        MissionCompleteUI.MoneyValue = misTab.mCurrCount[i];
                        break;
                    case 2:
                        MissionCompleteUI.OreValue = misTab.mCurrCount[i];
                        break;
                    case 3:
                        MissionCompleteUI.SeniorValue = misTab.mCurrCount[i];
                        break;
                    default:
                        break;
                }
                if (misTab.mCurr[i] >= 0 && misTab.mCurrCount[i] > 0)
                { //加钱
                    Player.PlayerBase.AddCurrency((CurrencyType)misTab.mCurr[i], (uint)misTab.mCurrCount[i]);
                    pCostAndGetTipData.AddMoney((CurrencyType)misTab.mCurr[i], (uint)misTab.mCurrCount[i]);
                }

            }
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Mission, pCostAndGetTipData);

            for (int i = 0; i < 3; ++i)
            {
                // Item-collection slots consume the collected items, taking mPramCount of item
                // mPram.
                if (misTab.mLittleType[i] == (int)PLAYER_EVENT.EVENT_ITEM)
                {
                    ItemOperate.ModifyItemNum((uint)misTab.mPram[i], (uint)misTab.mPramCount[i], false);
                }
            }

            msg.Type = (byte)type;
            msg.MissionID = nMissionID;
            Player.SendMessage(msg, Player.GameSession);
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MISSION);

            Player.AddExp(misTab.mExp);

            // Follow-ups are added only after the completion bit has been set above.
            GetHaveMissionList_Reward(misTab);
            UIMgr.GetInstence().GetUIObject(PathConfig.MissionPrefab).GetComponent<MissionUI>().FlushCurrentPage(nMissionID);
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smission_Reward;
            PlayNormalSound.sui_AudioSource.audio.Play();
            UIMgr.GetInstence().ShowUI(PathConfig.QuestcompleteUI);
        }
        else if (type == CGMission.CGMissionType.CG_MISSION_POINT)
        {
            MissionPoinField misTab = Table<MissionPoinField>.GetField(nParam);
            if (misTab.mType == 0)
            {
                Player.PlayerBase.SetPlayerParam(GameMD.MD_MISSIONPOIN_MAIN_COUNT.mIndex, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mStart, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mLen, (uint)misTab.mStage);
            }
            else if (misTab.mType == 1)
            {
                Player.PlayerBase.SetPlayerParam(GameMD.MD_MISSIONPOIN_LOOP_COUNT.mIndex, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mStart, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mLen, (uint)misTab.mStage);
            }

            CostAndGetTipDataList pCostAndGetTipData = new CostAndGetTipDataList();
            pCostAndGetTipData.Clear();
            // Point rewards use the loop index itself as the currency type and cover indexes 0 to
            // 3, four entries, where a mission reward has three slots.
            for (int i = 0; i <= 3; ++i)
            {
                if (misTab.mCurrCount[i] > 0)
                { //加钱
                    Player.PlayerBase.AddCurrency((CurrencyType)i, (uint)misTab.mCurrCount[i]);
                    pCostAndGetTipData.AddMoney((CurrencyType)i, (uint)misTab.mCurrCount[i]);
                }
            }
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_MissionPoint, pCostAndGetTipData);
            msg.PoinID = nParam;
            Player.SendMessage(msg, Player.GameSession);
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MISSION);
            if (misTab.mExp > 0)
            {
                Player.AddExp(misTab.mExp);
            }
        }

        // Refreshes the home UI of type ERROR when one exists.
        if (HomeUIBase.GetHomeUIBase(HomeUIType.ERROR))
        {
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).RefreshUI();
        }
    }



}
