/*
 * Drives the rent tab: a fixed pool of six shop entries for the current offers, a growing list of
 * troops already bought, and buttons for reset, rules and sign-up or arrangement. The flag in
 * PvpWorldCupManager.Data chooses between the sign-up and arrangement buttons, and the sign-up
 * event swaps them. Shop refreshes and purchases arrive as events and update the lists. They then
 * call the parent screen's LoadRes so sprites for new items load, which also blocks tab switching
 * until loading completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldCupRentUI_Rent : MonoBehaviour
{
	public GameObject objReset;
	public GameObject objShopPanel;
	public GameObject objShopItem;
	public GameObject objDisposePanel;
	public GameObject objDisposeItem;

	public GameObject objRuleInfo;
	public GameObject objSignUp;
	public GameObject objDisposeBtn;
    public int        ExplainID;
	
	private List<WorldCupRentUI_RentShopItem> mListShopItemScript = new List<WorldCupRentUI_RentShopItem>();
	private WorldCupRentUI	mMainScript;
	
	void Start () 
	{
		// The parent screen is found through UIMgr, so it must already be open when this panel
		// starts.
		GameObject uiObj = UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupRentUI);
		mMainScript = uiObj.GetComponent<WorldCupRentUI>();
		
		UIEventListener.Get(objReset).onClick += OnClkReset;
	    UIEventListener.Get(objRuleInfo).onClick += OnClkRule;
		UIEventListener.Get(objSignUp).onClick += OnClkSignUp;
		UIEventListener.Get(objDisposeBtn).onClick += OnClickDispo;
		objDisposeBtn.SetActive(false);
		objSignUp.SetActive(false);

        // Flag values 1 to 5 show the arrangement button; any other value, including 0, shows
        // sign-up.
        if (PvpWorldCupManager.Data.m_uFlag >= 1 && PvpWorldCupManager.Data.m_uFlag < 6)
		{
			objDisposeBtn.SetActive(true);	
		}
		else
		{
			objSignUp.SetActive(true);
		}

		InitShopItemObj();
		RefreshShopItem();
		
		RefreshDisposeItem();
		
		mMainScript.LoadRes();
	}

	void OnEnable()
	{
		EventMgr.RegisterEvent(EventEnum.RefreshWorldCupShop, OnShopRefresh);
		EventMgr.RegisterEvent(EventEnum.WorldCupShopBuyItem, OnBuyItem);
		EventMgr.RegisterEvent(EventEnum.OnWorldCupSignUp, OnWorldCupSignUp);
	}
	
	void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.RefreshWorldCupShop, OnShopRefresh);
		EventMgr.UnRegisterEvent(EventEnum.WorldCupShopBuyItem, OnBuyItem);
		EventMgr.UnRegisterEvent(EventEnum.OnWorldCupSignUp, OnWorldCupSignUp);
	}

    void OnClkRule(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

	void OnClkSignUp(GameObject obj)
	{
		if ( PvpWorldCupManager.IsDataOverTime(true) )
		{
			return;
		}
		UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.eSignUp);
	}

	void OnClickDispo(GameObject obj)
	{
		if ( PvpWorldCupManager.IsDataOverTime(true) )
		{
			return;
		}
		UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.eSignUp);
	}
	
	void OnShopRefresh(EventArgEx arg)
	{
		RefreshShopItem();
		mMainScript.LoadRes();
	}

	void OnBuyItem(EventArgEx arg)
	{
		// Argument 0 of the event is the bought troop ID, and one dispose row is appended for it.
		int iTroopID = arg.Get<int>(0);
		AddDisposeItem(iTroopID);
		mMainScript.LoadRes();
	}

	void OnWorldCupSignUp(EventArgEx arg)
	{
		objDisposeBtn.SetActive(true);
		objSignUp.SetActive(false);
	}

	void OnClkReset(GameObject obj)
	{
		if ( PvpWorldCupManager.IsDataOverTime(true) )
		{
			return;
		}
		
		// Reset is refused while sprites are still loading, as well as when the data has expired.
		if ( !mMainScript.IsLoadResOk() )
		{
			return;
		}
		
		PvpWorldCupManager.ResetPvpWorldCupShopTime();
	}

	void InitShopItemObj()
	{
		// Six clones of the template are made once; RefreshShopItem indexes them by position, so
		// the shop list is expected to hold at most six IDs.
		for( int i=0 ; i<6 ; i++)
		{
			GameObject itemObj = NGUITools.AddChild(objShopPanel, objShopItem);
			itemObj.transform.localPosition = objShopItem.transform.localPosition;
			WorldCupRentUI_RentShopItem itemScript = itemObj.GetComponent<WorldCupRentUI_RentShopItem>();
			// This index is what a purchase later reports back to PvpWorldCupManager.
			itemScript.SetIndex(i);
			mListShopItemScript.Add(itemScript);
			itemObj.SetActive(true);
		}
	}

	void RefreshShopItem()
	{
		List<int> shopList = PvpWorldCupManager.GetPvpWorldShopList();
		for(int i=0 ; i<shopList.Count ; i++ )
		{
			// Items given an ID of 0 or less hide themselves in UpdateTroopId.
			mListShopItemScript[i].UpdateTroopId(shopList[i]);
		}
		
		UIGrid uiGrid = objShopPanel.GetComponent<UIGrid>();
		// Asks the grid to lay out its children again on its next update.
		uiGrid.repositionNow = true;
	}
	
	void RefreshDisposeItem()
	{
		List<int> disList = PvpWorldCupManager.GetBuyTroops();
		foreach(int troopID in disList )
		{
			AddDisposeItem(troopID);
		}
	}

	private void AddDisposeItem(int aiTroopID)
	{
		// Each call adds a row and removes none, so it runs once per bought troop: at start for
		// earlier purchases and on each buy event.
		GameObject itemObj = NGUITools.AddChild(objDisposePanel, objDisposeItem);
		itemObj.transform.localPosition = objDisposeItem.transform.localPosition;
		WorldCupRentUI_RentDisposeItem itemScript = itemObj.GetComponent<WorldCupRentUI_RentDisposeItem>();
		itemScript.SetTroopID(aiTroopID);
		itemObj.SetActive(true);
		
		UITable uiTable = objDisposePanel.GetComponent<UITable>();
		uiTable.repositionNow = true;
	}
}
