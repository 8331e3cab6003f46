/*
 * A pooled floating number. ShowDamage sets the text, places it at a position with optional random
 * jitter, shifts each position tween by that point and plays the first two tweens. When
 * mActiveHideAnm finishes the remaining tweens play, and when mDoClean finishes the object goes
 * back to BattleObjectCache and is deactivated. Vec3Pair holds a tween's original start and end
 * offsets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;




public class Vec3Pair
{
    public Vector3 mFrom;
    public Vector3 mTo;

    public Vec3Pair(Vector3 vFrom, Vector3 vTo)
    {
        this.mFrom = vFrom;
        this.mTo = vTo;
    }
}

public class DamageNumber : MonoBehaviour {
	
	public UITweener	mDoClean;
	public UITweener	mActiveHideAnm;
	public UILabel		mText;
	public UITweener[]	mAnmList;
	
	private bool	mInitPos = false;
	
	public float mRandX = 1f;
	public float mRandY = 1f;
    public float wakeUpDelay = 0.5f;

    /// <summary>
    /// Offsets are captured once from the prefab's position tweens, so each reuse starts from the
    /// original values rather than the last shifted ones.
    /// </summary>
    private List<Vec3Pair> mList = new List<Vec3Pair>();

	private void Init()
	{
		// NGUI tweens call the named method on eventReceiver when they finish, so these strings
		// must match HideAnm and AnmEnd.
		mDoClean.eventReceiver = gameObject;
		mDoClean.callWhenFinished = "AnmEnd";
		
		mActiveHideAnm.eventReceiver = gameObject;
		mActiveHideAnm.callWhenFinished = "HideAnm";
		
		if( !mInitPos )
		{
			mInitPos = true;

			for( int i = 0; i < mAnmList.Length; ++i )
			{
				TweenPosition tp = mAnmList[i] as TweenPosition;
				if( tp != null )
				{
                    Vec3Pair pair = new Vec3Pair(tp.from, tp.to);
                    mList.Add(pair);
				}
			}
		}
	}
	
	public void ShowDamage(string str, Vector3 vPos,bool rand)
	{
		Init();
		gameObject.SetActive( false );
		
		UILabel lb = mText.GetComponent<UILabel>();
		lb.text = str;

        Vector3 ret;
        if (rand)
        {
            // Float Random.Range includes both ends, so the jitter lies within 0..mRandX and
            // 0..mRandY, only upward and to the right.
            ret = vPos + new Vector3(UnityEngine.Random.Range(0, mRandX), UnityEngine.Random.Range(0, mRandY), 0);
        }
        else
        {
            ret = vPos;
        }

        transform.localPosition = ret;

		int index = 0;
		// index walks the same TweenPosition entries in the same order as Init, keeping each tween
		// paired with its own stored offsets. Example: stored from (0,0,0) and to (0,40,0) at ret
		// (100,20,0) become from (100,20,0) and to (100,60,0).
		for( int i = 0; i < mAnmList.Length; ++i )
		{
			TweenPosition tp = mAnmList[i] as TweenPosition;
			if( tp != null )
			{
                Vec3Pair tempPos = mList[index++];
                 tp.from = tempPos.mFrom + ret;
                 tp.to = tempPos.mTo + ret;
			}
		}

        gameObject.SetActive(true);

		// mAnmList needs at least two entries: the first two are the show tweens, and the rest
		// start in HideAnm.
		for( int i = 0; i < 2; ++i )
		{
			mAnmList[i].Reset();
			mAnmList[i].Play( true );
		}
	}

    private void DamageLogic()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < 2; ++i)
        {
            mAnmList[i].Reset();
            mAnmList[i].Play(true);
        }
    }
	
	private void HideAnm()
	{
		for( int i = 2; i < mAnmList.Length; ++i )
		{
			mAnmList[i].Reset();
			mAnmList[i].Play( true );
		}
	}
	
	private void AnmEnd()
	{
        BattleObjectCache.Inst.FreeObject(gameObject);
		gameObject.SetActive( false );
	}
}
