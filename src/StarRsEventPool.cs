/*
 * Builds a weighted event pool from one row: a pool ID followed by 15 (event ID, rate) column
 * pairs. Valid pairs go into mEvtRate, and their rates are summed into mAllRateCount, which
 * GetAllRate returns as the total weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarRsEvtRate
{
	public uint mEvtID;
	public int mEvtPercent;
}

public class StarRsEventPoolField : Field
{
	// default field count
	const uint MAX_COUNT = 31;

	// 奖池ID
	public int mPoolID;
	// 事件ID&出现概率
	public System.Collections.Generic.List<StarRsEvtRate> mEvtRate = new System.Collections.Generic.List<StarRsEvtRate>();

	// 总概率记录
	private int mAllRateCount;
	public int GetAllRate() { return mAllRateCount; }

	// Key
	public override int GetKey()
	{
		return mPoolID;
	}

	// Count
	public override uint GetCount() { return MAX_COUNT; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			int i=0;
			mPoolID			= int.Parse(fields[i++]);
			mAllRateCount	= 0;
			for (int f=0; f<15; f++)
			{
				int evID = int.Parse(fields[i++]);
				if (evID == -1)
				{
					// Skipping the rate column keeps i aligned to the next pair; pairs (5,30),
					// (-1,x), (9,70) give a total of 100.
					i++;
					continue;
				}

				int rate = int.Parse(fields[i++]);
				if (rate <= 0)
					continue;

				StarRsEvtRate er = new StarRsEvtRate();
				er.mEvtID = (uint)evID;
				er.mEvtPercent = rate;
				mEvtRate.Add(er);

				mAllRateCount += rate;
			}
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
