/*
 * Fills a slider with elapsed time over a fixed duration. Init sets the duration and stops the
 * bar, BeginProgress starts timing from Time.time, and Update writes elapsed divided by duration
 * each frame until the elapsed time passes the duration.
 */
using UnityEngine;

public class StarRsIngPrgressBar : MonoBehaviour
{
    public UISlider mSlider;

    private float mMaxTime;
    private bool mbStart;
    private float mStartTime;
    private float mCurProgressTime;

    void Update()
    {
        if (this.mbStart)
        {
            this.mCurProgressTime = Time.time -this.mStartTime;
            // The frame that passes mMaxTime still writes its value, so the slider can end
            // slightly above 1; with a max of 5, an elapsed 2.5 gives 0.5.
            if (mCurProgressTime >this.mMaxTime)
            {
                this.mbStart = false;
            }
            this.ModifyTime(mCurProgressTime);
        }
    }

    public void Init(float maxTime)
    {
        this.mMaxTime = maxTime;
        this.mStartTime = 0;
        this.mCurProgressTime = 0;
        this.mbStart = false;
    }

    public void BeginProgress()
    {
        this.mbStart = true;
        this.mStartTime = Time.time;
    }

    public void StropProgress()
    {
        this.mbStart = false;
    }

    public float GetCurProgressTime()
    {
        return this.mCurProgressTime;
    }

    private void ModifyTime(float amount)
    {
        // A duration of zero or less leaves the slider unchanged.
        if (mMaxTime > 0)
        {
            this.mSlider.sliderValue = amount / mMaxTime;
        }
    }
}
