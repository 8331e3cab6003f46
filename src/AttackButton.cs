/*
 * Forwards a click on this object to the linked ArriveTip's Attack.
 */
using UnityEngine;

public class AttackButton : MonoBehaviour
{
	public ArriveTip arriveTip;

	void OnClick()
	{
		arriveTip.Attack();
	}
}
