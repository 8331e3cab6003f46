/*
 * Holds one resource-storage row of three integer columns: the key, a building index and a maximum
 * value.
 */
using UnityEngine;
using System;

public class ResStorageField : Field{
	public int mIndex;
	public int mBuildIndex;
	public int mResMaxValue;

	public override int GetKey()
	{
		return mIndex;
	}

	private static uint count = 3;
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
			mResMaxValue = int.Parse(fields[2]);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
