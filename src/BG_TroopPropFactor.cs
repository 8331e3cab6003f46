/*
 * Property factors for troops. BG_TroopPropFactor adds equipment, enchant and gem bonuses,
 * commander stats with the battle-eye attribute for the body's slot, commander passives, talent
 * passives filtered by troop family, and troop strengthen levels, all from data given through its
 * setters. BG_TroopPropFactorMemData wraps one commander, which BG_TroopPropMemFactor uses only
 * for the battle-eye attribute and passive commander spells. Steps that go from spell to buff find
 * the buff logic through the battle manager singleton and add each buff effect as a property
 * refix.
 */
using UnityEngine;

public class BG_TroopPropFactor : BG_PlayerPropFactor
{
    /// <summary>
    /// Equipment list and commander for the troop, set by SetFactorData, which asserts the data is
    /// not null.
    /// </summary>
    private TroopPropFactorData m_pPropData;

    /// <summary>
    /// Talent archive; SetTalentData ignores null, so any earlier value is kept.
    /// </summary>
    private TalentArchive m_pTalentData;

    private TroopStrengthenDataEx m_pStrengthenData;

    /// <summary>
    /// Troop table ID; this value divided by 100 is the family used to filter talents.
    /// </summary>
    private uint m_nTroopID;

    public BG_TroopPropFactor()
    {
        this.m_pPropData = null;
    }

    public void SetFactorData(TroopPropFactorData pData)
    {
        Validatable.Assert(pData != null);
        this.m_pPropData = pData;
    }

    public void SetTalentData(TalentArchive pData)
    {
        if (pData == null)
        {
            return;
        }
        this.m_pTalentData = pData;
    }

    public void SetTopLvData(TroopStrengthenDataEx pData)
    {
        this.m_pStrengthenData = pData;
    }

    public void SetTroopID(uint nTroopID)
    {
        this.m_nTroopID = nTroopID;
    }

    /// <summary>
    /// Extends the base order with a fifth step, troop strengthen, which runs last.
    /// </summary>
    public override void CalProyerty(BG_BodyDynamicProperty rProperty)
    {
        this.CalcEquip(rProperty);
        this.CalcCommanerEffect(rProperty);
        this.CalcPassivitySkill(rProperty);
        this.CalcTalent(rProperty);
        this.CalcTroopStrengthen(rProperty);
    }

