// Part of the plain stand-in for the game's servers: the game server's handlers for commanders, the lineup, talents and energy storage.
using System;

namespace StandInServer
{
    /// <summary>
    /// The client applies these changes itself and tells the server; no reply it processes is needed, so each
    /// handler only keeps the player's record in step, as the request says. A new player's commander is made here.
    /// </summary>
    partial class GameService
    {
        /// <summary>
        /// A new player's commander in office (mParam 1, which Player.CurCommanderGUID takes), made as
        /// CommanderOpeater.CreateCommander makes one, from the first row of Commander: its level, the lowest value
        /// of each attribute and growth range, the skills of CommanderSkillBuild and, in each battle-eye slot, the
        /// first attribute of BattleEyeAttr (group*100 + slot + 1) at its lowest value. The GUID takes the next
        /// serial as PlayerBaseArchive.GetNextGUID does.
        /// </summary>
        public static void StartCommander(string resources, PlayerRecord p)
        {
            string[] row = null;
            foreach (string[] r in NewPlayer.Rows(resources, "Commander")) { row = r; break; }
            if (row == null) return;
            var c = new CommanderArchive { muWorld = 1, muCommanderType = uint.Parse(row[0]), muLevel = ushort.Parse(row[1]),
                mAttack = uint.Parse(row[2]), mDefence = uint.Parse(row[4]), mShield = uint.Parse(row[6]), mCommand = uint.Parse(row[8]), mParam = 1 };
            c.muCommanderGUID.Value = ((long)p.Guid << 31) | p.GuidSerial++;
            foreach (string[] g in NewPlayer.Rows(resources, "CommanderGroup"))
                if (g[0] == row[10])
                {
                    c.mAttackGrowth = byte.Parse(g[1]); c.mDefGrowth = byte.Parse(g[3]);
                    c.mShieldGrowth = byte.Parse(g[5]); c.mCommandGrowth = byte.Parse(g[7]);
                }
            foreach (string[] b in NewPlayer.Rows(resources, "CommanderSkillBuild"))
                if (b[0] == row[0])
                    for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; i++)
                    {
                        c.mSkillList[i].m_uSkillID = ushort.Parse(b[1 + 2 * i]);
                        c.mSkillList[i].m_uSkillType = byte.Parse(b[2 + 2 * i]);
                    }
            foreach (string[] e in NewPlayer.Rows(resources, "BattleEyeAttr"))
            {
                int slot = int.Parse(e[0]) - int.Parse(row[12]) * 100 - 1;
                if (slot >= 0 && slot < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT && int.Parse(e[2]) > 0)
                {
                    c.mBattleEyeAttr[slot].mAttrID = ushort.Parse(e[3]);
                    c.mBattleEyeAttr[slot].mValue = ushort.Parse(e[5]);
                }
            }
            p.Commanders.Add(c);
        }

        /// <summary>The ARCH_COMMANDER section of SCRetPlayerData: the count, then CommanderArchive.Read of each.</summary>
        public static void WriteCommanders(Wire s, PlayerRecord p)
        {
            s.PushSendBuffer((ushort)p.Commanders.Count);
            foreach (CommanderArchive c in p.Commanders)
            {
                s.PushSendBuffer(c.muWorld);
                s.PushSendBuffer(c.muCommanderGUID.Value);
                WriteCommanderCore(s, c);
                s.PushSendBuffer(c.mEyeLock);
                for (int i = 0; i < GameDefine.MAX_COM_COST_ITEM; ++i)
                    s.PushSendBuffer(c.mCostItem[i]);
                s.PushSendBuffer(c.mCostMoney);
                s.PushSendBuffer(c.mGrowFullItemID);
                s.PushSendBuffer(c.mGrowFUllItemCnt);
            }
        }

