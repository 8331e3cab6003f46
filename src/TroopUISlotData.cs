/*
 * Holds one child object and reparents it under this slot.
 */
using UnityEngine;

public class TroopUISlotData : MonoBehaviour
{
	public GameObject CurrentChild;
    public void SetCurrentChild(GameObject tarChild)
	{
		CurrentChild = tarChild;
		tarChild.transform.parent = this.transform;
	}
}
