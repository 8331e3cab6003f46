/*
 * Maps one 12-column row of alliance battle monster data onto fields by fixed position, keyed by
 * the first column. Columns 0 to 7 must be integers, and any parse or index error is logged and
 * returns false.
 */
using System;
using UnityEngine;

public class AllianceBatMonsterField : Field
{
    static uint count = 12;
    public int mIndex;
    public int mMapDeployID;
    public int mMoneyType;
    public int mMoneyCount;
    public int mAllCon;
    public int mAllBatPoint;
    public int mLevel;
    public int mArrIndex;
    public string mAtlas;
    public string mSpriteName;
    public string mAllName;
    public string mShipName;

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
            mIndex          = int.Parse(fields[0]);
            mMapDeployID    = int.Parse(fields[1]);
            mMoneyType      = int.Parse(fields[2]);
            mMoneyCount     = int.Parse(fields[3]);
            mAllCon         = int.Parse(fields[4]);
            mAllBatPoint    = int.Parse(fields[5]);
            mLevel          = int.Parse(fields[6]);
            mArrIndex       = int.Parse(fields[7]);
            // The atlas value is prefixed with Game.LanguageText and a slash, placing it under
            // that language folder.
            mAtlas          = Game.LanguageText + "/" + fields[8];
            mSpriteName     = fields[9];
            mAllName        = fields[10];
            mShipName       = fields[11];
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
