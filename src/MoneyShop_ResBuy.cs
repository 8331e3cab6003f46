/*
 * Purchase dialog for a gift-pack shop entry. ShowDialog builds one reward row per non-zero
 * currency amount and one per listed item or piece of equipment. It then waits on a PanelLoader
 * before sizing the icons, laying out the rows and starting the sale-window countdown. Buying
 * checks the balance, deducts the discounted price locally, sends a MoneyShopCurrencyCmd for the
 * same price and closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyShop_ResBuy : MonoBehaviour 
{
	public GameObject buyButton;
	public GameObject outButton;

	public GameObject resItem;

	public UILabel giftNameLabel;
	public UILabel leftTimeLabel;

	public GameObject resListRoot;

	/// <summary>
	/// Shop ID stored by ShowDialog and read again by the timer and the buy button.
	/// </summary>
	int mShopID;

	List<GameObject> itemList = new List<GameObject>();

	void Start()
	{
		UIEventListener.Get(buyButton).onClick = BuyBtnOnClick;
		UIEventListener.Get(outButton).onClick = OutBtnOnClick;
	}

	public void ShowDialog( int shopID )
	{
		mShopID = shopID;

		gameObject.SetActive( true );
		// Both panels stay disabled while the rows are rebuilt.
		GetComponent<UIPanel>().enabled = false;
		resListRoot.GetComponent<UIPanel>().enabled = false;
		CleanList();

		// The shop entry's ItemID is the key into the GiftPackField table.
		MoneyShopField msf = Table<MoneyShopField>.GetField(shopID);
		GiftPackField gift = Table<GiftPackField>.GetField(msf.ItemID);
		giftNameLabel.text = msf.GoodName;
		if(gift.mTokenNum > 0)
		{
			GameObject newItem = NGUITools.AddChild(resListRoot, resItem);
			itemList.Add(newItem);
			newItem.SetActive(true);
			CurrencyField cInfo = Table<CurrencyField>.GetField((int)CurrencyType.TOKEN);
			SetResItem(newItem, cInfo.mStrBigAtlasDir, cInfo.mStrBigSpriteName, gift.mTokenNum.ToString() );
		}
		if(gift.mMoneyNum > 0)
		{
			GameObject newItem = NGUITools.AddChild(resListRoot, resItem);
			itemList.Add(newItem);
			newItem.SetActive(true);
			CurrencyField cInfo = Table<CurrencyField>.GetField((int)CurrencyType.MONEY);
			SetResItem(newItem, cInfo.mStrBigAtlasDir, cInfo.mStrBigSpriteName, gift.mMoneyNum.ToString() );
		}
		if(gift.mOreNum > 0)
		{
			GameObject newItem = NGUITools.AddChild(resListRoot, resItem);
			itemList.Add(newItem);
			newItem.SetActive(true);
			CurrencyField cInfo = Table<CurrencyField>.GetField((int)CurrencyType.ORE);
			SetResItem(newItem, cInfo.mStrBigAtlasDir, cInfo.mStrBigSpriteName, gift.mOreNum.ToString() );
		}
		if(gift.mSenOreNum > 0)
		{
			GameObject newItem = NGUITools.AddChild(resListRoot, resItem);
			itemList.Add(newItem);
			newItem.SetActive(true);
			CurrencyField cInfo = Table<CurrencyField>.GetField((int)CurrencyType.SENIORORE);
			SetResItem(newItem, cInfo.mStrBigAtlasDir, cInfo.mStrBigSpriteName, gift.mSenOreNum.ToString() );
		}
		for(int i=0; i<gift.mItems.Count; i++)
		{
			GameObject newItem = NGUITools.AddChild(resListRoot, resItem);
			itemList.Add(newItem);
			newItem.SetActive(true);
			// Only item and equipment types get a sprite and caption. A row of any other type
			// stays blank from the prefab.
			if(gift.mItems[i].mItemType == (int)ItemObjectType.ITEM_OBJECT_TYPE_ITEM_DATA)
			{
				ItemField itemInfo = Table<ItemField>.GetField(gift.mItems[i].mItemID);
				// The item caption is the name, a multiplication sign and the count, for example
				// "Potion × 3". Equipment shows only its name.
				SetResItem(newItem, itemInfo.mItemAltasName, itemInfo.mImageName, itemInfo.mItemName + " × " + gift.mItems[i].mItemNum);
			}
			else if(gift.mItems[i].mItemType == (int)ItemObjectType.ITEM_OBJECT_TYPE_EQUIP_DATA)
			{
				EquipField equipInfo = Table<EquipField>.GetField(gift.mItems[i].mItemID);
				SetResItem(newItem, equipInfo.mEquipAltasName, equipInfo.mImageName, equipInfo.mEquipName);
			}
		}

		UIDraggablePanel mDragPanel = resListRoot.GetComponent<UIDraggablePanel>();
		// The scroll bar and panel position are reset so a reopened dialog starts at the top of
		// the list.
		mDragPanel.verticalScrollBar.scrollValue = 0.0f;
		mDragPanel.ResetPosition();


		if(GetComponent<PanelLoader>() == null)
		{
			PanelLoader tLoader = gameObject.AddComponent<PanelLoader>();
			tLoader.onCallback = SpriteLoadReady;
		}
	}

	/// <summary>
	/// Runs as the PanelLoader callback. Icons are resized to their loaded sprites before the table
	/// lays out the rows.
	/// </summary>
	private void SpriteLoadReady()
	{

		foreach(GameObject obj in itemList)
		{
			obj.GetComponent<MoneyShop_ResItem>().resIcon.MakePixelPerfect();
		}

		UITable tTable = resListRoot.GetComponent<UITable>();
		UIDraggablePanel mDragPanel = resListRoot.GetComponent<UIDraggablePanel>();
		tTable.Reposition();
		mDragPanel.ResetPosition();

		SetTimeInfo();
	}

	void SetTimeInfo()
	{

		MoneyShopField msf = Table<MoneyShopField>.GetField(mShopID);
		// A default DateTime start means the entry has no sale window, so the countdown label is
		// hidden and no timer starts.
		if(msf.SellBeginTime == new System.DateTime())
		{
			leftTimeLabel.gameObject.SetActive(false);
			return;
		}

		UpdateTimeInfo();
		// One update runs immediately, then the label refreshes every second.
		InvokeRepeating("UpdateTimeInfo",0f,1f);
	}

	void UpdateTimeInfo()
	{
		MoneyShopField msf = Table<MoneyShopField>.GetField(mShopID);
		System.DateTime currentTime = GameTool.ConvertTime(Player.GetCurServerTime(),Player.GetCurServerTimeZone());
		if(msf.SellBeginTime > currentTime)
		{
			System.TimeSpan dayInterval = msf.SellBeginTime.Subtract(currentTime);
			// Parts are not zero-padded. A gap of 1 day 2 h 3 min 4 s reads as the prefix, "1",
			// the day word, then "2:3:4".
			leftTimeLabel.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShopBuyCountDown) + dayInterval.Days.ToString() + StrDicField.GetStr(STRDIC_TYPE.Day)
				+ dayInterval.Hours.ToString()+ ":" + dayInterval.Minutes.ToString() 
					+ ":" + dayInterval.Seconds.ToString();
		}
		else if(msf.SellEndTime > currentTime )
		{
			System.TimeSpan dayInterval = msf.SellEndTime.Subtract(currentTime);
			leftTimeLabel.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShopUnderCountDown) + dayInterval.Days.ToString() + StrDicField.GetStr(STRDIC_TYPE.Day)
				+ dayInterval.Hours.ToString()+ ":" + dayInterval.Minutes.ToString() 
					+ ":" + dayInterval.Seconds.ToString();
		}
	}

	void SetResItem( GameObject newItem , string atlasPath, string spriteName, string labelStr )
	{
		MoneyShop_ResItem resItem = newItem.GetComponent<MoneyShop_ResItem>();
		resItem.SetSpriteInfo( atlasPath,spriteName,labelStr );
	}

	void BuyBtnOnClick(GameObject go)
	{
		MoneyShopField msf = Table<MoneyShopField>.GetField(mShopID);
		if(!ReduceRes(msf))
		{
			return;
		}

		// CutOff is a percentage and defaults to 100 (full price) when zero or negative. Price 99
		// at 85 gives 84.15, which rounds up to 85.
		float cutOff = 100f;
		if (msf.CutOff > 0)
		{
			cutOff = (float)msf.CutOff;
		}
		int curOreNum = Mathf.CeilToInt((msf.ConsumeMoneyNum * cutOff) / 100f);
		MoneyShopCurrencyCmd cmd = new MoneyShopCurrencyCmd();
		cmd.mCostMoneyType = CurrencyLogicType.CULOGIC_MONEYSHOP;
		cmd.mCostMoneyCount = curOreNum;
		cmd.mGoodID = mShopID;
		// The command sends the same rounded price that ReduceRes just deducted.
		cmd.OnExOk(0);

		gameObject.SetActive(false);
	}

	void OutBtnOnClick(GameObject go)
	{
		gameObject.SetActive(false);
	}

	void CleanList()
	{
		foreach(GameObject obj in itemList)
		{
			// Destroy is deferred to the end of the frame, but the list is cleared at once.
			GameObject.Destroy(obj);
		}
		itemList.Clear();
	}

	/// <summary>
	/// Uses the same price formula as BuyBtnOnClick. If the balance in ConsumeMoneyType is too low,
	/// it shows the "not enough" tip and returns false with nothing deducted.
	/// </summary>
	bool ReduceRes(MoneyShopField msf)
	{
		CurrencyType moneyType = (CurrencyType)msf.ConsumeMoneyType;
		uint curOreCount = Player.PlayerBase.GetCurrencyCount(moneyType);
		float cutOff = 100f;
		if (msf.CutOff > 0)
		{
			cutOff = (float)msf.CutOff;
		}
		uint curShopNum = (uint)Mathf.CeilToInt((msf.ConsumeMoneyNum * cutOff) / 100f);
		if(curShopNum > curOreCount )
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyNoEnoughToBuy).mStrContent);
			return false;
		}
		Player.PlayerBase.ReduceCurrency(moneyType,curShopNum);
		return true;
	}

}
