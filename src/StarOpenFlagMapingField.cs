/*
 * Reads only columns 0 and 10 of a 14-column star row. It keys the record by the first-exploration
 * flag in column 10 rather than by the star ID, so lookups go from flag to star.
 */
using System;



using UnityEngine;

//  开始事件表
public class StarOpenFlagMapingField : Field
{
    private const UInt32 count = 14;

    public int mFirstFlag = 0;  // 激活星球的第一次探索标志
    public UInt32 mStarID = 0;


    public StarOpenFlagMapingField() { }

    public override int GetKey()
    {
        return mFirstFlag;
    }

    public override UInt32 GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mStarID = UInt32.Parse(fields[0]);
            mFirstFlag = int.Parse(fields[10]);

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
