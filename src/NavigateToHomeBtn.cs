/*
 * Requests the Home state on the first click only; later clicks are ignored.
 */
using UnityEngine;


public class NavigateToHomeBtn : MonoBehaviour
{
	private bool bChange = false;

	void OnClick()
	{
		if (!bChange)
		{
			bChange = true;
			GameState.ChangeState("Home");
		}
	}
}
