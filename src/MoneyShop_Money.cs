/*
 * Shows the player's four currency balances. They are refreshed on enable and on each money-change
 * event while enabled. The static UpdateMoneys lets other code refresh the instance that was
 * enabled most recently, and it does nothing when that instance has since been disabled.
 */
using UnityEngine;

public class MoneyShop_Money : MonoBehaviour
{
	public UILabel tokenLabel;
	public UILabel moneyLabel;
	public UILabel oreLabel;
	public UILabel seniorOreLabel;
	
	static MoneyShop_Money mSelf = null;
	
	void OnEnable()
	{
		mSelf = this;
		PrivateUpdateMoneys();
		EventMgr.RegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
	}
	
	void OnDisable()
	{
		mSelf = null;
		EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
	}
	
	void OnMoneyChange(EventArgEx arg)
	{
		PrivateUpdateMoneys();
	}
	
	void PrivateUpdateMoneys()
	{
		tokenLabel.text = Player.PlayerBase.muToken.ToString();
		moneyLabel.text = Player.PlayerBase.muMoney.ToString();
		oreLabel.text = Player.PlayerBase.muOre.ToString();
		seniorOreLabel.text = Player.PlayerBase.muSeniorOre.ToString();
	}
	
	public static void UpdateMoneys()
	{
		if(mSelf != null)
			mSelf.PrivateUpdateMoneys();
	}
}
