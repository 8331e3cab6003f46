// Part of the plain stand-in for the game's servers: the game server's arena (duel list, ranks, arena fights).
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterArena()
        {
            mHandlers[MsgDef.CSAskDuelPlayerList] = (w, p) => DuelList(w, p);
            mHandlers[MsgDef.CGReqArenaOldRank] = ArenaOldRank;
            mHandlers[MsgDef.CSAskArenaReward] = ArenaReward;
            mHandlers[MsgDef.CGExchangeEquip] = ExchangeEquip;
        }

        /// <summary>
        /// CSReqArenaReward (no fields): the day's rank reward, which the client has added (RewardMain.ObtainAward):
        /// the currencies of the ArenaReward row of the player's rank, alloy times the VIP level's miArenaReward; it is
        /// taken at this hour of the server's zone. No reply.
        /// </summary>
        void ArenaReward(Wire w, PlayerRecord p)
        {
            short rank = ArenaRank(p);
            string[] vip = Row("VipInfo", 0);
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "ArenaReward"))
                if (rank >= int.Parse(row[1]) && rank <= int.Parse(row[2]))
                {
                    for (int i = 3; i <= 7; i += 2)
                        if (row[i] != "-1")
                            AddCurrency(p, (CurrencyType)int.Parse(row[i]),
                                uint.Parse(row[i + 1]) * (row[i] == "1" ? uint.Parse(vip[24]) : 1));
                    ArenaRewardTaken(p, (uint)GameTool.ConvertTime(Servers.Now(), (sbyte)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours).Hour);
                    Store.Save();
                    break;
                }
        }

        /// <summary>The day's rank reward marked taken today at the hour (MD_ARENA_REWARD, _DAY, _HOUR), as the client does.</summary>
        static void ArenaRewardTaken(PlayerRecord p, uint hour)
        {
            PlayerBaseArchive a = Archive(p);
            a.SetPlayerParam(GameMD.MD_ARENA_REWARD, 1);
            a.SetPlayerParam(GameMD.MD_ARENA_REWARD_DAY, (uint)DayCount());
            a.SetPlayerParam(GameMD.MD_ARENA_REWARD_HOUR, hour);
            a.mMD.CopyTo(p.MD, 0);
        }

        /// <summary>
        /// CGExchangeEquip: an ArenaEquipExchange id, which the client has bought (ExchangeEquipSlot.OnExChangeOk): its
        /// points are spent, and the equipment (type 1, with the next GUID serial, as ItemOperate.CreateEquip numbers it)
        /// or one of the item goes to the bag. A row the points do not pay for changes nothing. No reply.
        /// </summary>
        void ExchangeEquip(Wire w, PlayerRecord p)
        {
            uint id = w.PopUInt();
            string[] row = Row("ArenaEquipExchange", (int)id);
            if (row == null || p.ArenaScore < uint.Parse(row[4])) return;
            p.ArenaScore -= uint.Parse(row[4]);
            if (row[1] == "1")
                NewEquip(p, Row("Equip", id));
            else AddItem(p, id, 1);
            Store.Save();
        }

        /// <summary>The player's arena rank (0 the best); players not ranked yet join at the end, in the order they were made.</summary>
        short ArenaRank(PlayerRecord p)
        {
            foreach (PlayerRecord q in Store.Players)
                if (!Store.ArenaRanks.Contains(q.Guid)) Store.ArenaRanks.Add(q.Guid);
            return (short)Store.ArenaRanks.IndexOf(p.Guid);
        }

        /// <summary>
        /// CSReqDulePlayerList (no fields) -> SCDuelPlayerList: four tiers of challengers, the top five and the
        /// player's own entry. The challengers are the players ranked nearest above (none above: nearest below),
        /// at most twelve, three a tier.
        /// </summary>
        void DuelList(Wire w, PlayerRecord p)
        {
            short self = ArenaRank(p);
            var near = new List<PlayerRecord>();
            for (int r = self - 1; r >= 0 && near.Count < 12; r--) near.Add(Store.PlayerByGuid(Store.ArenaRanks[r]));
            for (int r = self + 1; self == 0 && r < Store.ArenaRanks.Count && r <= self + 12; r++)
                near.Add(Store.PlayerByGuid(Store.ArenaRanks[r]));
            w.Msg(MsgDef.SCRetDuelPlayerList);
            for (int tier = 0; tier < 4; tier++)
            {
                int first = tier * 3, n = Math.Max(0, Math.Min(3, near.Count - first));
                w.PushSendBuffer((byte)n);
                for (int i = first; i < first + n; i++) WriteArenaStruct(w, near[i]);
            }
            int top = Math.Min(5, Store.ArenaRanks.Count);
            w.PushSendBuffer((byte)top);
            for (int r = 0; r < top; r++) WriteArenaStruct(w, Store.PlayerByGuid(Store.ArenaRanks[r]));
            WriteArenaStruct(w, p);
        }

        /// <summary>CGReqArenaRank: the special flag -> GCRetArenaRank: the rank of the last reward (here the rank now), the flag.</summary>
        void ArenaOldRank(Wire w, PlayerRecord p)
        {
            byte spe = w.PopByte();
            w.Msg(MsgDef.GCRetArenaOldRank);
            w.PushSendBuffer(ArenaRank(p));
            w.PushSendBuffer(spe);
        }

        /// <summary>ArenaStruct: SimpleArenaStruct.Read (guid, name, battle value, level, rank), then PvpBattleMemory.Read.</summary>
        void WriteArenaStruct(Wire w, PlayerRecord q)
        {
            BattlePlayerData d = PvpPlayer(q);
            w.PushSendBuffer(q.Guid);
            w.PushSendBuffer(q.Name);
            w.PushSendBuffer(0u);                       // battle value: the server keeps none (the client computes it)
            w.PushSendBuffer((byte)q.Level);
            w.PushSendBuffer((short)Store.ArenaRanks.IndexOf(q.Guid));
            // PvpBattleMemory.Read: main ship, then the body (main index, the team with the main ship's type in its
            // slot and uint.MaxValue in an empty one, as ChallengeTip.FlushInfo/FlushRivalInfo read it; troop factor,
            // strengthening), then the talents.
            WriteShip(w, d.mShipMemory);
            w.PushSendBuffer(d.mTeamData.mMainShipIndex);
            for (int i = 0; i < 8; i++)
                w.PushSendBuffer(i == d.mTeamData.mMainShipIndex ? d.mShipMemory.m_Type : d.mTeamData.Troop[i] == 0 ? uint.MaxValue : d.mTeamData.Troop[i]);
            WriteFactor(w, d.mTroopFactor);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
        }

        /// <summary>CGTeamData OP_Arena: the team others fight in the arena.</summary>
        void ArenaTeam(PlayerRecord p, byte mainIndex, uint[] troops)
        {
            p.ArenaMainIndex = mainIndex;
            p.ArenaTeam = troops;
            Store.Save();
        }

        /// <summary>A player as the other side of a fight: its side from its record (PlayerSide) with its (defence) team.</summary>
        BattlePlayerData PvpPlayer(PlayerRecord q)
        {
            return q.ArenaTeam == null
                ? PvePacket(q, BattleLogicType.BT_ARENA, 0, q.MainShipIndex, (uint[])q.Team.Clone()).m_SelfData.m_PlayerData
                : PvePacket(q, BattleLogicType.BT_ARENA, 0, q.ArenaMainIndex, (uint[])q.ArenaTeam.Clone()).m_SelfData.m_PlayerData;
        }

        /// <summary>
        /// The player's MDs with the day's challenges reset as ArenaMainUI.CheckArenaCount resets them, once a day from
        /// ArenaFlushTime past midnight: the ArenaBuild row's count for the highest arena's level, the reset day, no buys.
        /// </summary>
        PlayerBaseArchive ArenaCount(PlayerRecord p)
        {
            PlayerBaseArchive a = Archive(p);
            DateTime now = GameTool.ConvertTime(Servers.Now(), (sbyte)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
            if (a.GetPlayerMD(GameMD.MD_ARENA_RESETDAY) == DayCount() || now.TimeOfDay.TotalSeconds < Config(GameConfigKeys.ArenaFlushTime)) return a;
            uint lv = 0;
            foreach (BuildingRecord b in p.Buildings)
                if (b.Type / 100 == (uint)BuildType.Sports) lv = Math.Max(lv, b.Type % 100);
            a.SetPlayerMD(GameMD.MD_ARENA_COUNT, uint.Parse(Row("ArenaBuild", lv)[1]));
            a.SetPlayerMD(GameMD.MD_ARENA_RESETDAY, (uint)DayCount());
            a.SetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT, 0);
            return a;
        }

        /// <summary>
        /// CGCurrency CULOGIC_ARENACOUNT, paid: ArenaBuyCountToOnce more challenges (60 at most) and one more buy today,
        /// as ArenaMainUI.OnExChangeOk adds them.
        /// </summary>
        void ArenaCountBought(PlayerRecord p)
        {
            PlayerBaseArchive a = ArenaCount(p);
            a.SetPlayerMD(GameMD.MD_ARENA_COUNT, Math.Min(60, a.GetPlayerMD(GameMD.MD_ARENA_COUNT) + (int)Config(GameConfigKeys.ArenaBuyCountToOnce)));
            a.SetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT, a.GetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT) + 1);
            a.mMD.CopyTo(p.MD, 0);
        }

        /// <summary>
        /// CSReqBattle's arena tail (rank, rival guid): a challenge is spent (none below 0), as
        /// ArenaBattleCmd.OnBattleReady spends it, and the rival's team, from its records, is the enemy.
        /// </summary>
        PlayerRecord ArenaEnemy(Wire w, PlayerRecord p, BattleDataPacket packet)
        {
            PlayerBaseArchive a = ArenaCount(p);
            a.SetPlayerMD(GameMD.MD_ARENA_COUNT, Math.Max(0, a.GetPlayerMD(GameMD.MD_ARENA_COUNT) - 1));
            a.mMD.CopyTo(p.MD, 0);
            w.PopUShort();
            PlayerRecord rival = Store.PlayerByGuid((uint)w.PopULong());
            if (rival == null) return null;
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            packet.m_EnemyData.m_EnemyData = PvpPlayer(rival);
            return rival;
        }

        /// <summary>
        /// CSReqBattle's duel tail (BT_LEARNFROM: rank, the other player's guid): that player's team, from its records,
        /// is the enemy, as in the arena; a duel changes no rank.
        /// </summary>
        void LearnFromEnemy(Wire w, PlayerRecord p, BattleDataPacket packet)
        {
            w.PopUShort();
            PlayerRecord other = Store.PlayerByGuid((uint)w.PopULong());
            if (other != null) PvpEnemy(p, packet, other);
        }

        /// <summary>
        /// A won arena fight pays arena points and, against a better rank, swaps the two ranks; the new duel list follows
        /// the result. A player's first arena fight marks the day's reward taken at ArenaRewardBeginTime (ArenaEnd.Start).
        /// </summary>
        void ArenaResult(Wire w, PlayerRecord p, PlayerRecord rival, bool win)
        {
            if (Archive(p).GetPlayerParam(GameMD.MD_ARENA_REWARD_DAY) == 0) ArenaRewardTaken(p, Config(GameConfigKeys.ArenaRewardBeginTime));
            int self = ArenaRank(p), other = ArenaRank(rival);
            // A win pays ArenaBattleSorce points times miArenaReward (VipInfo row 0, as ArenaReward reads it), as SCRetBattle adds them.
            if (win) p.ArenaScore += Config(GameConfigKeys.ArenaBattleSorce) * uint.Parse(Row("VipInfo", 0)[24]);
            if (win && other < self)
            {
                Store.ArenaRanks[other] = p.Guid;
                Store.ArenaRanks[self] = rival.Guid;
                Store.Save();
            }
            DuelList(w, p);
        }
    }
}
