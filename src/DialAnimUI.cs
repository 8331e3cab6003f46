/*
 * Steps a highlight around a ring of GameObjects, keeping one active at a time, first speeding up
 * and then slowing down so that it stops on a chosen index, like a spinning dial. Play(list,
 * index) stores the ring, makes one cloned AudioSource per object and calls Play(index), which
 * works out the total number of steps. Update then advances one step each time TimeUtil.TickCount
 * passes the scheduled time, and calls onFinished once the step count is used up with the target
 * lit. OnDisable resets all state, including the list and the callback, so Play(list, index) has
 * to be called again afterward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialAnimUI : MonoBehaviour
{
    public delegate void OnFinished();

    public AudioSource mAudioSource;
    public List<GameObject> mObjList = new List<GameObject>();
    public float mTIme = 3;
    public float mFixedTime = 0.1f;
    public float mDifFixedTime = 0.01f;
    public int mCount = 100;
    public int mEndCount = 3;
    public OnFinished onFinished;

    private bool mbPlaye = false;
    private long mAnimTime = 0;
    private int mAnimIndex = 0;
    private uint mEndAniTime = 0;
    private int mAnimCount = 0;
    private int tempCount = 0;
    private List<AudioSource> mAudioSourceList = new List<AudioSource>();
    private int mnIndex = -1;

    private int mQuickIndex = 1;
    private int mSlowIndex = 1;

    void OnDisable()
    {
        Reset();
    }

    void Update()
    {
        if (!mbPlaye)
            return;
        if (TimeUtil.TickCount >= mAnimTime)
        {
            // This is the acceleration phase: the delay shrinks by mDifFixedTime per step and is
            // floored at 0.05s. With the defaults of 0.1 and 0.01 it runs 0.09, 0.08 and so on
            // down to 0.05.
            float fTime = mFixedTime - mQuickIndex * mDifFixedTime;
            if (fTime <= 0.05f)
            {
                fTime = 0.05f;
            }
            // The last 20% of steps decelerate: mQuickIndex stops growing, and mSlowIndex adds
            // back mDifFixedTime per step until the delay reaches mFixedTime. For example, a
            // tempCount of 102 starts slowing at step 81.
            if (mAnimCount >= Mathf.FloorToInt(tempCount * 0.8f))
            {
                fTime += mSlowIndex * mDifFixedTime;
                if (fTime >= mFixedTime)
                {
                    fTime = mFixedTime;
                }
                else
                {
                    mSlowIndex++;
                }

                int nValue = tempCount - mAnimCount;
                if (nValue <= mEndCount)
                {
                    // The final mEndCount steps last longer than mFixedTime. With the defaults, 3
                    // steps left gives 0.1*(1+1*5*0.01)=0.105s, and 1 step left gives 0.115s.
                    fTime = mFixedTime + mFixedTime * ((mEndCount + 1 - nValue) * 5 * mDifFixedTime);
                }
            }
            else
            {
                mQuickIndex++;
            }
            // The delay is in seconds and is scaled by 1000 before it is added to TickCount.
            mAnimTime = TimeUtil.TickCount + (long)(1000 * fTime);
            mObjList[mAnimIndex++].SetActive(false);
            if (mAnimIndex >= mObjList.Count)
            {
                mAnimIndex = 0;
            }
            mObjList[mAnimIndex].SetActive(true);
            mAnimCount++;

            PlaySound(mAnimIndex);
        }

        // Playback stops only when the step budget is used up and the lit object is also the
        // target; Play sizes tempCount so that both happen together.
        if (mAnimCount >= tempCount && mAnimIndex == mnIndex)
        {
            mbPlaye = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    void Reset()
    {
        mnIndex = -1;
        mbPlaye = false;
        mAnimTime = 0;
        mAnimIndex = 0;
        mQuickIndex = 1;
        mSlowIndex = 1;
        mEndAniTime = 0;
        mAnimCount = 0;
        tempCount = 0;
        mObjList = new List<GameObject>();
        onFinished = null;
    }

    public void Play(List<GameObject> list, int nIndex)
    {
        mObjList = list;
        CreateAudioSource();
        Play(nIndex);
    }

    public void Play(int nIndex)
    {
        if (mObjList.Count <= 0)
            return;

        foreach (var obj in mObjList)
        {
            obj.SetActive(false);
        }
        mQuickIndex = 1;
        mSlowIndex = 1;
        mAnimCount = 0;
        mEndAniTime = Player.GetCurServerTime() + (uint)mTIme;
        mnIndex = nIndex;
        mbPlaye = true;
        mAnimTime = TimeUtil.TickCount + (long)(1000 * mFixedTime);
        mAnimIndex = 0;
        mObjList[mAnimIndex].SetActive(true);

        PlaySound(mAnimIndex);

        tempCount = mCount;
        // Adjusts the step count so that tempCount mod the list size equals nIndex, which makes
        // the last step, counted from index 0, land on nIndex. For example, with mCount 100 and 8
        // objects, 100%8=4: nIndex 6 gives 102, and nIndex 0 gives 96.
        int nNum = tempCount % mObjList.Count;
        if (nNum != nIndex)
        {
            // A remainder of 0 takes off one lap minus nIndex: 96 steps over 8 objects with nIndex
            // 3 gives 91.
            if (nNum == 0)
            {
                tempCount -= mObjList.Count - nIndex;
            }
            else
            {
                if (nNum < nIndex)
                {
                    tempCount += (nIndex - nNum);
                }
                else
                {
                    tempCount -= (nNum - nIndex);
                }
            }
        }
    }

    private void CreateAudioSource()
    {
        if (null == mAudioSource)
            return;
        // Clones made by earlier calls are reused, and only enough new ones are added for a longer
        // list. PlaySound indexes this list by object index, so it must be at least as long as
        // mObjList.
        int nNum = mObjList.Count - mAudioSourceList.Count;
        for (int i = 0; i < nNum; i++)
        {
            AudioSource source = UnityEngine.Object.Instantiate(mAudioSource) as AudioSource;
            mAudioSourceList.Add(source);
        }
    }

    private void PlaySound(int nIndex)
    {
        // There is no sound when no template AudioSource was assigned, because then no clones were
        // made.
        if (mAudioSourceList.Count <= 0)
            return;
        mAudioSourceList[nIndex].enabled = true;
        mAudioSourceList[nIndex].playOnAwake = true;
        mAudioSourceList[nIndex].audio.Play();
    }
}
