/*
 * Parses a row keyed by mID followed by four fixed five-column groups; each group becomes a
 * StrongerInfo appended to InfoList in column order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StrongerField : Field
{
	const uint count = 21;
	const uint MaxCount = 4;

	public struct StrongerInfo
	{
		public string mAtlas;			// 图集
		public string mImageName;		// 图标
		public int mBuildID;			// 建筑ID
		public string mTitle;			// 标题
		public string mTips;			// 描述
	}

	public int mID;
	public List<StrongerInfo> InfoList = new List<StrongerInfo>(); 
	
	// Key
	public override int GetKey()
	{
		return mID;
	}

	// Count
	public override uint GetCount()
	{
		return count;
	}

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = int.Parse(fields[0]);
			// i moves through columns 1 to 20, reading atlas, image, building ID, title and tips
			// for each group, which together with the ID gives the count of 21.
			int i = 1;
			for (int j = 0; j < MaxCount; ++j)
			{
				StrongerInfo info;
				info = new StrongerInfo();
				// Only the atlas name is prefixed with Game.LanguageText and a slash.
				info.mAtlas = Game.LanguageText + "/" + fields[i++];
				info.mImageName = fields[i++];
				info.mBuildID = int.Parse(fields[i++]);
				info.mTitle = fields[i++];
				info.mTips = fields[i++];
				InfoList.Add(info);
			}
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
