/*
 * Parses a three-column row of integers: the key index, a time value and a count. Any non-integer
 * column logs the exception and returns false.
 */
using System;
using UnityEngine;

public class BlackMarketBuildField : Field
{
    static uint count = 3u;
    public int mIndex;
    public int mTime;
    public int mCount;
	public override int GetKey()
	{
		return mIndex;
	}
	public override uint GetCount()
	{
        return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            mIndex = int.Parse(fields[0]);
            mTime = int.Parse(fields[1]);
            mCount = int.Parse(fields[2]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
