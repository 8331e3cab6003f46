/*
 * Queues big-skill banners and plays them one at a time. AddNewBar creates a bar from a spell's
 * label entry and enqueues it. Update starts the head of the queue and advances it by scaled frame
 * time, and each bar's end callback dequeues it. skillShoutEnd fires when the queue becomes empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BigSkillManager : MonoBehaviour {
    public GameObject skillBarMoudle;
    public SimpleCallBack skillShoutEnd;

    private BigSkillBar mCurrentBar;
    private GameObject objCache;
    private GameObject ObjectCache
    {
        get
        {
            if (objCache == null)
            {
                objCache = gameObject;
            }
            return objCache;
        }
    }

    private Queue<BigSkillBar> mQueue = new Queue<BigSkillBar>();

    public void AddNewBar(int skillID)
    {
        SpellField field = Table<SpellField>.GetField(skillID);

        // Spells with no label make no bar. The label is split on ':' into an atlas key and a
        // sprite name, so it needs both parts.
        if (string.IsNullOrEmpty(field.bigSkillLabelDic))
        {
            return;
        }

        GameObject bar = NGUITools.AddChild(ObjectCache, skillBarMoudle);
        BigSkillBar script = bar.GetComponent<BigSkillBar>();

        string[] str = field.bigSkillLabelDic.Split(':');
        script.SetSprite(BattlePlayer.GetBigSkillAtlas(str[0]), str[1]);
        script.callBack = new SimpleCallBack(PlayEnd);
        mQueue.Enqueue(script);
    }

    void Update()
    {
        if (mQueue.Count > 0)
        {
            // After a bar destroys itself, Unity's equality check reports the destroyed reference
            // as null, so the next frame picks up the new head. Starting a bar uses up its frame,
            // and progress begins on the next one.
            if (mCurrentBar == null)
            {
                mCurrentBar = mQueue.Peek();
                mCurrentBar.Play();
            }
            else
            {
                // Scaled by BattlePlayer.RealPlaySpeed so banners follow the battle's play speed.
                mCurrentBar.UpdateProc(Time.deltaTime * BattlePlayer.RealPlaySpeed);
            }
        }
    }

    /// <summary>
    /// Runs from the bar's callback just before the bar destroys itself. The finished bar is still
    /// the queue head, so Dequeue removes exactly that bar.
    /// </summary>
    private void PlayEnd()
    {
        mQueue.Dequeue();

        
        if (mQueue.Count == 0 && skillShoutEnd != null)
        {
            skillShoutEnd();
        }
    }
}
