/*
 * Defines one lottery type row: the daily reset hour and free-draw limit, a list of timed free
 * draws with their costs, the multi-draw cost, level brackets that map a maximum level to a
 * lottery config ID, and a tip string. Parse reads 29 columns in a fixed order: three scalars,
 * three pipe lists, two multi-draw values, ten (level, config) pairs and the tip.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FreeLotter
{
    public int mTimeGap;
    public uint mCostNum;
    public byte mCostType = byte.MaxValue;
}

public class LotterLevelGap
{
    public int mMaxLv;
    public int mLotterCfgID = int.MaxValue;
}

public class LotterTypeField : Field
{
    public int ID;

    public int mDayFreshHour;
    public int mMaxDayFreeCount;
    public List<FreeLotter> mFreeLotter = new List<FreeLotter>();
    public int mMutiCostType;
    public int mMutiCostNum;
    public List<LotterLevelGap> mLevelGap = new List<LotterLevelGap>();
    public string mMutiTip = string.Empty; //三倍模式提示
    
    static private uint count = 29;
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
            mDayFreshHour = int.Parse(fields[index++]);
            mMaxDayFreeCount = int.Parse(fields[index++]);

            // The three free-draw columns are parallel pipe lists, and entry j of each one forms
            // one FreeLotter, so "60|120", "1|2" and "0|5" give two draws. If the lengths differ,
            // Parse logs an error and returns false before any draw is added. An empty cell splits
            // into one empty item, whose parse throws, so Parse returns false.
            string[] splitPulse = new string[] { "|" };
            string freeParam = fields[index++];
            string[] freeLotterTimerSplit = freeParam.Split(splitPulse,StringSplitOptions.None);
            freeParam = fields[index++];
            string[] freeLotterType = freeParam.Split(splitPulse, StringSplitOptions.None);
            freeParam = fields[index++];
            string[] freeLotterCost = freeParam.Split(splitPulse, StringSplitOptions.None);
            if (freeLotterTimerSplit.Length != freeLotterType.Length 
                 || freeLotterTimerSplit.Length != freeLotterCost.Length )
            {
                Debug.LogError("read LotteryType cols not equal, ID=" + ID);
                return false;
            }

            for (int i = freeLotterTimerSplit.Length, j = 0; j < i; ++j )
            {
                FreeLotter free = new FreeLotter();
                free.mTimeGap = int.Parse(freeLotterTimerSplit[j]);
                free.mCostType = byte.Parse(freeLotterType[j]);
                free.mCostNum = uint.Parse(freeLotterCost[j]);
                mFreeLotter.Add(free);
            }

            mMutiCostType = int.Parse(fields[index++]);
            mMutiCostNum = int.Parse(fields[index++]);

            // Reads ten (max level, config ID) pairs. A pair with a negative config ID is skipped
            // but still uses up its two columns, which keeps the tip in the last column.
            for (int i = 0; i < (2 * 5); ++i )
            {
                int maxLv = int.Parse(fields[index++]);
                int cgId = int.Parse(fields[index++]);
                if (cgId < 0)
                    continue;
                LotterLevelGap gap = new LotterLevelGap();
                gap.mMaxLv = maxLv;
                gap.mLotterCfgID = cgId;
                mLevelGap.Add(gap);
            }
            mMutiTip = fields[index++];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
