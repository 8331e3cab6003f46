/*
 * Displays one reward slot. The public setters record whether the slot holds a currency (1), an
 * item (2) or nothing (0), along with the type and amount, then redraw it. Currency slots take
 * their icon from CurrencyField and their name from the string table for four known currencies.
 * Item slots take both icon and name from the item table.
 */
using UnityEngine;

public class VitalityAwardItem : MonoBehaviour {

	public UILabel labelName;
	public UILabel labelNum;
	public UISprite spriteIcon;

	int miAwardType;
	int miItemType;
	int miItemNum;
	
	////////
	public void SetAwardMoney(int aiType, int aiNum)
	{
		miAwardType = 1;
		SetAward( aiType , aiNum );
	}
	public void SetAwardItem(int aiType, int aiNum)
	{
		miAwardType = 2;
		SetAward( aiType , aiNum );
	}
	public void Clear()
	{
		miAwardType = 0;
		SetAward( 0 , 0 );
	}
	
	void SetAward( int aiType , int aiNum )
	{
		miItemType = aiType;
		miItemNum = aiNum;
		RefreshUI();
	}
	
	
	void Start () {
	
	}
	
	void RefreshUI()
	{
		//空
		if( miAwardType == 0 )
		{
			labelNum.text = string.Empty;
			spriteIcon.gameObject.SetActive(false);
			labelName.text = string.Empty;
			return ;
		}
		
		spriteIcon.gameObject.SetActive(true);
		
		//货币
		string strAltasAssetPath;
		string strAltasImgName;
		string strName;
		if( miAwardType == 1 )
		{
			strAltasAssetPath = CurrencyField.GetMoneyIconAssetPath( false, miItemType );
			strAltasImgName = CurrencyField.GetMoneyIconImgName( false, miItemType );
			switch( (CurrencyType)miItemType )
			{
			case CurrencyType.TOKEN:
				strName = Table<StrDicField>.GetField( (int)STRDIC_TYPE.Token ).mStrContent;
				break;
			case CurrencyType.MONEY:
				strName = Table<StrDicField>.GetField( (int)STRDIC_TYPE.Money ).mStrContent;
				break;
			case CurrencyType.ORE:
				strName = Table<StrDicField>.GetField( (int)STRDIC_TYPE.Ore ).mStrContent;
				break;
			case CurrencyType.SENIORORE:
				strName = Table<StrDicField>.GetField( (int)STRDIC_TYPE.SenOre ).mStrContent;
				break;
			// A currency outside the four listed still gets its icon and amount, but with an empty
			// name.
			default:
				strName = string.Empty;
				break;
			}
		}
		//道具
		else if( miAwardType == 2 )
		{
			ItemField itemFld = Table<ItemField>.GetField( miItemType );
			strAltasAssetPath = itemFld.mItemAltasName;
			strAltasImgName = itemFld.mImageName;
			strName = itemFld.mItemName;
		}
		else
		{
			// Any other award type returns here with the labels unchanged, after the icon has
			// already been made active.
			return ;
		}
		
		labelNum.text = "" + miItemNum;
		UIResHelper.SetSpriteImg( spriteIcon , strAltasAssetPath , strAltasImgName );
		labelName.text = "" + strName;
	}
}
