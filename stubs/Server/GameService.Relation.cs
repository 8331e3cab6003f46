// Part of the plain stand-in for the game's servers: the game server's friends (relations between the players it knows).
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    /// <summary>One relation of a player to another (RelationType: Ask 0 = the other asks to be a friend, Friend 1, BlackList 2).</summary>
    public class RelationRecord
    {
        public uint Guid;
        public sbyte Type;
        public uint Intimacy;
        public uint FriendTime;
    }

    /// <summary>The stamina gifts of one day (FriendPhysicalGiveArchive): given to and received from each friend, and taken.</summary>
    public class FriendGiftRecord
    {
        public int Day;
        public byte Taken;
        public List<CountRecord> Given = new List<CountRecord>();
        public List<CountRecord> Received = new List<CountRecord>();
    }

    partial class GameService
    {
        void RegisterRelation()
        {
            mHandlers[MsgDef.CGRelation] = Relation;
        }

        /// <summary>The relation section of SCRetPlayerData: each relation as RelationArchive.PopRecvBuffer reads it.</summary>
        public static void WriteRelations(Wire s, Store store, PlayerRecord p)
        {
            var known = p.Relations.FindAll(r => store.PlayerByGuid(r.Guid) != null);
            s.PushSendBuffer((ushort)known.Count);
            foreach (RelationRecord r in known) WriteRelation(s, store.PlayerByGuid(r.Guid), r);
        }

        static void WriteRelation(Wire s, PlayerRecord other, RelationRecord r)
        {
            s.PushSendBuffer(other.Guid);
            s.PushSendBuffer(other.Name ?? "");
            s.PushSendBuffer((uint)other.Level);
            s.PushSendBuffer(r.Type);
            s.PushSendBuffer(other.HeadId);
            s.PushSendBuffer(0u);   // no commander picture: the head icon is shown
            s.PushSendBuffer(r.FriendTime);
            s.PushSendBuffer(other.RechargeToken);
            s.PushSendBuffer(r.Intimacy);
            s.PushSendBuffer(other.InfoTips ?? "");
        }

        /// <summary>
        /// GCRelation eHomeData (SimpleHomeDate.FromBuffer): the player's guid, level, head, name, creation time, list
        /// type 0 (no refresh block), technologies, buildings, its ArenaStruct (the duel's enemy) and no alliance flag.
        /// </summary>
        void WriteHome(Wire w, PlayerRecord q)
        {
            w.PushSendBuffer((byte)7);
            w.PushSendBuffer(q.Guid);
            w.PushSendBuffer((byte)q.Level);
            w.PushSendBuffer(q.HeadId);
            w.PushSendBuffer(q.Name ?? "");
            w.PushSendBuffer(q.CreateTime);
            w.PushSendBuffer((byte)0);
            w.PushSendBuffer((ushort)q.Technologies.Count);
            foreach (CountRecord r in q.Technologies)
            {
                w.PushSendBuffer(r.Id);
                w.PushSendBuffer(r.Num);
            }
            w.PushSendBuffer((ushort)q.Buildings.Count);
            foreach (BuildingRecord r in q.Buildings)
                WriteBuilding(w, r);
            WriteArenaStruct(w, q);
            w.PushSendBuffer((byte)0);
        }

        /// <summary>SCRetEnter's FriendPhysicalGiveArchive: today's gifts (none on another day).</summary>
        public static void WriteFriendGifts(Wire s, PlayerRecord p)
        {
            FriendGiftRecord g = Gifts(p);
            s.PushSendBuffer(g.Day);
            s.PushSendBuffer(g.Taken);
            foreach (List<CountRecord> list in new[] { g.Given, g.Received })
            {
                s.PushSendBuffer((byte)list.Count);
                foreach (CountRecord c in list)
                {
                    s.PushSendBuffer(c.Id);
                    s.PushSendBuffer((byte)c.Num);
                }
            }
        }

        /// <summary>The player's gift record of today, started afresh when the day has turned.</summary>
        static FriendGiftRecord Gifts(PlayerRecord p)
        {
            if (p.FriendGifts == null || p.FriendGifts.Day != DayCount()) p.FriendGifts = new FriendGiftRecord { Day = DayCount() };
            return p.FriendGifts;
        }

        static void Count(List<CountRecord> list, uint guid, int add)
        {
            CountRecord c = list.Find(x => x.Id == guid);
            if (c == null) list.Add(c = new CountRecord { Id = guid });
            c.Num = (uint)Math.Max(0, (int)c.Num + add);
        }

        /// <summary>
        /// RelationMgr.CheckForIntimacy on the record: a friend's closeness grows by FRIEND_PYSICAL_ADD_INTIMACY (GameConfig
        /// 115) while p has given the friend stamina today and has a gift of the friend's today (taken or not).
        /// </summary>
        void AddIntimacy(PlayerRecord p, RelationRecord r)
        {
            FriendGiftRecord g = Gifts(p);
            if (r != null && r.Type == (sbyte)RelationType.Friend && g.Given.Exists(x => x.Id == r.Guid && x.Num > 0)
                && g.Received.Exists(x => x.Id == r.Guid))
                r.Intimacy += Config(GameConfigKeys.FRIEND_PYSICAL_ADD_INTIMACY);
        }

        /// <summary>Sets (type 0..2) or, with type -1, removes p's relation to other.</summary>
        static RelationRecord SetRelation(PlayerRecord p, uint other, sbyte type)
        {
            RelationRecord r = p.Relations.Find(x => x.Guid == other);
            if (type < 0)
            {
                if (r != null) p.Relations.Remove(r);
                return null;
            }
            if (r == null) p.Relations.Add(r = new RelationRecord { Guid = other });
            r.Type = type;
            return r;
        }

        /// <summary>
        /// CGRelation: the type and a player (or, for the updates 7 and 8, a list of friends). Invite 1 leaves an ask with
        /// the other player; confirm 2 makes both friends (GCRelation eUpdateRelation with the new friend); black 3 blocks
        /// the other (and ends a friendship both ways); delete 4 ends the relation (a friendship both ways); get stamina 6
        /// takes the friend's gifts of today, up to the day's limit, into the record's stamina, as the client does; give
        /// stamina 9 leaves a gift with the friend and grows the closeness of both sides (AddIntimacy); the updates answer
        /// eRetUpdateFriends. An unknown player: eErr_FriendAddNoPlayer / eErr_BlackLiskAddNoPlayer / eErr_NoPlayer. Visit
        /// 5 answers eHomeData with the other's home (WriteHome).
        /// </summary>
        void Relation(Wire w, PlayerRecord p)
        {
            var type = (CGRelation.EnumType)w.PopByte();
            if (type == CGRelation.EnumType.eRqUpdateFriends || type == CGRelation.EnumType.eRqUpdateFruendsDetail)
            {
                byte n = w.PopByte();
                var known = new List<PlayerRecord>();
                for (int i = 0; i < n; i++)
                {
                    PlayerRecord f = Store.PlayerByGuid(w.PopUInt());
                    if (f != null) known.Add(f);
                }
                w.Msg(MsgDef.GCRelation);
                w.PushSendBuffer((byte)9);   // GCRelation eRetUpdateFriends: FriendUpdateData type 0 (simple) or 1 (name, signature)
                w.PushSendBuffer((byte)known.Count);
                foreach (PlayerRecord f in known)
                {
                    w.PushSendBuffer(f.Guid);
                    if (type == CGRelation.EnumType.eRqUpdateFriends)
                    {
                        w.PushSendBuffer((byte)0);
                        w.PushSendBuffer((byte)f.Level);
                        w.PushSendBuffer(0u);
                        RelationRecord r = p.Relations.Find(x => x.Guid == f.Guid);
                        w.PushSendBuffer(r == null ? 0u : r.FriendTime);
                        w.PushSendBuffer(f.RechargeToken);
                    }
                    else
                    {
                        w.PushSendBuffer((byte)1);
                        w.PushSendBuffer(f.InfoTips ?? "");
                        w.PushSendBuffer(f.Name ?? "");
                    }
                }
                return;
            }
            uint guid = w.PopUInt();
            if (type == CGRelation.EnumType.eGetPhysical || type == CGRelation.EnumType.eRqGivePhysical) w.PopUInt();   // the client's time
            PlayerRecord other = guid == p.Guid ? null : Store.PlayerByGuid(guid);
            w.Msg(MsgDef.GCRelation);
            if (other == null)
            {
                w.PushSendBuffer((byte)(type == CGRelation.EnumType.eInviteFriend ? 12 : type == CGRelation.EnumType.eAddBlackList ? 11 : 3));
                return;
            }
            RelationRecord mine = p.Relations.Find(x => x.Guid == guid), theirs = other.Relations.Find(x => x.Guid == p.Guid);
            switch (type)
            {
                case CGRelation.EnumType.eView:
                    WriteHome(w, other);
                    return;
                case CGRelation.EnumType.eInviteFriend:
                    if (theirs == null) SetRelation(other, p.Guid, (sbyte)RelationType.Ask).FriendTime = Servers.Now();
                    break;
                case CGRelation.EnumType.eConfirmAddFriend:
                    {
                        RelationRecord r = SetRelation(p, guid, (sbyte)RelationType.Friend);
                        if (theirs == null || theirs.Type != (sbyte)RelationType.BlackList) SetRelation(other, p.Guid, (sbyte)RelationType.Friend);
                        w.PushSendBuffer((byte)6);   // GCRelation eUpdateRelation: the changed relations, then none removed
                        w.PushSendBuffer((byte)1);
                        WriteRelation(w, other, r);
                        w.PushSendBuffer((byte)0);
                        Store.Save();
                        return;
                    }
                case CGRelation.EnumType.eAddBlackList:
                    {
                        if (mine != null && mine.Type == (sbyte)RelationType.Friend && theirs != null) SetRelation(other, p.Guid, -1);
                        RelationRecord r = SetRelation(p, guid, (sbyte)RelationType.BlackList);
                        w.PushSendBuffer((byte)6);
                        w.PushSendBuffer((byte)1);
                        WriteRelation(w, other, r);
                        w.PushSendBuffer((byte)0);
                        Store.Save();
                        return;
                    }
                case CGRelation.EnumType.eDelRelation:
                    if (mine != null && mine.Type == (sbyte)RelationType.Friend && theirs != null && theirs.Type == (sbyte)RelationType.Friend) SetRelation(other, p.Guid, -1);
                    SetRelation(p, guid, -1);
                    break;
                case CGRelation.EnumType.eRqGivePhysical:
                    if (mine != null && mine.Type == (sbyte)RelationType.Friend)
                    {
                        Count(Gifts(p).Given, guid, 1);
                        Count(Gifts(other).Received, p.Guid, 1);
                        AddIntimacy(p, mine);       // as the giver's client does on the send
                        AddIntimacy(other, theirs); // as the friend's client does when the gift reaches it
                    }
                    break;
                case CGRelation.EnumType.eGetPhysical:
                    if (mine != null && mine.Type == (sbyte)RelationType.Friend)
                    {
                        FriendGiftRecord g = Gifts(p);
                        CountRecord got = g.Received.Find(x => x.Id == guid);
                        // RelationMgr.ProcessGetFriendPhysical: at most what is left of the day's limit, GetCurRecvPhyMaxNum
                        // (the VIP row's friend count; the record keeps no larger friend cap); the rest stays waiting
                        int n = Math.Min(got == null ? 0 : (int)got.Num, int.Parse(Row("VipInfo", VipLevel(p))[25]) - g.Taken);
                        UpdatePhysical(p);   // PhysicalInterface.AddPhy
                        int level = 0;   // IntimacyDegreeField.GetTabByIntimacy: the last row whose threshold is reached
                        foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "IntimacyDegree"))
                            if (int.Parse(row[1]) <= mine.Intimacy) level = int.Parse(row[2]);
                        p.Physical += (uint)(n * level);
                        g.Taken += (byte)n;
                        if (got != null) got.Num -= (uint)n;
                    }
                    break;
            }
            Store.Save();
            w.PushSendBuffer((byte)1);   // GCRelation eOpOk
        }
    }
}
