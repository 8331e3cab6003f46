using UnityEngine;

/// <summary>
/// Spins the object about its local Y axis at 10 degrees per second.
/// </summary>
public class SpaceObjectSelfRotate : MonoBehaviour
{
	float RotateSpeed = 10;

	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (0, RotateSpeed * Time.deltaTime, 0);
	}

}
