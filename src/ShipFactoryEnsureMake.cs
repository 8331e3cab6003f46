/*
 * When this object is clicked, asks the linked ShipFactoryMain to make a ship.
 */
using UnityEngine;

public class ShipFactoryEnsureMake : MonoBehaviour {

    public ShipFactoryMain uishipFactory;

    private void OnClick()
    {
        uishipFactory.MakeShip();
    }
}
