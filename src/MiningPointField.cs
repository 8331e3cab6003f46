/*
 * Describes a mining point: a dictionary of ore outputs keyed by output type, plus a monster,
 * name, position, mining area, jump level range, open page, star and display assets. Parse moves a
 * running index across 23 columns. Five parallel pipe lists become MiningPointOut entries, and
 * some columns are skipped by advancing the index without reading them.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;

// 原矿产出 
public class MiningPointOut
{
    public uint mOutType;
    public uint mOutCount;
    public uint mExOutRate;
    public uint mExOuntCount;

    public uint mAllOut; // 一次刷新的总产量.

    public uint mFreshCD; // 该原矿刷新的CD。
}

// 采矿点配置数据
public class MiningPointField : Field
{
    public int mID;
    /// <summary>
    /// Keyed by output type, so each type appears at most once per point.
    /// </summary>
    public Dictionary<uint, MiningPointOut> mOut = new Dictionary<uint, MiningPointOut>();
    public uint mEmptyMonster;
    public string mName;
    public Vector3 mPos = new Vector3();
    public uint mMiningAreaID;
    public string mMiningAreaName;
    public uint mArearJumpLevelMin;
    public uint mArearJumpLevelMax;
    public uint mLevelOpenPage;
    public uint mMiningStarID;
    public string mAtlasName;
    public string mSprteName;
    public string mPrefab;

    static private uint count = 23;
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
            int index = 0;
            mID = int.Parse(fields[index++]);

            string types = fields[index++];
            string counts = fields[index++];
            string exoutRr = fields[index++];
            string exourC = fields[index++];
            string allOut = fields[index++];
            // Columns 6 and 7 are skipped, but they still advance the index, so the fixed
            // positions of the columns after them stay aligned.
            index++;
            index++;

            string[] splitPulse = new string[] { "|" };
            string[] sTypes = types.Split(splitPulse, StringSplitOptions.None);
            string[] sCounts = counts.Split(splitPulse, StringSplitOptions.None);
            string[] sExoutRr = exoutRr.Split(splitPulse, StringSplitOptions.None);
            string[] sExoutC = exourC.Split(splitPulse, StringSplitOptions.None);
            string[] sAllOut = allOut.Split(splitPulse, StringSplitOptions.None);
            // The all-out list is indexed along with the others but is not length-checked. If it
            // runs short, the loop throws and the catch returns false.
            if (sTypes.Length != sCounts.Length || sTypes.Length != sExoutRr.Length || sTypes.Length != sExoutC.Length)
            {
                Debug.LogError("read mining out cols not equal, ID=" + mID);
                return false;
            }
           
            // Entry i of each list forms one output, so types "1|2" with counts "10|20" give
            // outputs keyed 1 and 2. A repeated type makes Dictionary.Add throw, which also ends
            // with Parse returning false.
            for (int i = 0; i < sTypes.Length; ++i)
            {
                uint oType = uint.Parse(sTypes[i]);
                uint oCount = uint.Parse(sCounts[i]);
                uint oExoutRr = uint.Parse(sExoutRr[i]);
                uint oExoutC = uint.Parse(sExoutC[i]);
                uint oAllOut = uint.Parse(sAllOut[i]);
                MiningPointOut info = new MiningPointOut();
                info.mOutType = oType;
                info.mOutCount = oCount;
                info.mExOutRate = oExoutRr;
                info.mExOuntCount = oExoutC;
                info.mAllOut = oAllOut;
                mOut.Add(oType, info);
            }

            // mEmptyMonster comes from column 8, right after the two skipped columns.
            mEmptyMonster = uint.Parse(fields[index++]);
            mName = fields[index++];
            // Positions are parsed with the invariant culture, so they are read with a dot
            // decimal separator on any locale.
            mPos.x = float.Parse(fields[index++], CultureInfo.InvariantCulture);
            mPos.y = float.Parse(fields[index++], CultureInfo.InvariantCulture);
            mPos.z = float.Parse(fields[index++], CultureInfo.InvariantCulture);
            // Column 13, between the position and the mining area ID, is skipped.
            index++;
            mMiningAreaID = uint.Parse(fields[index++]);
            mMiningAreaName = fields[index++];
            mArearJumpLevelMin = uint.Parse(fields[index++]);
            mArearJumpLevelMax = uint.Parse(fields[index++]);
            mLevelOpenPage = uint.Parse(fields[index++]);
            mMiningStarID = uint.Parse(fields[index++]);
            mAtlasName = fields[index++];
            mSprteName = fields[index++];
            mPrefab = fields[index++];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
        return true;
    }

}
