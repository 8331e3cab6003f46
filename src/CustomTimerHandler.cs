/*
 * Runs delayed and repeating callbacks from a per-frame tick. A CustomTimer holds its callback
 * set, delay, repeat interval and an elapsed counter. CustomTimerHandler keeps timers still
 * waiting out their delay apart from timers that repeat, and UpdateProc advances both sets by the
 * frame's delta. A timer whose delay has elapsed fires once, then moves to the repeating set only
 * if its repeat time is positive. Callbacks run only after a set has been scanned, so they can add
 * or remove timers while no set is being enumerated.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class SimpleCallBackSet : HashSet<SimpleCallBack>
{
    public SimpleCallBackSet()
        : base()
    {
    }
    /// <summary>
    /// Adds in place and returns the same set, so `timer.CallBacks += cb` keeps the existing
    /// instance; a callback already present is left as is.
    /// </summary>
    public static SimpleCallBackSet operator +(SimpleCallBackSet mCallBackSet, SimpleCallBack b)
    {
        if (mCallBackSet.Contains(b))
        {
            return mCallBackSet;
        }
        mCallBackSet.Add(b);
        return mCallBackSet;
    }
}

public class CustomTimer
{
    /// <summary>
    /// Elapsed time since the timer was added or last fired; UpdateProc adds each delta and resets
    /// it to zero on firing.
    /// </summary>
    public float mTimeCounter = 0f;
    private float mRepeatTime = 0f;
    private float mDelayTime = 0f;
    private bool m_1stFlag = false;
    private SimpleCallBackSet mCallBackSet = new SimpleCallBackSet();

    public SimpleCallBackSet CallBacks
    {
        set
        {
            mCallBackSet = value;
        }
        get
        {
            return mCallBackSet;
        }
    }
    public float RepeatTime
    {
        set
        {
            mRepeatTime = value;
        }
        get
        {
            return mRepeatTime;
        }
    }
    public float DelayTime
    {
        set
        {
            mDelayTime = value;
        }
        get
        {
            // After the first firing the delay reads as zero, so re-adding an already fired timer
            // puts it straight into the repeating set.
            if (m_1stFlag)
            {
                return 0f;
            }
            return mDelayTime;
        }
    }
    public void ActiveCallBacks()
    {
        m_1stFlag = true;
        foreach (SimpleCallBack mCallBack in mCallBackSet)
        {
            if (mCallBack != null)
            {
                mCallBack();
            }
        }
    }
}

public class CustomTimerHandler
{
    private HashSet<CustomTimer> mPreTimers = new HashSet<CustomTimer>();
    private HashSet<CustomTimer> mProTimers = new HashSet<CustomTimer>();
    private bool syncLock = false;
    public void AddTimer(CustomTimer newT)
    {
        if (newT.DelayTime > 0f)
        {
            mPreTimers.Add(newT);
        }
        else
        {
            mProTimers.Add(newT);
        }
    }
    public void RemoveTimer(CustomTimer delT)
    {
        if (mPreTimers.Contains(delT))
        {
            mPreTimers.Remove(delT);
        }
        if (mProTimers.Contains(delT))
        {
            mProTimers.Remove(delT);
        }
    }
    public void UpdateProc(float deltaT)
    {
        // Makes a nested call, such as one from a callback, return at once while a tick is in
        // progress.
        if (syncLock == true)
            return;
        syncLock = true;
        List<CustomTimer> updatePreDelProList = null;
        List<CustomTimer> updtTimerList = new List<CustomTimer>();

        foreach (CustomTimer ct in mPreTimers)
        {
            ct.mTimeCounter += deltaT;
            // Example: delay 2, repeat 1 and ticks of 0.5 fire on the fourth tick and then every
            // second tick. The move into the repeating set waits until after that set's pass, so
            // no timer fires twice in one tick.
            if (ct.mTimeCounter >= ct.DelayTime)
            {
                updtTimerList.Add(ct);
                ct.mTimeCounter = 0f;
                if (updatePreDelProList == null)
                    updatePreDelProList = new List<CustomTimer>();
                updatePreDelProList.Add(ct);
            }
        }
        for (int k = 0; k < updtTimerList.Count; k++)
        {
            if (updtTimerList[k] != null)
                updtTimerList[k].ActiveCallBacks();
        }
        updtTimerList.Clear();
        foreach (CustomTimer ct in mProTimers)
        {
            ct.mTimeCounter += deltaT;
            if (ct.mTimeCounter >= ct.RepeatTime)
            {
                updtTimerList.Add(ct);
                ct.mTimeCounter = 0f;
            }
        }

        for (int k = 0; k < updtTimerList.Count; k++)
        {
            if (updtTimerList[k] != null)
                updtTimerList[k].ActiveCallBacks();
        }
        updtTimerList.Clear();

        if (updatePreDelProList != null)
        {
            foreach (CustomTimer ct in updatePreDelProList)
            {
                mPreTimers.Remove(ct);
                if (ct.RepeatTime > 0f)
                    mProTimers.Add(ct);
            }
        }
        syncLock = false;
    }
    public void Clear()
    {
        mPreTimers.Clear();
        mProTimers.Clear();
    }
};
