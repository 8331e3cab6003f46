using UnityEngine;

/// <summary>
/// Transmit button of the stage arrival dialog; while no tokens remain it shows the price and icon
/// and checks again at the server refill time.
/// </summary>
public class StageArriveDialog_TransmitBtn : MonoBehaviour
{
	public UISprite tokenIcon;

	public UILabel tokenNum;


	private void Start()
	{
		this.UpdateTransmitInfo();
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
			this.tokenNum.text = CurrencyExProxy.GetCurrencyExCount(6u, 1u).ToString();
			this.tokenNum.gameObject.SetActive(true);
			this.tokenIcon.gameObject.SetActive(true);
			base.Invoke("UpdateTransmitInfo", (float)(Player.PlayerBase.mTransmitTime - Player.GetCurServerTime()));
		}
	}
}
