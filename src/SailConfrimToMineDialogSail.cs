/*
 * Forwards a click on this button to the linked mine sail dialog's Sail.
 */
using UnityEngine;

public class SailConfrimToMineDialogSail : MonoBehaviour
{
	public SailConfrimToMineDialog mMainUI;


	private void OnClick()
	{
		this.mMainUI.Sail();
	}
}
