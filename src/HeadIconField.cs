/*
 * Parses a six-column head icon row into an ID, small and big image set/name pairs, and a sex
 * value. The language folder is put in front of each image set.
 */
using System;

public class HeadIconField : Field
{
    public enum SexType
    {
        Man,
        Woman
    }

    public int ID;
    public string mstrSmallImgSet;
    public string mstrSmallImg;
    public string mstrBigImgSet;
    public string mstrBigImg;
    public SexType mSexType;

    private static uint count = 1 + 2 + 2 + 1;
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
            unsafe
            {
                ID = int.Parse(fields[0]);
                mstrSmallImgSet = Game.LanguageText + "/" + (fields[1]);
                mstrSmallImg = fields[2];
                mstrBigImgSet = Game.LanguageText + "/" + fields[3];
                mstrBigImg = fields[4];
                // Cast without a range check: 0 is Man, 1 is Woman, and other integers are stored
                // as unnamed SexType values.
                mSexType = (SexType)int.Parse(fields[5]);
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }
}
