/*
 * Clicking hides the StarHingeFunUI panel and calls HomeUIBase.SetInfo(0, -1).
 */
using UnityEngine;

public class StarHingeFunUI_Click : MonoBehaviour
{
	public byte mType = 0;
	public StarHingeFunUI mStarHingeFunUI;
	
	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.StarHingeFunUI);
		HomeUIBase.SetInfo(0, -1);		
	}
}
