/*
 * Parses a nine-column black market row: index, building level, type, four pipe-separated int
 * lists for what is needed and what is gained, a rate and a name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarketField : Field
{
    static uint count = 9u;
    public int mIndex;
    public byte mBuildLv;
    public byte mType;
    public List<int> mNeedType = new List<int>();
    public List<int> mNeedCount = new List<int>();
    public List<int> mGetType = new List<int>();
    public List<int> mGetCount = new List<int>();
    public int mRate;
    public string mName;
	public override int GetKey()
	{
		return mIndex;
	}
	public override uint GetCount()
	{
        return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            mIndex = int.Parse(fields[0]);
            // The byte casts keep only the low 8 bits of the parsed values.
            mBuildLv = (byte)(int.Parse(fields[1]));
            mType = (byte)(int.Parse(fields[2]));
			// Every list entry goes through int.Parse, so an empty column fails the row. Each list
			// gets as many entries as its column has parts.
			string[] temp = fields[3].Split('|');
			for (int i = 0; i < temp.Length; i++ )
			{
				mNeedType.Add(int.Parse(temp[i]));
			}
			temp = fields[4].Split('|');
			for (int i = 0; i < temp.Length; i++)
			{
				mNeedCount.Add(int.Parse(temp[i]));
			}
			temp = fields[5].Split('|');
			for (int i = 0; i < temp.Length; i++)
			{
				mGetType.Add(int.Parse(temp[i]));
			}
			temp = fields[6].Split('|');
			for (int i = 0; i < temp.Length; i++)
			{
				mGetCount.Add(int.Parse(temp[i]));
			}
            mRate = int.Parse(fields[7]);
            mName = fields[8];
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
