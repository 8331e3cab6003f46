/*
 * Reads a two-column row into an index, used as the table key, and a count that is parsed as int
 * and then cast to ushort; a parse failure is logged and Parse returns false.
 */
using System;
using UnityEngine;

public class StoragePhysicalField : Field
{
	public int mIndex;
	public ushort muCount;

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
			mIndex = int.Parse(fields[0]);
			muCount = (ushort)int.Parse(fields[1]);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return false;
		}

		return true;
	}
}
