/*
 * A background sprite that fades in and out with a TweenAlpha when its panel is shown or hidden.
 * Hiding only runs the reverse fade. AnimationEnd then deactivates the object, or fades it back in
 * if the FunBtnList panel is still active.
 */
using UnityEngine;  

public class FunBackgroundUI : HomeUIBase
{
	public bool bShow = false;
	public TweenAlpha mAlpha;
	public float fFrom;
	public float fTo = 1;
	public UISprite mSprite;
	
	public override HomeUIType GetUIType()  
	{
		return HomeUIType.FunBackgUI;
	}

	public override void SetActive (bool active)
	{
		bShow = active;
		
		if (bShow)
		{
			// The sprite alpha is set to fFrom before the tween starts, so each fade-in begins
			// from the start value.
			mSprite.alpha = fFrom;
			mAlpha.from = fFrom;
			mAlpha.to = fTo;
			gameObject.SetActive(true);
		}
		else
		{
			mAlpha.from = fTo;
			mAlpha.to = fFrom;
		}
		
		mAlpha.enabled = true;
		mAlpha.Reset();
		mAlpha.Play(true);
	}
	
	public override bool Active ()
	{
		return gameObject.activeSelf;
	}

	public override void RefreshUI ()
	{

	}
	
	/// <summary>
	/// This acts only after a fade-out. A fade-in ending does nothing here.
	/// </summary>
	void AnimationEnd()
	{
		if (false == bShow)
		{
			if (false == HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList).Active ())
			{
				gameObject.SetActive(false);
			}
			else
			{
				SetActive(true);
			}
		}
	}
}
