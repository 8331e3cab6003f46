/*
 * Forwards each NGUI drag delta on this object to SpaceFlightCamera.MoveEvent.
 */
using UnityEngine;

public class StarRsIngBackground : MonoBehaviour
{
	void OnDrag (Vector2 delta)
	{
		SpaceFlightCamera.MoveEvent (delta);
	}
}
