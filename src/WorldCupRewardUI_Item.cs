/*
 * Shows one reward row, filling its child award displays with the reward's items and currency. A
 * claim button or a claimed flag is shown, depending on PvpWorldCupManager.
 */
using UnityEngine;


public class WorldCupRewardUI_Item : MonoBehaviour 
{
	public UIImageButton			imgGetAwardBtn;
	public GameObject				objGetAwardFlag;

	private CommonAwardItemInfo[]	mAwardItems;
	
	private int						miRewardID = -1;
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(imgGetAwardBtn.gameObject).onClick += OnClkGetAward;
	}
	
	public void SetRewardID(int aiValue)
	{
		miRewardID = aiValue;
		RefreshUI();
	}
	
	void Awake()
	{
		// Awake runs before the parent's Start calls SetRewardID, so the displays are collected
		// and hidden by the time they are filled.
		mAwardItems = this.gameObject.GetComponentsInChildren<CommonAwardItemInfo>();
		foreach(CommonAwardItemInfo itemInfo in mAwardItems)
		{
			itemInfo.SetShowAndHideAll(false);
			itemInfo.useX = false;
		}
	}
	
	
	private void RefreshUI()
	{
		WorldCupRewardField fieldInfo = Table<WorldCupRewardField>.GetField(miRewardID);
		
		int itemIndex = 0;
		// Valid entries are packed from slot 0; e.g. IDs [101, 0, 205] with counts [2, 5, 1] fill
		// slots 0 and 1, and the currency then goes to slot 2.
		for(int i=0 ; i<fieldInfo.mAwardItemTypes.Length ; i++ )
		{
			int iItemID = fieldInfo.mAwardItemTypes[i];
			int iItemNum = fieldInfo.mAwardItemNums[i];
			if (iItemID > 0 && iItemNum > 0)
			{
				mAwardItems[itemIndex].SetAwardItem(iItemID, iItemNum);
				itemIndex += 1;
			}
		}

		if (fieldInfo.miAwardMoneyType >= 0 && fieldInfo.miAwardMoneyNum > 0)
		{
			mAwardItems[itemIndex].SetAwardMoney(fieldInfo.miAwardMoneyType, fieldInfo.miAwardMoneyNum);
		}

		RefreshBtnState();
	}
	
	private void RefreshBtnState()
	{
		bool bCanGet = PvpWorldCupManager.IsCanGetAward(miRewardID);
		bool bIsGeted = PvpWorldCupManager.IsGetedAward(miRewardID);
		
		// A reward that can't be claimed gets a disabled, grayed button; once claimed, the button
		// is hidden and the flag shown.
		imgGetAwardBtn.Enable(bCanGet);
		GameTool.SetImgGray(imgGetAwardBtn.target, !bCanGet);
		imgGetAwardBtn.gameObject.SetActive( !bIsGeted );
		objGetAwardFlag.SetActive( bIsGeted );
	}
	
	void OnClkGetAward(GameObject obj)
	{
		// Button state is refreshed right after the request, showing whatever PvpWorldCupManager
		// reports at that moment.
		PvpWorldCupManager.GetAward(miRewardID);
		RefreshBtnState();
	}
}
