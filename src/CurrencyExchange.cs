/*
 * Button forwarding a click to spMain, with bBtnOk choosing confirm or decline.
 */
using UnityEngine;

public class CurrencyExchange : MonoBehaviour
{
	public CurrencyMain spMain;

	public bool bBtnOk;

	private void OnClick()
	{
		if (spMain == null)
		{
			return;
		}
		spMain.SendExChange(this.bBtnOk);
	}
}
