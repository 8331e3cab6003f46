/*
 * Parses a row listing a variable number of random attributes, each with a rate, two interval
 * values and two maximums. The rates are summed into mAllRate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEyeAttrField : Field
{
    const uint count = 103;
    const uint MAX_BATTLEEYEATTR_COUNT = 20;//随机属性的个数
    public const uint MAX_INTERVAL_VALUE_COUNT = 2;//区间值的个数
    public int mID;
    public int mBattleEyeID;
    public int mCount;
    public int mAllRate;
    public List<EyeAttr> mEyeAttr = new List<EyeAttr>();
    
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
            mBattleEyeID = int.Parse(fields[1]);
            mCount = int.Parse(fields[2]);

            int nIndex = 3;
            // A count of 20 or more returns false without logging, and a count of zero or less
            // reads no attributes.
            if(mCount >= MAX_BATTLEEYEATTR_COUNT)
            {
                return false;
            }
            // Each attribute uses ten consecutive columns: ID, rate, two groups of min, max and
            // rate, then max and max60. So a count of 2 reads columns 3 to 22.
            for (int i = 0; i < mCount;i++ )
            {
                EyeAttr sEyeAttr = new EyeAttr();
                sEyeAttr.mAttrID = ushort.Parse(fields[nIndex++]);
                sEyeAttr.mRate = int.Parse(fields[nIndex++]);
                for (int j = 0; j < MAX_INTERVAL_VALUE_COUNT; j++)
                {
                    IntervalValue sIntervalValue = new IntervalValue();
                    sIntervalValue.mMin = ushort.Parse(fields[nIndex++]);
                    sIntervalValue.mMax = int.Parse(fields[nIndex++]);
                    sIntervalValue.mRate = int.Parse(fields[nIndex++]);
                    sEyeAttr.mValue.Add(sIntervalValue);
                }
                sEyeAttr.mMax = int.Parse(fields[nIndex++]);
                sEyeAttr.mMax60 = int.Parse(fields[nIndex++]);
                mAllRate +=  sEyeAttr.mRate;
                mEyeAttr.Add(sEyeAttr);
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
