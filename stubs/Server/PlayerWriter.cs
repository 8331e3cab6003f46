// Part of the plain stand-in for the game's servers: the player replies, written field for field as the client reads them.
using System;
using System.Collections.Generic;

namespace StandInServer
{
    /// <summary>
    /// SCRetEnter and SCRetPlayerData only read on the client, so their writers are here, mirroring
    /// SCRetEnter.FromBuffer and SCRetPlayerData.FromBuffer step by step. The values go through the game's
    /// own archive classes, so each field is pushed with the type the client pops.
    /// </summary>
    static class PlayerWriter
    {
        /// <summary>The player as SCRetEnter brings it (also a fight's side: GameService.PlayerSide).</summary>
        internal static PlayerBaseArchive Base(PlayerRecord p)
        {
            var a = new PlayerBaseArchive();
            a.muGameSessionID = p.SessionId;
            a.muGUID = p.Guid;
            a.muWorldId = 1;
            a.mszName = p.Name;
            a.mszInfoTips = p.InfoTips ?? string.Empty;
            a.mHeadID = p.HeadId;
            a.muLevel = p.Level;
            a.muExp = p.Exp;
            a.muPhysical = p.Physical;
            a.muPhysicalMax = p.PhysicalMax;
            a.TeamData.mMainShipGUID.Value = p.MainShip;
            a.miMapID = p.MapId;
            a.mSailTargetID = p.SailTargetId;
            a.mSailStartTime = p.SailStartTime;
            a.muFubenBuffID = p.FubenBuff;
            a.muToken = p.Token;
            a.muMoney = p.Money;
            a.muOre = p.Ore;
            a.muSeniorOre = p.SeniorOre;
            a.mWafer = p.Wafer;
            a.mCommanderExp = p.CmdExp;
            a.muEndlessMoney = p.EndlessMoney;
            a.muGamblingMoeny1 = p.GamblingMoney1;
            a.muGamblingMoney2 = p.GamblingMoney2;
            a.mCreateTime = p.CreateTime;
            p.MD.CopyTo(a.mMD, 0);
            if (p.Mine != 0) a.mCapture.mCaptureMining = p.Mine;
            a.muGUIDSerial = p.GuidSerial;
            a.mArenaScore = p.ArenaScore;
            a.m_bResetName = p.ResetName;
            a.mnStoryID = p.StoryId;
            a.mGuidanceID = p.GuidanceId;
            a.muAllianceID = p.AllianceId;
            if (p.AlliancePropExp != null) p.AlliancePropExp.CopyTo(a.m_AlliancePropExp, 0);
            a.muStoragePhysicalCount = p.StoragePhysical;
            a.mLastChangePhysicalTime = p.PhysicalTime;
            a.mBuyPhysicalTime = p.BuyPhysicalTime;
            a.mBuyPhysicalCount = p.BuyPhysicalCount;
            a.mTransmitCount = p.TransmitCount;
            a.mTransmitTime = p.TransmitTime;
            a.muRechargeToken = p.RechargeToken;
            a.TeamData.mMainShipIndex = p.MainShipIndex;
            p.Team.CopyTo(a.TeamData.Troop, 0);
            a.mTalentPoint = p.TalentPoint;
            a.mRecruitTime = p.RecruitTime;
            p.Talents.CopyTo(a.mTalentArchive.mSkillID, 0);
            p.TopLv.CopyTo(a.mTopLv, 0);
            if (p.RandSeeds != null) p.RandSeeds.CopyTo(a.mRandSeeds, 0);
            return a;
        }

        /// <summary>The server activity open flags as ServerActOpen.IsOpen reads them: one bit a type, from the top bit down.</summary>
        static int ActOpen(params ServerActOpenType[] open)
        {
            uint flag = 0;
            foreach (ServerActOpenType t in open) flag |= 1u << (32 - (int)t - 1);
            return (int)flag;
        }

