/*
 * Attack skill whose attack value is the damage total held in the event's init data, with
 * parameter 0 as the damage percent and 0 as the flat damage point; firing clears the attacker's
 * accumulated damage.
 */
using System.Collections.Generic;

// 施术者充能
public class BG_Skill004 : BG_AttackSkillLogic
{
    public BG_Skill004()
    {
    }

    /////////////////////////////////////////////////////////
    /// 重载函数
    public override int GetDamagePercent(BG_SkillDescribe desc)
    {
        return desc.m_pSkillInfo.m_EffectParam.GetParam((uint)EffectIndex.EFFECT_PERCENT);
    }

    public override int GetDamagePoint(BG_SkillDescribe desc)
    {
        return 0;
    }

    // 攻击力
    public override int GetAttack(BG_SkillDescribe desc)
    {
        if (desc.m_pEffectEvent == null)
        {
            Validatable.Assert(false);
        }


        // Events other than BG_SkillEffectEvent give an attack of 0.
        BG_SkillEffectEvent pEvent = desc.m_pEffectEvent as BG_SkillEffectEvent;
        if (pEvent == null)
        {
            return 0;
        }

        return pEvent.GetInintData().GetDamageAcc();
    }

    public override int GetBuff(BG_SkillDescribe desc)
    {
        return desc.m_pSkillInfo.m_EffectParam.GetParam((uint)EffectIndex.EFFECT_BUFFID);
    }

    public override SkillLogicType GetLogicID()
    {
        return SkillLogicType.LGID_BASE_ZERO_TO_ONE;
    }

    public enum EffectIndex
    {
        EFFECT_PERCENT = 0,
        EFFECT_BUFFID = 1,
    }

    /// <summary>
    /// Only the attacker's accumulator is reset here; GetAttack reads the event's init data
    /// instead.
    /// </summary>
    public override void OnFired(BG_SkillDescribe desc, List<BG_EffectResult> rEffResList)
    {
        // 清除伤害累计值
        desc.m_pAttacker.ClearDamageAcc();
    }

    protected int GetBuff(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)EffectIndex.EFFECT_BUFFID);
    }

    protected int GetAddPercent(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)EffectIndex.EFFECT_PERCENT);
    }
}
