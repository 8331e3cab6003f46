/*
 * Positions and scales the guidance mask from the current step's row and hides the UI paths that
 * row lists; panelAlpha keeps the mask nearly transparent.
 */
using UnityEngine;

public class GuidanceMask : MonoBehaviour
{
	public float panelAlpha = 0.01f;
	// Use this for initialization
	void Start()
	{
		ResetPostion();

		UIPanel panel = GetComponent<UIPanel>();
		panel.alpha = panelAlpha;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void ResetPostion()
	{
		int id = GuidanceManager.mGuidanceID;
		GuidanceField field = Table<GuidanceField>.GetField(id);

		this.gameObject.transform.localScale = new Vector3(field.mScaleX, field.mScaleY, 1f);
		this.gameObject.transform.localPosition = new Vector3(field.mMaskPosX, field.mMaskPosY, field.mMaskPosZ);
		CloseUI();
	}

	public static void CloseUI()
	{
		// The step is read from GuidanceManager.mGuidanceID, so a step must already be set.
		int id = GuidanceManager.mGuidanceID;
		GuidanceField field = Table<GuidanceField>.GetField(id);

		foreach (string strPath in field.mUIPathList)
		{
			UIMgr.GetInstence().HideUI(strPath);
		}
	}

}
