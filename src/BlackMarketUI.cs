/*
 * Runs the black-market shop panel. BlackMarketUI picks which table rows to offer, spawns one
 * BlackMarketChildUI per row and handles refreshes, while each child handles one purchase. The
 * offer list is a seeded random draw from the stored refresh time (MD_BLACKMARKET_TIME), so it
 * stays the same until that time changes. A child's click checks bag space, greys its button and
 * hands a cost command to CurrencyExProxy. After that, OnBuyMsg records the bought flag, grants
 * rewards and messages the server, while CancelBuy restores the button. Timed and paid refreshes
 * both overwrite the stored time, clear the bought flags and rebuild the children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One shop slot. mnIndex is its position in the current list and is also its offset in the
/// MD_BLACKMARKET_BUY param, and mTabID is the BlackMarketField row it sells.
/// </summary>
public class BlackMarketChildUI : MonoBehaviour 
{
	public UISprite		mIconBgSprite;
	public UISprite		mSprite;
	public UISprite		mBackSprite;
	public UILabel		mNameLabe;
	public UILabel		mCountLabe;
	/// <summary>
	/// Set while a purchase is pending so a second click cannot issue another cost command.
	/// CancelBuy clears it, while after a successful buy it stays set and the bought flag also
	/// blocks clicks.
	/// </summary>
	bool				mbClick = false;
	/// <summary>
	/// Sprite names read in Start so that ImageBtnHot(false) can put them back after
	/// ImageBtnHot(true) overwrites them with the disabled sprite.
	/// </summary>
	string				mStrnormalSprite = string.Empty;
	string				mStrhoverSprite = string.Empty;
	string				mStrpressedSpritee = string.Empty;
	string				mStrdisabledSprite = string.Empty;
	
	/// <summary>
	/// Indexed directly by the cost currency type (field.mNeedType), so entry order must follow the
	/// CurrencyType values.
	/// </summary>
	public List<UISprite> mSpriteList = new List<UISprite>();

	public int mnIndex = -1;
	public int mTabID = -1;

	void Start()
	{
		mStrnormalSprite = gameObject.GetComponent<UIImageButton>().normalSprite;
		mStrhoverSprite = gameObject.GetComponent<UIImageButton>().hoverSprite;
		mStrpressedSpritee = gameObject.GetComponent<UIImageButton>().pressedSprite;
		mStrdisabledSprite = gameObject.GetComponent<UIImageButton>().disabledSprite;
		
	}
	void OnClick()
	{
		// Clicks are ignored while a buy is pending, or once the length-1 entry at position
		// mnIndex of MD_BLACKMARKET_BUY reads 1.
		if( mbClick == true )
			return;
		if(Player.PlayerBase.GetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, mnIndex, 1) == 1)
			return;
		
		List<ItemArchive> vc = new List<ItemArchive>();
		
		BlackMarketField field = Table<BlackMarketField>.GetField(mTabID);
		//黑市里物品是否Items背包已满
		if(field.mType == 1)
		{
			// Only rewards with a positive id and count are checked, and they are checked as one
			// batch; these are the same entries OnBuyMsg grants for type 1.
			for(int i = 0; i < field.mGetType.Count; ++i)
			{
				if(field.mGetType[i] > 0 && field.mGetCount[i] > 0)
				{
					ItemArchive item = new ItemArchive();
					item.mItemId = (UInt32)field.mGetType[i];
					item.mItemNum = (UInt32)field.mGetCount[i];
					vc.Add(item);
				}
			}
			
			if(ItemOperate.CanAddItem(vc) == false)
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
				return;
			}
		}
		//黑市物品是否Other背包已满
		else if(field.mType == 2)
		{
			// Each positive id is one equipment piece, so the needed space is the number of such
			// ids. For example, ids {5,0,7} need 2 free slots in GetPackageSpace(0).
			int nCount = 0;
			for(int i = 0; i < field.mGetType.Count; ++i)
			{
				if(field.mGetType[i] > 0)
				{
					nCount++;
				}
			}
			if(nCount > ItemOperate.GetPackageSpace(0))
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
				return;
			}
		}
		
		// The button is locked and greyed before the cost command is issued, because the result
		// comes back later through OnBuyMsg or CancelBuy.
		ImageBtnHot(true);
		mbClick = true;
		
		BlackMarketCurrencyCmd Cmd = new BlackMarketCurrencyCmd();
		// True only if the player can pay every cost. CheckCurrency also fills in the price label
		// and the cost icon.
		Cmd.mbNormalShow = CheckCurrency();
		Cmd.mObj = this.gameObject;
		Cmd.SetType(CurrencyLogicType.eCULOGIC_BLCAKMARKET_BUY);
		// Cost entries with a negative type or a zero count are skipped. Type 0 is accepted for
		// costs, unlike rewards, which need an id above 0.
		for(int i = 0; i < field.mNeedCount.Count; ++i)
		{
			if(field.mNeedType[i] >= 0 && field.mNeedCount[i] > 0)
			{
				Cmd.AddCost((CurrencyType)field.mNeedType[i], (uint)field.mNeedCount[i]);
			}
		}
		
		CurrencyExProxy.UseCurrency(Cmd);
	}
	/// <summary>
	/// Unlocks clicks and restores the button sprites when the currency flow is dropped.
	/// </summary>
	public void CancelBuy(BlackMarketCurrencyCmd cmd)
	{
		mbClick = false;
		ImageBtnHot(false);
	}
	/// <summary>
	/// Finishes a paid purchase: marks the slot bought, greys it, sends the server a Type 1 message
	/// with the slot index and table row, then grants rewards by the row's mType and shows one tip
	/// listing what was added.
	/// </summary>
	public void OnBuyMsg(BlackMarketCurrencyCmd cmd)
	{
		UInt32 nTmNow = Player.GetCurServerTime();
		// The bought flag is written before rewards are granted, so the slot refuses further
		// clicks whatever the grants return.
		Player.PlayerBase.SetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, mnIndex, 1, 1);
		ImageBtnHot(false);
		HideSprite();
		CGBlackMarket blackMarketMessage = new CGBlackMarket(){
			Type = 1,
			Time = nTmNow,
			Index = (byte)mnIndex,
			TabID = mTabID,
		};	
		Player.SendMessage(blackMarketMessage, Player.GameSession);
		
		CostAndGetTipDataList mCostAndGetTipDataList = new CostAndGetTipDataList();
		mCostAndGetTipDataList.Clear();
		
		BlackMarketField field = Table<BlackMarketField>.GetField(mTabID);
		
		// For type 0, rewards are currencies added straight to the balance, and the ERROR home UI
		// is refreshed if it exists.
		if(field.mType == 0)
		{
			for(int i = 0; i < field.mGetType.Count; ++i)
			{
				if(field.mGetType[i] > 0 && field.mGetCount[i] > 0)
				{
					Player.PlayerBase.AddCurrency((CurrencyType)field.mGetType[i], (uint)field.mGetCount[i] );

					mCostAndGetTipDataList.AddMoney((CurrencyType)field.mGetType[i], (uint)field.mGetCount[i]);
				}	
			}
			if(HomeUIBase.GetHomeUIBase(HomeUIType.ERROR) != null)
			{
				HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).RefreshUI();
			}
		}
		else if(field.mType == 1)
		{
			for(int i = 0; i < field.mGetType.Count; ++i)
			{
				if(field.mGetType[i] > 0 && field.mGetCount[i] > 0)
				{
					// Only items that AddNewItem accepted are listed in the tip.
					if(ItemOperate.AddNewItem((UInt32)field.mGetType[i], (UInt32)field.mGetCount[i]))
					{
						mCostAndGetTipDataList.AddItem(field.mGetType[i], (UInt32)field.mGetCount[i]);
					}
				}	
			}
		}
		else if(field.mType == 2)
		{
			for(int i = 0; i < field.mGetType.Count; ++i)
			{
				if(field.mGetType[i] > 0)
				{
					// Each positive id grants exactly one equipment piece; mGetCount is not read
					// for this type.
					if(ItemOperate.AddNewEquip((UInt32)field.mGetType[i]) != null)
					{
						mCostAndGetTipDataList.AddEquip(field.mGetType[i]);
					}
				}	
			}
		}
		
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_BlackShop, mCostAndGetTipDataList);

		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BLACKMAR);
	}
	/// <summary>
	/// Binds the slot to a row. mnIndex and mTabID drive every later lookup, and the icon comes
	/// from the currency, item or equipment table chosen by mType, using the first reward id.
	/// </summary>
	public void Set(int nIndex, BlackMarketField tab)
	{
		mnIndex = nIndex;
		mTabID = tab.mIndex;
		mNameLabe.text = tab.mName;
		mNameLabe.gameObject.SetActive(true);
		// Positions 4 to 7 fold onto 0 to 3 (5 becomes 1, for example). Folded 0 and 3 turn the
		// back sprite 180 degrees about Y, 1 and 2 leave it unrotated, and positions 8 and up fold
		// to 4 or more, match no branch and stay unrotated.
		int nTempIndex = nIndex;
		if(nTempIndex >= 4)
		{
			nTempIndex = nTempIndex - 4;
		}
		Vector3 vct = Vector3.zero;
		if(nTempIndex == 0)
		{
			vct = new Vector3(0.0f, 180.0f, 0.0f);
		}
		else if(nTempIndex == 1)
		{

		}
		else if(nTempIndex == 2)
		{

		}
		else if(nTempIndex == 3)
		{
			vct = new Vector3(0.0f, 180.0f, 0.0f);
		}
		mBackSprite.gameObject.transform.localEulerAngles = vct;
		
		// Called here only for its side effect of showing the price and the cost currency icon.
		CheckCurrency();
		
		string strAtlaName = string.Empty;
		string strImageName = string.Empty;
		
		if(tab.mType == 0)
		{
			strAtlaName = CurrencyField.GetMoneyIconAssetPath(false, tab.mGetType[0]);
			strImageName = CurrencyField.GetMoneyIconImgName(false, tab.mGetType[0]);
		}
		else if(tab.mType == 1)
		{
			ItemField itemTab = Table<ItemField>.GetField(tab.mGetType[0]);
			strAtlaName = itemTab.mItemAltasName;
			strImageName = itemTab.mImageName;
		}
		else if(tab.mType == 2)
		{
			EquipField equipTab = Table<EquipField>.GetField(tab.mGetType[0]);
			strAtlaName = equipTab.mEquipAltasName;
			strImageName = equipTab.mImageName;
		}
		mSprite.gameObject.AddComponent<SpriteLoader>();
		mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = strAtlaName;
		mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = strImageName;

		// Applies the bought tint, so a slot rebuilt after a purchase in the same refresh period
		// shows as bought.
		HideSprite();
	}
	//是否元宝足够
	bool CheckCurrency()
	{
		// Returns false if any cost is above the player's balance, and recolours the label in that
		// case. It also shows each cost's icon and writes its amount, so with several costs the
		// label ends up showing the last one. For example, a cost of 50 with a balance of 30 gives
		// false.
		bool bRes = true;
		BlackMarketField field = Table<BlackMarketField>.GetField(mTabID);
		for(int i = 0; i < field.mGetType.Count; ++i)
		{
			if(field.mNeedType[i] >= 0 && field.mNeedCount[i] > 0)
			{
				mSpriteList[field.mNeedType[i]].gameObject.SetActive(true);
				mCountLabe.text = field.mNeedCount[i].ToString();
				if((long)Player.PlayerBase.GetCurrencyCount((CurrencyType)field.mNeedType[i]) < field.mNeedCount[i])
				{
					mCountLabe.color = GameTool.StringToColor("FF4C4C");
					bRes = false;
				}
			}	
		}
		return bRes;
	}
	//是否已购买 变灰图片
	void HideSprite()
	{
		// A bought slot is tinted by setting the red channel to 0 on the icon, the back and the
		// icon background, each taking green, blue and alpha from the icon.
		if(Player.PlayerBase.GetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, mnIndex, 1) == 1)
		{
			mSprite.color = new Color(0, mSprite.color.g, mSprite.color.b, mSprite.color.a);
			mBackSprite.color = new Color(0, mSprite.color.g, mSprite.color.b, mSprite.color.a);
			mIconBgSprite.color = new Color(0, mSprite.color.g, mSprite.color.b, mSprite.color.a);
		}
	}
	//右边按钮图集换图片
	void ImageBtnHot(bool bHot)
	{
		// true copies the disabled sprite into every state, so the button looks disabled whatever
		// the pointer does; false restores the names read in Start.
		if(bHot)
		{
			string strSprite = gameObject.GetComponent<UIImageButton>().disabledSprite;
			gameObject.GetComponent<UIImageButton>().normalSprite = strSprite;
			gameObject.GetComponent<UIImageButton>().hoverSprite = strSprite;
			gameObject.GetComponent<UIImageButton>().pressedSprite = strSprite;
			gameObject.GetComponent<UIImageButton>().target.spriteName = strSprite;
		}
		else
		{
			gameObject.GetComponent<UIImageButton>().disabledSprite = mStrdisabledSprite;
			gameObject.GetComponent<UIImageButton>().normalSprite = mStrnormalSprite;
			gameObject.GetComponent<UIImageButton>().hoverSprite = mStrhoverSprite;
			gameObject.GetComponent<UIImageButton>().pressedSprite = mStrpressedSpritee;
			gameObject.GetComponent<UIImageButton>().target.spriteName = mStrnormalSprite;
		}
	}


}

/// <summary>
/// Panel controller that owns the spawned slots, the refresh countdown and the paid refresh path.
/// </summary>
public class BlackMarketUI : MonoBehaviour
{
	public GameObject			mChildObj;
	public GameObject			mExitOBtn;
	public GameObject			mRefBtn;
	public UIScrollBar			mBar;
	public UILabel				mTimeLabel;
	public GameObject			mParentUIObj;
	
	public UILabel				mMoneyLabel;
	public UILabel				mOreLabel;
	public UILabel				mSenOreLabel;
	public UILabel				mTokenLabel;
	
	/// <summary>
	/// Server time of the last timed refresh done by this panel. CheckRefTime needs more than 5
	/// past it before refreshing again.
	/// </summary>
	UInt32						mCurFreshTime;
	List<GameObject>			mChildList = new List<GameObject>();
	GenRand						mRand = new GenRand();
	/// <summary>
	/// Update does nothing until Time.time exceeds this value, and each run then stores the current
	/// Time.time here.
	/// </summary>
	float						muiUpdateTime = 1.0f;
	/// <summary>
	/// False from each rebuild until PanelLoader calls LoadSucc; paid refresh clicks are ignored
	/// meanwhile.
	/// </summary>
	bool						mBLoadSucc = true;
	/// <summary>
	/// Time.time of the last accepted refresh click, used by the one-second throttle.
	/// </summary>
	float						mLastMuitiClickTime;
	
	/// <summary>
	/// Any due timed refresh is applied before the first build, so the list is drawn with the new
	/// seed; the currency labels are then filled once.
	/// </summary>
	void Start()
	{	
		UIEventListener.Get(mExitOBtn).onClick = OnExit;
		UIEventListener.Get(mRefBtn).onClick = OnRefresh;
		
		CheckRefTime();
		CreateChildUI();
		
		OnCurrencyChange(null);
	}
	/// <summary>
	/// The currency event and the input hold are kept paired with the matching calls in OnDisable.
	/// </summary>
	void OnEnable()
	{
		GameInputEx.HoldListener();
		EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
	}
	void OnDisable() 
	{
		EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
		GameInputEx.RecoverListener();
	}
	/////////////////////////////////////////
	//事件
	void OnExit(GameObject obj)
	{
		// Destroys the slots and hides the currency exchange prefab if it is open, then hides the
		// panel.
		ClearChildObj();
		UIMgr.GetInstence().HideUI(PathConfig.BlackMarketUI);
	}

	bool CheckClickTime()
	{
		float curTime = Time.time;
		// Accepts a click only if more than 1 second has passed since the last accepted one. For
		// example, clicks at 10.0, 10.6 and 11.2 give accept, reject with tip, accept, because a
		// rejected click does not move the timestamp.
		if(curTime - mLastMuitiClickTime > 1.0f)
		{
			mLastMuitiClickTime = curTime;
			return true;
		}
		
		CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
		return false;
	}

	//刷新
	void OnRefresh(GameObject obj)
	{
		if(mBLoadSucc == false)
			return;
		
		if( CheckClickTime() == false )
			return;
		
		UInt32 nToken = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
		uint refreshCost = Table<GameConfigField>.GetField((int)GameConfigKeys.RefreshBlackMarket).mValue;
		// With too few tokens the confirm dialog is skipped and ProckRefresh runs directly;
		// otherwise the cost is formatted into the confirm text.
		if( nToken < refreshCost )
		{
			ProckRefresh(null);
		}
		else
		{
			string strContent = Table<StrDicField>.GetField((int)STRDIC_TYPE.FlushTips).mStrContent;
			strContent = string.Format(strContent, refreshCost);
			
			AgainToVerify.ShowVerifyInfo(strContent, ProckRefresh,SettingMgr.PlayFlag.Play_BlackMark_Refresh);
		}
	}
	
	/// <summary>
	/// Packs the current MD_BLACKMARKET_TIME into the command so OnRefreshSendMsg can compare it
	/// once payment completes.
	/// </summary>
	private void ProckRefresh(GameObject go)
	{
		UInt32 mdTime = (UInt32)Player.PlayerBase.GetPlayerParam(GameMD.MD_BLACKMARKET_TIME);
		
		BlackMarketCurrencyCmd Cmd = new BlackMarketCurrencyCmd();
		Cmd.SetType(CurrencyLogicType.eCULOGIC_BLCAKMARKET_Ref);
		Cmd.SetArgs(new object[]{mdTime});
		Cmd.mObj = this.gameObject;
		
		Cmd.AddCost(CurrencyType.TOKEN, Table<GameConfigField>.GetField((int)GameConfigKeys.RefreshBlackMarket).mValue);
		CurrencyExProxy.UseCurrency( Cmd );
		
		AgainToVerify.CloseVerifyUI();
	}
	
	/// <summary>
	/// Runs after the refresh cost is paid. If the stored time changed since the request, the
	/// payment is cancelled; otherwise the server gets a Type 0 message carrying the token cost and
	/// the panel is refreshed locally.
	/// </summary>
	public void OnRefreshSendMsg(BlackMarketCurrencyCmd cmd, UInt32 nExedToken)
	{
		UInt32 mdTime = (UInt32)Player.PlayerBase.GetPlayerMD(GameMD.MD_BLACKMARKET_TIME);
		
		UInt32 mdTime1 = cmd.GetArg<UInt32>(0);
		//有人抢先刷新
		if(mdTime != mdTime1)
		{
			CurrencyExProxy.CancelUseCurrency();
			return;
		}
		
		UInt32 nTmNow = Player.GetCurServerTime();
		CGBlackMarket blackMarketMessage = new CGBlackMarket(){
			Type = 0,
			Time = nTmNow,
			Token = (UInt16)Table<GameConfigField>.GetField((int)GameConfigKeys.RefreshBlackMarket).mValue,
		};	
		
		Player.SendMessage(blackMarketMessage, Player.GameSession);
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BLACKMARREF);
		// Storing now as the refresh time changes GetRefData's seed, which is what makes the
		// rebuilt list differ.
		Player.PlayerBase.SetPlayerMD(GameMD.MD_BLACKMARKET_TIME, nTmNow);
		BuildingArchive archive = HomeData.GetBuildByType(BuildType.BlackMarket);
		BulidField fieldBulid = Table<BulidField>.GetField((int)archive.m_uBuildType);
		HomeData.BuildingSetBlcakMarketRefTime(BuildType.BlackMarket, (int)archive.m_uBuildType,fieldBulid.mLevel);
		ClearBuyMD();
		CreateChildUI();
		
	}
	void Update()
	{
		// Each pass first applies a due timed refresh, rebuilding the slots if one happened, then
		// updates the countdown label.
		float fTime = Time.time;
		if(fTime <= muiUpdateTime)
			return;
		muiUpdateTime = fTime;
		UInt32 nTmNow = Player.GetCurServerTime();
		if(CheckRefTime())
		{
			CreateChildUI();
		}		
		UpdateTime(nTmNow);
	}
	
	void UpdateTime(UInt32 nCurTime)
	{	
		// Time left is gap minus (now minus the rounded last refresh), floored at 0. For example,
		// gap 3600 and stored time 7300 round down to 7200, and at now 9000 that leaves 3600 -
		// 1800 = 1800 seconds.
		int lastFreeTime = GetShopLastFreeFreshTime(nCurTime);	
		int sec = (int)nCurTime - lastFreeTime;	
		int nGap = GetFreshGapsTime();
		int leftNextTime = nGap - sec;
		if(leftNextTime < 0) leftNextTime = 0;
		mTimeLabel.text = GameTool.GetStrTimeBySecond(leftNextTime);		
	}
	
	/// <summary>
	/// Slots are numbered from 0 in list order, so each child's index lines up with its entry in
	/// the bought field.
	/// </summary>
	void CreateChildUI()
	{
		ClearChildObj();
		int nChildIndex = 0;
		//1.获得最终商店列表
		List<BlackMarketField> dataList = GetRefData();
		//2.生成物体
		foreach(BlackMarketField field in dataList)
		{
			GameObject child = Instantiate(mChildObj) as GameObject;
			Transform childTransform = child.transform;
			childTransform.parent = mParentUIObj.transform;
			childTransform.localPosition = Vector3.zero;
			childTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			child.SetActive(true);
			child.GetComponent<BlackMarketChildUI>().Set(nChildIndex, field);
			nChildIndex++;
			mChildList.Add(child);
		}
		//3.重置UI
		mBar.scrollValue = 0.0f;
		// Two columns are used. With 6 or fewer slots the drag scale is zeroed so the panel does
		// not scroll; with more, dragging is vertical only.
		UITable grid = mParentUIObj.GetComponent<UITable>();
		grid.repositionNow = true;
		grid.columns = 2;
		grid.Reposition();
		
		if(mChildList.Count <= 6)
		{
			mParentUIObj.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
		}
		else
		{
			mParentUIObj.GetComponent<UIDraggablePanel>().scale = new Vector3(0.0f, 1.0f, 0.0f);
		}
		
		// An existing PanelLoader is reused; its callback reopens paid refresh through LoadSucc.
		if(gameObject.GetComponent<PanelLoader>() == null)
		{
			gameObject.AddComponent<PanelLoader>();
		}
		gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
		mBLoadSucc = false;
	}
	void LoadSucc()
	{
		mBLoadSucc = true;
	}
	bool CheckRefTime()
	{
		UInt32 nTmNow = Player.GetCurServerTime();
		int nGap = GetFreshGapsTime();
		
		int lastFreeTime = GetShopLastFreeFreshTime(nTmNow);
		// A refresh is due once now reaches the rounded last refresh time plus the gap. For
		// example, stored time 7300 with gap 3600 is due at 10800.
		if(nTmNow >= lastFreeTime + nGap)
		{
			//防多次刷新
			if(nTmNow - mCurFreshTime > 5)
			{
				// Now becomes both the seed and the last refresh time; the building's refresh time
				// is reset, bought flags are cleared, and the server gets a Type 2 message.
				mCurFreshTime = nTmNow;
				Player.PlayerBase.SetPlayerMD(GameMD.MD_BLACKMARKET_TIME, (UInt32)mCurFreshTime);
				BuildingArchive archive = HomeData.GetBuildByType(BuildType.BlackMarket);
				BulidField fieldBulid = Table<BulidField>.GetField((int)archive.m_uBuildType);
				HomeData.BuildingSetBlcakMarketRefTime(BuildType.BlackMarket, (int)archive.m_uBuildType,fieldBulid.mLevel);
				ClearBuyMD();
				//同步数据
				CGBlackMarket blackMarketMessage = new CGBlackMarket(){
				Type = 2,
				Time = nTmNow,};	
				Player.SendMessage(blackMarketMessage, Player.GameSession);
				return true;
			}
		}
		return false;
	}
	
	void OnCurrencyChange(EventArgEx arg)
	{
		mMoneyLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY).ToString();
		mOreLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE).ToString();
		mSenOreLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE).ToString();
		mTokenLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
	}
	/////////////////////////////////////////
	//接口
	public  List<BlackMarketField> GetRefData()
	{	
		// The result depends only on the stored time, stored level, stored count and the tables,
		// so the same values give the same list. Each failed check below returns an empty list,
		// which leaves no slots.
		List<BlackMarketField> sList = new List<BlackMarketField>();
		
		//随机种子
		int nRandSeed = Player.PlayerBase.GetPlayerMD(GameMD.MD_BLACKMARKET_TIME);
		BuildingArchive archive = HomeData.GetBuildByType(BuildType.BlackMarket);
		BulidField fieldBulid = Table<BulidField>.GetField((int)archive.m_uBuildType);

		//建筑兼容
		int nMDBuildLv = Player.PlayerBase.GetPlayerMD(GameMD.MD_BLACKMARKET_BUILDLV);
		// The stored level must be between 1 and the building's current level.
		if(nMDBuildLv <= 0 || nMDBuildLv > fieldBulid.mLevel)
		{
			Debug.LogError("BlackMarket GetRefData ERRPR ! nMDBuildLv = " + nMDBuildLv + " mLevel = " + fieldBulid.mLevel);
			return sList;
		}
		BlackMarketBuildField marketBuildTab = null;
		foreach(BulidField field in Table<BulidField>.GetElemAt())
		{
			// BlackMarket rows are the black-market building levels; the row whose level matches the
			// stored level gives the count table.
			if(field.mType != (int)BuildType.BlackMarket)
				continue;
			
			if(field.mLevel == nMDBuildLv)
			{
				marketBuildTab = Table<BlackMarketBuildField>.GetField(field.mIndex);
				break;
			}
		}
		if(marketBuildTab == null)
		{
			Debug.LogError("BlackMarket GetRefData ERRPR ! marketBuildTab = null  nMDBuildLv = " + nMDBuildLv);
			return sList;
		}
		
		//临时个数兼容
		int nTempCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_BLACKMARKET_COUNT.mIndex, GameMD.MD_BLACKMARKET_COUNT.mStart, GameMD.MD_BLACKMARKET_COUNT.mLen);
		// The slot count comes from the MD_BLACKMARKET_COUNT field and must be between 1 and the
		// level row's mCount.
		if(nTempCount <= 0 || nTempCount > marketBuildTab.mCount)
		{
			Debug.LogError("BlackMarket GetRefData ERRPR ! nMDCount = " + nTempCount + " mCount = " + marketBuildTab.mCount);
			return sList;
		}
		
		foreach(BlackMarketField field in Table<BlackMarketField>.GetElemAt())
		{
			//建筑物等级满足
			if((byte)nMDBuildLv >= field.mBuildLv)
				sList.Add(field);
		}
		//可显示数量小于等于最大数量
		if(sList.Count <= nTempCount)
			return sList;
		//随机商品
		List<BlackMarketField> lastList = new List<BlackMarketField>();
		
		// The generator is reseeded on every call and one draw is thrown away before picking, so
		// the sequence is fixed for a given seed.
		mRand.SRand((uint)nRandSeed);
		mRand.GetRand(0, 100);
		
		// Weighted pick without repeats. Each roll from GetRand(0, level*100) is walked against a
		// running sum of mRate from row 0, and the first row whose sum reaches the roll is taken
		// unless already chosen; otherwise the walk moves on and wraps while the sum keeps
		// growing. For example, rates 30, 50, 20 with a roll of 60 give sums 30, then 80, so row 1
		// is picked. The early return above leaves more rows than picks, so an unchosen row
		// remains for each pick.
		for(int i = 0; i < nTempCount; ++i)
		{
			int nIndex = 0;
			int nRateSum = 0;
			long nRand = mRand.GetRand(0, nMDBuildLv * 100);
			while(true)
			{
				bool bPush = true;
				nRateSum += sList[nIndex].mRate;
				if(nRateSum >= nRand)
				{
					foreach(BlackMarketField field in lastList)
					{
						if(field.mIndex == sList[nIndex].mIndex)
						{
							bPush = false;
							break;
						}
					}
					//加入节点
					if(bPush)
					{
						lastList.Add(sList[nIndex]);
						break;
					}
				}
				nIndex++;
				nIndex = nIndex % sList.Count;
			}
		}
		return lastList;
	}
	
	void ClearBuyMD()
	{
		// Resets positions 0 to 30 of the bought field to 0.
		for(int i = 0; i < 31; ++i)
		{
			Player.PlayerBase.SetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, i, 1, 0);
		}
	}
	
	void ClearChildObj()
	{
		foreach(GameObject obj in mChildList)
		{
			Destroy(obj);
		}
		mChildList.Clear();
		
		if(UIMgr.GetInstence().GetUIObject(PathConfig.CurrencyExPrefab))
		{	
			UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
		}
	}
	int GetShopRecentyFreeFreshTime(UInt32 nCurTime)
	{
		//当前时间所属的刷新段
		int nGap = GetFreshGapsTime();
		// Start of the gap window that contains the given time. For example, gap 3600 and time
		// 9000 give 9000 / 3600 = 2, times 3600 = 7200.
		int nLastFreeTime = (int)nCurTime / nGap;
		int nRecentyFreeTime = nLastFreeTime * nGap;
		return nRecentyFreeTime;
	}
	
	/// <summary>
	/// Gap length in seconds, read from the BlackMarketBuildField row keyed by the building's type
	/// id.
	/// </summary>
	int GetFreshGapsTime()
	{
		BuildingArchive archive = HomeData.GetBuildByType(BuildType.BlackMarket);
		BlackMarketBuildField fieldBulid = Table<BlackMarketBuildField>.GetField((int)archive.m_uBuildType);
		return fieldBulid.mTime;
	}
	
	int GetShopLastFreeFreshTime(UInt32 nCurTime)
	{
		// The stored refresh time is rounded down to a multiple of the gap; countdowns and due
		// checks use this rounded value, not the raw time.
		int nGap = GetFreshGapsTime();
		int nLastFreeTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_BLACKMARKET_TIME);
		nLastFreeTime = nLastFreeTime / nGap;
		nLastFreeTime = nLastFreeTime * nGap;
		return nLastFreeTime;
	}
}
