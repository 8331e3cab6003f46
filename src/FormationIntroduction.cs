/*
 * Clicking hides the UI registered as PathConfig.BattleDisposeTeamInfo through UIMgr.
 */
using UnityEngine;

public class FormationIntroduction : MonoBehaviour {
	void OnClick(){
		UIMgr.GetInstence().HideUI(PathConfig.BattleDisposeTeamInfo);
	}
}
