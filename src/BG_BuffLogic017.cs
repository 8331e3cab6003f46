/*
 * One-shot skill-attribute refix buff whose configuration holds one fixed record of type, skill
 * type, ship type and value. InitInstance copies type, skill type and value into instance
 * parameters 0, 1 and 2. The BuffField getters overwrite their index argument, so every call reads
 * the first record. The instance getters read back the stored parameters and return 0 for a null
 * instance.
 */
using UnityEngine;

public class BG_BuffLogic017 : BG_OnceBuffLogic
{
    public BG_BuffLogic017()
    {

    }

    /// <summary>
    /// Attribute-list positions. In the instance, slot 2 holds the value, and the ship type is read
    /// only from the configuration.
    /// </summary>
    public enum PropertyType
    {
        eRefix_Type = 0,  //增加属性类型eRefix_Value
        eRefix_SkillType,//对应的技能类型eRefix_Value
        eRefix_ShipType,//对应的舰船类型eRefix_Value
        eRefix_Value,
    }


    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ONCE_SKILL_ATTR;
    }

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        int iPropType = GetPropType(rBuffDesc.m_pBuffInfo, 0);
        int iPropSkillType = GetRefixSkillType(rBuffDesc.m_pBuffInfo, 0);
        int iPropValue = GetPropValue(rBuffDesc.m_pBuffInfo, 0);

        pInstance.SetParam((byte)PropertyType.eRefix_Type, iPropType);
        pInstance.SetParam((byte)PropertyType.eRefix_SkillType, iPropSkillType);
        // The value goes to slot 2, not to eRefix_Value (3). GetRefixValue reads the same slot 2,
        // so the two must change together.
        pInstance.SetParam(2, iPropValue);

    }

    public override int GetPropType(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        // Replaces the caller's index, so nIdx has no effect on the result.
        nIdx = (int)PropertyType.eRefix_Type;
        return pBuffinfo.mAttrList[nIdx];
    }

    public override int GetPropValue(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        nIdx = (int)PropertyType.eRefix_Value;
        return pBuffinfo.mAttrList[nIdx];
    }

    public override int GetRefixShipType(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        nIdx = (int)PropertyType.eRefix_ShipType;
        return pBuffinfo.mAttrList[nIdx];
    }

    public override int GetRefixSkillType(BuffField pBuffinfo, int nIdx)
    {
        if (pBuffinfo == null)
        {
            return 0;
        }
        nIdx = (int)PropertyType.eRefix_SkillType;
        return pBuffinfo.mAttrList[nIdx];
    }
    public override int GetRefixType(BG_BuffInstance pInstance)
    {
        if (pInstance == null)
        {
            return 0;
        }

        return pInstance.GetParam(((byte)PropertyType.eRefix_Type));
    }

    public override int GetRefixSkillType(BG_BuffInstance pInstance)
    {
        if (pInstance == null)
        {
            return 0;
        }

        return pInstance.GetParam(((byte)PropertyType.eRefix_SkillType));
    }

    public override int GetRefixValue(BG_BuffInstance pInstance)
    {
        if (pInstance == null)
        {
            return 0;
        }

        return pInstance.GetParam(2);
    }
}
