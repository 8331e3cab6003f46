using UnityEngine;

/// <summary>
/// Transmit button of the mine sail dialog; it shows the token count, or the token price and icon
/// while the player has none left.
/// </summary>
public class SailConfrimToMineDialogTrans : MonoBehaviour
{
	public SailConfrimToMineDialog mMainUI;

	public UISprite tokenIcon;

	public UILabel tokenNum;


	/// <summary>
	/// mMainUI must be set in the inspector; without it the token display is never filled in.
	/// </summary>
	private void Start()
	{
		if (null == this.mMainUI)
		{
			Debug.LogError("[SailConfrimToMineDialogTrans][start] main ui is null.");
		}
		else
		{
			this.UpdateTransmitInfo();
		}
	}


	private void OnClick()
	{
		this.mMainUI.Transmit();
	}


	/// <summary>
	/// Shows "(n)" while tokens remain; at zero it shows the price and icon and checks again once
	/// the server's refill time is reached.
	/// </summary>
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
			// The delay is mTransmitTime minus the current server time; a time already past gives
			// a zero or negative delay, so the check runs on the next frame.
			base.Invoke("UpdateTransmitInfo", (float)(Player.PlayerBase.mTransmitTime - Player.GetCurServerTime()));
		}
	}
}
