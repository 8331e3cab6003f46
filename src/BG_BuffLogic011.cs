/*
 * One-shot buff that, when added, sets the skill list's again flag for the triggering skill ID to
 * 1. It returns null, so no buff instance is created, and its init and doing steps do nothing.
 */
using UnityEngine;
//一次性技能效果，加上战斗判断

public class BG_BuffLogic011 : BG_OnceBuffLogic
{

    public BG_BuffLogic011()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ONCE_AGAIN;
    }

    public override BG_BuffInstance AddBuff(BG_CharacterBody pBody, BG_BuffCache pBuffCache, BG_BuffDescribe rBuffDesc)
    {
        pBody.GetSkillList().SetAgain((uint)rBuffDesc.m_SkillID, 1);
        return null;
    }

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
    }

    public override void OnDoing( BG_BuffDescribe rBuffDesc)
    {
    }

}
