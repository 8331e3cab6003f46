/*
 * Opens the target star's core area through the main screen when clicked.
 */
using UnityEngine;

public class StarcaptureMingUICoreAreaBt : MonoBehaviour {
	public StarCaptureMainUI uiMain;
	void OnClick(){
		uiMain.CoreAreaOpen();
	}
}
