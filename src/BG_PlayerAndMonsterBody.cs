/*
 * Builds the two kinds of battle body from stored ship data. Player bodies copy their base
 * properties from the ship memory and register skills and equipment skills by table lookup. Talent
 * skills whose buffs are time-based become buffs on the player body itself, and this talent step
 * reaches the battle manager through the global module singleton. Monster bodies copy the same
 * ship data, may override HP, and load their skill list from the monster table.
 * BG_CharacterPtrList is a plain list of bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class BG_PlayerBody : BG_CharacterBody
{
    /// <summary>
    /// Five equipment slots, each set to null by Clean.
    /// </summary>
    private EquipArchive[] m_pEquip = new EquipArchive[5];

    public BG_PlayerBody()
    {
    }

    public override BG_BodyType GetBodyType()
    {
        return BG_BodyType.eBODY_PlAYER;
    }

    public void Clean()
    {
        base.Clean();
        for (int i = 0; i < this.m_pEquip.Length; i++)
        {
            this.m_pEquip[i] = null;
        }
    }

    public bool Init(BG_PlayerBodyInit init)
    {
        this.Clear();
        this.m_bAlive = true;
        this.m_bActive = false;
        ShipMemory pShipMemory = init.m_pShipMemory;
        // Ship memory is required, because it supplies the data ID, the base properties and the
        // skill IDs.
        Validatable.Assert(pShipMemory != null);
        this.m_DataID = pShipMemory.m_Type;
        this.m_TeamRespons = (TeamRespon)init.m_TeamRespon;
        this.m_BodyID = (uint)init.m_Pos;
        this.m_pBuffCache = init.mBuffCache;
        this.m_BaseProp.Copy(pShipMemory.m_Prop);
        // Talent buffs are added after the base properties are copied; a null talent or buff cache
        // skips this step.
        this.RegistTalent(init.m_pTalent, init.mBuffCache);
        // All ten skill slots are scanned and empty entries (0 or uint.MaxValue) are skipped, so a
        // gap does not end the scan.
        for (int i = 0; i < 10; i++)
        {
            uint skillID = pShipMemory.m_Skill[i];
            if (skillID != 4294967295u && skillID != 0u)
            {
                this.RegistSkill(skillID);
            }
        }
        // Equipment skills work differently: the first 0 or uint.MaxValue entry ends the loop, so
        // slots after a gap are never registered. For entries {7, 0, 9}, only 7 is added.
        for (int j = 0; j < 5; j++)
        {
            uint equipSkillID = (uint)pShipMemory.m_EquipSkill[j];
            if (equipSkillID == 4294967295u || equipSkillID == 0u)
            {
                break;
            }
            this.RegistEquipSkill(equipSkillID);
        }
        return true;
    }

    /// <summary>
    /// Sets base attack, defence, hit, miss and shield to the archive value plus the lead-ship
    /// table value for the ship type, and sets attributes 3 and 4 to zero. An unknown ship type
    /// leaves the properties unchanged.
    /// </summary>
    protected void InitBaseAtt(ShipArchive pData)
    {
        Validatable.Assert(pData != null);
        LeadShipField field = Table<LeadShipField>.GetField(pData.muShipType);
        if (field == null)
        {
            return;
        }
        this.m_BaseProp.SetAttr(1, (int)pData.muAttack + field.mAttack);
        this.m_BaseProp.SetAttr(2, (int)pData.muDefence + field.mDefence);
        this.m_BaseProp.SetAttr(3, 0);
        this.m_BaseProp.SetAttr(4, 0);
        this.m_BaseProp.SetAttr(5, (int)pData.muShoot + field.mHit);
        this.m_BaseProp.SetAttr(6, (int)pData.muMiss + field.mMiss);
        this.m_BaseProp.SetAttr(7, (int)pData.muShield + field.mHP);
    }

    /// <summary>
    /// Adds a skill only once: an unknown ID is logged and ignored, and an ID already in the skill
    /// list is not added again.
    /// </summary>
    protected void RegistSkill(uint nSkillID)
    {
        if (nSkillID == 4294967295u)
        {
            return;
        }
        SpellField field = Table<SpellField>.GetField(nSkillID);
        if (field == null)
        {
            UnityEngine.Debug.LogError(string.Concat(new object[]
            {
                "RegistSkill Error, No Exist Skill. Skill=",
                nSkillID
            }));
            return;
        }
        if (this.m_SkillList.IsHaveSkill(nSkillID))
        {
            return;
        }
        BG_CharSkill charSkill = new BG_CharSkill();
        charSkill.Clean();
        charSkill.SetField(field);
        this.m_SkillList.Add(charSkill);
    }

    /// <summary>
    /// Unlike RegistSkill, this has no duplicate check, so the same equipment spell can be added
    /// more than once.
    /// </summary>
    protected void RegistEquipSkill(uint nSkillID)
    {
        if (nSkillID == 4294967295u)
        {
            return;
        }
        EquipSpellField field = Table<EquipSpellField>.GetField(nSkillID);
        if (field == null)
        {
            UnityEngine.Debug.LogError(string.Concat(new object[]
            {
                "RegistEquipSkill Error, No Exist Skill. Skill=",
                nSkillID
            }));
            return;
        }
        this.m_EquipSkillList.Add(field);
    }

    /// <summary>
    /// Turns talent skills into buffs on this body. For each of the 80 talent slots with a positive
    /// skill ID, the spell's first effect param is the buff ID. A buff is added only when its logic
    /// is time-based and its refix ship type for effect 0 equals this ship's family, 0 or 1. This
    /// body is set as both attacker and target.
    /// </summary>
    private void RegistTalent(TalentArchive pData, BG_BuffCache pBuffCache)
    {
        if (pData == null || pBuffCache == null)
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
        // The family is the data ID divided by 100; for example, data ID 1203 gives family 12.
        int shipFamily = (int)this.m_DataID / 100;
        for (int i = 0; i < 80; i++)
        {
            int skillID = pData.GetSkillID(i);
            if (skillID > 0)
            {
                field = Table<SpellField>.GetField(skillID);
                Validatable.Assert(field != null);
                uint param = (uint)field.m_EffectParam.GetParam(0u);
                buffField = Table<BuffField>.GetField(param);
                Validatable.Assert(buffField != null);
                buffLogic = skillLogicManager.GetBuffLogicByID(buffField.mBuffLogic);
                Validatable.Assert(buffLogic != null);
                if (buffLogic.GetBaseType() == BuffBaseType.BUFF_TIME)
                {
                    int refixShipType = buffLogic.GetRefixShipType(buffField, 0);
                    if (refixShipType == shipFamily || refixShipType == 0 || refixShipType == 1)
                    {
                        BG_BuffDescribe buffDescribe = new BG_BuffDescribe();
                        buffDescribe.m_BuffID = param;
                        buffDescribe.m_pAttacker = this;
                        buffDescribe.m_pTarget = this;
                        buffDescribe.m_pBuffInfo = buffField;
                        buffDescribe.m_pLogic = buffLogic;
                        buffDescribe.m_Time = 4294967295u;
                        buffDescribe.m_SkillID = skillID;
                        this.AddBuff(buffDescribe);
                    }
                }
            }
        }
    }

    public override string ToString()
    {
        string str = "[PlayerBody]\n";
        return str + base.ToString();
    }
}
public class BG_MonsterBody : BG_CharacterBody
{
    public BG_MonsterBody()
    {
    }

    public override BG_BodyType GetBodyType()
    {
        return BG_BodyType.eBODY_MONSTER;
    }

    /// <summary>
    /// The base properties are copied before SetDefaultHp, and HP is set only when m_uHp is
    /// positive; a value of zero skips the call.
    /// </summary>
    public bool Init(BG_MonsterBodyInit init)
    {
        this.m_bAlive = true;
        this.m_bActive = false;
        ShipMemory pShipMemory = init.m_pShipMemory;
        Validatable.Assert(pShipMemory != null);
        this.m_DataID = pShipMemory.m_Type;
        this.m_BodyID = (uint)init.m_Pos;
        this.m_TeamRespons = (TeamRespon)init.m_TeamRespon;
        this.m_pBuffCache = init.mBuffCache;
        this.m_BaseProp.Copy(pShipMemory.m_Prop);
        if (init.m_uHp > 0u)
        {
            this.SetDefaultHp(init.m_uHp);
        }
        // The monster table row is looked up by the ship memory type; if there is no row, Init
        // returns false.
        MonsterField field = Table<MonsterField>.GetField(this.m_DataID);
        if (field == null)
        {
            return false;
        }
        bool result = this.InitMonsterSkill(field);
        if (!result)
        {
            UnityEngine.Debug.LogError("PlayerBody::Init InitMonsterSkill Error. Monster=" + this.m_DataID);
            return false;
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the skill list from the monster row. Existing skills are cleared first,
    /// uint.MaxValue entries are skipped, and unknown spell IDs are logged. This method always
    /// returns true.
    /// </summary>
    protected bool InitMonsterSkill(MonsterField pInfo)
    {
        Validatable.Assert(pInfo != null);
        this.m_SkillList.Clear();
        for (int i = 0; i < pInfo.m_Skill.Count; i++)
        {
            BG_CharSkill charSkill = new BG_CharSkill();
            charSkill.Clean();
            uint skillID = pInfo.m_Skill[i];
            if (skillID != 4294967295u)
            {
                SpellField field = Table<SpellField>.GetField(skillID);
                if (field == null)
                {
                    UnityEngine.Debug.LogError(string.Concat(new object[]
                    {
                        "PlayerBody::Init Error, No Exist Skill. Monster=",
                        pInfo.ID,
                        ", Skill=",
                        skillID
                    }));
                }
                charSkill.Clean();
                charSkill.SetField(field);
                this.m_SkillList.Add(charSkill);
            }
        }
        return true;
    }

    public override string ToString()
    {
        string str = "[MonsterBody]\n";
        return str + base.ToString();
    }
}
/// <summary>
/// Plain list of character bodies with no added members.
/// </summary>
public class BG_CharacterPtrList : List<BG_CharacterBody>
{
    public BG_CharacterPtrList()
    {
    }
}
