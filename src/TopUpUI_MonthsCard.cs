/*
 * Shows the monthly-card top-up tab: the rewards from the first award page, an award-claim button
 * and a day counter. Each time the tab is enabled it fills the reward slots, binds both buttons
 * and subscribes to the award success and failure events. Both events lead to the same refresh of
 * the claim button and the day label. On disable it unsubscribes and hides its panel.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;



public class TopUpUI_MonthsCard : MonoBehaviour 
{
	public GameObject BuyBtn;
	public GameObject RequestAwardBtn;
	public ItemSlot[] Items;

	public UILabel DayLb;

	/// <summary>
	/// Tab id passed to the award request and to the claim-availability check.
	/// </summary>
	public int MonthsCardTabID = 2;

	void OnEnable()
	{
		InitFrame();
		// Handlers are assigned rather than added, so enabling the tab again replaces them instead
		// of stacking them.
		UIEventListener.Get(BuyBtn).onClick = OnBuyBtn;
		
		UIEventListener.Get(RequestAwardBtn).onClick = OnAwardBtn;

		RegEvent();
	}
	void OnDisable()
	{
		UnRegEvent();
		// Hiding works by zeroing the panel alpha and disabling the panel, not by deactivating the
		// GameObject.
		ResetPanel();
	}
	void ResetPanel()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)       
		{
			panel.alpha = 0f;
			panel.enabled = false;

		}
	}

	void OnDestroy() {
		UnRegEvent ();
	}

	void RegEvent() {
		EventMgr.RegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
		EventMgr.RegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
	}

	void UnRegEvent() {
		EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
		EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
	}
	
	/// <summary>
	/// Success and failure share this handler, because both only need the button state and the day
	/// count redrawn from manager data.
	/// </summary>
	void OnTopUpAwardDone(EventArgEx arg) {
		
		UpdateAwardBtn();
		
		UpdateDayCountLabel();
	}
	
	void OnBuyBtn(GameObject go)
	{
		// The top-up UI is hidden before the money shop opens.
		UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
		Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
	}
	
	void OnAwardBtn(GameObject go)
	{
		Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eMonthsCard, (uint)MonthsCardTabID);
		
	}
	
	void UpdateAwardBtn()
	{
		
		// When the check fails, the button is greyed and its collider is turned off, so clicks
		// stop reaching the button entirely.
		bool enable = Singleton<TopUpMgr>.Ins.CheckMonthsCard(MonthsCardTabID);
		
		GameTool.SetImgGray(RequestAwardBtn.GetComponent<UIImageButton>().target, !enable);
		RequestAwardBtn.collider.enabled = enable;
	}

	void InitFrame()
	{
		
		// Counts the filled slots; it advances for every entry whose type is above zero, including
		// types the switch does not handle, which leave their slot as it was.
		int validAwardCount = 0;
		List<TopUpOpenAward> awardList = Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardList;
		for(int i = 0; i < Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardCount; i++){
			TopUpOpenAward oneItem = awardList[i];

			// Entries with type zero or below take no slot. With three slots and award types [x,
			// 0, y], x fills slot 0, the empty entry is skipped, y fills slot 1, and slot 2 is
			// hidden below.
			if (oneItem.mAwardType <= 0) continue;

			// Awards beyond the number of slots are dropped.
			if (validAwardCount >= Items.Length) {
				break;
			}
				
			switch((TopUpAwardType)oneItem.mAwardType) {

			case TopUpAwardType.eItem:
				Items[validAwardCount].ShowItem((int)oneItem.mItemType, (int)oneItem.mItemNum, ItemSlot.ItemShowType.Type_Item);
				break;
			case TopUpAwardType.eMoney:
				Items[validAwardCount].ShowMoney((CurrencyType)oneItem.mItemType, (uint)oneItem.mItemNum, ItemSlot.ItemShowType.Type_Currency);
				break;
			case TopUpAwardType.eEquip:
				Items[validAwardCount].ShowEquip((int)oneItem.mItemType,ItemSlot.ItemShowType.Type_Equip);
				break;
					
			case TopUpAwardType.eGem:
				Items[validAwardCount].ShowItem((int)oneItem.mItemType, (int)oneItem.mItemNum, ItemSlot.ItemShowType.Type_Item);
				break;
			default:
				break;
			}
			validAwardCount++;
		}
		
		// Slots left unfilled are deactivated so stale rewards do not show.
		if( validAwardCount < Items.Length ){
			for(int i = validAwardCount; i < Items.Length; i++)
				Items[i].gameObject.SetActive(false);
		}
		
		UpdateAwardBtn();
		UpdateDayCountLabel();
	}
	
	void UpdateDayCountLabel()
	{
		if (DayLb) {
			
			TopUpField topField = Table<TopUpField>.GetField(2);
			
			MoneyShopField msshopField = Table<MoneyShopField>.GetField(topField.MoneyShopID);
			
			int iMonthCardDays = Player.PlayerBase.GetPlayerParam(msshopField.MoneyShopMD[2]);
			
			int md = Player.PlayerBase.GetPlayerMD(msshopField.MoneyShopMD[0]);
			// When the value at MoneyShopMD[0] is zero, the label shows "0" whatever the param
			// read through MoneyShopMD[2] holds.
			if (md == 0) {
				DayLb.text = "0";
				return;
			}
			DayLb.text = string.Empty + iMonthCardDays;
		}
	}
}
