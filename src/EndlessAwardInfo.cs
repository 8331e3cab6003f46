/*
 * Shows one reward as an icon and an "x" count and, when the icon is clicked, opens an item or
 * equipment tooltip. SetAwardID looks up the award row and passes it by type to one of three
 * setters, which share SetAwardInfo and record the kind and id for OnClk. The display is always
 * hidden or shown by toggling the whole GameObject, and both tooltip kinds close when it is
 * disabled or destroyed.
 */
using UnityEngine;

public class EndlessAwardInfo : MonoBehaviour 
{
    public UISprite awardSprite;
    public UILabel awardNumLabel;

	bool mbItem;
	bool mbEquip;
	int miType;

    public void Start()
    {
        // awardSprite has no fallback lookup, so it must be assigned in the inspector.
        UIEventListener.Get(awardSprite.gameObject).onClick += OnClk;
    }
	public void OnDisable()
	{
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
	}
	public void OnDestroy()
	{
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
	}
    public void SetAwardID(int aAwardID)
    {
		int miAwardID = aAwardID;

		// Ids of zero or below hide the object and keep the previous flags.
		if( miAwardID <= 0)
		{
			gameObject.SetActive(false);
			return;
		}

		AwardInfoField aInfo =null;

		aInfo = Table<AwardInfoField>.GetField(miAwardID);
		if( aInfo.miAwardType == (int)AwardInfoField.AwardType.eMoney)
		{
			SetAwardMoney(aInfo.miType, aInfo.miNum);
		}
		else if( aInfo.miAwardType == (int)AwardInfoField.AwardType.eEquip)
		{
			SetAwardEquip(aInfo.miType, aInfo.miNum);
		}
		else if( aInfo.miAwardType == (int)AwardInfoField.AwardType.eItem)
		{
			SetAwardItem(aInfo.miType, aInfo.miNum);
		}
    }

	public void SetAwardItem( int liType, int num)
	{
		ItemField itemInfo = Table<ItemField>.GetField(liType);
		SetAwardInfo(itemInfo.mItemAltasName,itemInfo.mImageName , num);
		
		mbItem = true;
		mbEquip = false;
		miType = liType;
	}
	
	public void SetAwardMoney( int liType, int num)
	{
		string icon_ImgSet = CurrencyField.GetMoneyIconAssetPath( false, liType);
		string icon_Img = CurrencyField.GetMoneyIconImgName(false, liType);
		SetAwardInfo(icon_ImgSet,icon_Img , num);
		
		// Currency clears both flags, so clicking a currency reward opens no tooltip.
		mbItem = false;
		mbEquip = false;
		miType = liType;
	}
	
	public void SetAwardEquip( int liType, int num)
	{
		EquipField eInfo = Table<EquipField>.GetField(liType);
		SetAwardInfo(eInfo.mEquipAltasName, eInfo.mImageName , num);
		
		mbItem = false;
		mbEquip = true;
		miType = liType;
	}
    void SetAwardInfo( string strImgPath, string strImg, int num)
    {
		// Counts below 1 hide the object; num 5 shows "x5".
		bool lb = (num >= 1);
		gameObject.SetActive( lb);

        awardNumLabel.text = (lb? "x" + num : string.Empty);
        
		UIResHelper.SetSpriteImg(awardSprite, strImgPath, strImg, true);
    }
    
	void OnClk(GameObject obj)
	{

		if( mbItem)
		{
			ItemToolTip.ShowToolTip(miType);
		}
		else if( mbEquip)
		{
			EquipToolTip.ShowToolTip(miType);
		}
	}
}
