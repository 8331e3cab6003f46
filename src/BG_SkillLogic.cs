/*
 * Base skill logic that concrete skill types override. It holds a table of damage formula
 * calculators indexed by SkillFormulaType, and subclasses pick one from it through GetFormula
 * using the describe's m_CalFormula. Its default before-release and event-active hooks pass the
 * work on to the BG_SkillSubjoinLogic reached through the describe's m_pBuffLogicManager.
 * CheckSufferValid and CheckOverTimeBuff are helpers for subclasses to screen a target and to
 * expire the target's timed buffs.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////
// 文件名：SkillLogic.cs
// 功能：技能逻辑基类
// 详细如下：BG_SkillLogic为技能逻辑基类，为所有技能的逻辑提供基本的算法逻辑，并提供虚函数接口。
//			 BG_SkillLogicManager为技能逻辑管理器，负责技能逻辑的管理和查询。						
//			 BG_TargetSelector为目标选择器的基类，定义了纯虚接口SelectTarget，提供不同的目标选择功能。
// 修改日志：
// 2012-03-07：初始建立
///////////////////////////////////////////////////////////////////////////////////////////

///////////////////////////////////////////////////////////////////////////////////////////
// BG_SkillLogic
// 纯虚基类，用于定义技能逻辑
///////////////////////////////////////////////////////////////////////////////////////////
public class BG_SkillLogic
{
    /// <summary>
    /// One slot per SkillFormulaType value. Each BG_SkillLogic instance creates its own
    /// calculators, and any slot the constructor does not assign stays null.
    /// </summary>
    private BG_Calformula[] m_pCalformula = new BG_Calformula[(int)SkillFormulaType.eCALFORMULA_MAX_NUM];

    public BG_SkillLogic()
    {
        // Every slot is cleared first, so only the three formula types assigned below return a
        // calculator. GetFormula returns null for every other type.
        for (int i = 0; i < (int)SkillFormulaType.eCALFORMULA_MAX_NUM; i++)
        {
            m_pCalformula[i] = null;
        }
        m_pCalformula[(int)SkillFormulaType.eCALFORMULA_PVE_MP] = new BG_PveCalformulaMP();
        Validatable.Assert(m_pCalformula[(int)SkillFormulaType.eCALFORMULA_PVE_MP] != null);
        m_pCalformula[(int)SkillFormulaType.eCALFORMULA_PVE_PM] = new BG_PveCalformulaPM();
        Validatable.Assert(m_pCalformula[(int)SkillFormulaType.eCALFORMULA_PVE_PM] != null);
        m_pCalformula[(int)SkillFormulaType.eCALFORMULA_NORMAL_PVP] = new BG_PvpNormalCalformula();
        Validatable.Assert(m_pCalformula[(int)SkillFormulaType.eCALFORMULA_NORMAL_PVP] != null);
    }

    // 纯虚函数~ begin ///////////////////////////////////////////////////////////////////
    // 描述    ：获得逻辑类型ID
    // 输入    ：
    // 输出    ：AttackLogicType
    // 修改历史：2012-03-07
    public virtual SkillLogicType GetLogicID()
    {
        // Subclasses override this. BG_SkillLogicManager.RegisterLogic uses the returned value as
        // the index into its logic array.
        return SkillLogicType.LGID_INVALID;
    }

    // 描述    ：攻击前的处理
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    public virtual void BeforeRelease(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        // The attacker's timed buffs are checked for expiry at the describe's m_Time before the
        // subjoin hook runs, so that hook runs after this clean-up.
        rSkillDesc.m_pAttacker.CheckClearOverTimeBuff(rSkillDesc.m_Time);
        rSkillDesc.m_pBuffLogicManager.GetSkillSubjoinLogic().BeforRelease(pSkillInfo, rSkillDesc);
    }

    /// <summary>
    /// Unlike BeforeRelease, this skips the expiry step and only calls the subjoin BeforReleaseEx,
    /// which rolls and adds the SKILL_BEGIN buffs.
    /// </summary>
    public virtual void BeforeReleaseEx(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        rSkillDesc.m_pBuffLogicManager.GetSkillSubjoinLogic().BeforReleaseEx(pSkillInfo, rSkillDesc);
    }

    // 描述    ：开始攻击预处理
    // 输入    ：
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    public virtual void OnRelease(SpellField pSkillInfo, BG_CharacterBody pSelf)
    {
    }

    // 描述    ：攻击前的处理
    // 输入    ：
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    public virtual void OnFired(BG_SkillDescribe desc, List<BG_EffectResult> rEffResList)
    {
    }

    // 描述    ：攻击效果传递
    // 输入    ：BG_SkillDescribe& rSkillDesc
    //			 rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    public virtual bool OnEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        // The subjoin logic removes the attacker's BUFF_ONCE buffs whose event key matches this
        // describe. The base version always returns true, but overriders may return otherwise.
        desc.m_pBuffLogicManager.GetSkillSubjoinLogic().OnEventActive(desc, resList);

        return true;
    }

    // 描述    ：攻击效果生成后呼叫
    // 输入    ：BG_SkillDescribeFixRed* pDesc
    //			 pDesc - 技能执行描述, pResult - 技能执行结果
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    public virtual void AfterEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
    }
    // 纯虚函数~ end /////////////////////////////////////////////////////////////////////

    // 普通接口~ begin ///////////////////////////////////////////////////////////////////
    // 描述    ：获得攻击效果公式计算类
    // 输入    ：BG_AttackDescribe& rAttackDesc
    //			 rAttackDesc - 攻击执行描述
    // 输出    ：BG_Formula*
    // 修改历史：2012-03-14
    protected BG_Calformula GetFormula(BG_SkillDescribe desc)
    {
        // If m_CalFormula holds a negative value, the uint cast wraps it to a large number, and
        // the same upper-bound check below catches it.
        uint nCalType = (uint)desc.m_CalFormula;
        if (nCalType >= (uint)SkillFormulaType.eCALFORMULA_MAX_NUM)
        {
            Debug.LogError("ERROR! GetFormula nCalType >= (uint)SkillFormulaType.eCALFORMULA_MAX_NUM");
            return null;
        }

        // This can still be null for an in-range index that the constructor left unassigned, so
        // callers have to test the result.
        return m_pCalformula[nCalType];
    }

    // 描述    ：判断属性是否受影响
    // 输入    ：BG_CharacterBody body, buffID
    // 输出    ：
    // 修改历史：2013-01-08
    public virtual bool OnPropertyRefix(BG_CharacterBody pCharacter, int nBuffID)
    {
        return true;
    }

    // 普通接口~ end /////////////////////////////////////////////////////////////////////  
    protected bool CheckSufferValid(SpellField pSkillInfo, BG_SkillDescribe desc)
    {
        // A missing skill record is the only failure that gets logged. A dead or inactive target
        // fails the check silently.
        if (pSkillInfo == null)
        {
            Debug.LogError("ERROR! CheckSufferValid pSkillInfo == null!");
            return false;
        }

        if (!desc.m_pTarget.IsAlive())
        {
            return false;
        }

        if (!desc.m_pTarget.IsActive())
        {
            return false;
        }
        return true;
    }

    protected void CheckOverTimeBuff(BG_SkillDescribe rSkillDesc, BG_EffectResult pResult)
    {
        // Only the target's timed buffs are expired here, at the describe's m_Time. The call does
        // nothing when the describe reports itself invalid.
        Validatable.Assert(pResult != null);

        if (!rSkillDesc.IsValid())
        {
            return;
        }

        rSkillDesc.m_pTarget.CheckClearOverTimeBuff(rSkillDesc.m_Time);
    }
}
