/*
 * List bar for one time-shop offer. SetUp stores the offer and shows its currency, item or
 * equipment in the item slot with a name. It also fills in the current and original prices and has
 * a SpriteLoader fetch the cost currency's icon. Clicking the bar passes the stored offer to the
 * shop's TimeShopBarOnClick.
 */
using UnityEngine;

public class MoneyShop_TimeShopBar : MonoBehaviour
{	
	public int goodID;
	
	public int mItemID;
	
	public MoneyShopUI moneyShopMain;
	
	public UISprite moneyIcon;			//货币图标
	
	public UILabel goodName;			//物品名字
	
	public UILabel costMoney;
	
	public UILabel oriPrice;
	
	public UISprite newSign;
	
	public ItemSlot ItemSlotWidget;
	
	public string saleFlag_Recommand;	//推荐
	public string saleFlag_Sales;		//特价
	public string saleFlag_New;			//新品上架
	public string saleFlag_Hot;			//热门

	//物品数据
	private GCTimeShopInfo mItemInfo;
	
	void Start ()
	{
	}

	void OnClickItem(GameObject go)
	{
	}
	
	public void SetUp(GCTimeShopInfo item)
	{
		mItemInfo = item;
        SetUpItem(item.m_ItemLogicType,item.m_ItemID,item.m_ItemNum);
		SetUpItemPrices(item.m_CostType,item.m_CostCount,item.m_CostOrigin);
	}
	
	void SetUpItem(byte m_ItemLogicType,uint m_ItemID,uint m_ItemNum)
    {
        // Any other logic type leaves the slot and name unchanged.
        switch(m_ItemLogicType)
        {
            case (byte)ItemObjectType.ITEM_OBJECT_TYPE_CURRENCY:
				ShowMoney(m_ItemID,m_ItemNum);
                break;
            case (byte)ItemObjectType.ITEM_OBJECT_TYPE_ITEM_DATA:
				ShowItem(m_ItemID,m_ItemNum);
                break;
            case (byte)ItemObjectType.ITEM_OBJECT_TYPE_EQUIP_DATA:
                ShowEquip(m_ItemID);
                break;
            default:
                break;
        }
        
    }
	
	void SetUpItemPrices(uint m_CostType,uint m_CostCount,uint m_CostOrigin)
	{
		costMoney.text = m_CostCount.ToString();
		oriPrice.text = string.Empty + m_CostOrigin;
		// The cost type is the key into the CurrencyField table, whose atlas and sprite name go to
		// a SpriteLoader for the icon.
		CurrencyField cf = Table<CurrencyField>.GetField(m_CostType);
		SpriteLoader tLoader = moneyIcon.gameObject.AddComponent<SpriteLoader>();
		tLoader.atlasPath = cf.mStrAtlas;
		tLoader.spriteName = cf.mStrSpriteName;
	}
	
    void ShowMoney(uint m_ItemID,uint m_ItemNum)
    {
		ItemSlotWidget.ShowMoney((CurrencyType)(int)m_ItemID, 0u, ItemSlot.ItemShowType.Type_Currency);
        // The amount is appended straight to the currency name, for example name + "500". The slot
        // itself is shown with a count of 0.
        goodName.text = Table<CurrencyField>.GetField(m_ItemID).mMoneyName+m_ItemNum.ToString();
    }

    void ShowItem(uint m_ItemID,uint m_ItemNum)
    {
		ItemSlotWidget.ShowItem((int)m_ItemID, ItemSlot.ItemShowType.Type_Item);
        goodName.text = Table<ItemField>.GetField(m_ItemID).mItemName;
    }

    void ShowEquip(uint m_ItemID)
    {
		ItemSlotWidget.ShowEquip((int)m_ItemID, ItemSlot.ItemShowType.Type_Equip);
        goodName.text = Table<EquipField>.GetField(m_ItemID).mEquipName;
    }
	
	/// <summary>
	/// Called by NGUI when this bar's collider is clicked. It relies on SetUp having stored the
	/// offer first.
	/// </summary>
	void OnClick()
	{
		moneyShopMain.TimeShopBarOnClick(mItemInfo);
	}
	
	/// <summary>
	/// Normal hides the sign, and Recommand, Hot and New show it with their sprite. Sales shows it
	/// only while IsStillFirst. Otherwise the sign keeps its active state with its sprite name
	/// cleared.
	/// </summary>
	void SetSaleFlag(MoneyShopField msf)
	{
		ClearSailFlags();
		MoneyShopSaleType type = msf.SaleFlag;
		switch(type)
		{
		case MoneyShopSaleType.eNormal:
			newSign.gameObject.SetActive(false);
			break;
		case MoneyShopSaleType.eRecommand:
			newSign.gameObject.SetActive(true);
			newSign.spriteName = saleFlag_Recommand;
			break;
		case MoneyShopSaleType.eHot:
			newSign.gameObject.SetActive(true);
			newSign.spriteName = saleFlag_Hot;
			break;
		case MoneyShopSaleType.eNew:
			newSign.gameObject.SetActive(true);
			newSign.spriteName = saleFlag_New;
			break;
		case MoneyShopSaleType.eSales:
			if(msf.IsStillFirst)
			{
				newSign.gameObject.SetActive(true);
				newSign.spriteName = saleFlag_Sales;
			}
			break;
		}
	}
	
	void ClearSailFlags()
	{
		newSign.spriteName = string.Empty;
	}
}
