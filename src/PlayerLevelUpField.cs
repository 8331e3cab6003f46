/*
 * Holds one player-level row: the level, used as the table key, and the experience needed for the
 * next level. The experience is parsed as an unsigned integer, so negative text rejects the row.
 */
using UnityEngine;
using System;

public class PlayerLevelUpField : Field{
	private const uint count = 3;

	///<summary>
	/// 等级
	/// </summary>
	public int miLv;
	///<summary>
	/// 到达下一等级所需经验
	/// </summary>
	public uint muExp;

	public override int GetKey()
	{
		return miLv;
	}	

	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			miLv = int.Parse(fields[0]);
			muExp = uint.Parse(fields[1]);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}

		return true;
	}
}
