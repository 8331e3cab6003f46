/*
 * Renders one attachment slot in a mail reader. Each Show method resets the slot position, enables
 * the icon sprite and count label, and copies the attachment into a private field. It then looks
 * up a table row for the icon atlas and sprite name, and records which attachment kind the slot
 * holds. OnClick later reads that kind and the stored copy to open an equipment, item or currency
 * tooltip. Clear blanks the icon and count and sets the kind to none, so a click on a cleared slot
 * matches none of OnClick's branches.
 */
using UnityEngine;

public class MailItemTemplate : MonoBehaviour {
	public UISprite      icon;
	public UILabel       Num;
	public GameObject    itemobj;
	/// <summary>
	/// Defaults to money, so OnClick on a slot that was never shown or cleared takes the currency
	/// branch.
	/// </summary>
	public eSysMailAttachType eMailType = eSysMailAttachType.SysAttachMoney;
	/// <summary>
	/// These hold the last shown attachment. An equip or item Show overwrites mItem and a money
	/// Show overwrites mMoney, leaving the other one as it was.
	/// </summary>
	private ItemArchive  mItem	= new ItemArchive();
	private MailMoney    mMoney = new MailMoney();
	
	public void ShowAttachEquip(ItemArchive equip, eSysMailAttachType type)
	{
		itemobj.transform.localPosition = Vector3.zero;
		icon.gameObject.GetComponent<UISprite>().enabled = true;
		Num.gameObject.GetComponent<UILabel>().enabled = true;
		equip.CopyTo(mItem);
		EquipField ef = Table<EquipField>.GetField(equip.mItemId);
		this.eMailType = type;
		icon.gameObject.AddComponent<SpriteLoader>();
		icon.gameObject.GetComponent<SpriteLoader>().atlasPath = ef.mEquipAltasName;
		icon.gameObject.GetComponent<SpriteLoader>().spriteName = ef.mImageName;		
		// Equipment shows an empty count, unlike items and currency.
		Num.text = string.Empty;	
	}
	public void ShowAttachItem(ItemArchive item, eSysMailAttachType type)
	{
		itemobj.transform.localPosition = Vector3.zero;
		icon.gameObject.GetComponent<UISprite>().enabled = true;
		Num.gameObject.GetComponent<UILabel>().enabled = true;
		item.CopyTo(mItem);
		ItemField itemfield = Table<ItemField>.GetField(item.mItemId);
		this.eMailType = type;
		icon.gameObject.AddComponent<SpriteLoader>();
		icon.gameObject.GetComponent<SpriteLoader>().atlasPath = itemfield.mItemAltasName;
		icon.gameObject.GetComponent<SpriteLoader>().spriteName = itemfield.mImageName;
		Num.text = item.mItemNum.ToString();	
	}
	public void ShowAttachMoney(MailMoney money, eSysMailAttachType type)
	{
		itemobj.transform.localPosition = Vector3.zero;
		icon.gameObject.GetComponent<UISprite>().enabled = true;
		Num.gameObject.GetComponent<UILabel>().enabled = true;
		this.eMailType = type;
		money.CopyTo(mMoney);
		CurrencyField currencyfield = Table<CurrencyField>.GetField((int)money.mCurrencyType);
		icon.gameObject.AddComponent<SpriteLoader>();
		icon.gameObject.GetComponent<SpriteLoader>().atlasPath = currencyfield.mStrBigAtlasDir;
		icon.gameObject.GetComponent<SpriteLoader>().spriteName = currencyfield.mStrBigSpriteName;	
		Num.text		= money.mCurrencyNum.ToString();	
	}
	
	void OnClick()
	{
		if( eMailType == eSysMailAttachType.SysAttachEquip)
		{
			// Only a positive id opens a tooltip.
			if (mItem.mItemId > 0)
			{				
				EquipToolTip.ShowToolTip((int)mItem.mItemId);
			}
		}
		else if( eMailType == eSysMailAttachType.SysAttachItem)
		{
			if (mItem.mItemId > 0)
			{				
				ItemToolTip.ShowToolTip((int)mItem.mItemId);
			}
		}
		else if( eMailType == eSysMailAttachType.SysAttachMoney)
		{
			// Currency has no id check, and its tip takes the stored type and amount.
			ItemToolTip.ShowCurrencyTip((int)mMoney.mCurrencyType, (int)mMoney.mCurrencyNum);
		}
	}
	
	public void Clear()
	{
		icon.atlas = null;
		Num.text = string.Empty;
		eMailType = eSysMailAttachType.SysAttachNone;
	}
}
