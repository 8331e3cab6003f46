// 军团活跃度奖励

using System;
using UnityEngine;

public class VitalityAwardField : Field
{
    private const int MaxAwardMoneyTypeNum = 3;
    private const int MaxAwardItemTypeNum = 1;

    public int ID;
    public int miScore;
    public int[] marrMoneyType;
    public int[] marrMoneyNum;
    public int[] marrItemType;
    public int[] marrItemNum;

    /// <summary>
    /// Ten columns: ID, score, three money type/amount pairs in columns 2 to 7, and one item pair
    /// in columns 8 and 9.
    /// </summary>
    private static UInt32 count = 10;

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
            miScore = int.Parse(fields[1]);

            int iIndex = 2;
            marrMoneyType = new int[MaxAwardMoneyTypeNum];
            marrMoneyNum = new int[MaxAwardMoneyTypeNum];
            for (int i = 0; i < MaxAwardMoneyTypeNum; ++i)
            {
                // Each type sits directly before its amount; for example i = 1 reads the type from
                // column 4 and the amount from column 5.
                marrMoneyType[i] = int.Parse(fields[iIndex + i * 2]);
                marrMoneyNum[i]  = int.Parse(fields[iIndex + i * 2 + 1]);
            }

            // Items start right after the three money pairs (2 + 3 * 2 = 8).
            iIndex = 8;
            marrItemType = new int[MaxAwardItemTypeNum];
            marrItemNum = new int[MaxAwardItemTypeNum];
            for (int i = 0; i < MaxAwardItemTypeNum; ++i)
            {
                marrItemType[i] = int.Parse(fields[iIndex + i * 2]);
                marrItemNum[i]  = int.Parse(fields[iIndex + i * 2 + 1]);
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
