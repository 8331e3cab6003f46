/*
 * Common-state buff that copies six configured flags from the attribute list into instance
 * parameters 0 to 5 at init: state type, skill-use mode, selectable, and three removal flags. The
 * overrides then answer the battle's questions about the carrier: whether skill cooldowns run,
 * whether it may cast, and whether it can be selected. The state types eRELEASE_SKILLING and
 * eSINGING bypass the flags, so cooldowns run, casting is refused and selection is allowed. The
 * removal queries treat any non-zero stored value as true.
 */
using UnityEngine;

/// <summary>
/// 战场状态变更Buff
/// </summary>
public class BG_BuffLogic009 : BG_TimeBuffLogic
{
    public BG_BuffLogic009()
    {
    }

    /// <summary>
    /// Modes for the skill-use slot. CanUseSpell is true only for eSILENCE_SKILL_CD (0). CanCDRun
    /// is false only for eSILENCE_UNSKILL_UNCD (2). Mode 1 therefore blocks casting while cooldowns
    /// keep ticking.
    /// </summary>
    public enum SilenceState
    {
        eSILENCE_SKILL_CD,
        eSILENCE_UNSKILL_CD,
        eSILENCE_UNSKILL_UNCD,
    }

    /// <summary>
    /// These positions index both the attribute list and the instance parameters.
    /// </summary>
    public enum eStateIndex
    {
        eSTATE_TYPE = 0,
        eSTATE_IS_USESKILL = 1,
        eSTATE_IS_BEATTACK = 2,
        eSTATE_REMOVE_CLEAN = 3,
        eSTATE_REMOVE_IMMUNE,
        eSTATE_REMOVE_SHIELD
    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_COMMON_STATE;
    }

    #region 初始化BUFF
    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        pInstance.SetParam((byte)eStateIndex.eSTATE_TYPE, GetStateType(rBuffDesc.m_pBuffInfo));
        // These stores call the private int overloads that take a BuffField. The bool overrides
        // with the same names take an instance instead.
        pInstance.SetParam((byte)eStateIndex.eSTATE_IS_USESKILL, CanUseSpell(rBuffDesc.m_pBuffInfo));
        pInstance.SetParam((byte)eStateIndex.eSTATE_IS_BEATTACK, CanBeSelect(rBuffDesc.m_pBuffInfo));
        pInstance.SetParam((byte)eStateIndex.eSTATE_REMOVE_CLEAN, CanRemoveByClean(rBuffDesc.m_pBuffInfo));
        pInstance.SetParam((byte)eStateIndex.eSTATE_REMOVE_IMMUNE, CanRemoveByImmune(rBuffDesc.m_pBuffInfo));
        pInstance.SetParam((byte)eStateIndex.eSTATE_REMOVE_SHIELD, CanRemoveByShield(rBuffDesc.m_pBuffInfo));
    }
    #endregion

    #region 获取状态类型
    public CharStateCommonType GetStateType(BG_BuffInstance pInstance)
    {
        return (CharStateCommonType)(pInstance.GetParam((byte)eStateIndex.eSTATE_TYPE));
    }

    public bool CanRemoveByClean(BG_BuffInstance pInstance)
    {
        // Any non-zero value, not only 1, counts as removable.
        if (pInstance.GetParam((byte)eStateIndex.eSTATE_REMOVE_CLEAN) == 0)
        {
            return false;
        }
        return true;
    }

    public bool CanRemoveByImmune(BG_BuffInstance pInstance)
    {
        if (pInstance.GetParam((byte)eStateIndex.eSTATE_REMOVE_IMMUNE) == 0)
        {
            return false;
        }
        return true;
    }

    public bool CanRemoveByShield(BG_BuffInstance pInstance)
    {
        if (pInstance.GetParam((byte)eStateIndex.eSTATE_REMOVE_SHIELD) == 0)
        {
            return false;
        }
        return true;
    }


    #endregion

    #region 获取状态的像应结果，覆盖写法
    public override bool CanCDRun(BG_BuffInstance pInstance)
    {
        bool CanCDRun = false;
        CharStateCommonType eType = GetStateType(pInstance);

        // Casting and singing states return before the flag is read, so an instance in those
        // states never freezes cooldowns.
        if (eType == CharStateCommonType.eRELEASE_SKILLING || eType == CharStateCommonType.eSINGING)
        {
            return true;
        }                

        int CanUseSpell = (int)pInstance.GetParam((byte)eStateIndex.eSTATE_IS_USESKILL);

        // 0 没有标记，        1 禁止放技能时间推进，        2 禁止放技能时间不推进
        if (CanUseSpell != (int)SilenceState.eSILENCE_UNSKILL_UNCD)
        {
            CanCDRun = true;
        }
        else
        {
            CanCDRun = false;
        }

        return CanCDRun;
    }

    public override bool CanUseSpell(BG_BuffInstance pInstance)
    {
        bool CanUseSpdll = false;
        CharStateCommonType eType = GetStateType(pInstance);

        if (eType == CharStateCommonType.eRELEASE_SKILLING || eType == CharStateCommonType.eSINGING)
        {
            return false;
        }

        int CanUseSpell = (int)pInstance.GetParam((byte)eStateIndex.eSTATE_IS_USESKILL);

        // Only mode 0 permits casting. Any other value, including one outside the enum, refuses
        // it.
        if (CanUseSpell == (int)SilenceState.eSILENCE_SKILL_CD)
        {
            CanUseSpdll = true;
        }
        else
        {
            CanUseSpdll = false;
        }

        return CanUseSpdll;
    }

    public override bool CanBeSelect(BG_BuffInstance pInstance)
    {
        CharStateCommonType eType = GetStateType(pInstance);

        if ( eType == CharStateCommonType.eRELEASE_SKILLING || eType == CharStateCommonType.eSINGING )
        {
            return true;
        }


        // A stored 0 makes the carrier unselectable. Any other value allows selection.
        if (pInstance.GetParam((byte)eStateIndex.eSTATE_IS_BEATTACK) == 0)
        {
            return false;
        }

        return true;
    } 
    #endregion
        
    #region 获取参数
    private int GetStateType(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_TYPE];
    }

    private int CanRemoveByClean(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_REMOVE_CLEAN];
    }

    private int CanRemoveByImmune(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_REMOVE_IMMUNE];
    }

    private int CanRemoveByShield(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_REMOVE_SHIELD];
    }

    private int CanUseSpell(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_IS_USESKILL];
    }

    private int CanBeSelect(BuffField pBuffinfo)
    {
        return pBuffinfo.mAttrList[(int)eStateIndex.eSTATE_IS_BEATTACK];
    } 
    #endregion
}
