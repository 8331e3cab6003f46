/*
 * Parses a 12-column battle failure hint row in sequence with a moving column index. The row holds
 * a level range, title, opening level, tip texts, detail, atlas, image, star count and goto ID.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BattleFailField : Field
{
    static uint count = 12;
    public int mIndex;
    public int mBeginLv;
    public int mEndLv;
    public string mTitle;
    public int mOpenLv;
    public string mLvTips;
    public string mOpenTips;
    public string mDetail;
    public string mAtlas;
    public string mImgName;
    public int mStars;
    public int mGotoID;
	public override int GetKey()
	{
		return			mIndex;
	}
	public override uint GetCount()
	{
		return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            int i = 0;
			mIndex =	int.Parse( fields[i++] );
			mBeginLv = 	int.Parse( fields[i++] );
			mEndLv =	int.Parse( fields[i++] );
            mTitle =	fields[i++];
			mOpenLv =	int.Parse( fields[i++] );
			mLvTips =	fields[i++];
			mOpenTips =	fields[i++];
			mDetail =	fields[i++];
			// The atlas value is placed under the Game.LanguageText folder.
			mAtlas =	Game.LanguageText+"/"+fields[i++];
			mImgName =	fields[i++];
			mStars =	int.Parse( fields[i++] );
			mGotoID =	int.Parse( fields[i++] );
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
