/*
 * Forwards a click to the linked arrival dialog's EnsureEnter.
 */
using UnityEngine;

public class StarArrivedMineDialogEnsure : MonoBehaviour
{
	public StarArrivedMineDialog mMainUI;


	private void OnClick()
	{
		this.mMainUI.EnsureEnter();
	}
}
