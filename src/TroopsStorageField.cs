/*
 * Parses a two-column row into an index, used as the table key, and a maximum count, logging the
 * error and returning false when either column is not an integer.
 */
using System;
using UnityEngine;

public class TroopsStorageField : Field
{
	public int	mIndex;
	public int	mMaxCount;

	static uint count = 2;

	// Key
	public override int GetKey()
	{
		return mIndex;
	}

	// Count
	public override uint GetCount()
	{
		return count;
	}

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mIndex    = int.Parse(fields[0]);
			mMaxCount = int.Parse(fields[1]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
