/*
 * Runs a single item tooltip panel that is driven through static state. The static Show methods
 * store an item or currency ID. If no instance exists yet, they ask UIMgr to load the prefab once,
 * and Start then reads the stored state to pick the currency, package or view-only layout. If an
 * instance is present, they reactivate it and fill it directly. The package layout offers sell,
 * use, commander-piece compose and gem compose actions, gated by bits of mOpType, the item type
 * and the gem level. Selling and multi-use go through the AdjustMain quantity panel, with
 * SendSellItem or UseItem as its callback.
 */
using UnityEngine;

public class ItemToolTip : ToolTip
{
	public UIPanel panel;

	public UILabel ItemName  ;
	public UILabel ItemPrice ;
	public UILabel ItemDesc ;
	public GameObject SellButton;
	public UISprite SellSprite;
	
	public GameObject UseButton;
	public UISprite UseSprite;

    public GameObject ComposeBtn;

	// 宝石合成
	public GameObject GemComposeBtn;
	public UISprite GemComposeSp;

	public GameObject SellObj;
	public UISprite MoneySprite;

	/// <summary>
	/// Set when the prefab load is requested, so repeated calls before Awake do not load it twice;
	/// OnDestroy clears it.
	/// </summary>
	private static bool     mIsInitFinish   = false;
	/// <summary>
	/// Assigned in Awake; once it exists, the static Show methods fill the panel through it.
	/// </summary>
	private static ItemToolTip   mInstance   = null;
	/// <summary>
	/// False from the moment a PanelLoader is added until LoadCallBack fires; HideUI does nothing
	/// in that window.
	/// </summary>
	private                 bool    mLoadFinish = true;

	/// <summary>
	/// 0xffffffff marks an unset ID; Start treats any other mCurrencyID as a request for the
	/// currency tip.
	/// </summary>
	static private uint    mItemID         = 0xffffffff;
	static private uint    mCurrencyID     = 0xffffffff;
	static private uint    mCurrencyCount  = 0xffffffff;
    /// <summary>
    /// True after ShowToolTipEx (package view with actions) and false after ShowToolTip (view
    /// only).
    /// </summary>
    static private bool mIsPackage = true;

	/// <summary>
	/// Runs when the prefab first loads: it publishes the instance, fills the inherited positioning
	/// fields and wires the four action buttons.
	/// </summary>
	void Awake()
	{
		mInstance = this;
		
		mTrans = transform;
		if (uiCamera == null)
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mPos	 = mTrans.localPosition;
		mSize	 = Background.transform.localScale;

		UIEventListener.Get(SellButton).onClick  = OnSellItemBtnClick;
		UIEventListener.Get(UseButton).onClick   = OnUseItemBtnClick;
        UIEventListener.Get(ComposeBtn).onClick  = OnComposeBtnClick;
	   	UIEventListener.Get(GemComposeBtn).onClick  = OnGemComposeBtnClick;
	}

	/// <summary>
	/// Only the first display after loading passes through here; later calls reach the layout
	/// methods directly. A set currency ID takes priority over the item ID.
	/// </summary>
	void Start()
	{

		if ((mCurrencyID != 0xffffffff) && (mCurrencyID >= 0) && (mCurrencyCount >= 0))
		{
			CurrencyToolTip();
		}
        else 
        {
            if (true == mIsPackage)
            {
                OnToolTip();
            }
            else 
            {
                OnToolTipByID();
            }
        }
	}	

	/// <summary>
	/// Clearing the load guard lets the next Show call load the prefab again.
	/// </summary>
	void OnDestroy()
	{
		mIsInitFinish 	= false;
		mItemID         = 0;
		mCurrencyID     = 0xffffffff;
		mCurrencyCount  = 0xffffffff; 
	}
	void OnClick()
	{
		HideUI();
	}

