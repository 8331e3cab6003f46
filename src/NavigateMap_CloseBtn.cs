/*
 * Hides the navigation map UI when this button is clicked.
 */
using UnityEngine;

public class NavigateMap_CloseBtn : MonoBehaviour
{
	private void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.SuperBigMapDir);
	}
}
