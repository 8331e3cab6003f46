/*
 * Parses a 15-column building icon row whose cells map one to one, in column order, onto the
 * fields, and derives asset paths from them. The three path properties keep only the text after
 * the last '/' of a configured path and put a fixed folder in front of it.
 */
using UnityEngine;
using System;

public class BuildFinishIconField : Field
{
    public int mIndex;
    public int mBuildBigType;
    public int mBuildType;
    public byte mBuildState;
    public string mStrSprite;
    public string mNormalSprite;
    public string mHoverSprite;
    public string mPressedSprite;
    public string mStrTimeSpriteName;
    public string mStrFinishEffPath;
    public string mStrDestroyEffPath;
    public string mStrHarvestEffPre;
    public string mHarvestSprite;
    public string mHarvestSpriteName;
    public string mBuildNameSpriteName;

    public BuildFinishIconField() { }

    static string mAtlasFolder = "UI/Icons/";
    private static uint count = 15;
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
            mBuildBigType = int.Parse(fields[1]);
            mBuildType = int.Parse(fields[2]);
            // The state is parsed as int and cast to byte, so in an unchecked context values
            // outside 0 to 255 wrap instead of failing.
            mBuildState = (byte)int.Parse(fields[3]);
            mStrSprite = fields[4];
            mNormalSprite = fields[5];
            mHoverSprite = fields[6];
            mPressedSprite = fields[7];
            mStrTimeSpriteName = fields[8];
            mStrFinishEffPath = fields[9];
            mStrDestroyEffPath = fields[10];
            mStrHarvestEffPre = fields[11];
            mHarvestSprite = fields[12];
            mHarvestSpriteName = fields[13];
            mBuildNameSpriteName = fields[14];
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }


        return true;
    }

    public string AtlasDir
    {
        get
        {
            return mAtlasFolder + mStrSprite;
        }
    }

    public string AtlasHarvest
    {
        get
        {
            return mAtlasFolder + mHarvestSprite;
        }
    }

    public string GetBunFinishPath
    {
        get
        {
            // For example "Effects/Build/finish" gives "Building/finish"; a path with no '/' is
            // used whole.
            string[] path = mStrFinishEffPath.Split('/');
            return "Building/" + path[path.Length - 1];
        }
    }

    public string GetBunDestroyPath
    {
        get
        {
            string[] path = mStrDestroyEffPath.Split('/');
            return "Building/" + path[path.Length - 1];
        }
    }

    public string GetBunHarvestPath
    {
        get
        {
            string[] path = mStrHarvestEffPre.Split('/');
            // Unlike the other two paths, the harvest effect goes under the current
            // Game.LanguageText and a HomeUI component folder.
            return Game.LanguageText + "/UI/Component/HomeUI/" + path[path.Length - 1];
        }
    }
}
