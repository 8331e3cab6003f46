/*
 * Fills a reward panel for one vitality award. SetAwardID stores the ID and the claimable flag,
 * lays the award's currencies and then its items into the item slots, and clears the rest. The get
 * button is enabled and ungrayed only when the award is claimable; pressing it hides the panel and
 * asks VitalityMgr to grant the award.
 */
using UnityEngine;

public class VitalityAward : MonoBehaviour {
	public GameObject objBtnExit;
	public GameObject objBtnGet;
	public VitalityAwardItem[] itemScript;
	int miAwardID;
	bool mbOk;
	
	//////////
	public void SetAwardID( int aiID , bool abOk )
	{
		miAwardID = aiID;
		mbOk = abOk;

		RefreshUI();

		//界面上有很多sprite会改变，加载图集
		UIResHelper.LoadSpriteRes(PathConfig.VitalityUI);
	}
	
	void Start () 
	{
		UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
		UIEventListener.Get(objBtnGet).onClick += OnClkBtnGet;
	}
	
	void RefreshUI()
	{
		int liItemShowCount = 0;
		VitalityAwardField fi = Table<VitalityAwardField>.GetField( miAwardID );
		//货币
		for( int i = 0 ; i < fi.marrMoneyType.Length ; i ++ )
		{
			// Currency type 0 counts as a real type, while an item type must be above 0. E.g. two
			// currencies and one item over four slots put money in slots 0–1 and the item in slot
			// 2, and clear slot 3. The slot array must be at least as long as the number of shown
			// entries.
			if( fi.marrMoneyType[i] >= 0 && fi.marrMoneyNum[i] > 0 )
			{
				itemScript[liItemShowCount].SetAwardMoney( fi.marrMoneyType[i] , fi.marrMoneyNum[i] );
				liItemShowCount ++;
			}
		}
		//道具
		for( int i = 0 ; i < fi.marrItemType.Length ; i ++ )
		{
			if( fi.marrItemType[i] > 0 && fi.marrItemNum[i] > 0 )
			{
				itemScript[liItemShowCount].SetAwardItem(fi.marrItemType[i] , fi.marrItemNum[i]);
				liItemShowCount ++;
			}
		}
		//剩余的那些，清掉信息
		for( int i = liItemShowCount ; i < itemScript.Length ; i ++ )
		{
			itemScript[i].Clear();
		}
		
		objBtnGet.GetComponent<UIImageButton>().Enable(mbOk);
		GameTool.SetImgGray(objBtnGet.GetComponent<UIImageButton>().target, !mbOk);
	}
	
	/////////////////////
	void OnClkBtnExit( GameObject obj )
	{
		gameObject.SetActive(false);
	}
	void OnClkBtnGet( GameObject obj )
	{
		OnClkBtnExit( obj );
		
		VitalityMgr.ProcessGetAward( miAwardID );
	}
	
}
