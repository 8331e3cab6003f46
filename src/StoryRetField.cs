/*
 * Parses a seven-column story entry keyed by ID: a name, a short and a long description, a map ID
 * and an x, y position read as floats. Any column that fails to parse is logged, and Parse rejects
 * the row by returning false.
 */
using System;
using System.Globalization;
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
			// These columns are parsed with the invariant culture, independent of the device
			// locale.
			x			= float.Parse(fields[5], CultureInfo.InvariantCulture);
			y			= float.Parse(fields[6], CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
