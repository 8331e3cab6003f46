/*
 * Parses one ten-column alliance row into counts, points, a shop ID and two pairs each of required
 * items and required money. The pairs are appended in column order to parallel lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceField : Field
{
    static uint count = 10;

    public int mIndex;
    public byte mMaxCount;
	public byte mNeedCount;
	public int mNeedPoint;
    public List<int> mNeedItemID = new List<int>();
	public List<int> mNeedItemCount = new List<int>();
	public List<int> mNeedMoneyType = new List<int>();
	public List<int> mNeedMoneyCount = new List<int>();
	public int mFcount;
    public int mMoneyShopID;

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
			// The byte casts keep only the low 8 bits of the parsed value, so 300 is stored as 44.
			mMaxCount = (byte)(int.Parse(fields[1]));
			mNeedCount = (byte)(int.Parse(fields[2]));
			mNeedPoint = int.Parse(fields[3]);
			// Columns 4 and 5 are "id|count" pairs and columns 6 and 7 are "type|count" pairs.
			// Each needs two parts or the row fails, and one successful Parse leaves two entries
			// in every list.
			string[] temp = fields[4].Split('|');
			int type = int.Parse(temp[0]);
			mNeedItemID.Add(type);
			type = int.Parse(temp[1]);
			mNeedItemCount.Add(type);
			
			temp = fields[5].Split('|');
			type = int.Parse(temp[0]);
			mNeedItemID.Add(type);
			type = int.Parse(temp[1]);
			mNeedItemCount.Add(type);
			
			temp = fields[6].Split('|');
			type = int.Parse(temp[0]);
			mNeedMoneyType.Add(type);
			type = int.Parse(temp[1]);
			mNeedMoneyCount.Add(type);
			
			temp = fields[7].Split('|');
			type = int.Parse(temp[0]);
			mNeedMoneyType.Add(type);
			type = int.Parse(temp[1]);
			mNeedMoneyCount.Add(type);
			
			mFcount = int.Parse(fields[8]);
            mMoneyShopID = int.Parse(fields[9]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
