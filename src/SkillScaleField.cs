/*
 * Reads a four-column numeric row (ID, skill step, scale and float rate) keyed by ID. The UInt32
 * columns reject negative values, and any failure is logged and makes Parse return false.
 */
using System;
using UnityEngine;

public class SkillScaleField : Field
{
    public int m_ID; 
    public UInt32 m_SkillStep;
    public UInt32 m_Scale;
    public UInt32 m_FloatRate;

    /// <summary>
    /// One per column read, indices 0 to 3.
    /// </summary>
    private static UInt32 count = 4;
    public override int GetKey()
    {
        return (int)m_ID;
    }

    public override UInt32 GetCount()
    {
        return count;
    }

    // 解析数据, 必须重载。
    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            m_ID = int.Parse(fields[nIndex++]);
            m_SkillStep = UInt32.Parse(fields[nIndex++]);
            m_Scale = UInt32.Parse(fields[nIndex++]);
            m_FloatRate = UInt32.Parse(fields[nIndex++]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
