/*
 * Battle body for a troop. Init copies the type, team, position, buff cache and base properties
 * from the ship memory. It then looks up the troop table row, registers talent buffs, and builds
 * the skill list from that row's skill IDs. Init fails if the row is missing or any listed skill
 * is not in the spell table.
 */
using UnityEngine;


public class BG_TroopBody : BG_CharacterBody
{
    public BG_TroopBody()
    {
        Clean();
    }

    public void Clean()
    {
        base.Clean();
    }

    public override BG_BodyType GetBodyType()
    {
        return BG_BodyType.eBODY_TROOP;
    }

    public bool Init(BG_TroopBodyInit init)
    {
        m_bAlive = true;
        // The troop starts alive but inactive.
        m_bActive = false;

        ShipMemory pShipInfo = init.m_pShipMemory;
        Validatable.Assert(pShipInfo == null == false);
        m_DataID = (uint)pShipInfo.m_Type;
        m_TeamRespons = (TeamRespon)init.m_TeamRespon;
        // The body ID is the troop's position.
        m_BodyID = (uint)init.m_Pos;
        m_pBuffCache = init.mBuffCache;

        m_BaseProp.Copy(pShipInfo.m_Prop);

        // Looked up by ship type. Fields set above stay set even if this lookup fails.
        ChildShipField pTroopsInfo = Table<ChildShipField>.GetField(m_DataID);

        if (pTroopsInfo == null)
        {
            return false;
        }

        // Talent buffs are registered before the skills are built, so they are applied even if
        // skill setup then fails.
        this.RegistTalent(init.mTalentData, init.mBuffCache);

        bool bInit = InitTroopSkill(pTroopsInfo);
        if (bInit == false)
        {
            UnityEngine.Debug.LogError("TroopBody::Init InitTroopSkill Error. TroopID=" + m_DataID);
            return false;
        }

        return bInit;
    }

    protected bool InitTroopSkill(ChildShipField pTroopsInfo)
    {
        Validatable.Assert(pTroopsInfo != null);

        // Clearing first stops a repeated init from doubling the skills.
        m_SkillList.Clear();
        for (int i = 0; i < pTroopsInfo.mSkillID.Length; ++i)
        {
            BG_CharSkill skill = new BG_CharSkill();
            skill.Clean();

            uint skillID = (uint)pTroopsInfo.mSkillID[i];
            // uint.MaxValue marks an empty skill slot.
            if (skillID == uint.MaxValue)
            {
                continue;
            }

            SpellField pSkillInfo = Table<SpellField>.GetField(skillID);
            if (pSkillInfo == null)
            {
                UnityEngine.Debug.LogError("TroopBody::Init Error, No Exist Skill. Troop=" + pTroopsInfo.ID + ", Skill=" + skillID);
                // One unknown skill fails the whole init; skills already added stay in the list.
                return false;
            }

            skill.Clean();
            skill.SetField(pSkillInfo);

            m_SkillList.Add(skill);
        }

        return true;
    }
    
    private void RegistTalent(TalentArchive pData, BG_BuffCache pBuffCache)
    {
        if (pData == null || pBuffCache == null)
        {
            return;
        }

        BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleMgr != null);

        BG_SkillLogicManager skillMgr = battleMgr.GetSkillLogicManager();
        Validatable.Assert(skillMgr != null);


        // 取团队ID
        SpellField skillInfo = null;
        BuffField buffInfo = null;
        BG_BuffLogic logic = null;
        // Integer division, so a data ID of 1203 gives troop type 12.
        int troopType = (int)this.m_DataID / 100;

        // Scans talent slots 0 to 79; an ID of zero or less marks an empty slot.
        for (int i = 0; i < 80; ++i)
        {
            // 取技能ID
            int skillID = pData.GetSkillID(i);
            if (skillID <= 0)
            {
                continue;
            }

            // 取技能
            skillInfo = Table<SpellField>.GetField(skillID);
            Validatable.Assert(skillInfo != null);

            // 取Buff
            uint buffID = (uint)skillInfo.m_EffectParam.GetParam(0u);
            buffInfo = Table<BuffField>.GetField(buffID);
            Validatable.Assert(buffInfo != null);

            // 类型检查
            logic = skillMgr.GetBuffLogicByID(buffInfo.mBuffLogic);
            Validatable.Assert(logic != null);

            // Only time-based buffs are registered from talents.
            if (logic.GetBaseType() != BuffBaseType.BUFF_TIME)
            {
                continue;
            }

            int limitType = logic.GetRefixShipType(buffInfo, 0);

            // Applied when the buff's limit type matches this troop's type or is 0 or 2.
            if (limitType == troopType || limitType == 0 || limitType == 2)
            {
                BG_BuffDescribe buffDesc = new BG_BuffDescribe();

                buffDesc.m_BuffID = buffID;
                buffDesc.m_pAttacker = this;
                buffDesc.m_pTarget = this;
                buffDesc.m_pBuffInfo = buffInfo;
                buffDesc.m_pLogic = logic;
                // Duration uint.MaxValue, with the troop as both attacker and target of its own
                // talent buff.
                buffDesc.m_Time = uint.MaxValue;
                buffDesc.m_SkillID = skillID;

                this.AddBuff(buffDesc);
            }
        }
    }

    public override string ToString()
    {
        string buffer = "[TroopBody]\n";
        buffer += base.ToString();
        return buffer;
    }
}
