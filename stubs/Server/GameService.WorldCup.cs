// Part of the plain stand-in for the game's servers: the game server's world cup (its data, renting, the sign-up, the team, the group stage, the knockout rounds with their ready state, fights, videos and awards).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
    /// <summary>A player's knockout round (WordlCupGameState 2-5, index state - 2): result (1 won, 2 lost), ready flag, side (2 the attacker, 1 the defender), the fight's seed, the fight's start (both ready).</summary>
    public class WorldCupRound
    {
        public byte Result, Ready, Att;
        public uint Seed, CountDown;
    }

    partial class GameService
    {
        /// <summary>The rank (0 the best) in each of the sixteen knockout places: a seeded bracket, in which the best two can meet only in the final.</summary>
        static readonly int[] sCupSeeds = { 0, 15, 7, 8, 3, 12, 4, 11, 1, 14, 6, 9, 2, 13, 5, 10 };

        void RegisterWorldCup()
        {
            mHandlers[MsgDef.CGPvpWorldCup] = WorldCup;
        }

        /// <summary>
        /// CGPvpWorldCup.ToBuffer: type (PvpWorldCupMsgType), then its body. The phases are the ActivityOpen rows 13-18 on the
        /// server's clock (the cup, the group stage, the four knockout rounds); the players are the signed-up ones the
        /// stand-in knows. CG_WORLDCUP_DATA: GC_WORLDCUP_DATA_SUCC with WorldCupInfo. CG_WORLDCUP_SELECTTROOP: the rented
        /// troop kept, its price taken. CG_WORLDCUP_SIGNUP: the record's flag 1, GG_WORLDCUP_SIGNUP_SUCC.
        /// CG_WORLDCUPALLENEMY_DATA: the group (the other signed-up players), or GC_WORLDCUPALLENEMY_DATA_NULL outside the cup, GG_WORLDCUP_NOTJOIN_GROUP when not
        /// signed up. CG_WORLDCUP32ENEMY_DATA: the bracket; CG_WORLDCUP32ENEMYONT_DATA: a rival's round. CG_WORLDCUPBAT_READY /
        /// CANCELREADY: the own round's ready flag (GC_WORLDCUPBAT_NOTREADYTIME / CANCELREADY_FAIL outside the round), the
        /// fight starting 3 s after both are ready. CG_WORLDCUPBAT_ENEMYREADY: the rival's round when ready, else
        /// GC_WORLDCUPBAT_ENEMYREADY_FAILE. CG_WORLDCUPBAT_VIDEO: both rounds of a fought pair (GC_WORLDCUPBAT_VIDEO_SUCC), else
        /// GC_WORLDCUPBAT_VIDEO_FAIL. CG_WORLDCUP_GETAWARD: the WorldCupReward row kept (the client has added it). CG_WORLDCUP_AWARADINFO:
        /// GC_WORLDCUP_AWARDINFO. Other types are not served.
        /// </summary>
        void WorldCup(Wire w, PlayerRecord p)
        {
            var type = (PvpWorldCupMsgType)w.PopByte();
            ResolveCup();
            if (type == PvpWorldCupMsgType.CG_WORLDCUP_DATA)
            {
                w.PopUInt();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP_DATA_SUCC);
                WriteWorldCupInfo(w, p);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_SELECTTROOP)
            {
                // The client has paid (CommonCurrencyCmd, CULOGIC_PVPWORLDCUP_BUYSHIP, through TokenExCommand.UseMoney, which sends
                // nothing) and keeps the troop (AddBuyTroop); the record takes the PvpWorldCupTroops row's price and keeps the
                // troop. A troop kept already, or a price the record cannot pay, changes nothing. No reply.
                w.PopUInt();
                int troop; w.PopRecvBuffer(out troop);
                w.PopByte();
                string[] row = Row("PvpWorldCupTroops", troop);
                if (row == null || p.WorldCupTroops.Count >= 30 || p.WorldCupTroops.Contains(troop)
                    || !Pay(p, (CurrencyType)int.Parse(row[3]), uint.Parse(row[4]))) return;
                p.WorldCupTroops.Add(troop);
                Store.Save();
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_SIGNUP)
            {
                p.WorldCupFlag = 1;
                Store.Save();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GG_WORLDCUP_SIGNUP_SUCC);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUPALLENEMY_DATA)
            {
                w.PopUInt();
                w.Msg(MsgDef.GCPvpWorldCup);
                if (!CupRunning()) { w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_NULL); return; }
                if (!SignedUp(p)) { w.PushSendBuffer((byte)PvpWorldCupMsgType.GG_WORLDCUP_NOTJOIN_GROUP); return; }
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_SUCC);
                List<PlayerRecord> group = CupGroup(p);
                for (int i = 0; i < 30; i++)
                {
                    byte result = 0;
                    if (i < group.Count) p.WorldCupGroup.TryGetValue(group[i].Guid, out result);
                    WriteCupPlayer(w, i < group.Count ? group[i] : null, result, 0, null);
                }
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_DATA)
            {
                w.PopUInt();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP32ENEMY_DATA_SUCC);
                PlayerRecord[] slots = CupSlots();
                for (int i = 0; i < 16; i++)
                {
                    PlayerRecord q = slots[i];
                    w.PushSendBuffer(q == null ? 0u : q.Guid);
                    for (int r = 0; r < 4; r++)
                        WriteCupPlayer(w, InRound(q, r) ? q : null, 0, (byte)(i / (2 << r) + 1), q == null ? null : q.WorldCupRounds[r]);
                    for (int r = 0; r < 4; r++)
                    {
                        PlayerRecord rival = CupRival(slots, q, r);
                        w.PushSendBuffer(rival == null ? 0u : rival.Guid);
                    }
                    w.PushSendBuffer(q == null ? 0u : Servers.Now());
                    w.PushSendBuffer(q == null ? "" : q.Name);
                }
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP32ENEMYONT_DATA)
            {
                PlayerRecord rival = Store.PlayerByGuid(w.PopUInt());
                int r = w.PopByte() - 2;
                w.PopUInt();
                byte group = w.PopByte();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP32ENEMYONT_DATA_SUCC);
                WriteCupPlayer(w, rival, 0, group, rival.WorldCupRounds[r]);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUPBAT_READY || type == PvpWorldCupMsgType.CG_WORLDCUPBAT_CANCELREADY)
            {
                w.PopUInt();
                byte state = w.PopByte();
                bool ready = type == PvpWorldCupMsgType.CG_WORLDCUPBAT_READY;
                PlayerRecord rival = CupRival(CupSlots(), p, state - 2);
                w.Msg(MsgDef.GCPvpWorldCup);
                if (state != CupState() || rival == null || p.WorldCupRounds[state - 2].Result != 0)
                {
                    w.PushSendBuffer((byte)(ready ? PvpWorldCupMsgType.GC_WORLDCUPBAT_NOTREADYTIME : PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_FAIL));
                    return;
                }
                WorldCupRound mine = p.WorldCupRounds[state - 2], theirs = rival.WorldCupRounds[state - 2];
                mine.Ready = (byte)(ready ? 1 : 0);
                mine.CountDown = theirs.CountDown = ready && theirs.Ready == 1 ? Servers.Now() + 3 : 0;
                Store.Save();
                if (!ready) { w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_SUCC); return; }
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_READY_SUCC);
                w.PushSendBuffer(mine.CountDown);
                w.PushSendBuffer(state);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUPBAT_ENEMYREADY)
            {
                PlayerRecord rival = Store.PlayerByGuid(w.PopUInt());
                int r = w.PopByte() - 2;
                w.PopByte(); w.PopUInt(); w.PopUInt();
                w.Msg(MsgDef.GCPvpWorldCup);
                if (rival == null || rival.WorldCupRounds[r].Ready == 0) { w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_FAILE); return; }
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_SUCC);
                WriteCupPlayer(w, rival, 0, (byte)(Array.IndexOf(CupSlots(), rival) / (2 << r) + 1), rival.WorldCupRounds[r]);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUPBAT_VIDEO)
            {
                PlayerRecord a = Store.PlayerByGuid(w.PopUInt()), b = Store.PlayerByGuid(w.PopUInt());
                int r = w.PopByte() - 2;
                byte group = w.PopByte();
                w.Msg(MsgDef.GCPvpWorldCup);
                if (a == null || b == null || a.WorldCupRounds[r].Seed == 0 || b.WorldCupRounds[r].Seed == 0)
                {
                    w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_FAIL);
                    return;
                }
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_SUCC);
                WriteCupPlayer(w, a, 0, group, a.WorldCupRounds[r]);
                WriteCupPlayer(w, b, 0, group, b.WorldCupRounds[r]);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_GETAWARD)
            {
                // PvpWorldCupManager.GetAward has added the row's items and money and set the award's bit; no reply.
                byte id = w.PopByte();
                string[] row = Row("WorldCupReward", id);
                if (row == null || (p.WorldCupAward & (1 << id)) != 0) return;
                p.WorldCupAward |= (byte)(1 << id);
                string[] items = row[1].Split('|'), nums = row[2].Split('|');
                for (int i = 0; i < items.Length; i++)
                    if (uint.Parse(items[i]) > 0 && uint.Parse(nums[i]) > 0) AddItem(p, uint.Parse(items[i]), uint.Parse(nums[i]));
                if (int.Parse(row[3]) >= 0 && int.Parse(row[4]) > 0) AddCurrency(p, (CurrencyType)int.Parse(row[3]), int.Parse(row[4]));
                Store.Save();
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_AWARADINFO)
            {
                // PvpWorldCupAwardInfo.Read: award flag, flag, the 4 knockout rounds' results.
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP_AWARDINFO);
                w.PushSendBuffer(p.WorldCupAward);
                w.PushSendBuffer(p.WorldCupFlag);
                for (int i = 0; i < 4; i++) w.PushSendBuffer(p.WorldCupRounds[i].Result);
            }
        }

        /// <summary>CGTeamData OP_WorldCup (PvpWorldCupMsg.SendUpdateTeamInfo): the world cup team.</summary>
        void WorldCupTeam(PlayerRecord p, byte mainIndex, uint[] troops)
        {
            p.WorldCupMainIndex = mainIndex;
            p.WorldCupTeam = troops;
            Store.Save();
        }

        /// <summary>CSReqBattle's world cup tail (rival guid, WordlCupGameState): the rival's world cup team is the enemy.</summary>
        PlayerRecord WorldCupEnemy(Wire w, PlayerRecord p, BattleDataPacket packet, out byte state)
        {
            PlayerRecord rival = Store.PlayerByGuid(w.PopUInt());
            state = w.PopByte();
            if (rival == null) return null;
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            packet.m_EnemyData.m_EnemyData = CupPlayer(rival);
            return rival;
        }

        /// <summary>
        /// A world cup fight's result: a group fight (state 1) keeps the result against the rival and pays a won one the
        /// senior ore PvpWorldCupManager.GetGroupReward adds (its arena points are not kept by the stand-in); a knockout
        /// fight keeps both players' round (the player the attacker) and its seed, for the videos.
        /// </summary>
        void WorldCupFought(PlayerRecord p, PlayerRecord rival, byte state, uint seed, bool win)
        {
            if (state == (int)WordlCupGameState.WORLDCUP_PRIMARY)
            {
                p.WorldCupGroup[rival.Guid] = (byte)(win ? 1 : 2);
                if (win) AddCurrency(p, CurrencyType.SENIORORE, int.Parse(Row("GameConfigInfo", 178)[1]));
            }
            else if (state >= 2 && state <= 5)
            {
                WorldCupRound mine = p.WorldCupRounds[state - 2], theirs = rival.WorldCupRounds[state - 2];
                mine.Result = (byte)(win ? 1 : 2);
                theirs.Result = (byte)(win ? 2 : 1);
                mine.Att = 2;
                theirs.Att = 1;
                mine.Seed = theirs.Seed = seed;
                mine.Ready = theirs.Ready = 1;
                mine.CountDown = theirs.CountDown = 0;
                ResolveCup();
            }
            Store.Save();
        }

        /// <summary>
        /// WorldCupInfo.Read: PvpBattleMemory (main ship, body with the team, talents), the 30 rented troops (-1 for none), the
        /// shop (the PvpWorldCupTroops rows in table order, six at most, -1 for none), guid, data over time (a day on), flag,
        /// battle time, battle value, count down (the current round's), award flag, rank, bought battles, buy count, the 30
        /// group rivals and the 4 knockout rivals (guid, result, group), the 4 ready flags, name.
        /// </summary>
        void WriteWorldCupInfo(Wire w, PlayerRecord p)
        {
            WriteCupMemory(w, p);
            for (int i = 0; i < 30; i++) w.PushSendBuffer(i < p.WorldCupTroops.Count ? p.WorldCupTroops[i] : -1);
            int n = 0;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "PvpWorldCupTroops"))
                if (n < 6) { w.PushSendBuffer(int.Parse(r[0])); n++; }
            for (; n < 6; n++) w.PushSendBuffer(-1);
            w.PushSendBuffer(p.Guid);
            w.PushSendBuffer(Servers.Now() + 86400);
            w.PushSendBuffer(p.WorldCupFlag);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(0u);
            int round = CupState() - 2;
            w.PushSendBuffer(round >= 0 ? p.WorldCupRounds[round].CountDown : 0u);
            w.PushSendBuffer(p.WorldCupAward);
            List<PlayerRecord> ranks = CupRanks();
            w.PushSendBuffer((ushort)(ranks.IndexOf(p) + 1));
            w.PushSendBuffer((ushort)0);
            w.PushSendBuffer((ushort)0);
            List<PlayerRecord> group = SignedUp(p) ? CupGroup(p) : new List<PlayerRecord>();
            for (int i = 0; i < 30; i++)
            {
                byte result = 0;
                if (i < group.Count) p.WorldCupGroup.TryGetValue(group[i].Guid, out result);
                w.PushSendBuffer(i < group.Count ? group[i].Guid : 0u);
                w.PushSendBuffer(result);
                w.PushSendBuffer((byte)0);
            }
            PlayerRecord[] slots = CupSlots();
            int slot = Array.IndexOf(slots, p);
            for (int r = 0; r < 4; r++)
            {
                PlayerRecord rival = CupRival(slots, p, r);
                w.PushSendBuffer(rival == null ? 0u : rival.Guid);
                w.PushSendBuffer(InRound(p, r) ? p.WorldCupRounds[r].Result : (byte)0);
                w.PushSendBuffer((byte)(InRound(p, r) ? slot / (2 << r) + 1 : 0));
            }
            for (int r = 0; r < 4; r++) w.PushSendBuffer(p.WorldCupRounds[r].Ready);
            w.PushSendBuffer(p.Name);
        }

        /// <summary>PvpWorldCupEnemyDataMsg.Read of a player (an empty one for null): the world cup team, guid, flag, battle time, result, battle value, count down, seed, group, ready, side, damage, name.</summary>
        void WriteCupPlayer(Wire w, PlayerRecord q, byte result, byte group, WorldCupRound round)
        {
            WriteCupMemory(w, q);
            w.PushSendBuffer(q == null ? 0u : q.Guid);
            w.PushSendBuffer(q == null ? (byte)0 : q.WorldCupFlag);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(round == null || q == null ? result : round.Result);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(round == null || q == null ? 0u : round.CountDown);
            w.PushSendBuffer(round == null || q == null ? 0u : round.Seed);
            w.PushSendBuffer(q == null ? (byte)0 : group);
            w.PushSendBuffer(round == null || q == null ? (byte)0 : round.Ready);
            w.PushSendBuffer(round == null || q == null ? (byte)0 : round.Att);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(q == null ? "" : q.Name);
        }

        /// <summary>PvpBattleMemory.Read of a player's world cup team (blank for null): main ship, main ship index, 8 slots, troop factor, strengthening, talents.</summary>
        void WriteCupMemory(Wire w, PlayerRecord q)
        {
            BattlePlayerData d = q == null ? new BattlePlayerData() : CupPlayer(q);
            WriteShip(w, d.mShipMemory);
            w.PushSendBuffer(d.mTeamData.mMainShipIndex);
            for (int i = 0; i < 8; i++) w.PushSendBuffer(d.mTeamData.Troop[i]);
            WriteFactor(w, d.mTroopFactor);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
        }

        /// <summary>
        /// A player's side in the world cup: as in the arena, with the world cup team (before one is saved: the main ship alone);
        /// its rented troops (Troops rows) have no strengthening, which is kept by troop type.
        /// </summary>
        BattlePlayerData CupPlayer(PlayerRecord q)
        {
            BattlePlayerData d = PvpPlayer(q);
            d.mTroopTopLvDta.Clean();
            d.mTeamData.mMainShipIndex = q.WorldCupTeam == null ? q.MainShipIndex : q.WorldCupMainIndex;
            d.mTeamData.Troop = q.WorldCupTeam == null ? new uint[8] : (uint[])q.WorldCupTeam.Clone();
            if (q.WorldCupTeam == null)
                for (int i = 0; i < 8; i++) d.mTeamData.Troop[i] = i == q.MainShipIndex ? d.mShipMemory.m_Type : uint.MaxValue;
            return d;
        }

        static bool SignedUp(PlayerRecord q) { return q != null && q.WorldCupFlag >= 1 && q.WorldCupFlag < 6; }

        /// <summary>A player's group: the other signed-up players the stand-in knows, 30 at most.</summary>
        List<PlayerRecord> CupGroup(PlayerRecord p)
        {
            return Store.Players.FindAll(q => q != p && SignedUp(q)).Take(30).ToList();
        }

        /// <summary>The signed-up players by group wins (most first), then in the order the stand-in knows them: the cup's ranks.</summary>
        List<PlayerRecord> CupRanks()
        {
            return Store.Players.FindAll(SignedUp).OrderByDescending(q => q.WorldCupGroup.Values.Count(v => v == 1)).ToList();
        }

        /// <summary>The sixteen knockout places (null where empty): the best sixteen of the ranks, placed by sCupSeeds.</summary>
        PlayerRecord[] CupSlots()
        {
            List<PlayerRecord> ranks = CupRanks();
            var slots = new PlayerRecord[16];
            for (int i = 0; i < 16; i++) slots[i] = sCupSeeds[i] < ranks.Count ? ranks[sCupSeeds[i]] : null;
            return slots;
        }

        /// <summary>Whether a player plays knockout round r (0 the last sixteen): all of the sixteen the first, the winners of the round before after.</summary>
        static bool InRound(PlayerRecord q, int r)
        {
            return q != null && (r == 0 || q.WorldCupRounds[r - 1].Result == 1);
        }

        /// <summary>A player's rival in knockout round r: the other player of its group (2 &lt;&lt; r places) in that round; null for none.</summary>
        static PlayerRecord CupRival(PlayerRecord[] slots, PlayerRecord q, int r)
        {
            int i = Array.IndexOf(slots, q);
            if (i < 0 || r < 0 || r > 3 || !InRound(q, r)) return null;
            int size = 2 << r, first = i / size * size;
            for (int j = first; j < first + size; j++)
                if (j != i && InRound(slots[j], r)) return slots[j];
            return null;
        }

        /// <summary>
        /// The knockout rounds up to the current one (by the clock): a player without a rival goes on; a pair not fought
        /// by its round's end: the better-ranked player goes on (the stand-in fights no round itself). The flags follow:
        /// 2 for the sixteen, one more a won round (5 at most).
        /// </summary>
        void ResolveCup()
        {
            int round = CupState() - 2;
            if (round < 0) return;
            PlayerRecord[] slots = CupSlots();
            for (int r = 0; r <= round; r++)
                foreach (PlayerRecord q in slots)
                {
                    if (!InRound(q, r) || q.WorldCupRounds[r].Result != 0) continue;
                    PlayerRecord rival = CupRival(slots, q, r);
                    if (rival == null) q.WorldCupRounds[r].Result = 1;
                    else if (r < round)
                    {
                        bool better = Array.IndexOf(sCupSeeds, Array.IndexOf(slots, q)) < Array.IndexOf(sCupSeeds, Array.IndexOf(slots, rival));
                        q.WorldCupRounds[r].Result = (byte)(better ? 1 : 2);
                        rival.WorldCupRounds[r].Result = (byte)(better ? 2 : 1);
                    }
                }
            foreach (PlayerRecord q in slots)
                if (q != null) q.WorldCupFlag = (byte)Math.Min(5, 2 + q.WorldCupRounds.Count(x => x.Result == 1));
        }

        /// <summary>The world cup's state by the server's clock: the first open of the ActivityOpen rows 18 down to 14 (WordlCupGameState 5 to 1), else 0.</summary>
        int CupState()
        {
            for (int id = 18; id >= 14; id--)
                if (ActivityOpenNow(id)) return id - 13;
            return 0;
        }

        /// <summary>Whether the cup runs (ActivityOpen row 13: sign-up is closed then).</summary>
        bool CupRunning() { return ActivityOpenNow(13); }

        /// <summary>Whether the server's time of day (in the time zone the server sends) lies in the ActivityOpen row's window.</summary>
        bool ActivityOpenNow(int id)
        {
            string[] row = Row("ActivityOpen", id);
            long zone = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours * 3600;
            int minute = (int)((Servers.Now() + zone) % 86400 / 60);
            return row != null && int.Parse(row[5]) <= minute && minute < int.Parse(row[6]);
        }
    }
}
