/*
 * Parses a 25-column story step keyed by ID: delay settings, follow-up story IDs, map, monster and
 * building requirements, a dialog ID list and resource names. Image and prefab names get
 * Game.LanguageText and a slash prefixed, while animation, dialog background and game state names
 * are kept as read.
 */
using System;
using UnityEngine;

public class StoryField : Field
{
	public int ID;
	public int mEventType;

	public int mIconographType;
	public int mDelayType;
	public int mDelayTime;
	public int mDelayStoryID;

	public int mNextStoryID;
	public int mBattleIndex;
	public string mImageName;
	public int mMapID;

	public int mMonsterID;
	public int mBuildID;
	public int mBuildLevel;
	public int mPlayerLevel;

	public int[] maDialogID;
	public string mAimationName;
	public string mPrefabName;
	public int mFinishMapID;
	public string mDialogBGName;
	public int mStateID;
	public int mIsChangeState;
	public string mGameState;
	public int mFlag;
	public int mTriggerPos;
	public int mGuidanceID;

	static uint count = 25;

	// Key
	public override int GetKey()
	{
		return ID;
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
			// i serves only as the loop counter for the dialog IDs; every other column is read at
			// a fixed index.
			int i       = 0;
			ID          = int.Parse(fields[0]);
			mEventType  = int.Parse(fields[1]);

			mIconographType = int.Parse(fields[2]);
			mDelayType      = int.Parse(fields[3]);
			mDelayTime      = int.Parse(fields[4]);
			mDelayStoryID   = int.Parse(fields[5]);

			mNextStoryID    = int.Parse(fields[6]);
			mBattleIndex    = int.Parse(fields[7]);
			mImageName      = Game.LanguageText + "/" + fields[8];
			mMapID          = int.Parse(fields[9]);

			mMonsterID      = int.Parse(fields[10]);
			mBuildID        = int.Parse(fields[11]);
			mBuildLevel     = int.Parse(fields[12]);
			mPlayerLevel    = int.Parse(fields[13]);

			string tmp = fields[14];
			string[] strSplit = {"|"};
			// Column 14 holds dialog IDs separated by '|', so "101|102" yields {101, 102}; an
			// empty cell splits into one empty string, int.Parse throws and the whole row returns
			// false.
			var strArr = tmp.Split(strSplit, StringSplitOptions.None);
			maDialogID = new int[strArr.Length];
			for (i = 0; i < strArr.Length; ++i)
			{
				maDialogID[i] = int.Parse(strArr[i]);
			}

			mAimationName = fields[15];
			mPrefabName = Game.LanguageText + "/" + fields[16];
			mFinishMapID = int.Parse(fields[17]);
			mDialogBGName = fields[18];
			mStateID = int.Parse(fields[19]);
			mIsChangeState = int.Parse(fields[20]);
			mGameState = fields[21];
			mFlag = int.Parse(fields[22]);
			mTriggerPos = int.Parse(fields[23]);
			mGuidanceID = int.Parse(fields[24]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
