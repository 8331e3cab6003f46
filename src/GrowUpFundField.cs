/*
 * Parses a four-column row: three integers (the first is used as the key) followed by a tips
 * string taken as is. Any integer that fails to parse is logged and makes Parse return false.
 */
using System;

public class GrowUpFundField : Field
{
    public int mIndex;
    public int mnToken;
    public int muNeedLv;
    public string mszTips;

    private static uint count = 4;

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
            mnToken = int.Parse(fields[1]);
            muNeedLv = int.Parse(fields[2]);
            mszTips = fields[3];
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }
}
