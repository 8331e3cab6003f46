/*
 * Shows a prompt whose text depends on whether the player has any VIP level. Each button first
 * closes this panel, then opens the top-up state, opens the money shop, or does nothing more.
 */
using UnityEngine;

public class VIPTSUI : MonoBehaviour
{
	public GameObject CloseBtn;
	public GameObject VIPInfoBtn;
	public GameObject ToBeVIPBtn;
	public UILabel TipInfo;
	
	void Start ()
	{
		UIEventListener.Get(CloseBtn).onClick = OnCloseBtnClick;
		UIEventListener.Get(VIPInfoBtn).onClick = OnVIPInfoBtnClick;
		UIEventListener.Get(ToBeVIPBtn).onClick = OnToBeVIPBtnClick;
		
		// A level above zero gets the ask-for-more text; zero or less gets the become-VIP text.
		int level = Player.GetVIPLevel();
		if(level > 0)
		{
			TipInfo.text = StrDicField.GetStr(STRDIC_TYPE.BuyPhyCnt_GetBiggerPlz);
		}
		else
		{
			TipInfo.text = StrDicField.GetStr(STRDIC_TYPE.BuyPhyCnt_BeVIPPlz);
		}
	}

	void OnCloseBtnClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.VIPTSUIPath);		
	}
	
	void OnVIPInfoBtnClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.VIPTSUIPath);
        Singleton<TopUpMgr>.Ins.RequestOpenState(true);
	}
	
	void OnToBeVIPBtnClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.VIPTSUIPath);
		//充值
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();

	}
}
