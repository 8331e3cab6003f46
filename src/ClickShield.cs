/*
 * Passes each drag delta over this object on to the flight camera's move handler.
 */
using UnityEngine;

public class ClickShield : MonoBehaviour
{
	void OnDrag(Vector2 delta)
	{
		SpaceFlightCamera.MoveEvent(delta);
	}
}
