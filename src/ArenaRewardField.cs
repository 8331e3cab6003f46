/*
 * Parses one 21-column arena reward row keyed by ID. It holds a min and max pair, three currency
 * rewards with unsigned amounts, three item rewards of type, ID and count, a tip text, an atlas
 * folder and an image name.
 */
using System;
using UnityEngine;

public class ArenaRewardField : Field
{
    static uint count = 21;
    public int ID;
    public int mMin;
    public int mMax;
    public int mCurrency1;
    public uint mNum1;
    public int mCurrency2;
    public uint mNum2;
    public int mCurrency3;
    public uint mNum3;
    public int mItemType1;
    public int mItemID1;
    public int mItemNum1;
    public int mItemType2;
    public int mItemID2;
    public int mItemNum2;
    public int mItemType3;
    public int mItemID3;
    public int mItemNum3;

    public string mTips;
    public string mAtlas;
    public string mImageName;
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
            mMin = int.Parse(fields[1]);
            mMax = int.Parse(fields[2]);
            mCurrency1 = int.Parse(fields[3]);
            // Currency amounts are unsigned, so negative values fail the row, while the item
            // counts below are plain ints and accept them.
            mNum1 = uint.Parse(fields[4]);
            mCurrency2 = int.Parse(fields[5]);
            mNum2 = uint.Parse(fields[6]);
            mCurrency3 = int.Parse(fields[7]);
            mNum3 = uint.Parse(fields[8]);
            mItemType1 = int.Parse(fields[9]);
            mItemID1 = int.Parse(fields[10]);
            mItemNum1 = int.Parse(fields[11]);
            mItemType2 = int.Parse(fields[12]);
            mItemID2 = int.Parse(fields[13]);
            mItemNum2 = int.Parse(fields[14]);
            mItemType3 = int.Parse(fields[15]);
            mItemID3 = int.Parse(fields[16]);
            mItemNum3 = int.Parse(fields[17]);
            mTips = fields[18];
            // The atlas column is placed under the folder named by Game.LanguageText.
            mAtlas = Game.LanguageText + "/" + fields[19];
            mImageName = fields[20];
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}

}
