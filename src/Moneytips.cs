/*
 * Popup that holds game input while open. Close only hides it, while the shop button hides it and
 * asks TimeShopMgr to open the money shop.
 */
using UnityEngine;

public class Moneytips : MonoBehaviour 
{
	public GameObject closeBtn;
	public GameObject shopBtn;

	void Start()
	{
		UIEventListener.Get(closeBtn).onClick = OnClose;
		UIEventListener.Get(shopBtn).onClick = OnShop;
	}

	public void OnEnable()
	{
		GameInputEx.HoldListener();
	}

	void OnDisable()
	{
		GameInputEx.RecoverListener();
	}

	void OnClose(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.Moneytips);
	}

	void OnShop(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.Moneytips);
		Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
	}
}
