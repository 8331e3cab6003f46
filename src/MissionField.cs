/*
 * Maps a 23-column mission row onto fields. Five columns hold pipe lists, and only their first
 * three items are read into lists. An optional column lists reward IDs, with IDs of zero or less
 * dropped. The get type defaults to 0 when its cell is blank, and two path columns get
 * Game.LanguageText and a slash in front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//任务配置
public class MissionField : Field
{
    public int mIndex;
    public List<int> mLittleType = new List<int>();
    public int mType;
    public List<int> mPram = new List<int>();
    public int mPlayerLv;
    public int mBuildLv;
    public List<int> mPramCount = new List<int>(); 
    public List<int> mCurr = new List<int>(); 
    public List<int> mCurrCount = new List<int>(); 
    public int mExp;
    public List<int> mGetIdList = new List<int>();
	public string mSzTips;
    public string mName;
    public string mszDetail;
    public int mNavigationID;
    public int mnMainMissonByte;
    public string mszSpritePath;
    public string mszSpriteName;
    public int muGoToBtnType;
    public int muBuildType;
    public string mszStateName;
    public string mszOpenUIPath;
	public byte mnGetType;//0:无字段   1：直接领取    2：导表领取
    static private uint count = 23;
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
            mType = int.Parse(fields[1]);
            mPlayerLv = int.Parse(fields[3]);
            mBuildLv = int.Parse(fields[4]);
 
            // The pipe lists are not read in column order: parameters from column 5 come before
            // little types from column 2. This doesn't matter, because each list is filled from
            // its own column. Each column needs at least three items; fewer makes the parse throw
            // and Parse return false, and items after the third are ignored.
            string[] ids = fields[5].Split(new char[] { '|' });
            int number = 0;
            for (int i = 0; i < 3; i++)
            {
                number = int.Parse(ids[i]);
                mPram.Add(number);
            }

            ids = fields[2].Split(new char[] { '|' });
            for (int i = 0; i < 3; i++)
            {
                number = int.Parse(ids[i]);
                mLittleType.Add(number);
            }

            ids = fields[6].Split(new char[] { '|' });
            for (int i = 0; i < 3; i++)
            {
                number = int.Parse(ids[i]);
                mPramCount.Add(number);
            }

            ids = fields[7].Split(new char[] { '|' });
            for (int i = 0; i < 3; i++)
            {
                number = int.Parse(ids[i]);
                mCurr.Add(number);
            }

            ids = fields[8].Split(new char[] { '|' });
            for (int i = 0; i < 3; i++)
            {
                number = int.Parse(ids[i]);
                mCurrCount.Add(number);
            }

            mExp = int.Parse(fields[9]);
			// A blank get-type cell means 0; any other value is parsed as an int and cast to a
			// byte.
			if(String.IsNullOrEmpty(fields[10]))
			{
				mnGetType = 0;
			}
			else
			{
				mnGetType = (byte) int.Parse(fields[10]);
			}
            // The reward ID column may be blank, which leaves mGetIdList empty. Otherwise three
            // items are read and only positive ones are kept, so "101|0|205" gives [101, 205].
            if (!string.IsNullOrEmpty(fields[11]))
            {
                ids = fields[11].Split(new char[] { '|' });
                for (int i = 0; i < 3; i++)
                {
                    number = int.Parse(ids[i]);
                    if (number > 0)
                    {
                        mGetIdList.Add(number);
                    }
                }
            }
            mSzTips = fields[12];
            mName = fields[13];
            mszDetail = fields[14];
            mNavigationID = int.Parse(fields[15]);
            mnMainMissonByte = int.Parse(fields[16]);
            // The sprite path and the open-UI path both get Game.LanguageText and a slash in
            // front, so a cell "Main" becomes that value followed by "/Main".
            mszSpritePath = Game.LanguageText + "/" + fields[17];
            mszSpriteName = fields[18];
            muGoToBtnType = int.Parse(fields[19]);
            muBuildType = int.Parse(fields[20]);
            mszStateName = fields[21];
            mszOpenUIPath = Game.LanguageText + "/" + fields[22];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
