// 世界boss奖励

using System;
using UnityEngine;

public class WorldBossAwardField : Field
{
    private const int maxmoneycount = 3;

	public int ID;
	public int miMinLv;
	public int miMaxLv;
	public int miMinRate;
    public int miMaxRate;
    public int[] marrMoneyType;
    public int[] marrMoneyNum;
	
    /// <summary>
    /// Eleven columns: five single values, then three money type/amount pairs in columns 5 to 10.
    /// </summary>
    private static UInt32 count = 11;

    override public int GetKey()
    {
		return ID;
	}
	
    override public UInt32 GetCount()
    {
        return count;
    }

    /// <summary>
    /// A failed parse logs the exception and returns false, keeping any fields set before the bad
    /// column.
    /// </summary>
    override public bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);
			miMinLv = int.Parse(fields[1]);
			miMaxLv = int.Parse(fields[2]);
			miMinRate = int.Parse(fields[3]);
			miMaxRate = int.Parse(fields[4]);
            marrMoneyType = new int[maxmoneycount];
            marrMoneyNum = new int[maxmoneycount];
            for (int i = 0; i < maxmoneycount; i++)
            {
                // For example i = 2 reads the type from column 9 and the amount from column 10.
                marrMoneyType[i] = int.Parse(fields[5 + 2 * i]);
                marrMoneyNum[i] = int.Parse(fields[5 + 2 * i + 1]);
            }
        }
        catch (Exception except)
        {
            Debug.LogException(except);
            return false;
        }

        return true;
    }
}
