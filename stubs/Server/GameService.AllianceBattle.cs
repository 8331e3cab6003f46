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
        /// Other requests are not answered.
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
            }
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
