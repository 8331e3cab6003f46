/*
 * Parses a two-column row mapping a building level to an unsigned number. A negative number fails
 * uint.Parse and the row.
 */
using System;
using UnityEngine;

public class ArenaBuildField : Field
{
    const uint count = 2;
    public int mBuildLv;
    public uint mNum;
	public override int GetKey()
	{
		return mBuildLv;
	}
	public override uint GetCount()
	{
        return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            mBuildLv = int.Parse(fields[0]);
            mNum = uint.Parse(fields[1]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
