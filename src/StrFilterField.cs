/*
 * Parses an ID and a filter string, and registers each parsed filter string with SensitiveStrHelp
 * as part of parsing.
 */
using System;
using UnityEngine;

public class StrFilterField : Field
{
	public int ID;
	public string mstrFilter;
	
	static uint count = 2;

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
			ID	= int.Parse(fields[0]);
			mstrFilter = fields[1];

			// Registration runs only after both columns are read, so a row whose ID fails to parse
			// is never registered.
			SensitiveStrHelp.AddSensitiveStr(mstrFilter, this);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
