/*
 * Opens the package UI on click.
 */
using UnityEngine;
	
public class HomeMainPackageBtn : MonoBehaviour 
{
	void OnClick ()
	{
		UIMgr.GetInstence().ShowUI(PathConfig.PackageUIDir);
	}
}
