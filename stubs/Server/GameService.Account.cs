// Part of the plain stand-in for the game's servers: the game server's player-to-player parts (names, mail, friends, chat).
using System;
using System.Collections.Generic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterAccount()
        {
            mHandlers[MsgDef.CGReqResetName] = ResetName;
            mHandlers[MsgDef.CGCheckDay] = CheckDay;
            mHandlers[MsgDef.CGChat] = Chat;
            mHandlers[MsgDef.CGReqGiftPackage] = GiftCode;
            mHandlers[MsgDef.CGInviteNum] = InviteNum;
            mHandlers[MsgDef.CGMail] = Mail;
            mHandlers[MsgDef.CSReqGuidance] = Guidance;
            mHandlers[MsgDef.CGPushToggles] = PushToggles;
        }

        /// <summary>CGPushToggles: the settings' notification switches, kept in the player MD (MD_PUSH_TOGGLE) that the
        /// next enter brings back (SettingMgr.GetSvrToggle). No reply.</summary>
        void PushToggles(Wire w, PlayerRecord p)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_PUSH_TOGGLE, w.PopUShort());
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// CGCheckDay: the client has taken the new day (GCCheckDay) and reset its daily counters; the record's
        /// player MD gets the same resets (GCCheckDay.ProcessMessage), so the next enter agrees. No reply.
        /// </summary>
        void CheckDay(Wire w, PlayerRecord p)
        {
            w.PopByte();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 0);
            a.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, 0);
            a.SetPlayerMD(GameMD.MD_ALN_DAILY_GIFT, 0);
            a.SetPlayerMD(GameMD.MD_TIMESHOP_DAY_OPEN, 0);
            TopUpNewDay(a);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>CSReqGuidance: the guidance step the player has finished, kept as its guidance id. No reply.</summary>
        void Guidance(Wire w, PlayerRecord p)
        {
            p.GuidanceId = w.PopUShort();
            Store.Save();
        }

        /// <summary>CGReqResetName: the new name; GCRetResetName 1 when no other player has it, else 0.</summary>
        void ResetName(Wire w, PlayerRecord p)
        {
            string name = w.PopString();
            bool ok = name.Length > 0 && !Store.Players.Exists(x => x != p && x.Name == name);
            if (ok)
            {
                p.Name = name;
                p.ResetName = 1;
                Store.Save();
            }
            w.Msg(MsgDef.GCRetResetName);
            w.PushSendBuffer((byte)(ok ? 1 : 0));
        }

        /// <summary>Chat said since the servers started (not kept), and how far each player has read it.</summary>
        readonly List<ChatRecord> mChat = new List<ChatRecord>();
        readonly Dictionary<uint, int> mChatRead = new Dictionary<uint, int>();
        /// <summary>The alliance of each chat line's speaker when it was said (channel 7 goes to that alliance only).</summary>
        readonly List<uint> mChatAlliance = new List<uint>();

        /// <summary>CGChat: channel and text; the line is kept, and the reply brings the player the lines not yet seen.</summary>
        void Chat(Wire w, PlayerRecord p)
        {
            byte channel = w.PopByte();
            string text;
            w.PopRecvBufferUTF8_Len(out text);
            mChat.Add(new ChatRecord { muPlayerID = p.Guid, mbyChannelType = channel, mstrName = p.Name, mstrContent = text });
            mChatAlliance.Add(p.AllianceId);
            UnseenChat(w, p);
        }

        /// <summary>
        /// GCChat with the chat lines of others the player has not had yet (world ones, and its alliance's), at most 255;
        /// nothing when there are none. The heartbeat, which the client sends every 3 s while chat is open, calls it too.
        /// </summary>
        void UnseenChat(Wire w, PlayerRecord p)
        {
            int from;
            mChatRead.TryGetValue(p.Guid, out from);
            var lines = new List<ChatRecord>();
            for (int i = from; i < mChat.Count && lines.Count < 255; i++)
                if (mChat[i].muPlayerID != p.Guid   // the client shows its own lines at once (ChatMgr.SendChat)
                    && (mChat[i].mbyChannelType != 7 || (p.AllianceId != 0 && mChatAlliance[i] == p.AllianceId))) lines.Add(mChat[i]);
            mChatRead[p.Guid] = mChat.Count;
            if (lines.Count == 0) return;
            w.Msg(MsgDef.GCChat);
            w.PushSendBuffer((byte)lines.Count);
            foreach (ChatRecord r in lines)
            {
                w.PushSendBuffer(r.muPlayerID);
                w.PushSendBuffer(r.mbyVipLv);
                w.PushSendBuffer(r.mbyChannelType);
                w.PushSendBuffer(r.mstrName);
                w.PushSendBufferUTF8_Len(r.mstrContent);
                w.PushSendBuffer((short)r.mDelayTime);
                w.PushSendBuffer(r.mPublicDelayTime);
                w.PushSendBuffer(r.mPublicBusyDelayTime);
            }
        }

        /// <summary>The gift codes this server hands out, and the item (a gift pack of Item/GiftPack) each gives.</summary>
        static readonly Dictionary<ulong, uint> GiftCodes = new Dictionary<ulong, uint> { { 100000000000001, 1001 } };

        /// <summary>
        /// CGReqGiftPackage: the code; GCRetGiftPackage SUCCESS with the item (kept in the record, as the client adds
        /// it), GET_ALREADY for a code the player has used, INVALID_CDKEY for an unknown one.
        /// </summary>
        void GiftCode(Wire w, PlayerRecord p)
        {
            ulong code = w.PopULong();
            uint item;
            w.Msg(MsgDef.GCRetGiftPackage);
            if (!GiftCodes.TryGetValue(code, out item))
                w.PushSendBuffer((byte)GCRetGiftPackage.RetType.eRPR_RECV_INVALID_CDKEY);
            else if (p.GiftCodes.Contains(code))
                w.PushSendBuffer((byte)GCRetGiftPackage.RetType.eRPR_RECV_GET_ALREADY);
            else
            {
                p.GiftCodes.Add(code);
                CountRecord r = p.Items.Find(x => x.Id == item);
                if (r == null) p.Items.Add(r = new CountRecord { Id = item });
                r.Num++;
                Store.Save();
                w.PushSendBuffer((byte)GCRetGiftPackage.RetType.eRPR_RECV_SUCCESS);
                w.PushSendBuffer(item);
            }
        }

        /// <summary>
        /// CGInviteNum: CG_TIPS keeps the profile signature (no reply; the client has applied it). CG_INVITE names the
        /// inviting player by id: GCInviteNum GC_INVITE with that id, kept in the player param MD_INVITE_NUM as the
        /// client keeps it, or with 0 (refused) for an unknown player, oneself, or a second code.
        /// </summary>
        void InviteNum(Wire w, PlayerRecord p)
        {
            if (w.PopByte() != (byte)CGInviteNum.CGInviteNumMsgType.CG_INVITE)
            {
                p.InfoTips = w.PopString();
                Store.Save();
                return;
            }
            uint inviter = w.PopUInt();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            MDInfo md = GameMD.MD_INVITE_NUM;
            bool ok = inviter != p.Guid && Store.PlayerByGuid(inviter) != null && a.GetPlayerParam(md.mIndex, md.mStart, md.mLen) == 0;
            if (ok)
            {
                a.SetPlayerParam(md.mIndex, md.mStart, md.mLen, inviter);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
            w.Msg(MsgDef.GCInviteNum);
            w.PushSendBuffer((byte)0);   // GCInviteNum GC_INVITE
            w.PushSendBuffer(ok ? inviter : 0u);
        }
    
        /// <summary>SCRetPlayerData's mail section (TotalModelSC): the player mail, then the player's system mail.</summary>
        public static void WriteMail(Wire s, PlayerRecord p)
        {
            var player = p.Mail.FindAll(m => m.Type == (byte)eMailType.Player);
            s.PushSendBuffer((ushort)player.Count);
            foreach (MailRecord m in player)
            {
                s.PushSendBufferUTF8_Len(m.Title);
                s.PushSendBufferUTF8_Len(m.Content);
                s.PushSendBuffer(m.Time);
                s.PushSendBuffer(m.State);
                s.PushSendBuffer(m.Index);
                s.PushSendBuffer(m.SenderGuid);
                s.PushSendBuffer(m.SenderName ?? "");
            }
            var sys = p.Mail.FindAll(m => m.Type == (byte)eMailType.SysPlayer);
            s.PushSendBuffer((ushort)sys.Count);
            foreach (MailRecord m in sys)
                WriteSysMail(s, m);
        }

        /// <summary>A system mail as TotalModelSC and GCMail read it: its attached pieces (SysAttachEquip), then items.</summary>
        static void WriteSysMail(Wire s, MailRecord m)
        {
            s.PushSendBufferUTF8_Len(m.Title);
            s.PushSendBufferUTF8_Len(m.Content);
            s.PushSendBuffer(m.Time);
            s.PushSendBuffer(m.State);
            s.PushSendBuffer((ushort)(m.Equips.Count + m.Items.Count));
            foreach (CountRecord r in m.Equips)
            {
                s.PushSendBuffer((byte)eSysMailAttachType.SysAttachEquip);
                s.PushSendBuffer(r.Id);
                s.PushSendBuffer(r.Num);
            }
            foreach (CountRecord r in m.Items)
            {
                s.PushSendBuffer((byte)eSysMailAttachType.SysAttachItem);
                s.PushSendBuffer(r.Id);
                s.PushSendBuffer(r.Num);
            }
            s.PushSendBuffer(m.Index);
        }

        /// <summary>The system mail made for each player while its request is handled, sent with the reply (MailNews).</summary>
        readonly Dictionary<uint, List<MailRecord>> mMailNews = new Dictionary<uint, List<MailRecord>>();

        /// <summary>
        /// A piece the full bag cannot hold (NewEquip), kept as a system mail with the piece attached; its text is the
        /// one the client shows then (PackFullSendMail).
        /// </summary>
        void EquipMail(PlayerRecord p, uint id)
        {
            string text = Row("StrDic", (int)STRDIC_TYPE.PackFullSendMail, "Client")[1];
            var m = new MailRecord { Index = NextMailIndex(p), Type = (byte)eMailType.SysPlayer, Title = text, Content = text,
                Time = Servers.Now(), State = (byte)eMailState.UnRead };
            m.Equips.Add(new CountRecord { Id = id, Num = 1 });
            p.Mail.Add(m);
            if (!mMailNews.ContainsKey(p.Guid)) mMailNews[p.Guid] = new List<MailRecord>();
            mMailNews[p.Guid].Add(m);
        }

        /// <summary>GCMail SysPlayer with the system mail made while the request was handled (EquipMail); nothing when none.</summary>
        void MailNews(Wire w, PlayerRecord p)
        {
            List<MailRecord> news;
            if (!mMailNews.Remove(p.Guid, out news)) return;
            w.Msg(MsgDef.GCMail);
            w.PushSendBuffer((byte)GCMail.MailType.SysPlayer);
            w.PushSendBuffer((ushort)news.Count);
            foreach (MailRecord m in news)
                WriteSysMail(w, m);
        }

        static uint NextMailIndex(PlayerRecord p)
        {
            uint index = 1;
            foreach (MailRecord m in p.Mail) index = Math.Max(index, m.Index + 1);
            return index;
        }

        /// <summary>
        /// CGMail Write: the mail goes to the named player; GCMail WriteOk, or WriteError for an unknown one.
        /// CGMail Update: each change {Read, Take, Del} applied to the player's mail of that type and index
        /// (Take adds the items the client has already added itself, and each piece as NewEquip does, as the client's
        /// ItemOperate.AddNewEquip draws it on the common seed). No reply.
        /// </summary>
        void Mail(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            if (type == 0)   // MsgMailSendType.Write: delivered to the named player as player mail
            {
                uint target;
                string content;
                w.PopRecvBuffer(out target);
                w.PopRecvBufferUTF8_Len(out content);
                PlayerRecord to = Store.PlayerByGuid(target);
                if (to != null && to != p)
                {
                    to.Mail.Add(new MailRecord { Index = NextMailIndex(to), Type = (byte)eMailType.Player, Title = p.Name, Content = content,
                        Time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), State = (byte)eMailState.UnRead, SenderGuid = p.Guid, SenderName = p.Name });
                    Store.Save();
                }
                w.Msg(MsgDef.GCMail);
                w.PushSendBuffer((byte)(to != null && to != p ? GCMail.MailType.WriteOk : GCMail.MailType.WriteError));
                w.PushSendBuffer((ushort)0);
                return;
            }
            ushort n;
            w.PopRecvBuffer(out n);
            for (int i = 0; i < n; i++)
            {
                byte op = w.PopByte(), mailType = w.PopByte();
                uint index;
                w.PopRecvBuffer(out index);
                MailRecord m = p.Mail.Find(x => x.Type == mailType && x.Index == index);
                if (m == null) continue;
                if (op == (byte)eMailUpdateType.Del) p.Mail.Remove(m);
                else if (op == (byte)eMailUpdateType.Read) m.State = (byte)eMailState.Readed;
                else if (op == (byte)eMailUpdateType.Take && m.State != (byte)eMailState.Takeed)
                {
                    m.State = (byte)eMailState.Takeed;
                    foreach (CountRecord r in m.Items)
                    {
                        CountRecord have = p.Items.Find(x => x.Id == r.Id);
                        if (have == null) p.Items.Add(new CountRecord { Id = r.Id, Num = r.Num });
                        else have.Num += r.Num;
                    }
                    foreach (CountRecord r in m.Equips)
                        NewEquip(p, Row("Equip", r.Id));
                }
            }
            Store.Save();
        }
}
}
