/*
 * Forwards a click on this button to the linked mine sail dialog's Close.
 */
using UnityEngine;

public class SailConfrimToMineDialogClose : MonoBehaviour
{
	public SailConfrimToMineDialog mMainUI;


	private void OnClick()
	{
		this.mMainUI.Close();
	}
}
