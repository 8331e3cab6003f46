/*
 * Slides this object's local position between from and to over Duration seconds. Update drives the
 * slide each frame once Move or InevrtMove arms it. Move snaps to from and plays toward to.
 * InevrtMove plays from to back toward from and then deactivates the object. When a run ends,
 * movefinish is invoked if it is set.
 */
using UnityEngine;

public class HeadEffect : MonoBehaviour
{
    public float Duration = 1f;

    /// <summary>
    /// 委托
    /// </summary>
    public delegate void OnMoveFinish();

    /// <summary>
    /// 是否正在移动
    /// </summary>
    bool mActive;

    /// <summary>
    /// 从起始位置到目标位置
    /// </summary>
    public Vector3 from;
    public Vector3 to;

    /// <summary>
    /// 是否反向移动
    /// </summary>
    public bool inevrt;

    /// <summary>
    /// 起始位置时间
    /// </summary>
    bool mStarted;
    float mStartTime;

    float mfactor;
    bool mIsHide;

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

    public Vector3 position
    {
        get { return cachedTransform.localPosition; }
        set { cachedTransform.localPosition = value; }
    }

    public OnMoveFinish movefinish;

    void Update()
    {
        if (!mActive) return;
        float delta = Time.deltaTime;
        float time = Time.time;

        if (!mStarted)
        {
            mStarted = true;
            // The end time is fixed on the first armed frame, so a run lasts Duration seconds of
            // Time.time from that frame.
            mStartTime = time + Duration;
        }
       
        // Advance the play factor
        float fade = 1f / Duration;
        // Example: with Duration 0.5 and a 0.1 s frame, each frame adds 0.2. The clamp holds the
        // factor at 1 once it overshoots.
        mfactor += fade * delta;
        mfactor = Mathf.Clamp01(mfactor);
        // Finished the animation
        if (time >= mStartTime)
        {
            mActive = false;
            if (mIsHide)
            {
                gameObject.SetActive(false);
            }
            if (movefinish != null)
            {
                movefinish();
            }
            // The finishing frame returns before writing a position, so the last position written
            // comes from the previous frame's factor.
            return;
        }
        if (inevrt)
        {
           cachedTransform.localPosition = to * (1 - mfactor) + from * mfactor;
        }
        else
        {
          cachedTransform.localPosition = from * (1 - mfactor) + to * mfactor;
        }
    }

    public void Move()
    {
        Reset();
        mActive = true;
        inevrt = false;
        mIsHide = false;
        mStarted = false;
        mfactor = 0;
    }

    public void InevrtMove()
    {
        mActive = true;
        inevrt = true;
        // Only the reverse run hides the object when it completes, and unlike Move it does not
        // snap to a start point first.
        mIsHide = true;
        mStarted = false;
        mfactor = 0;
    }

    public void Reset()
    {
        cachedTransform.localPosition = new Vector3(from.x,from.y,from.z);
    }
}
