// 世界杯奖励表

using System;
using UnityEngine;

public class WorldCupRewardField : Field
{
    /// <summary>
    /// Five columns: ID, item type list, item amount list, money type and money amount.
    /// </summary>
    private const UInt32 count = 5;

    public int ID;
    public int[] mAwardItemTypes;
    public int[] mAwardItemNums;

    /// <summary>
    /// -1 remains only when Parse fails before reaching columns 3 and 4.
    /// </summary>
    public int miAwardMoneyType = -1;
    public int miAwardMoneyNum = -1;

    override public int GetKey()
    {
        return ID;
    }

    override public UInt32 GetCount()
    {
        return count;
    }

    override public bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);

            // Item types and amounts are '|'-separated lists; for example '101|102' gives [101,
            // 102]. The two lists are read independently, so their lengths are never compared.
            string[] splits = fields[1].Split('|');
            mAwardItemTypes = new int[splits.Length];
            for (int i = 0; i < splits.Length; ++i)
            {
                mAwardItemTypes[i] = int.Parse(splits[i]);
            }

            splits = fields[2].Split('|');
            mAwardItemNums = new int[splits.Length];
            for (int i = 0; i < splits.Length; ++i )
            {
                mAwardItemNums[i] = int.Parse(splits[i]);
            }

            miAwardMoneyType = int.Parse(fields[3]);
            miAwardMoneyNum = int.Parse(fields[4]);
        }
        catch (Exception except)
        {
            Debug.LogException(except);
            return false;
        }

        return true;
    }
}
