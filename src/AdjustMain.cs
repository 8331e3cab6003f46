/*
 * Drives a quantity dialog for buying, selling, using or time-shop purchasing an item. Start (or
 * Show, when the object is reused) loads the item ID, the maximum count and the operation type.
 * ShowEx then builds the layout for that type once, and Flush rewrites the count and derived
 * totals after every change. The step buttons, holding them in Update, and the min and max buttons
 * all move mItemNum before calling Flush. OK hands the ID and chosen count to onCallback, then
 * CheckClose hides the dialog.
 */
using UnityEngine;
using System;

public class AdjustMain : MonoBehaviour {
    /// <summary>
    /// Selects which table supplies the name and price and which layout ShowEx builds; Start casts
    /// UI argument 2 to this enum, so the numeric values must match what callers pass.
    /// </summary>
    public enum OpType
    {
        BUY_ITEM = 0, //购买某物品
        SELL_ITEM,    //出售某物品
        USE_ITEM,       //使用某物品
        USE_ITEM_ROB_COUNT,  //使用劫持护罩
        USE_ITEM_CAP_PROTECT, //使用免战令牌
        TIMESHOP_BUY_ITEM, //限时出售商店购买的物品

    };

    /// <summary>
    /// Receives mItemID and the chosen count; for TIMESHOP_BUY_ITEM the ID is the shop entry ID,
    /// not the item ID.
    /// </summary>
    public delegate void OnCallBack(uint nItemID, uint nNum);
    private uint mItemID;
    private uint mMaxItemNum;
    /// <summary>
    /// Chosen count, kept by the buttons between 1 and mMaxItemNum; if mMaxItemNum is 0 it still
    /// stays at 1.
    /// </summary>
    private uint mItemNum = 1;
    private OpType mCurOptype = OpType.BUY_ITEM;
    /// <summary>
    /// Set by BtnOnPress from the Dec and Add buttons; while true, Update accumulates mPressedTime
    /// to drive auto-repeat.
    /// </summary>
    private bool mIsPressed = false;
    private float mPressedTime = 0;
    private GameObject mPressObj;
    /// <summary>
    /// When true, CheckClose hides the dialog through UIMgr instead of only deactivating the
    /// object; only Start sets it, for the two capture operations.
    /// </summary>
    private bool mbCloseDirect = false;

    // 劫持系统参数伴随 
    private uint mCaptureRobLeaveCount = 0;
    /// <summary>
    /// Read from UI arguments 3 and 4 for USE_ITEM_ROB_COUNT and shown by Flush.
    /// </summary>
    private uint mCaptureCurItemCount = 0;

    // 兑换特定系统参数
    private uint mCaptureProtectNeedCount = 0;
    /// <summary>
    /// Read from UI arguments 3 and 4 for USE_ITEM_CAP_PROTECT and shown by Flush.
    /// </summary>
    private uint mCaptureMaxNeedTime = 0;

    public UILabel ItemName;
    public UILabel ItemNum;
    public GameObject DecButton;
    public GameObject AddButton;
    public GameObject MinButton;
    public GameObject MaxButton;
    public GameObject CloseButton;
    public GameObject OKButton;
    public UISprite MoneySprite;
    public UILabel MoneyNum;
    public GameObject SellGet;
    public GameObject BuyCost;
    public GameObject uiDefaultObj;

    // 劫持系统伴随UI
    public GameObject uiCaptureObj;
    public UILabel uiCaptureDynamicTips;
    public UILabel uiTipsLabel;
    public UILabel uiCaptureCuritemCount;
    public UILabel uiCaptureCuritemCountTip;
    public UILabel uiCaptureMaxBuyCount;
    public UILabel uiCaptureMaxBuyCountTip;

    public OnCallBack onCallback;

    void Awake()
    {
        // Dec and Add get both a click handler and a press handler: a tap steps once, while
        // holding lets Update repeat the step.
        UIEventListener.Get(DecButton).onClick = DecBtnOnClick;
        UIEventListener.Get(AddButton).onClick = AddBtnOnClick;
        UIEventListener.Get(DecButton).onPress = BtnOnPress;
        UIEventListener.Get(AddButton).onPress = BtnOnPress;
        UIEventListener.Get(MinButton).onClick = MinBtnOnClick;
        UIEventListener.Get(MaxButton).onClick = MaxBtnOnClick;
        UIEventListener.Get(CloseButton).onClick = CloseBtnOnClick;
        UIEventListener.Get(OKButton).onClick = OkBtnOnClick;
    }

