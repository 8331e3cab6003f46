/*
 * Plays a short pop on a building model. TweenRotFrom grows it from its rest scale by 0.1 or 0.2
 * per axis. When that tween ends, ScaleAnimationEnd runs TweenRotTo to shrink it back.
 * mbScaleAiman is true only while it grows, which blocks a second TweenRotFrom.
 */
using UnityEngine;

//建造建筑动画
public class BuildObjTween : MonoBehaviour 
{
    public int mFlyTabID = -1;//飞行物表ID
    public int mFlyIndex = -1;
 	private bool mbScaleAiman;
	private TweenScale mTweenScale;

	public Vector3 mScale = new Vector3(0.5f,0.5f,0.5f);

	public float mScaleAimanTime = 0.2f;
	private Vector3 mInitScale = Vector3.zero;

	void Start () 
	{
        // The scale captured here is the rest scale both tweens return to.
        mInitScale = this.gameObject.transform.localScale;
	}

    void ScaleAnimationEnd()
    {
		if (mbScaleAiman)
		{
			TweenRotTo();
		}
	}

    public void TweenRotFrom(int nTabID)
    {
        if (mbScaleAiman)
        {
            return;
        }
        InitTweenRot();
        BulidField buliderTab = HomeTabLogic.GetBuildTab(nTabID);
        // Footprints over 4 cells grow less: 3 by 2 is 6 and gets 0.1, while 2 by 2 gets 0.2.
        if (buliderTab.mRowX * buliderTab.mRowY > 4)
        {
            mScale = new Vector3(0.1f, 0.1f, 0.1f);
        }
        else
        {
            mScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        mTweenScale.from = mInitScale;
        mTweenScale.to = mInitScale + mScale;
        mTweenScale.enabled = true;
        mTweenScale.Reset();
        mTweenScale.Play(true);
        mbScaleAiman = true;
    }

	public void TweenRotTo()
	{
        InitTweenRot();
        mTweenScale.from = this.gameObject.transform.localScale;
        mTweenScale.to = mInitScale;
        mTweenScale.enabled = true;
        mTweenScale.Reset();
        mTweenScale.Play(true);
		mbScaleAiman = false;
	}

	private void  InitTweenRot()
	{		
		if (mTweenScale == null)
		{
			if(this.gameObject.GetComponent<TweenScale>() == null){
				this.gameObject.AddComponent<TweenScale>();
			}
			this.mTweenScale = this.gameObject.GetComponent<TweenScale>();
		}

		mTweenScale.duration = mScaleAimanTime;
		mTweenScale.eventReceiver = this.gameObject;
		// When the tween finishes it calls ScaleAnimationEnd by name on this object, which chains
		// the shrink after the grow.
		mTweenScale.callWhenFinished = "ScaleAnimationEnd";
	}

}
