/*
 * Runs the money shop window and turns a click on a good into a purchase. On start it either
 * requests time-shop data or opens the default page, and it binds the close button. Item bars call
 * ItemBarOnClick, which runs ShopBuyCheck and then chooses a path by shop type and cost currency:
 * a resource dialog, the quantity adjust panel (which calls back SendBuyItem), a direct cash
 * purchase, or a confirmation whose callback is ProcBuy. Each purchase ends as a
 * MoneyShopCurrencyCmd handed to CurrencyExProxy.UseCurrency. Time-shop picks wait in
 * mTimeShopInfo until the adjust panel calls back RequestTimeShopBuy.
 */
using UnityEngine;

public class MoneyShopUI : MonoBehaviour
{
    public MoneyShop_TopBtnList topBtnList;
    public MoneyShop_ItemList   itemList;
    public GameObject closeBtn;
    public MoneyShop_ResBuy resBuy;

    /// <summary>
    /// Set whenever a command is handed to CurrencyExProxy from this window. OnDestroy hides the
    /// currency prefab only while it is set, and the command-exit event clears it.
    /// </summary>
    bool bCurrencyOpened = false;
    /// <summary>
    /// Good picked by the latest ItemBarOnClick. ProcBuy runs later, from the confirmation dialog,
    /// and finds the table row again through this ID, so it must still hold the picked good at that
    /// point.
    /// </summary>
    int mGoodID;

    /// <summary>
    /// Time-shop entry waiting for a quantity from the adjust panel. RequestTimeShopBuy sends a
    /// request only when the returned ID matches this entry, then clears it, so a repeated callback
    /// for the same pick sends nothing.
    /// </summary>
    GCTimeShopInfo mTimeShopInfo;

    public int defaultPage   = 1;
    public int timeShopPage  = 5;
    /// <summary>
    /// Tab index written into the tab container's defaultSelect when the window opens with
    /// ShowTimeShopPage set.
    /// </summary>
    public int timeShopBtnIdx = 5;
	void Start () 
    {
        // On the first open no page is opened here. OnTimeShopDataReady opens the time-shop page
        // when that event arrives. The flag is cleared so that later opens take the other
        // branches.
        if (Singleton<TimeShopMgr>.Ins.FirstOpenTimeShop)
        {
            Singleton<TimeShopMgr>.Ins.ReqData();
            topBtnList.UpdateButtons();
            Singleton<TimeShopMgr>.Ins.FirstOpenTimeShop = false;
        }
        else if (Singleton<TimeShopMgr>.Ins.ShowTimeShopPage)
        {
            // defaultSelect is written before UpdateButtons runs. If the tab container component
            // is missing, the default tab is left unchanged.
            TabButtonContainer tbc = topBtnList.GetComponent<TabButtonContainer>();
            if (tbc != null)
            {
                tbc.defaultSelect = timeShopBtnIdx;
            }
            Singleton<TimeShopMgr>.Ins.ReqData();
            topBtnList.UpdateButtons();
            Singleton<TimeShopMgr>.Ins.ShowTimeShopPage=false;
        }
        else
        {
            topBtnList.UpdateButtons();
            itemList.OpenPage(defaultPage);
        }

        UIEventListener.Get(closeBtn).onClick = CloseOnClick;
	}

