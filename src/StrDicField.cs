/*
 * Holds one ID-keyed string from a text dictionary table.
 */
using System;
using UnityEngine;

public class StrDicField : Field
{
	const uint count = 3;

	public int ID;
	public string mStrContent;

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
			ID = int.Parse(fields[0]);
			mStrContent = fields[1];
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}

	// static
	public static string GetStr(STRDIC_TYPE ltype)
	{
		// Looks up the enum value as a table key and returns string.Empty when no row has that ID,
		// so callers get an empty string instead of an exception.
		if (Table<StrDicField>.IsHaveField((int)ltype) == false)
			return string.Empty;

		return Table<StrDicField>.GetField((int)ltype).mStrContent;
	}
}
