/*
 * Clicking advances the assigned Formation to its next page of entries.
 */
using UnityEngine;

public class FormationNextBtn : MonoBehaviour {
	public Formation mFormation;
	void OnClick(){
		mFormation.NextPage ();
	}
}
