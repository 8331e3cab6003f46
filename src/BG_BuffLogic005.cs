/*
 * Ship-property refix buff whose attribute list holds repeated records of three ints: property
 * type, value, and ship type (0 meaning any ship, per the enum note). Each getter maps record nIdx
 * to nIdx * 3 plus the field offset, and returns 0 when the field is null.
 */
using UnityEngine;

public class BG_BuffLogic005 : BG_PropertyBuffLogic
{
    public BG_BuffLogic005()
    {

    }

    public enum PropertyType
    {
        ePropertyType = 0,      //属性类型
        ePropertyValue = 1,     //属性值
        ePropertyShipType = 2,  //指定舰船  0为通用
        ePropertyMax = 3,//属性最大ID
    }


    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_PROPERTY_REFIX_SHIP;
    }

    //获取属性类型
    public override int GetPropType(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        // For example, record 2's type sits at 2 * 3 + 0 = 6, its value at 7 and its ship type at
        // 8.
        int iRealIdx = nIdx * (int)PropertyType.ePropertyMax + (int)PropertyType.ePropertyType;
        return pBuffinfo.mAttrList[iRealIdx];
    }
    //获取属性值
    public override int GetPropValue(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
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
