/*
 * Closes the battle team-info screen through the UI manager when clicked.
 */
using UnityEngine;

public class DisposeTeamInfoCloseBtn : MonoBehaviour {

	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.BattleDisposeTeamInfo);
	}
}