    /// <summary>
    /// Covers five equipment slots, and a slot whose tab ID is 0 or uint.MaxValue counts as empty.
    /// For every other slot, each stat is the archive value plus the equipment table value; for
    /// example, archive attack 20 with table attack 100 adds 120. A positive magic-add ID adds that
    /// row's stats as separate refixes, and each positive gem ID adds its first mVaildCount
    /// attributes.
    /// </summary>
    protected override void CalcEquip(BG_BodyDynamicProperty rProperty)
    {
        for (int i = 0; i < 5; i++)
        {
            EquipArchive equipArchive = this.m_pPropData.mEquipList[i];
            if (equipArchive.mEquipTabID != uint.MaxValue)
            {
                if (equipArchive.mEquipTabID != 0u)
                {
                    EquipField field = Table<EquipField>.GetField(equipArchive.mEquipTabID);
                    if (field != null)
                    {
                        rProperty.SetPropertyRefix((uint)ProType.ATTACK, equipArchive.mAttack + field.mAttack);
                        rProperty.SetPropertyRefix((uint)ProType.DEFENCE, equipArchive.mDefence + field.mDefence);
                        rProperty.SetPropertyRefix((uint)ProType.HIT, equipArchive.mShoot + field.mShoot);
                        rProperty.SetPropertyRefix((uint)ProType.MISS, equipArchive.mMiss + field.mMiss);
                        rProperty.SetPropertyRefix((uint)ProType.SHIELD, equipArchive.mShield + field.mShield);
                        rProperty.SetPropertyRefix((uint)ProType.CRIT, equipArchive.mCrit + field.mCrit);
                        rProperty.SetPropertyRefix((uint)ProType.CRIT_DAMAGE, equipArchive.mCritDamage + field.mCritDamage);
                        rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, equipArchive.mSpeed + field.mSpeed);
                        rProperty.SetPropertyRefix((uint)ProType.VAMPIRE, equipArchive.mVampire + field.mVampire);
                        int magicAddID = (int)equipArchive.mMagicAdd;
                        if (magicAddID > 0)
                        {
                            // A positive magic-add ID must have a table row, as the assert
                            // requires.
                            MagicAddField magicAddField = Table<MagicAddField>.GetField(magicAddID);
                            Validatable.Assert(magicAddField != null);
                            rProperty.SetPropertyRefix((uint)ProType.HIT, magicAddField.miHit);
                            rProperty.SetPropertyRefix((uint)ProType.MISS, magicAddField.miMiss);
                            rProperty.SetPropertyRefix((uint)ProType.ATTACK, magicAddField.miAttack);
                            rProperty.SetPropertyRefix((uint)ProType.DEFENCE, magicAddField.miDefence);
                            rProperty.SetPropertyRefix((uint)ProType.SHIELD, magicAddField.miMaxHp);
                            rProperty.SetPropertyRefix((uint)ProType.CRIT, magicAddField.miCrit);
                            rProperty.SetPropertyRefix((uint)ProType.CRIT_DAMAGE, magicAddField.miCritDamage);
                            rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, magicAddField.miSpeed);
                            rProperty.SetPropertyRefix((uint)ProType.VAMPIRE, magicAddField.miVampire);
                        }
                        for (int j = 0; j < equipArchive.mGemID.Length; j++)
                        {
                            if (equipArchive.mGemID[j] > 0u)
                            {
                                GemInfoField gemField = Table<GemInfoField>.GetField(equipArchive.mGemID[j]);
                                if (gemField != null)
                                {
                                    for (int k = 0; k < gemField.mVaildCount; k++)
                                    {
                                        // Gem values are divided by 10 with integer division, so a
                                        // value of 25 adds 2.
                                        rProperty.SetPropertyRefix((uint)gemField.mAttrList[k].mAttrID, (int)(gemField.mAttrList[k].mValue / 10u));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns early when there is no data or the commander type is uint.MaxValue. Otherwise it
    /// adds the commander's attack, defence and shield, then the battle-eye attribute for slot
    /// m_Pos % 8.
    /// </summary>
    protected override void CalcCommanerEffect(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_pPropData == null)
        {
            return;
        }
        if (this.m_pPropData.mCommander.muCommanderType == uint.MaxValue)
        {
            return;
        }
        rProperty.SetPropertyRefix((uint)ProType.ATTACK, (int)this.m_pPropData.mCommander.mAttack);
        rProperty.SetPropertyRefix((uint)ProType.DEFENCE, (int)this.m_pPropData.mCommander.mDefence);
        rProperty.SetPropertyRefix((uint)ProType.SHIELD, (int)this.m_pPropData.mCommander.mShield);
        // For example, position 13 gives battle-eye index 5.
        int index = (int)(this.m_BodyInfo.m_Pos % 8);
        AttrValue battleEyeAttr = this.m_pPropData.mCommander.GetBattleEyeAttr(index);
        rProperty.SetPropertyRefix((uint)battleEyeAttr.mAttrID, battleEyeAttr.mValue);
    }

    /// <summary>
    /// Checks the ten commander skill slots. Type 2 skills are read from the commander skill table
    /// and add their value as move speed when the logic ID is 4. Other skill types count only when
    /// active, and then all buff effects of a passive spell are added.
    /// </summary>
    protected override void CalcPassivitySkill(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_pPropData == null)
        {
            return;
        }
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        for (int i = 0; i < 10; i++)
        {
            CommanderSkill commanderSkill = this.m_pPropData.mCommander.mSkillList[i];
            // A skill ID of 0 marks an empty slot.
            if (commanderSkill.m_uSkillID > 0L)
            {
                if (commanderSkill.m_uSkillType == 2L)
                {
                    CommanderSkillField field = Table<CommanderSkillField>.GetField((int)commanderSkill.m_uSkillID);
                    if (field.mLogicID == 4L)
                    {
                        rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, (int)field.mValue);
                    }
                }
                else if (commanderSkill.IsActive)
                {
                    SpellField spellField = Table<SpellField>.GetField((int)commanderSkill.m_uSkillID);
                    Validatable.Assert(spellField != null);
                    if (spellField.m_bPassivity)
                    {
                        int param = spellField.m_EffectParam.GetParam(0u);
                        BuffField buffField = Table<BuffField>.GetField(param);
                        Validatable.Assert(buffField != null);
                        BG_BuffLogic buffLogic = skillLogicManager.GetBuffLogicByID(buffField.mBuffLogic);
                        Validatable.Assert(buffLogic != null);
                        for (int j = 0; j < buffField.mEffectCount; j++)
                        {
                            rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buffField, j), buffLogic.GetPropValue(buffField, j));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies passive talent spells. Each of the 80 slots with a positive skill ID gives a buff
    /// through the spell's first effect param. Each effect is added only when its refix ship type
    /// equals the troop family, 0 or 2; for example, troop ID 1507 has family 15.
    /// </summary>
    protected override void CalcTalent(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_pPropData == null)
        {
            return;
        }
        if (this.m_pTalentData == null)
        {
            return;
        }
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        SpellField field = null;
        BuffField buffField = null;
        BG_BuffLogic buffLogic = null;
        int troopFamily = (int)(this.m_nTroopID / 100u);
        for (int i = 0; i < 80; i++)
        {
            int skillID = this.m_pTalentData.GetSkillID(i);
            if (skillID > 0)
            {
                // Every talent spell and its buff must exist, as the asserts require; only the
                // passive flag decides whether the buff applies.
                field = Table<SpellField>.GetField(skillID);
                Validatable.Assert(field != null);
                if (field.m_bPassivity)
                {
                    int param = field.m_EffectParam.GetParam(0u);
                    buffField = Table<BuffField>.GetField(param);
                    Validatable.Assert(buffField != null);
                    buffLogic = skillLogicManager.GetBuffLogicByID(buffField.mBuffLogic);
                    Validatable.Assert(buffLogic != null);
                    for (int j = 0; j < buffField.mEffectCount; j++)
                    {
                        int refixShipType = buffLogic.GetRefixShipType(buffField, j);
                        if (refixShipType == troopFamily || refixShipType == 0 || refixShipType == 2)
                        {
                            rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buffField, j), buffLogic.GetPropValue(buffField, j));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the strengthen row through the child ship table; a missing row at either step adds
    /// nothing.
    /// </summary>
    protected void CalcTroopStrengthen(BG_BodyDynamicProperty rProperty)
    {
        ChildShipField field = Table<ChildShipField>.GetField(this.m_nTroopID);
        if (field == null)
        {
            return;
        }
        TroopStrengthenField strengthenField = Table<TroopStrengthenField>.GetField(field.mStrengthenID);
        if (strengthenField == null)
        {
            return;
        }
        for (int i = 0; i < strengthenField.mStrengthenInfo.Count; i++)
        {
            // Each strengthen entry with a positive level adds its base value plus level times the
            // per-level value: level 3, base 50 and per-level 10 give 50 + 30 = 80.
            if (this.m_pStrengthenData.m_uStrengthenLv[i] > 0)
            {
                TroopStrengthenInfo troopStrengthenInfo = strengthenField.mStrengthenInfo[i];
                int levelBonus = this.m_pStrengthenData.m_uStrengthenLv[i] * troopStrengthenInfo.m_nAddValue;
                rProperty.SetPropertyRefix((uint)troopStrengthenInfo.m_nAttrID, troopStrengthenInfo.m_nValue + levelBonus);
            }
        }
    }
}
/// <summary>
/// Holds one commander for BG_TroopPropMemFactor; null means no commander bonuses are added.
/// </summary>
public class BG_TroopPropFactorMemData
{
    public CommanderArchive m_pCommander;

    public BG_TroopPropFactorMemData()
    {
        this.m_pCommander = null;
    }
}
/// <summary>
/// Player factor that overrides only the commander and passive skill steps, leaving the equipment
/// and talent steps empty.
/// </summary>
public class BG_TroopPropMemFactor : BG_PlayerPropFactor
{
    private BG_TroopPropFactorMemData m_pPropData;

    public BG_TroopPropMemFactor()
    {
        this.m_pPropData = null;
    }

    /// <summary>
    /// Asserts the data is not null; both hooks return early while the data or its commander is
    /// null.
    /// </summary>
    public void SetFactorData(BG_TroopPropFactorMemData pData)
    {
        Validatable.Assert(pData != null);
        this.m_pPropData = pData;
    }

    /// <summary>
    /// Adds only the battle-eye attribute for slot m_Pos % 8, and only when one is returned; the
    /// commander's base stats are not added here.
    /// </summary>
    protected override void CalcCommanerEffect(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_pPropData == null)
        {
            return;
        }
        CommanderArchive pCommander = this.m_pPropData.m_pCommander;
        if (pCommander == null)
        {
            return;
        }
        int index = (int)(this.m_BodyInfo.m_Pos % 8);
        AttrValue battleEyeAttr = pCommander.GetBattleEyeAttr(index);
        if (battleEyeAttr != null)
        {
            rProperty.SetPropertyRefix((uint)battleEyeAttr.mAttrID, battleEyeAttr.mValue);
        }
    }

    /// <summary>
    /// Unlike the troop factor, this checks only non-null type 1 skills and does not test an active
    /// flag; all buff effects of a passive spell are added.
    /// </summary>
    protected override void CalcPassivitySkill(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_pPropData == null)
        {
            return;
        }
        CommanderArchive pCommander = this.m_pPropData.m_pCommander;
        if (pCommander == null)
        {
            return;
        }
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        for (int i = 0; i < 10; i++)
        {
            CommanderSkill commanderSkill = pCommander.mSkillList[i];
            if (commanderSkill != null)
            {
                if (commanderSkill.m_uSkillType == 1)
                {
                    // The spell must exist in the spell table, as the assert requires.
                    SpellField field = Table<SpellField>.GetField((int)commanderSkill.m_uSkillID);
                    Validatable.Assert(field != null);
                    if (field.m_bPassivity)
                    {
                        int param = field.m_EffectParam.GetParam(0u);
                        BuffField buffField = Table<BuffField>.GetField(param);
                        Validatable.Assert(buffField != null);
                        BG_BuffLogic buffLogic = skillLogicManager.GetBuffLogicByID(buffField.mBuffLogic);
                        Validatable.Assert(buffLogic != null);
                        for (int j = 0; j < buffField.mEffectCount; j++)
                        {
                            rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buffField, j), buffLogic.GetPropValue(buffField, j));
                        }
                    }
                }
            }
        }
    }
}
