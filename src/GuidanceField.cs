/*
 * Parses a 39-column guidance step row into positions, scales, IDs and lists. Columns are read by
 * fixed index. Two columns hold '|' separated lists, one holds an x|y|z position, and several
 * integer flags are turned into booleans. Any failing parse is logged and yields false, leaving
 * the fields assigned before the failure in place.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class GuidanceField : Field
{
    public int ID;
    public int mPreposingID;
    public int mNextID;
    public int mTouchType;
    public int mGuidanceType;
    public int mLevel;
    public int mCommanderLv;
    public int mShipID;
    public int mBuildID;
    public int mDirection;
    public int mFormX;
    public int mFormY;
    public int mToX;
    public int mToY;
    public int mPosZ;
    public float mScaleX;
    public float mScaleY;
    /// <summary>
    /// Defaults to true; a successful Parse overwrites it from column 35.
    /// </summary>
    public bool bLeft = true;
    public int mMaskPosX;
    public int mMaskPosY;
    public int mMaskPosZ;
    public Vector3 basePos = new Vector3();
    public string mPrefabName;
    public int mGuidanceIndex;
    public int mRelationID;
    public int mRelationID2;
    public int mParamID;
    public List<int> DialogList = new List<int>();
    public int mIsForce;
    public List<string> mUIPathList = new List<string>();
    public int mFubenMapID;
    public int LookAtX;
    public int LookAtY;
    public int LookAtZ;
    public int mSkipToID;
	public string mGameState;
    public bool bNeedDialog = false;
    public int mShowTypeControl = 0;
    public bool bFollowParent = false;

    /// <summary>
    /// mShowTypeControl 1 means show immediately and 2 means keep the conversation; 0, the default,
    /// matches neither.
    /// </summary>
    public bool ShowImmediatly { get { return mShowTypeControl == 1; } }
    public bool KeepConversation { get { return mShowTypeControl == 2; } }

    private static uint count = 39;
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
                mPreposingID = int.Parse(fields[1]);
                mNextID = int.Parse(fields[2]);
                mTouchType = int.Parse(fields[3]);
                mGuidanceType = int.Parse(fields[4]);
                mLevel = int.Parse(fields[5]);
                mCommanderLv = int.Parse(fields[6]);
                mShipID = int.Parse(fields[7]);
                mBuildID = int.Parse(fields[8]);
                mDirection = int.Parse(fields[9]);
                mFormX = int.Parse(fields[10]);
                mFormY = int.Parse(fields[11]);
                mToX = int.Parse(fields[12]);
                mToY = int.Parse(fields[13]);
                mPosZ = int.Parse(fields[14]);
                // Invariant culture, so "1.5" parses the same under any device locale. The integer
                // columns use plain int.Parse.
                mScaleX = float.Parse(fields[15], CultureInfo.InvariantCulture);
                mScaleY = float.Parse(fields[16], CultureInfo.InvariantCulture);
                mMaskPosX = int.Parse(fields[17]);
                mMaskPosY = int.Parse(fields[18]);
                mMaskPosZ = int.Parse(fields[19]);
                mPrefabName = Game.LanguageText + "/" + fields[20];
                mGuidanceIndex = int.Parse(fields[21]);
                mRelationID = int.Parse(fields[22]);
                mRelationID2 = int.Parse(fields[23]);
                mParamID = int.Parse(fields[24]);
                string dials = fields[25];
                string[] Split = new string[] { "|" };
                // Every piece goes through int.Parse, so the dialog column needs at least one
                // number. An empty cell splits into one empty piece and fails the whole row.
                string[] content = dials.Split(Split, StringSplitOptions.None);
                for (int i = 0; i < content.Length; ++i)
                {
                    DialogList.Add(int.Parse(content[i]));
                }

                mIsForce = int.Parse(fields[26]);

                dials = fields[27];
                // Reuses the same separator. Unlike the dialogs, these pieces stay strings, so an
                // empty cell gives a single empty path entry.
                content = dials.Split(Split, StringSplitOptions.None);
                for (int i = 0; i < content.Length; ++i)
                {
                    mUIPathList.Add(content[i]);
                }

                mFubenMapID = int.Parse(fields[28]);
                LookAtX = int.Parse(fields[29]);
                LookAtY = int.Parse(fields[30]);
                LookAtZ = int.Parse(fields[31]);
                mSkipToID = int.Parse(fields[32]);
				mGameState = fields[33];
                // A positive value means a dialog is needed; 0 or negative means none.
                bNeedDialog = int.Parse(fields[34]) > 0;
                // Inverted flag: 0 or less keeps bLeft true, so "1" sets it false.
                bLeft = int.Parse(fields[35]) <= 0;

                string posStr = fields[36];
                // Needs three '|' parts; for example, "10|-5|0" gives (10, -5, 0). Fewer parts
                // throw and Parse returns false; extra parts are ignored.
                string[] strlist = posStr.Split(new char[] { '|' });
                basePos.x = int.Parse(strlist[0]);
                basePos.y = int.Parse(strlist[1]);
                basePos.z = int.Parse(strlist[2]);

                mShowTypeControl = int.Parse(fields[37]);
                bFollowParent = int.Parse(fields[38]) > 0;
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
