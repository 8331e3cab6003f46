/*
 * One-shot buff that adds one reader, returning a skill count from the attribute at the
 * eINDEX_N_TARGET position.
 */
using UnityEngine;
//一次性技能效果，加上战斗判断

public class BG_BuffLogic012 : BG_OnceBuffLogic
{

    public BG_BuffLogic012()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ONCE_TARGET;
    }

    public int GetSkillCount(BG_BuffDescribe rBuffDesc)
    {
        return rBuffDesc.m_pBuffInfo.mAttrList[(int)ParamIndex.eINDEX_N_TARGET];
    }
}
