/*
 * Shows the tower dungeon as three stage cards: the floor before the newest reached floor, that
 * floor (selected), and the one after it. Each card is cloned from a template under objParent.
 * RefreshUI rebuilds everything on Start and on each tower reset count change: LoadData scans the
 * config table, the cards are recreated, the reset button and star award panel refresh, and sprite
 * loading restarts. While sprites load, mbLoadOk is false and award and enter clicks are ignored.
 */
using UnityEngine;

public class TowerStageUI : MonoBehaviour
{
	//按钮 退出界面
	public GameObject objBtnExit;
	public GameObject objBtnEnter;

	public GameObject objReset;

	public GameObject objParent;
	public GameObject objLeft;	//左部模板
	public GameObject objCenter;//中间模板
	public GameObject objRight;	//右部模板

	public UILabel labelStart;
	public UIImageButton imgBtnAward;
	public TweenScale mTweenScript;

	
	//层数
	public UILabel labelFloor;
	
	//奖励图片
	public UISprite[] objAwardMoneyImg;
	//奖励数量
	public UILabel[] objAwardMoneyNum;

	public UILabel labeldaycount;

	public UILabel labelFloorAward;

	public UILabel labelDes;

	private GameObject mSelObj;

	
	/// <summary>
	/// Filled by LoadData. Left is null when the newest floor is the first floor, right is null
	/// when it is the last, and all three are null if it is never found.
	/// </summary>
	private FubenConfigField mTabLeft;	//左侧关卡的配置表信息
	private FubenConfigField mTabCenter;//中间关卡的配置表信息
	private FubenConfigField mTabRight;	//右侧关卡的配置表信息

	/// <summary>
	/// Fuben of the centre card, set by CreateObjInfo. It stays -1 until a centre card has been
	/// built.
	/// </summary>
	private int miFubenID = -1;
	/// <summary>
	/// Fuben whose star award is shown, chosen by RefreshAward; the award request and
	/// RefreshFubenInfo both read it.
	/// </summary>
	private int miAwardFubenID = -1;
	private int miStageID = -1;
	private int miTransferID = -1;

	private int miCurFloor;
	private int miAllFloor;

	private System.Collections.Generic.List<GameObject> mDymObjList = 
		new System.Collections.Generic.List<GameObject>();


	private UIMgr.LoadOkCallBack mCallBackInfo;

	private string mstrFloor = string.Empty;
	private string mstrDayCount = string.Empty;
	private string mstrFloorAward;

	private bool mbLoadOk = true;	//载入完成