	public void OnToolTip()
	{
        //打开道具说明时，要根据道具ID找到对应的图片
        ItemField item = Table<ItemField>.GetField(mItemID);

        SpriteLoader sl = ItemIcon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
			ItemIcon.atlas = null;
            sl = ItemIcon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = item.mItemAltasName;
        sl.spriteName = item.mImageName;
		ItemName.text    = item.mItemName;
        ItemPrice.text   = item.mSellPrice.ToString();
        ItemDesc.text	 =item.mItemDesc;
		
		UseButton.SetActive(true);
		SellButton.SetActive(true);
		
		// Bit 1 of mOpType controls selling and bit 0 controls use. For example, mOpType 3 enables
		// both Sell and Use, while 1 enables only Use.
		if ((item.mOpType >> 1) == 1)
		{
			GameTool.SetImgGray(SellSprite,false);
			SellButton.GetComponent<UIImageButton>().collider.enabled =true;

			SellObj.SetActive(true);
			
			// The coin icon comes from the currency row named by the item's mCurrencyType.
			CurrencyField field = Table<CurrencyField>.GetField (item.mCurrencyType);
			sl = MoneySprite.gameObject.GetComponent<SpriteLoader>();
			if (null == sl)
			{
			    sl = MoneySprite.gameObject.AddComponent <SpriteLoader>();
			}
			sl.atlasPath = field.mStrAtlas;
			sl.spriteName = field.mStrSpriteName;
		}
		else
		{
			GameTool.SetImgGray(SellSprite,true);
			SellButton.GetComponent<UIImageButton>().collider.enabled =false;
			
			SellObj.SetActive(false);
		}
		
		// 宝石背包显示
		if(item.mItemType == 2)
		{
			// Gem items replace Use and Compose with the gem compose button, which is grayed and
			// unclickable at level 10 or higher.
			GemInfoField gemInfoField = Table<GemInfoField>.GetField(mItemID);
			
			ComposeBtn.SetActive(false);
			UseButton.SetActive(false);
			GemComposeBtn.SetActive(true);
			if(gemInfoField.mLevel >= 10)
			{
				GameTool.SetImgGray(GemComposeSp,true);
				GemComposeBtn.GetComponent<UIImageButton>().collider.enabled =false;
			}
			else
			{
				GameTool.SetImgGray(GemComposeSp,false);
				GemComposeBtn.GetComponent<UIImageButton>().collider.enabled =true;
			}
		}
		else
		{
			GemComposeBtn.SetActive(false);
			
			// Commander pieces get the compose button in place of Use.
			if (item.mRelyType == ItemRelyType.CmdPiece)
			{
				ComposeBtn.SetActive(true);
				UseButton.SetActive(false);
			}
			else 
			{
				ComposeBtn.SetActive(false);
				UseButton.SetActive(true);
			}
		}
        // The bit 0 use gate only matters when the branches above left UseButton active.
        if (UseButton.activeSelf)
        {
            if ((item.mOpType & 1) == 1)
		    {
			    GameTool.SetImgGray(UseSprite,false);
			    UseButton.GetComponent<UIImageButton>().collider.enabled =true;
		    }
		    else
		    {
			    GameTool.SetImgGray(UseSprite,true);
			    UseButton.GetComponent<UIImageButton>().collider.enabled =false;
            }
        }

        UpToolTipPos();
        
        // A PanelLoader is added only once per object; until its callback runs, clicks cannot hide
        // the panel.
        if (null == gameObject.GetComponent<PanelLoader>())
		{
			PanelLoader ploader = gameObject.AddComponent<PanelLoader>();
			ploader.onCallback = LoadCallBack;
			mLoadFinish = false;
		}
	}

	/// <summary>
	/// Resetting all three IDs to the unset marker keeps a later Start from reusing a stale
	/// currency.
	/// </summary>
	public static void HideToolTip()
	{
		if (mInstance)
		{
			mInstance.HideUI();
			mItemID = 0xffffffff;
			mCurrencyID = 0xffffffff;
			mCurrencyCount = 0xffffffff;
		}
	}

