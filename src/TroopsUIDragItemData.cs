/*
 * Carries a ship's GUID and a highlight collider for a draggable troop item.
 */
using UnityEngine;

public class TroopsUIDragItemData : MonoBehaviour {
	public uint ShipGUID;
	public BoxCollider HighLightCol;
}
