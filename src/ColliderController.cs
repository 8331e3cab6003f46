/*
 * Turns the listed colliders on when a show animation ends and off when hide ends. Each collider's
 * object must carry a UIImageButton.
 */
using UnityEngine;

public class ColliderController : MonoBehaviour {

	public Collider[] colList;

	void OnShowEnd()
	{
		foreach (Collider col in colList)
		{
			col.enabled = true;
			col.gameObject.GetComponent<UIImageButton>().Enable(true);
		}
	}

	void OnHideEnd()
	{
		foreach (Collider col in colList)
		{
			col.enabled = false;
		}
	}

	
}
