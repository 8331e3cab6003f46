/*
 * Fills a scrolling shop list with one bar per entry, using either a regular shop page from the
 * MoneyShopField table or the time shop's item list from TimeShopMgr. Each load hides the panel
 * and destroys the previous bars before building new ones. It then adds a PanelLoader to the
 * shop's main object with PanelLoadCallBack as its callback. That callback repositions the table,
 * shows the panel and reopens the guard that blocks overlapping loads. The first completed load
 * fades the panel in, and later loads show it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyShop_ItemList : MonoBehaviour 
{
	public MoneyShopUI moneyShopMain;
	public GameObject itemBarTemplate;

	public GameObject tokenBarTemplate;

	public GameObject timeShopBarTemplate;

	public UITable mTable;
	public UIPanel mPanel;
	public TweenAlpha mAlpha;
	public UIDraggablePanel mDragPanel;
	public UIScrollBar mScrollBar;

	/// <summary>
	/// Stays false from the start of a load until PanelLoadCallBack, and OpenPage and
	/// OpenTimeShopPage ignore calls while it is false.
	/// </summary>
	public bool mLoadDone = true;

	List<GameObject> mBarList = new List<GameObject>();

	/// <summary>
	/// Only the first completed load uses the alpha tween. Later loads set alpha straight to 1.
	/// </summary>
	bool mFirstLoad = true;

	public void OpenPage(int PageID)
	{
		if(mLoadDone == false)
			return;

		mLoadDone = false;
		LoadList(PageID);
	}
	
	public void OpenTimeShopPage()
	{
		if(mLoadDone == false)
			return;
		
		mLoadDone = false;
		LoadTimeShopList();
	}

	public void SetChildLockBackground()
	{
		foreach(GameObject obj in mBarList)
		{
			if(null == obj) continue;
			MoneyShop_ItemBar bar = obj.GetComponent<MoneyShop_ItemBar>();
			if(null == bar) continue;
			bar.SetLockBackground();
		}
	}

	void LoadTimeShopList()
	{
		// Kept invisible until the callback has repositioned the new bars, so they are not seen in
		// their unarranged places.
		PanelHide();

		CleanList();
		
		GameObject newItem;
		
		foreach(GCTimeShopInfo item in Singleton<TimeShopMgr>.Ins.ItemList)
		{
			newItem = NGUITools.AddChild(gameObject,timeShopBarTemplate);
			mBarList.Add(newItem);
			newItem.SetActive(true);
			
			MoneyShop_TimeShopBar bar = newItem.GetComponent<MoneyShop_TimeShopBar>();
			bar.moneyShopMain = moneyShopMain;
			bar.SetUp(item);
		}
		
		// A callback is attached only when no PanelLoader is already present on the main object.
		if(moneyShopMain.gameObject.GetComponent<PanelLoader>() == null)
		{
			PanelLoader tLoader = moneyShopMain.gameObject.AddComponent<PanelLoader>();
			tLoader.onCallback = PanelLoadCallBack;
		}
	}

	void LoadList(int nPageID)
	{
		PanelHide();

		CleanList();

		GameObject tmpObj = itemBarTemplate;

		// Page 1 uses the token bar prefab, and every other page ID uses the regular item bar.
		if( 1 == nPageID )
		{
			tmpObj = tokenBarTemplate;
		}

		SortedIntDictionary datas = MoneyShopField.GetItemList(nPageID);
		GameObject newItem;
		foreach(KeyValuePair<int,int> item in datas)
		{
			// An entry that fails this check gets no bar. Each entry's value is the shop ID passed
			// to SetUp.
			if(!ListItemCheck(item.Value))
			{
				continue;
			}
			newItem = NGUITools.AddChild(gameObject,tmpObj);

			mBarList.Add(newItem);
			newItem.SetActive(true);

			MoneyShop_ItemBar bar = newItem.GetComponent<MoneyShop_ItemBar>();
			bar.moneyShopMain = moneyShopMain;
			bar.SetUp(item.Value);
		}

		if(moneyShopMain.gameObject.GetComponent<PanelLoader>() == null)
		{
			PanelLoader tLoader = moneyShopMain.gameObject.AddComponent<PanelLoader>();
			tLoader.onCallback = PanelLoadCallBack;
		}
  }

	bool ListItemCheck(int shopID)
	{
		MoneyShopField msf = Table<MoneyShopField>.GetField(shopID);
		if(msf.LongPayDays <= 0)
		{
			return true;
		}
		CurrencyType type = (CurrencyType)msf.LongPayType;
		switch(type)
		{
		case CurrencyType.MONEY:
			break;
		}
		return true;
	}

	void PanelLoadCallBack()
	{
		mTable.Reposition();
		mDragPanel.ResetPosition();

		if(mFirstLoad)
		{
			mFirstLoad = false;
			PanelFadeIn();
		}
		else
		{
			PanelShow();
		}

		mLoadDone = true;
	}

	void CleanList()
	{
		if(mBarList.Count == 0)
			return;

		// Zeroing the drag momentum stops leftover scrolling from moving the list as it is
		// rebuilt.
		mDragPanel.currentMomentum = Vector3.zero;

		foreach(GameObject obj in mBarList)
		{
			// Destroy only takes effect at the end of the frame, so the bar is detached first.
			// Otherwise the table would still count it as a child during that frame.
			obj.transform.parent = null;
			Object.Destroy(obj);
		}
		mBarList.Clear();
	}

	void PanelHide()
	{
		mPanel.alpha = 0f;
	}

	void PanelShow()
	{
		mPanel.alpha = 1f;
	}

	void PanelFadeIn()
	{
		mAlpha.from = 0f;
		mAlpha.to = 1f;
		
		mAlpha.Reset();
		mAlpha.Play(true);
	}

	void PanelFadeOut()
	{

	}

}
