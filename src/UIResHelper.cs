/*
 * Static helpers for NGUI sprite and panel loading, plus per-object coroutine loading of prefabs.
 * Sprites are assigned by configuring a SpriteLoader on the sprite's object. LoadSpriteRes
 * replaces any PanelLoader on a UI root with a fresh one, optionally with a completion callback.
 * LoadRes runs a coroutine on a helper found or added by Get; the coroutine loads a prefab,
 * instantiates it under a parent and passes it to a callback.
 */
using UnityEngine;
using System.Collections;

public class UIResHelper : MonoBehaviour
{

	public delegate void CallBackLoadRes (GameObject obj);

	///
	/// 获得　UIResHelper　组件
	/// 
	public static UIResHelper Get (GameObject go)
	{
		UIResHelper helper = go.GetComponent<UIResHelper> ();
		if (helper == null) {
			helper = go.AddComponent<UIResHelper> ();
		}
		return helper;
	}

	/// <summary>
	/// 设置图片
	/// </summary>
	/// <param name="aSprite">图片</param>
	/// <param name="astrImgSet">图片路径</param>
	/// <param name="astrImg">图片名称</param>
	public static void SetSpriteImg (UISprite aSprite, string astrImgSet, string astrImg)
	{
		SetSpriteImg (aSprite, astrImgSet, astrImg, false);
	}

	public static void SetSpriteImg (UISprite aSprite, string astrImgSet, string astrImg, bool abMakePixel)
	{
		SetSpriteImg (aSprite, astrImgSet, astrImg, abMakePixel, true);
	}

	/// <summary>
	/// A SpriteLoader that no PanelLoader has applied yet is reused with the new atlas, name and
	/// visibility.
	/// </summary>
	public static void SetSpriteImg (UISprite aSprite, string astrImgSet, string astrImg, bool abMakePixel, bool lbShow)
	{
		SpriteLoader loader = aSprite.gameObject.GetComponent<SpriteLoader> ();
		if (loader == null) {
			loader = aSprite.gameObject.AddComponent<SpriteLoader> ();
		}
		loader.atlasPath = astrImgSet;
		loader.spriteName = astrImg;
		loader.makePixel = abMakePixel;
		// The shorter overloads pass true; false hides the sprite's object.
		aSprite.gameObject.SetActive (lbShow);
	}

	public static void LoadSpriteRes (string strUIpath)
	{
		GameObject obj = UIMgr.GetInstence ().GetUIObject (strUIpath);
		LoadSpriteRes (obj);
	}

	public static void LoadSpriteRes (string strUIpath, PanelLoader.OnCallback callback)
	{
		GameObject obj = UIMgr.GetInstence ().GetUIObject (strUIpath);
		LoadSpriteRes (obj, callback);
	}

	public static void LoadSpriteRes (GameObject obj)
	{
		LoadSpriteRes (obj, null);
	}

	public static void LoadSpriteRes (GameObject obj, PanelLoader.OnCallback callback)
	{
		// A null or destroyed object does nothing.
		if (obj) {
			if (obj.GetComponent<PanelLoader> () != null) {
				// Destroy takes effect at frame end, so two loaders may exist briefly; the
				// callback goes on the last one GetComponents returns.
				Destroy (obj.GetComponent<PanelLoader> ());
			}
			obj.AddComponent<PanelLoader> ();
			if (callback != null) {
				var loader = obj.GetComponents<PanelLoader> ();
				if (loader != null && loader.Length > 0) {
					loader [loader.Length - 1].onCallback = callback;
				}
			}
		}
	}

	/// <summary>
	///　设置图片　＝　ＯＬＤ
	/// </summary>
	public void SetSpriteImg_Old (UISprite aSprite, string astrImgSet, string astrImg)
	{
		StartCoroutine (LoadAndSetSpriteImg (aSprite, astrImgSet, astrImg));
	}

	/// 
	/// Load Res
	///
	public void LoadRes (GameObject objParent, string strPath, CallBackLoadRes CallBack)
	{
		StartCoroutine (_LoadRes (objParent, strPath, CallBack));
	}

	IEnumerator LoadAndSetSpriteImg (UISprite aSprite, string astrImgset, string astrImg)
	{
		// The atlas loader takes entries in the form "set:name".
		string[] str = new string[1] {astrImgset + ":" + astrImg};
		AtlasLoader assetLoader = new AtlasLoader ();
        
		yield return StartCoroutine (assetLoader.Load (str));

		aSprite.atlas = assetLoader.GetSprite (astrImgset);
		aSprite.spriteName = astrImg;
	}

	IEnumerator _LoadRes (GameObject objParent, string strPath, CallBackLoadRes CallBack)
	{
		AssetLoader al = new AssetLoader ();
		yield return StartCoroutine (al.Load (strPath));

		// On a failed load the path is logged and the callback is never invoked.
		if (al.obj == null) {
			Debug.Log (strPath);
			yield break;
		}

		GameObject obj = Instantiate (al.obj) as GameObject;

		Vector3 localPos;
		localPos = new Vector3 ();
		localPos = obj.transform.localPosition;

		// Assigning parent keeps the world position, so the prefab's own local position is
		// restored afterwards and the scale is forced to 1.
		obj.transform.parent = objParent.transform;

		obj.transform.localPosition = localPos;
		obj.transform.localScale = new Vector3 (1, 1, 1);

		CallBack (obj);
	}
}
