/*
 * A transmit button that forwards clicks to the linked SailConfirm. It shows the remaining
 * transmit count or, when none are left, a price with its icon.
 */
using UnityEngine;

public class TransmitButton : MonoBehaviour
{
	public SailConfirm mSI;

	public UISprite tokenIcon;

	public UILabel tokenNum;


	private void Start()
	{
		if (this.mSI == null)
		{
			Debug.LogError("{SailConfirmButton}.{Start}.{StarInfo mSI = null}");
		}
		this.UpdateTransmitInfo();
	}


	private void OnClick()
	{
		if (this.mSI == null)
		{
			Debug.LogError("{SailConfirmButton}.{OnClick}.{StarInfo mSI = null}");
			return;
		}
		this.mSI.Transmit();
	}


	private void UpdateTransmitInfo()
	{
		Player.CheckTransformCount();
		uint currencyCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
		if (0u < currencyCount)
		{
			this.tokenNum.text = "(" + currencyCount + ")";
			this.tokenNum.gameObject.SetActive(true);
			this.tokenIcon.gameObject.SetActive(false);
		}
		else
		{
			int currencyExCount = CurrencyExProxy.GetCurrencyExCount(6u, 1u);
			this.tokenNum.text = currencyExCount.ToString();
			this.tokenNum.gameObject.SetActive(true);
			this.tokenIcon.gameObject.SetActive(true);
			// With no count left, it checks again once the player's transmit time is reached; a
			// transmit time of 1000 against a server time of 940 waits 60 seconds.
			base.Invoke("UpdateTransmitInfo", (float)(Player.PlayerBase.mTransmitTime - Player.GetCurServerTime()));
		}
	}
}
