/*
 * When this object is clicked, asks the linked ShipFactoryMain to change the ship.
 */
using UnityEngine;

public class ShipFactoryBtChangeShip : MonoBehaviour {
	
	public ShipFactoryMain uishipFactory;

	void OnClick()
	{
		uishipFactory.ChangeShip();
	}
}
