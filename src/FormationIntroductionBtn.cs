/*
 * Clicking forwards to BattleDispose.ShowTeamInfo to display the team information.
 */
using UnityEngine;

public class FormationIntroductionBtn : MonoBehaviour {
	void OnClick(){
		BattleDispose.ShowTeamInfo ();
	}
}
