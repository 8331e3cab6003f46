/*
 * Clicking activates the mIntroduction object assigned in the inspector.
 */
using UnityEngine;

public class FormationConfirm : MonoBehaviour {
	public GameObject mIntroduction;
	void OnClick(){
		mIntroduction.SetActive (true);
	}
}
