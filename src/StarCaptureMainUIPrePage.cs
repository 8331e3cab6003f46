/*
 * Asks MiningManager for the previous page of mining points when clicked.
 */
using UnityEngine;

public class StarCaptureMainUIPrePage : MonoBehaviour {
	void OnClick(){ 
		Singleton<MiningManager>.Instance().ReqPrePage();
	}
}
