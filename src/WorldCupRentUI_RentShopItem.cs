/*
 * Shows one shop offer: ship name and sprite, price with its currency icon, and either a buy
 * button or a bought flag. A purchase runs in three steps. OnClkBuy shows a confirmation,
 * CallBackBuy1 spends the currency through a CommonCurrencyCmd, and CallBackBuy2 records the
 * purchase with this item's troop ID and pool index. The data-expiry check is made both before and
 * after confirmation.
 */
using UnityEngine;

public class WorldCupRentUI_RentShopItem : MonoBehaviour
{
	public UIImageButton	objSelBtn;
	public UILabel			labelName;
	public UISprite			spriteShip;
	public GameObject		objBuyFlag;
	public UISprite			spriteMoney;
	public UILabel			labelMoney;
	
	
	private int				miIndex;
	private int				miTroopId = 0;

	/// <summary>
	/// Label color from the prefab, captured in Awake so it can be restored after the price was
	/// tinted for lack of funds.
	/// </summary>
	private Color			mClrMoney = Color.white;
	
	void Awake()
	{
		mClrMoney = labelMoney.color;
	}

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(objSelBtn.gameObject).onClick += OnClkBuy;
		UIEventListener.Get(spriteShip.gameObject).onClick += OnClkTip;
	}
	
	public void SetIndex(int aiIndex)
	{
		miIndex = aiIndex;
	}
	
	public void UpdateTroopId(int aiTroopId)
	{
		miTroopId = aiTroopId;
		// IDs of 0 or less hide the item and skip the table lookups.
		gameObject.SetActive(aiTroopId > 0);
		if (aiTroopId > 0)
		{
			RefreshUI();
		}
	}
	
	private void RefreshUI()
	{
		RefreshState();
		RefreshInfo();
	}

	private void RefreshState()
	{
		// A bought troop shows the flag in place of the buy button.
		bool bBuy = PvpWorldCupManager.IsBuyTroop(miTroopId);
		objSelBtn.gameObject.SetActive(!bBuy);
		objBuyFlag.SetActive(bBuy);
	}
	
	private void RefreshInfo()
	{
		ChildShipField shipInfo = Table<ChildShipField>.GetField(miTroopId);
		labelName.text = shipInfo.mName;
		UIResHelper.SetSpriteImg(spriteShip , shipInfo.AtlasDir, shipInfo.spriteName, false);
		
		PvpWorldCupTroopsField troosInfo = Table<PvpWorldCupTroopsField>.GetField(miTroopId);
		
		string strPath = CurrencyField.GetMoneyIconAssetPath(true, troosInfo.miCostMoneyType);
		string strName = CurrencyField.GetMoneyIconImgName(true, troosInfo.miCostMoneyType);
		
		UIResHelper.SetSpriteImg(spriteMoney , strPath, strName, false);
		
		// Compared against the price: e.g. holding 300 against a cost of 500 tints the price with
		// the FF4C4C color, while holding 500 or more keeps the original color.
		int iMoneyCount = (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)troosInfo.miCostMoneyType);
		if (iMoneyCount >= troosInfo.miCostMoneyNum)
		{
			labelMoney.color = mClrMoney;
		}
		else
		{
			labelMoney.color = GameTool.StringToColor("FF4C4C");
		}
		
		labelMoney.text = troosInfo.miCostMoneyNum.ToString() ;					
	}

	void OnClkBuy(GameObject obj)
	{
		if ( PvpWorldCupManager.IsDataOverTime(true) )
		{
			return;
		}
		
		string strTip = StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupShopBuyItemTip);
		ChildShipField shipInfo = Table<ChildShipField>.GetField(miTroopId);
		PvpWorldCupTroopsField troosInfo = Table<PvpWorldCupTroopsField>.GetField(miTroopId);
        string strMoneyType = CurrencyField.GetMoneyNameByMoneyType(troosInfo.miCostMoneyType);
		// The tip text's placeholders receive price, currency name and ship name in that order.
		strTip = string.Format(strTip, troosInfo.miCostMoneyNum, strMoneyType, shipInfo.mName);
		AgainToVerify.ShowVerifyInfo(strTip, CallBackBuy1, SettingMgr.PlayFlag.Play_PvpWorldShop);
	}
	
	void CallBackBuy1(GameObject obj)
	{
		// The dialog is closed first, so it closes even when the expiry check below stops the
		// purchase.
		AgainToVerify.CloseVerifyUI();
		
		if ( PvpWorldCupManager.IsDataOverTime(true) )
		{
			return;
		}
		
		PvpWorldCupTroopsField troosInfo = Table<PvpWorldCupTroopsField>.GetField(miTroopId);

        int costMoney = troosInfo.miCostMoneyNum;
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_PVPWORLDCUP_BUYSHIP);
        // CallBackBuy2 is registered as this command's callback, with 0 as the extra argument.
        cmd.SetArgs(CallBackBuy2, 0);

        cmd.AddCost((CurrencyType)troosInfo.miCostMoneyType, (uint)costMoney);
        CurrencyExProxy.UseCurrency(cmd);
	}

	void CallBackBuy2(CommonCurrencyCmd cmd)
	{
		// Records the purchase for this troop and pool slot, then updates only this item's bought
		// state.
		PvpWorldCupManager.BuyWorldCupShopItem(miTroopId, miIndex);	
		RefreshState();
	}


    void OnClkTip(GameObject obj)
	{
		if (miTroopId <= 0)
		{
			return;
		}
		
		GameObject tipUI = UIMgr.GetInstence().GetUIObject( PathConfig.ShipTips );
        if (null != tipUI)
        {
            tipUI.GetComponent<FormationTip>().ShowWorldCupTip(miTroopId, false);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, (int)ShipTipsType.WorldCupTroopAward, miTroopId, false);
        }
	}
}
