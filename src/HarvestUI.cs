/*
 * Animates one harvest popup, showing the icon chosen by mCurType plus an amount label, rising
 * from its source. From a building it re-projects the building's position every frame and adds a
 * linear drift. For any other source it runs one TweenPosition over mTime and then destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvestUI : MonoBehaviour
{
	public List<UISprite> mSpriteLsit = new List<UISprite>();
	
	public UILabel mLabel;
	public float mfMotionX = 0;
	public float mfMotionY = 50;
	public float mfOffX = 0;
	public float mfOffY = 0;
	
	public float mTime = 1.5f;
	
	/// <summary>
	/// Also the index into mSpriteLsit; -1 (troops, buildings without a currency) shows no icon.
	/// </summary>
	public int mCurType; 	// 1 能源 2 矿石 3 金钱
	
	/// <summary>
	/// Only set while following a building; it is cleared for tween-driven popups.
	/// </summary>
	GameObject gameObj;
	long mBeginTime;
	
	float mSpeedX;
	float mSpeedY;
	
	void AnimationEnd()
	{
		Destroy(gameObject);
		// Destroy only takes effect at the end of the frame. Clearing gameObj stops the follow
		// branch of Update from running again in the same frame.
		gameObj = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// When the camera enters any overlook mode, the popup is removed at once.
		if (HomeCamera.Type == HomeCameraType.HomeCamera_Overlooking || 
			HomeCamera.Type == HomeCameraType.HomeCamera_Overlook ||
			HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle)
		{
			AnimationEnd();
		}
		
		//逐帧设置位置
		if (gameObj)
		{
			long mEndTime = (long)(mBeginTime + ((long)(mTime * 1000)));
			long nNowTime = TimeUtil.TickCount;
			if (nNowTime >= mEndTime)
			{
				AnimationEnd();
			}
			else
			{
				// Elapsed milliseconds since the start. Example: with mTime 1.5 and mfMotionY 50,
				// mSpeedY is 50/1500 per ms, so at 750 ms the popup sits 25 above the building's
				// projected point.
				int fTime = (int)(mTime * 1000) - (int)(mEndTime - nNowTime);
				Vector3 vPosition = GameTool.GetUI2DPosByWorld3DPos(gameObj.transform.localPosition, (int)mfOffX, (int)mfOffY);
				vPosition.x += fTime*mSpeedX;
				vPosition.y += fTime*mSpeedY;
				vPosition.z = 0;
				gameObject.transform.localPosition = vPosition;
			}
		}
	}
	
	public void AnimationBegin(GameObject Obj)
	{
		// The index check means values such as -1 or 4 show no icon without throwing.
		if (mCurType >= 0 && mCurType < mSpriteLsit.Count)
			mSpriteLsit[mCurType].gameObject.SetActive(true);
		mLabel.gameObject.SetActive(true);
		
		gameObj = Obj;
		Vector3 vPosition = GameTool.GetUI2DPosByWorld3DPos(gameObj.transform.localPosition, (int)mfOffX, (int)mfOffY);
		gameObject.transform.localPosition = new Vector3(vPosition.x, vPosition.y, 0);
		if (gameObj.GetComponent<BuildModelList>())
		{
			mBeginTime 	= TimeUtil.TickCount;
			mSpeedX = (float)mfMotionX/(mTime*1000);
			mSpeedY = (float)mfMotionY/(mTime*1000);
		}
		else
		{
			gameObj = null;
			gameObject.AddComponent<TweenPosition>();
			TweenPosition TP = gameObject.GetComponent<TweenPosition>();
			Vector3 vec = gameObject.transform.localPosition;
			Vector3 to = new Vector3(vec.x + mfMotionX, vec.y + mfMotionY, vec.z);
			
			TP.from = vec;
			TP.to = to;
			TP.eventReceiver = gameObject;
			TP.callWhenFinished = "AnimationEnd";
			TP.duration = mTime;
			TP.enabled = true;
			TP.Reset();
			TP.Play(true);
		}
	}
}
