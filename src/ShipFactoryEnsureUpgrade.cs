/*
 * When this object is clicked, asks the linked ShipFactoryMain to upgrade the ship.
 */
using UnityEngine;

public class ShipFactoryEnsureUpgrade : MonoBehaviour {

    public ShipFactoryMain mMainScript;

    private void OnClick()
    {
        mMainScript.UpGardeShip();
    }
}