	/// <summary>
	/// Callback from AdjustMain once a quantity is chosen; a price of 50 and nItemNum 3 give
	/// nAmount 150. Only when ModifyItemNum returns true does it credit the currency locally, push
	/// the gain tip, send CSReqSellItem, post the message, refresh the package and report
	/// LOGIC_SELL_ITEM.
	/// </summary>
	public void SendSellItem(uint nItemID, uint nItemNum)
	{
		if (ItemOperate.GetItemNumByItemId(nItemID) <= 0)
		{
			return;
		}
		
		ItemField ItemTable = Table<ItemField>.GetField(nItemID);
		uint nAmount = (uint)ItemTable.mSellPrice * nItemNum;

		if (ItemOperate.ModifyItemNum(nItemID, nItemNum))
		{
			CostAndGetTipDataList dataList = new CostAndGetTipDataList(); 
			dataList.Clear();

			Player.PlayerBase.AddCurrency ((CurrencyType)ItemTable.mCurrencyType, nAmount);
			dataList.AddMoney((CurrencyType)ItemTable.mCurrencyType, nAmount);
			
			CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_SellItem, dataList);
			
			CSReqSellItem SellReq = new CSReqSellItem();
			SellReq.OpType = 0;
			SellReq.ItemID = nItemID;
			SellReq.ItemNum = (int)nItemNum;			
			Player.SendMessage(SellReq, Player.GameSession);
			
			CurrencyField field = Table<CurrencyField>.GetField (ItemTable.mCurrencyType);
            string strMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.SellItem).mStrContent;
			
			// The dictionary string receives the colored item name, the currency name and the
			// amount as arguments 0, 1 and 2.
			strMsg = string.Format(strMsg, "[00FF00]" + ItemTable.mItemName, field.mMoneyName, nAmount);
			CommonTip.PushMsg(strMsg);

