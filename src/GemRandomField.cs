/*
 * Parses a random pool row into a pool ID and ten rate/gem ID pairs, and sums the rates into
 * mAllRate.
 */
using System;

public class GemRandomField : Field
{
    /// <summary>
    /// 21 = pool ID + ten (rate, gem ID) pairs.
    /// </summary>
    private const uint count = 21;
    /*********************可入库条目数************************/
    private const uint Max_Param_Count = 10;
    /*********************可入库条目数************************/

    public Int32 mPoolID;                                   // 随机库的编号
    public Int32 mAllRate;                                  // 随机库总的概率
    public Int32[] mRate = new Int32[Max_Param_Count];      // 每个属性对应的随机库概率
    public Int32[] mGemID = new Int32[Max_Param_Count];     // 每个属性对应的配置属性

    public override Int32 GetKey()
    {
        return mPoolID;
    }

     public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mPoolID = Int32.Parse(fields[(int)eGemRandom.POOL_ID]);
            // Pairs start at eGemRandom.RATE_1 and alternate rate then gem ID, ten times.
            int nIndex = (int)eGemRandom.RATE_1;
            for (uint i = 0; i < Max_Param_Count; ++i)
            {
                mRate[i]  = Int32.Parse(fields[nIndex++]);
                mGemID[i] = Int32.Parse(fields[nIndex++]);
                // Running total starting from the field's default of 0. For example, rates 40, 35,
                // 25 and seven zeros give 100.
                mAllRate += mRate[i];
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }
}
