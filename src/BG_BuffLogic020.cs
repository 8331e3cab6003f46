/*
 * Rebound buff. InitInstance seeds a remaining-rebound count from attribute 1. OnAttack then
 * handles each hit in one of two ways: it flags the hit as dropped with 0 left, or it hands the
 * full attack back as the leftover. A hit at least as large as the configured break damage is
 * dropped at once, without spending a rebound. A smaller hit spends one rebound, and is dropped if
 * the count had already reached zero. ReboundHurt and RebountBuffID then use the bound type to
 * decide what is passed back: the damage, the incoming buff, or a chance-based static buff.
 */
using UnityEngine;

/// <summary>
/// 炸弹
/// </summary>
public class BG_BuffLogic020 : BG_TimeBuffLogic
{
    /// <summary>
    /// Instance parameter slots, separate from the attribute-list positions in ParamIndex. Slot 0
    /// holds the remaining rebound count.
    /// </summary>
    public enum InstanceIndex
    {
        BUFFINDEX_LEAVE_TIMES = 0,      //反射次数
    }
    public enum ParamIndex
    {
        INDEX_BOUND_TYPE = 0,        //弹射类型
        INDEX_BOUND_TIMES = 1,       //反射次数
        INDEX_BOUND_STATIC_BUFF = 2, //静态反射BUFF
        INDEX_BOUND_STATIC_BUFF_RATE = 3, //静态反射BUFF
        INDEX_BOUND_BREAK_DAMAGE = 4,       //穿透伤害
    }

    public enum BoundType
    {
        BD_NO = 0,          // 无
        BD_DAMAGE,       // 伤害
        BD_BUFF,        // 原Buff
        BG_DAMAGE_BUFF, // 伤害 + 原buff
    }

    public BG_BuffLogic020()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_SUPER_REBOUND;
    }

    #region 初始化Buff

    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        // Seeds slot 0 with the configured rebound count. OnAttack decrements it for each hit
        // below the break damage.
        pInstance.SetParam((int)InstanceIndex.BUFFINDEX_LEAVE_TIMES, GetBoundTimes(rBuffDesc.m_pBuffInfo));
    }
    #endregion

    #region 对攻击的反弹

    //对攻击的反弹
    public override void OnAttack(BG_BuffInstance pInstance, BG_CharacterBody pAttacker, BG_CharacterBody pTarget, int nAttack, out bool bDropedOUT, out int nLeaveAttackOUT)
    {
        int nHurt = GetBreakDamage( pInstance.GetBuffField());

        // Example: with break damage 100, an attack of 100 or more is flagged as dropped and keeps
        // the count, while an attack of 80 goes on to the count check. A break damage of 0 drops
        // every non-negative attack.
        if ( nAttack >= nHurt )         //大于反弹的才反弹
        {
            bDropedOUT = true;
            nLeaveAttackOUT = 0;
        }
        else
        {

            bDropedOUT = false;
        }
        
        if (bDropedOUT)
        {
            nLeaveAttackOUT = 0;
            return;
        }
        int nBoundTimes = GetBoundLeaveTimes(pInstance);        //剩余反弹次数
        ReduceLeaveTimes(pInstance);

        // The count is read before this hit uses it, so with 3 times three hits rebound and the
        // fourth is dropped.
        if (nBoundTimes <= 0)
        {
            bDropedOUT = true;
            nLeaveAttackOUT = 0;
            return;
        }
        // A rebounding hit passes its full attack on as the leftover.
        nLeaveAttackOUT = nAttack;
    } 
    #endregion

    #region 得到反弹值，例如，穿甲弹
    public override int ReboundHurt(BG_BuffInstance pInstance, int nDamage)
    {
        int nReboundValue = 0 ;
        int nType               =   GetBoundTypes(pInstance.GetBuffField());
        // Only BD_DAMAGE and BG_DAMAGE_BUFF return the damage unchanged. BD_NO, BD_BUFF and any
        // unlisted value give 0.
        switch ( (BoundType)nType )
        {
            case BoundType.BD_DAMAGE                :
            case BoundType.BG_DAMAGE_BUFF           :
                nReboundValue   =   nDamage;
                break;
        }
        return nReboundValue;
    } 
    #endregion

    #region 随机附加上BUFF ( 静态BUFF在这里！ 原来的 RebountBuffID 不是反弹BUFF，写错了名字...)
    public override int RebountBuffID(BG_BuffInstance pInstance, int nEffectBuffID)
    {
        int nReboundValue = 0;
        int nType = GetBoundTypes(pInstance.GetBuffField());
        switch ((BoundType)nType)
        {
            case BoundType.BD_NO:           //随机出几率灼烧！
                int outrand = GetRand(0, 100);
                int rate = GetStaticBuffRate(pInstance.GetBuffField());
                // The comparison is inclusive, so a roll equal to the rate still attaches the
                // configured static buff.
                if ( outrand <= rate )
                {
                    nReboundValue = GetBoundStaticBuff(pInstance.GetBuffField());
                }
                break;
            // These types return the incoming effect buff ID. BD_DAMAGE and any unlisted type give
            // 0.
            case BoundType.BD_BUFF:
            case BoundType.BG_DAMAGE_BUFF:
                nReboundValue = nEffectBuffID;
                break;
        }
        return nReboundValue;
    } 
    #endregion

    #region 反弹Buff的属性

    /// <summary>
    /// The instance overloads forward to the BuffField readers through the instance's buff field.
    /// </summary>
    private int GetBoundTypes(BG_BuffInstance pInstance)
    {
        return GetBoundTypes(pInstance.GetBuffField());
    }

    private int GetBoundLeaveTimes(BG_BuffInstance pInstance)
    {
        return pInstance.GetParam((byte)InstanceIndex.BUFFINDEX_LEAVE_TIMES);
    }

    private void ReduceLeaveTimes(BG_BuffInstance pInstance)
    {
        int nLeave = pInstance.GetParam((int)InstanceIndex.BUFFINDEX_LEAVE_TIMES);
        nLeave--;
        // The clamp keeps the stored count from going below 0, so later hits keep reading 0.
        if (nLeave < 0)
        {
            nLeave = 0;
        }

        pInstance.SetParam((byte)InstanceIndex.BUFFINDEX_LEAVE_TIMES, nLeave);
    }

    private int GetBoundStaticBuff(BG_BuffInstance pInstance)
    {
        return GetBoundStaticBuff(pInstance.GetBuffField());
    }


    private int GetStaticBuffRate(BG_BuffInstance pInstance)
    {
        return GetStaticBuffRate(pInstance.GetBuffField());
    }


    private int GetBreakDamage(BG_BuffInstance pInstance)
    {
        return GetBreakDamage(pInstance.GetBuffField());
    }

    private int GetBoundTypes(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_BOUND_TYPE];
    }

    private int GetBoundTimes(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_BOUND_TIMES];
    }

    private int GetBoundStaticBuff(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_BOUND_STATIC_BUFF];
    }

    private int GetStaticBuffRate(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_BOUND_STATIC_BUFF_RATE];
    }

    private int GetBreakDamage(BuffField pInfo)
    {
        return pInfo.mAttrList[(int)ParamIndex.INDEX_BOUND_BREAK_DAMAGE];
    } 
    #endregion
}
