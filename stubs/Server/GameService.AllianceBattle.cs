// Part of the plain stand-in for the game's servers: the alliance stage (CGAllianceFuben) and the alliance battle.
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    /// <summary>An alliance's run of its stage: the step (AllianceFuben row), the monster's HP, its members' damage.</summary>
    public class AllianceFubenRecord
    {
        public byte Step;
        public uint Hp;
        public Dictionary<uint, uint> Scores = new Dictionary<uint, uint>();
    }

    partial class GameService
    {
        /// <summary>The stage runs of the alliances (by alliance id), kept while the server runs.</summary>
        readonly Dictionary<uint, AllianceFubenRecord> mAllianceFuben = new Dictionary<uint, AllianceFubenRecord>();

        /// <summary>The star each alliance's leader chose to attack in the alliance battle (by alliance id).</summary>
        readonly Dictionary<uint, int> mAllianceTargetStar = new Dictionary<uint, int>();

        /// <summary>Each member's PvE fights of the alliance battle (by player guid): the results by slot, the count.</summary>
        readonly Dictionary<uint, byte[]> mAllianceBatPve = new Dictionary<uint, byte[]>();

        /// <summary>The battle teams (by captain guid): the members' guids, the captain first. Each leader and vice leader leads one.</summary>
        readonly Dictionary<uint, List<uint>> mAllianceTeams = new Dictionary<uint, List<uint>>();

        void RegisterAllianceBattle()
        {
            mHandlers[MsgDef.CGAllianceFuben] = AllianceFuben;
            mHandlers[MsgDef.CGAllianceBattle] = AllianceBattle;
        }

        /// <summary>
        /// CGAllianceBattle (CGAllianceBattleMsg.Write): the type (AllianceBattleMsgType CG_*), then its fields; answered
        /// by GCAllianceBattle. A star's information (CG_ALL_ALNBASEDATAEX / CG_ALL_ALNBASEDATA, AlnBatAllBaseMsg): no
        /// alliance holds a star here; it carries the player's alliance level, whether the player leads it and the star
        /// the alliance attacks. Choosing the star (CG_ALLSELECT_STAR) takes the leader of an alliance of AlnNeedAllLv.
        /// The member's PvE data (CG_ALL_PVEDATA) and the round's result (CG_ALL_BATBASERES) are answered too.
        /// The teams (one a leader or vice leader) are kept: their list (CG_ALLCAPTAINC_CRC), a team (CG_ALLTEAM_CRC),
        /// joining (CG_ALLTEAM_ADD) and leaving (CG_ALLTEAM_EXIT); the records (CG_ALL_BASEVIDEO) are none. Other requests (positions, kicks, enemy teams,
        /// records, rankings, rewards) are not answered.
        /// </summary>
        void AllianceBattle(Wire w, PlayerRecord p)
        {
            var type = (AllianceBattleMsgType)w.PopByte();
            AllianceRecord a = AllianceOf(p);
            int target = -1;
            if (a != null && !mAllianceTargetStar.TryGetValue(a.Id, out target)) target = -1;
            switch (type)
            {
                case AllianceBattleMsgType.CG_ALL_ALNBASEDATA:
                case AllianceBattleMsgType.CG_ALL_ALNBASEDATAEX:
                    {
                        int star;
                        w.PopRecvBuffer(out star);
                        AllianceMemberRecord me = a == null ? null : a.Members.Find(m => m.Guid == p.Guid);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)(type == AllianceBattleMsgType.CG_ALL_ALNBASEDATA ? AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCC : AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCCEX));
                        w.PushSendBuffer(string.Empty);                         // the alliance holding the star: none
                        w.PushSendBuffer((byte)(target == star ? 1 : 0));
                        w.PushSendBuffer(string.Empty);                         // its leader
                        w.PushSendBuffer((byte)0);                              // its level
                        w.PushSendBuffer(0u);                                   // its battle force
                        w.PushSendBuffer((byte)(me != null && me.Type == (byte)AllianceMemberType.ALLIANCE_LEADER ? 1 : 0));
                        w.PushSendBuffer((byte)0);                              // in a team
                        w.PushSendBuffer((byte)0);                              // teams
                        w.PushSendBuffer(a == null ? (byte)0 : a.Level);
                        w.PushSendBuffer(target);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLSELECT_STAR:
                    {
                        int star;
                        w.PopRecvBuffer(out star);
                        AllianceMemberRecord me = a == null ? null : a.Members.Find(m => m.Guid == p.Guid);
                        AllianceBattleMsgType reply = AllianceBattleMsgType.GC_ALLSELECTSTAR_SUCC;
                        if (a == null) reply = AllianceBattleMsgType.GC_BAT_NOTALLIANCE;
                        else if (me == null || me.Type != (byte)AllianceMemberType.ALLIANCE_LEADER) reply = AllianceBattleMsgType.GC_BAT_NOTCAP;
                        else if (a.Level < Config(GameConfigKeys.AlnNeedAllLv)) reply = AllianceBattleMsgType.GC_BAT_ALLLV;
                        else mAllianceTargetStar[a.Id] = star;
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)reply);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLCAPTAINC_CRC:
                    {
                        // The teams of the alliance (AllianceAllCaptainMsg), whatever the client's CRC: one a captain,
                        // the captain's commander in office as its head; the battle force is not computed here.
                        w.PopUInt();
                        if (a == null) break;
                        List<uint> captains = AllianceCaptains(a);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLCAPTAINCRC_DATA);
                        w.PushSendBuffer((byte)captains.Count);
                        sbyte mine = -1;
                        for (int i = 0; i < captains.Count; i++)
                        {
                            PlayerRecord c = Store.PlayerByGuid(captains[i]);
                            CommanderArchive head = c.Commanders.Find(x => x.mParam == 1);
                            if (mAllianceTeams[captains[i]].Contains(p.Guid)) mine = (sbyte)i;
                            w.PushSendBuffer((byte)mAllianceTeams[captains[i]].Count);
                            w.PushSendBuffer(head == null ? 0u : head.muCommanderType);
                            w.PushSendBuffer(0u);
                            w.PushSendBuffer(c.Guid);
                            w.PushSendBuffer((byte)c.Level);
                            w.PushSendBuffer(c.Name);
                        }
                        w.PushSendBuffer(target);
                        w.PushSendBuffer(mine);
                        w.PushSendBuffer((byte)0);  // the last round's result
                        w.PushSendBuffer((byte)0);  // no reward to take
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLTEAM_CRC:
                    {
                        // A team's members (ALNAllTeamData), whatever the client's CRC: by its captain, or the team a
                        // member is in; none for a player in no team.
                        uint guid = w.PopUInt();
                        w.PopUInt();
                        if (a == null) break;
                        AllianceCaptains(a);
                        uint captain = AllianceTeamOf(guid);
                        if (captain == 0) break;
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEAM_DATA);
                        AllianceTeam(w, a, p, captain);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLTEAM_ADD:
                    {
                        // Joining a captain's team: a member in no team, the team not full (five); answered with the
                        // team, as the client's TroopsUI shows it.
                        uint captain = w.PopUInt();
                        AllianceBattleMsgType reply = AllianceBattleMsgType.GC_ALLTEAMADD_SUCC;
                        if (a == null) reply = AllianceBattleMsgType.GC_BAT_NOTALLIANCE;
                        else if (!AllianceCaptains(a).Contains(captain)) reply = AllianceBattleMsgType.GC_BAT_THISNOTTEAM;
                        else if (AllianceTeamOf(p.Guid) != 0) reply = AllianceBattleMsgType.GC_BAT_INTEAM;
                        else if (mAllianceTeams[captain].Count >= 5) reply = AllianceBattleMsgType.GC_BAT_TEAMFULL;
                        else mAllianceTeams[captain].Add(p.Guid);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)reply);
                        if (reply == AllianceBattleMsgType.GC_ALLTEAMADD_SUCC) AllianceTeam(w, a, p, captain);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLTEAM_EXIT:
                    {
                        // Leaving the team the member is in; a captain cannot leave its own.
                        uint captain = AllianceTeamOf(p.Guid);
                        if (captain == 0) break;
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (captain == p.Guid) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_CAPCANTEXIT); break; }
                        mAllianceTeams[captain].Remove(p.Guid);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEAMEXIT_SUCC);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_BASEVIDEO:
                    {
                        // The battle records (attack or defence, page): no PvP fight of the battle is fought here, so
                        // there are none.
                        w.PopByte();
                        w.PopByte();
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTVIDEO);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_BATBASERES:
                    {
                        // The round's result (AlnBatBaseResMsg): no alliance takes a star here, so an alliance that chose
                        // a target is told it won none (2); no reward is offered.
                        if (a == null) break;
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLBATBASERES_SUCC);
                        w.PushSendBuffer(0);
                        w.PushSendBuffer((byte)(target > 0 ? 2 : 0));
                        w.PushSendBuffer(string.Empty);
                        w.PushSendBuffer((byte)0);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_PVEDATA:
                    {
                        // The member's PvE data (AllianceMemberBaseData, with its fights), whatever the client's CRC.
                        w.PopUInt();
                        AllianceMemberRecord me = a == null ? null : a.Members.Find(m => m.Guid == p.Guid);
                        if (me == null) break;
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALL_PVEDATA_SUCC);
                        AllianceMember(w, a, me);
                        break;
                    }
            }
        }

        /// <summary>The alliance's leader and vice leaders, each with a team (made on first sight, the captain alone in it).</summary>
        List<uint> AllianceCaptains(AllianceRecord a)
        {
            List<uint> captains = new List<uint>();
            foreach (AllianceMemberRecord m in a.Members)
            {
                if (m.Type != (byte)AllianceMemberType.ALLIANCE_LEADER && m.Type != (byte)AllianceMemberType.ALLIANCE_LEADER_F) continue;
                captains.Add(m.Guid);
                if (!mAllianceTeams.ContainsKey(m.Guid)) mAllianceTeams[m.Guid] = new List<uint> { m.Guid };
            }
            return captains;
        }

        /// <summary>The captain of the team the player is in (0: none).</summary>
        uint AllianceTeamOf(uint guid)
        {
            foreach (KeyValuePair<uint, List<uint>> t in mAllianceTeams)
                if (t.Value.Contains(guid)) return t.Key;
            return 0;
        }

        /// <summary>
        /// ALNAllTeamData.Read: the captain, the members (base data, main ship with talents, position by order of
        /// joining, attacks, points), the captain's commander in office, the viewer's alliance rank, battle force, VIP.
        /// </summary>
        void AllianceTeam(Wire w, AllianceRecord a, PlayerRecord viewer, uint captain)
        {
            List<uint> members = mAllianceTeams[captain];
            w.PushSendBuffer(captain);
            w.PushSendBuffer((byte)members.Count);
            for (int i = 0; i < members.Count; i++)
            {
                PlayerRecord m = Store.PlayerByGuid(members[i]);
                BattlePlayerData d = PvpPlayer(m);
                w.PushSendBuffer(m.Guid);
                w.PushSendBuffer((byte)m.Level);
                w.PushSendBuffer(m.Name);
                WriteShip(w, d.mShipMemory);
                foreach (ushort t in m.Talents) w.PushSendBuffer(t);
                w.PushSendBuffer((byte)i);
                w.PushSendBuffer((byte)0);
                w.PushSendBuffer((byte)0);
            }
            CommanderArchive c = Store.PlayerByGuid(captain).Commanders.Find(x => x.mParam == 1);
            w.PushSendBuffer(c.muWorld);
            w.PushSendBuffer(c.muCommanderGUID.Value);
            WriteCommanderCore(w, c);
            w.PushSendBuffer(c.mEyeLock);
            for (int i = 0; i < GameDefine.MAX_COM_COST_ITEM; ++i) w.PushSendBuffer(c.mCostItem[i]);
            w.PushSendBuffer(c.mCostMoney);
            w.PushSendBuffer(c.mGrowFullItemID);
            w.PushSendBuffer(c.mGrowFUllItemCnt);
            AllianceMemberRecord me = a.Members.Find(x => x.Guid == viewer.Guid);
            w.PushSendBuffer(me == null ? (byte)AllianceMemberType.ALLIANCE_MEMBER : me.Type);
            w.PushSendBuffer(0u);           // battle force: not computed here
            w.PushSendBuffer((byte)0);      // VIP level
        }

        /// <summary>The PvE fights of the battle a member has fought: six results (1 won, 2 lost, by slot), then the count.</summary>
        internal byte[] AllianceBatPve(uint guid)
        {
            byte[] r;
            if (!mAllianceBatPve.TryGetValue(guid, out r)) mAllianceBatPve[guid] = r = new byte[7];
            return r;
        }

        /// <summary>
        /// After a PvE fight of the alliance battle (BT_LOGIC_ALLIANCEPVE, the request's tail is the AllianceBatMonster
        /// index): the member keeps the result and the count, and a win pays the row's currency, as
        /// SCRetBattle.BattleMsgDelegate_AllianceBatPVE does on the client.
        /// </summary>
        void AllianceBatPveFought(Wire w, PlayerRecord p, bool win)
        {
            if (!Table<AllianceBatMonsterField>.IsHaveField(1)) Table<AllianceBatMonsterField>.Load("English/Table/Share/AllianceBatMonster");
            AllianceBatMonsterField row = Table<AllianceBatMonsterField>.GetField(w.PopByte());
            if (row == null || AllianceOf(p) == null) return;
            byte[] r = AllianceBatPve(p.Guid);
            r[row.mArrIndex] = (byte)(win ? 1 : 2);
            r[6]++;
            if (win && row.mMoneyType >= 0 && row.mMoneyCount > 0) AddCurrency(p, (CurrencyType)row.mMoneyType, row.mMoneyCount);
            Store.Save();
        }

        /// <summary>
        /// CGAllianceFuben: the request type (CGAllianceFuben.eRqType), answered by GCAllianceFuben. The stage's data
        /// (0) needs an alliance of AllianceFubenOpenLv; the award check of the sign-in (5) finds no top player here.
        /// </summary>
        void AllianceFuben(Wire w, PlayerRecord p)
        {
            var type = (CGAllianceFuben.eRqType)w.PopByte();
            AllianceRecord a = AllianceOf(p);
            if (type == CGAllianceFuben.eRqType.RqCurManagerInfoForAward)
            {
                AllianceFubenMsg(w, GCAllianceFuben.ERetType.eAllianceFubenDataForAward);
                w.PushSendBuffer(0u);       // over time
                w.PushSendBuffer(0u);       // top player
                w.PushSendBuffer((byte)0);  // award flag
                return;
            }
            if (a == null && type != CGAllianceFuben.eRqType.RqExit)
            {
                AllianceFubenMsg(w, GCAllianceFuben.ERetType.eErrCode).PushSendBuffer((byte)GCAllianceFuben.EMgrErrCode.eNoAlliance);
                return;
            }
            switch (type)
            {
                case CGAllianceFuben.eRqType.RqCurManagerInfo:
                    {
                        if (a.Level < Config(GameConfigKeys.AllianceFubenOpenLv))
                        {
                            AllianceFubenMsg(w, GCAllianceFuben.ERetType.eErrCode).PushSendBuffer((byte)GCAllianceFuben.EMgrErrCode.eAllianceLvLow);
                            return;
                        }
                        AllianceFubenRecord f = AllianceFubenOf(a);
                        uint top = 0, score = 0;
                        foreach (KeyValuePair<uint, uint> s in f.Scores)
                            if (s.Value > score) { top = s.Key; score = s.Value; }
                        PlayerRecord topPlayer = top == 0 ? null : Store.PlayerByGuid(top);
                        AllianceFubenMsg(w, GCAllianceFuben.ERetType.eAllianceFubenData);
                        w.PushSendBuffer(a.Id);
                        w.PushSendBuffer(Servers.Now() + 86400);
                        w.PushSendBuffer(AllianceFubenMonster(f.Step));
                        w.PushSendBuffer(f.Hp);
                        w.PushSendBuffer(f.Step);
                        w.PushSendBuffer(top);
                        w.PushSendBuffer(score);
                        w.PushSendBuffer(topPlayer == null ? string.Empty : topPlayer.Name);
                        w.PushSendBuffer(0u);       // the previous run: over time, top player, score, name, award flag
                        w.PushSendBuffer(0u);
                        w.PushSendBuffer(0u);
                        w.PushSendBuffer(string.Empty);
                        w.PushSendBuffer((byte)0);
                        break;
                    }
                case CGAllianceFuben.eRqType.RqPlayerData:
                    {
                        AllianceFubenRecord f = AllianceFubenOf(a);
                        uint score;
                        f.Scores.TryGetValue(p.Guid, out score);
                        AllianceFubenMsg(w, GCAllianceFuben.ERetType.ePlayerAllianceFubenData);
                        w.PushSendBuffer(Servers.Now() + 86400);
                        w.PushSendBuffer(a.Id);
                        w.PushSendBuffer(AllianceFubenMonster(f.Step));
                        w.PushSendBuffer(f.Hp);
                        w.PushSendBuffer(f.Step);
                        w.PushSendBuffer(score);
                        for (int i = 0; i < 3; i++) w.PushSendBuffer(0u);  // no monster pool award in the box
                        break;
                    }
                case CGAllianceFuben.eRqType.RqBoxAward:
                    {
                        // The client pays the box (AllianceFubenMgr.RqGetBoxAward); the record keeps the same and the
                        // stage moves on to the next monster.
                        AllianceFubenRecord f = AllianceFubenOf(a);
                        AllianceFubenField step = Table<AllianceFubenField>.GetField((int)f.Step);
                        if (f.Hp > 0 || step == null) break;
                        if (step.miBoxMoneyType >= 0 && step.miBoxMoneyNum > 0) AddCurrency(p, (CurrencyType)step.miBoxMoneyType, step.miBoxMoneyNum);
                        AllianceFubenPoint(a, p, (uint)step.miBoxAllianceMoney);
                        f.Step++;
                        f.Hp = AllianceFubenMonsterHp(f.Step);
                        Store.Save();
                        AllianceFubenMsg(w, GCAllianceFuben.ERetType.eRetOK);
                        break;
                    }
                default:
                    AllianceFubenMsg(w, GCAllianceFuben.ERetType.eRetOK);
                    break;
            }
        }

        /// <summary>
        /// After a fight of the alliance stage (BT_ALLIANCE_FUBEN): GCAllianceFuben eBattleResult with the win, the
        /// damage, the alliance points (the step's win points) and the monster's HP left. A win kills the monster and
        /// pays the step's win currency; a loss takes the damage off its HP (it keeps at least 1).
        /// </summary>
        void AllianceFubenFought(Wire w, PlayerRecord p, bool win, uint damage)
        {
            AllianceRecord a = AllianceOf(p);
            if (a == null) return;
            AllianceFubenRecord f = AllianceFubenOf(a);
            AllianceFubenField step = Table<AllianceFubenField>.GetField((int)f.Step);
            if (step == null) return;
            uint points = 0;
            if (win)
            {
                f.Hp = 0;
                points = (uint)step.miBattleWinAllianceMoney;
                if (step.miBattleWinMoneyType >= 0 && step.miBattleWinMoneyNum > 0) AddCurrency(p, (CurrencyType)step.miBattleWinMoneyType, step.miBattleWinMoneyNum);
            }
            else f.Hp = Math.Max(1, f.Hp - Math.Min(f.Hp, damage));
            uint score;
            f.Scores.TryGetValue(p.Guid, out score);
            f.Scores[p.Guid] = score + damage;
            AllianceFubenPoint(a, p, points);
            Store.Save();
            AllianceFubenMsg(w, GCAllianceFuben.ERetType.eBattleResult);
            w.PushSendBuffer((byte)(win ? 1 : 0));
            w.PushSendBuffer(damage);
            w.PushSendBuffer(points);
            w.PushSendBuffer(f.Hp);
        }

        static Wire AllianceFubenMsg(Wire w, GCAllianceFuben.ERetType type)
        {
            w.Msg(MsgDef.GCAllianceFuben);
            w.PushSendBuffer((byte)type);
            return w;
        }

        AllianceFubenRecord AllianceFubenOf(AllianceRecord a)
        {
            AllianceFubenRecord f;
            if (!mAllianceFuben.TryGetValue(a.Id, out f))
                mAllianceFuben[a.Id] = f = new AllianceFubenRecord { Hp = AllianceFubenMonsterHp(0) };
            return f;
        }

        /// <summary>The alliance points go to the member, as AllianceFubenMgr.AddAllianceMoney credits them.</summary>
        static void AllianceFubenPoint(AllianceRecord a, PlayerRecord p, uint points)
        {
            AllianceMemberRecord m = a.Members.Find(x => x.Guid == p.Guid);
            if (m == null) return;
            m.Point += points;
            m.AllPoint += points;
        }

        /// <summary>The monster of a step: the step-th MonsterPool row whose deploy lies on the stage's map (0 past the last).</summary>
        uint AllianceFubenMonster(byte step)
        {
            LoadFubenTables();
            if (!Table<AllianceFubenField>.IsHaveField(0)) Table<AllianceFubenField>.Load("English/Table/Share/AllianceFuben");
            int map = (int)Config(GameConfigKeys.AllianceFubenMapID), n = 0;
            foreach (MonsterPoolField row in Table<MonsterPoolField>.GetElemAt())
            {
                MapDeployField d = Table<MapDeployField>.GetField(row.miDeployID);
                if (d != null && d.MapID == map && n++ == step) return (uint)row.ID;
            }
            return 0;
        }

        /// <summary>A step's monster starts with the HP the client shows as its whole (GetMonsterMaxHpByMonsterPoolIdx).</summary>
        uint AllianceFubenMonsterHp(byte step)
        {
            uint pool = AllianceFubenMonster(step);
            if (pool == 0) return 0;
            LoadBattleTables();
            MapDeployField d = Table<MapDeployField>.GetField(Table<MonsterPoolField>.GetField((int)pool).miDeployID);
            foreach (int id in Table<MonsterTeamField>.GetField(d.MonsterTeamID).MonsterIDs)
                if (id > 0) return (uint)Table<MonsterField>.GetField(id).m_uSheild;
            return 0;
        }
    }
}
