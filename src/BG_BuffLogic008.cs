/*
 * Lifesteal buff that stores three configured values in instance parameters 0 to 2: a flat point
 * amount, a percent type and a percent. Each value keeps the same position it has in the attribute
 * list. The public getters read those instance slots, so InitInstance must run first. The private
 * overloads on BuffField read the configuration directly.
 */
using UnityEngine;
//战斗中的吸血
public class BG_BuffLogic008 : BG_SkillBuffLogic
{
    public BG_BuffLogic008()
    {

    }

    private enum ParamIndex
    {
        eINDEX_SUCK_POINT = 0,
        eINDEX_SUCK_PERCENT_TYPE ,
        eINDEX_SUCK_PERCENT,
    }
    /// <summary>
    /// The values expected in the percent-type slot. The code here stores and returns that number
    /// without checking it against this enum.
    /// </summary>
    public enum PercentType
    {
        PERCENT_DAMAGE = 0,
        PERCENT_ENEMY_HP,
    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_SKILL_SUCKBLOOD;
    }


    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        int iPoint = GetSuckPoint(rBuffDesc.m_pBuffInfo);
        // The indices match between the attribute list and the instance parameters, so one enum
        // serves both.
        pInstance.SetParam((byte)ParamIndex.eINDEX_SUCK_POINT, iPoint);

        int iPerType = GetPercentType(rBuffDesc.m_pBuffInfo);
        pInstance.SetParam((byte)ParamIndex.eINDEX_SUCK_PERCENT_TYPE, iPerType);

        int iPersent = GetSuckPercent(rBuffDesc.m_pBuffInfo);
        pInstance.SetParam((byte)ParamIndex.eINDEX_SUCK_PERCENT, iPersent);
    }

    public int GetSuckPoint(BG_BuffInstance pInstance)
    {
        return pInstance.GetParam((byte)ParamIndex.eINDEX_SUCK_POINT);
    }

    public int GetPercentType(BG_BuffInstance pInstance)
    {
       return pInstance.GetParam((byte)ParamIndex.eINDEX_SUCK_PERCENT_TYPE);
    }

    public int GetSuckPercent(BG_BuffInstance pInstance)
    {
        return pInstance.GetParam((byte)ParamIndex.eINDEX_SUCK_PERCENT);
    }


    private int GetSuckPoint(BuffField pBuffinfo)            // true!
    {
        return pBuffinfo.mAttrList[(int)ParamIndex.eINDEX_SUCK_POINT];
    }


    private int GetPercentType(BuffField pBuffinfo)            // true!
    {
        return pBuffinfo.mAttrList[(int)ParamIndex.eINDEX_SUCK_PERCENT_TYPE];
    }


    private int GetSuckPercent(BuffField pBuffinfo)            // true!
    {
        return pBuffinfo.mAttrList[(int)ParamIndex.eINDEX_SUCK_PERCENT];
    }


}
