/*
 * Parses a leaderboard definition keyed by ID, with a name, a key name and three counts.
 */
using System;
using UnityEngine;

public class TopListField : Field
{
	// default field count
	const uint count = 8;

	public int ID;
	public string mstrName;
	public string mstrKeyName;
	public int miPageItemNum;
	public int miShowNum;
	public int miPoolNum;
    /// <summary>
    /// Lists the ranking kinds: 0 for battle value and 1 for player level.
    /// </summary>
    public enum TopListType
    {
        eHightestBattleValue = 0,//战斗力
        PlayerLv,
    }
	// Key
	public override int GetKey()
	{
		return ID;
	}

	// Count
	public override uint GetCount() { return TopListField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			mstrName = fields[1];
			mstrKeyName = fields[2];
			miPageItemNum = int.Parse(fields[3]);
			// Column 4 is read as the pool number and column 5 as the show number, the reverse of
			// the field declaration order.
			miPoolNum = int.Parse(fields[4]);
			miShowNum = int.Parse(fields[5]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
