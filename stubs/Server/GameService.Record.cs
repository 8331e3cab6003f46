// Part of the plain stand-in for the game's servers: the game server's battle records (CGReqBtRecord -> GCRetBtRecord) and shared fights (CGShareSucceed).
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterRecords()
        {
            mHandlers[MsgDef.CGReqBtRecord] = BtRecord;
            mHandlers[MsgDef.CGShareSucceed] = ShareSucceed;
        }

        /// <summary>
        /// CGShareSucceed (no fields): the client has paid the share's reward itself (FightShareMainUI.RewardToPlayer);
        /// the record gets the same: the first share's tokens once, and once a day the level's money. No reply.
        /// </summary>
        void ShareSucceed(Wire w, PlayerRecord p)
        {
            LoadBattleTables();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            if (a.GetPlayerParam(GameMD.MD_SHARE_FIRST_AWARD) != 1)
            {
                a.SetPlayerParam(GameMD.MD_SHARE_FIRST_AWARD, 1);
                AddCurrency(p, CurrencyType.TOKEN, GameConfigField.GetValue(GameConfigKeys.GameFirstShare));
            }
            int day = GameTool.GetDayCount(Servers.Now());
            if (a.GetPlayerParam(GameMD.MD_SHARE_EVERY_DAY_AEWRD) != day)
            {
                a.SetPlayerParam(GameMD.MD_SHARE_EVERY_DAY_AEWRD, (uint)day);
                AddCurrency(p, CurrencyType.MONEY, p.Level * GameConfigField.GetValue(GameConfigKeys.GameEyeryDayShare));
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// CGReqBtRecord: kind (0 arena, 1 mining), then the checksums of the client's ten record slots -> GCRetBtRecord:
        /// the kind and the player's kept records of it whose slot's checksum differs (the client has the others).
        /// </summary>
        void BtRecord(Wire w, PlayerRecord p)
        {
            byte kind = w.PopByte();
            uint[] crc = new uint[10];
            for (int i = 0; i < crc.Length; i++) crc[i] = w.PopUInt();
            List<FightRecord> send = p.FightRecords.FindAll(r => r.Kind == kind && crc[r.Index] != r.Crc);
            w.Msg(MsgDef.GCRetBtRecord);
            w.PushSendBuffer(kind);
            w.PushSendBuffer((byte)send.Count);
            foreach (FightRecord r in send)
                foreach (byte b in r.Body) w.PushSendBuffer(b);
        }

        /// <summary>
        /// An arena fight is kept for the challenger (type 0 won, 1 lost; its rank after the fight) and, when the
        /// challenger won, for the beaten rival too (type 2, its new rank); both with the fight's teams and seed.
        /// </summary>
        void KeepArenaRecords(PlayerRecord p, PlayerRecord rival, BattleDataPacket packet, bool win)
        {
            KeepRecord(p, 0, (byte)(win ? 0 : 1), ArenaRank(p), 0, rival.Name, packet);
            if (win) KeepRecord(rival, 0, 2, ArenaRank(rival), 0, p.Name, packet);
            Store.Save();
        }

        /// <summary>
        /// A mining fight is kept for the player: against the point's monsters type 3 won / 4 lost with no name; against
        /// the player holding it, a capture (op 0) 3 / 4 and a raid (op 1) 6 / 7 (param: the robbed count), with the
        /// holder's name. A holder who lost the point (5) or was robbed (8, the count) keeps it too, with the attacker's name.
        /// </summary>
        void KeepMiningRecords(PlayerRecord p, PlayerRecord owner, uint point, byte op, uint robbed, BattleDataPacket packet, bool win)
        {
            bool raid = owner != null && op == 1;
            KeepRecord(p, 1, (byte)(raid ? (win ? 6 : 7) : (win ? 3 : 4)), (int)robbed, point, owner == null ? "" : owner.Name, packet);
            if (owner != null && win) KeepRecord(owner, 1, (byte)(raid ? 8 : 5), (int)robbed, point, p.Name, packet);
            Store.Save();
        }

        /// <summary>
        /// Keeps a record in the owner's next of ten slots (the oldest goes), as GCRetBtRecord reads it: time, param,
        /// mining id, type, seed, slot, the other's name, then attacker and defender (PvpBattleMemory.Read); with the
        /// checksum the client computes of it (BTRecordArchive.GetCrc, of the record read back by the client's reader).
        /// </summary>
        void KeepRecord(PlayerRecord owner, byte kind, byte type, int param, uint miningId, string name, BattleDataPacket packet)
        {
            List<FightRecord> kept = owner.FightRecords.FindAll(r => r.Kind == kind);
            byte index = (byte)(kept.Count == 0 ? 0 : (kept[kept.Count - 1].Index + 1) % 10);
            owner.FightRecords.RemoveAll(r => r.Kind == kind && r.Index == index);

            var w = new Wire(0, new byte[0], 0);
            w.Msg(MsgDef.GCRetBtRecord);
            w.PushSendBuffer(Servers.Now());
            w.PushSendBuffer(param);
            w.PushSendBuffer(miningId);
            w.PushSendBuffer(type);
            w.PushSendBuffer(packet.mRandSeed);
            w.PushSendBuffer(index);
            w.PushSendBuffer(name);
            WriteMemory(w, packet.m_SelfData.m_PlayerData);
            WriteMemory(w, packet.m_EnemyData.m_EnemyData);
            byte[] frame = w.Frame();
            byte[] body = new byte[frame.Length - Message.RecvHeadSize - 2];
            Array.Copy(frame, Message.RecvHeadSize + 2, body, 0, body.Length);

            byte[] one = new byte[body.Length + 2];
            one[0] = kind;
            one[1] = 1;
            body.CopyTo(one, 2);
            var read = new GCRetBtRecord();
            read.FromBuffer(new Wire(0, one, one.Length));
            owner.FightRecords.Add(new FightRecord { Kind = kind, Index = index, Crc = read.mArchiveList[0].GetCrc(), Body = body });
        }

        /// <summary>PvpBattleMemory.Read: main ship, the body (main index, the team with the main ship's type in its slot, troop factor, strengthening), the talents.</summary>
        static void WriteMemory(Wire w, BattlePlayerData d)
        {
            WriteShip(w, d.mShipMemory);
            w.PushSendBuffer(d.mTeamData.mMainShipIndex);
            for (int i = 0; i < 8; i++)
                w.PushSendBuffer(i == d.mTeamData.mMainShipIndex ? d.mShipMemory.m_Type : d.mTeamData.Troop[i]);
            WriteFactor(w, d.mTroopFactor);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
        }
    }
}
