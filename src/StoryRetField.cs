using System;
using UnityEngine;

public class StoryRetField : Field
{
	public int ID;
	public string mStoryName;
	public string mShortDesc;
	public string mStoryDesc;
	public int mMapID;
	public float x;
	public float y;

	static uint count = 7;

	// Key
	public override int GetKey()
	{
		return ID;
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
			ID			= int.Parse(fields[0]);
			mStoryName	= fields[1];
			mShortDesc	= fields[2];
			mStoryDesc	= fields[3];
			mMapID		= int.Parse(fields[4]);
			// float.Parse uses the current culture, so a comma-decimal locale can misread these
			// columns.
			x			= float.Parse(fields[5]);
			y			= float.Parse(fields[6]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
