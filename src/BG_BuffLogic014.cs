/*
 * One-shot buff that copies a refix type and value from the attribute list into instance
 * parameters at the same eINDEX_REFIX_TYPE and eINDEX_REFIX_VALUE positions. GetRefixType and
 * GetRefixValue read those stored parameters back, so InitInstance must run before them.
 */
using UnityEngine;

/// <summary>
/// 下次受到效果加成
/// </summary>
public class BG_BuffLogic014 : BG_OnceBuffLogic
{
    public BG_BuffLogic014()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ONCE_ADDTARPROHURT;
    }

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        pInstance.SetParam((byte)ParamIndex.eINDEX_REFIX_TYPE, rBuffDesc.m_pBuffInfo.mAttrList[(int)ParamIndex.eINDEX_REFIX_TYPE]);
        pInstance.SetParam((byte)ParamIndex.eINDEX_REFIX_VALUE, rBuffDesc.m_pBuffInfo.mAttrList[(int)ParamIndex.eINDEX_REFIX_VALUE]);
    }
    public override int GetRefixValue(BG_BuffInstance rBuffInstance)
    {
        return rBuffInstance.GetParam((byte)ParamIndex.eINDEX_REFIX_VALUE);
    }

    public override int GetRefixType(BG_BuffInstance rBuffInstance)
    {
        return rBuffInstance.GetParam((byte)ParamIndex.eINDEX_REFIX_TYPE);
    }

}
