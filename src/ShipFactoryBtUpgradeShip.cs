/*
 * When this object is clicked, asks the linked ShipFactoryMain to upgrade the ship.
 */
using UnityEngine;

public class ShipFactoryBtUpgradeShip : MonoBehaviour {

	public ShipFactoryMain uishipFactory;

	void OnClick()
	{
		uishipFactory.UpGardeShip();
	}
}
