/*
 * Drives one NGUI icon slot that can show an item, equipment, gem, commander or currency. It loads
 * the sprite through a SpriteLoader on the icon and fills the count and optional name labels from
 * the matching table row. Each Show or Init call records a table ID and an ItemShowType, and
 * OnClick later reads these to open the matching tooltip or the commander-experience shop. Init,
 * the graying ShowItem overload and UpDateItem write the count as owned/required, taking the owned
 * amount from ItemOperate. Clear resets the sprite, labels and type, so a reused slot shows
 * nothing and ignores clicks until it is shown again.
 */
using UnityEngine;

public class ItemSlot: MonoBehaviour 
{
	public UILabel Num;
	public UISprite icon;
	
	//Icon右下角显示的等级
	public GameObject lvobj;
	public UILabel lvtext;
	public UILabel NameTxt  = null;
	/// <summary>
	/// Selects what OnClick opens; Type_Commander and Type_None open nothing.
	/// </summary>
	public enum ItemShowType
	{
	    Type_None   = 0,
		Type_Equip   =1,
		Type_Item    = 2,
		Type_CMDShop =3, // 是否是指挥官经验商店.如果是，需要让他可以点击.
		Type_Currency=4, 
		Type_Commander=5,
	}
	
	/// <summary>
	/// Written by every Show and Init call and by Clear (as Type_None); only OnClick reads it.
	/// </summary>
	private ItemShowType optype = ItemShowType.Type_Item;
	/// <summary>
	/// Table ID passed to the item or equipment tooltip; ShowMoney and UpDateItem leave it
	/// unchanged.
	/// </summary>
	private int mItemTabID = 0;
	/// <summary>
	/// Set only by ShowMoney, together with mCurrencyCount, for the currency tip.
	/// </summary>
	private int mCurrencyID = 0;
	private int mCurrencyCount = 0;


	/// <summary>
	/// Shows an item against a required amount and always sets Type_Item. Owning 3 with nNum 5
	/// gives "3/5"; when bGray is true the text gets an NGUI color tag prefix and the icon is
	/// grayed.
	/// </summary>
	public void Init(int nNum,int ItemID,bool bGray)
	{		
		mItemTabID = ItemID;
		optype = ItemShowType.Type_Item;
		
		int ItemNum = ItemOperate.GetItemNumByItemId((uint)ItemID);
		
		string str = ItemNum + "/" + nNum;
		if (bGray)
		{
			Num.text = "[FF4C4C]" + str;
		}
		else
		{
			Num.text =str;
		}


		ItemField ItemTable = Table<ItemField>.GetField(ItemID);
		// A SpriteLoader that no PanelLoader has applied yet is reused with this ID's atlas and
		// sprite.
		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = ItemTable.mItemAltasName;
		sl.spriteName = ItemTable.mImageName;

		GameTool.SetImgGray (icon,bGray);
	}
	//装备ID，类型
	public void ShowEquip(int EquipTabID,ItemShowType etype)
	{
		mItemTabID = EquipTabID;
		optype = etype;
		EquipField EquipTable = Table<EquipField>.GetField(EquipTabID);
		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = EquipTable.mEquipAltasName;
		sl.spriteName = EquipTable.mImageName;
	}

    public void ShowCommander(int CommanderID, ItemShowType etype)
    {
        mItemTabID = CommanderID;
        optype = etype;
        CommanderField CommanderTable = Table<CommanderField>.GetField(CommanderID);
        SpriteLoader sl = icon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
            sl = icon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = CommanderTable.mAltas;
        sl.spriteName = CommanderTable.mImageName;
    }

	//装备ID，数量，类型
	public void ShowEquip(int EquipTabID,int nNum,ItemShowType etype)
	{
		mItemTabID = EquipTabID;
		optype = etype;
		EquipField EquipTable = Table<EquipField>.GetField(EquipTabID);
		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = EquipTable.mEquipAltasName;
		sl.spriteName = EquipTable.mImageName;
		// Unlike the two-argument overload, this one overwrites the count and, if NameTxt is
		// assigned, the name label.
		Num.text = nNum.ToString();
		if (null != NameTxt)
		{
			NameTxt.text = EquipTable.mEquipName;
		}
	}

	//物品ID，类型
	public void ShowItem(int ItemTabID,ItemShowType etype)
	{
		mItemTabID = ItemTabID;
		optype = etype;
		
		ItemField ItemTable = Table<ItemField>.GetField(ItemTabID);

		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = ItemTable.mItemAltasName;
		sl.spriteName = ItemTable.mImageName;
	}

