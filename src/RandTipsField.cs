/*
 * Holds one random-tip row of four columns: an ID key, the tip text, a random weight and a level.
 * A non-numeric ID, weight or level rejects the row.
 */
using UnityEngine;
using System;

public class RandTipsField : Field {
    public int mID;
    public string mTips;
    public int mRand;
    public int mLevel;

    public override int GetKey()
    {
        return mID;
    }

    private static uint count = 4;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID = int.Parse(fields[0]);
            mTips = fields[1];
            mRand = int.Parse(fields[2]);
            mLevel = int.Parse(fields[3]);

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
