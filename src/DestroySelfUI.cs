/*
 * Hides the UI at uiPath through UIMgr, delayDestroyTime seconds after this component starts.
 */
using UnityEngine;

public class DestroySelfUI : MonoBehaviour
{
	public float delayDestroyTime = 1f;

	public string uiPath = string.Empty;

	private void Start()
	{
		base.Invoke("DelayDestroy", this.delayDestroyTime);
	}

	private void DelayDestroy()
	{
		UIMgr.GetInstence().HideUI(this.uiPath);
	}
}
