/*
 * Parses a two-column row of an unsigned troop ID and a troop type; the ID is cast to int for the
 * table key, and a negative or non-numeric column makes uint.Parse throw, so the row returns
 * false.
 */
using System;
using UnityEngine;

public class TroopTypeField : Field
{
	// default field count
	const uint count = 2;

	// 师团ID
	public uint mID;

	// 师团类型
	public uint mTroopType;


	// Key
	public override int GetKey()
	{
		return (int)mID;
	}

	// Count
	public override uint GetCount() { return TroopTypeField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = uint.Parse(fields[0]);
			mTroopType = uint.Parse(fields[1]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