	void Awake()
	{
		// The opener's load callback is read only when exactly two UI arguments were passed, from
		// index 1.
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.TowerStageUI) == 2)
		{
			mCallBackInfo = UIMgr.GetInstence().GetUIArg<UIMgr.LoadOkCallBack>(PathConfig.TowerStageUI, 1);
		}

		mstrDayCount = StrDicField.GetStr(STRDIC_TYPE.Tower_ResetCount);
		mstrFloor = StrDicField.GetStr(STRDIC_TYPE.Tower_floor);
		mstrFloorAward = StrDicField.GetStr(STRDIC_TYPE.Tower_StarFloor);

		labelFloor.text = string.Empty;

		UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
		UIEventListener.Get(objBtnEnter).onClick += OnClkBtnEnter;
		UIEventListener.Get(objReset).onClick += OnClkBtnReset;
		UIEventListener.Get(imgBtnAward.gameObject).onClick += OnClkAward;
	}

	void Start()
	{
		RefreshUI(null);
	}

	void OnEnable()
	{
		EventMgr.RegisterEvent(EventEnum.OnTowerResetCountChg, RefreshUI);
	}

	void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnTowerResetCountChg, RefreshUI);
	}

	/// <summary>
	/// Counts tower rows in table order and places the three cards. Every row before the newest one
	/// overwrites left, so left ends as its direct predecessor, and the first row after it becomes
	/// right. Example: tower IDs 101 to 110 with newest 104 give left 103, centre 104, right 105,
	/// miCurFloor 4 and miAllFloor 10.
	/// </summary>
	void LoadData()
	{
		bool allreadyGetSet = false;
		bool haveGetFloorAward = false;
		mTabLeft = mTabCenter = mTabRight = null;
		int newestFuben = FubenMgr.GetNewestTowerFubenMapID();
		int tempFloor = 0;
		foreach (FubenConfigField field in Table<FubenConfigField>.GetElemAt())
		{
			if (FubenType.FB_TOWER != FubenMgr.GetFubenTypeByMapID(field.ID))
			{
				// Tower rows must be contiguous: non-tower rows before them are skipped, and the
				// first non-tower row after them ends the scan.
				if(tempFloor > 0)
				{
					break;
				}
				continue;
			}

			tempFloor++;
			miAllFloor = tempFloor;
			// Once right is found, later rows only add to the floor total.
			if(haveGetFloorAward)
			{
				continue;
			}
			if (field.ID == newestFuben)
			{
				mTabCenter = field;
				miCurFloor = tempFloor;
				allreadyGetSet = true;
			}
			else if (allreadyGetSet)
			{
				mTabRight = field;
				haveGetFloorAward = true;
			}
			else
			{
				mTabLeft = field;
			}
		}
	}

	void RefreshUI(EventArgEx arg)
	{
		LoadData();

		// miCurFloor is not reset by LoadData, so it keeps its previous value when the newest
		// fuben is not found.
		labelFloor.text = string.Format(mstrFloor, miCurFloor, miAllFloor);

		// 销毁以前动态创建的对象
		ClearDymObj();
		CreateObjInfo(mTabLeft, objLeft, false);
		CreateObjInfo(mTabCenter, objCenter, true);
		CreateObjInfo(mTabRight, objRight, false);
		RefreshResetBtnState();

		// Runs after the cards are built so that its fallback, miFubenID, already names the centre
		// card's fuben.
		RefreshAward();

		LoadRes();
	}

	void LoadRes()
	{
		mbLoadOk = false;
		UIResHelper.LoadSpriteRes(gameObject, OnUILoadOk);
	}

	/// <summary>
	/// Runs when the PanelLoader finishes. Clearing the callback makes the opener's callback fire
	/// only once, after the first load.
	/// </summary>
	void OnUILoadOk()
	{
		if (mCallBackInfo != null)
		{
			mCallBackInfo(gameObject);
		}
		mCallBackInfo = null;

		mbLoadOk = true;
	}
	void RefreshFubenInfo()
	{
		//设置副本的建议战力和描述
		StageEnterField stageEnterTabField = Table<StageEnterField>.GetField(miAwardFubenID);
		labelDes.text = stageEnterTabField.mstrDes;
		// All slots are hidden first, so slots left unused by this fuben stay blank.
		for(int i= 0;i < objAwardMoneyImg.Length;i++)
		{
			objAwardMoneyImg[i].gameObject.SetActive(false);
			objAwardMoneyNum[i].text = string.Empty;
		}
		int index = 0;
		// Qualifying rewards fill slots consecutively. Example: types {1,-1,3} with amounts
		// {50,10,20} put type 1 x50 in slot 0 and type 3 x20 in slot 1.
		for(int i = 0 ; i < stageEnterTabField.marrMoneyType.Length;i++)
		{
			if(stageEnterTabField.marrMoneyType[i] >=0
				&& stageEnterTabField.marrMoney[i] >0) 
			{
				string strImgSet = CurrencyField.GetMoneyIconAssetPath(true,stageEnterTabField.marrMoneyType[i]);
				string strImg = CurrencyField.GetMoneyIconImgName(true,stageEnterTabField.marrMoneyType[i]);
				objAwardMoneyImg[index].gameObject.SetActive(true);
				UIResHelper.SetSpriteImg(objAwardMoneyImg[index],strImgSet,strImg,true);
				objAwardMoneyNum[index].text = string.Empty + stageEnterTabField.marrMoney[i];
				index++;
			}
		}
	}
	void RefreshResetBtnState()
	{
		//重置次数显示
		bool bDaycountleft = FubenMgr.GetTowerCurResetCount()>= FubenMgr.GetTowerResetMaxCount();
		objReset.GetComponent<UIImageButton>().Enable(!bDaycountleft);
		GameTool.SetImgGray(objReset.GetComponent<UIImageButton>().target,bDaycountleft);
		labeldaycount.text = string.Format(mstrDayCount,(FubenMgr.GetTowerResetMaxCount() - FubenMgr.GetTowerCurResetCount()),FubenMgr.GetTowerResetMaxCount());
	}

	void RefreshAward()
	{
		miAwardFubenID = -1;
		int haveget,needget;
		bool IsAwarded;
		System.Collections.Generic.List<int> fubenlist = FubenMgr.GetFubenIDSetByFubenType(FubenType.FB_TOWER);
		// Picks the first tower fuben whose stars reach the requirement and whose award is
		// unclaimed. If none qualifies, the centre fuben is shown instead.
		foreach (int iFubenID in fubenlist)
		{
			FubenMgr.GetFubenStarInfo(iFubenID, out haveget, out needget, out IsAwarded);
			if (haveget >= needget && !IsAwarded)
			{
				miAwardFubenID = iFubenID;
				break;
			}

		}
		if(miAwardFubenID == -1)
		{
			miAwardFubenID = miFubenID;
		}
		FubenMgr.GetFubenStarInfo(miAwardFubenID, out haveget, out needget, out IsAwarded);
		int floor,maxfloor;
		FubenMgr.GetFloorByFubenID(miAwardFubenID,out floor,out maxfloor);
		labelFloorAward.text=string.Format(mstrFloorAward,floor,maxfloor);
		labelStart.text = string.Empty + haveget+"/"+needget;

		// After the award is claimed, the pulse and the star count are hidden.
		mTweenScript.gameObject.SetActive(!IsAwarded);
		labelStart.gameObject.SetActive(!IsAwarded);
		// Too few stars or an already claimed award grays and disables the button and freezes the
		// pulse at its start scale.
		if (haveget < needget || IsAwarded)
		{
			GameTool.SetImgGray(imgBtnAward.target, true);
			mTweenScript.gameObject.transform.localScale = mTweenScript.from;
			imgBtnAward.Enable(false);
			mTweenScript.enabled = false;
		}
		else
		{ 
			GameTool.SetImgGray(imgBtnAward.target,false);
			imgBtnAward.Enable(true);
			mTweenScript.gameObject.SetActive(true);
			mTweenScript.enabled = true;
			mTweenScript.Play(true);
		}
		//设置副本的关卡信息
		RefreshFubenInfo();

	}

	/// <summary>
	/// Callback that each stage card receives through SetInfo.
	/// </summary>
	void CallbackStage(GameObject obj, int aiStageID, int aiTransferID)
	{
		// Reselecting the current stage changes nothing.
		if (aiStageID == miStageID) return;

		//重新选择模板 设置原模板透板为不可选状态
		if (mSelObj != null)
			mSelObj.GetComponent<StoryStageUI_Template>().CancelSel();

		mSelObj = obj;

		miStageID = aiStageID;
		miTransferID = aiTransferID;

		// 设置进入按钮的状态
		bool bFlag = FubenMgr.IsOpen(miFubenID, miStageID);
		objBtnEnter.GetComponent<UIImageButton>().Enable(bFlag);
		GameTool.SetImgGray(objBtnEnter.GetComponent<UIImageButton>().target, !bFlag);

	}

	void ClearDymObj()
	{
		foreach (GameObject obj in mDymObjList)
		{
			UnityEngine.Object.Destroy(obj);
		}
		mDymObjList.Clear();
	}

	void CreateObjInfo(FubenConfigField aTab, GameObject objTemplate, bool lbSel)
	{
		if (aTab == null)
		{
			return;
		}

		var obj = NGUITools.AddChild(objParent, objTemplate);
		// The clone takes the template's local position, rotation and scale, so it appears where
		// the template sits.
		obj.transform.localPosition = objTemplate.transform.localPosition;
		obj.transform.localRotation = objTemplate.transform.localRotation;
		obj.transform.localScale = objTemplate.transform.localScale;

		obj.GetComponent<StoryStageUI_Template>().SetInfo(aTab.miFubenID, aTab.miFubenStageID, CallbackStage, aTab.miTransferID, OnClkBtnEnter);

		obj.SetActive(true);
		mDymObjList.Add(obj);

		// Only the centre card is selected, and its fuben becomes miFubenID.
		if (lbSel == true)
		{
			miFubenID = aTab.miFubenID;
			obj.GetComponent<StoryStageUI_Template>().OnSelectFubenStage();
		}
	}

	void OnClkAward(GameObject obj)
	{
		if (!mbLoadOk)
		{
			return;
		}
		// RefreshAward runs at once, before any reply, and the sprites are reloaded so OnUILoadOk
		// runs again.
		FubenMgr.SendGetAwardMsg(miAwardFubenID);//领取全三星奖励
		RefreshAward();
		UIResHelper.LoadSpriteRes(gameObject, OnUILoadOk);
	}

	void OnClkBtnExit(GameObject obj)
	{

		UIMgr.GetInstence().HideUI(PathConfig.TowerStageUI);										// 关闭界面
	}

	void OnClkBtnInfo(GameObject obj)
	{
		if (!mbLoadOk)
		{
			return;
		}

	}

	/// <summary>
	/// Also handed to every stage card as its enter callback.
	/// </summary>
	public void OnClkBtnEnter(GameObject obj)
	{
		if (!mbLoadOk)
		{
			return;
		}
		if (!FubenMgr.CheckCanEnterFuben(miFubenID, miStageID, miTransferID))
		{
			return;
		}
		UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, miFubenID, miStageID,miTransferID);
	}

	void OnClkBtnReset(GameObject obj)
	{
		string strmsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetTowerFubenTip).mStrContent;
		// On confirmation the tower is reset and the dialog is closed. This UI redraws only
		// through the OnTowerResetCountChg event it listens to.
		AgainToVerify.ShowVerifyInfo(strmsg, OnConfrimReset,SettingMgr.PlayFlag.Play_FuBen_Reset);	
	}
	void OnConfrimReset(GameObject obj)
	{ 
		FubenMgr.ResetTowerFuben();
		AgainToVerify.CloseVerifyUI();
	}
}
