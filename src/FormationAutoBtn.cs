/*
 * Forwards a click on this object to BattleDispose.AutoDispose.
 */
using UnityEngine;

public class FormationAutoBtn : MonoBehaviour {
	void OnClick(){
		BattleDispose.AutoDispose ();
	}
}
