/*
 * Forwards a click to the linked ArriveTip's Discover, which acts only for target type 3.
 */
using UnityEngine;

public class DiscoverBtn : MonoBehaviour
{
	public ArriveTip arriveTip;

	void OnClick()
	{
		arriveTip.Discover();
	}
}
