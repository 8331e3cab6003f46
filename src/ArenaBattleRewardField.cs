/*
 * Parses one 13-column arena battle reward row: an ID, then three currency and amount pairs for a
 * win and three for a loss. Errors are logged and return false.
 */
using System;
using UnityEngine;

public class ArenaBattleRewardField : Field
{
    static uint count = 13;
    public int ID;
    public int mWinCurrency1;
    public uint mWinNum1;
    public int mWinCurrency2;
    public uint mWinNum2;
    public int mWinCurrency3;
    public uint mWinNum3;
    public int mFaileCurrency1;
    public uint mFaileNum1;
    public int mFaileCurrency2;
    public uint mFaileNum2;
    public int mFaileCurrency3;
    public uint mFaileNum3;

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
            mWinCurrency1 = int.Parse(fields[1]);
            // Amounts use uint.Parse, so a negative or blank value throws and the whole row is
            // rejected.
            mWinNum1 = uint.Parse(fields[2]);
            mWinCurrency2 = int.Parse(fields[3]);
            mWinNum2 = uint.Parse(fields[4]);
            mWinCurrency3 = int.Parse(fields[5]);
            mWinNum3 = uint.Parse(fields[6]);
            mFaileCurrency1 = int.Parse(fields[7]);
            mFaileNum1 = uint.Parse(fields[8]);
            mFaileCurrency2 = int.Parse(fields[9]);
            mFaileNum2 = uint.Parse(fields[10]);
            mFaileCurrency3 = int.Parse(fields[11]);
            mFaileNum3 = uint.Parse(fields[12]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
