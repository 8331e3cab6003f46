/*
 * Queues asset loads by path, each with a callback and a distance, and runs them one at a time,
 * nearest first. Update starts a load whenever none is running and callbacks are waiting. LoadObj
 * hands the object to every callback queued for that path, then drops the path's entries and
 * clears the busy flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceObjLoader : MonoBehaviour
{
	public delegate void ObjCallback (GameObject obj);
	
	private bool loading = false;
	private AssetLoader assetLoader = new AssetLoader ();
	public Dictionary<string, ObjCallback> callBackDic = new Dictionary<string, ObjCallback> ();
	public Dictionary<string, float> sfDic = new Dictionary<string, float> ();
	
	static SpaceObjLoader mSelf = null;
	
	void Start ()
	{
		mSelf = this;
	}

	void OnDestroy()
	{
		mSelf = null;
	}
	
	void Update ()
	{
		if (!loading && callBackDic.Count > 0) {
			loading = true;
			string objPath = GetNearestTarget ();
			StartCoroutine (LoadObj (objPath));
		}
	}

	string GetNearestTarget ()
	{
		float curDis = 9999999.0f;
		string nearestTarget = string.Empty;
		foreach (KeyValuePair<string, float> item in sfDic) {
			// Strict less-than keeps the first of equal distances, e.g. {a: 30, b: 12} picks b.
			if (item.Value < curDis) {
				curDis = item.Value;
				nearestTarget = item.Key;
			}
		}
		return nearestTarget;
	}
	
	IEnumerator LoadObj (string objPath)
	{
		yield return StartCoroutine (assetLoader.Load (objPath));
		GameObject obj = assetLoader.obj as GameObject;
		if (callBackDic.ContainsKey (objPath)) {
			// Callbacks for a path that loaded nothing are dropped without being called.
			if (obj != null) {
				callBackDic [objPath] (obj);
			}
			callBackDic.Remove (objPath);
		}
		sfDic.Remove (objPath);		
		loading = false;
	}
	
	public static void AddLoadList (string str, ObjCallback callBackFuc, float dis)
	{
		if (null != mSelf) {
			mSelf.PrivateAddLoadList (str, callBackFuc, dis);
		}
	}
	
	private void PrivateAddLoadList (string str, ObjCallback callBackFuc, float dist)
	{
		if (string.IsNullOrEmpty (str))
			return;
		
		// A repeated path keeps the smaller distance and chains the new callback, so each caller
		// receives the same object.
		if (callBackDic.ContainsKey (str)) {
			if (sfDic [str] > dist) {
				sfDic [str] = dist;
			}
			callBackDic [str] += callBackFuc;
		} else {
			sfDic.Add (str, dist);
			callBackDic.Add (str, callBackFuc);	
		}
	}
}
