/*
 * Forwards a click to the linked arrival dialog's Close.
 */
using UnityEngine;

public class StarArrivedMineDialogClose : MonoBehaviour
{
	public StarArrivedMineDialog mMainUI;


	private void OnClick()
	{
		this.mMainUI.Close();
	}
}
