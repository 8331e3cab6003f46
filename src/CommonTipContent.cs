/*
 * Runs one tip panel through a frame-driven state machine: slide in and fade in, hold, fade out,
 * then report completion once. BeginLogic resets the panel and starts step 1, and Update advances
 * mStepId from 1 to 5. Step 5 matches no case, so the panel sits idle until its owner destroys it.
 * SetSpeedDisappear cuts the hold short and makes the fade-out use the faster alphaMove rate.
 */
using UnityEngine;

public class CommonTipContent : MonoBehaviour
{	
	public UISprite bgSprite;
	public UILabel txtLabel;

	public UIAnchor anchor;

	public float startOffset = 0.0f;
	public float endOffset = 0.0f;

	public float moveSpeed = 0.0f;

	public float alphaNormal = 0.0f;
	public float alphaMove = 0.0f;

	public int remainTime;
	
	public delegate void OnHideCallBack(GameObject obj, CommonTipContent script);
	OnHideCallBack mCallBack = null;

	bool mbIsSpeedDisappear = false;
    int mStepId = 0;
    ulong mTimeEnd = 0;

	void Start()
	{
		gameObject.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;
	}

    public void BeginLogic(string str)
    {
        txtLabel.text = str;
        SetOffset(startOffset);
        SetAlpha(0.0f);

        mStepId = 1;
        gameObject.SetActive(true);
    }

    public void SetSpeedDisappear()
    {
        mbIsSpeedDisappear = true;
    }

    public void SetDisappearCallBack(OnHideCallBack fun)
    {
        mCallBack = fun;
    }

    void Update()
    {
        Logic();
    }
    
    /// <summary>
    /// Logic is done here
    /// </summary>
	void Logic()
	{
		switch(mStepId)
		{
			case 1:
				Step1();
				break;

			case 2:
				Step2();
				break;

			case 3:
				Step3();
				break;

			case 4:
				Step4();
				break;
			default:
				break;
		}
	}

	void Step1()
	{
		// SetOffset and SetAlpha return false once their value is clamped at a bound, so step 2
		// begins only when both have reached their limits.
		bool isOffsetEnd = SetOffset(GetOffset() + moveSpeed);
		bool isAlphaEnd = SetAlpha(GetAlpha() + alphaMove);

		if (isOffsetEnd == false && isAlphaEnd == false)
		{
			mStepId = 2;	
		}
	}

	void Step2()
	{
		if (mbIsSpeedDisappear)
		{
			mStepId = 3;
			return;
		}
        // The hold deadline is fixed on the first step-2 frame; with remainTime 3 the hold ends
        // 3000 ticks later.
        if (mTimeEnd == 0)
        {
            mTimeEnd = (ulong)TimeUtil.TickCount + (ulong)(remainTime * 1000);
        }
        if (mTimeEnd < (ulong)TimeUtil.TickCount)
        {
            mStepId = 3;
            return;
        }
	}

	void Step3()
	{
		float alphaValue = alphaNormal;
		if (mbIsSpeedDisappear)
		{
            alphaValue = alphaMove;
		}

		if (SetAlpha(GetAlpha() - alphaValue) == false)
		{
			mStepId = 4;
		}
	}

	void Step4()
	{
		OnEnd();

		mStepId = 5;
	}

	/// <summary>
	/// Without a registered callback, the end is reported to the CommonTip found on the
	/// PublicinfoUI object, and is silently dropped if either of them is missing.
	/// </summary>
	void OnEnd()
	{
		if (mCallBack != null)
		{
			mCallBack(gameObject, this);
		}
		else
		{			
			GameObject commonTip = UIMgr.GetInstence().GetUIObject(PathConfig.PublicinfoUI);
			if (commonTip == null)
				return;			
			CommonTip script = commonTip.GetComponent<CommonTip>();
			if (script == null)
				return;								
			script.OnShowEnd(gameObject, this);
		}	
	}

	/// <summary>
	/// Clamps the value to the range from startOffset to endOffset, and changes only the vertical
	/// anchor offset.
	/// </summary>
	bool SetOffset(float fvalue)
	{
		bool ret = true;
		if (fvalue < startOffset)
		{
			fvalue = startOffset;
			ret = false;
		}
		else if ( fvalue > endOffset)
		{
			fvalue = endOffset;
			ret = false;
		}
        anchor.relativeOffset.Set(anchor.relativeOffset.x, fvalue);
		return ret;
	}

	float GetOffset()
	{
		return anchor.relativeOffset.y;
	}

	/// <summary>
	/// Sets the label and the background together because GetAlpha reads only the label; the value
	/// is clamped to 0..1.
	/// </summary>
	bool SetAlpha(float alpha)
	{
		bool ret = true;
		if (alpha < 0)
		{
			alpha = 0.0f;
			ret = false;
		}
		else if (alpha > 1)
		{
			alpha = 1.0f;
			ret = false;
		}
		
		txtLabel.alpha = alpha;
		bgSprite.alpha = alpha;

		return ret;
	}

	float GetAlpha()
	{
		return txtLabel.alpha;
	}
}
