/*
 * Records buff add and remove events and replays them in time order through a cursor. Callers
 * append with OnAddBuff and OnRemoveBuff, call SortList, then read CurrentEffectTime or
 * CurrentInfo and advance with MoveNext. Reset rewinds the cursor and keeps the events; Clean
 * discards them.
 */
using System;

public class BG_BuffEventArchive 
{
    public BG_BuffEventArchive()
    {
        Clean();
    }

    public void Clean()
    {
        if (mEventList != null)
        {
            mEventList.Clear();
        }
        else
            mEventList = new BuffEventList();
        mCurrentIdx = 0;
    }

    /* 重置 */
    public void Reset()
    {
        mCurrentIdx = 0;
    }

    public void OnAddBuff(uint buffID, uint releasePos, uint arrivePos, uint uTime)
    {
        BuffEventInfo eventInfo = new BuffEventInfo(buffID, releasePos, arrivePos, uTime, false);
        mEventList.Add(eventInfo);
    }

    public void OnRemoveBuff(uint buffID, uint arrivePos, uint uTime)
    {
        // Removal events carry release position 0.
        BuffEventInfo eventInfo = new BuffEventInfo(buffID, 0, arrivePos, uTime, true);
        mEventList.Add(eventInfo);
    }

    public void SortList()
    {
        mEventList.Sort(ComPare);
    }

    /// <summary>
    /// Orders by time, and at equal times removals come before additions. For example, add at 5,
    /// remove at 5 and add at 3 sort to add 3, remove 5, add 5. List.Sort is not stable, so events
    /// equal on both keys may swap.
    /// </summary>
    private int ComPare(BuffEventInfo buf1, BuffEventInfo buf2)
    {
        if (buf1.m_uTime < buf2.m_uTime)
            return -1;
        else if (buf1.m_uTime > buf2.m_uTime)
            return 1;
        if (buf1.m_IsFade == true && buf2.m_IsFade != true)
            return -1;
        else if (buf1.m_IsFade != true && buf2.m_IsFade == true)
            return 1;

        return 0;
    }

    //得到 当前生效的时间点
    public uint CurrentEffectTime()
    {
        if (mCurrentIdx < 0 || mCurrentIdx >= mEventList.Count)
        {
            // uint.MaxValue is returned past the end to mean there is no pending event, which sorts
            // after any real time.
            return uint.MaxValue;
        }
        return mEventList[mCurrentIdx].m_uTime;
    }

    /* 取得当前的数据 */
    public BuffEventInfo CurrentInfo()
    {
        if (mCurrentIdx < 0 || mCurrentIdx >= mEventList.Count)
            return null;
        return mEventList[mCurrentIdx];
    }

    /* 搜索下一个 Buff 进行 */
    public bool MoveNext()
    {
        // With two events the cursor goes 0 to 1 to 2, returning true each time; at 2 it stays put
        // and returns false.
        if (mCurrentIdx < 0 || mCurrentIdx >= mEventList.Count)
            return false;

        ++mCurrentIdx;
        return true;
    }

    public BuffEventList GetBuffEventList()
    {
        return mEventList;
    }

    private BuffEventList mEventList;
    private int mCurrentIdx;
}
