/*
 * Accumulating buff with two modes chosen by attribute 5. In absolute mode (any value other than
 * 1), RepeatAttack and RepeatDamage add to a running total kept in instance parameter 0. In
 * percent mode (1), RepeatAttackPercent grows with a hit counter kept in parameter 1. Every path
 * first checks that the configured skill type matches the caller's, and the absolute path also
 * checks the configured attack/damage type. InitInstance zeroes whichever slot the mode uses.
 */
using UnityEngine;
/// <summary>
/// 每回合累计的伤害，每次攻击或者被攻击时累计的数值
/// </summary>
public class BG_BuffLogic010 : BG_TimeBuffLogic
{
    public enum DamageType
    {
        ATTACK_REPEAT = 1,      //攻击时的累加值
        DAMAGE_REPEAT = 2,      //受到攻击时的累加值
    }

    /// <summary>
    /// Attribute-list positions. INDEX_PERCENT_TYPE at 5 selects the mode, and INDEX_MAX caps the
    /// absolute total when it is positive.
    /// </summary>
    public enum ParamIndex
    {
        INDEX_ATTACK_TYPE = 0,
        INDEX_SKILL_TYPE,
        INDEX_ADD_POINT,
        INDEX_ADD_PERCENT,
        INDEX_MAX,
        INDEX_PERCENT_TYPE,
    }

    public BG_BuffLogic010()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ATTACK_REPEAT;
    }

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        // Percent mode resets only the hit counter in slot 1 and leaves slot 0 as it was.
        if (rBuffDesc.m_pBuffInfo.mAttrList[(int)ParamIndex.INDEX_PERCENT_TYPE] == 1)
        {
            pInstance.SetParam(1, 0);          //已累计的百分比次数
            return;
        }
        
        SetBuffAddValue(pInstance, 0);
    }

    public int RepeatAttack( BG_BuffInstance pInstance, int nSkillType, int nRefixValue)
    {
        BG_CharacterBody pBody = pInstance.GetAttachBOdy();
        if (pBody == null)
        {
            return 0;
        }
        // The carrier's current attack is passed as the amount to accumulate, and nRefixValue is
        // not used.
        int nAttackValue = pBody.GetPropertyAttack();

        return RepeatValue(pInstance, nSkillType , nAttackValue , DamageType.ATTACK_REPEAT );
    }


    public int RepeatAttackPercent(BG_BuffInstance pInstance, int nSkillType)
    {
        //基础攻击越高的船只，进场积累的攻击力的Buff越大
        BuffField info = pInstance.GetBuffField();
        if (info == null)
        {
            return 0;
        }

        if (info.mAttrList[(int)ParamIndex.INDEX_PERCENT_TYPE] != 1)     //0为绝对值，1为经过战斗后的百分比累加，采用大于0的方式以后扩展
        {
            return 0;
        }
        int skilltype = GetSkillType(info);
        if ( skilltype != nSkillType )
        {
            return 0;
        }

        // The bonus uses the count from before this call increments it, so the first matching call
        // returns 0. With a step of 5 the next calls return 5, 10, 15.
        int nValue = GetAttPercentCount(pInstance) * info.mAttrList[(int)ParamIndex.INDEX_ADD_PERCENT];
        if (nValue < 0)
        {
            nValue = 0;
        }

        // The counter advances only when both the mode and the skill type matched.
        pInstance.SetParam(1, GetAttPercentCount(pInstance) + 1);
        return nValue;
    }

    public int GetAttPercentCount(BG_BuffInstance pInstance)
    {
        return pInstance.GetParam(1);
    }

    public int RepeatDamage( BG_BuffInstance pInstance, int nSkillType , int nRefixValue)
    {
        return RepeatValue(pInstance, nSkillType, nRefixValue , DamageType.DAMAGE_REPEAT );
    }

    //刷新伤害，即伤害刷新，取当前值，也可以取实时刷新最大值
    private int RepeatValue(BG_BuffInstance pInstance, int nSkillType, int nRefixValue , DamageType type)
    {
        BuffField info = pInstance.GetBuffField();
        if (info == null)
        {
            return 0;
        }
        if (info.mAttrList[(int)ParamIndex.INDEX_PERCENT_TYPE] == 1)        //0为绝对值，1为经过战斗后的累加值，采用大于0的方式以后扩展
        {
            return 0;
        }
        DamageType damagetype = (DamageType)GetDamageType(info);
        if (type != damagetype )
        {
            return 0;
        }

        int nSkillType2 = GetSkillType(info);
        if (nSkillType2 != nSkillType )
        {
            return 0;
        }

        int nValue = GetBuffAddValue(pInstance);

        int nAttala = (int)GetAttValue(info);

        int nPercent = (int)GetAttPercent(info);

        long nAllAdd = nRefixValue;      //先转为64位，防溢出
        // Example: refix 1000, percent 20, flat 50 and a previous total of 300 give 1000 * 20 /
        // 100 = 200, then 200 + 300 + 50 = 550. That total is then cut to the max if the max is
        // positive.
        nAllAdd = nAllAdd * nPercent / 100;

        nValue = (int)nAllAdd;
        nValue = nValue + GetBuffAddValue(pInstance) + nAttala;

        int nMax = GetMaxValue(info);
        if (nMax > 0 && nValue > nMax)          //0为不设最大，大于0才设
        {
            nValue = nMax;
        }
        // The capped total is stored, so later calls start from the cap.
        SetBuffAddValue(pInstance, nValue);
        return nValue;
    }

    /// <summary>
    /// 设置当前增加的数值
    /// </summary>
    /// <param name="pInstance"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    private bool SetBuffAddValue(BG_BuffInstance pInstance, int nValue)
    {
        pInstance.SetParam(0, nValue);
        return true;
    }

    private int GetBuffAddValue(BG_BuffInstance pInstance)
    {
        return pInstance.GetParam(0);
    }

    #region 获取字段参数

   
    private int GetDamageType(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_ATTACK_TYPE];
    }

   
    private int GetSkillType(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_SKILL_TYPE];
    }

   
    private int GetAttValue(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_ADD_POINT];
    }

    private int GetMaxValue(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_MAX];
    }

    private int GetAttPercent(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_ADD_PERCENT];
    }

    #endregion
}
