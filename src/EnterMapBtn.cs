/*
 * Forwards a click to the linked ArriveTip's EnterMap, which hides that panel.
 */
using UnityEngine;

public class EnterMapBtn : MonoBehaviour
{
	public ArriveTip arriveTip;

	void OnClick()
	{
		arriveTip.EnterMap();
	}
}
