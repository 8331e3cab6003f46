/*
 * Parses one five-column arena equipment exchange row of integers: an ID, a type, begin and end
 * levels, and mSorce, keyed by the ID. Any non-integer column logs the exception and fails the
 * row.
 */
using System;
using UnityEngine;


public class ArenaEquipExchangeField : Field
{
    const uint count = 5;
    public int mID;
    public int mType;
    public int mBeginLv;
    public int mEndLv;
    public int mSorce;
	public override int GetKey()
	{
		return mID;
	}
	public override uint GetCount()
	{
        return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{ 
            mID = int.Parse(fields[0]);
            mType = int.Parse(fields[1]);
            mBeginLv = int.Parse(fields[2]);
            mEndLv = int.Parse(fields[3]);
            mSorce = int.Parse(fields[4]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
