/*
 * Computes the player's main-ship stats, sailing speed and team battle power, and creates new
 * ships. Team power flows through InitFromPlayer. MakeShipCopy rebuilds the properties of the
 * shared mShipData.mShipMemory with BG_PropertyCalculater and refreshes commander skill activity
 * on the way. CalBattleTroopFactor then fills mShipData's troop factor and training levels.
 * GetMainShipBattleEffect scores the main slot, and GetTroopBattleEffect scores every other slot
 * through GetTroopProperty and its refix helpers. The team total is cached in mBattleEffect until
 * mIsCalcEffect is set true again, and the stat getters read whatever MakeShipCopy last wrote.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShipOperate
{
    public delegate void AddShipDelegate(uint itemid);
    /// <summary>
    /// Optional listener that AddShipToPlayer calls with the added ship's muShipType once the ship
    /// is already in Player.Ships; while it is null, nobody is notified.
    /// </summary>
    public static AddShipDelegate AddShip = null;
    // 战斗力
    private static uint mBattleEffect = 0;
    /// <summary>
    /// Recompute flag for the team total: both team functions clear it after calculating, so later
    /// calls reuse mBattleEffect until someone sets it true again, as GetTeamForceByFile does.
    /// </summary>
    public static bool mIsCalcEffect = true;
    /// <summary>
    /// Speed from the latest GetMainShipSpeed or UpdateMainShipSpeed; UpdateMainShipSpeed compares
    /// a fresh calculation against it to decide whether sailing must be restarted.
    /// </summary>
    private static float foldspeed = 0;
    /// <summary>
    /// Shared scratch state for every calculation here: MakeShipCopy overwrites its ship memory,
    /// and CalBattleTroopFactor overwrites its troop factor and training data, so every read
    /// reflects the last call that filled it.
    /// </summary>
    private static BattlePlayerData mShipData = new BattlePlayerData();
    public static BattlePlayerData ShipData
    {
        get { return mShipData; }
    }
    /// <summary>
    /// Reads from the properties MakeShipCopy last wrote into mShipData; unless a team or main-ship
    /// force method ran first, the value belongs to whatever team was calculated before.
    /// </summary>
    public static uint GetMainShipAttack()
    {
        uint attack;
        attack = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_ATTACK);
        return attack;
    }
    public static uint GetMainShipDef()
    {
        uint def;
        def = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_DEFENCE);
        return def;
    }
    public static uint GetMainShipMiss()
    {
        uint miss;
        // Miss is divided by 10 and rounded up, so a stored 125 reports 13 and 120 reports 12.
        miss = (uint)Mathf.CeilToInt(mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_MISS) / 10f);
        return miss;
    }
    public static uint GetMainShipShoot()
    {
        uint shoot;
        // Same divide-by-10-and-round-up as GetMainShipMiss, applied to the hit attribute.
        shoot = (uint)Mathf.CeilToInt(mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_HIT) / 10f);
        return shoot;
    }
    public static uint GetMainShipShield()
    {
        uint shield;
        // The shield reported here is the max HP attribute.
        shield = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_MAX_HP);
        return shield;
    }
    public static uint GetShipCritical()
    {
        uint critical;
        critical = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_CRITICAL);
        return critical;
    }
    public static uint GetShipCriticalDamage()
    {
        uint criticaldamage;
        criticaldamage = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_CRITDAMAGE);
        return criticaldamage;
    }
    /// <summary>
    /// Sums speed from the current main ship archive rather than from mShipData: table base speed,
    /// the ship's own rolled speed, each equipped item's speed and magic-add speed, and the
    /// commander navigate skill value. A percentage bonus is then applied in dungeon-type content.
    /// </summary>
    private static float CalcMainShipSpeed()
    {
        ShipArchive ship = Player.GetMainShip(Player.MainShipGuid);
        // Without a main ship there is nothing to sum, so an error is logged and 0 is returned;
        // UpdateMainShipSpeed then compares that 0 like any other speed.
        if(ship == null)
        {
            Debug.LogError("玩家数据中不存在主舰 无法获取速度");
            return 0f;
        }
        LeadShipField tabfield = Table<LeadShipField>.GetField(ship.muShipType);
        float spd = (tabfield.mSpeed + ship.muSpeed);
        foreach(GUID guid in ship.mEquipGUID)
        {
            // Empty equipment slots hold null, and GUIDs with no equipment archive return null;
            // both are skipped.
            if (guid == null)
                continue;
            EquipArchive eqp = ItemOperate.GetShipEquipArchiveByGUID(guid.Value);
            if (eqp == null)
                continue;
            spd += eqp.mSpeed;
            // Only items with a positive mMagicAdd id have a MagicAddField row to read the extra
            // speed from.
            if(eqp.mMagicAdd > 0)
            {
                MagicAddField mag = Table<MagicAddField>.GetField(eqp.mMagicAdd);
                spd += (uint)mag.miSpeed;
            }
        }
        uint commanderSkillValue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_NAVIGATE);
        spd += commanderSkillValue;

        // The bonus is a percentage of the speed summed so far: spd 200 with a configured 20
        // becomes 200 + 200*20/100 = 240.
        if (FubenMgr.IsFubenMap(Player.PlayerBase.miMapID))
        {
            spd += (spd * GameConfigField.GetValue(GameConfigKeys.eFubenSpeedUp) / 100f);
        }
        else if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch() || Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend() || Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben())
        {
            spd += (spd * GameConfigField.GetValue(GameConfigKeys.eFubenSpeedUp) / 100f);
        }

        return spd;
    }
    public static float GetMainShipSpeed()
    {
        // Also refreshes foldspeed, so a later UpdateMainShipSpeed only reacts to changes made
        // after this read.
        foldspeed = CalcMainShipSpeed();
        return foldspeed;
    }
    public static uint GetShipVampire()
    {
        uint vampire;
        vampire = (uint)mShipData.mShipMemory.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_VAMPIRE);
        return vampire;
    }
    /// <summary>
    /// Acts only when the recomputed speed differs from foldspeed. Sailing is restarted only if the
    /// ship is currently sailing, but the new speed is stored whenever it differs.
    /// </summary>
    public static void UpdateMainShipSpeed()// 玩家当主舰改变时执行
    {
        float newspeed = CalcMainShipSpeed();
        if(foldspeed!=newspeed)
        {
            // In the Home state the sail is restarted by sending the server a new CGReqSail with
            // the current server time and target. In every other state SpaceFlight.Sail restarts
            // it locally toward the same target.
            if(GameState.Current.GetName()=="Home")
            {
                if (SpaceFlight.IsSailing)
                {
                    Player.SendMessage(new CGReqSail { SailType = 0, CurrentTime = Player.GetCurServerTime(), TargetID = (ushort)Player.TargetID }, Player.GameSession);
                }
            }
            else
            {
                if (SpaceFlight.IsSailing) SpaceFlight.Sail(Player.TargetID);
            }
            foldspeed = newspeed;
        }
    }
    /// <summary>
    /// Delegates to GetTeamBattleForce, so it too returns the cached total while mIsCalcEffect is
    /// false.
    /// </summary>
    public static uint GetTeamForce(uint[] team,int mainpos)
    {
        return GetTeamBattleForce(team, mainpos);
    }

    /// <summary>
    /// Variant for team arrays whose non-main entries are used directly as ChildShipField ids.
    /// Troop ownership checks are skipped, and the result is cached the same way as in
    /// GetTeamBattleForce.
    /// </summary>
    public static uint GetTeamForceIgnoreSomeCheck(uint[] list, int iMainPos)
    {
        if (!mIsCalcEffect)
        {
            return mBattleEffect;
        }
        mBattleEffect = 0;

        // A separate array keeps the caller's list intact. Non-main entries are divided by 100
        // before InitFromPlayer (30501 becomes 305), while GetTroopBattleEffect below still
        // receives the undivided values from list.
        uint[] calcEffectList = new uint[list.Length];

        for (int i = 0; i < list.Length; i++)
        {
            calcEffectList[i] = list[i];
            if (i != iMainPos)
            {
                calcEffectList[i] /= 100;
            }
        }

        // The true flag reaches CommanderSkillActive, so team-dependent commander skills are
        // judged with the same relaxed checks.
        InitFromPlayer(calcEffectList, iMainPos, true);
        // The main slot is scored from the freshly computed ship memory, and every other slot is
        // scored as a troop with the training data stored for that slot index.
        for (int i = 0; i < GameDefine.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            if (i == iMainPos)
            {
                mBattleEffect += GetMainShipBattleEffect(mShipData.mShipMemory, iMainPos);
            }
            else
            {
                TroopStrengthenDataEx ex = mShipData.mTroopTopLvDta.GetTopLvData(i);
                mBattleEffect += GetTroopBattleEffect(list[i], i, mShipData.mTroopFactor, TalentOperator.TalentData, true, ex);
            }
        }
        mIsCalcEffect = false;
        return mBattleEffect;
    }

    /// <summary>
    /// 通过筛选存档计算战斗力
    /// </summary>
    /// <returns></returns>
    public static uint GetTeamForceByFile()
    {
        // Forces a fresh calculation, because the team read from preferences may differ from the
        // one behind the cached total.
        mIsCalcEffect = true;
        long shipGuid = Player.CurCommanderGUID;
        // PlayerPrefs.GetInt returns 0 for a missing key, so with nothing saved the main ship is
        // taken to be in slot 0.
        int mainPos = PlayerPrefs.GetInt("MainShipPos" + shipGuid.ToString());

        uint[] list = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int troopPos = 0; troopPos < list.Length; troopPos++)
        {
            // Each slot is saved under its position followed by the commander GUID. A negative
            // value becomes uint.MaxValue, and a missing key reads as 0; GetTroopBattleEffect
            // scores both as empty.
            int nTroopType = PlayerPrefs.GetInt("BattleTroops" + troopPos + shipGuid.ToString());
            if (nTroopType >= 0)
                list[troopPos] = (uint)nTroopType;
            else
                list[troopPos] = uint.MaxValue;
        }

        return GetTeamBattleForce(list, mainPos);
    }
    /// <summary>
    /// Main entry point for team power: InitFromPlayer fills mShipData for this team, then each
    /// slot is scored and summed. While mIsCalcEffect is false it returns the previous total
    /// without looking at list or iMainPos.
    /// </summary>
    public static uint GetTeamBattleForce(uint[] list,int iMainPos)
    {
        if(!mIsCalcEffect)
        {
            return mBattleEffect;
        }
        mBattleEffect = 0;
        InitFromPlayer(list, iMainPos);
        for (int i = 0; i < GameDefine.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            if (i == iMainPos)
            {
                mBattleEffect += GetMainShipBattleEffect(mShipData.mShipMemory, iMainPos);
            }
            else
            {
                TroopStrengthenDataEx ex = mShipData.mTroopTopLvDta.GetTopLvData(i);
                mBattleEffect += GetTroopBattleEffect(list[i], i, mShipData.mTroopFactor, TalentOperator.TalentData, false, ex);
            }
        }
        mIsCalcEffect = false;
        return mBattleEffect;
    }
    /// <summary>
    /// Searches the AttrGradeField table linearly for the row with this ID and returns uValue times
    /// that row's grade for the slot, or 0 when no row matches.
    /// </summary>
    private static uint CalcAttrForce(int nAttrId,uint uValue, int Slot)
    {
        foreach(AttrGradeField field in Table<AttrGradeField>.GetElemAt())
        {
            if(field.ID==nAttrId)
            {
                return uValue * field.EyeGrade[Slot];
            }
        }
        return 0;
    }
    /// <summary>
    /// Recomputes the given ship's properties against the player's current team and main-ship
    /// index, then scores only the main ship. mShipData's ship memory is overwritten as a side
    /// effect.
    /// </summary>
    public static uint GetMainShipBattleForce(long lShipGUID)
    {        
        MakeShipCopy(Player.Team.mMainShipIndex, Player.Team.Troop, lShipGUID);
        uint force = GetMainShipBattleEffect(mShipData.mShipMemory, Player.Team.mMainShipIndex);
        return force;
    }
    public static void AddNewShip(uint uTabID)
    {
        // Creates the ship from table data and then registers it with the player and the AddShip
        // listener.
        ShipArchive sp = CreateShip(uTabID);
        AddShipToPlayer(sp);
    }
    public static void AddShipToPlayer(ShipArchive sp)
    {
        Player.Ships.Add(sp);
        if (AddShip != null) AddShip(sp.muShipType);
    }
    /// <summary>
    /// Each bonus stat is an independent roll between 0 and the table's float value for that stat,
    /// all drawn from the common random seed; the GUID comes from the player base's GetNextGUID.
    /// </summary>
    private static ShipArchive CreateShip(uint nTabID)
    {
        LeadShipField tabdata = Table<LeadShipField>.GetField(nTabID);
        ShipArchive sp = new ShipArchive();
        sp.muShipGUID.Value = Player.PlayerBase.GetNextGUID();
        sp.muShipType = nTabID;
        sp.muShoot = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatHit);
        sp.muMiss = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatMiss);
        sp.muAttack = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatAttack);
        sp.muDefence = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatDefence);
        sp.muShield = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatHp);
        sp.muSpeed = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, tabdata.mFloatSpeed);
        Debug.Log("New Ship: GUID= " + sp.muShipGUID.Value + " shoot=" + sp.muShoot + " miss=" + sp.muMiss + " attack=" + sp.muAttack + " defence=" + sp.muDefence + " hp=" + sp.muShield + " speed" + sp.muSpeed);
        return sp;
    }
    /// <summary>
    /// Returns the count of the first troop entry with this type, or 0 when the player has none.
    /// </summary>
    public static int GetTroopsCountByType(int nType)
    {
        foreach(TroopsArchive atp in Player.Troops)
        {
            if(atp.muTroopsType==nType)
            {
                return (int)atp.muTroopsNum;
            }
        }
        return 0;
    }

    /// <summary>
    /// Overload that keeps the normal commander skill checks.
    /// </summary>
    public static bool MakeShipCopy(int nMainPos, uint[] list, long lShipGUID)
    {
        return MakeShipCopy(nMainPos, list, lShipGUID, false);
    }
    /// <summary>
    /// 用主舰为模板 建立另一个用于计算数据的主舰实例
    /// </summary>
    /// <param name="nMainPos"></param>
    /// <param name="list"></param>
    /// <param name="lShipGUID"></param>
    /// <returns></returns>
    public static bool MakeShipCopy(int nMainPos, uint[] list, long lShipGUID, bool abIgnroeSomeCheck)
    {
        // nTest holds the last checkpoint passed. If anything in the try throws, the catch logs
        // that checkpoint together with the exception and returns false, so the log shows which
        // step was reached.
        int nTest = 0;
        try
        {
            nTest = 360;
            // Clearing first keeps skills and properties of the previous calculation from carrying
            // over. The archive for lShipGUID is the template, but the type written into the
            // memory is the player's main ship table id.
            mShipData.mShipMemory.Clear();
            nTest = 363;
            ShipArchive tShipMemory = Player.GetMainShip(lShipGUID);
            nTest = 365;
            uint nMainType = (uint)Player.MainShipTabID;
            // The archive's GetOrgType result is kept apart and handed to the factor data as the
            // main ship table id further down.
            uint nCleanMainType = tShipMemory.GetOrgType();
            mShipData.mShipMemory.m_Type = nMainType;
            nTest = 369;

            // Counters into packed arrays: equipment and skills are written without gaps, so a
            // skipped slot leaves no hole.
            int EquipMemPos = 0;
            int nSkillNum = 0;
            int iNumEquipSkill = 0;
            BG_ShipPropFactorMemData basefactordata = new BG_ShipPropFactorMemData();
            basefactordata.Clear();
            nTest = 375;

            LeadShipField tabdata = Table<LeadShipField>.GetField(nMainType);
            nTest = 78;
            // Table skills come first in m_Skill; entries equal to uint.MaxValue are skipped.
            foreach(uint nTempSkillId in tabdata.mSkill)//初始技能
            {
                if(nTempSkillId == uint.MaxValue)
                {
                    continue;
                }
                mShipData.mShipMemory.m_Skill[nSkillNum++] = nTempSkillId;
            }
            nTest = 385;
            // Each piece of equipment found is packed into basefactordata.m_pEquip for the
            // property calculator. An equipment skill goes into the separate m_EquipSkill list,
            // and only when EquipSpellField has that id.
            for(int nEquipPos = 0;nEquipPos<(int)EquipPoint.EquipPointMax;++nEquipPos)//前5个装备（装备自带技能）
            {
                if (tShipMemory.mEquipGUID[nEquipPos] == null)
                    continue;
                long Equipid = tShipMemory.mEquipGUID[nEquipPos].Value;
                EquipArchive Equip = ItemOperate.GetShipEquipArchiveByGUID(Equipid);
                if (Equip == null)
                    continue;
                basefactordata.m_pEquip[EquipMemPos++] = Equip;
                if (Equip.mSkillID > 0)
                {
                    EquipSpellField skillInfo = Table<EquipSpellField>.GetField(Equip.mSkillID);
                    if (skillInfo == null)
                        continue;
                    mShipData.mShipMemory.m_EquipSkill[iNumEquipSkill++] = Equip.mSkillID;
                }
            }
            // The ship's own two skills are appended after the table skills by continuing
            // nSkillNum; ids of 0 or below and ids missing from ShipSpellField are skipped.
            for(int nSkillPos = 0;nSkillPos<2;++nSkillPos)//最后2个(自带技能)
            {
                if(tShipMemory.mnSkill[nSkillPos]<=0)
                {
                    continue;
                }
                ShipSpellField skillInfo = Table<ShipSpellField>.GetField(tShipMemory.mnSkill[nSkillPos]);
                if(skillInfo==null)
                {
                    continue;
                }
                mShipData.mShipMemory.m_Skill[nSkillNum++] = (uint)tShipMemory.mnSkill[nSkillPos];
            }
            nTest = 485;
            BG_PropertyBodyInfo tBodyInfo = new BG_PropertyBodyInfo();
            // The main ship's team slot is given to the calculator as its position.
            tBodyInfo.m_Pos = (byte)nMainPos;
            nTest = 489;
            BG_PlayerPropEnvironmentFactor tmteInfo = new BG_PlayerPropEnvironmentFactor();
            nTest = 492;
            // A deploy id is attached only when a dungeon buff id is set and MapDeployField has a
            // row for the current target; otherwise uint.MaxValue is set. The buff id itself is
            // passed in both branches.
            if (Player.PlayerBase.muFubenBuffID != uint.MaxValue)
            {
                nTest = 495;
                if (Table<MapDeployField>.IsHaveField(Player.TargetID))
                {
                    nTest = 498;
                    MapDeployField deployField = Table<MapDeployField>.GetField(Player.TargetID);
                    tmteInfo.SetDeployID((uint)deployField.ID);
                }
                else
                {
                    nTest = 504;
                    tmteInfo.SetDeployID(uint.MaxValue);
                }
                nTest = 507;
                tmteInfo.SetFubenBuff(Player.PlayerBase.muFubenBuffID);
            }
            else
            {
                nTest = 512;
                tmteInfo.SetDeployID(uint.MaxValue);
                tmteInfo.SetFubenBuff(Player.PlayerBase.muFubenBuffID);
            }
            nTest = 516;
            // Star ids, alliance contribution and top-level data from the player base feed the
            // environment factor.
            tmteInfo.SetAllBatStar(Player.PlayerBase.mStarID);
            tmteInfo.SetAlliancePropExp(Player.PlayerBase.m_AlliancePropExp);
            tmteInfo.SetTopLvList(Player.PlayerBase.mTopLv);
            nTest = 521;
            BG_ShipSelfPropFactor selffactordata = new BG_ShipSelfPropFactor();
            selffactordata.SetShipArchive(tShipMemory);

            nTest = 526;
            CommanderArchive tCommander = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
            nTest = 530;
            // Runs before the factors are assembled because it updates m_IsActive on the
            // commander's skills for this team. The commander fetched above by the same GUID is
            // copied into basefactordata right after.
            CommanderSkillActive(nMainPos, list, abIgnroeSomeCheck);
            nTest = 532;
            if (tCommander != null)
            {
                tCommander.CopyTo(basefactordata.m_Comander);
            }

            nTest = 534;
            basefactordata.m_uMainShipTabID = (int)nCleanMainType;

            nTest = 536;
            TalentOperator.TalentData.CopyTo(basefactordata.m_Talent);
            nTest = 541;
            BG_ShipPropMemFactor tShipPropExFactor = new BG_ShipPropMemFactor();
            nTest = 543;
            tShipPropExFactor.SetPropData(basefactordata);

            nTest = 545;
            // Body position, ship self data, environment and the equipment/commander/talent data
            // go into one set. BG_PropertyCalculater writes its results into
            // mShipData.mShipMemory.m_Prop and reports success.
            BG_PropertyFactorSet tSet = new BG_PropertyFactorSet();
            nTest = 547;
            tSet.SetFactor(tBodyInfo, selffactordata, tmteInfo, tShipPropExFactor);

            nTest = 549;
            BG_PropertyCalculater tCal = new BG_PropertyCalculater();

            nTest = 551;
            bool bSuccess =  tCal.CalProperty(tSet, mShipData.mShipMemory.m_Prop);
            nTest = 552;
            if (!bSuccess)
            {
                return false;
            }
            return true;
        }
        catch(System.Exception exp)
        {
            Debug.LogError("ShipOperate Error At:" + nTest + " Exception:" + exp);
            return false;
        }
    }
    /// <summary>
    /// 在这里对指挥官技能进行判定 生效
    /// </summary>
    /// <param name="MainPos"></param>
    /// <param name="list"></param>
    private static void CommanderSkillActive(int MainPos, uint[] list)
    {
        CommanderSkillActive(MainPos, list, false);
    }
    /// <summary>
    /// Sets each commander skill's active flag for the given team and main slot.
    /// </summary>
    private static void CommanderSkillActive(int MainPos, uint[] list, bool abIgnroeSomeCheck)
    {
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID( Player.CurCommanderGUID );
        if (ca == null)
        {
            //在未开启指挥官功能时这里会为null
            Debug.LogError("CommanderSkillActive Commander Is Null! PlayerGUID:" + Player.PlayerBase.muGUID + 
                            " CommanderGUID:" + Player.CurCommanderGUID );
            return;
        }
        foreach (CommanderSkill skill in ca.mSkillList)
        {
            if(skill==null)
            {
                continue;
            }
            // Type 3 skills depend on the team, so GetSkillIsActive decides from the team list and
            // main slot. The previous flag is kept to detect a change.
            if(skill.m_uSkillType == 3)
            {
                byte ref_bHadActived = skill.m_IsActive;
                skill.m_IsActive = CommanderOpeater.GetSkillIsActive(
                    ca.muCommanderGUID.Value, (int)skill.m_uSkillID, list, MainPos,abIgnroeSomeCheck);
                // The tip appears only when a skill switches on, not while it stays on, and only
                // while the battle dispose UI or the world cup tip is showing.
                if (skill.m_IsActive == 1 && ref_bHadActived != skill.m_IsActive)
                {
                    if (BattleDispose.IsShow() || WorldCupDisposeUI.IsShowTip())
                    {
                        SpellField field = Table<SpellField>.GetField((int)skill.m_uSkillID);
                        CommonTip.PushMsg(field.mCommanderSkillTip);
                    }
                }
            }
            else
            {
                // Skills of every other type are always marked active.
                skill.m_IsActive = 1;
            }
        }
    }
    /// <summary>
    /// Fills mShipData.mTroopFactor and mTroopTopLvDta with what GetTroopProperty reads for
    /// non-main slots. Both are cleaned first so an earlier team's data does not leak in. The
    /// method always returns true.
    /// </summary>
    private static bool CalBattleTroopFactor(uint[] list, int nMainPos)
    {
        // 获取数据
        mShipData.mTroopFactor.Clean();
        CommanderArchive tca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        // 玩家可能会因为舰队无编制而找不到指挥官
        if (tca != null)
        {
            tca.CopyTo(mShipData.mTroopFactor.mCommander);
        }
        // The dungeon buff is stored as is; GetBuffRefix treats 0 and uint.MaxValue as no buff.
        mShipData.mTroopFactor.m_FubenBuff = Player.PlayerBase.muFubenBuffID;
        ShipArchive tmainShip = Player.GetMainShip(Player.MainShipGuid);
        if (tmainShip != null)
        {
            int i = 0;
            // Equipment is copied into mEquipList packed from index 0, so null GUIDs and unknown
            // items leave no gap.
            foreach(GUID equipId in tmainShip.mEquipGUID)
            {
                if(equipId==null)
                {
                    continue;
                }
                EquipArchive e = ItemOperate.GetShipEquipArchiveByGUID(equipId.Value);
                if(e!=null)
                {
                    e.CopyTo(mShipData.mTroopFactor.mEquipList[i++]);
                }
            }
        }
        // Array.CopyTo from index 0 throws when a destination array is shorter than the player's
        // array, so each factor array must be at least as long.
        Player.PlayerBase.mStarID.CopyTo(mShipData.mTroopFactor.m_nStarID, 0);
        Player.PlayerBase.m_AlliancePropExp.CopyTo(mShipData.mTroopFactor.m_ExpList, 0);
        Player.PlayerBase.mTopLv.CopyTo(mShipData.mTroopFactor.m_TopLvList, 0);
        //训练等级
        mShipData.mTroopTopLvDta.Clean();
        // Training levels are stored by slot index so that GetTopLvData(i) in the team loops
        // returns that slot's data; the main slot and entries of 0 or uint.MaxValue are skipped.
        for(int i = 0;i<list.Length;i++)
        {
            if(i == nMainPos)
            {
                continue;
            }
            if (list[i] == uint.MaxValue || list[i] <= 0)
            {
                continue;
            }
            TroopStrengthenArchive tsaTemp = TroopStrengthenMgr.GetTroopStrengthenData(list[i]);
            if(tsaTemp != null)
            {
                tsaTemp.m_uStrengthenLv.CopyTo(mShipData.mTroopTopLvDta.mStrengthenData[i].m_uStrengthenLv, 0);
            }
        }

        return true;
    }
    /// <summary>
    /// Overload without the relaxed checks.
    /// </summary>
    private static void InitFromPlayer(uint[] list, int nMainPos)
    {
        InitFromPlayer(list, nMainPos, false);
    }
    /// <summary>
    /// Prepares mShipData for one team: ship properties first, then troop factors and team data.
    /// </summary>
    private static void InitFromPlayer(uint[] list, int nMainPos,bool abIgnoreSomeCheck)
    {
        // This has to run before CalBattleTroopFactor, which copies the commander, whose skill
        // flags GetSkillRefix later reads; MakeShipCopy is what refreshes those flags for this
        // team.
        MakeShipCopy(nMainPos, list, Player.MainShipGuid.Value,abIgnoreSomeCheck);
        CalBattleTroopFactor(list, nMainPos);
        // Arrays are assigned by reference, so mTeamData.Troop points at the caller's array
        // itself.
        mShipData.mTeamData.Troop = list;
        mShipData.mTeamData.mMainShipIndex = (byte)nMainPos;
        mShipData.mTeamData.mMainShipGUID = Player.MainShipGuid;
    }
    /// <summary>
    /// 主舰战斗力计算
    /// </summary>
    /// <param name="pMainShip"></param>
    /// <param name="nMainPos"></param>
    /// <returns></returns>
    public static uint GetMainShipBattleEffect(ShipMemory pMainShip,int nMainPos)
    {
        // The score is a weighted sum of the computed main ship attributes, each multiplied by the
        // EyeGrade entry of an AttrGradeField row for the ship's slot, so nMainPos must be a valid
        // EyeGrade index.
        uint effect = 0;
        AttrGradeField field = Table<AttrGradeField>.GetField(1);
        int Slot = nMainPos;
        int ifloatCrit = pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_CRITICAL);
        // Critical chance scales attack first: crit 50 with a coefficient of 4 gives 50*4/1000 + 1
        // = 1.2, so attack 1000 counts as 1200 before weighting.
        float fCriticalAttackFactor = (ifloatCrit * GameConfigField.GetValue(GameConfigKeys.CriticalCoefficient) / 1000.0f) + 1;
        uint uTemp = (uint)(pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_ATTACK) * fCriticalAttackFactor);
        effect += uTemp * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(2);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_DEFENCE) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(5);
        // Hit and miss are divided by 10 with integer maths before weighting, so 125 counts as 12
        // here, unlike the rounded-up getters.
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_HIT) / 10 * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(6);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_MISS) / 10 * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(7);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_MAX_HP) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(11);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_CRIT) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(12);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_EVADE) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(13);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_CRITDAMAGE) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(15);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_VAMPIRE) * field.EyeGrade[Slot];
        field = Table<AttrGradeField>.GetField(17);
        effect += (uint)pMainShip.m_Prop.GetAttr((int)BasePropertyType.ePROYERTY_MULT_ATK) * field.EyeGrade[Slot];
        // Rows 16 and 14 multiply the total so far instead of adding a stat. Both use effect
        // before either is added, so they do not compound: effect 10000, attribute 16 at 5 and
        // grade 2 give 10000*5*2/1000 = 100.
        field = Table<AttrGradeField>.GetField(16);
        uint VampireEffect = (uint)(effect * pMainShip.m_Prop.GetAttr(16) * field.EyeGrade[Slot] / 1000);
        field = Table<AttrGradeField>.GetField(14);
        uint CriticalDamageEffect = (uint)(effect * pMainShip.m_Prop.GetAttr(14) * field.EyeGrade[Slot] / 1000);
        effect += VampireEffect;
        effect += CriticalDamageEffect;
        // 初始技能
        LeadShipField tabdata = Table<LeadShipField>.GetField(pMainShip.m_Type);
        // Each table skill adds its spell's fixed battle force; uint.MaxValue entries are skipped,
        // as in MakeShipCopy.
        foreach (uint nTempSkillId in tabdata.mSkill)
        {
            if (nTempSkillId == uint.MaxValue)
            {
                continue;
            }
            SpellField skillField = Table<SpellField>.GetField(nTempSkillId);
            effect += skillField.mBattleForce;
        }
        return effect;
    }

    /// <summary>
    /// Returns the eye attribute's value only when its id equals the requested id, otherwise 0.
    /// GetTroopProperty calls it once with the plain id and once with the id plus 100.
    /// </summary>
    private static uint GetEyeRefixAttr(AttrValue Attr, int nNeedAttrID)
    {
        if (Attr.mAttrID < 100)
        {
            if (Attr.mAttrID == nNeedAttrID)
                return Attr.mValue;
        }
        else
        {
            if (Attr.mAttrID == nNeedAttrID)
                return Attr.mValue;
        }
        return 0;
    }
    /// <summary>
    /// Sums what the commander's skills add to one attribute id. Callers pass the plain id for the
    /// flat part or the id plus 100 for the percentage part.
    /// </summary>
    private static uint GetSkillRefix(CommanderSkill[] pSkilList, ushort nAttrID)
    {
        uint uAttrValue = 0;
        BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(null != battleMgr);
        BG_SkillLogicManager skillLogMgr = battleMgr.GetSkillLogicManager();
        Validatable.Assert(null != skillLogMgr);
        foreach (CommanderSkill pTempSkill in pSkilList)
        {
            // Skills with id 0 are skipped.
            if (pTempSkill.m_uSkillID <= 0)
            {
                continue;
            }
            // Type 2 skills never reach the buff scan below: they add the table's mValue, and only
            // when the evade attribute is asked for and their logic id is 4.
            if (pTempSkill.m_uSkillType == 2)
            {
                if (nAttrID == (int)BasePropertyType.ePROYERTY_EVADE)//指挥官仅有闪避的被动加成
                {
                    CommanderSkillField info = Table<CommanderSkillField>.GetField((int)pTempSkill.m_uSkillID);
                    if (info.mLogicID == 4)
                    {
                        uAttrValue = uAttrValue + info.mValue;
                    }
                }
                continue;
            }
            // Every other skill counts only if CommanderSkillActive marked it active and its spell
            // is passive. The spell's first effect parameter is the buff whose effects are scanned
            // for a matching property type.
            if (pTempSkill.m_IsActive == 0)
            {
                continue;
            }
            SpellField tSkillInfo = Table<SpellField>.GetField((int)pTempSkill.m_uSkillID);
            if (!tSkillInfo.m_bPassivity)
            {
                continue;
            }
            int nBuffID = tSkillInfo.m_EffectParam.GetParam(0);
            BuffField tField = Table<BuffField>.GetField(nBuffID);
            BG_BuffLogic tLog = skillLogMgr.GetBuffLogicByID(tField.mBuffLogic); for (int j = 0; j < tField.mEffectCount; ++j)
            {
                if (tLog.GetPropType(tField, j) == nAttrID)
                {
                    uAttrValue = uAttrValue +  (uint)tLog.GetPropValue(tField, j);
                }
            }
        }
        return uAttrValue;
    }
    /// <summary>
    /// 根据兵种信息找到改兵种的天赋被动增幅
    /// </summary>
    /// <param name="nTroopType"></param>
    /// <param name="pTalent"></param>
    /// <param name="nAttrID"></param>
    /// <returns></returns>
    private static uint GetTalentRefix(uint nTroopType,TalentArchive pTalent,ushort nAttrID)
    {
        // A missing talent archive contributes nothing.
        if(pTalent == null)
        {
            return 0;
        }
        uint uAttrValue = 0;
        BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(null != battleMgr);
        BG_SkillLogicManager skillLogMgr = battleMgr.GetSkillLogicManager();
        Validatable.Assert(null != skillLogMgr);
        // The ship type is the troop type divided by 100, so 305 gives 3. A buff effect counts
        // when its refix ship type equals that, or is 0 or 2.
        int needShipType = (int)nTroopType/100;
        //取出玩家所有能加的
        for (int i = 0; i < pTalent.mSkillID.Length; i++)
        {
            int nSkillId = pTalent.GetSkillID(i);
            if(nSkillId<=0)
            {
                continue;
            }
            SpellField skillField = Table<SpellField>.GetField(nSkillId);
            if(!skillField.m_bPassivity)
            {
                continue;
            }
            int nBuffID = skillField.m_EffectParam.GetParam(0);
            BuffField buffField = Table<BuffField>.GetField(nBuffID);
            BG_BuffLogic BuffLog = skillLogMgr.GetBuffLogicByID(buffField.mBuffLogic);
            // Only passive spells whose buff logic has the property base type can raise an
            // attribute.
            if((int)BuffLog.GetBaseType() != (int)BuffBaseType.BUFF_PROPERTY)
            {
                continue;
            }
            for (int j = 0; j < buffField.mEffectCount; ++j)
            {
                int nShipType = BuffLog.GetRefixShipType(buffField, j);
                if (nShipType == needShipType || nShipType == 0 || nShipType == 2)
                {
                    if (BuffLog.GetPropType(buffField, j) == nAttrID)
                    {
                        uAttrValue = uAttrValue + (uint)BuffLog.GetPropValue(buffField, j);
                    }
                }
            }
        }
        return uAttrValue;
    }
    /// <summary>
    /// 用于计算战斗力的副本属性计算
    /// </summary>
    /// <param name="nTroopType"></param>
    /// <param name="pFactor"></param>
    /// <param name="nAttrID"></param>
    /// <param name="nNeedValue"></param>
    /// <param name="nEyepos"></param>
    /// <param name="pTalent"></param>
    /// <param name="pStrengthen">玩家对该兵种的训练等级乘子玩家的训练等级</param>
    /// <returns></returns>
    public static uint GetTroopProperty(uint nTroopType, TroopPropFactorData pFactor,int nAttrID,int nNeedValue,int nEyepos, TalentArchive pTalent,TroopStrengthenDataEx pStrengthen)
    {
        // Collects a flat sum and a percentage sum from every bonus source, then returns
        // (nNeedValue + flat) plus that times percent / 100.
        uint nBasePropertyValue = 0;//绝对值初始化
        uint nPropertyValue = 0;//乘子
        uint uTemAbsoluteValue = 0;//临时计算绝对值
        uint uTemPropertyValue = 0;//临时计算乘子
        // Only for a valid slot: commander skills, eye attributes, the dungeon buff, lineup and
        // star buffs add both flat and percentage parts, and equipment, gems and commander stats
        // add flat parts. Outside the slot range none of these count.
        if (nEyepos >= 0 && nEyepos < GameDefine.MAX_PLAYER_FIGHTING_NUM)
        {
            AttrValue Attr = pFactor.mCommander.GetBattleEyeAttr(nEyepos);
            nBasePropertyValue = GetSkillRefix(pFactor.mCommander.mSkillList, (ushort)nAttrID)
                            + GetEyeRefixAttr(Attr, (ushort)nAttrID)
                            + GetBuffRefix(pFactor.m_FubenBuff, (ushort)nAttrID)
                            + CalcLinupProp(nAttrID, nEyepos);
            nPropertyValue = GetSkillRefix(pFactor.mCommander.mSkillList, (ushort)(100+ nAttrID));
            nPropertyValue = nPropertyValue + GetEyeRefixAttr(Attr, (ushort)(100 + nAttrID));
            nPropertyValue = nPropertyValue + GetBuffRefix(pFactor.m_FubenBuff, (ushort)(100 + nAttrID));
            nPropertyValue = nPropertyValue + CalcLinupProp(100 + nAttrID, nEyepos);
            nPropertyValue = nPropertyValue + GetStarBuffRefix(pFactor.m_nStarID, (ushort)(100 + nAttrID));
            nBasePropertyValue = nBasePropertyValue + GetStarBuffRefix(pFactor.m_nStarID, (ushort)nAttrID);
            nBasePropertyValue = nBasePropertyValue +
            GetEquipAddValue(pFactor, (BasePropertyType)nAttrID) +
            GetGemAddValue(pFactor, nAttrID) +
            GetCommanderAdd(pFactor, (BasePropertyType)nAttrID);
        }
        // Top-level, alliance, talent and training flat bonuses apply whatever the slot.
        nBasePropertyValue = nBasePropertyValue + GetTopLvAdd(pFactor, (BasePropertyType)nAttrID);
        nBasePropertyValue = nBasePropertyValue + GetAlliancePropRefix(pFactor.m_ExpList, nTroopType, (ushort)nAttrID);
        //天赋独立出来，先用天赋的绝对值系数加在最终值直接相环不叠加被动
        uTemAbsoluteValue = GetTalentRefix(nTroopType, pTalent, (ushort)nAttrID);
        nBasePropertyValue += uTemAbsoluteValue;
        // 增加兵种强化增幅加成
        nBasePropertyValue += GetStrengthenRefixProperty(nTroopType, pStrengthen, (BasePropertyType)nAttrID);
        // Percentage parts use the attribute id plus 100. Talent, gem, alliance, top-level and
        // training percentages are added regardless of slot; equipment and commander stats have no
        // percentage part.
        uTemPropertyValue = GetTalentRefix(nTroopType, pTalent, (ushort)(100 + nAttrID));
        nPropertyValue += uTemPropertyValue;
        nPropertyValue += GetGemAddValue(pFactor, (ushort)(100 + nAttrID));
        nPropertyValue += GetAlliancePropRefix(pFactor.m_ExpList, nTroopType, (ushort)(100 + nAttrID));
        nPropertyValue += GetTopLvAdd(pFactor, (BasePropertyType)(100 + nAttrID));
        // 增加兵种强化增幅加成
        nPropertyValue += GetStrengthenRefixProperty(nTroopType, pStrengthen, (BasePropertyType)(100 + nAttrID));

        uint nNewValue = (uint)nNeedValue + nBasePropertyValue;
        // Integer maths: need 100 and flat 20 with percent 15 gives 120 + 1800/100 = 138, and any
        // fraction of the percentage bonus is dropped.
        nNewValue = nNewValue + (uint)(nNewValue * nPropertyValue / 100);
        return nNewValue;
    }

    /// <summary>
    /// Scores one non-main slot like GetMainShipBattleEffect, but each attribute is rebuilt by
    /// GetTroopProperty from the ChildShipField base stats and the troop factor instead of being
    /// read from a computed ship memory.
    /// </summary>
    private static uint GetTroopBattleEffect(uint uTroopType,int nEyePos,
        TroopPropFactorData pFactor, TalentArchive pTalent,bool abIngnoreSomeCheck,TroopStrengthenDataEx pDataEx)
    {
        // 0 and uint.MaxValue are empty slots and score 0.
        if (uTroopType == uint.MaxValue || uTroopType == 0)
            return 0;

        // With normal checks the player must own the troop, and its type is mapped to a table id.
        // With abIngnoreSomeCheck the value itself is used as the ChildShipField id.
        if(!abIngnoreSomeCheck)
        {
            TroopsArchive pTempTroop = TroopInterface.GetTroopArchive(uTroopType);
            if (pTempTroop == null)
                return 0;
        }
        uint effect = 0;

        uint TabID = uTroopType;
        if(!abIngnoreSomeCheck)
        {
            TabID = TroopInterface.GetTabIDByTroopType(uTroopType);
        }

        ChildShipField field = Table<ChildShipField>.GetField(TabID);
        uint nTroopType = TabID;//这里要的不是TabID 是TroopType
        uint nCriticalValie = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_CRITICAL, 0, nEyePos, pTalent, pDataEx);
        // Critical chance is built with no base value and scales attack exactly as it does for the
        // main ship.
        float fCriticalAttackFactor = (nCriticalValie * GameConfigField.GetValue(GameConfigKeys.CriticalCoefficient) / 1000.0f) + 1;
        AttrGradeField AttrField = Table<AttrGradeField>.GetField(1);
        
        uint uTempAttackValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_ATTACK, field.mAttack, nEyePos, pTalent, pDataEx);
        uTempAttackValue = (uint)(uTempAttackValue * fCriticalAttackFactor);
        effect += uTempAttackValue * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(2);
        uint uTemp = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_DEFENCE, field.mDefence,nEyePos, pTalent, pDataEx);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(5);
        uint uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_HIT, field.mHit, nEyePos, pTalent, pDataEx);
        // Hit and miss get the same integer divide by 10 as the main ship.
        uTemp = (uint)(uTempValue / 10);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(6);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_MISS, field.mMiss, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue / 10);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(7);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_MAX_HP, field.mShield, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(11);
        // Stats without a ChildShipField base start from 0 and come only from bonuses.
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_CRIT, 0, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(12);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_EVADE, 0, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(13);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_CRITDAMAGE , 0, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(15);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_VAMPIRE, 0, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        AttrField = Table<AttrGradeField>.GetField(17);
        uTempValue = GetTroopProperty(nTroopType, pFactor, (int)BasePropertyType.ePROYERTY_MULT_ATK, 0, nEyePos, pTalent, pDataEx);
        uTemp = (uint)(uTempValue);
        effect += uTemp * AttrField.EyeGrade[nEyePos];
        // Attribute ids 16 and 14 act as per-mille multipliers on the running total. Both are
        // taken before either is added, as in GetMainShipBattleEffect.
        AttrField = Table<AttrGradeField>.GetField(16);
        uTempValue = GetTroopProperty(nTroopType, pFactor, 16, 0, nEyePos, pTalent, pDataEx);
        uint VampireEffect = (uint)(effect * uTempValue * AttrField.EyeGrade[nEyePos] / 1000);
        AttrField = Table<AttrGradeField>.GetField(14);
        uTempValue = GetTroopProperty(nTroopType, pFactor, 14, 0, nEyePos, pTalent, pDataEx);
        uint CriticalDamageEffect = (uint)(effect * uTempValue  * AttrField.EyeGrade[nEyePos] / 1000);
        effect += VampireEffect;
        effect += CriticalDamageEffect;
        // Each positive skill id on the troop adds its spell's fixed battle force.
        foreach(int nSpellID in field.mSkillID)
        {
            if(nSpellID>0)
            {
                SpellField skillField = Table<SpellField>.GetField((int)nSpellID);
                effect += skillField.mBattleForce;
            }
        }
        return effect;
    }
    private static uint GetBuffRefix(uint mFubenBuffID,ushort nAttrID)
    {
        // 0 and uint.MaxValue mean no dungeon buff and yield 0; otherwise every effect of the buff
        // with a matching property type is summed.
        if(mFubenBuffID == uint.MaxValue||mFubenBuffID == 0)
        {
            return 0;
        }
        uint uAttrValue = 0;
        BuffField tBuffInfo = Table<BuffField>.GetField(mFubenBuffID);
        BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(null != battleMgr);
        BG_SkillLogicManager skillLogMgr = battleMgr.GetSkillLogicManager();
        Validatable.Assert(null != skillLogMgr);
        BG_BuffLogic tLog = skillLogMgr.GetBuffLogicByID(tBuffInfo.mBuffLogic); for (int j = 0; j < tBuffInfo.mEffectCount; ++j)
        {
            if (tLog.GetPropType(tBuffInfo, j) == nAttrID)
            {
                uAttrValue = uAttrValue + (uint)tLog.GetPropValue(tBuffInfo, j);
            }
        }
        return uAttrValue;
    }
    private static uint GetStarBuffRefix(int [] StarID,ushort nAttrID)
    {
        int mFubenBuffID = 0;
        uint uAttrValue = 0;
        // Each positive star id is looked up as a MapDeployField row whose buff adds its matching
        // property effects. Entries of 0 or below are skipped, and all stars are summed.
        for (int i = 0; i < StarID.Length;++i )
        {
            mFubenBuffID = StarID[i];
            if (mFubenBuffID <= 0)
            {
                continue;
            }
            MapDeployField deployInfo = Table<MapDeployField>.GetField( mFubenBuffID );
            int nBuffID = deployInfo.mBuffID;
            BuffField tBuffInfo = Table<BuffField>.GetField(nBuffID);
            BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
            Validatable.Assert(null != battleMgr);
            BG_SkillLogicManager skillLogMgr = battleMgr.GetSkillLogicManager();
            Validatable.Assert(null != skillLogMgr);
            BG_BuffLogic tLog = skillLogMgr.GetBuffLogicByID(tBuffInfo.mBuffLogic); 
            for (int j = 0; j < tBuffInfo.mEffectCount; ++j)
            {
                if (tLog.GetPropType(tBuffInfo, j) == nAttrID)
                {
                    uAttrValue = uAttrValue  + (uint)tLog.GetPropValue(tBuffInfo, j);
                }
            }
        }
        return uAttrValue;
    }
    /// <summary>
    /// 根据联盟贡献获取对应的属性加成数值
    /// </summary>
    /// <param name="uExps"></param>
    /// <param name="nAttrID"></param>
    /// <returns></returns>
    private static uint GetAlliancePropRefix(uint[] uExps, uint nTroopType,ushort nAttrID)
    {
        // Index i of the experience list pairs with buff slot i of the level row: each experience
        // value is turned into a level, and that level's mBuffID[i] supplies the effects. Zero
        // experience, unknown levels and buff ids of 0 or below are skipped.
        int uExp = 0;
        uint uAttrValue = 0;
        for (int i = 0; i < uExps.Length; ++i)
        {
            uExp = (int)uExps[i];
            if (uExp <= 0)
            {
                continue;
            }
            AlliancePropField field = GetAlliancePropInfoByExp((uint)uExp);
            if (field == null)
            { continue; }
            int nBuffID = field.mBuffID[i];
            if (nBuffID <= 0)
            {
                continue;
            }
            BuffField tBuffInfo = Table<BuffField>.GetField(nBuffID);
            BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
            Validatable.Assert(null != battleMgr);
            BG_SkillLogicManager skillLogMgr = battleMgr.GetSkillLogicManager();
            Validatable.Assert(null != skillLogMgr);
            BG_BuffLogic tLog = skillLogMgr.GetBuffLogicByID(tBuffInfo.mBuffLogic);
            for (int j = 0; j < tBuffInfo.mEffectCount; ++j)
            {
                if (tLog.GetPropType(tBuffInfo, j) == nAttrID)
                {
                    uAttrValue = uAttrValue + (uint)tLog.GetPropValue(tBuffInfo, j);
                }
            }
        }
        return uAttrValue;
    }
    /// <summary>
    /// 根据经验获取联盟任务对应的等级具体是多少级别 然后取对应field的等级对应的数据
    /// </summary>
    /// <param name="uExp"></param>
    /// <returns></returns>
    private static AlliancePropField GetAlliancePropInfoByExp(uint uExp)
    {
        // AlliancePropManager turns experience into a level, and that level is used directly as
        // the AlliancePropField id.
        int iLv = Singleton<AlliancePropManager>.Ins.ConvertCurLevel(uExp);
        return Table<AlliancePropField>.GetField(iLv);
    }
    /// <summary>
    /// Sums what the lineup in DeployField row 1 grants at position nPos for this property id,
    /// ignoring entries of type 0. Callers pass the id plus 100 for the percentage part, and nPos
    /// must be a valid m_LinePair index.
    /// </summary>
    private static uint CalcLinupProp(int nPropType, int nPos)
    {
        DeployField Info = Table<DeployField>.GetField(1);
        // A missing lineup row adds nothing.
        if (Info == null)
        {
            return 0;
        }
        int nValue = 0;
        for (int i = 0; i < Info.m_LinePair[nPos].m_AttPair.Length; i++)
        {
            int iType = Info.m_LinePair[nPos].m_AttPair[i].m_PropType;
            if (iType == 0)
            {
                continue;
            }
            if (nPropType == iType )
            {
                nValue += Info.m_LinePair[nPos].m_AttPair[i].m_PropValue;
            }
        }
        return (uint)nValue;
    }
    /// <summary>
    /// Builds a separate ShipMemory for the current main ship from the given commander and talent,
    /// leaving mShipData alone. No dungeon buff or deploy is set and the body position keeps its
    /// default. There is no exception handling, and null is returned when the calculator fails.
    /// </summary>
    public static ShipMemory MakeCleanShipMemory(int nPos, CommanderArchive ca, TalentArchive talentData)
    {
        ShipMemory tShipMemory = new ShipMemory();
        ShipArchive mainShipArchive = Player.GetMainShip(Player.MainShipGuid);
        uint nMainType = (uint)Player.MainShipTabID;
        tShipMemory.m_Type = nMainType;
        int EquipMemPos = 0;
        int nSkillNum = 0;
        int iNumEquipSkill = 0;
        BG_ShipPropFactorMemData basefactordata = new BG_ShipPropFactorMemData();
        basefactordata.Clear();

        LeadShipField tabdata = Table<LeadShipField>.GetField(nMainType);
        foreach (uint nTempSkillId in tabdata.mSkill)//初始技能
        {
            if (nTempSkillId == uint.MaxValue)
            {
                continue;
            }
            tShipMemory.m_Skill[nSkillNum++] = nTempSkillId;
        }
        for (int nEquipPos = 0; nEquipPos < (int)EquipPoint.EquipPointMax; ++nEquipPos)//前5个装备（装备自带技能）
        {
            // Each equipment GUID entry is dereferenced directly here, so every slot of the main
            // ship's mEquipGUID must be non-null.
            long Equipid = mainShipArchive.mEquipGUID[nEquipPos].Value;
            EquipArchive Equip = ItemOperate.GetShipEquipArchiveByGUID(Equipid);
            if (Equip == null)
                continue;
            basefactordata.m_pEquip[EquipMemPos++] = Equip;
            if (Equip.mSkillID > 0)
            {
                EquipSpellField skillInfo = Table<EquipSpellField>.GetField(Equip.mSkillID);
                if (skillInfo == null)
                    continue;
                tShipMemory.m_EquipSkill[iNumEquipSkill++] = Equip.mSkillID;
            }
        }
        for (int nSkillPos = 0; nSkillPos < 2; ++nSkillPos)//最后2个(自带技能)
        {
            if (mainShipArchive.mnSkill[nSkillPos] <= 0)
            {
                continue;
            }
            ShipSpellField skillInfo = Table<ShipSpellField>.GetField(mainShipArchive.mnSkill[nSkillPos]);
            if (skillInfo == null)
            {
                continue;
            }
            tShipMemory.m_Skill[nSkillNum++] = (uint)mainShipArchive.mnSkill[nSkillPos];
        }

        BG_PropertyBodyInfo tBodyInfo = new BG_PropertyBodyInfo();
        BG_PlayerPropEnvironmentFactor tmteInfo = new BG_PlayerPropEnvironmentFactor();
        tmteInfo.SetDeployID(uint.MaxValue);
        tmteInfo.SetAllBatStar(Player.PlayerBase.mStarID);
        tmteInfo.SetTopLvList(Player.PlayerBase.mTopLv);
        tmteInfo.SetAlliancePropExp(Player.PlayerBase.m_AlliancePropExp);
        BG_ShipSelfPropFactor selffactordata = new BG_ShipSelfPropFactor();
        selffactordata.SetShipArchive(mainShipArchive);

        CommanderArchive tCommander = ca;
        uint[] list = new uint[8];
        // Commander skill activity is still refreshed on the player's current commander, judged
        // against a team of eight zero entries.
        CommanderSkillActive(nPos,list);
        if (tCommander != null)
        {
            tCommander.CopyTo(basefactordata.m_Comander);
        }
        basefactordata.m_Talent = talentData;

        BG_ShipPropMemFactor tShipPropExFactor = new BG_ShipPropMemFactor();
        tShipPropExFactor.SetPropData(basefactordata);
        
        BG_PropertyFactorSet tSet = new BG_PropertyFactorSet();
        tSet.SetFactor(tBodyInfo, selffactordata, tmteInfo, tShipPropExFactor);
        
        BG_PropertyCalculater tCal = new BG_PropertyCalculater();
        bool bSuccess = tCal.CalProperty(tSet, tShipMemory.m_Prop);
        if (!bSuccess)
        {
            return null;
        }
        return tShipMemory;
    }
    /// <summary>
    /// Clones tMem and recomputes the clone's properties for slot nPos from the given star,
    /// alliance, top-level and commander data, writing the results into the clone's m_Prop.
    /// pCommander must be non-null, and null is returned when the calculator fails.
    /// </summary>
    public static ShipMemory CalcAlnShipMemory(ShipMemory tMem, int nPos,
        int[] nStarID, uint[] nExpList, CommanderArchive pCommander,
        TalentArchive talentData, ushort[] uTopLvList)
    {
        ShipMemory tNewMem = tMem.Clone() as ShipMemory;
        
        BG_ShipPropFactorMemData basefactordata = new BG_ShipPropFactorMemData();
        basefactordata.Clear();

        BG_PropertyBodyInfo tBodyInfo = new BG_PropertyBodyInfo();
        tBodyInfo.m_Pos = (byte)nPos;
        BG_PlayerPropEnvironmentFactor tmteInfo = new BG_PlayerPropEnvironmentFactor();
        tmteInfo.SetDeployID(uint.MaxValue);
        tmteInfo.SetAllBatStar(nStarID);
        tmteInfo.SetAlliancePropExp(nExpList);
        tmteInfo.SetTopLvList(uTopLvList);

        BG_ShipSelfPropFactor selffactordata = new BG_ShipSelfPropFactor();
        selffactordata.SetShipMemory(tNewMem);
        uint[] list = new uint[8];
        // As in MakeCleanShipMemory, the player's current commander has its skills refreshed
        // against a team of eight zero entries, independent of pCommander.
        CommanderSkillActive(nPos, list);
        pCommander.CopyTo(basefactordata.m_Comander);

        BG_ShipPropMemFactor tShipPropExFactor = new BG_ShipPropMemFactor();
        tShipPropExFactor.SetPropData(basefactordata);

        BG_PropertyFactorSet tSet = new BG_PropertyFactorSet();
        tSet.SetFactor(tBodyInfo, selffactordata, tmteInfo, tShipPropExFactor);

        BG_PropertyCalculater tCal = new BG_PropertyCalculater();
        bool bSuccess = tCal.CalProperty(tSet, tNewMem.m_Prop);
        if (!bSuccess)
        {
            return null;
        }
        return tNewMem;
    }
    private static ShipMemory AddMemToOld(ShipMemory tMem, ShipMemory targetMem)
    {
        // Returns a clone of tMem with every attribute of targetMem added element by element, for
        // indexes 0 up to ePROYERTY_NUMBER - 1.
        ShipMemory tNewMem = tMem.Clone() as ShipMemory;
        for (int nNum = 0; nNum < (int)BasePropertyType.ePROYERTY_NUMBER; ++nNum)
        {
            tNewMem.m_Prop.m_Attrs[nNum] += targetMem.m_Prop.m_Attrs[nNum];
        }
        return tNewMem;
    }


    public static int GetTroopCommand(int nTroopID)
    {
        // The talent reduction is looked up by ship type, which is the troop id divided by 100.
        int nType = nTroopID / 100;
        ChildShipField tField = Table<ChildShipField>.GetField(nTroopID);
        // 天赋减少兵种指挥速度
        int nRet = tField.mCommand - TalentOperator.GetRefixCommand(TalentOperator.TalentData, nType);
        // The result never goes below 10: mCommand 30 with a talent reduction of 25 gives 5, which
        // is raised to 10.
        if (nRet < 10)
        {
            nRet = 10;
        }
        return nRet;
    }

    /// <summary>
    /// 获取装备属性加成
    /// </summary>
    /// <returns></returns>
    public static uint GetEquipAddValue(TroopPropFactorData pFactor, BasePropertyType nAttrID)
    {
        // For every equipment in the troop factor, adds the item's own value plus the EquipField
        // base for the requested attribute, plus any magic-add bonus. Entries whose table id is 0
        // or below, or missing from EquipField, are skipped.
        int uTempValue = 0;
        foreach (EquipArchive equipData in pFactor.mEquipList)
        {
            if (equipData.mEquipTabID <= 0)
            {
                continue;
            }
            EquipField equipInfo = Table<EquipField>.GetField(equipData.mEquipTabID);
            if (equipInfo == null)
            {
                continue;
            }
            switch (nAttrID)
            {
                case BasePropertyType.ePROYERTY_ATTACK:
                    uTempValue += equipData.mAttack + equipInfo.mAttack;
                    break;
                case BasePropertyType.ePROYERTY_DEFENCE:
                    uTempValue += equipData.mDefence + equipInfo.mDefence;
                    break;
                case BasePropertyType.ePROYERTY_MAX_HP:
                    uTempValue += equipData.mShield + equipInfo.mShield;
                    break;
                case BasePropertyType.ePROYERTY_HIT:
                    uTempValue += equipData.mShoot + equipInfo.mShoot;
                    break;
                case BasePropertyType.ePROYERTY_MISS:
                    uTempValue += equipData.mMiss + equipInfo.mMiss;
                    break;
                case BasePropertyType.ePROYERTY_CRITICAL:
                    uTempValue += equipData.mCrit + equipInfo.mCrit;
                    break;
                case BasePropertyType.ePROYERTY_CRITDAMAGE:
                    uTempValue += equipData.mCritDamage + equipInfo.mCritDamage;
                    break;
                case BasePropertyType.ePROYERTY_VAMPIRE:
                    uTempValue += equipData.mVampire + equipInfo.mVampire;
                    break;
                case BasePropertyType.ePROYERTY_SPEED:
                    uTempValue += equipData.mSpeed + equipInfo.mSpeed;
                    break;
            }

            // Magic-add is added for every attribute; GetEquipMagic returns 0 for attributes it
            // has no column for.
            uTempValue += GetEquipMagic(equipData.mMagicAdd, nAttrID);
        }
        
        return (uint)uTempValue;
    }

    /// <summary>
    /// 获取装备魔化属性加成
    /// </summary>
    /// <param name="nMagicID"></param>
    /// <param name="nAttrID"></param>
    /// <returns></returns>
    public static int GetEquipMagic(uint nMagicID, BasePropertyType nAttrID)
    {
        // 0 and uint.MaxValue mean no magic-add.
        if (nMagicID <= 0 || nMagicID == uint.MaxValue)
        {
            return 0;
        }
        MagicAddField magicInfo = Table<MagicAddField>.GetField(nMagicID);
        switch (nAttrID)
        {
            case BasePropertyType.ePROYERTY_ATTACK:
                return magicInfo.miAttack;
            case BasePropertyType.ePROYERTY_DEFENCE:
                return magicInfo.miDefence;
            case BasePropertyType.ePROYERTY_MAX_HP:
                return magicInfo.miMaxHp;
            case BasePropertyType.ePROYERTY_HIT:
                return magicInfo.miHit;
            case BasePropertyType.ePROYERTY_MISS:
                return magicInfo.miMiss;
            case BasePropertyType.ePROYERTY_CRITICAL:
                return magicInfo.miCrit;
            case BasePropertyType.ePROYERTY_CRITDAMAGE:
                return magicInfo.miCritDamage;
            case BasePropertyType.ePROYERTY_VAMPIRE:
                return magicInfo.miVampire;
            case BasePropertyType.ePROYERTY_SPEED:
                return magicInfo.miSpeed;
        }
        return 0;
    }

    /// <summary>
    /// 获取指挥官加成
    /// </summary>
    /// <returns></returns>
    public static uint GetCommanderAdd(TroopPropFactorData pFactor, BasePropertyType nAttrID)
    {
        CommanderArchive tCmd = pFactor.mCommander;
        // Only attack, defence and max HP come from commander stats; every other attribute gets 0.
        switch (nAttrID)
        {
            case BasePropertyType.ePROYERTY_ATTACK:
                return tCmd.mAttack;
            case BasePropertyType.ePROYERTY_DEFENCE:
                return tCmd.mDefence;
            case BasePropertyType.ePROYERTY_MAX_HP:
                return tCmd.mShield;
        }
        return 0;
    }
    private static uint GetGemAddValue(TroopPropFactorData pFactor, int nAttrID)
    {
        // Each gem adds a tenth of its matching attribute value with integer division per gem, so
        // two gems of 25 give 2 + 2 = 4, not 5. Null equipment, gem ids 0 and uint.MaxValue, and
        // ids missing from GemInfoField are skipped.
        uint uValue = 0;
        foreach(EquipArchive pEquip in pFactor.mEquipList)
        {
            if(pEquip == null)
            {
                continue;
            }
            foreach(uint uGemID in pEquip.mGemID)
            {
                if(uGemID == 0 || uGemID == uint.MaxValue)
                {
                    continue;
                }
                if( Table<GemInfoField>.IsHaveField((int)uGemID) )
                {
                    GemInfoField tGemInfo = Table<GemInfoField>.GetField(uGemID);
                    foreach(GemAttrValue gav in tGemInfo.mAttrList)
                    {
                        if(gav.mAttrID== (ushort)nAttrID)
                        {
                            uValue = uValue + gav.mValue/10;
                        }
                    }
                }
            }
        }
        return uValue;
    }
    /// <summary>
    /// 计算军衔技能研究获得的属性加成收益
    /// </summary>
    /// <param name="pFactor"></param>
    /// <param name="nAttrID"></param>
    /// <returns></returns>
    private static uint GetTopLvAdd(TroopPropFactorData pFactor, BasePropertyType nAttrID)
    {
        uint uValue = 0;
        // Three top-level tracks are read. The ExpShopField id is (track + 1) * 100000 + level, so
        // track 1 at level 7 looks up 200007; missing rows and rows for another attribute add
        // nothing.
        for (int i = 0; i < 3; i++)
        {
            int nLvTemp = pFactor.m_TopLvList[i];
            uint uIndex = (uint)((i + 1) * 100000 + nLvTemp);
            ExpShopField field = Table<ExpShopField>.GetField(uIndex);
            if(field == null)
            {
                continue;
            }
            if(field.AddPropType == (ushort)nAttrID)
            {
                uValue += (uint)field.AddPropValue;
            }
            
        }
        return uValue;
    }

    /// <summary>
    /// 获取兵种对应强化加成
    /// </summary>
    /// <param name="uTroopID">兵种表ID</param>
    /// <param name="pStrengthen">对应兵种训练强化数据</param>
    /// <param name="nAttrID">属性类型</param>
    /// <returns></returns>
    public static uint GetStrengthenRefixProperty(uint uTroopID, TroopStrengthenDataEx pStrengthen, BasePropertyType nAttrID)
    {
        ChildShipField field = Table<ChildShipField>.GetField(uTroopID);
        TroopStrengthenField transenthField = Table<TroopStrengthenField>.GetField(field.mStrengthenID);

        // Strengthen entry i pairs with level i in pStrengthen, so pStrengthen needs at least as
        // many levels as entries. Each entry with a level above 0 for this attribute adds m_nValue
        // + level * m_nAddValue, so 10 + 3*5 = 25.
        int addValue = 0;
        for (int i = 0; i < transenthField.mStrengthenInfo.Count;++i )
        {
            if (pStrengthen.m_uStrengthenLv[i] <= 0)
            {
                continue;
            }
            TroopStrengthenInfo tInfo = transenthField.mStrengthenInfo[i];
            if(tInfo.m_nAttrID == (int)nAttrID)
            {
                addValue = addValue + tInfo.m_nValue + pStrengthen.m_uStrengthenLv[i] * tInfo.m_nAddValue;
            }

        }
        return (uint)addValue;
    }
}
