/*
 * Command refix buff whose attribute list holds two-int records: a value, then the type given in
 * the enum note. Each getter reads record nIdx at nIdx * 2 plus the field offset, or returns 0 for
 * a null field.
 */
using UnityEngine;

public class BG_BuffLogic006 : BG_PropertyBuffLogic
{
    public BG_BuffLogic006()
    {

    }

    public enum PropertyType
    {
        ePropertyValue = 0,     //属性值
        ePropertyShipType = 1,  //指定军旗类型
        ePropertyMax = 2,//属性最大ID
    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_RFIX_COMMAND;
    }

    //获取属性值
    public override int GetPropValue(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        // Record 3's value is at 3 * 2 + 0 = 6 and its type at 7.
        int iRealIdx = nIdx * (int)PropertyType.ePropertyMax + (int)PropertyType.ePropertyValue;
        return pBuffinfo.mAttrList[iRealIdx];
    }
    //获取舰船属性
    public override int GetRefixShipType(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        int iRealIdx = nIdx * (int)PropertyType.ePropertyMax + (int)PropertyType.ePropertyShipType;
        return pBuffinfo.mAttrList[iRealIdx];
    }
}
