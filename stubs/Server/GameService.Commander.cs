// Part of the plain stand-in for the game's servers: the game server's handlers for commanders, the lineup, talents and energy storage.
using System;
using System.Collections.Generic;
using Logic;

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
            HandBook(p, row);
        }

        /// <summary>A commander that joins registers its handbook entry (the Commander row's HandBookId, none below 0), as CommanderOpeater does.</summary>
        static void HandBook(PlayerRecord p, string[] row)
        {
            if (int.Parse(row[36]) >= 0) p.CommanderHandBook[int.Parse(row[36])] = 1;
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
        /// CSReqOperateCommander.ToBuffer: op type, commander GUID. Appointing, relieving, dismissing (Dismiss) and a
        /// level-up are kept for the commanders the server holds. A level-up is CommanderOpeater.CommanderLevelUp's: the
        /// CommanderLevel row's experience is paid, and each attribute gains its GameConfigInfo fix-up plus growth times
        /// coefficient.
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
                Dismiss(p, c);
            else if (op == (byte)CSReqOperateCommander.OP_COMMANDER.OP_CommanderLevelup && Pay(p, CurrencyType.CMDEXP, uint.Parse(Row("CommanderLevel", c.muLevel)[1])))
            {
                c.muLevel++;
                c.mAttack += Config(GameConfigKeys.AttackfixupValue) + c.mAttackGrowth * Config(GameConfigKeys.AttackCoefficient);
                c.mDefence += Config(GameConfigKeys.DefencefixupValue) + c.mDefGrowth * Config(GameConfigKeys.DefenceCoefficient);
                c.mShield += Config(GameConfigKeys.ShieldfixupValue) + c.mShieldGrowth * Config(GameConfigKeys.ShieldCoefficient);
                c.mCommand += Config(GameConfigKeys.CommandfixupValue) + c.mCommandGrowth * Config(GameConfigKeys.CommandCoefficient);
            }
            Store.Save();
        }

        /// <summary>
        /// A dismissal gives back what CommanderOpeater.DelCommander gives: Com_ReturnItemRate percent of the battle-eye items
        /// spent (by EyeItem row), up to the CommanderDel row's Count of its items drawn by weight with the common seed
        /// (each item once, 20 draws at most), the growth items spent, CommanderReturnExp percent of the experience of the
        /// levels below the commander's plus the row's Exp, the row's currency, and as fuel CMD_Del_Return_Res percent of what
        /// the battle eyes' level-ups cost (mCostMoney).
        /// </summary>
        void Dismiss(PlayerRecord p, CommanderArchive c)
        {
            for (int i = 0; i < c.mCostItem.Length; i++)
            {
                string[] eye = Row("EyeItem", i);
                if (eye != null && int.Parse(eye[1]) > 0 && c.mCostItem[i] > 0)
                    AddCount(p.Items, uint.Parse(eye[1]), (int)(c.mCostItem[i] * Config(GameConfigKeys.Com_ReturnItemRate) / 100));
            }
            string[] del = Row("CommanderDel", c.muCommanderType);
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_COMMEN);
            var got = new List<string>();
            for (int k = 0, n = 0; k < 20 && n < int.Parse(del[4]); ++k)
            {
                int r = roll(0, int.Parse(del[5])), rate = 0;
                for (int i = 6; i + 2 < del.Length; i += 3)
                    if ((rate += int.Parse(del[i + 2])) >= r)
                    {
                        if (!got.Contains(del[i])) { got.Add(del[i]); AddCount(p.Items, uint.Parse(del[i]), int.Parse(del[i + 1])); n++; }
                        break;
                    }
            }
            if (c.mGrowFullItemID > 0) AddCount(p.Items, c.mGrowFullItemID, c.mGrowFUllItemCnt);
            int exp = 0;
            foreach (string[] lv in NewPlayer.Rows(mServers.Settings.ResourcesPath, "CommanderLevel"))
                if (lv[0] == c.muLevel.ToString()) break; else exp += int.Parse(lv[1]);
            AddCurrency(p, CurrencyType.CMDEXP, exp * (int)Config(GameConfigKeys.CommanderReturnExp) / 100 + int.Parse(del[1]));
            if (int.Parse(del[2]) > 0) AddCurrency(p, (CurrencyType)int.Parse(del[2]), int.Parse(del[3]));
            AddCurrency(p, CurrencyType.SENIORORE, (int)(c.mCostMoney * Config(GameConfigKeys.CMD_Del_Return_Res) / 100));
            p.Commanders.Remove(c);
        }

        /// <summary>
        /// CSReqRecruitList.ToBuffer: paid (1) or due (0), the Command Post's GUID, the client's time. ComRecruitMainUI has
        /// paid a paid refresh (RefurbishCostMoney tokens) or moved a due one's time on by whole periods (CommnaderRecruitTime
        /// at the VIP level's rate) and rolled the pool (CommanderOpeater.CreateRecruitCommander); the record follows it, the
        /// pool rolled again from its seeds: three draws by the post's level's CommanderRecruit weights (the commander
        /// seed), each offer made as RollCommander makes one and keeping its draw's slot.
        /// </summary>
        void RecruitList(Wire w, PlayerRecord p)
        {
            bool paid = w.PopByte() == 1;
            ulong post = w.PopULong();
            uint time = w.PopUInt();
            if (paid && !Pay(p, CurrencyType.TOKEN, Config(GameConfigKeys.RefurbishCostMoney))) return;
            if (!paid && time >= p.RecruitTime)
            {
                uint period = (uint)Math.Ceiling(Config(GameConfigKeys.CommnaderRecruitTime) * int.Parse(Row("VipInfo", VipLevel(p))[27]) * 1.0f / 100);
                p.RecruitTime += ((time - p.RecruitTime) / period + 1) * period;
            }
            p.Recruits.Clear();
            BuildingRecord b = p.Buildings.Find(x => x.Guid == post);
            int level = b == null ? 0 : int.Parse(BuildRow((int)b.Type)[3]);
            var rows = new List<string[]>(level > 0 ? NewPlayer.Rows(mServers.Settings.ResourcesPath, "Commanderrecruit") : new string[0][]);
            int all = 0;
            foreach (string[] r in rows) all += int.Parse(r[2 + level]);
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_REFRSH_COMMANDER);
            for (int n = 0; rows.Count > 0 && n < 3; ++n)
            {
                int at = roll(1, all), sum = 0;
                string[] row = rows.Find(r => (sum += int.Parse(r[2 + level])) >= at);
                if (row == null) continue;
                CommanderArchive c = RollCommander(p, uint.Parse(row[0]));
                c.mIndex = n;
                p.Recruits.Add(c);
            }
            Store.Save();
        }

        /// <summary>
        /// CSReqRecruitCommander.ToBuffer: the offer's slot. RecruitCurrencyCmd has paid the offer's CommanderRecruit price,
        /// given it the next GUID and moved it from the pool to the player's commanders; so does the record.
        /// </summary>
        void RecruitCommander(Wire w, PlayerRecord p)
        {
            byte slot = w.PopByte();
            CommanderArchive c = p.Recruits.Find(x => x.mIndex == slot);
            string[] row = c == null ? null : Row("Commanderrecruit", c.muCommanderType);
            if (row == null || !Pay(p, (CurrencyType)int.Parse(row[1]), uint.Parse(row[2]))) return;
            c.muCommanderGUID.Value = NextGuid(p);
            p.Recruits.Remove(c);
            p.Commanders.Add(c);
            HandBook(p, Row("Commander", c.muCommanderType));
            Store.Save();
        }

        /// <summary>
        /// A commander of a Commander row as CommanderOpeater.CreateCommanderNoGUID makes one: its level, each attribute
        /// and growth (its CommanderGroup row) drawn in its range with the common seed, the skills of CommanderSkillBuild
        /// and the battle eyes (RollEyes).
        /// </summary>
        CommanderArchive RollCommander(PlayerRecord p, uint type)
        {
            string[] row = Row("Commander", type), g = Row("CommanderGroup", int.Parse(row[10]));
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_COMMEN);
            var c = new CommanderArchive { muCommanderType = type, muLevel = ushort.Parse(row[1]) };
            c.mAttack = (uint)roll(int.Parse(row[2]), int.Parse(row[3]));
            c.mDefence = (uint)roll(int.Parse(row[4]), int.Parse(row[5]));
            c.mShield = (uint)roll(int.Parse(row[6]), int.Parse(row[7]));
            c.mCommand = (uint)roll(int.Parse(row[8]), int.Parse(row[9]));
            c.mAttackGrowth = (byte)roll(int.Parse(g[1]), int.Parse(g[2]));
            c.mDefGrowth = (byte)roll(int.Parse(g[3]), int.Parse(g[4]));
            c.mShieldGrowth = (byte)roll(int.Parse(g[5]), int.Parse(g[6]));
            c.mCommandGrowth = (byte)roll(int.Parse(g[7]), int.Parse(g[8]));
            BuildSkills(mServers.Settings.ResourcesPath, c);
            RollEyes(p, c);
            return c;
        }

        /// <summary>
        /// The battle eyes as CommanderOpeater.BuildBattleEyeAttr draws them with the battle-eye seed: each slot not locked
        /// takes an attribute of its BattleEyeAttr row (eye group * 100 + slot + 1) by weight and a value in one of the
        /// attribute's two ranges, the range drawn by weight out of 100.
        /// </summary>
        void RollEyes(PlayerRecord p, CommanderArchive c)
        {
            int group = int.Parse(Row("Commander", c.muCommanderType)[12]);
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_REFRSH_BATTLE_EYE);
            for (int i = 0, m = 0; m < 50 && i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; m++)
            {
                if (c.GetIsLock(i)) { i++; continue; }
                string[] e = Row("BattleEyeAttr", group * 100 + i + 1);
                int all = 0, sum = 0;
                for (int k = 0; k < int.Parse(e[2]); k++) all += int.Parse(e[4 + 10 * k]);
                int r = roll(1, all);
                for (int at = 3; at < 3 + 10 * int.Parse(e[2]); at += 10)
                {
                    if (r > (sum += int.Parse(e[at + 1]))) continue;
                    c.mBattleEyeAttr[i].mAttrID = ushort.Parse(e[at]);
                    int band = roll(0, 100), bands = 0;
                    for (int j = at + 2; j < at + 8; j += 3)
                        if (band <= (bands += int.Parse(e[j + 2]))) { c.mBattleEyeAttr[i].mValue = (ushort)roll(int.Parse(e[j]), int.Parse(e[j + 1])); break; }
                    i++;
                    break;
                }
            }
        }

        /// <summary>
        /// The client's RandomPro draws of one seed, made again from the record's seed as GenRand makes them: each moves
        /// the record's seed and its count of draws (MD_RANDOM_SEED_USE_TIME) as RandomPro.GetRand moves the client's.
        /// </summary>
        static Func<int, int, int> Roll(PlayerRecord p, RandomSeedType seed)
        {
            var rand = new GenRand();
            rand.SRand(p.RandSeeds[(int)seed]);
            return (from, to) =>
            {
                int r = rand.GetRand(from, to);
                p.RandSeeds[(int)seed] = (uint)rand.GetRandSeed();
                PlayerBaseArchive a = Archive(p);
                a.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME) + 1);
                a.mMD.CopyTo(p.MD, 0);
                return r;
            };
        }

        /// <summary>The next GUID of the player's serial, as PlayerBaseArchive.GetNextGUID takes it.</summary>
        static long NextGuid(PlayerRecord p) { return ((long)p.Guid << 31) | p.GuidSerial++; }

        /// <summary>
        /// A price paid as TokenExCommand.UseMoney pays it: alloy, crystal or fuel the record lacks is made up in tokens
        /// (CurrencyExProxy.GetCurrencyExCount: the Currency row's ExUnit tokens a Unit, rounded up) and all it holds is taken.
        /// </summary>
        void Spend(PlayerRecord p, CurrencyType type, int n)
        {
            int held = (int)CurrencyOf(p, type);
            string[] row = Row("Currency", (int)type);
            if (n > held && type >= CurrencyType.MONEY && type <= CurrencyType.SENIORORE && row != null)
            {
                AddCurrency(p, CurrencyType.TOKEN, -(int)Math.Ceiling((n - held) * (long.Parse(row[3]) * 100000L / long.Parse(row[2])) / 100000d));
                n = held;
            }
            AddCurrency(p, type, -n);
        }

        /// <summary>
        /// Takes (sign -1) the costs of a request as Spend takes them (TokenExCommand.UseMoney: a shortfall of alloy,
        /// crystal or fuel in tokens), each currency once, as CurrencyExTokenList.Add sums a currency's costs and GetAllToken
        /// rounds each shortfall; or gives them back as they are (sign 1: a refund takes no tokens off). False, and nothing
        /// taken, where the record cannot pay them so (CanSpend).
        /// </summary>
        bool PayCosts(PlayerRecord p, IDictionary<CurrencyType, int> cost, int sign)
        {
            if (sign < 0 && !CanSpend(p, cost)) return false;
            foreach (KeyValuePair<CurrencyType, int> c in cost)
                if (sign < 0) Spend(p, c.Key, c.Value);
                else AddCurrency(p, c.Key, c.Value);
            return true;
        }

        /// <summary>Adds a row's currency types and counts ("1|2", "50|20"), each times count, to the costs a currency.</summary>
        static void AddCosts(Dictionary<CurrencyType, int> cost, string types, string counts, int count)
        {
            string[] t = types.Split('|'), n = counts.Split('|');
            for (int i = 0; i < t.Length && i < n.Length; i++)
            {
                var type = (CurrencyType)int.Parse(t[i]);
                cost[type] = cost.GetValueOrDefault(type) + int.Parse(n[i]) * count;
            }
        }

        /// <summary>
        /// Whether the record pays these prices as Spend takes them (a shortfall of alloy, crystal or fuel in tokens): they
        /// are taken first from a bill of its balances, where a balance that would pass below 0 wraps above the record's.
        /// </summary>
        bool CanSpend(PlayerRecord p, IDictionary<CurrencyType, int> cost)
        {
            var bill = new PlayerRecord { Token = p.Token };
            foreach (KeyValuePair<CurrencyType, int> c in cost) if (c.Key != CurrencyType.TOKEN) AddCurrency(bill, c.Key, (int)CurrencyOf(p, c.Key));
            foreach (KeyValuePair<CurrencyType, int> c in cost) Spend(bill, c.Key, c.Value);
            foreach (KeyValuePair<CurrencyType, int> c in cost) if (CurrencyOf(bill, c.Key) > CurrencyOf(p, c.Key)) return false;
            return bill.Token <= p.Token;
        }

        bool CanSpend(PlayerRecord p, CurrencyType type, int n) { return CanSpend(p, new Dictionary<CurrencyType, int> { { type, n } }); }

        /// <summary>
        /// CSCommanderPlay.ToBuffer: op type, commander GUID (for a compose the piece's item id), param. Each is kept for a
        /// commander the server holds as the client makes it, with what it costs (Spend): a battle-eye reset
        /// (Play_ResetBattleEye: the Commander row's reset price, EyeCost's for the locked slots (param), the other eyes
        /// drawn again, RollEyes); a skill reset (Play_ResetSkill: the row's price, the skills cleared and built from
        /// CommanderSkillBuild); a rank-up (Play_UpGrade, as CommanderOpeater.CommnaderUpGrade makes it from the CommanderUpGrade row, for the
        /// currencies and items of its ComUpGradeCost rank); a battle eye raised a level (Play_Eye_LvUp: its EyeLvUp row's
        /// next value, item and price, kept on the commander as EyeLevelUp keeps them for a dismissal); a growth raised to
        /// the top (Play_GrowLvUp, GrowFull, for its CommanderGrowLvUp price and items). A compose (Play_Compose) takes the
        /// pieces of its CmdCompose choice (param) and adds one of the choice's commanders, drawn with the commander seed
        /// and made as RollCommander makes one, with the next GUID.
        /// </summary>
        void CommanderPlay(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            long guid = (long)w.PopULong();
            byte param = w.PopByte();
            if (op == (byte)CSCommanderPlay.PlayType.Play_Compose)
            {
                string[] r = Row("CmdCompose", guid);
                if (r == null) return;
                AddCount(p.Items, (uint)guid, -int.Parse(r[1 + 2 * param]));
                string[] ids = r[2 + 2 * param].Split('|');
                CommanderArchive made = RollCommander(p, uint.Parse(ids[Roll(p, RandomSeedType.eRST_REFRSH_COMMANDER)(0, ids.Length - 1)]));
                made.muCommanderGUID.Value = NextGuid(p);
                p.Commanders.Add(made);
                HandBook(p, Row("Commander", made.muCommanderType));
                Store.Save();
                return;
            }
            CommanderArchive c = p.Commanders.Find(x => x.muCommanderGUID.Value == guid);
            string[] row = c == null ? null : Row("Commander", c.muCommanderType);
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_ResetBattleEye)
            {
                // CommanderEye.ProcessClick bills the reset and the locked slots' EyeCost together.
                var bill = new Dictionary<CurrencyType, int>();
                AddCosts(bill, row[13], row[14], 1);
                byte locked = c.mEyeLock;
                c.mEyeLock = param;
                string[] locks = Row("EyeCost", c.GetLockNum());
                if (c.GetLockNum() > 0 && locks != null) AddCosts(bill, locks[1], locks[2], 1);
                if (!PayCosts(p, bill, -1)) { c.mEyeLock = locked; return; }
                c.ClearBattleEye();
                RollEyes(p, c);
                Store.Save();
            }
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_ResetSkill && Pay(p, (CurrencyType)int.Parse(row[15]), uint.Parse(row[16])))
            {
                c.ClearSkill();
                BuildSkills(mServers.Settings.ResourcesPath, c);
                Store.Save();
            }
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_Eye_LvUp && param < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT)
            {
                AttrValue eye = c.mBattleEyeAttr[param];
                foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "EyeLvUp"))
                    if (r[1] == eye.mAttrID.ToString() && r[2] == eye.mValue.ToString())
                    {
                        if (!Pay(p, (CurrencyType)int.Parse(r[6]), uint.Parse(r[7]))) return;
                        eye.mValue = ushort.Parse(r[3]);
                        AddCount(p.Items, uint.Parse(r[4]), -int.Parse(r[5]));
                        foreach (string[] item in NewPlayer.Rows(mServers.Settings.ResourcesPath, "EyeItem"))
                            if (item[1] == r[4]) c.AddCostItem(int.Parse(item[0]), int.Parse(r[5]));
                        c.mCostMoney += uint.Parse(r[7]);
                        break;
                    }
                Store.Save();
            }
            if (c != null && op == (byte)CSCommanderPlay.PlayType.Play_GrowLvUp && param < 4)
            {
                string[] r = Row("CommanderGrowLvUp", c.muCommanderType);
                if (r[1] != "-1" && !Pay(p, (CurrencyType)int.Parse(r[1]), uint.Parse(r[2]))) return;
                AddCount(p.Items, uint.Parse(r[3 + 2 * param]), -int.Parse(r[4 + 2 * param]));
                if (c.mGrowFullItemID == 0) c.mGrowFullItemID = ushort.Parse(r[3 + 2 * param]);
                c.mGrowFUllItemCnt += ushort.Parse(r[4 + 2 * param]);
                GrowFull(c, param);
                Store.Save();
            }
            if (c == null || op != (byte)CSCommanderPlay.PlayType.Play_UpGrade || c.mUpGradeLv >= 3) return;
            string[] cost = Row("ComUpGradeCost", c.muCommanderType);
            var price = new Dictionary<CurrencyType, int>();
            for (int i = 1 + c.mUpGradeLv * 12, k = 0; k < 3; k++)
                if (int.Parse(cost[i + 2 * k]) >= 0) AddCosts(price, cost[i + 2 * k], cost[i + 2 * k + 1], 1);
            if (!PayCosts(p, price, -1)) return;
            for (int i = 1 + c.mUpGradeLv * 12, k = 0; k < 3; k++)
                if (int.Parse(cost[i + 6 + 2 * k]) > 0) AddCount(p.Items, uint.Parse(cost[i + 6 + 2 * k]), -int.Parse(cost[i + 7 + 2 * k]));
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

        /// <summary>
        /// CGTalentLvDown: nothing kept. The level it takes back is one the talent screen has added since its layout
        /// was last saved (TalentOperator.CheckAddSkill), which the server never had; the layout's save (CGTalentLvUp) brings it.
        /// </summary>
        static void TalentLvDown(Wire w, PlayerRecord p) { }

        /// <summary>
        /// CGStoragePhyiscal.ToBuffer: type (1 store, 2 take), time, then the count for 1 and 2. The stamina refills first
        /// (PhysicalInterface.ReducePhy and AddPhy), on the server's clock as the other stamina changes, so that storing
        /// from full starts the refill now.
        /// </summary>
        void StoragePhysical(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            w.PopUInt();
            if (type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical
                && type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
                return;
            ushort count = w.PopUShort();
            UpdatePhysical(p);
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

        /// <summary>
        /// CGTalentLvUp.ToBuffer: op (0 save, 1 reset), layout index; for 0 the points left and the 80 talent levels. A reset
        /// (TalentMainUI.ResetTalent, paid ResetTalentCost tokens) clears the talents and gives the points of every level
        /// from TalentOpenLevel on (LvupAddTamentPoint each), as TalentOperator.ResetTalent does.
        /// </summary>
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
            else if (Pay(p, CurrencyType.TOKEN, Config(GameConfigKeys.ResetTalentCost)))
            {
                Array.Clear(p.Talents, 0, p.Talents.Length);
                p.TalentPoint = (uint)(p.Level - Config(GameConfigKeys.TalentOpenLevel) + 1) * Config(GameConfigKeys.LvupAddTamentPoint);
            }
            Store.Save();
        }

        /// <summary>CGTalentSwitch.ToBuffer: the points left, the layout index (kept as MD_CURRENT_TANELT_INDEX, as
        /// TalentMainUI.LoadTalentBtnOnClickCommon sets it) and its 80 talent levels.</summary>
        void TalentSwitch(Wire w, PlayerRecord p)
        {
            p.TalentPoint = w.PopUShort();
            PlayerBaseArchive a = Archive(p);
            a.SetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX, w.PopByte());
            a.mMD.CopyTo(p.MD, 0);
            for (int i = 0; i < p.Talents.Length; i++)
                p.Talents[i] = w.PopUShort();
            Store.Save();
            Operate(w, 15, 30, 0);   // OP_TALENT, TALENT_SWITCH_SUC (TotalModelSC: "Talent layout switched.")
        }
    }
}