	//物品ID，数量，类型
	public void ShowItem(int ItemTabID,int nNum,ItemShowType etype = ItemShowType.Type_Item)
	{
		mItemTabID = ItemTabID;
		optype = etype;
		
		ItemField ItemTable = Table<ItemField>.GetField(ItemTabID);
		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = ItemTable.mItemAltasName;
		sl.spriteName = ItemTable.mImageName;

		Num.text = nNum.ToString();
		if (null != NameTxt)
		{
			NameTxt.text = ItemTable.mItemName;
		}
	}
	/// <summary>
	/// Records the currency type and count for OnClick instead of mItemTabID, and uses the big
	/// atlas and sprite of the currency row.
	/// </summary>
	public void ShowMoney(CurrencyType currencyType, uint uCount, ItemShowType etype )
	{
		optype = etype;
		mCurrencyID = (int)currencyType;
		mCurrencyCount = (int)uCount;
		
		CurrencyField item = Table<CurrencyField>.GetField((int)currencyType);
		SpriteLoader sl = icon.gameObject.GetComponent<SpriteLoader>();
		if (null == sl)
		{
			sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = item.mStrBigAtlasDir;
		sl.spriteName = item.mStrBigSpriteName;
		
		Num.text = uCount.ToString();
		if (null != NameTxt)
		{
			NameTxt.text = item.mMoneyName;
		}
	}
	/// <summary>
	/// /初始化物品信息
	/// </summary>
	/// <param name="ItemTabID">Item索引ID</param>
	/// <param name="nNum">物品数量</param>
	/// <param name="etype">物品显示类型</param>
	public void ShowItem(int ItemTabID,int nNum, bool bGray, ItemShowType etype = ItemShowType.Type_Item)
	{
		mItemTabID = ItemTabID;
		optype = etype;
		
		// Same owned/required text and graying as Init, except that the caller chooses etype.
		int ItemNum = ItemOperate.GetItemNumByItemId((uint)ItemTabID);

		string strNum = ItemNum + "/" + nNum;

		if (bGray)
		{
			Num.text = "[FF4C4C]" + strNum;
		}
		else
		{
			Num.text = strNum;
		}
		
		ItemField ItemTable = Table<ItemField>.GetField(ItemTabID);
		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
		sl.atlasPath = ItemTable.mItemAltasName;
		sl.spriteName = ItemTable.mImageName;

		GameTool.SetImgGray (icon,bGray);
	}
	/// <summary>
	/// Does nothing for Type_None, Type_Commander or any other unlisted type, so a cleared slot
	/// stays inert.
	/// </summary>
	public void OnClick()
	{
		if (optype == ItemShowType.Type_Equip)
		{
            EquipToolTip.ShowToolTip(mItemTabID);
		}
		else if (optype == ItemShowType.Type_Item)
		{
            ItemToolTip.ShowToolTip(mItemTabID);
		}
		else if (optype == ItemShowType.Type_Currency)
		{
            ItemToolTip.ShowCurrencyTip(mCurrencyID, mCurrencyCount);
        }
        else if (optype == ItemShowType.Type_CMDShop)
        {
            // Opens the dynamic shop on the commander-experience tab instead of showing a tooltip.
            UIMgr.GetInstence().ShowUI(PathConfig.DynamicShopUI, new object[] { ShopType.CommanderExp });
        }
	}
	
	/// <summary>
	/// Clearing the sprite alone does not remove the SpriteLoader; a later Show call gives it the
	/// new atlas and sprite.
	/// </summary>
	public void Clear()
	{
		icon.atlas = null;
		icon.spriteName = null;
		if (null != Num)
		{
			Num.text = string.Empty;
		}		
		
		optype = ItemShowType.Type_None;
		if (null != lvobj)
		{
			lvobj.SetActive(false);
		}
		if (null != lvtext)
		{
			lvtext.text = string.Empty;
		}
	}

//下面几个函数用于 宝石装卸界面
	//宝石ID，类型
	public void ShowGem(int ItemTabID,ItemShowType etype)
	{
		mItemTabID = ItemTabID;
		optype = etype;

		ItemField ItemTable = Table<ItemField>.GetField(ItemTabID);
        SpriteLoader sl = icon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
		}
        sl.atlasPath = ItemTable.mItemAltasName;
        sl.spriteName = ItemTable.mImageName;
		
		// The ShowGem overloads are the only methods that turn lvobj on, and they write the level
		// from the GemInfoField row with the same ID; Clear turns it off again.
		if (null != lvobj)
		{
			lvobj.SetActive(true);
		}
		
		GemInfoField gemInfoTable = Table<GemInfoField>.GetField(ItemTabID);
		if (null != lvtext)
		{
			lvtext.text = string.Empty + gemInfoTable.mLevel;
		}
	}
	
	//宝石ID，数量，类型
	public void ShowGem(int ItemTabID,int nNum,ItemShowType etype)
	{
		mItemTabID = ItemTabID;
		optype = etype;
		
		ItemField ItemTable = Table<ItemField>.GetField(ItemTabID);

		SpriteLoader sl = icon.gameObject.GetComponent <SpriteLoader>();
		if (null == sl)
		{
		    sl = icon.gameObject.AddComponent <SpriteLoader>();
        }
		sl.atlasPath = ItemTable.mItemAltasName;
		sl.spriteName = ItemTable.mImageName;

		if (null != lvobj)
		{
			lvobj.SetActive(true);
		}
		
		GemInfoField gemInfoTable = Table<GemInfoField>.GetField(ItemTabID);
		if (null != lvtext)
		{
			lvtext.text = string.Empty + gemInfoTable.mLevel;
		}
		
		Num.text = nNum.ToString();
	}


	/// <summary>
	/// Refreshes only the count text and gray state. The sprite, mItemTabID and optype stay as the
	/// last Show or Init call left them.
	/// </summary>
	public void UpDateItem( int nItemID, int nCount, bool bGray)
	{
		int ItemNum = ItemOperate.GetItemNumByItemId((uint)nItemID);
		
		string str = ItemNum + "/" + nCount;
		if (bGray)
		{
			Num.text = "[FF4C4C]" + str;
		}
		else
		{
			Num.text =str;
		}
		
		GameTool.SetImgGray (icon,bGray);
	}
}
