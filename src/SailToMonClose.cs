/*
 * Hides the monster sail dialog when this button is clicked.
 */
using UnityEngine;

public class SailToMonClose : MonoBehaviour
{
	private void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_MonsterDlg);
	}
}
