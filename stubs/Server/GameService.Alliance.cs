// Part of the plain stand-in for the game's servers: the alliance requests (CGAlliance) and what they keep.
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    /// <summary>An alliance the server keeps: its base data, members and the applications to it.</summary>
    public class AllianceRecord
    {
        public uint Id;
        public string Name;
        public string Tips = string.Empty;
        public byte Level;
        public uint Point, CreateTime;
        public List<AllianceMemberRecord> Members = new List<AllianceMemberRecord>();
        public List<AllianceApplyRecord> Applies = new List<AllianceApplyRecord>();
        /// <summary>The star the alliance holds in the alliance battle (0: none).</summary>
        public int Star;
    }

    /// <summary>A member: player guid, AllianceMemberType, points (spendable and total), join time, donation kind.</summary>
    public class AllianceMemberRecord { public uint Guid; public byte Type; public uint Point, AllPoint, AddTime; public byte DonType; }

    public class AllianceApplyRecord { public uint Guid, Time; }

    partial class GameService
    {
        /// <summary>
        /// CGAlliance.ToBuffer: the type (AllianceMsgType CG_*), then the fields of that type. Each answer is the
        /// GCAlliance type whose FromBuffer/ProcessMessage applies the change on the client.
        /// </summary>
        void Alliance(Wire w, PlayerRecord p)
        {
            var type = (AllianceMsgType)w.PopByte();
            AllianceRecord mine = AllianceOf(p);
            switch (type)
            {
                case AllianceMsgType.CG_Alliance_Base_CRC:
                    AllianceList(w, p, null, w.PopByte());
                    break;
                case AllianceMsgType.CG_Alliance_CRC:
                    AllianceList(w, p, mine, w.PopByte());
                    break;
                case AllianceMsgType.CG_Alliacne_Search:
                    {
                        string name = w.PopString();
                        AllianceRecord a = Store.Alliances.Find(x => x.Name == name);
                        if (a == null) { AllianceMsg(w, AllianceMsgType.GC_Alliacne_Search_Fail); break; }
                        AllianceMsg(w, AllianceMsgType.GC_Alliacne_Search_Succ);
                        AllianceBase(w, a);
                        AllianceMember(w, a, a.Members.Find(m => m.Type == (byte)AllianceMemberType.ALLIANCE_LEADER));
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Apply:
                case AllianceMsgType.CG_Alliance_ApplyByChat:
                    {
                        uint id = w.PopUInt();
                        if (type == AllianceMsgType.CG_Alliance_ApplyByChat)
                        {
                            PlayerRecord other = Store.PlayerByGuid(id);
                            id = other == null ? 0 : other.AllianceId;
                        }
                        AllianceRecord a = Store.Alliances.Find(x => x.Id == id);
                        if (a == null || mine != null) { AllianceMsg(w, AllianceMsgType.GC_Alliance_Apply_Fail); break; }
                        if (!a.Applies.Exists(x => x.Guid == p.Guid))
                            a.Applies.Add(new AllianceApplyRecord { Guid = p.Guid, Time = Servers.Now() });
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_Apply_Succ).PushSendBuffer(a.Id);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Cancel_Apply:
                    {
                        uint id = w.PopUInt();
                        AllianceRecord a = Store.Alliances.Find(x => x.Id == id);
                        if (a != null) a.Applies.RemoveAll(x => x.Guid == p.Guid);
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_Cancel_Apply_Succ).PushSendBuffer(id);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Create:
                    AllianceCreate(w, p, mine, w.PopString());
                    break;
                case AllianceMsgType.CG_Alliance_AddMem:
                    {
                        PlayerRecord other = Store.PlayerByGuid(w.PopUInt());
                        if (mine == null || other == null || other.AllianceId != 0) { AllianceMsg(w, AllianceMsgType.GC_Alliance_AddMem_Fail); break; }
                        foreach (AllianceRecord a in Store.Alliances) a.Applies.RemoveAll(x => x.Guid == other.Guid);
                        var m = new AllianceMemberRecord { Guid = other.Guid, Type = (byte)AllianceMemberType.ALLIANCE_MEMBER, AddTime = Servers.Now() };
                        mine.Members.Add(m);
                        other.AllianceId = mine.Id;
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_AddMem_Succ);
                        AllianceMember(w, mine, m);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Reject_Add:
                    {
                        uint guid = w.PopUInt();
                        if (mine != null) mine.Applies.RemoveAll(x => x.Guid == guid);
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_Reject_Add_Succ).PushSendBuffer(guid);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_DelMem:
                    {
                        uint guid = w.PopUInt();
                        if (mine == null || mine.Members.RemoveAll(x => x.Guid == guid) == 0) { AllianceMsg(w, AllianceMsgType.GC_Alliance_DelMem_Fail); break; }
                        PlayerRecord other = Store.PlayerByGuid(guid);
                        if (other != null) other.AllianceId = 0;
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_DelMem_Succ).PushSendBuffer(guid);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Appoint:
                case AllianceMsgType.CG_Alliance_Recall:
                    {
                        uint guid = w.PopUInt();
                        AllianceMemberRecord m = mine == null ? null : mine.Members.Find(x => x.Guid == guid);
                        if (m == null) { AllianceMsg(w, type == AllianceMsgType.CG_Alliance_Appoint ? AllianceMsgType.GC_Alliance_Appoint_Fail : AllianceMsgType.GC_Alliance_Recall_Fail); break; }
                        bool appoint = type == AllianceMsgType.CG_Alliance_Appoint;
                        m.Type = (byte)(appoint ? AllianceMemberType.ALLIANCE_LEADER_F : AllianceMemberType.ALLIANCE_MEMBER);
                        Store.Save();
                        AllianceMsg(w, appoint ? AllianceMsgType.GC_Event_Appoint : AllianceMsgType.GC_Event_CancelAppointLower_Server);
                        break;
                    }
                case AllianceMsgType.CG_AllianceAbdicate:
                    {
                        uint guid = w.PopUInt();
                        AllianceMemberRecord m = mine == null ? null : mine.Members.Find(x => x.Guid == guid);
                        AllianceMemberRecord self = mine == null ? null : mine.Members.Find(x => x.Guid == p.Guid);
                        if (m == null || self == null || m == self) { AllianceMsg(w, AllianceMsgType.GC_Event_ReplaceLeaderFail); break; }
                        m.Type = (byte)AllianceMemberType.ALLIANCE_LEADER;
                        self.Type = (byte)AllianceMemberType.ALLIANCE_LEADER_F;
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_AllianceAbdicate_Succ);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Exit:
                    if (mine == null) { AllianceMsg(w, AllianceMsgType.GC_Alliance_Exit_Fail); break; }
                    mine.Members.RemoveAll(x => x.Guid == p.Guid);
                    p.AllianceId = 0;
                    Store.Save();
                    AllianceMsg(w, AllianceMsgType.GC_Alliance_Exit_Succ);
                    break;
                case AllianceMsgType.CG_Alliance_Del:
                    if (mine == null) { AllianceMsg(w, AllianceMsgType.GC_Alliance_Del_Fail); break; }
                    foreach (AllianceMemberRecord m in mine.Members)
                    {
                        PlayerRecord other = Store.PlayerByGuid(m.Guid);
                        if (other != null) other.AllianceId = 0;
                    }
                    Store.Alliances.Remove(mine);
                    Store.Save();
                    AllianceMsg(w, AllianceMsgType.GC_Alliance_Del_Succ);
                    break;
                case AllianceMsgType.CG_Alliance_LevelUp:
                    {
                        // AllianceField of the current level: its NeedPoint is what the client takes off (GC LevelUp_Succ).
                        string[] row = mine == null ? null : Row("Alliance", mine.Level);
                        uint need = row == null ? uint.MaxValue : uint.Parse(row[3]);
                        if (row == null || mine.Point < need || Row("Alliance", mine.Level + 1) == null) { AllianceMsg(w, AllianceMsgType.GC_Alliance_LevelUp_Fail); break; }
                        mine.Point -= need;
                        mine.Level++;
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_LevelUp_Succ);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Tips:
                    {
                        string tips = w.PopString();
                        if (mine == null) { AllianceMsg(w, AllianceMsgType.GC_Alliance_Tips_Fail); break; }
                        mine.Tips = tips;
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_Tips_Succ);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_GroupMail:
                    {
                        // The client has paid the AllianceGroupMailCost tokens (AllianceGroupMailUI); each other member gets it.
                        string content = w.PopString();
                        if (mine == null || !Pay(p, CurrencyType.TOKEN, Config(GameConfigKeys.AllianceGroupMailCost))) { AllianceMsg(w, AllianceMsgType.GC_Alliance_ERROR); break; }
                        foreach (AllianceMemberRecord m in mine.Members)
                        {
                            PlayerRecord to = Store.PlayerByGuid(m.Guid);
                            if (to == null || to == p) continue;
                            uint index = 1;
                            foreach (MailRecord x in to.Mail) index = Math.Max(index, x.Index + 1);
                            to.Mail.Add(new MailRecord { Index = index, Type = (byte)eMailType.Player, Title = p.Name, Content = content,
                                Time = Servers.Now(), State = (byte)eMailState.UnRead, SenderGuid = p.Guid, SenderName = p.Name });
                        }
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_GroupMailSucess);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_Donation:
                    AllianceDonation(w, p, mine, w.PopByte(), w.PopUInt());
                    break;
                case AllianceMsgType.CG_Alliance_GiftBox:
                    {
                        // AllianceGiftBox row: the member's points pay m_nAlliancePoint, the box's MD bit marks it taken.
                        byte index = w.PopByte();
                        string[] row = Row("AllianceGiftBox", index);
                        AllianceMemberRecord self = mine == null ? null : mine.Members.Find(x => x.Guid == p.Guid);
                        var a = new PlayerBaseArchive();
                        p.MD.CopyTo(a.mMD, 0);
                        if (row == null || self == null || self.Point < uint.Parse(row[2])
                            || a.GetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, int.Parse(row[4]), 1) == 1)
                        { AllianceMsg(w, AllianceMsgType.GC_Alliance_GiftBox_Fail); break; }
                        self.Point -= uint.Parse(row[2]);
                        AddItem(p, uint.Parse(row[3]), 1);
                        a.SetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, int.Parse(row[4]), 1, 1);
                        a.mMD.CopyTo(p.MD, 0);
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_GiftBox_Succ).PushSendBuffer(index);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_ReqPropData:
                    AllianceProp(w, mine, AllianceMsgType.GC_Alliance_PropData, 255);
                    break;
                case AllianceMsgType.CG_Alliance_AddPropExp:
                    {
                        // AlliancePropManager: ConPreCount of the member's points and the AlliancePropLv row's cost of
                        // the current level buy ExpPreCount experience of the kind; the cost, summed by currency as
                        // MakeCost adds it, is taken as Spend takes it (the success reply's PropExpCost runs UseMoney).
                        byte kind = w.PopByte();
                        AllianceMemberRecord self = mine == null ? null : mine.Members.Find(x => x.Guid == p.Guid);
                        uint points = Config(GameConfigKeys.ConPreCount);
                        if (self == null || kind >= (byte)AlliancePropType.Max || self.Point < points)
                        { AllianceProp(w, mine, AllianceMsgType.GC_Alliance_AddPropExpFailed, kind); break; }
                        uint exp = p.AlliancePropExp[kind], all = 0;
                        string[] level = null;
                        for (int i = 0; (level = Row("AlliancePropLv", i)) != null; ++i)
                        {
                            all += (uint)Math.Max(0, int.Parse(level[1]));
                            if (int.Parse(level[1]) < 0 || exp < all) break;
                        }
                        var cost = new Dictionary<CurrencyType, int>();
                        AddCosts(cost, level[5], level[6], 1);
                        if (!PayCosts(p, cost, -1)) { AllianceProp(w, mine, AllianceMsgType.GC_Alliance_AddPropExpFailed, kind); break; }
                        self.Point -= points;
                        p.AlliancePropExp[kind] += Config(GameConfigKeys.ExpPreCount);
                        Store.Save();
                        AllianceProp(w, mine, AllianceMsgType.GC_Alliance_AddPropExpSucess, kind);
                        break;
                    }
                case AllianceMsgType.CG_Alliance_DailyGift:
                    {
                        // Once a day (MD_ALN_DAILY_GIFT): alliance level x Alliance_DailyGift_<post> crystal.
                        AllianceMemberRecord self = mine == null ? null : mine.Members.Find(x => x.Guid == p.Guid);
                        var a = new PlayerBaseArchive();
                        p.MD.CopyTo(a.mMD, 0);
                        if (self == null || a.GetPlayerMD(GameMD.MD_ALN_DAILY_GIFT) != 0) { AllianceMsg(w, AllianceMsgType.GC_Alliance_DailyGift_F); break; }
                        uint value = mine.Level * Config(GameConfigKeys.Alliance_DailyGift_Leader + self.Type);
                        a.SetPlayerMD(GameMD.MD_ALN_DAILY_GIFT, 1);
                        a.mMD.CopyTo(p.MD, 0);
                        AddCurrency(p, CurrencyType.SENIORORE, (int)value);
                        Store.Save();
                        AllianceMsg(w, AllianceMsgType.GC_Alliance_DailyGift_S).PushSendBuffer(value);
                        break;
                    }
                default:
                    Console.Error.WriteLine("game: alliance request " + type + " not kept");
                    AllianceMsg(w, AllianceMsgType.GC_Alliance_ERROR);
                    break;
            }
        }

        /// <summary>
        /// CG_Alliance_Donation, once a day (MD_ALLIANCE_DONATION_TIME): kind PERSON gives AlliancePointItem of item
        /// AlliancePointItemID, SENIOR AlliancePointToken tokens, BAGPAY AlliancePointMoney Alloy (the client has
        /// spent them: AllianceCmg; Alloy short is made up in tokens, taken as Spend takes it where the record can pay it,
        /// CanSpend); the member and the alliance gain the kind's *Get points, as GCAlliance adds them.
        /// </summary>
        void AllianceDonation(Wire w, PlayerRecord p, AllianceRecord mine, byte kind, uint time)
        {
            AllianceMemberRecord self = mine == null ? null : mine.Members.Find(x => x.Guid == p.Guid);
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int day = GameTool.GetDayCount(time);
            CountRecord item = p.Items.Find(x => x.Id == Config(GameConfigKeys.AlliancePointItemID));
            bool ok = self != null && a.GetPlayerMD(GameMD.MD_ALLIANCE_DONATION_TIME) != day;
            uint point = 0;
            if (kind == (byte)AllianceDonType.PERSON && ok && item != null && item.Num >= Config(GameConfigKeys.AlliancePointItem))
            {
                item.Num -= Config(GameConfigKeys.AlliancePointItem);
                point = Config(GameConfigKeys.AlliancePointItemGet);
            }
            else if (kind == (byte)AllianceDonType.SENIOR && ok && p.Token >= Config(GameConfigKeys.AlliancePointToken))
            {
                AddCurrency(p, CurrencyType.TOKEN, -(int)Config(GameConfigKeys.AlliancePointToken));
                point = Config(GameConfigKeys.AlliancePointTokenGet);
            }
            else if (kind == (byte)AllianceDonType.BAGPAY && ok && CanSpend(p, CurrencyType.MONEY, (int)Config(GameConfigKeys.AlliancePointMoney)))
            {
                Spend(p, CurrencyType.MONEY, (int)Config(GameConfigKeys.AlliancePointMoney));
                point = Config(GameConfigKeys.AlliancePointMoneyGet);
            }
            else ok = false;
            if (ok)
            {
                self.Point += point;
                self.AllPoint += point;
                self.DonType = kind;
                mine.Point += point;
                a.SetPlayerMD(GameMD.MD_ALLIANCE_DONATION_TIME, day);
                a.SetPlayerMD(GameMD.MD_ALLIANCE_DONATION_TYPE, kind);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
            AllianceMsg(w, ok ? AllianceMsgType.GC_Alliance_Donation_Succ : AllianceMsgType.GC_Alliance_Donation_Fail).PushSendBuffer(kind);
            w.PushSendBuffer(time);
        }

        /// <summary>
        /// AlliancePropMsgData: the experience pool left, its top and its ceiling (the server keeps no pool of its
        /// own: the alliance's points stand for all three), then the kind the reply is about (255: none).
        /// </summary>
        static void AllianceProp(Wire w, AllianceRecord a, AllianceMsgType type, byte kind)
        {
            uint pool = a == null ? 0 : a.Point;
            AllianceMsg(w, type).PushSendBuffer(pool);
            w.PushSendBuffer(pool);
            w.PushSendBuffer(pool);
            w.PushSendBuffer(kind);
        }

        /// <summary>The Value of GameConfigInfo row key (GameConfigField.GetValue); 0 where there is none.</summary>
        uint Config(GameConfigKeys key)
        {
            string[] row = Row("GameConfigInfo", (int)key);
            return row == null ? 0 : uint.Parse(row[1]);
        }

        AllianceRecord AllianceOf(PlayerRecord p)
        {
            return p.AllianceId == 0 ? null : Store.Alliances.Find(a => a.Id == p.AllianceId);
        }

        static Wire AllianceMsg(Wire w, AllianceMsgType type)
        {
            w.Msg(MsgDef.GCAlliance);
            w.PushSendBuffer((byte)type);
            return w;
        }

        /// <summary>
        /// CG_Alliance_Create: a name in use, or a cost the record cannot pay (Alliance row 0's two "type|count"
        /// money columns, summed by currency as AllianceCmg adds them; CanSpend, a shortfall of Alloy, Crystal or Fuel
        /// in tokens), answers GC_Alliance_Create_Fail (the client gives back what AllianceCmg spent); else the record
        /// pays that cost as Spend takes it, as the client did, and GC_Alliance_Create_Succ brings the whole alliance,
        /// the player its leader.
        /// </summary>
        void AllianceCreate(Wire w, PlayerRecord p, AllianceRecord mine, string name)
        {
            string[] row = Row("Alliance", 0);
            var cost = new Dictionary<CurrencyType, int>();
            for (int i = 6; row != null && i < 8; ++i)
            {
                string[] c = row[i].Split('|');
                if (c[0] != "-1") AddCosts(cost, c[0], c[1], 1);
            }
            if (mine != null || name.Length == 0 || Store.Alliances.Exists(a => a.Name == name) || !CanSpend(p, cost))
            {
                AllianceMsg(w, AllianceMsgType.GC_Alliance_Create_Fail);
                return;
            }
            PayCosts(p, cost, -1);
            var n = new AllianceRecord { Id = Store.NextAllianceId++, Name = name, Level = 1, CreateTime = Servers.Now() };
            n.Members.Add(new AllianceMemberRecord { Guid = p.Guid, Type = (byte)AllianceMemberType.ALLIANCE_LEADER, AddTime = n.CreateTime });
            Store.Alliances.Add(n);
            foreach (AllianceRecord a in Store.Alliances) a.Applies.RemoveAll(x => x.Guid == p.Guid);
            p.AllianceId = n.Id;
            Store.Save();
            AllianceMsg(w, AllianceMsgType.GC_Alliance_Create_Succ);
            AllianceBase(w, n);
            foreach (AllianceMemberRecord m in n.Members) AllianceMember(w, n, m);
            w.PushSendBuffer((byte)0);      // applications
            w.PushSendBuffer((byte)0);      // trends
        }

        /// <summary>
        /// GC_Alliance_RecAllList, as GCAlliance.FromBuffer reads it: the player's own alliance (base, members,
        /// trends, applications to it, own member record; none for Base_CRC or without one), then page uNum
        /// (15 a page) of the other alliances, each with its leader, and the ids the player has applied to.
        /// </summary>
        void AllianceList(Wire w, PlayerRecord p, AllianceRecord mine, byte page)
        {
            AllianceMsg(w, AllianceMsgType.GC_Alliance_RecAllList);
            w.PushSendBuffer((byte)(mine == null ? 0 : 1));
            if (mine != null) AllianceBase(w, mine);
            w.PushSendBuffer((byte)(mine == null ? 0 : mine.Members.Count));
            if (mine != null) foreach (AllianceMemberRecord m in mine.Members) AllianceMember(w, mine, m);
            w.PushSendBuffer((byte)0);      // trends
            AllianceMemberRecord self = mine == null ? null : mine.Members.Find(m => m.Guid == p.Guid);
            bool leads = self != null && self.Type != (byte)AllianceMemberType.ALLIANCE_MEMBER;
            List<AllianceApplyRecord> applies = leads ? mine.Applies : new List<AllianceApplyRecord>();
            w.PushSendBuffer((byte)applies.Count);
            foreach (AllianceApplyRecord a in applies)
            {
                PlayerRecord other = Store.PlayerByGuid(a.Guid);
                w.PushSendBuffer(a.Guid);
                w.PushSendBuffer(a.Time);
                w.PushSendBuffer(other == null ? (byte)0 : other.HeadId);
                w.PushSendBuffer((uint)0);  // commander table id
                w.PushSendBuffer((uint)0);  // fighting strength
                w.PushSendBuffer(other == null ? (byte)0 : (byte)other.Level);
                w.PushSendBuffer(other == null ? string.Empty : other.Name);
            }
            w.PushSendBuffer((byte)(applies.Count > 0 ? 1 : 0));
            w.PushSendBuffer((byte)(self == null ? 1 : 0));
            if (self != null) AllianceMember(w, mine, self);
            w.PushSendBuffer((ushort)Store.Alliances.Count);
            w.PushSendBuffer(page);
            List<AllianceRecord> others = Store.Alliances.FindAll(a => a != mine);
            int begin = Math.Min(page * 15, others.Count), count = Math.Min(15, others.Count - begin);
            w.PushSendBuffer((byte)count);
            foreach (AllianceRecord a in others.GetRange(begin, count))
            {
                AllianceBase(w, a);
                AllianceMember(w, a, a.Members.Find(m => m.Type == (byte)AllianceMemberType.ALLIANCE_LEADER));
            }
            List<AllianceRecord> applied = Store.Alliances.FindAll(a => a.Applies.Exists(x => x.Guid == p.Guid));
            w.PushSendBuffer((byte)applied.Count);
            foreach (AllianceRecord a in applied) w.PushSendBuffer(a.Id);
            w.PushSendBuffer((ushort)Store.Alliances.Count);
        }

        /// <summary>AllianceBaseData as GCAlliance reads it: id, member count, level, point, create time, name, tips.</summary>
        static void AllianceBase(Wire w, AllianceRecord a)
        {
            w.PushSendBuffer(a.Id);
            w.PushSendBuffer((byte)a.Members.Count);
            w.PushSendBuffer(a.Level);
            w.PushSendBuffer(a.Point);
            w.PushSendBuffer(a.CreateTime);
            w.PushSendBuffer(a.Name);
            w.PushSendBuffer(a.Tips);
        }

        /// <summary>AllianceMemberBaseData.Read, field for field; the member's name, level and head come from its player.</summary>
        void AllianceMember(Wire w, AllianceRecord a, AllianceMemberRecord m)
        {
            m = m ?? new AllianceMemberRecord();
            PlayerRecord p = Store.PlayerByGuid(m.Guid);
            w.PushSendBuffer(m.Guid);
            w.PushSendBuffer(p == null ? (byte)0 : (byte)p.Level);
            w.PushSendBuffer((uint)0);      // commander table id
            w.PushSendBuffer(m.Point);
            w.PushSendBuffer(m.AllPoint);
            w.PushSendBuffer(m.Type);
            w.PushSendBuffer(a.Id);
            w.PushSendBuffer(m.AddTime);
            w.PushSendBuffer(p == null ? (byte)0 : p.HeadId);
            w.PushSendBuffer(m.DonType);
            w.PushSendBuffer(Servers.Now()); // last update (online) time
            w.PushSendBuffer((byte)0);      // CRC flag
            byte[] pve = AllianceBatPve(m.Guid);
            w.PushSendBuffer(pve[7]);       // alliance battle: flag, six PvE results, count, award, player level
            for (int i = 0; i < 6; ++i) w.PushSendBuffer(pve[i]);
            w.PushSendBuffer(pve[6]);
            w.PushSendBuffer((byte)0);
            w.PushSendBuffer(p == null ? (byte)0 : (byte)p.Level);
            w.PushSendBuffer(p == null ? string.Empty : p.Name);
        }
    }
}
