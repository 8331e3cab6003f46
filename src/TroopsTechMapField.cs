/*
 * Maps a tech ID to an ID and is keyed by that ID.
 */
using System;
using UnityEngine;

public class TroopsTechMapField : Field
{
	// default field count
	const uint count = 2;

	public	int		mID;

	public	int		mTecID;

	// Key
	public override int GetKey()
	{
		return mID;
	}

	// Count
	public override uint GetCount() { return count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			// The key comes from the second column, and mTecID comes from the first.
			mID		= int.Parse(fields[1]);
			mTecID	= int.Parse(fields[0]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}


		return true;
	}
}
