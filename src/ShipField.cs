/*
 * Holds one ship row of ID, name and prefab text. shipPath is a public static folder prefix kept
 * alongside the rows.
 */
using UnityEngine;
using System;

public class ShipField : Field{

    /// ID
    public int ID;
    /// name
    public string name;
    /// prefab
    public string prefab;

    public static string shipPath = "Ship/";

    public override int GetKey()
	{
		return ID;
	}

    private static uint count = 3;
    public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
            name = fields[1];
            prefab = fields[2];
        }
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
