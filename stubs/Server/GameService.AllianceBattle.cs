// Part of the plain stand-in for the game's servers: the alliance stage (CGAllianceFuben) and the alliance battle.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>A PvP fight of the alliance battle: the star, the fight's seed, the result, the two alliances, the attacker, both teams.</summary>
    public class AllianceBatVideo
    {
        public int Star;
        public uint Seed, AttAlliance, DefAlliance, Guid;
        public byte Win;
        public List<uint> Att, Def;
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

        /// <summary>The enemy teams (captains' guids) each player has beaten in the battle (by player guid).</summary>
        readonly Dictionary<uint, List<uint>> mAllianceBeaten = new Dictionary<uint, List<uint>>();

        /// <summary>The alliances' battle points (by alliance id).</summary>
        readonly Dictionary<uint, uint> mAllianceBatPoints = new Dictionary<uint, uint>();

        /// <summary>The members (guids) who took the reward of the star their alliance holds.</summary>
        readonly HashSet<uint> mAllianceRewarded = new HashSet<uint>();

        /// <summary>The PvP fights of the battle, the newest first.</summary>
        readonly List<AllianceBatVideo> mAllianceVideos = new List<AllianceBatVideo>();

        void RegisterAllianceBattle()
        {
            mHandlers[MsgDef.CGAllianceFuben] = AllianceFuben;
            mHandlers[MsgDef.CGAllianceBattle] = AllianceBattle;
        }

        /// <summary>
        /// CGAllianceBattle (CGAllianceBattleMsg.Write): the type (AllianceBattleMsgType CG_*), then its fields; answered
        /// by GCAllianceBattle. A star's information (CG_ALL_ALNBASEDATAEX / CG_ALL_ALNBASEDATA, AlnBatAllBaseMsg): the
        /// alliance holding it (AllianceRecord.Star) and its teams, the player's alliance level, whether the player leads
        /// it and is in a team, and the star the alliance attacks. Choosing the star (CG_ALLSELECT_STAR) takes the leader
        /// of an alliance of AlnNeedAllLv.
        /// The member's PvE data (CG_ALL_PVEDATA) and the round's result (CG_ALL_BATBASERES) are answered too.
        /// The teams (one a leader or vice leader) are kept: their list (CG_ALLCAPTAINC_CRC), a team (CG_ALLTEAM_CRC),
        /// joining (CG_ALLTEAM_ADD), leaving (CG_ALLTEAM_EXIT), kicks, places and ship updates; the enemy teams at a star
        /// another alliance holds (CG_ALLTEAM_ATTTEAM), the records of the PvP fights (CG_ALL_BASEVIDEO, CG_ALL_VIDEODATA)
        /// and the alliances' battle points (CG_ALL_BATPOINT, CG_ALL_POINTRANK); the round's result takes a star
        /// (CG_ALL_BATBASERES), whose reward a member takes once (CG_ALL_RANKREWARD), with the teams' ranking
        /// (CG_ALL_RANKING).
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
                        AllianceRecord holder = AllianceHolding(star);
                        AllianceMemberRecord head = holder == null ? null : holder.Members.Find(m => m.Type == (byte)AllianceMemberType.ALLIANCE_LEADER);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)(type == AllianceBattleMsgType.CG_ALL_ALNBASEDATA ? AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCC : AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCCEX));
                        w.PushSendBuffer(holder == null ? string.Empty : holder.Name);   // the alliance holding the star
                        w.PushSendBuffer((byte)(target == star ? 1 : 0));
                        w.PushSendBuffer(head == null ? string.Empty : Store.PlayerByGuid(head.Guid).Name);
                        w.PushSendBuffer(holder == null ? (byte)0 : holder.Level);
                        w.PushSendBuffer(0u);                                   // its battle force
                        w.PushSendBuffer((byte)(me != null && me.Type == (byte)AllianceMemberType.ALLIANCE_LEADER ? 1 : 0));
                        w.PushSendBuffer((byte)(AllianceTeamOf(p.Guid) != 0 ? 1 : 0));
                        w.PushSendBuffer((byte)(holder == null ? 0 : AllianceCaptains(holder).Count));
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
                        w.PushSendBuffer((byte)(a.Star > 0 && !mAllianceRewarded.Contains(p.Guid) ? 1 : 0));
                        AllianceStarMsg(w, a);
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
                case AllianceBattleMsgType.CG_ALLTEAM_KICK:
                    {
                        // The captain puts a member out of the team: answered with the member's guid.
                        uint guid = w.PopUInt();
                        uint captain = AllianceTeamOf(guid);
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (captain == 0) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_MEMNOTTEAM); break; }
                        if (captain != p.Guid || guid == p.Guid) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTCAP); break; }
                        mAllianceTeams[captain].Remove(guid);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEAMKICK_SUCC);
                        w.PushSendBuffer(guid);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLTEM_CHANGEPOS:
                    {
                        // The captain's new order of the team (AlnBatShipPosMsg, five guids by place, 0 empty): kept
                        // when it holds the same members, the empty places dropped; otherwise the team as it is.
                        List<uint> order = new List<uint>();
                        for (int i = 0; i < 5; i++) { uint g = w.PopUInt(); if (g != 0) order.Add(g); }
                        List<uint> team;
                        if (!mAllianceTeams.TryGetValue(p.Guid, out team)) break;
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (order.Count != team.Count || !order.TrueForAll(team.Contains))
                        {
                            w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_FAIL);
                            AllianceTeam(w, a, p, p.Guid);
                            break;
                        }
                        mAllianceTeams[p.Guid] = order;
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_SUCC);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_UPDATESHIP:
                    {
                        // The member's ship in the team: the teams always show each member's ship as the records
                        // hold it now, so a member in a team is answered done.
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)(AllianceTeamOf(p.Guid) != 0 ? AllianceBattleMsgType.GC_ALLUPDATESHIP_SUCC : AllianceBattleMsgType.GC_ALLUPDATESHIP_FAIL));
                        break;
                    }
                case AllianceBattleMsgType.CG_ALLTEAM_ATTTEAM:
                    {
                        // The teams of the alliance holding the star (AlnBatEnemyTeamDataMsg), whatever the client's
                        // CRC, each marked when the player has beaten it. A player in no team has none to attack; a
                        // star no other alliance holds has none either (the client shows it searching).
                        int star;
                        w.PopRecvBuffer(out star);
                        w.PopUInt();
                        AllianceRecord holder = AllianceHolding(star);
                        List<uint> beaten;
                        if (!mAllianceBeaten.TryGetValue(p.Guid, out beaten)) beaten = new List<uint>();
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (a == null) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTALLIANCE); break; }
                        if (AllianceTeamOf(p.Guid) == 0) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTTEAM); break; }
                        if (holder == null || holder == a) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTATTTEAM); break; }
                        List<uint> captains = AllianceCaptains(holder);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEAMATT_SUCC);
                        w.PushSendBuffer((byte)captains.Count);
                        foreach (uint captain in captains)
                        {
                            w.PushSendBuffer((byte)(beaten.Contains(captain) ? 1 : 0));
                            AllianceTeam(w, holder, p, captain);
                            w.PushSendBuffer(holder.Name);
                        }
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_BASEVIDEO:
                    {
                        // The battle records (AlnBatBaseVideoMsg) of the player's alliance, attacks or defences, ten a
                        // page, the newest first; none yet: GC_BAT_NOTVIDEO.
                        byte att = w.PopByte(), page = w.PopByte();
                        List<AllianceBatVideo> videos = AllianceVideos(a, att);
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (videos.Count <= page * 10) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTVIDEO); break; }
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLBASEVIDEO_SUCC);
                        w.PushSendBuffer(att);
                        w.PushSendBuffer(page);
                        int n = Math.Min(10, videos.Count - page * 10);
                        w.PushSendBuffer((byte)n);
                        for (int i = 0; i < n; i++) AllianceVideoBase(w, videos[page * 10 + i], att);
                        w.PushSendBuffer((byte)videos.Count);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_VIDEODATA:
                    {
                        // One record to play (AlnBatVideoDataMsg): the seed, its base data, both teams of the fight with
                        // their ships as the records hold them now.
                        byte att = w.PopByte(), index = w.PopByte();
                        List<AllianceBatVideo> videos = AllianceVideos(a, att);
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (index >= videos.Count) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTVIDEO); break; }
                        AllianceBatVideo v = videos[index];
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLVIDEODATA_SUCC);
                        w.PushSendBuffer(v.Seed);
                        AllianceVideoBase(w, v, att);
                        foreach (List<uint> side in new[] { v.Att, v.Def })
                        {
                            w.PushSendBuffer((byte)side.Count);
                            for (int i = 0; i < side.Count; i++) AllianceTeamMate(w, Store.PlayerByGuid(side[i]), i);
                        }
                        w.PushSendBuffer(att);
                        w.PushSendBuffer(index);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_POINTRANK:
                    {
                        // The alliances' battle points (AlnBatPointRankMsg): the ten best, the player's alliance, the
                        // star it attacks.
                        List<AllianceRecord> ranked = Store.Alliances.FindAll(x => mAllianceBatPoints.ContainsKey(x.Id));
                        ranked.Sort((x, y) => mAllianceBatPoints[y.Id].CompareTo(mAllianceBatPoints[x.Id]));
                        if (ranked.Count > 10) ranked.RemoveRange(10, ranked.Count - 10);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLPOINTRANK_SUCC);
                        w.PushSendBuffer((byte)ranked.Count);
                        foreach (AllianceRecord x in ranked) AllianceBatPointRow(w, x);
                        AllianceBatPointRow(w, a);
                        w.PushSendBuffer(target);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_BATPOINT:
                    {
                        // The alliance's battle points of this battle (the fights its members won).
                        uint points = 0;
                        if (a != null) mAllianceBatPoints.TryGetValue(a.Id, out points);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLBATPOINT_SUCC);
                        w.PushSendBuffer((ushort)points);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_BATBASERES:
                    {
                        // The round's result (AlnBatBaseResMsg): an alliance whose members beat every team of the alliance
                        // holding its target takes the star (the holder loses it) and its members may take the reward;
                        // the star then goes to the client (GC_ALLTEAMSTAR_SUCC). An alliance that chose a target and took
                        // none is told so (2).
                        if (a == null) break;
                        AllianceRecord holder = AllianceHolding(target);
                        if (holder != null && holder != a && AllianceCaptains(holder).TrueForAll(c => a.Members.Exists(m => mAllianceBeaten.ContainsKey(m.Guid) && mAllianceBeaten[m.Guid].Contains(c))))
                        {
                            holder.Star = 0;
                            a.Star = target;
                            a.Members.ForEach(m => mAllianceRewarded.Remove(m.Guid));
                            Store.Save();
                        }
                        bool taken = target > 0 && a.Star == target;
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLBATBASERES_SUCC);
                        w.PushSendBuffer(taken ? target : 0);
                        w.PushSendBuffer((byte)(target > 0 && !taken ? 2 : 0));
                        w.PushSendBuffer(string.Empty);
                        w.PushSendBuffer((byte)(taken && !mAllianceRewarded.Contains(p.Guid) ? 1 : 0));
                        if (taken) AllianceStarMsg(w, a);
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_RANKING:
                    {
                        // The teams of the player's alliance by their members' PvP wins (AlnBatBaseRankMsg), the player's
                        // team marked; with the reward of a held star still to take, the kind is the fight's reward.
                        if (a == null) break;
                        List<uint> captains = AllianceCaptains(a);
                        uint mine = AllianceTeamOf(p.Guid);
                        w.Msg(MsgDef.GCAllianceBattle);
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLRANKING_SUCC);
                        w.PushSendBuffer((byte)(a.Star > 0 && !mAllianceRewarded.Contains(p.Guid) ? AlnResType.TYPE_FIGHTREWARD : AlnResType.TYPE_ATTSUCC));
                        w.PushSendBuffer((byte)captains.Count);
                        foreach (uint c in captains)
                        {
                            w.PushSendBuffer(Store.PlayerByGuid(c).Name);
                            w.PushSendBuffer((byte)mAllianceTeams[c].Sum(m => mAllianceBeaten.ContainsKey(m) ? mAllianceBeaten[m].Count : 0));
                        }
                        w.PushSendBuffer((byte)(mine == 0 ? byte.MaxValue : captains.IndexOf(mine)));
                        break;
                    }
                case AllianceBattleMsgType.CG_ALL_RANKREWARD:
                    {
                        // The reward of a star the alliance holds (AllianceBattleReward row 2, its currencies and item, as
                        // AllianceBattleMgr.AddRandReward pays it on the client), once a member per star taken.
                        w.Msg(MsgDef.GCAllianceBattle);
                        if (a == null || a.Star <= 0) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_NOTJOIN); break; }
                        if (mAllianceRewarded.Contains(p.Guid)) { w.PushSendBuffer((byte)AllianceBattleMsgType.GC_BAT_REWARDERROR); break; }
                        mAllianceRewarded.Add(p.Guid);
                        if (!Table<AllianceBattleRewardField>.IsHaveField(2)) Table<AllianceBattleRewardField>.Load("English/Table/Share/AllianceBattleReward");
                        AllianceBattleRewardField row = Table<AllianceBattleRewardField>.GetField(2);
                        for (int i = 0; i < row.m_Money.Length; i++)
                            if (row.m_Money[i] > 0) AddCurrency(p, (CurrencyType)i, row.m_Money[i]);
                        if (row.m_ItemID > 0) AddItem(p, (uint)row.m_ItemID, (uint)row.m_ItemCount);
                        Store.Save();
                        w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLRANKREWARD_SUCC);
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
        /// ALNAllTeamData.Read: the captain, the members (ALNTeamMateData), the captain's commander in office, the
        /// viewer's alliance rank, battle force, VIP.
        /// </summary>
        void AllianceTeam(Wire w, AllianceRecord a, PlayerRecord viewer, uint captain)
        {
            List<uint> members = mAllianceTeams[captain];
            w.PushSendBuffer(captain);
            w.PushSendBuffer((byte)members.Count);
            for (int i = 0; i < members.Count; i++) AllianceTeamMate(w, Store.PlayerByGuid(members[i]), i);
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

        /// <summary>
        /// ALNTeamMateData.Read: base data, main ship with talents, the position of the team's i-th member (the fight's
        /// places 1, 2, 3, 4, 7, as AllianceBattleMgr.Position2Index reads them), the PvP attacks made, points.
        /// </summary>
        void AllianceTeamMate(Wire w, PlayerRecord m, int i)
        {
            w.PushSendBuffer(m.Guid);
            w.PushSendBuffer((byte)m.Level);
            w.PushSendBuffer(m.Name);
            WriteShip(w, PvpPlayer(m).mShipMemory);
            foreach (ushort t in m.Talents) w.PushSendBuffer(t);
            w.PushSendBuffer(sAllianceBatPos[i]);
            w.PushSendBuffer(AllianceBatPve(m.Guid)[8]);
            w.PushSendBuffer((byte)0);
        }

        static readonly byte[] sAllianceBatPos = { 1, 2, 3, 4, 7 };

        /// <summary>
        /// A member's fights of the battle: six PvE results (1 won, 2 lost, by slot), the PvE count, the kind of fight
        /// the member chose (the BattleLogicType, 0 none yet) and the PvP attacks made.
        /// </summary>
        internal byte[] AllianceBatPve(uint guid)
        {
            byte[] r;
            if (!mAllianceBatPve.TryGetValue(guid, out r)) mAllianceBatPve[guid] = r = new byte[9];
            return r;
        }

        /// <summary>The alliance holding a star (null: none).</summary>
        AllianceRecord AllianceHolding(int star)
        {
            return star <= 0 ? null : Store.Alliances.Find(x => x.Star == star);
        }

        /// <summary>
        /// CSReqBattle's BT_ALLIANCE tail (the enemy captain's guid): the player's team against that captain's team of
        /// the alliance holding the star (deploy), each member's main ship in its place (BattleAllianceData). Returns
        /// the captain, 0 where there is no such fight (the packet then stays the deploy's monsters).
        /// </summary>
        uint AllianceBatPacket(Wire w, PlayerRecord p, BattleDataPacket packet)
        {
            uint enemy = w.PopUInt(), mine = AllianceTeamOf(p.Guid);
            AllianceRecord holder = AllianceHolding((int)packet.m_DeployID);
            if (mine == 0 || holder == null || !AllianceCaptains(holder).Contains(enemy)) return 0;
            packet.m_SelfData.m_BattleType = (byte)BattleSelfResult.BattleType.BTTYPE_ALLIANCE;
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.ALNC;
            AllianceBatShips(packet.m_SelfData.m_BattleAllianceSelfData, mAllianceTeams[mine]);
            AllianceBatShips(packet.m_EnemyData.m_AllianceEnemyData, mAllianceTeams[enemy]);
            return enemy;
        }

        void AllianceBatShips(BattleAllianceData d, List<uint> members)
        {
            for (int i = 0; i < members.Count; i++)
            {
                PlayerRecord m = Store.PlayerByGuid(members[i]);
                var s = new AlnShipMemory { m_ShipMemory = PvpPlayer(m).mShipMemory };
                m.Talents.CopyTo(s.m_TalentArchive.mSkillID, 0);
                d.m_ShipFlag.SetBit(i, true);
                d.m_ShipMems[i] = s;
            }
        }

        /// <summary>BattleAllianceData.Read: the flag of the places taken, then each ship with its talents.</summary>
        static void WriteAllianceShips(Wire w, BattleAllianceData d)
        {
            byte flag = 0;
            for (int i = 0; i < 5; i++) if (d.m_ShipFlag.IsSetBit(i)) flag |= (byte)(1 << i);
            w.PushSendBuffer(flag);
            for (int i = 0; i < 5; i++)
            {
                if (!d.m_ShipFlag.IsSetBit(i)) continue;
                WriteShip(w, d.m_ShipMems[i].m_ShipMemory);
                foreach (ushort t in d.m_ShipMems[i].m_TalentArchive.mSkillID) w.PushSendBuffer(t);
            }
        }

        /// <summary>
        /// After a PvP fight of the battle: the attack is counted and the member's kind of fight is PvP (7); a win
        /// marks the enemy team beaten for the player and pays AllianceBattleReward row 1 (its currencies and item, as
        /// AllianceBattleMgr.AddAttackAward does on the client; its alliance points to the member and the alliance's
        /// battle points). Both alliances keep the fight as a record.
        /// </summary>
        void AllianceBatFought(PlayerRecord p, uint enemy, BattleDataPacket packet, bool win)
        {
            AllianceRecord a = AllianceOf(p), holder = AllianceHolding((int)packet.m_DeployID);
            byte[] r = AllianceBatPve(p.Guid);
            r[7] = (byte)BattleLogicType.BT_ALLIANCE;
            r[8]++;
            if (win)
            {
                if (!mAllianceBeaten.ContainsKey(p.Guid)) mAllianceBeaten[p.Guid] = new List<uint>();
                mAllianceBeaten[p.Guid].Add(enemy);
                if (!Table<AllianceBattleRewardField>.IsHaveField(1)) Table<AllianceBattleRewardField>.Load("English/Table/Share/AllianceBattleReward");
                AllianceBattleRewardField row = Table<AllianceBattleRewardField>.GetField(1);
                for (int i = 0; i < row.m_Money.Length; i++)
                    if (row.m_Money[i] > 0) AddCurrency(p, (CurrencyType)i, row.m_Money[i]);
                if (row.m_ItemID > 0) AddItem(p, (uint)row.m_ItemID, (uint)row.m_ItemCount);
                AllianceFubenPoint(a, p, (uint)row.m_nAlliancePoint);
                AllianceBatPoints(a, (uint)row.m_nAlliancePoint);
            }
            mAllianceVideos.Insert(0, new AllianceBatVideo
            {
                Star = (int)packet.m_DeployID, Seed = packet.mRandSeed, Win = (byte)(win ? 1 : 0),
                AttAlliance = a.Id, DefAlliance = holder.Id, Guid = p.Guid,
                Att = new List<uint>(mAllianceTeams[AllianceTeamOf(p.Guid)]), Def = new List<uint>(mAllianceTeams[enemy]),
            });
            Store.Save();
        }

        /// <summary>GC_ALLTEAMSTAR_SUCC (AlnBatStarMsg): the star the alliance holds, the client's Player.PlayerBase.mStarID.</summary>
        static void AllianceStarMsg(Wire w, AllianceRecord a)
        {
            w.Msg(MsgDef.GCAllianceBattle);
            w.PushSendBuffer((byte)AllianceBattleMsgType.GC_ALLTEAMSTAR_SUCC);
            w.PushSendBuffer(a.Star);
        }

        /// <summary>AlnBatPoint.Read: the alliance's battle points, its name, its leader's name.</summary>
        void AllianceBatPointRow(Wire w, AllianceRecord x)
        {
            uint points = 0;
            if (x != null) mAllianceBatPoints.TryGetValue(x.Id, out points);
            AllianceMemberRecord head = x == null ? null : x.Members.Find(m => m.Type == (byte)AllianceMemberType.ALLIANCE_LEADER);
            w.PushSendBuffer((ushort)points);
            w.PushSendBuffer(x == null ? string.Empty : x.Name);
            w.PushSendBuffer(head == null ? string.Empty : Store.PlayerByGuid(head.Guid).Name);
        }

        void AllianceBatPoints(AllianceRecord a, uint points)
        {
            uint had;
            mAllianceBatPoints.TryGetValue(a.Id, out had);
            mAllianceBatPoints[a.Id] = had + points;
        }

        /// <summary>The records of an alliance: its attacks (att 1) or its defences (0), the newest first.</summary>
        List<AllianceBatVideo> AllianceVideos(AllianceRecord a, byte att)
        {
            if (a == null) return new List<AllianceBatVideo>();
            return mAllianceVideos.FindAll(v => (att == 1 ? v.AttAlliance : v.DefAlliance) == a.Id);
        }

        /// <summary>AlnBatVideoBaseData.Read: both alliances and captains, the attacker, the result, the star, own attack.</summary>
        void AllianceVideoBase(Wire w, AllianceBatVideo v, byte att)
        {
            AllianceRecord at = Store.Alliances.Find(x => x.Id == v.AttAlliance), de = Store.Alliances.Find(x => x.Id == v.DefAlliance);
            w.PushSendBuffer(at == null ? string.Empty : at.Name);
            w.PushSendBuffer(de == null ? string.Empty : de.Name);
            w.PushSendBuffer(Store.PlayerByGuid(v.Att[0]).Name);
            w.PushSendBuffer(Store.PlayerByGuid(v.Def[0]).Name);
            w.PushSendBuffer(v.Guid);
            w.PushSendBuffer(v.Win);
            w.PushSendBuffer(v.Star);
            w.PushSendBuffer(att);
        }

        /// <summary>
        /// After a PvE fight of the alliance battle (BT_LOGIC_ALLIANCEPVE, the request's tail is the AllianceBatMonster
        /// index): the member keeps the result and the count, the kind of fight is PvE (17), and a win pays the row's
        /// currency, as SCRetBattle.BattleMsgDelegate_AllianceBatPVE does on the client, and the row's battle points.
        /// </summary>
        void AllianceBatPveFought(Wire w, PlayerRecord p, bool win)
        {
            if (!Table<AllianceBatMonsterField>.IsHaveField(1)) Table<AllianceBatMonsterField>.Load("English/Table/Share/AllianceBatMonster");
            AllianceBatMonsterField row = Table<AllianceBatMonsterField>.GetField(w.PopByte());
            if (row == null || AllianceOf(p) == null) return;
            byte[] r = AllianceBatPve(p.Guid);
            r[row.mArrIndex] = (byte)(win ? 1 : 2);
            r[6]++;
            r[7] = (byte)BattleLogicType.BT_LOGIC_ALLIANCEPVE;
            if (win && row.mMoneyType >= 0 && row.mMoneyCount > 0) AddCurrency(p, (CurrencyType)row.mMoneyType, row.mMoneyCount);
            if (win) AllianceBatPoints(AllianceOf(p), (uint)row.mAllBatPoint);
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
            if (type == CGAllianceFuben.eRqType.RqExit)
            {
                p.FubenBuff = uint.MaxValue;    // leaving clears the stage buff (TimeStageEndUI)
                Store.Save();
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
