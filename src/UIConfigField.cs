/*
 * Parses a UI entry with a file name and a mutex bit mask, then hands the finished entry to
 * UIMgr.FillUIConfigData.
 */
using System;
using UnityEngine;

public class UIConfigField : Field
{
	// default field count
	const uint count = 3;

	public int ID;
	public string mstrUIFileName;
	public int miMutexFlag;

	// Key
	public override int GetKey()
	{
		return ID;
	}

	// Count
	public override uint GetCount() { return UIConfigField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			mstrUIFileName = fields[1];
			miMutexFlag = 0;
			string[] MutexID = fields[2].Split(new char[] { '|' });
			for (int i = 0; i < MutexID.Length; ++i)
			{
				// Each listed number sets that bit, so "1|3" gives 2 | 8 = 10; an empty cell
				// throws in int.Parse, and the row fails before reaching UIMgr.
				miMutexFlag |= 1 << (int.Parse(MutexID[i]));
			}

			UIMgr.FillUIConfigData(this);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
