/*
 * Confirmation popup that hides the currency-exchange panel, shows the price passed to it in a
 * tip, and holds game input while open; confirm swaps it for the money shop, cancel or close only
 * hide it.
 */
using UnityEngine;

public class MoneyShopTSUIMain : MonoBehaviour 
{
	public GameObject uiCancel;
	public GameObject uiEnsure;
	public GameObject uiClose;
	public UILabel    uiTips;

	void Start () 
	{
		UIEventListener.Get(uiCancel).onClick  = CancelClick;
		UIEventListener.Get(uiEnsure).onClick  = EnsureClick;
		UIEventListener.Get(uiClose).onClick   = CancelClick;
	}

	void OnEnable()
	{
		UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
        // The price is argument 0 of this UI's arguments and fills the localized tip's
        // placeholder.
        int price = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MoneyShopTSUI, 0);
		uiTips.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShopTips),price);
		GameInputEx.HoldListener();
	}

	void OnDisable()
	{
		GameInputEx.RecoverListener();
	}

	void CancelClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.MoneyShopTSUI);
	}

	void EnsureClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.MoneyShopTSUI);
		UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
	}
}
