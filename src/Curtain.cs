/*
 * Static fade-to-black controller. It creates the CurtainUI prefab under the UI camera on first
 * use and tracks the shown state in mCurtainShow, so a show while shown or a hide while hidden is
 * ignored. At most one show callback and one hide callback are pending; CurtainUI calls ShowEnd or
 * HideEnd when its tween finishes, and those run and clear them. Registering a callback while one
 * is pending logs a warning and replaces it.
 */
using System;
using System.Reflection;
using UnityEngine;

public class Curtain
{
	public delegate void CurtainCallBack();

	private static CurtainUI mCurtainUI;

	private static GameObject mCurtainObj;

	public TweenAlpha mTweenAlpha;

	private static string mCurtainDir = "Module/Common/Curtain/CurtainUI";

	private static Curtain.CurtainCallBack cbShowCallBack;

	private static Curtain.CurtainCallBack cbHideCallBack;

	/// <summary>
	/// Describes the caller of the pending show callback, used only in the conflict warning.
	/// </summary>
	private static string stackStrcbShowCallBack;

	private static string stackStrcbHideCallBack;

	private static bool mCurtainShow;

	/// <summary>
	/// Places the curtain at z -700 under the UI camera and leaves it inactive until a show. A
	/// missing CurtainUI component is logged, not thrown.
	/// </summary>
	private static void Init()
	{
		Curtain.mCurtainObj = (UnityEngine.Object.Instantiate(Resources.Load(Curtain.mCurtainDir)) as GameObject);
		Curtain.mCurtainObj.transform.parent = Game.UICameraTransform;
		Curtain.mCurtainObj.transform.localScale = Vector3.one;
		Curtain.mCurtainObj.transform.localPosition = new Vector3(0f, 0f, -700f);
		Curtain.mCurtainUI = Curtain.mCurtainObj.GetComponent<CurtainUI>();
		if (Curtain.mCurtainUI == null)
		{
			UnityEngine.Debug.LogError("黑幕读取失败 路径 " + Curtain.mCurtainDir);
		}
		Curtain.mCurtainObj.SetActive(false);
	}

	/// <summary>
	/// The finish message goes straight to callBackObj's method, so cbShowCallBack and ShowEnd are
	/// not used on this path.
	/// </summary>
	public static void ShowCurtain(GameObject callBackObj, string callBackFun)
	{
		if (Curtain.mCurtainShow)
		{
			return;
		}
		Curtain.mCurtainShow = true;
		if (Curtain.mCurtainUI == null)
		{
			Curtain.Init();
		}
		Curtain.mCurtainUI.Show(callBackObj, callBackFun);
	}

	public static void ShowCurtain(Curtain.CurtainCallBack curtainCallBack)
	{
		if (Curtain.mCurtainShow)
		{
			return;
		}
		Curtain.mCurtainShow = true;
		if (Curtain.mCurtainUI == null)
		{
			Curtain.Init();
		}
		// Only a warning: the old callback is overwritten and never runs.
		if (Curtain.cbShowCallBack != null && curtainCallBack != null)
		{
			UnityEngine.Debug.LogWarning("Show Curtain Events Conflict \n上次调用：\n" + Curtain.stackStrcbShowCallBack + "\n本次调用：\n" + curtainCallBack.Method.DeclaringType.ToString() + ":" + curtainCallBack.Method);
		}
		// The caller is recorded only when a callback is given.
		Curtain.stackStrcbShowCallBack = (curtainCallBack == null) ? string.Empty : (curtainCallBack.Method.DeclaringType.ToString() + ":" + curtainCallBack.Method);
		Curtain.cbShowCallBack = curtainCallBack;
		Curtain.mCurtainUI.Show();
	}

	public static void HideCurtain(Curtain.CurtainCallBack curtainCallBack)
	{
		if (!Curtain.mCurtainShow)
		{
			return;
		}
		Curtain.mCurtainShow = false;
		if (Curtain.mCurtainUI == null)
		{
			Curtain.Init();
		}
		if (Curtain.cbHideCallBack != null && curtainCallBack != null)
		{
			// The hide side records a full stack trace, built by formatting a new Exception,
			// rather than a method name.
			UnityEngine.Debug.LogWarning("Hide Curtain Events Conflict \n上次堆栈：\n" + Curtain.stackStrcbHideCallBack + "\n本次堆栈：\n" + new Exception().ToString());
		}
		Curtain.stackStrcbHideCallBack = new Exception().ToString();
		Curtain.cbHideCallBack = curtainCallBack;
		Curtain.mCurtainUI.Hide();
	}

	public static void ShowEnd()
	{
		if (Curtain.cbShowCallBack != null)
		{
			Curtain.CurtainCallBack callBack = Curtain.cbShowCallBack;
			// Cleared before invoking, so each callback runs at most once and a show asked for inside
			// it (a state change at the end of a story fight) keeps its own callback.
			Curtain.cbShowCallBack = null;
			Curtain.stackStrcbShowCallBack = string.Empty;
			callBack();
		}
	}

	/// <summary>
	/// Runs the callback before clearing it, so a hide callback registered inside it is cleared
	/// right after.
	/// </summary>
	public static void HideEnd()
	{
		if (Curtain.cbHideCallBack != null)
		{
			Curtain.cbHideCallBack();
			Curtain.cbHideCallBack = null;
			Curtain.stackStrcbHideCallBack = string.Empty;
		}
	}

	/// <summary>
	/// Leaves any pending cbHideCallBack in place, so it still runs when this fade ends.
	/// </summary>
	public static void HideCurtain()
	{
		if (!Curtain.mCurtainShow)
		{
			return;
		}
		Curtain.mCurtainShow = false;
		if (Curtain.mCurtainUI == null)
		{
			Curtain.Init();
		}
		Curtain.mCurtainUI.Hide();
	}

	public static bool IsShow
	{
		get
		{
			return Curtain.mCurtainShow;
		}
	}

	/// <summary>
	/// Neither checks nor changes mCurtainShow. The fade-in's finish message calls Hide on the
	/// curtain object itself, so CurtainUI fades straight back out and HideEnd runs any pending
	/// hide callback.
	/// </summary>
	public static void ShowAndHide()
	{
		if (Curtain.mCurtainUI == null)
		{
			Curtain.Init();
		}
		Curtain.mCurtainUI.Show(Curtain.mCurtainObj, "Hide");
	}
}
