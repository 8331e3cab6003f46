/*
 * Forwards a click on this button to the linked monster dialog's Sail.
 */
using UnityEngine;

public class SailToMonConfirmBtn : MonoBehaviour
{
	public SailToMonConfirm stmc;


	private void OnClick()
	{
		this.stmc.Sail();
	}
}
