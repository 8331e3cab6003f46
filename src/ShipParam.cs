/*
 * Holds the scale, position and rotation set for a ship.
 */
using UnityEngine;

public class ShipParam : MonoBehaviour
{

    public Vector3 ShipScale;
    public Vector3 ShipPostion;
    public Vector3 ShipEulerAngles;
}
