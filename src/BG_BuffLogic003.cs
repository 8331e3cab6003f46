/*
 * Lists an attribute buff's type/value pairs. Each list method counts two effect entries per pair,
 * appends one item per pair to the caller's list without clearing it, and returns the pair count.
 * InitInstance stores nothing in the instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战场属性表现BUFF
/// </summary>
public class BG_BuffLogic003 : BG_TimeBuffLogic
{
    public BG_BuffLogic003()
    {

    }
    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ATTRIBUTE;
    }
    public int GetPropTypeList(BG_BuffInstance pInstance, List<int> nTypeArray)
    {
        if (pInstance == null)
        {
            return 0;
        }
        BuffField pBuffinfo = pInstance.GetBuffField();

        // An odd effect count drops its last entry, e.g. 5 effects give 2 pairs.
        int nTypeCount = pBuffinfo.mEffectCount / 2;

        for (int i = 0; i < nTypeCount; i++)
        {
            nTypeArray.Add(GetPropType(pBuffinfo, i));
        }
        return nTypeCount;
    }

    public int GetPropValueList(BG_BuffInstance pInstance, List<int> nTypeArray)
    {
        if (pInstance == null)
        {
            return 0;
        }
        BuffField pBuffinfo = pInstance.GetBuffField();

        int nTypeCount = pBuffinfo.mEffectCount / 2;

        for (int i = 0; i < nTypeCount; i++)
        {
            nTypeArray.Add(GetPropValue(pBuffinfo, i));
        }
        return nTypeCount;
    }

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
       
    }

}