        /// <summary>CommanderArchive.CoreRead: type, level, experience, attributes and growths, param, rank, eyes, skills.</summary>
        public static void WriteCommanderCore(Wire s, CommanderArchive c)
        {
            s.PushSendBuffer(c.muCommanderType);
            s.PushSendBuffer(c.muLevel);
            s.PushSendBuffer(c.muExp);
            s.PushSendBuffer(c.mAttack);
            s.PushSendBuffer(c.mAttackGrowth);
            s.PushSendBuffer(c.mDefence);
            s.PushSendBuffer(c.mDefGrowth);
            s.PushSendBuffer(c.mShield);
            s.PushSendBuffer(c.mShieldGrowth);
            s.PushSendBuffer(c.mCommand);
            s.PushSendBuffer(c.mCommandGrowth);
            s.PushSendBuffer(c.mParam);
            s.PushSendBuffer(c.mUpGradeLv);
            for (int j = 0; j < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++j)
            {
                s.PushSendBuffer(c.mBattleEyeAttr[j].mAttrID);
                s.PushSendBuffer(c.mBattleEyeAttr[j].mValue);
            }
            for (int j = 0; j < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++j)
            {
                s.PushSendBuffer(c.mSkillList[j].m_uSkillID);
                s.PushSendBuffer(c.mSkillList[j].m_uSkillType);
                s.PushSendBuffer(c.mSkillList[j].m_IsActive);
            }
        }

        /// <summary>
        /// CSReqOperateCommander.ToBuffer: op type, commander GUID. Appointing, relieving and dismissing are kept for
        /// the commanders the server holds. The client rolls recruits and level-up stats with its own seeded random, so
        /// what it recruits, levels and upgrades (CSReqRecruitCommander, CSReqRecuruitList, CSReqCommanderPlay) is not
        /// kept here.
        /// </summary>
        void OperateCommander(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            long guid = (long)w.PopULong();
            CommanderArchive c = p.Commanders.Find(x => x.muCommanderGUID.Value == guid);
            if (c == null) return;
            if (op == (byte)CSReqOperateCommander.OP_COMMANDER.OP_DeployCommander)
            {
                foreach (CommanderArchive o in p.Commanders) o.mParam = 0;
                c.mParam = 1;
            }
            else if (op == (byte)CSReqOperateCommander.OP_COMMANDER.OP_UnDeployCommander)
                c.mParam = 0;
            else if (op == (byte)CSReqOperateCommander.OP_COMMANDER.OP_DelCommander)
                p.Commanders.Remove(c);
            Store.Save();
        }

        /// <summary>Requests whose result the client computes itself and the server does not keep: read, no reply.</summary>
        static void ClientKept(Wire w, PlayerRecord p) { }

        /// <summary>CGStoragePhyiscal.ToBuffer: type (1 store, 2 take), time, then the count for 1 and 2.</summary>
        void StoragePhysical(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            w.PopUInt();
            if (type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical
                && type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
                return;
            ushort count = w.PopUShort();
            if (type == (byte)CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical)
            {
                p.Physical -= Math.Min(p.Physical, count);
                p.StoragePhysical += count;
            }
            else
            {
                p.StoragePhysical -= Math.Min(p.StoragePhysical, count);
                p.Physical += count;
            }
            Store.Save();
        }

        /// <summary>CGTeamData.ToBuffer: op type, main ship position and guid, the troop of each fighting slot.</summary>
        void TeamData(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            byte pos = w.PopByte();
            long main = (long)w.PopULong();
            var troops = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];
            for (int i = 0; i < troops.Length; i++)
                troops[i] = w.PopUInt();
            if (op != (byte)CGTeamData.TeamDataOpType.OP_Pve)
                return;
            p.MainShipIndex = pos;
            p.MainShip = main;
            p.Team = troops;
            Store.Save();
        }

        /// <summary>CGTalentLvUp.ToBuffer: op (0 save, 1 reset), layout index; for 0 the points left and the 80 talent levels.</summary>
        void TalentLvUp(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            w.PopByte();
            if (op == 0)
            {
                p.TalentPoint = w.PopUShort();
                for (int i = 0; i < p.Talents.Length; i++)
                    p.Talents[i] = w.PopUShort();
            }
            else
                Array.Clear(p.Talents, 0, p.Talents.Length);
            Store.Save();
        }

        /// <summary>CGTalentSwitch.ToBuffer: the points left, the layout index and its 80 talent levels.</summary>
        void TalentSwitch(Wire w, PlayerRecord p)
        {
            p.TalentPoint = w.PopUShort();
            w.PopByte();
            for (int i = 0; i < p.Talents.Length; i++)
                p.Talents[i] = w.PopUShort();
            Store.Save();
        }
    }
}
