/*
 * Parses one 11-column alliance dungeon step row of box and battle-win reward values, keyed by the
 * step ID. Any parse or index error is logged and returns false.
 */
using System;
using UnityEngine;

public class AllianceFubenField : Field
{
    const uint count = 11;
    public int miStepID;
    public int miBoxMoneyType;
    public int miBoxMoneyNum;
    public int miBoxPoolId;
    public int miBoxAllianceMoney;

    public int miBattleWinAllianceMoney;
    public int miBattleWinMoneyType;
    public int miBattleWinMoneyNum;
    public int miBoxDeployID = 0;
    public string mstrBoxPath;

	public override int GetKey()
	{
		return miStepID;
	}
	public override uint GetCount()
	{
		return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
			miStepID = int.Parse(fields[0]);
			// Column 1 is not read, and the box values start at column 2.
			miBoxMoneyType = int.Parse(fields[2]);
			miBoxMoneyNum = int.Parse(fields[3]);
			miBoxPoolId = int.Parse(fields[4]);
			miBoxAllianceMoney = int.Parse(fields[5]);
			miBattleWinAllianceMoney = int.Parse(fields[6]);
			miBattleWinMoneyType = int.Parse(fields[7]);
			miBattleWinMoneyNum = int.Parse(fields[8]);

            miBoxDeployID = int.Parse(fields[9]);
            // The box path is stored exactly as given, with no prefix added.
            mstrBoxPath = fields[10];
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
