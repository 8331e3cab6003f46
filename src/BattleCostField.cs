/*
 * Parses a three-column row of an ID and two unsigned costs. Negative or blank costs fail
 * uint.Parse and the row.
 */
using System;
using UnityEngine;

public class BattleCostField : Field
{
    static uint count = 3;
    public int ID;
    public uint CostPhysics;
    public uint CostMoney;
	public override int GetKey()
	{
		return ID;
	}
	public override uint GetCount()
	{
        return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            ID = int.Parse(fields[0]);
            CostPhysics = uint.Parse(fields[1]);
            CostMoney = uint.Parse(fields[2]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
