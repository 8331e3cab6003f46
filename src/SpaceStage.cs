/*
 * Sets up a space stage under SpaceFlight.SpaceRoot. It loads and instantiates the skybox on the
 * Sky layer, then loads in order the bundle of each SpaceObj found under the roots and registers
 * each with SpaceFlight. StageLoadReady is called only after every load finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceStage : MonoBehaviour
{
	public GameObject skyCamera;
	public Transform[] spaceObjectRoots;
	
	public string skyBoxDir = string.Empty;

	private GameObject mSkyBox;

	IEnumerator Start ()
	{
		transform.parent = SpaceFlight.SpaceRoot;

		AssetLoader al = new AssetLoader ();

		yield return StartCoroutine (al.Load (skyBoxDir));
		mSkyBox = Instantiate (al.obj) as GameObject;
		Resources.UnloadUnusedAssets ();

		mSkyBox.transform.parent = transform;
		mSkyBox.transform.position = Vector3.zero;
		LayerTool.SetLayer (mSkyBox, LayerMask.NameToLayer ("Sky"));

		yield return null;
		List<string> mObjDirList = new List<string> ();
		foreach (Transform preRoot in spaceObjectRoots) {
			// GetComponentsInChildren skips inactive objects by default.
			SpaceObj[] sobjs = preRoot.GetComponentsInChildren<SpaceObj> ();
			foreach (SpaceObj so in sobjs) {
				mObjDirList.Add (so.bundleDir);
			}
		}
	
		for (int i = 0; i < mObjDirList.Count; i ++) {
			yield return StartCoroutine (al.Load (mObjDirList [i]));
			SpaceFlight.RegResource(al.obj as GameObject);
		}
		SpaceFlight.StageLoadReady();
	}

	public void UnLoad()
	{

	}
}
