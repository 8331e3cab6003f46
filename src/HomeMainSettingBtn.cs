/*
 * Opens the settings UI on click.
 */
using UnityEngine;
	
public class HomeMainSettingBtn : MonoBehaviour 
{
	void OnClick ()
	{
		UIMgr.GetInstence().ShowUI(PathConfig.SetUI);
	}
}
