/*
 * Maps an ID in the first column to a troops ID in the second, keyed by the first; a failed parse
 * is logged and Parse returns false.
 */
using System;
using UnityEngine;

public class TechTroopsMapField : Field
{
	// default field count
	const uint count = 2;

	// 军团类型
	public int ID;
	// 师团类型
	public int TroopsID;

	// Key
	public override int GetKey()
	{
		return ID;
	}

	// Count
	public override uint GetCount() { return TechTroopsMapField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			TroopsID = int.Parse(fields[1]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
