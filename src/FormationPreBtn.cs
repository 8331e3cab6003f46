/*
 * Clicking moves the assigned Formation back to its previous page.
 */
using UnityEngine;

public class FormationPreBtn : MonoBehaviour {
	public Formation mFormation;
	void OnClick(){
		mFormation.PrePage();
	}
}