    void OnDestroy()
    {
        // The currency prefab is hidden only if this window opened it. The tooltip and adjust
        // panels are hidden unconditionally because both can be left open by this window.
        if (bCurrencyOpened)
        {
            UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
        }
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.AdjustUIPatch);
        // bBuyingLock is static and would outlive the window. Item bars refuse clicks while it is
        // set, so it is released here together with the pending trade queue.
        MoneyShopCurrencyCmd.bBuyingLock = false;
        MoneyShopCurrencyCmd.ClearTradeQueue();
    }

    void OnEnable()
    {
        // Each registration here is matched by an UnRegister in OnDisable, and HoldListener is
        // matched by RecoverListener, so enabling the window again does not double the handlers.
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
        EventMgr.RegisterEvent(EventEnum.OnMoneyShopCurrencyCommandExit, OnMoneyShopCurrencyCommandExit);
        EventMgr.RegisterEvent(EventEnum.OnTimeShopDataReady, OnTimeShopDataReady);
        EventMgr.RegisterEvent(EventEnum.OnMoneyShopLockChange, OnMoneyShopLockChange);
    }
    void OnDisable()
    {
        GameInputEx.RecoverListener();
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyShopCurrencyCommandExit, OnMoneyShopCurrencyCommandExit);
        EventMgr.UnRegisterEvent(EventEnum.OnTimeShopDataReady, OnTimeShopDataReady);
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyShopLockChange, OnMoneyShopLockChange);
    }
    void OnTimeShopDataReady(EventArgEx arg)
    {
        itemList.OpenTimeShopPage();
    }
    void OnMoneyShopLockChange(EventArgEx arg)
    {
        itemList.SetChildLockBackground();
    }
    /// <summary>
    /// Tab clicks are ignored until the item list reports mLoadDone. Page 6 requests time-shop data
    /// instead of opening a page, and the page then opens from OnTimeShopDataReady. Any open
    /// tooltip is hidden after the switch.
    /// </summary>
    void TabOnClick(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (itemList.mLoadDone == false)
        {
            return;
        }

        MoneyShop_LegentBtn mslb = obj.GetComponent<MoneyShop_LegentBtn>();

        if (mslb.pageID == 6)
        {
            Singleton<TimeShopMgr>.Ins.ReqData();
        }
        else
        {
            itemList.OpenPage(mslb.pageID);
        }

        ItemToolTip.HideToolTip();
    }
    void CloseOnClick(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.MoneyShop);
    }
    void OnMoneyShopCurrencyCommandExit(EventArgEx arg)
    {
        bCurrencyOpened = false;
    }
    /// <summary>
    /// The first matching branch wins. A TOKEN good not priced in cash shows the resource dialog.
    /// An ITEM good opens the quantity panel. Any other cash-priced good starts a cash purchase at
    /// once. Every remaining good asks for confirmation, unless the balance is too low, in which
    /// case it buys without asking.
    /// </summary>
    public void ItemBarOnClick(int goodID)
    {
        mGoodID = goodID;
        MoneyShopField msf = Table<MoneyShopField>.GetField(mGoodID);

        bool bChecked = ShopBuyCheck(msf);
        if (bChecked == false)
            return;

        if (msf.ShopType == (int)MONEYSHOP_TYPE.TOKEN && msf.ConsumeMoneyType != (int)CurrencyType.CASH)
        {
            resBuy.ShowDialog(goodID);
        }
        else if (msf.ShopType == (int)MONEYSHOP_TYPE.ITEM)
        {
            // By default the maximum quantity is how many units the balance pays for, using
            // integer division: a balance of 1050 at price 100 gives 10. A good with a purchase
            // limit uses its remaining purchases instead (limit 5, 2 bought gives 3) and ignores
            // the balance. Any other good is capped by the item's mMaxBuyCount.
            uint maxCount = (uint)(Player.PlayerBase.GetCurrencyCount((CurrencyType)msf.ConsumeMoneyType) / msf.ConsumeMoneyNum);
            if (msf.BuyCount > 0)
            {
                int count = msf.CurBuyCount;
                maxCount = (uint)(msf.MaxBuyCount - count);
            }
            else
            {
                int limit = Table<ItemField>.GetField(msf.ItemID).mMaxBuyCount;
                if (maxCount > limit)
                    maxCount = (uint)limit;
            }
            // An adjust panel that is already loaded is reused. Otherwise it is loaded, and
            // LoadOkCallBack attaches SendBuyItem once the panel is ready.
            GameObject adjust = UIMgr.GetInstence().GetUIObject(PathConfig.AdjustUIPatch);
            if (null != adjust)
            {
                adjust.GetComponent<AdjustMain>().Show((uint)goodID, maxCount, SendBuyItem, AdjustMain.OpType.BUY_ITEM);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch, LoadOkCallBack, (uint)goodID, maxCount, 0);
            }
        }
        else if (msf.ConsumeMoneyType == (int)CurrencyType.CASH)
        {
            MoneyShopCurrencyCmd cmd = new MoneyShopCurrencyCmd();
            cmd.mGoodID = mGoodID;
            cmd.mCostMoneyType = (CurrencyLogicType)msf.ConsumeMoneyType;
            cmd.mCostMoneyCount = (int)msf.ConsumeMoneyNum;
            cmd.AddCost((CurrencyType)msf.ConsumeMoneyType, (uint)msf.ConsumeMoneyNum);
            // Only this cash path sets the static lock. While it is held, item bars refuse clicks
            // and show their lock background, and OnDestroy releases it.
            MoneyShopCurrencyCmd.bBuyingLock = true;
            cmd.mbNormalShow = false;
            CurrencyExProxy.UseCurrency(cmd);
            bCurrencyOpened = true;
        }
        else
        {
            uint currMoney = Player.PlayerBase.GetCurrencyCount((CurrencyType)msf.ConsumeMoneyType);
            // When the balance is too low, the confirmation is skipped and ProcBuy sends the
            // command right away. ProcBuy repeats ShopBuyCheck on its own.
            if (currMoney < msf.ConsumeMoneyNum)
            {
                ProcBuy(null);
            }
            else
            {
                CurrencyField cf = Table<CurrencyField>.GetField(msf.ConsumeMoneyType);

                string buyPost = string.Empty;
                if (msf.BuyCount > 0)
                {
                    int count = msf.CurBuyCount;
                    buyPost = "(" + string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyTimeLeft), (msf.MaxBuyCount - count)) + ")";                    
                }
                // The text is the buy-tip format filled with the price and the currency name,
                // followed by the good name and the remaining-count suffix for limited goods.
                // Confirming the dialog calls ProcBuy.
                string escostMoney = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopBuyTip).mStrContent, msf.ConsumeMoneyNum, cf.mMoneyName) + msf.GoodName;
                escostMoney += buyPost;
                AgainToVerify.ShowVerifyInfo(escostMoney, ProcBuy,SettingMgr.PlayFlag.Play_Buy_Res);
            }
        }
    }

    /// <summary>
    /// Only plain item entries are accepted. The maximum quantity is the balance divided by the
    /// unit cost, capped by the item's mMaxBuyCount. For example, a balance of 700 at a cost of 200
    /// with a cap of 10 gives 3.
    /// </summary>
    public void TimeShopBarOnClick(GCTimeShopInfo mItemInfo)
    {
        if (mItemInfo == null)
        {
            Debug.Log("Error TimeShop mItemInfo == null");
            return;
        }
        if (mItemInfo.m_ItemLogicType != (byte)ItemObjectType.ITEM_OBJECT_TYPE_ITEM_DATA)
        {
            Debug.Log("Error this shop can not Support Other Selection but items");
            return;
        }

        mTimeShopInfo = mItemInfo;
        uint maxCount = Player.PlayerBase.GetCurrencyCount((CurrencyType)(int)mItemInfo.m_CostType)/mItemInfo.m_CostCount;
        int limit = Table<ItemField>.GetField(mItemInfo.m_ItemID).mMaxBuyCount;
        if (maxCount > limit)
            maxCount = (uint)limit;
        GameObject adjust = UIMgr.GetInstence().GetUIObject(PathConfig.AdjustUIPatch);
        if (null != adjust)
        {
            adjust.GetComponent<AdjustMain>().Show(mItemInfo.m_ShopID, maxCount, RequestTimeShopBuy, AdjustMain.OpType.TIMESHOP_BUY_ITEM);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch, TimeShopLoadOkCallBack, mItemInfo.m_ShopID, maxCount, 5);
        }
    }
    /// <summary>
    /// This is the confirmation callback, and go is not read. It fetches the good again through
    /// mGoodID and repeats ShopBuyCheck, so a good that became unbuyable in the meantime is refused
    /// with a tip. Unlike the direct cash path, it does not set bBuyingLock.
    /// </summary>
    void ProcBuy(GameObject go)
    {
        MoneyShopField msf = Table<MoneyShopField>.GetField(mGoodID);

        bool bChecked = ShopBuyCheck(msf);
        if (!bChecked)
            return;

        MoneyShopCurrencyCmd cmd = new MoneyShopCurrencyCmd();
        cmd.mGoodID = mGoodID;
        cmd.mCostMoneyType = (CurrencyLogicType)msf.ConsumeMoneyType;
        cmd.mCostMoneyCount = (int)msf.ConsumeMoneyNum;
        cmd.AddCost((CurrencyType)msf.ConsumeMoneyType, (uint)msf.ConsumeMoneyNum);
        CurrencyExProxy.UseCurrency(cmd);
        bCurrencyOpened = true;

        AgainToVerify.CloseVerifyUI();
    }
    /// <summary>
    /// Returns whether the purchase may go ahead, pushing a tip for each refusal. Goods that are
    /// not yet available are refused first. TOKEN and RESOURCE goods are refused once their player
    /// parameter marks them done. GIFTPACK and ITEM goods check bag room and then the purchase
    /// count. Any other shop type is refused with no tip.
    /// </summary>
    bool ShopBuyCheck(MoneyShopField msf)
    {
        MONEYSHOP_TYPE shopType = (MONEYSHOP_TYPE)msf.ShopType;

        if (msf.ItemCondition == MoneyShopItemCondition.eNotYet)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_ItemNotReady).mStrContent);
            return false;
        }

        switch (shopType)
        {
            case MONEYSHOP_TYPE.TOKEN:
                if (CheckCashDone(msf))
                {
                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_CantBuyAgain).mStrContent);
                    return false;
                }
                break;
            case MONEYSHOP_TYPE.RESOURCE:
                if (CheckMDDone(msf))
                {
                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_CantBuyAgain).mStrContent);
                    return false;
                }
                break;
            case MONEYSHOP_TYPE.GIFTPACK://礼包
            case MONEYSHOP_TYPE.ITEM://物品
                ItemField ifd = Table<ItemField>.GetField(msf.ItemID);
                ItemArchive ia = null;
                int itemLength = 0;
                // Only the common, gem and material categories are counted. An item of any other
                // type leaves itemLength at 0 and passes the bag-room check.
                if (ifd.mItemType == (int)ItemType.Item_Type_Common)
                {
                    itemLength = ItemOperate.ItemList.Count;
                    ia = ItemOperate.GetItemByTabID(ItemType.Item_Type_Common, (uint)msf.ItemID);
                }
                else if (ifd.mItemType == (int)ItemType.Item_Type_Gem)
                {
                    itemLength = ItemOperate.GemItems.Count;
                    ia = ItemOperate.GetItemByTabID(ItemType.Item_Type_Gem, (uint)msf.ItemID);
                }
                else if (ifd.mItemType == (int)ItemType.Item_Type_Material)
                {
                    itemLength = ItemOperate.MaterialItems.Count;
                    ia = ItemOperate.GetItemByTabID(ItemType.Item_Type_Material, (uint)msf.ItemID);
                }

                // With 48 or more entries in the item's bag category, the buy is allowed only if
                // the item is already held. In that case true is returned straight away, which
                // also skips the purchase-count check below.
                if (itemLength >= 48)
                {
                    if (ia != null)
                    {
                        return true;
                    }
                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopBuyBagFull).mStrContent);
                    return false;
                }

                if (CheckBuyCount(msf) == false)
                {
                    // BuyType 0 shows the count-not-enough tip, and any other BuyType shows the
                    // buy-count tip.
                    if (msf.BuyType == 0)
                    {
                        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_CountNotEnough).mStrContent);
                    }
                    else
                    {
                        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyCountNotTips).mStrContent);
                    }
                    return false;
                }
                break;
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Reads the player parameter located by the first MoneyShopMD entry (index, start, length).
    /// Any positive value counts as done. A good with no entries is never done.
    /// </summary>
    bool CheckMDDone(MoneyShopField msf)
    {
        if (msf.MoneyShopMD.Count <= 0)
            return false;
        int rep = Player.PlayerBase.GetPlayerParam(msf.MoneyShopMD[0].mIndex,
            msf.MoneyShopMD[0].mStart, msf.MoneyShopMD[0].mLen);
        if (rep > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Reads the parameter located by the third MoneyShopMD entry. The good counts as done only
    /// when that value exceeds the configured day limit. With a limit of 5, a value of 5 still
    /// allows buying and 6 refuses.
    /// </summary>
    bool CheckCashDone(MoneyShopField msf)
    {
        if (msf.MoneyShopMD.Count <= 0)
            return false;
        int rep = Player.PlayerBase.GetPlayerParam(msf.MoneyShopMD[2].mIndex,
            msf.MoneyShopMD[2].mStart, msf.MoneyShopMD[2].mLen);
        if (rep > GameConfigField.GetValue(GameConfigKeys.MONTHCARD_BUY_LIMIT_DAY))
            return true;
        return false;
    }
    /// <summary>
    /// The first argument is the good ID. The good's page is reopened only for goods whose display
    /// depends on purchase state (limited count, long pay or double), so their bars redraw.
    /// </summary>
    void OnMoneyChange(EventArgEx arg)
    {
        if (arg == null || arg.GetCount() <= 0)
            return;

        int goodID = (int)arg.Get(0);
        if (goodID > 0)
        {
            MoneyShopField msf = Table<MoneyShopField>.GetField(goodID);
            if (msf.BuyCount > 0 || msf.LongPayDays > 0 || msf.IsDouble)
            {
                itemList.OpenPage(msf.Legent);
            }
        }
    }

    #region TimeShopBuy
    /// <summary>
    /// Static, so it needs no open window. Exhausted limited goods and TOKEN-type goods return with
    /// no tip. A TOKEN price above the balance opens the shop and shows a shortage tip.
    /// mbNormalShow is false only for cash prices.
    /// </summary>
    public static void BuyItemOutOfShop(int goodID)
    {
        MoneyShopField msf = Table<MoneyShopField>.GetField(goodID);
        if (msf.BuyCount > 0)
        {
            int curBuyCount = msf.CurBuyCount;
            if (curBuyCount >= msf.MaxBuyCount)
            {
                return;
            }
        }
        if (msf.ShopType == (int)MONEYSHOP_TYPE.TOKEN)
        {
            return;
        }
        // A TOKEN cost is compared against the TOKEN balance. When it falls short, it opens the
        // shop instead of buying.
        if (msf.ConsumeMoneyType == (byte)CurrencyType.TOKEN && msf.ConsumeMoneyNum > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN))
        {
            Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TokenShortage));
            return;
        }
        MoneyShopCurrencyCmd cmd = new MoneyShopCurrencyCmd();
        cmd.mGoodID = goodID;
        cmd.mCostMoneyType = (CurrencyLogicType)msf.ConsumeMoneyType;
        cmd.mCostMoneyCount = (int)msf.ConsumeMoneyNum;
        cmd.AddCost((CurrencyType)msf.ConsumeMoneyType, (uint)msf.ConsumeMoneyNum);
        if (msf.ConsumeMoneyType == (int)CurrencyType.CASH)
        {
            cmd.mbNormalShow = false;
        }
        else
        {
            cmd.mbNormalShow = true;
        }
        CurrencyExProxy.UseCurrency(cmd);
    }
    /// <summary>
    /// Callback from the adjust panel. For goods that hold an item, it checks free space in the
    /// item's bag category (1 common, 2 material, 3 gem). Any other type leaves the space at 0 and
    /// is refused as bag full. The total cost is the unit price times the quantity, for example 30
    /// × 4 = 120, and it goes into both mCostMoneyCount and the cost entry.
    /// </summary>
    void SendBuyItem(uint nGoodID, uint uNum)
    {
        MoneyShopField msf = Table<MoneyShopField>.GetField(nGoodID);
        if (msf.ItemID > 0)
        {
            ItemField itemField = Table<ItemField>.GetField(msf.ItemID);
            int leftSpace = 0;
            if (itemField.mItemType == (int)ItemType.Item_Type_Common)
            {
                leftSpace = ItemOperate.GetPackageSpace(1);
            }
            else if (itemField.mItemType == (int)ItemType.Item_Type_Material)
            {
                leftSpace = ItemOperate.GetPackageSpace(2);
            }
            else if (itemField.mItemType == (int)ItemType.Item_Type_Gem)
            {
                leftSpace = ItemOperate.GetPackageSpace(3);
            }
            if (leftSpace < 1)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
                return;
            }
        }
        MoneyShopCurrencyCmd cmd = new MoneyShopCurrencyCmd();
        cmd.mGoodID = (int)nGoodID;
        cmd.mCostMoneyType = (CurrencyLogicType)msf.ConsumeMoneyType;
        cmd.mCostMoneyCount = (int)(msf.ConsumeMoneyNum * uNum);
        cmd.mBuyNum = uNum;
        cmd.AddCost((CurrencyType)msf.ConsumeMoneyType, (uint)msf.ConsumeMoneyNum * uNum);
        CurrencyExProxy.UseCurrency(cmd);
    }
    void LoadOkCallBack(GameObject obj)
    {
        obj.GetComponent<AdjustMain>().SetCallBack(SendBuyItem);
    }
    void TimeShopLoadOkCallBack(GameObject obj)
    {
        obj.GetComponent<AdjustMain>().SetCallBack(RequestTimeShopBuy);
    }
    void RequestTimeShopBuy(uint nBuyID, uint nNum)
    {
        if (mTimeShopInfo == null)
        {
            return;
        }

        if (mTimeShopInfo.m_ShopID != nBuyID)
        {
            return;
        }
        Singleton<TimeShopMgr>.Ins.ReqBuyItem(nBuyID, nNum);
        mTimeShopInfo = null;
    }
    #endregion

    /// <summary>
    /// Only goods with BuyCount &gt; 0 are limited. They fail once CurBuyCount reaches MaxBuyCount.
    /// </summary>
    bool CheckBuyCount(MoneyShopField msf)
    {
        if (msf.BuyCount > 0)
        {
            int count = msf.CurBuyCount;
            if (count >= msf.MaxBuyCount)
            {
                return false;
            }
        }
        return true;
    }
}
