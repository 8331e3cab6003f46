/*
 * Tracks star research progress: a daily queue index, the research day, first-time flags in a
 * 128-bit set and a research count per star ID.
 */
using System.Collections.Generic;

public class StarResearchArchive
{
    public int mTodayIndex;                         // 今天已经研究队列顺序号(多少个星球已经研究)
    public int mResearchDay;                        // 上次研究的日期
    public BitFlag mFirstFlag = new BitFlag(128);
    public Dictionary<uint, int> mResearchTimes = new Dictionary<uint, int>();

    /// <summary>
    /// The count dictionary is assigned by reference, so both archives share it and count changes
    /// made through either show in both.
    /// </summary>
    public void CopyTo( StarResearchArchive rData )
    {
        rData.mFirstFlag = mFirstFlag;
        rData.mTodayIndex = mTodayIndex;
        rData.mResearchTimes = mResearchTimes;
        rData.mResearchDay = mResearchDay;
    }

    /// <summary>
    /// Leaves mResearchDay unchanged; ReFreshRecord below also resets the counts and the index but
    /// keeps the flags.
    /// </summary>
    public void Clear()
    {
        mTodayIndex = 0;
        mFirstFlag.Clear();
        mResearchTimes.Clear();
    }

    /// <summary>
    /// A star's first call stores 1; each later call adds one.
    /// </summary>
    public void AddTimes(uint nStarID)
    {
        if (mResearchTimes.ContainsKey(nStarID))
        {
            mResearchTimes[nStarID]++;
        }
        else
        {
            mResearchTimes.Add(nStarID, 1);
        }
    }

    public void ReFreshRecord()
    {
        mResearchTimes.Clear();
        mTodayIndex = 0;
    }

    public int GetTodayIndex()
    {
        return mTodayIndex;
    }

    public void SetTodayIndex(int index)
    {
        mTodayIndex = index;
    }

    public int GetResearchDay()
    {
        return mResearchDay;
    }

    public void SetResearchDay(int researchDay)
    {
        mResearchDay = researchDay;
    }

    public bool IsFlagOpen(int nFlagID)
    {
        return mFirstFlag.IsSetBit(nFlagID);
    }

    public void SetFlagOpen(int nFlagID)
    {
        mFirstFlag.SetBit(nFlagID, true);
    }
}
