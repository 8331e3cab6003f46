/*
 * Holds one resource-mine row of seven integer columns keyed by mIndex: the building index,
 * current, maximum and regeneration values, a money type and a time. Any non-numeric column
 * rejects the row.
 */
using UnityEngine;
using System;

public class ResMineField : Field{
	public int mIndex;
	public int mBuildIndex;
	public int mResValue;
	public int mResMaxValue;
	public int mResRegValue;
    public int mMoneyType;
    public int mTime;

	public override int GetKey()
	{
		return mIndex;
	}

	static uint count = 7;
	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			mIndex = int.Parse(fields[0]);
			mBuildIndex = int.Parse(fields[1]);
			mResValue = int.Parse(fields[2]);
			mResMaxValue = int.Parse(fields[3]);
			mResRegValue = int.Parse(fields[4]);
            mMoneyType = int.Parse(fields[5]);
            mTime = int.Parse(fields[6]);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
