/*
 * Parses a seven-column gem bag row into a random count range, two '|'-separated pool lists and
 * two optional "from|to|weight" conditions, rejecting rows whose settings conflict. GemBagTable
 * adds nothing to its base table type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GemBagRandCondition
{
    public int m_From;
    public int m_To;
    public uint m_Weight;

    /// <summary>
    /// Resets a condition to all zeros, the same state a fresh instance or an empty condition
    /// column leaves.
    /// </summary>
    public void Clear()
    {
        m_From = 0;
        m_To = 0;
        m_Weight = 0;
    }
}

public class GemBagTable : Table<GemBagField>
{
}


public class GemBagField : Field
{
    private const uint count = 7;
    public int mID;
    public int mMinRand;
    public int mMaxRand;
    public List<int> mInevitablePools = new List<int>();
    public List<int> mRewardPools = new List<int>();
    public GemBagRandCondition mRandCon1 = new GemBagRandCondition();
    public GemBagRandCondition mRandCon2 = new GemBagRandCondition();
    
    public override int GetKey()
    {
        return mID;
    }

    public override uint GetCount()
    {
        return (uint)count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int idx = 0;
            mID         = int.Parse(fields[idx++]);
            mMinRand    = int.Parse(fields[idx++]);
            mMaxRand    = int.Parse(fields[idx++]);
            string sInevitablePools = fields[idx++];
            string sRewardPools = fields[idx++];
            string sCondition1 = fields[idx++];
            string sCondition2 = fields[idx++];

            // The range check runs before any list is parsed, so minimum 5 with maximum 3 logs an
            // error and Parse returns false.
            if (mMinRand > mMaxRand)
            {
                Debug.LogError("宝石礼包表配置错误！ 随机数最小值 大于 随机数最大值！  ID：" + mID);
                return false;
            }
            
            string[] strArray = sInevitablePools.Split('|');
            string[] intArray = sRewardPools.Split('|');
            string[] con1Array = sCondition1.Split('|');
            string[] con2Array = sCondition2.Split('|');

            foreach (string str in strArray)
            {
                mInevitablePools.Add(int.Parse(str));
            }
            
            // The guaranteed pool count must not exceed the minimum: minimum 2 with "5|6|7" gives
            // 3 entries and is rejected before the reward pools are read.
            if (mMinRand < mInevitablePools.Count)
            {
                Debug.LogError("宝石礼包表配置错误！ 保底道具种类 大于 随机数最小值！  ID：" + mID);
                return false;
            }

            foreach (string str in intArray)
            {
                mRewardPools.Add(int.Parse(str));
            }

            // An empty condition column keeps that condition at zero; a non-empty one needs three
            // parts, so "1|3|50" gives from 1, to 3 and weight 50.
            if (!string.IsNullOrEmpty(sCondition1))
            {
                mRandCon1.m_From = int.Parse(con1Array[0]);
                mRandCon1.m_To = int.Parse(con1Array[1]);
                mRandCon1.m_Weight = (uint)int.Parse(con1Array[2]);
            }
            if (!string.IsNullOrEmpty(sCondition2))
            {
                mRandCon2.m_From = int.Parse(con2Array[0]);
                mRandCon2.m_To = int.Parse(con2Array[1]);
                mRandCon2.m_Weight = (uint)int.Parse(con2Array[2]);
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
