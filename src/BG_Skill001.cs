/*
 * Applies a heal skill: after the target check and the hit hook, it builds a heal amount from the
 * formula, the skill parameters and the attacker's modifiers, then passes it to the target as
 * negative damage.
 */
using System.Collections.Generic;

/// <summary>
/// 治疗技能
/// </summary>
public class BG_Skill001 : BG_SkillLogic
{
    public enum CureEnum
    {
        EFFECT_CURE = 0,
        EFFECT_CURE_PERCENT = 1,
        EFFECT_HP_PERCENT = 2,
    }

    public BG_Skill001()
    {
    }

    public override SkillLogicType GetLogicID()
    {
        return SkillLogicType.LGID_NORMAL_CURE;
    }

    public override bool OnEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        SpellField pSkill = desc.m_pSkillInfo;
        BG_EffectResult res = resList[0];

        // A target that fails CheckSufferValid gets result bit 8 and zero damage, and the call
        // still returns true.
        if (!CheckSufferValid(pSkill, desc))
        {
            res.AddResult(8);
            res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();
            res.m_Damage = 0;
            return true;
        }


        BG_Calformula pCalFormula = GetFormula(desc);
        if (pCalFormula == null)
        {
            return false;
        }

        desc.m_pBuffLogicManager.GetSkillSubjoinLogic().SkillHitOperate(pSkill, desc);

        int nCure = GetCure(pSkill.m_EffectParam);
        nCure += desc.m_pAttacker.GetRefixSkillCure((ushort)pSkill.ID, desc.m_EventKey);

        int nDamage = pCalFormula.Cure(desc.m_pAttacker, desc.m_pTarget, nCure);

        // Bonuses apply in order and compound, and integer division truncates each step. Example:
        // Cure gives 200; percent 50 gives 300; 10% of a 1000 max HP gives 400; refix rate 20
        // gives 480; rateEx 0 leaves 480.
        int nCureAdd = GetCurePercent(pSkill.m_EffectParam);
        if (nCureAdd > 0)
        {
            nDamage += (nDamage * nCureAdd / 100);
        }

        int nHpPercent = GetHpPercent(pSkill.m_EffectParam);
        if (nHpPercent < 0)
        {
            nHpPercent = 0;
        }

        uint uMaxHp = desc.m_pAttacker.GetMaxHp();
        nDamage += (int)uMaxHp * nHpPercent / 100;

        nCureAdd = desc.m_pAttacker.GetRefixSkillCureRate((ushort)pSkill.ID, desc.m_EventKey);
        nDamage += (nDamage * nCureAdd) / 100;
        
        nCureAdd = desc.m_pAttacker.GetRefixSkillCureRateEx((ushort)pSkill.ID, desc.m_EventKey);
        nDamage += (nDamage * nCureAdd) / 100;

        bool isCri = pCalFormula.IsCirtical(desc.m_pAttacker, desc.m_pTarget);
        if (isCri)
        {
            // CureCritTimes is read as a percentage, so 150 turns 480 into 720; bit 32 marks the
            // crit.
            int nCritTimes = (int)GameConfigField.GetValue(GameConfigKeys.CureCritTimes);
            nDamage = nDamage * nCritTimes / 100;
            res.AddResult(32);//暴击
        }

        // The sign is flipped because negative damage means healing.
        desc.m_pTarget.OnDamage(desc, -nDamage, res);

        return true;
    }

    int GetCure(SkillParam rEffect) 
    {
        return rEffect.GetParam((uint)CureEnum.EFFECT_CURE);
    }

    int GetCurePercent(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)CureEnum.EFFECT_CURE_PERCENT);
    }

    int GetHpPercent(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)CureEnum.EFFECT_HP_PERCENT);
    }
}
