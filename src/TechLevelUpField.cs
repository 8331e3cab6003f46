/*
 * Parses a nine-column tech level-up row keyed by TechID: three money costs, a building level, a
 * time, one item requirement and an auto level-up flag.
 */
using System;
using UnityEngine;

public class TechLevelUpField : Field
{
	// default field count
	const uint count = 9;

	public int TechID;
	public int Money1;
	public int Money2;
	public int Money3;

	public int BuildLv;
	public int NeedTime;

	public int miNeedItemID;
	public int miNeedItemCount;

	public bool mbAutoLvUp;
	
	// Key
	public override int GetKey()
	{
		return TechID;
	}

	// Count
	public override uint GetCount() { return TechLevelUpField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			TechID = int.Parse(fields[0]);
			Money1 = int.Parse(fields[1]);
			Money2 = int.Parse(fields[2]);
			Money3 = int.Parse(fields[3]);

			BuildLv = int.Parse(fields[4]);
			NeedTime = int.Parse(fields[5]);

			miNeedItemID = int.Parse(fields[6]);
			miNeedItemCount = int.Parse(fields[7]);

			// Only the exact value 1 enables auto level-up; 0, 2 or -1 all give false.
			mbAutoLvUp = int.Parse(fields[8]) == 1;
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