			PackageMainUI.FlushItem();

			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_SELL_ITEM);
		}
	}
	
	/// <summary>
	/// Uses an already loaded AdjustMain directly; otherwise it loads the panel and attaches
	/// SendSellItem in LoadOkCallBack. The tooltip hides in either case.
	/// </summary>
	void OnSellItemBtnClick(GameObject go)
	{
		GameObject objUI = UIMgr.GetInstence().GetUIObject (PathConfig.AdjustUIPatch);
		uint nItemCount = (uint)ItemOperate.GetItemNumByItemId(mItemID);
		
		if (null != objUI)
		{
			objUI.GetComponent<AdjustMain>().Show (mItemID, nItemCount, SendSellItem, AdjustMain.OpType.SELL_ITEM);
		}
		else
		{
			UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch, LoadOkCallBack, mItemID, nItemCount, 1); 
		}
		
		HideUI();
	}

	/// <summary>
	/// Stock and level failures return with the tooltip still open; every other path ends in
	/// HideUI.
	/// </summary>
	void OnUseItemBtnClick(GameObject go)
	{
		int nItemCount = ItemOperate.GetItemNumByItemId(mItemID);
		if (nItemCount <= 0)
		{
			return;
		}
        ItemField itemInfo = Table<ItemField>.GetField(mItemID);
        if (itemInfo.mUseLevel > Player.PlayerBase.muLevel)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemLevelLow).mStrContent);
            return;
        }
		UseItemField useInfo = Table<UseItemField>.GetField(mItemID);
		// A single copy, or an item whose mUseFlag is 0, is used once without the quantity panel.
		if (nItemCount == 1 || useInfo.mUseFlag == 0)
		{
			UseItemOpearte.UseItem(mItemID, 1);
		}
		else 
		{
			GameObject objUI = UIMgr.GetInstence().GetUIObject (PathConfig.AdjustUIPatch);
			int nMaxUseCount = useInfo.mMaxUseCount;

			// The cap starts at the owned stock. Owning 5 with mMaxUseCount 10 or 0 gives 5; with
			// mMaxUseCount 3 it gives 3.
			if (nItemCount < nMaxUseCount || nMaxUseCount <= 0)
			{
				nMaxUseCount = nItemCount;
			}
			string str = string.Empty;
			if(itemInfo.LogicType == ItemLogicType.eTransmitCount)
			{
				int transmitCountLimit = (int)GameConfigField.GetValue(GameConfigKeys.TRANSMIT_COUNT_LIMIT);
                int canUse = transmitCountLimit - Player.PlayerBase.mTransmitCount;
			    if (canUse <= 0)
                {
                    canUse = 0;
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TransmitCountFull));
                    return ;
			    }
                else
                {
                    // Transmit items are limited to remaining transmits divided by mCurrency[6]. A
                    // limit of 10, 4 used and a divisor of 2 allow at most 3.
                    nMaxUseCount = Mathf.Min(nMaxUseCount, canUse/ useInfo.mCurrency[6]);
                    str = StrDicField.GetStr(STRDIC_TYPE.TransmitCountFull);
                }
			}
			else
			{
				// Other items look up the row named by useInfo.mIndex. If that row needs another
				// item, the cap drops to what that stock covers: a cap of 5, needing 2 each with 7
				// owned, becomes 3.
				ItemField item = Table<ItemField>.GetField (useInfo.mIndex);
				if (item.mNeedItemID > 0)
				{
					int nNeedItemCount = ItemOperate.GetItemNumByItemId ((uint)item.mNeedItemID);
					if (nMaxUseCount * item.mNeedItemCount > nNeedItemCount)
					{
						nMaxUseCount = nNeedItemCount / item.mNeedItemCount;
                    }
				}
                str = StrDicField.GetStr(STRDIC_TYPE.UseItemNotNeedItem);
			}
			
			// A cap of zero or less hides the tooltip and shows the message chosen above instead
			// of opening the panel.
			if (nMaxUseCount <= 0)
			{
				HideUI ();
				CommonTip.PushMsg (str);
				return;
			}
			if (null != objUI)
			{
				objUI.GetComponent<AdjustMain>().Show (mItemID, (uint)nMaxUseCount, UseItem, AdjustMain.OpType.USE_ITEM);
			}
			else
			{
				UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch, LoadUseItemOkCallBack, mItemID, (uint)nMaxUseCount, 2); 
			}
		}
		HideUI();
	}
	
	/// <summary>
	/// Package entry point that ignores IDs of 0 or less. While the prefab is still loading, only
	/// the stored ID changes, and Start then displays it.
	/// </summary>
	public static void ShowToolTipEx(int nItemID)
	{
		if (nItemID <= 0)
		{
			return;
		}
		
		mItemID = (uint)nItemID;
        mIsPackage = true;

		if (null == mInstance)
		{
			if (false == mIsInitFinish)
			{
				UIMgr.GetInstence().ShowUI(PathConfig.ItemToolTipDir);
				mIsInitFinish = true;
			}
			
			return;
		}
		
		// 显示装备详细信息
		mInstance.gameObject.SetActive(true);
		mInstance.OnToolTip();
	}
    /// <summary>
    /// Same flow as ShowToolTipEx, but it selects the view-only layout.
    /// </summary>
    public static void ShowToolTip(int nItemID)
    {
        if (nItemID <= 0)
        {
            return;
        }

        mItemID = (uint)nItemID;
        mIsPackage = false;

        if (null == mInstance)
        {
            if (false == mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.ItemToolTipDir);
                mIsInitFinish = true;
            }

            return;
        }

        // 显示装备详细信息
        mInstance.gameObject.SetActive(true);
        mInstance.OnToolTipByID();
    }
    /// <summary>
    /// Fills the same header as OnToolTip but hides every action button and the price coin.
    /// </summary>
    private void OnToolTipByID()
    {
        //打开道具说明时，要根据道具ID找到对应的图片
        ItemField item = Table<ItemField>.GetField(mItemID);

        SpriteLoader sl = ItemIcon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
            ItemIcon.atlas = null;
            sl = ItemIcon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = item.mItemAltasName;
        sl.spriteName = item.mImageName;
        ItemName.text = item.mItemName;
        ItemPrice.text = item.mSellPrice.ToString();
        ItemDesc.text = item.mItemDesc;

        SellButton.SetActive(false);
        GemComposeBtn.SetActive(false);
        UseButton.SetActive(false);
        SellObj.SetActive(false);
        ComposeBtn.SetActive(false);

        UpToolTipPos();

        if (null == gameObject.GetComponent<PanelLoader>())
        {
            PanelLoader ploader = gameObject.AddComponent<PanelLoader>();
            ploader.onCallback = LoadCallBack;
            mLoadFinish = false;
        }
    }
	
	void UseItem(uint nItemID, uint nItemNum)
	{
		UseItemOpearte.UseItem(nItemID, (ushort)nItemNum);
	}

	/// <summary>
	/// These two attach the callback after AdjustMain finishes loading, since the panel did not
	/// exist when the click happened.
	/// </summary>
	void LoadOkCallBack(GameObject obj)
	{
		obj.GetComponent<AdjustMain>().SetCallBack (SendSellItem);
	}
	
	void LoadUseItemOkCallBack(GameObject obj)
	{
		obj.GetComponent<AdjustMain>().SetCallBack (UseItem);
	}
	
	/// <summary>
	/// Ignored while a PanelLoader is pending; otherwise it disables the object and the panel
	/// together.
	/// </summary>
	void HideUI()
	{
		if (mLoadFinish)
		{
			gameObject.SetActive(false);
			panel.enabled = false;
			mLoadFinish = true;
		}
	}
	
	void LoadCallBack()
	{
		mLoadFinish = true;
	}

    /// <summary>
    /// Applies the same stock and level checks as use. Only commander pieces open the piece UI, but
    /// the tooltip hides for any item that passes the checks.
    /// </summary>
    void OnComposeBtnClick(GameObject go)
    {
        int nItemCount = ItemOperate.GetItemNumByItemId(mItemID);
        if (nItemCount <= 0)
        {
            return;
        }
        ItemField itemInfo = Table<ItemField>.GetField(mItemID);
        if (itemInfo.mUseLevel > Player.PlayerBase.muLevel)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemLevelLow).mStrContent);
            return;
        }

        if (itemInfo.mRelyType == ItemRelyType.CmdPiece)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.CommanderPieceUI, mItemID);
        }

        HideUI();
    }
	
	/// <summary>
	/// Stops when the gem building function is not open or the ID has no GemInfoField row.
	/// Otherwise it opens the compose UI with the gem type and its level minus one.
	/// </summary>
	void OnGemComposeBtnClick (GameObject go)
	{
		if (!HomeData.CheckFunOPen (BuildType.Build_Gem, true))
		{
			return;
		}

		GemInfoField findInfoField = Table<GemInfoField>.GetField(mItemID);
		if (findInfoField == null)
		{
			return;
		}
		
		UIMgr.GetInstence().ShowUI(PathConfig.GemComposeUI, findInfoField.mGemType, findInfoField.mLevel - 1);
		HideUI();
	}

    /// <summary>
    /// Rejects negative inputs before casting them to the unsigned statics.
    /// </summary>
    public static void ShowCurrencyTip(int nCurrencyType, int nCurrencyCount)
    {
        if (nCurrencyType < 0 || nCurrencyCount < 0)
        {
            return;
        }

        mCurrencyID = (uint)nCurrencyType;
        mCurrencyCount = (uint)nCurrencyCount;

        if (null == mInstance)
        {
            if (false == mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.ItemToolTipDir);
                mIsInitFinish = true;
            }

            return;
        }

        mInstance.gameObject.SetActive(true);
        mInstance.CurrencyToolTip();
    }

    private void CurrencyToolTip()
    {
        CurrencyField item = Table<CurrencyField>.GetField(mCurrencyID);


        SpriteLoader sl = ItemIcon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
            ItemIcon.atlas = null;
            sl = ItemIcon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = item.mStrBigAtlasDir;
        sl.spriteName = item.mStrBigSpriteName;
        ItemName.text = item.mMoneyName;
        // The price label is cleared, because a currency shows no sell price here.
        ItemPrice.text = string.Empty;

        string strDesc = item.mStrTip;

        // A count of 0 shows only the base tip; any other count is formatted into mStrNumTip and
        // appended.
        if (mCurrencyCount > 0)
        {
            strDesc += string.Format(item.mStrNumTip, mCurrencyCount);
        }

        ItemDesc.text = strDesc;

        SellButton.SetActive(false);
        GemComposeBtn.SetActive(false);
        UseButton.SetActive(false);
        SellObj.SetActive(false);
        ComposeBtn.SetActive(false);

        UpToolTipPos();

        if (null == gameObject.GetComponent<PanelLoader>())
        {
            PanelLoader ploader = gameObject.AddComponent<PanelLoader>();
            ploader.onCallback = LoadCallBack;
            mLoadFinish = false;
        }
    }
}
