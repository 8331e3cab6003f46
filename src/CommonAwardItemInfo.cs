/*
 * Shows one reward (an item, equipment, a currency or alliance currency) on a prefab as an icon, a
 * count and an optional name, and opens the matching tooltip when the icon is clicked. SetAwardID
 * looks up an award row and passes it by type to SetAwardItem, SetAwardMoney or SetAwardEquip.
 * Each of these, like SetAllianceMoney, hands the icon and count to SetAwardInfo, then records
 * which kind is shown and its table id for OnClk to read. ShowUI toggles either the whole
 * GameObject or only the sprite and labels, so SetShowAndHideAll must be called before any setter.
 * Both tooltip kinds are closed when the object is disabled or destroyed.
 */
using UnityEngine;
//整个预设挂着脚本
public class CommonAwardItemInfo : MonoBehaviour
{
	//x下面的奖励 预设 显示出来
	string strIcon_ImgSet_AllianceMoney = Game.LanguageText + "/UI/Icons/Mailicon";
	string strIcon_Img_AllianceMoney = "Lianmengmijing_bj7";
	public UISprite awardSprite;
	public UILabel awardNumLabel;
	public UILabel labelName;
	public bool useX = true; 			//是否显示 “x”
	bool mbShowAndHideAll = true;		//只Show和Hide 预设 gameobj不控制内部的控件
	/// <summary>
	/// The last setter called leaves at most one of these three flags true, and OnClk checks them
	/// in item, equipment, currency order.
	/// </summary>
	bool mbItem;
	bool mbEquip;
	bool mbCurrency;
	/// <summary>
	/// Table id of the shown reward; SetAllianceMoney stores -1, which OnClk then passes on to
	/// ShowCurrencyTip.
	/// </summary>
	int miType;
	/// <summary>
	/// Only the currency setters write this, and it is read only for the currency tooltip.
	/// </summary>
	int mCurrencyNum;
	public void SetShowSpecChar( bool lb)
	{
		useX = lb;
	}

	/// <summary>
	/// 需要控制内部控件的时候 false 就行
	/// </summary>
	/// <param name="lb"></param>
	public void SetShowAndHideAll( bool lb)
	{
		mbShowAndHideAll = lb;
	}

	public void SetAwardID( int aAwardID)
	{
		int miAwardID = aAwardID;

		// Ids of zero or below hide the display and keep the previous kind flags, so a click still
		// reports the earlier reward if the sprite stays reachable.
		if( miAwardID <= 0)
		{
			ShowUI( false);
			return;
		}

		AwardInfoField aInfo =null;

		aInfo = Table<AwardInfoField>.GetField(miAwardID);
		// An award type that matches none of the three branches changes nothing: the display and
		// flags stay as they were.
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
		mbCurrency = false;
		miType = liType;
		if( labelName != null)
		{
			labelName.text = itemInfo.mItemName;
		}
	}

	public void SetAwardMoney( int liType, int num)
	{
		string icon_ImgSet = CurrencyField.GetMoneyIconAssetPath( false, liType);
		string icon_Img = CurrencyField.GetMoneyIconImgName(false, liType);
		SetAwardInfo(icon_ImgSet,icon_Img , num);

		mbItem = false;
		mbEquip = false;
		mbCurrency = true;
		miType = liType;
		mCurrencyNum = num;
		if( labelName != null)
		{
			labelName.text = CurrencyField.GetMoneyNameByMoneyType( liType);
		}
	}

	
	public void SetAllianceMoney( int num)
	{
		SetAwardInfo(strIcon_ImgSet_AllianceMoney,strIcon_Img_AllianceMoney , num);
		
		mbItem = false;
		mbEquip = false;
		mbCurrency = true;
		miType = -1;
		mCurrencyNum = num;
		if( labelName != null)
		{
			labelName.text = StrDicField.GetStr(STRDIC_TYPE.AlliancePoint);
		}
	}

	public void SetAwardEquip( int liType, int num)
	{
		EquipField eInfo = Table<EquipField>.GetField(liType);
		SetAwardInfo(eInfo.mEquipAltasName, eInfo.mImageName , num);

		mbItem = false;
		mbEquip = true;
		mbCurrency = false;
		miType = liType;
		if( labelName != null)
		{
			labelName.text = eInfo.mColor + eInfo.mEquipName;
		}
	}

	/// <summary>
	/// 恢复默认的状态
	/// </summary>
	public void Clear()
	{
		ShowUI( false);
	}

	void SetAwardInfo( string strImgPath, string strImg, int num)
	{
		// Counts below 1 hide the display. For example, num 3 shows "x3" when useX is set and "3"
		// when it is not, while num 0 shows an empty label.
		bool lb = (num >= 1);
		ShowUI( lb);

		if( useX)
		{
			if( awardNumLabel != null)
			{
				awardNumLabel.text = (lb? "x" + num : string.Empty);
			}
		}
		else
		{
			if( awardNumLabel != null)
			{
				if( num == 0)
				{
					awardNumLabel.text = string.Empty;
				}
				else
				{
					awardNumLabel.text = ( lb? string.Empty + num : string.Empty );
				}
			}
		}

		if( awardSprite != null)
		{
			UIResHelper.SetSpriteImg(awardSprite, strImgPath, strImg, true);
		}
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
		else if( mbCurrency)
		{
			ItemToolTip.ShowCurrencyTip(miType, mCurrencyNum);
		}

	}

	void Awake()
	{
		// References not set in the inspector fall back to the first matching component found on
		// this object or its children.
		if(awardSprite == null)
			awardSprite = gameObject.GetComponentInChildren<UISprite>();
		if(awardNumLabel == null)
			awardNumLabel = gameObject.GetComponentInChildren<UILabel>();
	}

	void Start()
	{
        // Needs awardSprite to be non-null by this point, either from the inspector or from Awake.
        UIEventListener.Get( awardSprite.gameObject).onClick += OnClk;
	}
	void OnDisable()
	{
		// When ShowUI(false) deactivates the whole object, this also runs and closes any tooltip
		// that is open.
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
	}
	void OnDestroy()
	{
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
	}

	public void ShowUI( bool lb)
	{
		// In per-control mode, the root object's own active state is never changed here.
		if( mbShowAndHideAll)
		{
			gameObject.SetActive(lb);
		}
		else
		{
			if( awardSprite != null)
			{
				awardSprite.gameObject.SetActive(lb);
			}
			if( awardNumLabel != null)
			{
				awardNumLabel.gameObject.SetActive(lb);
			}
			if( labelName != null)
			{
				labelName.gameObject.SetActive(lb);
			}
		}
        
	}

	public UILabel Getlabel() {
		return awardNumLabel;
	}

	public UISprite GetSprite() {
		return awardSprite;
	}

}
