/*
 * Reads one row of twelve columns into the settings of a skill area-effect result, keyed by its
 * ID. Column 1 is a description and is skipped. The other columns are numbers read in a fixed
 * order, and the last one becomes a flag. A bad or missing column is logged and Parse returns
 * false, and any fields read before it stay overwritten.
 */
using System;

using UnityEngine;

public class SkillAreaEffectField : Field
{
    public int ID;            // 效果结果ID
    public int m_SelectLogicID;  // 选择器逻辑
    public int m_EffectLogic;    // 效果结果逻辑
    public UInt16 m_Condition;   // 结果符合的条件，满足条件的才执行此结果
    public int m_Random;       // 0-99的概率
    public int m_MaxLayerTimes;  // 此结果最大叠加次数
    public int m_MaxSelectCount; // 最大选中对象数
    public int m_SingleLayerCount; // 每层叠加的选中对象的个数限制
    public uint m_DelayTime;       // 延迟效果传导时间
    public int m_DecayPercent;     // 伤害衰减百分比
    public bool m_bLayerDamageOffset; // 是否叠加跳字

    /// <summary>
    /// Twelve columns, indices 0 to 11: the ID, the skipped description and ten values.
    /// </summary>
    static UInt32 count = 12;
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
            int nIndex = 0;
            ID = int.Parse(fields[nIndex++]);                   // ID
            ++nIndex;                                           // 描述
            m_SelectLogicID = int.Parse(fields[nIndex++]);      // 选择器逻辑
            m_EffectLogic = int.Parse(fields[nIndex++]);        // 效果结果逻辑
            // UInt16.Parse throws for negative values or values above 65535, which sends Parse
            // into the catch block.
            m_Condition = UInt16.Parse(fields[nIndex++]);       // 条件
            m_Random = int.Parse(fields[nIndex++]);             // 概率
            m_MaxLayerTimes = int.Parse(fields[nIndex++]);      // 最大叠加次数
            m_MaxSelectCount = int.Parse(fields[nIndex++]);     // 最大选中对象数
            m_SingleLayerCount = int.Parse(fields[nIndex++]);   // 每层叠加的选中对象的个数限制
            // UInt32.Parse rejects negative delays in the same way.
            m_DelayTime = UInt32.Parse(fields[nIndex++]);       // 延迟时间
            m_DecayPercent = int.Parse(fields[nIndex++]);       // 伤害衰减百分比
            
            // Any nonzero value turns the flag on, negative values included; only 0 leaves it off.
            int nLayerDamage = int.Parse(fields[nIndex++]);     // 叠加是否跳字
            if (0 == nLayerDamage)
            {
                m_bLayerDamageOffset = false;
            }
            else
            {
                m_bLayerDamageOffset = true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
