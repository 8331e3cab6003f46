/*
 * Maps one 21-column row to the switches that choose which steps a skill effect's damage
 * calculation applies, keyed by ID. Column 0 is the ID, column 1 is a skipped description and
 * column 2 is a logic ID. The remaining columns are flags, except column 8, which is the integer
 * crit multiplier. Every flag column is read the same way: 0 gives false and any other value,
 * negative included, gives true. A missing or non-numeric column is logged and Parse returns
 * false, and fields read before it stay set.
 */
using System;

using UnityEngine;

// 技能效果结果逻辑处理
public class SkillEffectLogicField : Field
{
    public int ID;
    public UInt32 m_LogicID;             // 逻辑ID
    public bool m_bAttackRefix;          // 攻击方是否影响属性加成
    public bool m_bTargetDamageRefix;    // 总伤乘算比例
    public bool m_bHitBuffBuild;         // 是否计算挂BUFF概率
    public bool m_bTargetDecDamage;      // 是否计算减免伤害
    public bool m_bCrit;                 // 是否计算暴击伤害
    public int m_CritTimes;              // 暴击伤害加成倍率
    public bool m_bCritTimesRefix;       // 加成是否修正
    public bool m_bTargetDefance;        // 是否计算防御力和穿甲
    public bool m_bTargetDefanceRefix;   // 防御扣除比率
    public bool m_bTarGetProInHurt;      // 是否计算百分比伤害
    public bool m_bDeepHurt;             // 是否计算伤比
    public bool m_bHolyHurt;             // 是否计算光伤害
    public bool m_bShieldScale;          // 护盾是否折算血量
    public bool m_bSuckBloodBuff;        // 吸血BUFF
    public bool m_bSuckBloodProp;        // 吸血PROP
    public bool m_bRebound;              // 技能反弹
    public bool m_bFinalDamageRefix;     // 最终伤害值修正
    public bool m_bShield;               // 护盾

    /// <summary>
    /// Matches the columns consumed: ID, description, logic ID, five flags, the crit multiplier and
    /// twelve more flags make 21.
    /// </summary>
    static UInt32 count = 21;
    public override int GetKey()
    {
        return ID;
    }
    public override UInt32 GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            // nIndex advances once per column, so inserting a column shifts every later field; the
            // reads must follow the table's column order exactly.
            int nIndex = 0;
            ID = int.Parse(fields[nIndex++]);                       // ID
            // Column 1 is passed over without being parsed, so any text there is accepted.
            ++nIndex;                                               // 描述
            // UInt32.Parse rejects a negative logic ID, which lands in the catch block.
            m_LogicID = UInt32.Parse(fields[nIndex++]);             // 逻辑ID

            // Column 3 opens the first flag block, which runs through column 7.
            int nLogic = int.Parse(fields[nIndex++]);                  // 攻击方是否影响属性加成
            if (0 == nLogic)
            {
                m_bAttackRefix = false;
            }
            else
            {
                m_bAttackRefix = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                      // 总伤乘算比例
            if (0 == nLogic)
            {
                m_bTargetDamageRefix = false;
            }
            else
            {
                m_bTargetDamageRefix = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                      // 是否计算挂BUFF概率
            if (0 == nLogic)
            {
                m_bHitBuffBuild = false;
            }
            else
            {
                m_bHitBuffBuild = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                      // 是否计算减免伤害
            if (0 == nLogic)
            {
                m_bTargetDecDamage = false;
            }
            else
            {
                m_bTargetDecDamage = true;
            }
            // Column 7 is the last flag of the first block.
            nLogic = int.Parse(fields[nIndex++]);                  // 是否计算暴击伤害
            if (0 == nLogic)
            {
                m_bCrit = false;
            }
            else
            {
                m_bCrit = true;
            }

            // Column 8 is kept as a plain integer, unlike the columns around it, so a value such
            // as 150 survives as is instead of collapsing to true.
            m_CritTimes = int.Parse(fields[nIndex++]);             // 暴击伤害加成倍率

            // Column 9 opens the second flag block, which runs through column 20.
            nLogic = int.Parse(fields[nIndex++]);                      // 加成是否修正
            if (0 == nLogic)
            {
                m_bCritTimesRefix = false;
            }
            else
            {
                m_bCritTimesRefix = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                 // 是否计算防御力和穿甲
            if (0 == nLogic)
            {
                m_bTargetDefance = false;
            }
            else
            {
                m_bTargetDefance = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                      // 防御扣除比率
            if (0 == nLogic)
            {
                m_bTargetDefanceRefix = false;
            }
            else
            {
                m_bTargetDefanceRefix = true;
            }
            // Column 12.
            nLogic = int.Parse(fields[nIndex++]);                     // 是否计算百分比伤害
            if (0 == nLogic)
            {
                m_bTarGetProInHurt = false;
            }
            else
            {
                m_bTarGetProInHurt = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                         // 是否计算伤比
            if (0 == nLogic)
            {
                m_bDeepHurt = false;
            }
            else
            {
                m_bDeepHurt = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                         // 是否计算光伤害
            if (0 == nLogic)
            {
                m_bHolyHurt = false;
            }
            else
            {
                m_bHolyHurt = true;
            }
            // Column 15.
            nLogic = int.Parse(fields[nIndex++]);                      // 护盾是否折算血量
            if (0 == nLogic)
            {
                m_bShieldScale = false;
            }
            else
            {
                m_bShieldScale = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                   // 吸血BUFF
            if (0 == nLogic)
            {
                m_bSuckBloodBuff = false;
            }
            else
            {
                m_bSuckBloodBuff = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                      // 吸血PROP
            if (0 == nLogic)
            {
                m_bSuckBloodProp = false;
            }
            else
            {
                m_bSuckBloodProp = true;
            }
            nLogic = int.Parse(fields[nIndex++]);                           // 技能反弹
            if (0 == nLogic)
            {
                m_bRebound = false;
            }
            else
            {
                m_bRebound = true;
            }
            // Column 19.
            nLogic = int.Parse(fields[nIndex++]);                       // 最终伤害值修正
            if (0 == nLogic)
            {
                m_bFinalDamageRefix = false;
            }
            else
            {
                m_bFinalDamageRefix = true;
            }

            // Column 20 is the last one read, which is why count is 21.
            nLogic = int.Parse(fields[nIndex++]);                         // 护盾
            if (0 == nLogic)
            {
                m_bShield = false;
            }
            else
            {
                m_bShield = true;
            }
        }
        catch (Exception e)
        {
            // The exception is logged with its stack trace; the caller only receives false.
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