        /// <summary>SCRetEnter with RET_OK and the whole saved player.</summary>
        public static void Enter(Wire s, PlayerRecord p, uint openTime)
        {
            PlayerBaseArchive a = Base(p);
            s.Msg(MsgDef.RetEnter);
            s.PushSendBuffer((byte)SCRetEnter.RetType.RET_OK);
            s.PushSendBuffer((byte)0);                  // session message number
            s.PushSendBuffer(Servers.Now());
            s.PushSendBuffer((sbyte)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
            s.PushSendBuffer(openTime);
            s.PushSendBuffer(ActOpen(ServerActOpenType.SERVER_ACTOPEN_CASH, ServerActOpenType.SERVER_ACTOPEN_CDK, ServerActOpenType.SERVER_ACTOPEN_LVMAXFUN, ServerActOpenType.SERVER_ACTOPEN_SLSSFB, ServerActOpenType.SERVER_ACTOPEN_FYZMFB, ServerActOpenType.SERVER_ACTOPEN_ALNBAT, ServerActOpenType.SERVER_ACTOPEN_TIMEFB, ServerActOpenType.SERVER_ACTOPEN_EDLOTTERY, ServerActOpenType.SERVER_ACTOPEN_WORLCCUP)); // server activity open flags: the pay path (it answers unpaid), gift codes, the top levels (experience shop), the trial and seal stages, the alliance battle, the defend-in-time stage, the world cup

            s.PushSendBuffer(a.muGameSessionID);
            s.PushSendBuffer(a.muGUID);
            s.PushSendBuffer(a.muWorldId);
            s.PushSendBuffer(a.mszName);
            s.PushSendBuffer(a.mszInfoTips);
            s.PushSendBuffer(a.mHeadID);
            s.PushSendBuffer(a.muLevel);
            s.PushSendBuffer(a.muExp);
            s.PushSendBuffer(a.muPhysical);
            s.PushSendBuffer(a.muPhysicalMax);
            s.PushSendBuffer(a.TeamData.mMainShipIndex);
            s.PushSendBuffer(a.TeamData.mMainShipGUID.Value);
            for (int i = 0; i < PlayerTeamData.MAX_PLAYER_FIGHTING_NUM; ++i)
                s.PushSendBuffer(a.TeamData.Troop[i]);
            s.PushSendBuffer(a.miMapID);
            s.PushSendBuffer(a.mPos.x);
            s.PushSendBuffer(a.mPos.y);
            s.PushSendBuffer(a.mPos.z);
            s.PushSendBuffer(a.muToken);
            s.PushSendBuffer(a.muMoney);
            s.PushSendBuffer(a.muOre);
            s.PushSendBuffer(a.muSeniorOre);
            s.PushSendBuffer(a.muEndlessMoney);
            s.PushSendBuffer(a.mCommanderExp);
            s.PushSendBuffer(a.muFriendMoney);
            s.PushSendBuffer(a.muGamblingMoeny1);
            s.PushSendBuffer(a.muGamblingMoney2);
            for (int i = 0; i < 11; ++i)
                s.PushSendBuffer(a.mRandSeeds[i]);
            s.PushSendBuffer(a.mCreateTime);
            for (int i = 0; i < 150; ++i)
                s.PushSendBuffer(a.mMD[i]);
            s.PushSendBuffer(a.muGUIDSerial);
            s.PushSendBuffer(a.mArenaScore);
            s.PushSendBuffer(a.mWafer);
            s.PushSendBuffer(a.muAllianceID);
            s.PushSendBuffer(a.muRechargeToken);
            s.PushSendBuffer(a.muRMB);
            for (int i = 0; i < 3; ++i)
                s.PushSendBuffer(a.mTopLv[i]);
            s.PushSendBuffer(a.m_bResetName);
            s.PushSendBuffer(a.mnStoryID);
            s.PushSendBuffer((byte)1);                  // build queue count
            s.PushSendBuffer(a.muStoragePhysicalCount);
            s.PushSendBuffer(a.mSailStartTime);
            s.PushSendBuffer(a.mSailTargetID);
            s.PushSendBuffer(a.muFubenBuffID);
            for (int i = 0; i < 4; ++i)
                s.PushSendBuffer(p.StarFlags[i]);       // star research first-flag sections (GameService.Research)
            s.PushSendBuffer(p.StarTodayIndex);
            s.PushSendBuffer(p.StarResearchDay);
            var times = new List<KeyValuePair<uint, int>>(p.StarResearchTimes);
            for (int i = 0; i < 24; ++i)
            {
                s.PushSendBuffer(i < times.Count ? times[i].Key : UInt32.MaxValue);  // research times: star, count
                s.PushSendBuffer(i < times.Count ? times[i].Value : 0);
            }
            s.PushSendBuffer(a.mCapture.mCaptureMining);
            s.PushSendBuffer(a.mBuyPhysicalTime);
            s.PushSendBuffer(a.mBuyPhysicalCount);
            s.PushSendBuffer(a.mLastChangePhysicalTime);
            s.PushSendBuffer(a.mRecruitTime);
            s.PushSendBuffer(a.mGuidanceID);
            s.PushSendBuffer(a.mTransmitCount);
            s.PushSendBuffer(a.mTransmitTime);
            s.PushSendBuffer(a.mbyFriendMaxNum);

            for (int i = 0; i < 3; ++i)                 // recruit slots
                GameService.WriteCommanderCore(s, p.Recruits.Find(x => x.mIndex == i) ?? new CommanderArchive());

            GameService.WriteFriendGifts(s, p);  // FriendPhysicalGiveArchive.PopRecvBuffer

            var refresh = new HomeRefresh();
            s.PushSendBuffer(refresh.muGUID);
            foreach (ClickEvent e in new[] { new ClickEvent(), p.SupplyClicks, p.ChestClicks })
            {                                            // unused, treasure chest and gift box click events
                s.PushSendBuffer(e.muEventIndex);
                s.PushSendBuffer(e.muEventByte);
            }

            s.PushSendBuffer(a.mStarID[0]);
            s.PushSendBuffer(a.mTalentPoint);
            for (int i = 0; i < 80; i++)                 // TalentArchive.Read
                s.PushSendBuffer(a.mTalentArchive.mSkillID[i]);
            for (int i = 0; i < 3; ++i)
                s.PushSendBuffer(a.m_AlliancePropExp[i]);
            var achievements = p.Achievements;  // AchievementArchive.Read
            for (int i = 0; i < AchievementArchive.ARCHIVE_NUM; i++)
                s.PushSendBuffer(achievements.mAchievement[i]);
            for (int i = 0; i < AchievementArchive.ARCHIVE_NUM; i++)
                s.PushSendBuffer(achievements.mAchievementAward[i]);
            for (int i = 0; i < 100; ++i)
                s.PushSendBuffer(p.CommanderHandBook[i]);
            for (int i = 0; i < 500; ++i)
                s.PushSendBuffer(p.EquipHandBook[i]);
            EverydayLotteryArchive lottery = a.m_EverydayLotteryArchive;  // EverydayLotteryArchive.Read
            lottery.SetTime(p.EdlTime);
            lottery.SetCount(p.EdlCount);
            lottery.SetCurPoint(p.EdlCurPoint);
            lottery.SetAllPoint(p.EdlAllPoint);
            lottery.SetCostToken(p.EdlCostToken);
            lottery.SetPointReward(p.EdlPointReward);
            s.PushSendBuffer(lottery.GetTime());
            s.PushSendBuffer(lottery.GetCount());
            s.PushSendBuffer(lottery.GetCurPoint());
            s.PushSendBuffer(lottery.GetAllPoint());
            s.PushSendBuffer(lottery.GetCostToken());
            s.PushSendBuffer(lottery.GetPointReward());

            s.PushSendBuffer((ushort)p.Ships.Count);
            foreach (ShipRecord r in p.Ships)
            {
                ShipArchive t = GameService.ShipArchiveOf(p, r);
                s.PushSendBuffer(t.muWorld);
                s.PushSendBuffer(t.muShipGUID.Value);
                s.PushSendBuffer(t.muShipType);
                for (int j = 0; j < 5; j++)
                    s.PushSendBuffer(t.mEquipGUID[j].Value);
                s.PushSendBuffer(t.muShoot);
                s.PushSendBuffer(t.muMiss);
                s.PushSendBuffer(t.muAttack);
                s.PushSendBuffer(t.muDefence);
                s.PushSendBuffer(t.muShield);
                s.PushSendBuffer(t.muSpeed);
                for (int j = 0; j < GameDefine.MAX_SHIPSKILL_COUNT; ++j)
                    s.PushSendBuffer(t.mnSkill[j]);
            }

            s.PushSendBuffer((ushort)p.Buildings.Count);
            foreach (BuildingRecord r in p.Buildings)
            {
                var t = new BuildingArchive { m_uWorldId = a.muWorldId, m_uBuildGUID = r.Guid, m_uBuildType = r.Type,
                    m_nBuildState = r.State, m_uFinishTime = r.FinishTime, m_nBuildPos = r.Pos,
                    m_nBuildResGain = r.ResGain, m_nBuildGain = r.BuildGain, m_nBuildProduceGain = r.ProduceGain };
                s.PushSendBuffer(t.m_uWorldId);
                s.PushSendBuffer(t.m_uBuildGUID);
                s.PushSendBuffer(t.m_uBuildType);
                s.PushSendBuffer(t.m_nBuildState);
                s.PushSendBuffer(t.m_uFinishTime);
                s.PushSendBuffer(t.m_nBuildPos);
                s.PushSendBuffer(t.m_nBuildResGain);
                s.PushSendBuffer(t.m_nBuildGain);
                s.PushSendBuffer(t.m_nBuildProduceGain);
            }
            GameService.WriteProduce(s, p);             // building produce entries

            var fuben = new FubenArchive();
            fuben.miFubenMapId = p.FubenMapId;
            fuben.miTowerMapId = p.TowerMapId;
            fuben.miTowerRefreshCount = p.TowerResets;
            fuben.miTowerRefreshTime = p.TowerResetDay;
            fuben.miDieFlag = p.FubenDieFlag;
            fuben.miDieCount = p.FubenDieCount;
            s.PushSendBuffer(fuben.miFubenMapId);
            s.PushSendBuffer(fuben.miTowerMapId);
            s.PushSendBuffer(fuben.miTowerRefreshCount);
            s.PushSendBuffer(fuben.miTowerRefreshTime);
            s.PushSendBuffer(fuben.miDieFlag);
            s.PushSendBuffer(fuben.miDieCount);
            for (int i = 0; i < 300; i++)
            {
                s.PushSendBuffer(p.FubenFlags[i]);
                s.PushSendBuffer(p.FubenStars[i]);
                s.PushSendBuffer(p.FubenWipeCool[i]);
                s.PushSendBuffer(p.FubenWipes[i]);
                s.PushSendBuffer(p.FubenWipeDay);
            }
            for (int i = 0; i < 20; ++i)
            {
                FubenLimitData limit = p.FubenLimits[i] ?? new FubenLimitData();
                s.PushSendBuffer(limit.muOverTime);
                s.PushSendBuffer(limit.muWeek);
                s.PushSendBuffer(limit.mbyDay);
                s.PushSendBuffer(limit.mbyWeekCount);
                s.PushSendBuffer(limit.mbyDayCount);
            }
            var pvp = new PvpFubenCommonArgStruct();
            for (int i = 0; i < (int)PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Max; ++i)
                for (int j = 0; j < PvpFubenCommonArgStruct.PVPFUBEN_COMMONARG_MAXNUM; j++)
                    s.PushSendBuffer(i == (int)PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend ? p.PvpDefend[j] : pvp.miParams[j]);
        }

        /// <summary>
        /// SCRetPlayerData: the flag, then each PlayerArchType section whose bit is set, in bit order.
        /// The relations need the store (the other players' names and levels).
        /// </summary>
        public static void Sections(Wire s, PlayerRecord p, uint flag, Store store = null)
        {
            s.Msg(MsgDef.GCRetPlayerData);
            s.PushSendBuffer(flag);
            Func<PlayerArchType, bool> has = t => (flag & (uint)t) != 0;
            if (has(PlayerArchType.ARCH_COMMANDER)) GameService.WriteCommanders(s, p);
            if (has(PlayerArchType.ARCH_EQUIP)) GameService.WriteEquips(s, p);
            if (has(PlayerArchType.ARCH_TROOPS))
            {
                s.PushSendBuffer((ushort)p.Troops.Count);
                foreach (CountRecord r in p.Troops)
                {
                    var t = new TroopsArchive { muTroopsType = r.Id, muTroopsNum = r.Num };
                    s.PushSendBuffer(t.muTroopsType);
                    s.PushSendBuffer(t.muTroopsNum);
                }
            }
            if (has(PlayerArchType.ARCH_TECHNOLOGY))
            {
                s.PushSendBuffer((ushort)p.Technologies.Count);
                foreach (CountRecord r in p.Technologies)
                {
                    var t = new TechnologyArchive { muTechnologyId = r.Id, muTechnologyLevel = r.Num };
                    s.PushSendBuffer(t.muTechnologyId);
                    s.PushSendBuffer(t.muTechnologyLevel);
                }
            }
            if (has(PlayerArchType.ARCH_ITEM))
            {
                s.PushSendBuffer((ushort)p.Items.Count);
                foreach (CountRecord r in p.Items)
                {
                    var t = new ItemArchive { mItemId = r.Id, mItemNum = r.Num };
                    s.PushSendBuffer(t.mItemId);
                    s.PushSendBuffer(t.mItemNum);
                }
            }
            if (has(PlayerArchType.elArchRelation)) GameService.WriteRelations(s, store, p);
            if (has(PlayerArchType.ARCH_MAIL))
            {
                GameService.WriteMail(s, p);
            }
            if (has(PlayerArchType.ARCH_MISSION_LIST))
            {
                s.PushSendBuffer((ushort)p.Missions.Count);
                foreach (MissionRecord r in p.Missions)
                {
                    var t = new MissionArchive { m_uMissionID = r.Id, m_Finish = r.Finish };
                    s.PushSendBuffer(t.m_uMissionID);
                    s.PushSendBuffer(t.m_Finish);
                    for (int n = 0; n < MissionArchive.MISSION_PRAM_NUM; n++)
                        s.PushSendBuffer(r.Params[n]);
                }
            }
            if (has(PlayerArchType.elArchTroopStrengthen)) GameService.WriteStrengthen(s, p);
        }
    }
}
