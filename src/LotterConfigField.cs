/*
 * Holds one lottery configuration row and picks an award pool from it by weight. Parse reads 13
 * columns: the ID, six scalar settings and three weighted pool pairs, which it stores in
 * mAwardPool. GetAwardRandomPool totals the weights through GetAllRandom and walks the pools
 * against a random draw, so Parse has to run before either query.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LotterConfigField : Field
{
    public int ID;

    public uint mFirstAwardPool = uint.MaxValue;
    public uint mFixAwardNum = uint.MaxValue;
    public uint mFixAwardPool = uint.MaxValue;
    public uint mMutiNum = uint.MaxValue;
    public int mMutiFixPool;
    public int mMaxCommanderNum;
    public List<LotterAwardPool> mAwardPool = new List<LotterAwardPool>();

    static private uint count = 13;
    public override int GetKey()
    {
        return ID;
    }
    public override uint GetCount()
    {
        return count;
    }
    public override bool Parse(string[] fields)
    {
        try
        {
            int index = 0;
            ID = int.Parse(fields[index++]);
            // Parsing as int and then casting turns a cell of -1 into uint.MaxValue in the default
            // unchecked context, which matches the field defaults.
            mFirstAwardPool = (uint)int.Parse(fields[index++]);
            mFixAwardNum = (uint)int.Parse(fields[index++]);
            mFixAwardPool = (uint)int.Parse(fields[index++]);
            mMutiNum = (uint)int.Parse(fields[index++]);
            mMutiFixPool = int.Parse(fields[index++]);
            mMaxCommanderNum = int.Parse(fields[index++]);

            // Three (pool ID, weight) column pairs follow. A pair whose ID casts to uint.MaxValue,
            // or whose weight is zero or less, is skipped, so mAwardPool ends up with zero to
            // three pools.
            for (int i = 0; i < 3; ++i )
            {
                uint poolId = (uint)int.Parse(fields[index++]);
                int rand = int.Parse(fields[index++]);
                if (poolId == uint.MaxValue || rand <= 0)
                    continue;
                LotterAwardPool pool = new LotterAwardPool();
                pool.mPoolID = poolId;
                pool.mRandom = rand;

                mAwardPool.Add(pool);
            }
            
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }

    public int GetAllRandom()
    {
        int totalRand = 0;
        foreach (LotterAwardPool pool in mAwardPool)
        {
            totalRand += pool.mRandom;
        }
        return totalRand;
    }

    /// <summary>
    /// Returns the first pool whose running weight total reaches the draw. With weights 30, 50 and
    /// 20 and a draw of 45, the totals are 30 and then 80, so the second pool is chosen. An empty
    /// list, or a draw above the total, returns 0.
    /// </summary>
    public uint GetAwardRandomPool(uint uRandType)
    {
        int allRand = GetAllRandom();
        int rand = RandomPro.GetRand(uRandType, 0, allRand);
        int totalRand = 0;
        uint poolId = 0;
        foreach (LotterAwardPool pool in mAwardPool)
        {
            totalRand += pool.mRandom;
            if (totalRand >= rand)
            {
                poolId = pool.mPoolID;
                break;
            }
        }

        return poolId;
    }

}