    void Start()
    {
        // Arguments 0 to 2 stored under AdjustUIPatch are item ID, maximum count and operation
        // type; 3 and 4 are read below only for the capture types.
        mItemID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 0);
        mMaxItemNum = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 1);
        mCurOptype = (OpType)UIMgr.GetInstence().GetUIArg<Int32>(PathConfig.AdjustUIPatch, 2);
        mItemNum = 1;

        // With a maximum of 0 the first check lowers the count to 0 and the second raises it back
        // to 1, so the dialog starts at 1.
        if (mItemNum > mMaxItemNum)
            mItemNum = mMaxItemNum;
        if (mItemNum < 1)
            mItemNum = 1;

        if (mCurOptype == OpType.USE_ITEM_ROB_COUNT)
        {
            mCaptureRobLeaveCount = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 3);
            mCaptureCurItemCount = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 4);
            mbCloseDirect = true;
        }
        else if(mCurOptype == OpType.USE_ITEM_CAP_PROTECT)
        {
            mCaptureProtectNeedCount = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 3);
            mCaptureMaxNeedTime = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.AdjustUIPatch, 4);
            mbCloseDirect = true;
        }

        // Runs after every field is loaded, because ShowEx and Flush read the type, ID, count and
        // capture values.
        ShowEx();
    }

    void Update()
    {
        if (mIsPressed) 
        {
            mPressedTime += Time.deltaTime;
        }
        else
        {
            mPressedTime = 0;
        }

        // The first repeat fires once the press has lasted over 0.6 s; resetting to 0.5 makes each
        // later repeat fire after about another 0.1 s of holding.
        if (mPressedTime > 0.6f)
        {
            // Any held button other than DecButton is treated as Add; only Dec and Add register
            // BtnOnPress.
            if (mPressObj == DecButton)
            {
                DecBtnOnClick(null);
            }
            else
            {
                AddBtnOnClick(null);
            }
            mPressedTime = 0.5f;
        }
    }

    public void SetCallBack(OnCallBack callback)
    {
        onCallback = callback;
    }

    /// <summary>
    /// Reuse path for an existing dialog: unlike Start it reads no capture arguments and leaves
    /// mbCloseDirect unchanged, so closing only deactivates the object unless Start set it earlier.
    /// </summary>
    public void Show(uint nItemID, uint nMaxNum, OnCallBack callback, OpType type)
    {
        mItemID = nItemID;
        mMaxItemNum = nMaxNum;
        mCurOptype = type;
        mItemNum = 1;

        if (mItemNum > mMaxItemNum)
            mItemNum = mMaxItemNum;
        if (mItemNum < 1)
            mItemNum = 1;

        onCallback = callback;
        gameObject.SetActive(true);
        ShowEx();     
    }
    /// <summary>
    /// Sets up the widgets for the current type once per show; Flush, called at the end, fills the
    /// count-dependent texts.
    /// </summary>
    private void ShowEx()
    {
        uiTipsLabel.gameObject.SetActive(false);
        MoneySprite.gameObject.SetActive(true);
        MoneyNum.gameObject.SetActive(true);

        if (mCurOptype == OpType.SELL_ITEM)
        {
            DefaultState();

            // Selling reads the item row directly; the shown total is the count times mSellPrice,
            // for example 3 × 20 = 60.
            ItemField itemField = Table<ItemField>.GetField(mItemID);

            ItemName.text = itemField.mItemName;
            ItemNum.text = mItemNum.ToString();

            CurrencyField currencyField = Table<CurrencyField>.GetField(itemField.mCurrencyType);

            // Points a newly added SpriteLoader at the currency's atlas and sprite so the money
            // icon matches the currency type.
            SpriteLoader spriteLoader = MoneySprite.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = currencyField.mStrAtlas;
            spriteLoader.spriteName = currencyField.mStrSpriteName;
            MoneyNum.text = (mItemNum * itemField.mSellPrice).ToString();

            BuyCost.SetActive(false);
            SellGet.SetActive(true);

            // The UIPanel is disabled and a PanelLoader component is attached to this object.
            gameObject.GetComponent<UIPanel>().enabled = false;
            gameObject.AddComponent<PanelLoader>();
        }
        else if (mCurOptype == OpType.BUY_ITEM)
        {
            DefaultState();

            // Buying looks up mItemID in the money shop table, whose row gives the name, currency
            // type and unit cost.
            MoneyShopField moneyShopField = Table<MoneyShopField>.GetField(mItemID);

            ItemName.text = moneyShopField.GoodName;
            ItemNum.text = mItemNum.ToString();

            CurrencyField currencyField = Table<CurrencyField>.GetField(moneyShopField.ConsumeMoneyType);

            SpriteLoader spriteLoader = MoneySprite.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = currencyField.mStrAtlas;
            spriteLoader.spriteName = currencyField.mStrSpriteName;
            MoneyNum.text = (mItemNum * moneyShopField.ConsumeMoneyNum).ToString();

            BuyCost.SetActive(true);
            SellGet.SetActive(false);

            gameObject.GetComponent<UIPanel>().enabled = false;
            gameObject.AddComponent<PanelLoader>();
        }
        else if (mCurOptype == OpType.USE_ITEM)
        {
           ItemField itemField = Table<ItemField>.GetField(mItemID);

           ItemName.text = itemField.mItemName;

           MoneyNum.gameObject.SetActive(false);
           BuyCost.SetActive(false);
           SellGet.SetActive(false);
           MoneySprite.gameObject.SetActive(false);
        }
        else if(mCurOptype == OpType.USE_ITEM_ROB_COUNT)
        {
            CaptureUseState();
            ItemField itemField = Table<ItemField>.GetField(mItemID);

            ItemName.text = itemField.mItemName;
            ItemNum.text = mItemNum.ToString();
        }
        else if(mCurOptype == OpType.USE_ITEM_CAP_PROTECT)
        {
            CaptureUseState();
            ItemField itemField = Table<ItemField>.GetField(mItemID);

            ItemName.text = itemField.mItemName;
            ItemNum.text = mItemNum.ToString();
        }
        //限时购物商店购买物品展示
        else if (mCurOptype == OpType.TIMESHOP_BUY_ITEM)
        {

            // For the time shop mItemID is a shop entry ID; the shop info supplies the real item
            // ID, the cost type and the unit cost.
            GCTimeShopInfo Iteminfo = Singleton<TimeShopMgr>.Ins.GetItemInfoByShopID(mItemID);

            ItemField itemField = Table<ItemField>.GetField(Iteminfo.m_ItemID);

            ItemName.text = itemField.mItemName;
            ItemNum.text = mItemNum.ToString();

            MoneyNum.text = (mItemNum * Iteminfo.m_CostCount).ToString();

            CurrencyField currencyField = Table<CurrencyField>.GetField(Iteminfo.m_CostType);

            SpriteLoader spriteLoader = MoneySprite.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = currencyField.mStrAtlas;
            spriteLoader.spriteName = currencyField.mStrSpriteName;

            BuyCost.SetActive(true);
            SellGet.SetActive(false);

            gameObject.GetComponent<UIPanel>().enabled = false;
            gameObject.AddComponent<PanelLoader>();
        }

        Flush();
    }

    /// <summary>
    /// Rewrites the count and any total or tip that depends on it; the step and limit buttons call
    /// it after changing mItemNum.
    /// </summary>
    void Flush()
    {
        if (mCurOptype == OpType.SELL_ITEM)
        {
            ItemField itemField = Table<ItemField>.GetField(mItemID);

            ItemNum.text = mItemNum.ToString();

            MoneyNum.text = (mItemNum * itemField.mSellPrice).ToString();
        }
        else if (mCurOptype == OpType.BUY_ITEM)
        {
            MoneyShopField moneyShopField = Table<MoneyShopField>.GetField(mItemID);

            ItemNum.text = mItemNum.ToString();

            // Total cost is the count times ConsumeMoneyNum, for example 4 × 25 = 100.
            MoneyNum.text = (mItemNum * moneyShopField.ConsumeMoneyNum).ToString();
        }
        else if (mCurOptype == OpType.USE_ITEM)
        {
            ItemNum.text = mItemNum.ToString();
            uiTipsLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemTips).mStrContent;
            uiTipsLabel.gameObject.SetActive(true);
        }
        else if(mCurOptype == OpType.USE_ITEM_ROB_COUNT)
        {
            ItemNum.text = mItemNum.ToString();
            string tempText = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureRobCount).mStrContent;
            // The table text is a format string whose {0} receives the current count.
            string displayText = string.Format(tempText, mItemNum);
            uiCaptureDynamicTips.text = displayText;

            // Shows the owned item count and the remaining rob count passed as arguments 4 and 3.
            uiCaptureCuritemCount.text = mCaptureCurItemCount.ToString();
            uiCaptureMaxBuyCount.text = mCaptureRobLeaveCount.ToString();
            uiCaptureCuritemCountTip.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureCurCountTip).mStrContent;

            
        }
        else if (mCurOptype == OpType.USE_ITEM_CAP_PROTECT) 
        {
            ItemNum.text = mItemNum.ToString();
            string tempText = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureProtect).mStrContent;
            string displayText = string.Format(tempText, mItemNum);
            uiCaptureDynamicTips.text = displayText;

            // For the protect case the same two labels show the needed count and maximum time from
            // arguments 3 and 4.
            uiCaptureCuritemCount.text = mCaptureProtectNeedCount.ToString();
            uiCaptureMaxBuyCount.text = mCaptureMaxNeedTime.ToString();
            uiCaptureCuritemCountTip.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureProtectTip).mStrContent;
        }
        else if (mCurOptype == OpType.TIMESHOP_BUY_ITEM)
        {
            GCTimeShopInfo Iteminfo = Singleton<TimeShopMgr>.Ins.GetItemInfoByShopID(mItemID);

            ItemNum.text = mItemNum.ToString();

            MoneyNum.text = (mItemNum * Iteminfo.m_CostCount).ToString();
        }
    }

    /// <summary>
    /// Stops at 1, so the count never goes below 1; Update also calls this with null while Dec is
    /// held.
    /// </summary>
    private void DecBtnOnClick(GameObject go)
    {
        if (mItemNum <= 1)
        {
            return;
        }
        mItemNum--;
        Flush();
    }

    /// <summary>
    /// Stops at mMaxItemNum; with a maximum of 0 the count stays at 1 because 1 ≥ 0.
    /// </summary>
    private void AddBtnOnClick(GameObject go)
    {
        if (mItemNum >= mMaxItemNum)
        {
            return;
        }
        mItemNum++;
        Flush();
    }

    private void MinBtnOnClick(GameObject go)
    {
        mItemNum = 1;

        if (mItemNum > mMaxItemNum)
            mItemNum = mMaxItemNum;
        if (mItemNum < 1)
            mItemNum = 1;

        Flush();
    }

    /// <summary>
    /// A maximum of 0 leaves the count unchanged rather than setting it to 0.
    /// </summary>
    private void MaxBtnOnClick(GameObject go)
    {
        if (mMaxItemNum != 0)
            mItemNum = (uint)mMaxItemNum;
        Flush();
    }

    private void CloseBtnOnClick(GameObject go)
    {
        CheckClose();
    }

    private void OkBtnOnClick(GameObject go)
    {
        // Reports the ID and count before closing, so the callback still sees this dialog active.
        onCallback(mItemID, mItemNum);
        CheckClose();
    }

    /// <summary>
    /// Records which button is held and whether it is down; releasing sets mIsPressed false, which
    /// makes Update reset the timer.
    /// </summary>
    private void BtnOnPress(GameObject go, bool state)
    {
        mPressObj = go;
        mIsPressed = state;
    }


    /// <summary>
    /// Hides through UIMgr for the capture operations, otherwise only deactivates the object.
    /// </summary>
    private void CheckClose()
    {
        if (mbCloseDirect)
        {
            UIMgr.GetInstence().HideUI(PathConfig.AdjustUIPatch);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    private void DefaultState()
    {
        uiDefaultObj.SetActive(true);
    }

    private void CaptureUseState()
    {
        uiDefaultObj.SetActive(false);
        uiCaptureObj.SetActive(true);
        uiCaptureDynamicTips.gameObject.SetActive(true);
        uiCaptureCuritemCount.gameObject.SetActive(true);
        uiCaptureCuritemCountTip.gameObject.SetActive(true);
        uiCaptureMaxBuyCount.gameObject.SetActive(true);
        uiCaptureMaxBuyCountTip.gameObject.SetActive(true);
    }

	/// <summary>
	/// NGUI click message on this object itself, which closes the dialog the same way as the close
	/// button.
	/// </summary>
	void OnClick()
	{
		CheckClose();
	}
}
