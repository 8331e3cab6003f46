/*
 * Parses a nine-column row into an ID and eight unsigned grade values taken from columns 1 to 8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttrGradeField : Field
{
    static uint count = 9;
    static uint eyeCount = 8;
    public int ID;
    public List<uint> EyeGrade = new List<uint>();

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
            for (uint i = 0; i < eyeCount; i++)
            {
                // Values are appended in column order. A negative or blank value fails uint.Parse
                // and the row.
                EyeGrade.Add(uint.Parse(fields[i+1]));
            }
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
