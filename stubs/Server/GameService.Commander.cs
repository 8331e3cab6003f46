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
            BuildSkills(resources, c);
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

        /// <summary>The commander's skills from its CommanderSkillBuild row, as CommanderOpeater.BuildCommanderSkill sets them.</summary>
        static void BuildSkills(string resources, CommanderArchive c)
        {
            foreach (string[] b in NewPlayer.Rows(resources, "CommanderSkillBuild"))
                if (b[0] == c.muCommanderType.ToString())
                    for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; i++)
                    {
                        c.mSkillList[i].m_uSkillID = ushort.Parse(b[1 + 2 * i]);
                        c.mSkillList[i].m_uSkillType = byte.Parse(b[2 + 2 * i]);
                    }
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
        /// what it recruits and levels (CSReqRecruitCommander, CSReqRecuruitList) is not kept here.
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

        /// <summary>
        /// CSCommanderPlay.ToBuffer: op type, commander GUID (for a compose the piece's item id), param. A rank-up
        /// (Play_UpGrade) of a commander the server holds is kept as CommanderOpeater.CommnaderUpGrade makes it, from the
        /// commander's CommanderUpGrade row, and so are a growth raised to the top (Play_GrowLvUp, GrowFull), a battle eye
        /// raised a level (Play_Eye_LvUp: its EyeLvUp row's next value) and a skill reset (Play_ResetSkill: the
        /// CommanderSkillBuild skills); a compose (Play_Compose) takes the pieces of its CmdCompose choice (param). What
        /// the client rolls (the composed commander, a battle-eye reset) is not kept.
        /// </summary>
        void CommanderPlay(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            long guid = (long)w.PopULong();
            byte param = w.PopByte();
            if (op == (byte)CSCommanderPlay.PlayType.Play_Compose)
            {
                foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "CmdCompose"))
                    if (r[0] == guid.ToString())
                    {
                        CountRecord pieces = p.Items.Find(x => x.Id == (uint)guid);
                        if (pieces != null) pieces.Num -= Math.Min(pieces.Num, uint.Parse(r[1 + 2 * param]));
                    }
                Store.Save();
                return;
            }
            CommanderArchive c = p.Commanders.Find(x => x.muCommanderGUID.Value == guid);
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_ResetSkill)
            {
                BuildSkills(mServers.Settings.ResourcesPath, c);
                Store.Save();
            }
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_Eye_LvUp && param < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT)
            {
                AttrValue eye = c.mBattleEyeAttr[param];
                foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "EyeLvUp"))
                    if (r[1] == eye.mAttrID.ToString() && r[2] == eye.mValue.ToString()) { eye.mValue = ushort.Parse(r[3]); break; }
                Store.Save();
            }
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_GrowLvUp && param < 4)
            {
                GrowFull(c, param);
                Store.Save();
            }
            if (c == null || op != (byte)CSCommanderPlay.PlayType.Play_UpGrade || c.mUpGradeLv >= 3) return;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "CommanderUpGrade"))
                if (r[0] == c.muCommanderType.ToString())
                {
                    int at = 1 + c.mUpGradeLv * 11;
                    c.mAttack += uint.Parse(r[at + 1]); c.mDefence += uint.Parse(r[at + 2]);
                    c.mShield += uint.Parse(r[at + 3]); c.mCommand += uint.Parse(r[at + 4]);
                    for (int i = 0; i < 3; i++)
                        foreach (CommanderSkill k in c.mSkillList)
                            if (int.Parse(r[at + 5 + 2 * i]) > 0 && k.m_uSkillID == ushort.Parse(r[at + 5 + 2 * i]))
                                k.m_uSkillID = ushort.Parse(r[at + 6 + 2 * i]);
                }
            c.mUpGradeLv++;
            Store.Save();
        }

        /// <summary>
        /// A growth raised to the top (Play_GrowLvUp, attribute 0 attack .. 3 command), as CommanderOpeater.CommanderGrowLvup
        /// makes it: the growth takes the Commander row's top, the attribute is rebuilt from the row's top value, the
        /// GameConfigInfo fix-up and coefficient (keys 13 + a, 9 + a) over the levels above 1, and the ranks' bonuses.
        /// </summary>
        void GrowFull(CommanderArchive c, int a)
        {
            string[] row = null;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Commander")) if (r[0] == c.muCommanderType.ToString()) row = r;
            uint coef = 0, fix = 0, bonus = 0;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "GameConfigInfo"))
            {
                if (r[0] == (9 + a).ToString()) coef = uint.Parse(r[1]);
                if (r[0] == (13 + a).ToString()) fix = uint.Parse(r[1]);
            }
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "CommanderUpGrade"))
                if (r[0] == c.muCommanderType.ToString())
                    for (int i = 0; i < c.mUpGradeLv; i++) bonus += uint.Parse(r[2 + i * 11 + a]);
            if (row == null) return;
            byte growth = byte.Parse(row[32 + a]);
            uint value = uint.Parse(row[3 + 2 * a]) + (fix + growth * coef) * (uint)(c.muLevel - 1) + bonus;
            if (a == 0) { c.mAttackGrowth = growth; c.mAttack = value; }
            else if (a == 1) { c.mDefGrowth = growth; c.mDefence = value; }
            else if (a == 2) { c.mShieldGrowth = growth; c.mShield = value; }
            else { c.mCommandGrowth = growth; c.mCommand = value; }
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
            if (op == (byte)CGTeamData.TeamDataOpType.OP_Arena)
                ArenaTeam(p, pos, troops);
            if (op == (byte)CGTeamData.TeamDataOpType.OP_WorldCup)
                WorldCupTeam(p, pos, troops);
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
