/*
 * Holds one new-feature-unlock row: a name, eight feature entries each made of an atlas, an image
 * and tip text, then a show-go-home flag, a tip, and an atlas and sprite name. Parse reads the
 * columns strictly in order through a running index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class NewFuncOpenField : Field {
    private const uint count = 28;


    public int mID;
    public string strName;
    public bool mbShowGoHome;
    public string strtips;
    public List<FuncData> mNewFuncList = new List<FuncData>();
    public string AtlasPath = string.Empty;
    public string SpriteName = string.Empty;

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
            mID = int.Parse(fields[0]);
            strName = fields[1];
            int index = 2;
            // Each pass consumes three columns, so the eight entries cover columns 2 to 25 and
            // index ends at 26.
            for (int i = 0; i < 8; i++)
            {
                FuncData data = new FuncData();
                data.mSpriteAtlas = fields[index++];
                data.mImageName = fields[index++];
                data.mTips = fields[index++];
                mNewFuncList.Add(data);

            }
            // Any value above 0 sets the flag. A value of 0 or below clears it, and non-numeric
            // text rejects the row.
            mbShowGoHome = int.Parse(fields[index++]) > 0 ? true : false;
            strtips = fields[index++];
            AtlasPath = fields[index++];
            SpriteName = fields[index++];
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public class FuncData
    {
        public string mSpriteAtlas = string.Empty;
        public string mImageName = string.Empty;
        public string mTips = string.Empty;
    }
}
