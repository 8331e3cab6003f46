// 战船工厂配置表格

using System;
using UnityEngine;
using System.Collections.Generic;

public class WarShipFactoryField : Field
{
    private const int MAX_MAKETYPE = 30;
    public int mID;
    public int mMaxMakeTypeCount;
    /// <summary>
    /// Parse appends all 30 pairs in column order, including slots with zero counts.
    /// </summary>
    public List<WarShipMakeInfo> mMakeTypes = new List<WarShipMakeInfo>();

    /// <summary>
    /// 63 columns: ID, a name column, the maximum type count, then 30 pairs of warship ID and
    /// count.
    /// </summary>
    private static UInt32 count = 3 + (MAX_MAKETYPE * 2);

    override public int GetKey()
    {
        return mID;
    }

    override public UInt32 GetCount()
    {
        return count;
    }

    override public bool Parse(string[] fields)
    {
        try
        {
            int field = 0;
            mID = int.Parse(fields[field++]);
            field++;//跳过名字
            mMaxMakeTypeCount = int.Parse(fields[field++]);
            for (int i = 0; i < MAX_MAKETYPE; i++)
            {
                // WarShipMakeInfo is a value type filled field by field, and Add stores a copy.
                WarShipMakeInfo tempInfo;
                tempInfo.mWarShipID = int.Parse(fields[field++]);
                tempInfo.mCount = int.Parse(fields[field++]);
                mMakeTypes.Add(tempInfo);
            }
        }
        catch (Exception except)
        {
            Debug.LogException(except);
            return false;
        }
        return true;
    }
}
