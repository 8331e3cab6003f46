// Part of the plain stand-in for the game's servers: the game server's battles (CSReqBattle -> SCRetBattle).
using System;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        static readonly object sBattleLock = new object();

        /// <summary>
        /// CSReqBattle.ToBuffer: logic type, deploy id, client time, team flag (then main ship GUID, its index and
        /// the 8 team slots), then a tail by type. BT_BAT_UPDATE_PHY only tells the server a fight's playback has
        /// ended (its stamina went with the fight: FightAward): no reply. A fight is answered with SCRetBattle: the
        /// teams and a seed (BattleDataPacket, as EmulatorInfo.GeneratePlayerData builds one for a PvE fight), who died
        /// (the game's own BG_* code runs the fight here, as the client will run it again) and the damage sum the client
        /// compares.
        /// </summary>
        void Battle(Wire w, PlayerRecord p)
        {
            var type = (BattleLogicType)w.PopByte();
            uint deploy = w.PopUInt();
            uint clientTime = w.PopUInt();
            byte dirty = w.PopByte();
            uint[] team = (uint[])p.Team.Clone();
            byte mainIndex = p.MainShipIndex;
            if (dirty != 0)
            {
                w.PopULong();
                mainIndex = w.PopByte();
                for (int i = 0; i < team.Length; i++) team[i] = w.PopUInt();
                if (!RentedTeam(type))
                {
                    p.MainShipIndex = mainIndex;
                    team.CopyTo(p.Team, 0);
                }
            }
            if (type == BattleLogicType.BT_BAT_UPDATE_PHY) return;

            uint minePoint = 0;
            byte mineOp = 0;
            if (type == BattleLogicType.BT_STAR_CAPTURE) deploy = MiningDeploy(w, out minePoint, out mineOp);
            BattleDataPacket packet = PvePacket(p, type, deploy, mainIndex, team);
            if (minePoint != 0) MineOwnerEnemy(p, packet, minePoint);
            PlayerRecord rival = type == BattleLogicType.BT_ARENA ? ArenaEnemy(w, p, packet) : null;
            if (type == BattleLogicType.BT_LEARNFROM) LearnFromEnemy(w, p, packet);
            if (type == BattleLogicType.BT_PVPDEFEND) DefendEnemy(p, packet);
            PlayerRecord spaceRival = type == BattleLogicType.BT_SPACE_PVP ? SpacePvpEnemy(p, packet, deploy) : null;
            if (type == BattleLogicType.BT_STARRS) packet.m_DeployID = deploy = StarRsDeploy(w, p, packet, deploy);
            PlayerRecord endlessRival = type == BattleLogicType.BT_ENDLESS ? EndlessEnemy(p, packet) : null;
            byte cupState = 0;
            PlayerRecord cupRival = type == BattleLogicType.BT_LOGCI_WORLDCUP ? WorldCupEnemy(w, p, packet, out cupState) : null;
            uint allianceRival = type == BattleLogicType.BT_ALLIANCE ? AllianceBatPacket(w, p, packet) : 0;
            uint crc = 0, damage, cost, extraExp;
            bool win;
            lock (sBattleLock)
            {
                LoadBattleTables();
                // The game keeps its battle manager in an internal singleton (BG_GameLogicModuleManager).
                System.Type modules = typeof(BG_BattleManager).Assembly.GetType("BG_GameLogicModuleManager");
                object instance = modules.GetMethod("GetInstance").Invoke(null, null);
                var manager = (BG_BattleManager)modules.GetMethod("GetBattleManager").Invoke(instance, null);
                manager.Clean();
                BG_BattleBalance balance = BG_BattleGenerator.GenerateBalance(packet);
                foreach (BG_SkillEffect e in balance.m_Record.Effects)
                    for (int i = 0; i < e.m_ResultCount; i++)
                        if (e.m_Result[i] != null && e.m_Result[i].HaveResult((ushort)EffectResultType.EFFRES_DIE))
                            packet.m_DieFlag.SetBit(e.m_Result[i].m_SelfIndex, true);
                foreach (BG_BattleStat stat in manager.Valuate.mStat)
                    crc += stat.m_AllDamage;
                damage = manager.Valuate.mStat[1].m_AllDamage;   // what the world boss screens show
                manager.ReCalculateValuate(packet.m_DieFlag);
                win = manager.Valuate.mbFriendWin;
                cost = manager.Valuate.mCostTime;
                CommanderArchive c = p.Commanders.Find(x => x.mParam == 1);
                extraExp = c == null ? 0 : manager.GetCommanderSKillEffect(c.mSkillList, CommanderSkillLogicID.CSL_EXP);
                manager.Clean();
            }
            // A troop ship (not the main ship) that died in the fight is lost (in a duel none is).
            for (int i = 0; i < 8; i++)
                if (i != mainIndex && packet.m_DieFlag.IsSetBit(i) && type != BattleLogicType.BT_LEARNFROM) packet.m_LostFlag.SetBit(i, true);
            // SCRetBattle takes a lost troop ship off the player's troops and its slot of the team (not after a Bastion
            // defence or an alliance battle PvE fight); the record does the same.
            for (int i = 0; i < 8; i++)
                if (packet.m_LostFlag.IsSetBit(i) && i != p.MainShipIndex && type != BattleLogicType.BT_PVPDEFEND && type != BattleLogicType.BT_LOGIC_ALLIANCEPVE)
                {
                    AddCount(p.Troops, p.Team[i], -1);
                    p.Team[i] = uint.MaxValue;
                }
            Store.Save();

            w.Msg(MsgDef.RetBattle);
            w.PushSendBuffer((byte)0);                  // no debug effect list
            WritePacket(w, packet);
            w.PushSendBuffer(crc);
            w.PushSendBuffer(clientTime);
            w.PushSendBuffer((ushort)100);              // system param rate
            w.PushSendBuffer((byte)(type == BattleLogicType.BT_WORLDCUP_SIMULATE && win ? 1 : 0)); // win byte, read only for the world cup simulation
            if (rival != null) ArenaResult(w, p, rival, win);
            if (rival != null) KeepArenaRecords(p, rival, packet, win);
            PlayerRecord mineOwner = Store.Players.Find(q => minePoint != 0 && q.Mine == minePoint && q != p);
            uint ownerGathered = mineOwner == null ? 0 : mineOwner.MineGathered;
            if (minePoint != 0) MiningResult(w, p, minePoint, mineOp, win);
            if (spaceRival != null) SpacePvpResult(p, spaceRival, win);
            if (type == BattleLogicType.BT_STARRS && win && packet.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP) StarRsAward(p, deploy);
            if (endlessRival != null) EndlessFought(p, win);
            if (cupRival != null) WorldCupFought(p, cupRival, cupState, packet.mRandSeed, win);
            if (type == BattleLogicType.BT_WORLDBOSS) WorldBossFought(w, p, damage);
            if (type == BattleLogicType.BT_PVPDEFEND) DefendFought(p, win, cost);
            if (type == BattleLogicType.BT_ALLIANCE_FUBEN) AllianceFubenFought(w, p, win, damage);
            if (type == BattleLogicType.BT_LOGIC_ALLIANCEPVE) AllianceBatPveFought(w, p, win);
            if (allianceRival != 0) AllianceBatFought(p, allianceRival, packet, win);
            if (minePoint != 0) KeepMiningRecords(p, mineOwner, minePoint, mineOp, mineOwner == null ? 0 : mineOwner.MineGathered - ownerGathered, packet, win);
            FightAward(w, p, type, packet, win, extraExp);
            if (win) FubenBattleWon(w, p, deploy, cost, packet);
            else FubenBattleLost(w, p);
        }

        /// <summary>
        /// The award of a fight: what the client's SCRetBattle gives itself (BattleMsgOperator.HandleBattleResult:
        /// BG_BattleManager.CalAwardAddToPlayer) after a story, space, star (against monsters) or world boss fight: nine
        /// draws of the common random seed for the shiny enemies (the monsters' rows drop nothing), and on a win the
        /// MonsterTeam row's experience (at the fight's rate, 100) and commander experience, each raised by the commander in
        /// office's CSL_EXP skills; a won story or space fight costs its BattleCost stamina (BattleMsgOperator.CountPhy).
        /// An alliance stage or world cup sparring win shows the same award (BattleVictoryPanel) and gives none itself:
        /// GCBattleAward brings it. The record keeps them all.
        /// </summary>
        void FightAward(Wire w, PlayerRecord p, BattleLogicType type, BattleDataPacket packet, bool win, uint extraExp)
        {
            bool phy = type == BattleLogicType.BT_COMMON || type == BattleLogicType.BT_NAVIGATE;
            bool pve = packet.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE && (type == BattleLogicType.BT_STARRS || type == BattleLogicType.BT_STAR_CAPTURE);
            bool sent = type == BattleLogicType.BT_ALLIANCE_FUBEN || type == BattleLogicType.BT_WORLDCUP_SIMULATE;
            if (!phy && !pve && !sent && type != BattleLogicType.BT_WORLDBOSS) return;
            if (!sent)
            {
                Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_COMMEN);
                for (int i = 0; i < 9; i++) roll(0, 100);
            }
            MapDeployField deploy = Table<MapDeployField>.GetField((int)packet.m_DeployID);
            MonsterTeamField team = deploy == null ? null : Table<MonsterTeamField>.GetField((int)deploy.MonsterTeamID);
            if (win && team != null)
            {
                uint exp = (uint)(team.Exp + team.Exp * extraExp / 100), cmdExp = (uint)(team.CommanderExp + team.CommanderExp * extraExp / 100);
                AddExp(p, exp);
                p.CmdExp += cmdExp;
                if (sent)
                {
                    w.Msg(MsgDef.GCBattleAward);
                    w.PushSendBuffer((byte)0);                  // no equipment
                    w.PushSendBuffer((byte)2);
                    w.PushSendBuffer((byte)AwardStaticData.AwardType.AWARD_EXP);
                    w.PushSendBuffer((byte)0);
                    w.PushSendBuffer(exp);
                    w.PushSendBuffer((byte)AwardStaticData.AwardType.AWARD_COMMANDER_EXP);
                    w.PushSendBuffer((byte)0);
                    w.PushSendBuffer(cmdExp);
                }
            }
            if (win && phy) SpendPhysical(p, Table<BattleCostField>.GetField((int)packet.m_DeployID).CostPhysics);
            Store.Save();
        }

        /// <summary>PhysicalInterface.UpdatePhy on the record: a point each PhysicalInterval seconds since its last change, up to the maximum.</summary>
        void UpdatePhysical(PlayerRecord p)
        {
            uint now = Servers.Now(), interval = Config(GameConfigKeys.PhysicalInterval);
            if (p.Physical < p.PhysicalMax)
            {
                uint n = (now - p.PhysicalTime) / interval;
                p.Physical = Math.Min(p.PhysicalMax, p.Physical + n);
                p.PhysicalTime += n * interval;
            }
            if (p.Physical >= p.PhysicalMax) p.PhysicalTime = now;
        }

        /// <summary>
        /// PhysicalInterface.ReducePhyAtTime on the record: the cost where it holds enough; from full the refill starts now
        /// (by the server's clock, which the client's takes again at the next sign-in).
        /// </summary>
        void SpendPhysical(PlayerRecord p, uint cost)
        {
            UpdatePhysical(p);
            if (p.Physical < cost) return;
            p.Physical -= cost;
        }

        /// <summary>The stamina bought today (PhysicalInterface.CheckBuyCount): none on a new day.</summary>
        static void PhysicalDay(PlayerRecord p)
        {
            if (DayCount(p.BuyPhysicalTime) == DayCount()) return;
            p.BuyPhysicalCount = 0;
            p.BuyPhysicalTime = Servers.Now();
        }

        /// <summary>A world cup team (rented troops as Troops rows, PvpWorldCupManager.GetTeamInfo), not the player's team.</summary>
        static bool RentedTeam(BattleLogicType type)
        {
            return type == BattleLogicType.BT_LOGCI_WORLDCUP || type == BattleLogicType.BT_WORLDCUP_SIMULATE;
        }

        /// <summary>
        /// The player's side (PlayerSide), the team as sent (troops as their rows); the enemy is the deploy's monster team
        /// (BATTLE_TYPE_CLIENT.PVE, the client reads it from its tables).
        /// </summary>
        BattleDataPacket PvePacket(PlayerRecord p, BattleLogicType type, uint deploy, byte mainIndex, uint[] team)
        {
            var packet = new BattleDataPacket { LogicType = type, m_DeployID = deploy, mRandSeed = mServers.Settings.BattleSeed != 0 ? mServers.Settings.BattleSeed : (uint)mRandom.Next(1, 100000) };
            packet.m_SelfData.m_BattleType = (byte)BattleSelfResult.BattleType.BTTYPE_PVE_PVP;
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVE;
            BattlePlayerData self = packet.m_SelfData.m_PlayerData;
            // The team as kept holds troop types (CGTeamData); a fight's team holds their Troops rows (BG_TroopBody.Init), as
            // TroopInterface.GetTabIDByTroopType maps them. A world cup team holds rented Troops rows already.
            bool rented = RentedTeam(type);
            uint[] types = (uint[])team.Clone();
            for (int i = 0; i < team.Length; i++)
            {
                string[] row = rented || i == mainIndex || team[i] == 0 || team[i] == uint.MaxValue ? null : TroopRow(p, team[i]);
                if (row != null) team[i] = uint.Parse(row[0]);
            }
            self.mTeamData.mMainShipIndex = mainIndex;
            self.mTeamData.Troop = team;
            LoadBattleTables();
            PlayerSide(p, self, deploy, mainIndex, types);
            return packet;
        }

        /// <summary>
        /// A player's side from the record, as the client builds its own for its power (ShipOperate.MakeShipCopy and
        /// CalBattleTroopFactor): the flagship's skills (its Ship row's, its equipment's, its own) and values through the
        /// game's property calculator (the ship, its equipment, the commander in office, the talents, the stage buff in the
        /// fight's stage); the troop factor (that commander, the stage buff, the flagship's equipment, the stars, the alliance
        /// experience, the top levels), the talents and each troop slot's strengthening (types: the slots' troop types, by
        /// which it is kept). A commander skill of type 3 keeps its flag (it hangs on the team: SkillActive has no rows); the
        /// others are on, as CommanderSkillActive sets them.
        /// </summary>
        void PlayerSide(PlayerRecord p, BattlePlayerData d, uint deploy, byte mainIndex, uint[] types)
        {
            PlayerBaseArchive a = PlayerWriter.Base(p);
            ShipRecord main = p.Ships.Find(s => s.Guid == p.MainShip);
            LeadShipField row = main == null ? null : Table<LeadShipField>.GetField((int)main.Type);
            if (row == null) return;
            ShipArchive ship = ShipArchiveOf(p, main);
            var factors = new BG_ShipPropFactorMemData();
            CommanderArchive c = p.Commanders.Find(x => x.mParam == 1);
            if (c != null)
            {
                c.CopyTo(factors.m_Comander);
                foreach (CommanderSkill s in factors.m_Comander.mSkillList)
                    if (s != null && s.m_uSkillType != 3) s.m_IsActive = 1;
                factors.m_Comander.CopyTo(d.mTroopFactor.mCommander);
            }
            a.mTalentArchive.CopyTo(factors.m_Talent);
            a.mTalentArchive.CopyTo(d.mTalentData);
            factors.m_uMainShipTabID = (int)ship.GetOrgType();

            ShipMemory m = d.mShipMemory;
            m.m_Type = main.Type;
            int n = 0, k = 0, e = 0;
            foreach (uint skill in row.mSkill)
                if (skill != 0 && skill != uint.MaxValue && n < m.m_Skill.Length) m.m_Skill[n++] = skill;
            for (int slot = 0; slot < ship.mEquipGUID.Length; slot++)
            {
                EquipRecord r = p.Equips.Find(x => x.Ship == main.Guid && x.Slot == slot);
                if (r == null) continue;
                EquipArchive ea = EquipArchiveOf(r);
                ea.CopyTo(d.mTroopFactor.mEquipList[k]);
                factors.m_pEquip[k++] = ea;
                if (ea.mSkillID > 0 && Table<EquipSpellField>.IsHaveField(ea.mSkillID)) m.m_EquipSkill[e++] = ea.mSkillID;
            }
            foreach (int skill in ship.mnSkill)
                if (skill > 0 && Table<ShipSpellField>.IsHaveField(skill) && n < m.m_Skill.Length) m.m_Skill[n++] = (uint)skill;

            var env = new BG_PlayerPropEnvironmentFactor();
            env.SetDeployID(Table<MapDeployField>.IsHaveField((int)deploy) ? deploy : uint.MaxValue);
            env.SetFubenBuff(a.muFubenBuffID);
            env.SetAllBatStar(a.mStarID);
            env.SetAlliancePropExp(a.m_AlliancePropExp);
            env.SetTopLvList(a.mTopLv);
            var self = new BG_ShipSelfPropFactor();
            self.SetShipArchive(ship);
            // BG_ShipPropMemFactor is internal to the game's assembly.
            System.Type memType = typeof(BG_ShipPropFactorMemData).Assembly.GetType("BG_ShipPropMemFactor");
            var mem = (BG_PlayerPropFactor)Activator.CreateInstance(memType);
            memType.GetMethod("SetPropData").Invoke(mem, new object[] { factors });
            var set = new BG_PropertyFactorSet();
            set.SetFactor(new BG_PropertyBodyInfo { m_Pos = mainIndex }, self, env, mem);
            new BG_PropertyCalculater().CalProperty(set, m.m_Prop);

            d.mTroopFactor.m_FubenBuff = a.muFubenBuffID;
            a.mStarID.CopyTo(d.mTroopFactor.m_nStarID, 0);
            a.m_AlliancePropExp.CopyTo(d.mTroopFactor.m_ExpList, 0);
            a.mTopLv.CopyTo(d.mTroopFactor.m_TopLvList, 0);
            for (int i = 0; i < types.Length; i++)
            {
                StrengthenRecord s = i == mainIndex ? null : p.TroopStrengthen.Find(x => x.Troop == types[i]);
                if (s != null) s.Levels.CopyTo(d.mTroopTopLvDta.mStrengthenData[i].m_uStrengthenLv, 0);
            }
        }

        /// <summary>Every table the game's battle code (BG_*) reads, loaded as Game loads it: the server runs fights on its own.</summary>
        static void LoadBattleTables()
        {
            if (Table<SpellField>.IsHaveField(9001)) return;
            Table<SpellField>.Load("English/Table/Share/Spell");
            Table<SkillEffectLogicField>.Load("English/Table/Share/SkillEffectLogic");
            Table<SkillAreaEffectField>.Load("English/Table/Share/SkillAreaEffect");
            Table<LeadShipField>.Load("English/Table/Share/Ship");
            Table<ChildShipField>.Load("English/Table/Share/Troops");
            Table<MonsterField>.Load("English/Table/Share/Monster");
            Table<MonsterTeamField>.Load("English/Table/Share/MonsterTeam");
            Table<MapDeployField>.Load("English/Table/Share/MapDeploy");
            Table<DeployField>.Load("English/Table/Share/Lineup");
            Table<SkillScaleField>.Load("English/Table/Share/SkillScale");
            Table<GameConfigField>.Load("English/Table/Share/GameConfigInfo");
            Table<BuffField>.Load("English/Table/Share/Buff");
            Table<CommanderSkillField>.Load("English/Table/Share/CommanderSkill");
            Table<EquipField>.Load("English/Table/Share/Equip");
            Table<EquipSpellField>.Load("English/Table/Share/EquipSpell");
            Table<GemInfoField>.Load("English/Table/Share/GemInfo");
            Table<MagicAddField>.Load("English/Table/Share/MagicAdd");
            Table<TroopStrengthenField>.Load("English/Table/Share/TroopStrengthen");
            Table<AlliancePropField>.Load("English/Table/Share/AlliancePropLv");
            Table<ExpShopField>.Load("English/Table/Share/ExpShop");
            Table<MapConfigField>.Load("English/Table/Share/MapConfig");
            Table<DropListField>.Load("English/Table/Share/DropList");
            Table<BattleCostField>.Load("English/Table/Share/BattleCost");
            Table<ShipSpellField>.Load("English/Table/Share/ShipSpell");
        }

        /// <summary>BattleDataPacket.Read, step by step.</summary>
        static void WritePacket(Wire w, BattleDataPacket p)
        {
            w.PushSendBuffer(p.m_LogicType);
            w.PushSendBuffer(p.m_DeployID);
            ushort die = 0;
            for (int i = 0; i < 16; i++) if (p.m_DieFlag.IsSetBit(i)) die |= (ushort)(1 << i);
            byte lost = 0;
            for (int i = 0; i < 8; i++) if (p.m_LostFlag.IsSetBit(i)) lost |= (byte)(1 << i);
            w.PushSendBuffer(die);
            w.PushSendBuffer(lost);
            w.PushSendBuffer(p.m_SelfData.m_BattleType);  // BattleSelfResult.Read: PVE_PVP carries the player, ALLIANCE the team's ships
            if (p.m_SelfData.m_BattleType == (byte)BattleSelfResult.BattleType.BTTYPE_ALLIANCE) WriteAllianceShips(w, p.m_SelfData.m_BattleAllianceSelfData);
            else WritePlayer(w, p.m_SelfData.m_PlayerData);
            w.PushSendBuffer(p.m_EnemyData.m_BattleType); // BattleEnemyResult.Read: PVE carries nothing more, PVP the player, ALNC the team's ships
            if (p.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP) WritePlayer(w, p.m_EnemyData.m_EnemyData);
            if (p.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.ALNC) WriteAllianceShips(w, p.m_EnemyData.m_AllianceEnemyData);
            w.PushSendBuffer(p.mRandSeed);
        }

        /// <summary>BattlePlayerData.Read: team, ship memory, troop factor, talents, troop strengthening.</summary>
        static void WritePlayer(Wire w, BattlePlayerData d)
        {
            w.PushSendBuffer(d.mTeamData.mMainShipIndex);
            foreach (uint t in d.mTeamData.Troop) w.PushSendBuffer(t);
            WriteShip(w, d.mShipMemory);
            WriteFactor(w, d.mTroopFactor);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
        }

        /// <summary>ShipMemory.Read: type, attributes, skills, equipment skills.</summary>
        static void WriteShip(Wire w, ShipMemory m)
        {
            w.PushSendBuffer(m.m_Type);
            foreach (int a in m.m_Prop.m_Attrs) w.PushSendBuffer(a);
            foreach (uint s in m.m_Skill) w.PushSendBuffer(s);
            foreach (int s in m.m_EquipSkill) w.PushSendBuffer(s);
        }

        /// <summary>TroopPropFactorData.Read: commander, fuben buff, star, equipment, troop exp and top levels.</summary>
        static void WriteFactor(Wire w, TroopPropFactorData f)
        {
            CommanderArchive c = f.mCommander;
            w.PushSendBuffer(c.muCommanderType);
            w.PushSendBuffer(c.muLevel);
            w.PushSendBuffer(c.muExp);
            w.PushSendBuffer(c.mAttack);
            w.PushSendBuffer(c.mAttackGrowth);
            w.PushSendBuffer(c.mDefence);
            w.PushSendBuffer(c.mDefGrowth);
            w.PushSendBuffer(c.mShield);
            w.PushSendBuffer(c.mShieldGrowth);
            w.PushSendBuffer(c.mCommand);
            w.PushSendBuffer(c.mCommandGrowth);
            w.PushSendBuffer(c.mParam);
            w.PushSendBuffer(c.mUpGradeLv);
            for (int i = 0; i < 8; i++)
            {
                w.PushSendBuffer(c.mBattleEyeAttr[i].mAttrID);
                w.PushSendBuffer(c.mBattleEyeAttr[i].mValue);
            }
            for (int i = 0; i < 10; i++)
            {
                w.PushSendBuffer(c.mSkillList[i].m_uSkillID);
                w.PushSendBuffer(c.mSkillList[i].m_uSkillType);
                w.PushSendBuffer(c.mSkillList[i].m_IsActive);
            }
            w.PushSendBuffer(f.m_FubenBuff);
            w.PushSendBuffer(f.m_nStarID[0]);
            foreach (EquipArchive e in f.mEquipList)
            {
                w.PushSendBuffer(e.mEquipTabID);
                w.PushSendBuffer(e.mShoot);
                w.PushSendBuffer(e.mMiss);
                w.PushSendBuffer(e.mAttack);
                w.PushSendBuffer(e.mDefence);
                w.PushSendBuffer(e.mShield);
                w.PushSendBuffer(e.mSpeed);
                w.PushSendBuffer(e.mMagicAdd);
                w.PushSendBuffer(e.mCrit);
                w.PushSendBuffer(e.mCritDamage);
                w.PushSendBuffer(e.mVampire);
                w.PushSendBuffer(e.mSkillID);
                for (int i = 0; i < 5; i++) w.PushSendBuffer(e.mGemID[i]);
            }
            foreach (uint x in f.m_ExpList) w.PushSendBuffer(x);
            foreach (ushort x in f.m_TopLvList) w.PushSendBuffer(x);
        }
    }
}
