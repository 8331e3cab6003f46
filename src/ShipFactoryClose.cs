/*
 * When this object is clicked, asks the linked ShipFactoryMain to hide its UI.
 */
using UnityEngine;

public class ShipFactoryClose : MonoBehaviour {
	
	public ShipFactoryMain uiMain;

	void OnClick()
	{
		uiMain.HideUI();
	}
}
