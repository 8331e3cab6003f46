/*
 * Works out a shield's hit points when a buff instance starts, and reads the shield's
 * crit-reduction percentages from the buff's configuration. InitInstance builds the starting
 * amount from several parts: the configured base and rate, the attacker's defence, and the
 * attacker's skill refix values. It stores the result in the instance's SHIELD_HP parameter slot,
 * where GetCurHp and SetCurHp read and write the remaining shield afterwards. The crit getters
 * read the buff's attribute list directly and clamp negatives to zero.
 */
using UnityEngine;
//怪物护盾buff

public class BG_BuffLogic002 : BG_TimeBuffLogic
{
    public BG_BuffLogic002()
    {

    }
    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_SHIELD;
    }


    /// <summary>
    /// Positions in the buff's attribute list. SHIELD_HP is also the instance parameter slot that
    /// holds the remaining shield.
    /// </summary>
    private enum ParamIndex
    {
        SHIELD_HP = 0,
        SHIELD_HP_ADD_PERCNET,
        SHIELD_DEFENCE_PRCENT,
        SHIELD_REDUCE_CRIT,
        SHIELD_REDUCE_CRIT_DAMAGE,
    }

    /// <summary>
    /// A null instance reads as an empty shield of 0.
    /// </summary>
    public int GetCurHp(BG_BuffInstance pInstance)
    {
        if (pInstance == null)
        {
            return 0;
        }

        return (int)pInstance.GetParam((byte)ParamIndex.SHIELD_HP);
    }

    public void SetCurHp(BG_BuffInstance pInstance , int hp)
    {
        if (pInstance == null)
        {
            return;
        }
         pInstance.SetParam((byte)ParamIndex.SHIELD_HP , hp);

    }




    public override void InitInstance(BG_BuffInstance pInstance , BG_BuffDescribe rBuffDesc)
    {
        int hp = GetShieldHp(rBuffDesc.m_pBuffInfo);
        
        int defencePercent = GetDefencePercent(rBuffDesc.m_pBuffInfo)  ;

        if ( defencePercent < 0 )
        {
            defencePercent = 0;
        }
        // The attacker's refix rate is added after the clamp, so the final percent can still be
        // negative.
        defencePercent += rBuffDesc.m_pAttacker.GetRefixSkillShieldRate((ushort)rBuffDesc.m_SkillID , rBuffDesc.m_uEventKey);
       
        // Defence is scaled by the percent with integer division: defence 250 at 40 adds 250 * 40
        // / 100 = 100.
        hp = hp + rBuffDesc.m_pAttacker.GetPropertyDefence() * defencePercent / 100;

        //下面两种加成，可以被加成出负值！
        int skillAddPoint = rBuffDesc.m_pAttacker.GetRefixSkillShield((ushort)rBuffDesc.m_SkillID , rBuffDesc.m_uEventKey);
        hp = hp + skillAddPoint;

        int nSkillAddPercent = rBuffDesc.m_pAttacker.GetRefixSkillShieldRateEx((ushort)rBuffDesc.m_SkillID , rBuffDesc.m_uEventKey);             
        // The percentage applies to everything built so far, including the flat skill add. For
        // example, hp 200 with -50 gives 200 + (-100) = 100.
        hp = hp + hp * nSkillAddPercent / 100;

        SetCurHp(pInstance, hp); 
    }



    public int GetCirtica(BG_BuffInstance pInstance)
    {
        //盾BUFF效果 加减皆有可能，为了减被击暴击率的效果
        return GetCirtica(pInstance.GetBuffField());
    }
    public int GetCirticaDamage(BG_BuffInstance pInstance)
    {
        //盾BUFF效果 加减皆有可能，为了减被击暴击伤害的效果
        return GetCirticaDamage(pInstance.GetBuffField());
    }

 


    private int GetShieldHp(BuffField pInfo )      // true!大概值，舰船属性无关~
    {
        if (pInfo == null)
        {
            return 0;
        }

        //为了护盾的斜率下降批注：这里的数值是盾量 *测试基准舰船 在 该假想敌等级时的防御值。
        int shield = pInfo.mAttrList[(int)ParamIndex.SHIELD_HP];
        int shieldAndDeferceRate = pInfo.mAttrList[(int)ParamIndex.SHIELD_HP_ADD_PERCNET];

        // The base is scaled by the rate per hundred, e.g. 500 * 120 / 100 = 600.
        shield = shield * shieldAndDeferceRate / 100;

        // A zero or negative product becomes 1, so this base part is at least 1 before the
        // attacker bonuses are applied.
        if (shield <= 0)
        {
            shield = 1;
        }

        return shield;
    }

    private int GetDefencePercent(BuffField pInfo)      // 0代表不加防御，简单取值
    {
        if (pInfo == null)
        {
            return 0;
        }

        int percent = pInfo.mAttrList[(int)ParamIndex.SHIELD_DEFENCE_PRCENT];

        if (percent < 0)
        {
            percent = 0;
        }

        return percent;
    }

    private int GetCirtica(BuffField pInfo)                 // true!  被减暴击
    {
        if (pInfo == null)
        {
            return 0;
        }
        int percent = pInfo.mAttrList[(int)ParamIndex.SHIELD_REDUCE_CRIT];

        if (percent < 0)
        {
            percent = 0;
        }

        return percent;
    }

    private int GetCirticaDamage(BuffField pInfo)                // true!   被减暴击伤害
    {
        if (pInfo == null)
        {
            return 0;
        }
        int percent = pInfo.mAttrList[(int)ParamIndex.SHIELD_REDUCE_CRIT_DAMAGE];

        if (percent < 0)
        {
            percent = 0;
        }

        return percent;
    }



}
