/*
 * Declares a table type for alliance property rows and the row parser itself. The parser reads an
 * ID, required experience, three buff IDs, money type and count lists, a required alliance level
 * and three descriptions.
 */
using System;
using UnityEngine;

public class AlliancePropTable : Table<AlliancePropField>
{

}

public class AlliancePropField : Field
{
    static uint count = 11;
    public int mID;
    public int mNeedExp;
    public int[] mBuffID = new int[3];
    public int[] mMoneyType = new int[17];
    public int[] mMoneyCount = new int[17];
    public byte mNeedAllLv;
    public string[] mDesc = new string[3];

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
            // This local column cursor hides the static column count inside Parse.
            int count = 0;
            mID = int.Parse(fields[count++]);
            mNeedExp = int.Parse(fields[count++]);
            for (int i = 0; i < 3; ++i)
            {
                mBuffID[i] = int.Parse(fields[count++]);
            }
            string tempMoneyType = fields[count++];
            string tempMoneyCount = fields[count++];
            // byte.Parse throws for values above 255 or below 0, failing the row.
            mNeedAllLv = byte.Parse(fields[count++]);
            for(int i = 0;i < 3; ++i)
            {
                mDesc[i] = fields[count++];
            }
            // The money lists are split only after all columns are read. More than 17 entries
            // overflow the arrays and fail the row, and unparsable entries become 0.
            string[] temp= tempMoneyType.Split('|');
            int moneyType = 0;
            for(int i = 0; i < temp.Length;++i)
            {
                int.TryParse(temp[i], out moneyType);
                mMoneyType[i] = moneyType;
            }
            temp = tempMoneyCount.Split('|');
            moneyType = 0;
            for (int i = 0; i < temp.Length; ++i)
            {
                int.TryParse(temp[i], out moneyType);
                mMoneyCount[i] = moneyType;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;


    }
}
