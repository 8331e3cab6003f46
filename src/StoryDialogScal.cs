/*
 * Moves this object's local scale from from to to over Duration seconds once Scale() is called. It
 * uses the same per-frame factor scheme as the other story tweens. On completion it requires a
 * StoryDialog on its grandparent, reports through it that the story is finished, and hides the
 * dialog UI.
 */
using UnityEngine;

public class StoryDialogScal : IgnoreTimeScale
{

    Transform mTrans;
    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }
   
    bool mIsScall; 
    bool mStarted;
    float mStartTime;

    float mfactor;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float Duration = 1f;

    void Update()
    {
        if (!mIsScall) return;

        float delta = Time.deltaTime;
        float time = Time.time;

        if (!mStarted)
        {
            mStarted = true;
            // Example: Duration 0.25 at 60 frames per second adds about 0.067 per frame, reaching
            // 1 in about 15 frames.
            mStartTime = time + Duration;
        }

        // Advance the play factor
        float fade = 1f / Duration;
        mfactor += fade * delta;
        mfactor = Mathf.Clamp01(mfactor);

        cachedTransform.localScale = from * (1 - mfactor) + to * mfactor;
        // Finished the animation
        if (time >= mStartTime)
        {
            mIsScall = false;
            GameObject Obj = gameObject.transform.parent.gameObject;
            GameObject Dialog = Obj.transform.parent.gameObject;
            Dialog.GetComponent<StoryDialog>().ProssScaleFinish();

            //隐藏
            Dialog.GetComponent<StoryDialog>().DestoryDialogPrefab();
        }
    }

    public void Scale()
    {
        mIsScall = true;
        mStarted = false;
        mfactor = 0;
        
    }
   
}
