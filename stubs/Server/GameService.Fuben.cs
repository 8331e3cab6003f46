// Part of the plain stand-in for the game's servers: the game server's stages (fuben): their monsters, results and exit.
using System;
using System.Collections.Generic;
using System.Linq;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The monsters still alive in the stage each player is in (deploy ids, by player GUID).</summary>
        readonly Dictionary<ulong, List<int>> mFubenLive = new Dictionary<ulong, List<int>>();
        /// <summary>The fights won in that stage: milliseconds, ships lost, ships sent.</summary>
        readonly Dictionary<ulong, uint[]> mFubenFought = new Dictionary<ulong, uint[]>();
        /// <summary>The AwardPool row of a stage's card draw (StageEndUI's cards after a three-star clear), by map id: the
        /// tables name none.</summary>
        static readonly int[][] StageCardPools = { new[] { 3001, 3001 } };

        void RegisterFuben()
        {
            mHandlers[MsgDef.CSNotifyEnterMapOK] = FubenEnterOk;
            mHandlers[MsgDef.CSExitFuben] = ExitFuben;
            mHandlers[MsgDef.CSFunbenRqOperate] = FubenOperate;
        }

        /// <summary>
        /// CSNotifyEnterMapOK (no body): the stage has loaded. One monster of each monster pool of the stage's FubenConfig
        /// row comes alive: SCNpcInfo Create with the MonsterPool row id, as FubenMgr.OnAddFubenObj takes it.
        /// </summary>
        void FubenEnterOk(Wire w, PlayerRecord p)
        {
            LoadFubenTables();
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            if (stage == null) return;
            var live = new List<int>();
            foreach (int pool in stage.marrPools)
            {
                if (pool <= 0) continue;
                foreach (MonsterPoolField row in Table<MonsterPoolField>.GetElemAt())
                {
                    if (row.miPoolID != pool) continue;
                    live.Add(row.miDeployID);
                    w.Msg(MsgDef.SCNPCInfo);
                    w.PushSendBuffer((byte)SCNpcInfo.CtrlType.Create);
                    w.PushSendBuffer((ushort)row.ID);
                    break;
                }
            }
            mFubenLive[p.Guid] = live;
            mFubenFought[p.Guid] = new uint[3];
        }

        /// <summary>
        /// Called after a won fight: a monster of the player's stage dies (SCNpcInfo Delete with its deploy id); the
        /// last one ends the stage with SCFubenFinalResult: a win, the time of the stage's won fights and the share of
        /// the fleet they lost (per mille), its stars, the stage's currencies and experience, which the record keeps with
        /// the stars and the story's progress; a boss, trial or seal run ends (FubenMgr.CheckOnEndLimitFuben).
        /// </summary>
        void FubenBattleWon(Wire w, PlayerRecord p, uint deploy, uint time, BattleDataPacket packet)
        {
            List<int> live;
            if (!mFubenLive.TryGetValue(p.Guid, out live) || !live.Remove((int)deploy)) return;
            uint[] fought = mFubenFought[p.Guid];
            fought[0] += time;
            for (int i = 0; i < 8; i++)
            {
                uint ship = packet.m_SelfData.m_PlayerData.mTeamData.Troop[i];
                if (ship != 0 && ship != uint.MaxValue) fought[2]++;
                if (packet.m_LostFlag.IsSetBit(i)) fought[1]++;
            }
            w.Msg(MsgDef.SCNPCInfo);
            w.PushSendBuffer((byte)SCNpcInfo.CtrlType.Delete);
            w.PushSendBuffer((ushort)deploy);
            if (live.Count > 0) return;
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            byte seconds = (byte)Math.Min(fought[0] / 1000, 255), lost = (byte)Math.Min(fought[1] * 1000 / Math.Max(fought[2], 1), 255);
            // A star for the clear and one for each condition of the stage that the fights meet, as StageEndUI checks them
            // (no active skill is used in a fight here).
            int stars = 1 + (stage.miNormTime > 0 && stage.miNormTime >= seconds ? 1 : 0) + (stage.miTroopLost > 0 && stage.miTroopLost >= lost ? 1 : 0);
            w.Msg(MsgDef.SCFubenFinalResult);
            w.PushSendBuffer((byte)FubenMgr.FubenResult.RetCodeType.Win);
            w.PushSendBuffer(seconds);
            for (int i = 0; i < stage.marrAwardMoneyType.Length; i++)
            {
                int type = stage.marrAwardMoneyType[i], n = stage.marrAwardMoney[i];
                w.PushSendBuffer((byte)type);
                w.PushSendBuffer(n);
                if (type >= 0 && n > 0) AddCurrency(p, (CurrencyType)type, n);
            }
            w.PushSendBuffer(stage.miExp);
            w.PushSendBuffer((byte)stars);
            w.PushSendBuffer(lost);
            w.PushSendBuffer((byte)0);                          // active skills used
            w.PushSendBuffer((ushort)100);                      // system currency rate
            AddExp(p, (uint)stage.miExp);
            // The stars are kept (the full-star award flag in bit 7 stays) and the story moves on to the next stage.
            int idx = stage.miSaveIdx;
            p.FubenStars[idx] = (byte)((p.FubenStars[idx] & 0x80) | Math.Max(p.FubenStars[idx] & 0x7F, stars));
            FubenType kind = FubenMgr.GetFubenTypeByMapID(stage.ID);
            if (kind == FubenType.FB_STORY && stage.ID >= p.FubenMapId)
                p.FubenMapId = (short)NextStage(stage.ID, kind, stage.ID);
            // The tower goes on to its next floor, and from the top floor back to the first (FubenMgr.CalcNextTowerFubenMapID).
            else if (kind == FubenType.FB_TOWER && stage.ID >= p.TowerMapId)
                p.TowerMapId = (short)NextStage(stage.ID, kind, 0);
            if (kind == FubenType.FB_BOSS || kind == FubenType.FB_TRIAL || kind == FubenType.FB_SEAL) p.FubenFlags[idx] &= 0x7F;
            if (stars == 3) CardDraw(w, p, stage.ID);
            Store.Save();
        }

        /// <summary>
        /// A three-star clear's card draw: an award of the stage's pool (StageCardPools), drawn by weight, goes on the
        /// record and to the client with GCRandAward, which RandAwardMgr.OnRecvRandAward gives there at once; the end
        /// screen's cards (StageEndUI.ShowRandAward) show it when one is picked.
        /// </summary>
        void CardDraw(Wire w, PlayerRecord p, int map)
        {
            int[] entry = Array.Find(StageCardPools, e => e[0] == map);
            string[] pool = entry == null ? null : Row("AwardPool", entry[1]);
            if (pool == null) return;
            int award = AwardOfPool(pool, mRandom.Next(1, PoolWeights(pool).Values.Sum() + 1));
            GiveAward(p, Row("AwardInfo", award));
            w.Msg(MsgDef.GCRandAward);
            w.PushSendBuffer((uint)entry[1]);
            w.PushSendBuffer((uint)award);
        }

        /// <summary>
        /// Called after a lost fight: in a seal stage the loss is a death (SCFubenFinalResult with no win: FubenMgr.DealSealFail),
        /// which the record counts and the player may buy back (CSFubenRqOperate eBuyDieCount).
        /// </summary>
        void FubenBattleLost(Wire w, PlayerRecord p)
        {
            if (!mFubenLive.ContainsKey(p.Guid) || FubenMgr.GetFubenTypeByMapID(p.MapId) != FubenType.FB_SEAL) return;
            p.FubenDieFlag = 1;
            p.FubenDieCount = (byte)Math.Min(p.FubenDieCount + 1, 255);
            Store.Save();
            w.Msg(MsgDef.SCFubenFinalResult);
            w.PushSendBuffer((byte)FubenMgr.FubenResult.RetCodeType.Fail);
        }

        /// <summary>
        /// An entry into a boss, trial or seal stage (FubenMgr.CheckOnStartLimitFuben): counted once a run (the stage's
        /// flag bit 7) in the day's and week's entries of its StageEnter save index, which a new week or day starts again
        /// (FubenMgr.GetCurCountInfoByFubenID, which also ends a run of an earlier day); a seal run starts with no deaths
        /// and takes its EnterFubenCost item.
        /// </summary>
        void FubenEntered(PlayerRecord p, int map)
        {
            LoadFubenTables();
            FubenType kind = FubenMgr.GetFubenTypeByMapID(map);
            if (kind != FubenType.FB_BOSS && kind != FubenType.FB_TRIAL && kind != FubenType.FB_SEAL) return;
            FubenConfigField stage = Table<FubenConfigField>.GetField(map);
            int save = Table<StageEnterField>.GetField(stage.miFubenID).miSaveDataIdx, day = DayCount();
            FubenLimitData limit = p.FubenLimits[save] ?? (p.FubenLimits[save] = new FubenLimitData());
            ushort week = (ushort)((day - 1) / 7 + 1);
            byte weekday = (byte)(DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek);
            if (limit.muWeek != week || limit.mbyDay != weekday)
            {
                if (limit.muWeek != week) limit.mbyWeekCount = 0;
                limit.muWeek = week;
                limit.mbyDay = weekday;
                limit.mbyDayCount = 0;
                p.FubenFlags[stage.miSaveIdx] &= 0x7F;
            }
            if ((p.FubenFlags[stage.miSaveIdx] & 0x80) != 0) return;
            limit.mbyDayCount++;
            limit.mbyWeekCount++;
            p.FubenFlags[stage.miSaveIdx] |= 0x80;
            if (kind != FubenType.FB_SEAL) return;
            p.FubenDieFlag = p.FubenDieCount = 0;
            string[] cost = Row("EnterFubenCost", map);        // the entry's item (StageBuffUIMain.EnterSealFuben)
            if (cost != null && int.Parse(cost[1]) > 0) TakeItem(p, uint.Parse(cost[1]), uint.Parse(cost[2]));
        }

        /// <summary>The first stage of the type after the given map in table order, or the fallback.</summary>
        static int NextStage(int map, FubenType type, int fallback)
        {
            int first = 0;
            foreach (FubenConfigField next in Table<FubenConfigField>.GetElemAt())
            {
                if (FubenMgr.GetFubenTypeByMapID(next.ID) != type) continue;
                if (next.ID > map) return next.ID;
                if (first == 0) first = next.ID;
            }
            return fallback != 0 ? fallback : first;
        }

        /// <summary>
        /// CSExitFuben (no body): back to the map and place of the stage's transfer, aimed at the stage's entrance
        /// (StageEnter miDeployID): SCRetEnterMap OK. A seal run ends with its deaths (FubenMgr.ClearSealDataOnExitFuben).
        /// </summary>
        void ExitFuben(Wire w, PlayerRecord p)
        {
            LoadFubenTables();
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            w.Msg(MsgDef.SCRetEnterMap);
            if (stage == null)
            {
                w.PushSendBuffer((byte)SCRetEnterMap.RetType.IDInvalid);
                return;
            }
            MapTransferField tf = Table<MapTransferField>.GetField(stage.miTransferID);
            StageEnterField entry = Table<StageEnterField>.GetField(stage.miFubenID);
            mFubenLive.Remove(p.Guid);
            p.FubenBuff = uint.MaxValue;                    // the client's leaving clears the stage buff (FubenMainUI, StageEndUI)
            if (FubenMgr.GetFubenTypeByMapID(p.MapId) == FubenType.FB_SEAL)
            {
                p.FubenFlags[stage.miSaveIdx] &= 0x7F;      // FubenMgr.ClearSealDataOnExitFuben
                p.FubenDieFlag = p.FubenDieCount = 0;
            }
            p.MapId = (short)tf.SrcMapID;
            p.SailTargetId = (ushort)entry.miDeployID;
            p.SailStartTime = 0;                            // SCRetEnterMap clears the sail times
            Store.Save();
            w.PushSendBuffer((byte)SCRetEnterMap.RetType.OK);
            w.PushSendBuffer(p.MapId);
            w.PushSendBuffer(tf.SrcPosX);
            w.PushSendBuffer(tf.SrcPosY);
            w.PushSendBuffer(tf.SrcPosZ);
            w.PushSendBuffer((uint)entry.miDeployID);
        }

        /// <summary>StageBuffUIBuyRandomTemplete.GetRandomBuff on the record: a roll of the common seed over the random buffs' weights.</summary>
        static uint RandomStageBuff(PlayerRecord p, RandomBuffLotter lotter)
        {
            int roll = Roll(p, RandomSeedType.eRST_COMMEN)(1, lotter.GetAllRandom()), sum = 0;
            foreach (BuffLotterBuffRandom b in lotter.mBuffRandom)
                if ((sum += b.mRandomNum) >= roll) return b.mBuff;
            return uint.MaxValue;
        }

        /// <summary>
        /// CSFubenRqOperate.ToBuffer: the operation, then its tail (a buff index; a stage id; a stage id and the client
        /// time). The client applies each operation itself and no reply comes. The record keeps the full-star award; the
        /// stage buff bought with its price (StageBuffUIBuyTemplete: the static buff of BuffLotter row 1 at the index; the
        /// random one, StageBuffUIBuyRandomTemplete, at index 5: RandomStageBuff), kept until the stage is left; a seal death
        /// bought back (FubenMgr.BuyDieCount: SealFubenBuyDieCountMoney tokens a death); a trial's reset (FubenMgr.
        /// ResetTrailStep) ends its run; of a sweep (FubenMgr.StartWipe) the sweep card (item 600) it takes, its stamina,
        /// the stage's currencies, its experience (SweepExp; its drops are rolled on the client), the day's sweep count
        /// and the cooldown's end (FubenMgr.GetFubenWipeMaxCoolTime); the cooldown's clearing (FubenMgr.ClearFubenWipeCoolTime) the
        /// tokens of the time left at the client's time; a reset of the count (FubenMgr.ResetFubenWipe) its tokens.
        /// </summary>
        void FubenOperate(Wire w, PlayerRecord p)
        {
            var op = (CSFubenRqOperate.FubenOpType)w.PopByte();
            LoadFubenTables();
            if (op == CSFubenRqOperate.FubenOpType.eResetTower) ResetTower(p);
            else if (op == CSFubenRqOperate.FubenOpType.eFubenBuff)
            {
                BuffLotterField lotter = Table<BuffLotterField>.GetField(1);
                int index = w.PopByte();
                bool random = index == BuffLotterField.GetRandomBuffIndex();
                List<BuffLotterCost> price = random ? lotter.mRandomLotter.mCostList : lotter.mStaticLotter[index].mCostList;
                if (price.Count == 0 || Pay(p, (CurrencyType)price[0].mType, price[0].mCount)) p.FubenBuff = random ? RandomStageBuff(p, lotter.mRandomLotter) : lotter.mStaticLotter[index].mBuffID;
            }
            else if (op == CSFubenRqOperate.FubenOpType.eGetAward) FubenStarAward(p, (int)w.PopUInt());
            else if (op == CSFubenRqOperate.FubenOpType.eBuyDieCount && p.FubenDieFlag != 0
                && Pay(p, CurrencyType.TOKEN, Config(GameConfigKeys.SealFubenBuyDieCountMoney) * p.FubenDieCount))
                p.FubenDieFlag = 0;
            else if (op == CSFubenRqOperate.FubenOpType.eResetFubenStep)
                p.FubenFlags[Table<FubenConfigField>.GetField((int)w.PopUInt()).miSaveIdx] &= 0x7F;
            else if (op == CSFubenRqOperate.FubenOpType.eWipeFuben || op == CSFubenRqOperate.FubenOpType.eClearWipeCool
                || op == CSFubenRqOperate.FubenOpType.eResetWipeCount)
            {
                int map = (int)w.PopUInt();
                uint time = w.PopUInt();
                FubenConfigField stage = Table<FubenConfigField>.GetField(map);
                if (stage == null) return;
                if (p.FubenWipeDay != DayCount())
                {
                    Array.Clear(p.FubenWipes, 0, p.FubenWipes.Length);
                    p.FubenWipeDay = (ushort)DayCount();
                }
                if (op == CSFubenRqOperate.FubenOpType.eResetWipeCount) ResetWipes(p, stage.miSaveIdx);
                if (op == CSFubenRqOperate.FubenOpType.eClearWipeCool && time <= p.FubenWipeCool[stage.miSaveIdx]
                    && Pay(p, CurrencyType.TOKEN, (uint)CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TIME, p.FubenWipeCool[stage.miSaveIdx] - time)))
                    p.FubenWipeCool[stage.miSaveIdx] = 0;
                CountRecord card = p.Items.Find(x => x.Id == 600);
                if (op != CSFubenRqOperate.FubenOpType.eWipeFuben || card == null) { Store.Save(); return; }
                if (--card.Num == 0) p.Items.Remove(card);
                p.FubenWipes[stage.miSaveIdx]++;
                int vip = VipLevel(p);
                p.FubenWipeCool[stage.miSaveIdx] = time + 60 * (vip > 0 ? uint.Parse(Row("VipInfo", vip)[2]) : Config(GameConfigKeys.eFubenWipeCoolTime));
                SpendPhysical(p, (uint)FubenMgr.GetFubenNeedPhysical(map));
                for (int i = 0; i < stage.marrAwardMoneyType.Length; i++)
                    if (stage.marrAwardMoneyType[i] >= 0 && stage.marrAwardMoney[i] > 0)
                        AddCurrency(p, (CurrencyType)stage.marrAwardMoneyType[i], stage.marrAwardMoney[i]);
                SweepExp(p, stage);
            }
            Store.Save();
        }

        /// <summary>
        /// A sweep's experience and commander experience as FubenWipeDelegate.GenerateWipeInfo draws them on the common
        /// seed: a monster of each MonsterPool of the stage, then each monster's nine shiny draws (BG_BattleManager.
        /// SimulateCalcKillMonsterAward; the monsters' rows drop nothing); their MonsterTeam experience and commander
        /// experience, raised by the commander in office's CSL_EXP skills (CommanderOpeater.GetCommanderSKillEffect),
        /// and the stage's experience.
        /// </summary>
        void SweepExp(PlayerRecord p, FubenConfigField stage)
        {
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_COMMEN);
            var teams = new List<MonsterTeamField>();
            foreach (int pool in stage.marrPools)
            {
                if (pool <= 0) continue;
                var rows = new List<MonsterPoolField>(Table<MonsterPoolField>.GetElemAt()).FindAll(x => x.miPoolID == pool);
                int r = roll(0, rows.Sum(x => x.miRate));
                MonsterPoolField pick = rows.Find(x => (r -= x.miRate) <= 0) ?? rows[0];
                teams.Add(Table<MonsterTeamField>.GetField((int)Table<MapDeployField>.GetField(pick.miDeployID).MonsterTeamID));
            }
            for (int i = 0; i < teams.Count * 9; i++) roll(0, 100);
            CommanderArchive c = p.Commanders.Find(x => x.mParam == 1);
            uint extra = 0, exp = (uint)Math.Max(stage.miExp, 0), cmdExp = 0;
            if (c != null)
                foreach (CommanderSkill s in c.mSkillList)
                    if (s.m_uSkillType == 2 && Table<CommanderSkillField>.GetField(s.m_uSkillID).mLogicID == (int)CommanderSkillLogicID.CSL_EXP)
                        extra += Table<CommanderSkillField>.GetField(s.m_uSkillID).mValue;
            foreach (MonsterTeamField t in teams)
            {
                if (t.Exp > 0) exp += (uint)(t.Exp + t.Exp * extra / 100);
                if (t.CommanderExp > 0) cmdExp += (uint)(t.CommanderExp + t.CommanderExp * extra / 100);
            }
            AddExp(p, exp);
            p.CmdExp += cmdExp;
        }

        /// <summary>A price the record pays as Spend takes it (a shortfall of alloy, crystal or fuel in tokens), where it can (CanSpend).</summary>
        bool Pay(PlayerRecord p, CurrencyType type, uint count)
        {
            if (!CanSpend(p, type, (int)count)) return false;
            Spend(p, type, (int)count);
            return true;
        }

        /// <summary>
        /// A reset of a stage's sweeps (FubenMgr.ResetFubenWipeCallback): the count (low 4 bits, as FubenSubData.mbyWipeCount
        /// packs it) back to 0, one more reset (high 4 bits), for GameConfigInfo ResetFubenWipeCost tokens times that reset.
        /// </summary>
        void ResetWipes(PlayerRecord p, int idx)
        {
            int resets = p.FubenWipes[idx] >> 4;
            uint cost = Config(GameConfigKeys.ResetFubenWipeCost) * (uint)(resets + 1);
            if (p.Token < cost) return;
            AddCurrency(p, CurrencyType.TOKEN, -(int)cost);
            p.FubenWipes[idx] = (byte)((resets + 1) << 4);
            Store.Save();
        }

        /// <summary>
        /// A tower reset (FubenMgr.ResetTowerFuben): back to the first floor, one more reset on the day, which is kept as
        /// the client keys it (Year * 10000 + (Month - 1) * 100 + Day).
        /// </summary>
        void ResetTower(PlayerRecord p)
        {
            DateTime now = DateTime.Now;
            uint day = (uint)(now.Year * 10000 + (now.Month - 1) * 100 + now.Day);
            if (p.TowerResetDay != day) { p.TowerResetDay = day; p.TowerResets = 0; }
            p.TowerResets++;
            p.TowerMapId = 0;
            Store.Save();
        }

        /// <summary>
        /// The full-star award of a chapter (FubenMgr.SendGetAwardMsg): its StageEnter currencies, and the award flag (bit 7)
        /// on the stars of its first stage, where FubenMgr.SetFubenStarFullAwardFlag keeps it.
        /// </summary>
        void FubenStarAward(PlayerRecord p, int fuben)
        {
            LoadFubenTables();
            StageEnterField entry = Table<StageEnterField>.GetField(fuben);
            if (entry == null) return;
            foreach (FubenConfigField stage in Table<FubenConfigField>.GetElemAt())
            {
                if (stage.miFubenID != fuben) continue;
                p.FubenStars[stage.miSaveIdx] |= 0x80;
                break;
            }
            for (int i = 0; i < entry.marrMoneyType.Length; i++)
                if (entry.marrMoneyType[i] >= 0 && entry.marrMoney[i] > 0)
                    AddCurrency(p, (CurrencyType)entry.marrMoneyType[i], entry.marrMoney[i]);
            Store.Save();
        }

        /// <summary>
        /// The stage tables. FubenConfig rows register themselves with the client's FubenMgr as they parse, so they
        /// are read only where no one has read them yet (the servers may share the process with the game).
        /// </summary>
        static void LoadFubenTables()
        {
            LoadSpaceTables();
            LoadBattleTables();
            if (!Table<FubenConfigField>.IsHaveField(1001)) Table<FubenConfigField>.Load("English/Table/Share/FubenConfig");
            if (Table<MonsterPoolField>.IsHaveField(1)) return;
            Table<MonsterPoolField>.Load("English/Table/Share/MonsterPool");
            Table<StageEnterField>.Load("English/Table/Share/StageEnter");
            Table<BuffLotterField>.Load("English/Table/Share/BuffLotter");
        }
    }
}
