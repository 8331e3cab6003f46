/*
 * Parses an 11-column growth-level row keyed by mID into one currency cost and four item ID/amount
 * pairs, reading fixed columns 0 to 10. A non-integer cell or a short row makes Parse log the
 * exception and return false, and fields read before the failure stay set.
 */
using UnityEngine;
using System;

public class CmdGrowLvUpField : Field
{
    private const uint count = 11;
    /// <summary>
    /// 成长等级
    /// </summary>
    public int mID;
    /// <summary>
    /// 资源类型
    /// </summary>
    public int mCurrencyID;
    /// <summary>
    /// 资源数量
    /// </summary>
    public int mCurrencyNum;
    /// <summary>
    /// 物品1的ID
    /// </summary>
    public int mItemID1;
    /// <summary>
    /// 物品1的数量
    /// </summary>
    public int mItemNum1;
    /// <summary>
    /// 物品2的ID
    /// </summary>
    public int mItemID2;
    /// <summary>
    /// 物品2的数量
    /// </summary>
    public int mItemNum2;
    /// <summary>
    /// 物品3的ID
    /// </summary>
    public int mItemID3;
    /// <summary>
    /// 物品3的数量
    /// </summary>
    public int mItemNum3;
    /// <summary>
    /// 物品4的ID
    /// </summary>
    public int mItemID4;
    /// <summary>
    /// 物品4的数量
    /// </summary>
    public int mItemNum4;

    public CmdGrowLvUpField()
    { 
    }

    public override int GetKey()
    {
        return mID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID = int.Parse(fields[0]);
            mCurrencyID = int.Parse(fields[1]);
            mCurrencyNum = int.Parse(fields[2]);
            // Item pairs sit in columns 3 to 10, ID first, then amount; a zero is parsed like any
            // other value, and no slot is skipped.
            mItemID1 = int.Parse(fields[3]);
            mItemNum1 = int.Parse(fields[4]);
            mItemID2 = int.Parse(fields[5]);
            mItemNum2 = int.Parse(fields[6]);
            mItemID3 = int.Parse(fields[7]);
            mItemNum3 = int.Parse(fields[8]);
            mItemID4 = int.Parse(fields[9]);
            mItemNum4 = int.Parse(fields[10]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
