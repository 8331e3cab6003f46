/*
 * Parses a 24-column star research row keyed by star ID. It holds a pipe-separated list of opening
 * event pools, parallel pipe lists of tool types and counts, and ten (level event, pool) pairs in
 * columns 4 to 23. Duplicate keys or unparseable cells throw and are caught, so Parse logs the
 * error and returns false.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

//  开始事件表
public class StarReSearchField : Field
{
    private const UInt32 MAX_COUNT = 24;

    public int mStarID = 0;
    public List<UInt32> mOpenEvtPoolList = new List<uint>();

    public Dictionary<UInt32, UInt32> mResearchTool = new Dictionary<uint, uint>();

    public Dictionary<UInt32, UInt32> mLevelEventPool = new Dictionary<uint, uint>();

    public StarReSearchField() { }

    public override int GetKey()
    {
        return mStarID;
    }

    public override UInt32 GetCount()
    {
        return MAX_COUNT;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            mStarID = int.Parse(fields[nIndex++]);
            string[] tup = new string[] { "|" };
            string strOpen = fields[nIndex++];
            string[] tOpen = strOpen.Split(tup, StringSplitOptions.None);
            for (int i = 0; i < tOpen.Length; ++i)
            {
                UInt32 nEvtID = UInt32.Parse(tOpen[i]);
                // For an unsigned value "<= 0" matches only 0, so zero entries are dropped; an
                // empty cell splits into one empty string that fails to parse.
                if (nEvtID <= 0 || nEvtID == UInt32.MaxValue)
                {
                    continue;
                }

                mOpenEvtPoolList.Add(nEvtID);
            }

            string strType = fields[nIndex++];
            string[] tType = strType.Split(tup, StringSplitOptions.None);
            string strCnt = fields[nIndex++];
            string[] tCnt = strCnt.Split(tup, StringSplitOptions.None);
            // Columns 2 and 3 must split into the same number of parts; for example "1|2" paired
            // with "5" is logged and rejected.
            if (tType.Length != tCnt.Length)
            {
                Debug.LogError("StarReSearchField Open Tool Type Not Equal to Count, StarID: " + mStarID);
                return false;
            }
            for (int i = 0; i < tCnt.Length; ++i)
            {
                UInt32 nType = UInt32.Parse(tType[i]);
                UInt32 nCount = UInt32.Parse(tCnt[i]);
                // Zero counts are skipped, and a repeated type makes Dictionary.Add throw.
                if (nCount <= 0 || nType == UInt32.MaxValue)
                {
                    continue;
                }

                mResearchTool.Add(nType, nCount);
            }

            nIndex = 4;
            // Ten pairs, from columns 4/5 through 22/23; a repeated level event throws in Add.
            for (UInt32 i = 0; i < 10; i++)
            {
                UInt32 strLvEvt = UInt32.Parse(fields[nIndex++]);
                UInt32 strLvPool = UInt32.Parse(fields[nIndex++]);
                mLevelEventPool.Add(strLvEvt, strLvPool);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}

/// <summary>
/// Plain holder for a maximum level and an award pool ID, both 0 until set.
/// </summary>
public class StarRsPlayerEventParam
{
    public UInt32 mMaxLevel = 0;
    public UInt32 mAwardPoolID = 0;

    public StarRsPlayerEventParam() { }
}
