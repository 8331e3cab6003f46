/*
 * Shows one talk bubble through static fields. Say stores the words and position, locks, and opens
 * the talk UI; the new instance's Start reads them and releases the lock, so Say calls made in
 * between are dropped.
 */
using UnityEngine;

public class CommanderTalkTip : MonoBehaviour 
{
	public UILabel TalkLb;
	public float uiDepth = -10;

	public static string mWords = string.Empty;
	public static Vector3 mShowPos = Vector3.zero;
	public static bool mLoadingLock = false;

	public static void Say(string str, Vector3 pos)
	{
		//防止瞬间大量点击报错
		if (mLoadingLock)
		{
			return;
		}

		mWords = str;
		mShowPos = pos;
		mLoadingLock = true;
		UIMgr.GetInstence().ShowUI(PathConfig.CommanderTalkUI);
	}

	// Use this for initialization
	void Start () 
	{
		SetTalkField();

		mLoadingLock = false;
	}

	void OnDisable()
	{
	}

	void SetTalkField()
	{
		TalkLb.text = mWords;
		transform.position = mShowPos;

		Vector3 lp = transform.localPosition;
		// After placing at the world position, only the local z is replaced by uiDepth.
		lp.z = uiDepth;
		transform.localPosition = lp;
	}

	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.CommanderTalkUI);
		mLoadingLock = false;
	}
}
