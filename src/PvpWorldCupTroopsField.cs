/*
 * Holds one PVP world-cup troop row with an index, a random weight, a count, and a cost type and
 * amount. GetAllRandom sums the weights over the loaded table.
 */
using UnityEngine;
using System;

public class PvpWorldCupTroopsField : Field {

    ///<summary>
    /// 索引i
    /// </summary>
    public int mIndex;
    ///<summary>
    /// 随即权重i
    /// </summary>
    public int mRand;
    ///<summary>
    /// 数量i
    /// </summary>
    public int mNum;
    ///<summary>
    /// 武器消耗类型1
    /// </summary>
    public int miCostMoneyType;
    ///<summary>
    /// 武器消耗人口1
    /// </summary>
    public int miCostMoneyNum;

    public override int GetKey()
    {
        return mIndex;
    }

    private static uint count = 5;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mRand = int.Parse(fields[1]);
            mNum = int.Parse(fields[2]);
            miCostMoneyType = int.Parse(fields[3]);
            miCostMoneyNum = int.Parse(fields[4]);

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public static int GetAllRandom()
    {
        // For example, rows weighted 10, 30 and 60 give 100. An empty table gives 0.
        int randtotal = 0;
        foreach (PvpWorldCupTroopsField field in Table<PvpWorldCupTroopsField>.GetElemAt())
        {
            randtotal += field.mRand;
        }

        return randtotal;
    }
}
