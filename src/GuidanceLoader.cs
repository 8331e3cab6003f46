/*
 * Loads the prefab named PrefabName in a coroutine and instantiates it under ParentObj as
 * GuidanceManager's shared arrowhead object. It then destroys its own object, whether or not the
 * load returned anything.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// this class will instantiate UI at runtime
/// </summary>
public class GuidanceLoader : MonoBehaviour
{
	public GameObject ParentObj;
	public string PrefabName = string.Empty;

	IEnumerator Start()
	{
		AssetLoader assetLoader = new AssetLoader();
		yield return StartCoroutine(assetLoader.Load(PrefabName));

        if (assetLoader.obj != null)
        {
            GuidanceManager.GuidanceArrowheadObj = Instantiate(assetLoader.obj) as GameObject;

            GuidanceManager.GuidanceArrowheadObj.transform.parent = ParentObj.transform;
            // It starts almost invisible. Arrowhead's SetObjectPosition sets this object's scale
            // back to one.
            GuidanceManager.GuidanceArrowheadObj.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
            GuidanceManager.GuidanceArrowheadObj.transform.localPosition = Vector3.zero;
        }

        Destroy(gameObject);
	}
}
