/// <summary>
/// 伤害
/// </summary>
public class BG_Skill000 : BG_AttackSkillLogic
{
    /// <summary>
    /// Each value is the index of a skill effect parameter: 0 for the flat damage, 1 for the attack
    /// percentage and 2 for the buff.
    /// </summary>
    public enum DamageType
    {
        EFFECT_HARD_DAMAGE = 0,     //0伤害值
        EFFECT_HARD_PERCENT = 1,    //1目标攻击百分比伤害
        BUFF_ID = 2,                //2Buff序号
    };

    public BG_Skill000()
    { }

    public override SkillLogicType GetLogicID()
    {
        return SkillLogicType.LGID_NORMAL_DAMANGE;
    }

    public override int GetDamagePercent(BG_SkillDescribe desc)
    {
        // This reads the spell's effect parameter at index 1.
        return desc.m_pSkillInfo.m_EffectParam.GetParam((uint)DamageType.EFFECT_HARD_PERCENT);
    }

    public override int GetDamagePoint(BG_SkillDescribe desc)
    {
        return desc.m_pSkillInfo.m_EffectParam.GetParam((uint)DamageType.EFFECT_HARD_DAMAGE);
    }

    public override int GetAttack(BG_SkillDescribe desc)
    {
        // Attack comes from the attacker's current property and not from the skill's parameters.
        return desc.m_pAttacker.GetPropertyAttack();
    }

    public override int GetBuff(BG_SkillDescribe desc)
    {
        // The buff ID is the spell's effect parameter at index 2.
        return desc.m_pSkillInfo.m_EffectParam.GetParam((uint)DamageType.BUFF_ID);
    }
}
