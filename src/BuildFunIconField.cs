/*
 * Reads a three-column row, an integer key followed by normal and pressed sprite names, into this
 * field; a non-integer key or a short row is logged and makes Parse return false.
 */
using UnityEngine;
using System;

public class BuildFunIconField : Field
{
    public int mIndex;
    public string mNormalSprite;
    public string mPressedSprite;

    public BuildFunIconField() { }

    private static uint count = 3;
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
            mNormalSprite = fields[1];
            mPressedSprite = fields[2];
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }


        return true;
    }
}
