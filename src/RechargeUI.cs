/*
 * Drives the cumulative recharge reward panel. It finds the reward row the player may claim next,
 * shows that row's currencies, items and equipment, fills a progress bar and sends the claim. Show
 * reads the player's recharge total and the stored last-claimed row, then steps to the next row
 * through mNextID. It enables the claim button only when the total has reached that row's
 * threshold, and in that case records the row in mTabID. OnReward checks bag space, sends the
 * claim, grants the rewards locally, stores the claimed row in the player parameter and calls Show
 * again, so the panel moves on to the following row. mIsLoadFinish blocks claims until a
 * PanelLoader callback has fired.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class RechargeUI :MonoBehaviour
{

    public UISprite mBackSprite;
    public List<UISprite> mMoneySpList;
    public List<UILabel> mMoneyLaList;
    //直接提示钻石的，暂时钻石放到第一个位置上，理论上面是不需要钻石的， 因为其它界面没用，所以这样添加，要添加记得改这个数组啥的
    public List<UISprite> mItemSpList;
    public List<UILabel> mItemLaList;

    public List<UISprite> mEquipSpList;
    public UISprite mBarSprite;
    public UILabel mBarLabel;
    public UISprite mRewardBtnSp;
    public UILabel mTipsLabel;
    public UILabel mTipsLabe2;
    public GameObject mNotRewardUI;
    public GameObject mRootUI;
    public GameObject mExitBtn;
    public GameObject mRewardBtn;
    public UILabel mRewarTipsLabel;
    public UISprite mVIPSprite;

    public UILabel mVipRewardLabel;

    public GameObject mVipRewardObjTemp;
    public int mFromTabID = 7;
    public GameObject mTrsObj;
    public GameObject mLookOnVipRewObj;
    public UIScrollBar mBar;
    public GameObject mLookOnRweBgd;
    public GameObject mCloseLookOnRwe;
    public GameObject mLookOnBigBgd;
    public GameObject iWantToConsume;

    /// <summary>
    /// VipShow indexes this list by VIP level, so it needs one entry for every level the player can
    /// have.
    /// </summary>
    public List<string> mVipSpriteName = new List<string>();

    /// <summary>
    /// 要发送消息的 当前进度，如果你要发送消息领取奖励，这个要找对 不然会出bug
    /// </summary>
    private int mTabID = -1;

    /// <summary>
    /// Show sets this value and Update copies it into the bar sprite each frame, so the bar follows
    /// on the next frame.
    /// </summary>
    private float mBarValue;

    /// <summary>
    /// False while a panel load is pending. OnReward does nothing until CallBlackFinish sets it
    /// back to true.
    /// </summary>
    private bool mIsLoadFinish = true;

    /// <summary>
    /// These lists hold every slot's ID, shown or not, so index i matches the click handler for
    /// slot i+1.
    /// </summary>
    private List<int> mItemIDList = new List<int>();
    private List<int> mEquipIDList = new List<int>();

    void  Start ()
    {
        // The exit button is optional. The other buttons, all five item slots and both equip slots
        // must be assigned, because Start indexes the lists directly.
        if (mExitBtn != null)
        {
            UIEventListener.Get(mExitBtn).onClick = OnExit;
        }

        UIEventListener.Get(mRewardBtn).onClick = OnReward;
        UIEventListener.Get(mLookOnVipRewObj).onClick = OnLookOnVipRewObj;
        UIEventListener.Get(mCloseLookOnRwe).onClick = OnCloseLookOnRwe;

        UIEventListener.Get(iWantToConsume).onClick = OnConsumeClick;

        UIEventListener.Get(mItemSpList[0].gameObject).onClick = OnClickItem1;
        UIEventListener.Get(mItemSpList[1].gameObject).onClick = OnClickItem2;
        UIEventListener.Get(mItemSpList[2].gameObject).onClick = OnClickItem3;
        UIEventListener.Get(mItemSpList[3].gameObject).onClick = OnClickItem4;
        UIEventListener.Get(mItemSpList[4].gameObject).onClick = OnClickItem5;

        UIEventListener.Get(mEquipSpList[0].gameObject).onClick = OnClickEquip1;
        UIEventListener.Get(mEquipSpList[1].gameObject).onClick = OnClickEquip2;
        
        Show();
    }
	
	// Update is called once per frame
	void Update ()
	{
        mBarSprite.fillAmount = mBarValue;
	}

    void OnEnable()
    {
        // A successful payment refreshes the panel through Show, but only while the panel is
        // enabled.
        EventMgr.RegisterEvent(EventEnum.OnCashPaySucess, OnCashPaySucess);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCashPaySucess, OnCashPaySucess);

        ResetPanel();
    }

    //由于比较奇怪的bug 不得不临时这样弄一下 需要把这个界面的mPanel.alpha设置为0
    private void ResetPanel()
    {
        UIPanel mPanel = GetComponent<UIPanel>();

        if (mPanel != null)
        {
            mPanel.alpha = 0.0f;
            mPanel.enabled = false;
        }
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCashPaySucess, OnCashPaySucess);
    }

    void OnCashPaySucess(EventArgEx arg)
    {
        Show();
    }

    /// <summary>
    /// Show fills the ID lists. A hidden slot can't be clicked, so these handlers only see IDs from
    /// slots that are shown.
    /// </summary>
    void OnClickItem1(GameObject obj)
    {
        ItemToolTip.ShowToolTip(mItemIDList[0]);
    }

    void OnClickItem2(GameObject obj)
    {
        ItemToolTip.ShowToolTip(mItemIDList[1]);
    }

    void OnClickItem3(GameObject obj)
    {
         ItemToolTip.ShowToolTip(mItemIDList[2]);
    }

    void OnClickItem4(GameObject obj)
    {
        ItemToolTip.ShowToolTip(mItemIDList[3]);
    }

    void OnClickItem5(GameObject obj)
    {
        ItemToolTip.ShowToolTip(mItemIDList[4]);
    }

    void OnClickEquip1(GameObject obj)
    {
        EquipToolTip.ShowToolTip(mEquipIDList[0]);
    }

    void OnClickEquip2(GameObject obj)
    {
        EquipToolTip.ShowToolTip(mEquipIDList[1]);
    }

    void OnExit(GameObject obj)
    {
        // Hides the whole top-up window along with any item or equip tooltip left open over it.
        UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    /// <summary>
    /// Closing the reward preview resets its scroll bar, brings back the main root and refreshes.
    /// Show runs last, so if nothing is left to claim it hides mRootUI again.
    /// </summary>
    void OnCloseLookOnRwe(GameObject obj)
    {
        mLookOnRweBgd.SetActive(false);
        mLookOnBigBgd.SetActive(false);
        mBar.scrollValue = 0;
        mRootUI.SetActive(true);
        Show();
    }

    void OnLookOnVipRewObj(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.VIPUI);
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    void OnReward(GameObject obj)
    {
        // A claim is refused while a panel load is pending, and also when Show found no claimable
        // row (mTabID -1).
        if (!mIsLoadFinish)
            return;

        if (mTabID == -1)
            return;

        RechargeField tableItem = Table<RechargeField>.GetField(mTabID);

        // Only item slots with a real ID and a positive count are checked for bag room, using the
        // same test as the granting loop below.
        List<ItemArchive> curList = new List<ItemArchive>();
        for( int i=0 ; i<5 ; i++)
        {
            if( tableItem.mItemID[i] != -1 && tableItem.mItemCount[i] > 0)
            {
                ItemArchive  itemArc = new ItemArchive();
                itemArc.mItemId = (uint)tableItem.mItemID[i];
                itemArc.mItemNum = (uint)tableItem.mItemCount[i];
                curList.Add(itemArc);
            }
        }

        if(!ItemOperate.CanAddItem(curList))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
            return;
        }

        // Each equipment piece needs one free equip-bag slot for each nonzero equip ID. For
        // example, two equips with one free slot stops the claim.
        int nEquipCount = 0;
        for ( int i= 0 ; i<2 ; i++)
        {
            if(tableItem.mEquipID[i] > 0)
            {
                nEquipCount = nEquipCount + 1;
            }
        }

        if(nEquipCount > ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
            return;
        }

        CGRecharge cgMsg = new CGRecharge();
        // The row index must fit in a byte (0 to 255) for this cast to keep its value.
        cgMsg.TabID = (byte)mTabID;

        Player.SendMessage(cgMsg, Player.GameSession);

        // Stores the claimed row locally at once. Show reads this parameter to choose the next
        // row, so this must be written before the Show call below.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart,
        GameMD.MD_RECHARGE_TABID.mLen, (uint)mTabID);

        //奖励飘字
        PublicReward.AddBegin();

        // curData collects what was granted for the common tip. PublicReward is filled between
        // AddBegin and AddEnd and then shown.
        CostAndGetTipDataList curData = new CostAndGetTipDataList();
        curData.Clear();

        // Each currency with a positive amount is added to the player and to the floating reward
        // list.
        if (tableItem.mnMoney > 0)
        {
            Player.PlayerBase.AddCurrency(CurrencyType.MONEY, (uint)tableItem.mnMoney);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)CurrencyType.MONEY, tableItem.mnMoney);
        }

        if (tableItem.mnOre > 0)
        {
            Player.PlayerBase.AddCurrency(CurrencyType.ORE, (uint)tableItem.mnOre);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)CurrencyType.ORE, tableItem.mnOre);
        }

        if (tableItem.mnSenOre > 0)
        {
            Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, (uint)tableItem.mnSenOre);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)CurrencyType.SENIORORE, tableItem.mnSenOre);
        }

        if (tableItem.mnToken > 0)
        {
            Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, (uint)tableItem.mnToken);
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)CurrencyType.TOKEN, tableItem.mnToken);
        }

        // All four currencies go into curData, zero amounts included.
        curData.AddMoney(CurrencyType.MONEY, (uint)tableItem.mnMoney);
        curData.AddMoney(CurrencyType.ORE, (uint)tableItem.mnOre);
        curData.AddMoney(CurrencyType.SENIORORE, (uint)tableItem.mnSenOre);
        curData.AddMoney(CurrencyType.TOKEN, (uint)tableItem.mnToken);

        // An item or equip reaches curData and the floating list only if adding it succeeded.
        for (int i = 0; i < 5; i++)
        {
            if (tableItem.mItemID[i] != -1 && tableItem.mItemCount[i] > 0 )
            {
                if (ItemOperate.AddNewItem((uint)tableItem.mItemID[i], (uint)tableItem.mItemCount[i]))
                {
                    curData.AddItem(tableItem.mItemID[i], (uint)tableItem.mItemCount[i]);
                    PublicReward.AddItem(TopUpAwardType.eItem, tableItem.mItemID[i], tableItem.mItemCount[i]);
                }
            }
        }

        for (int i =0 ; i< 2 ; i++)
        {
            if(tableItem.mEquipID[i] > 0 )
            {
                if (ItemOperate.AddNewEquip((uint)tableItem.mEquipID[i]) != null)
                {
                    curData.AddEquip(tableItem.mEquipID[i]);
                    PublicReward.AddItem(TopUpAwardType.eEquip, tableItem.mEquipID[i], 1);
                }
            }
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_RechargeAward, curData);

        HomeUIBase.Update(HomeUIType.ERROR);
        PublicReward.AddEnd();
        PublicReward.Show();

        //如果有充值进度系统 要刷新红点
        EventMgr.FireEvent(EventEnum.OnUpdateRecharge);
        // The claimed row is kept for the tracking call at the end. mTabID is cleared before Show
        // so the button can't resend the same row, and Show sets it again only if the next row can
        // already be claimed.
        int nRewardTabID = mTabID;
        mTabID = -1;
        Show();

        //发正确客户端包
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_RECHARGE);

        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);

        PlatformUtil.TrackEventWithLabel("FirstPurchase", nRewardTabID.ToString());
    }

    void OnConsumeClick(GameObject go)
    {
        OnExit(null);
        UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
    }

    public void Show()
    {
        // nCurTabIndex is the player's recharge total, which is compared against the cumulative
        // row thresholds below.
        int nCurTabIndex = Player.GetRechargeTokenCount();

        int nIndex = Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart,
        GameMD.MD_RECHARGE_TABID.mLen);

        if( nIndex <= 0 )
        {
            mBackSprite.gameObject.SetActive(false);
        }
        else
        {
            mBackSprite.gameObject.SetActive(true);
        }

        int tempCount = 0;
        RechargeField rechargeDataTabTemp = null;
        // When nothing has been claimed yet (stored row 0 or less), the target is the first table
        // row. Otherwise it is the row after the stored one, or null once the mNextID chain ends
        // at -1.
        if (nIndex <= 0)
        {
            foreach (RechargeField tableItem in Table<RechargeField>.GetElemAt())
            {
                rechargeDataTabTemp = tableItem;
                break;
            }
        }
        else
        {
            rechargeDataTabTemp = Table<RechargeField>.GetField(nIndex);

            if( rechargeDataTabTemp.mNextID != -1 )
            {
                rechargeDataTabTemp = Table<RechargeField>.GetField(rechargeDataTabTemp.mNextID);
            }
            else
            {
                rechargeDataTabTemp = null;
            }
        }

        RechargeField rechargeDataTab = null;
        // Adds up mnCount row by row until the sum passes the recharge total, leaving tempCount at
        // that row's cumulative threshold. Example: counts 10, 20 and 30 with a total of 15 stop
        // at the second row with tempCount 30. If the total reaches the full sum, the last row is
        // kept and tempCount holds the whole sum.
        foreach (RechargeField tableItem in Table<RechargeField>.GetElemAt())
        {
            tempCount += tableItem.mnCount;
            if (tempCount > nCurTabIndex)
            {
                rechargeDataTab = tableItem;
                break;
            }
            else
            {
                rechargeDataTab = tableItem;
            }
        }

        // Every row has been claimed, so the panel switches to the no-reward view with a full bar
        // and a disabled button. A PanelLoader is added only if none is present, and it holds off
        // claims until its callback runs.
        if (rechargeDataTabTemp == null)
        {
            mRootUI.SetActive(false);
            mNotRewardUI.SetActive(true);
            mRewarTipsLabel.gameObject.SetActive(false);

            VipShow(nIndex);

            mBarValue = 1.0f;
            mRewardBtn.GetComponent<BoxCollider>().enabled = false;
            GameTool.SetImgGray(mRewardBtnSp, true);

            if (null == this.gameObject.GetComponent<PanelLoader>())
            {
                PanelLoader loadCom = this.gameObject.AddComponent<PanelLoader>();
                loadCom.onCallback = CallBlackFinish;
                mIsLoadFinish = false;
            }
            return;
        }

        //判断充值是否完成

        int nTempCount = 0;
        // Bar fraction: full once the total reaches the sum, otherwise the total divided by the
        // threshold, with a total of zero or less counted as 0. For example, 15 of 30 gives 0.5.
        if (nCurTabIndex >= tempCount)
        {
            mBarValue = 1.0f;
            nTempCount = rechargeDataTab.mnCount;
        }
        else
        {
            if (nCurTabIndex <= 0)
            {
                nTempCount = 0;
            }
            else
            {
                nTempCount = nCurTabIndex;
            }

            mBarValue = (nTempCount * 0.1f) / (tempCount * 0.1f);
        }

        mBarLabel.text = nCurTabIndex + "/" + tempCount;

        bool bDidTh = true;

        // The claim is blocked while the target row is at or before the row still in progress.
        // Example with indexes 1, 2, 3, counts 10, 20, 30 and a total of 15: a target of row 2 is
        // not past in-progress row 2, so the button is grey. If row 1 were still unclaimed, the
        // button would be enabled and mTabID set to 1.
        if (rechargeDataTab.mIndex <= rechargeDataTabTemp.mIndex && tempCount > nCurTabIndex)
        {
            bDidTh = false;
        }
        else
        {
            mTabID = rechargeDataTabTemp.mIndex;
        }

        mRewardBtn.GetComponent<BoxCollider>().enabled = bDidTh;
        GameTool.SetImgGray(mRewardBtnSp, !bDidTh);

        mTipsLabe2.text = rechargeDataTabTemp.mstrTips2; 

        mRewarTipsLabel.text = rechargeDataTabTemp.mstrRewarTips;
        mRewarTipsLabel.gameObject.SetActive(true);
        
        // All currency slots are hidden first. Then each positive amount is shown in its fixed
        // slot: token in slot 0, money in 1, ore in 2 and senior ore in 3.
        foreach(UISprite tempItemSp in mMoneySpList)
        {
            tempItemSp.gameObject.SetActive(false);
        }

        foreach (UILabel tempItemLb in mMoneyLaList)
        {
            tempItemLb.gameObject.SetActive(false);
        }

        if (rechargeDataTabTemp.mnMoney > 0)
        {
            mMoneySpList[1].gameObject.SetActive(true);
            mMoneyLaList[1].gameObject.SetActive(true);
            mMoneyLaList[1].text = rechargeDataTabTemp.mnMoney.ToString();
        }

        if (rechargeDataTabTemp.mnOre > 0)
        {
            mMoneySpList[2].gameObject.SetActive(true);
            mMoneyLaList[2].gameObject.SetActive(true);
            mMoneyLaList[2].text = rechargeDataTabTemp.mnOre.ToString();
        }

        if (rechargeDataTabTemp.mnSenOre > 0)
        {
            mMoneySpList[3].gameObject.SetActive(true);
            mMoneyLaList[3].gameObject.SetActive(true);
            mMoneyLaList[3].text = rechargeDataTabTemp.mnSenOre.ToString();
        }

        if (rechargeDataTabTemp.mnToken > 0)
        {
            mMoneySpList[0].gameObject.SetActive(true);
            mMoneyLaList[0].gameObject.SetActive(true);
            mMoneyLaList[0].text = rechargeDataTabTemp.mnToken.ToString();
        }

        mItemIDList.Clear();
        // Every ID is recorded whether shown or not. A slot is shown only when both its ID and its
        // count are positive.
        for (int i = 0; i < 5; i++)
        {
            mItemIDList.Add(rechargeDataTabTemp.mItemID[i]);
            if (rechargeDataTabTemp.mItemID[i] > 0 && rechargeDataTabTemp.mItemCount[i] > 0)
            {
                ItemField tableItem = Table<ItemField>.GetField(rechargeDataTabTemp.mItemID[i]);
                LoadSprite(mItemSpList[i], tableItem.mItemAltasName, tableItem.mImageName);
                mItemLaList[i].text = rechargeDataTabTemp.mItemCount[i].ToString();
                // Filled slots are shown here and LoadSprite sets up the slot's icon on every refresh.
                mItemLaList[i].gameObject.SetActive(true);
            }
            else
            {
                mItemSpList[i].gameObject.SetActive(false);
                mItemLaList[i].gameObject.SetActive(false);
            }
        }

        // Equip slots start hidden, and LoadSprite shows those with a positive ID.
        foreach (UISprite tempItemSp in mEquipSpList)
        {
            tempItemSp.gameObject.SetActive(false);
        }

        mEquipIDList.Clear();
        for (int i = 0; i < 2; i++)
        {
            mEquipIDList.Add(rechargeDataTabTemp.mEquipID[i]);
            if (rechargeDataTabTemp.mEquipID[i] > 0)
            {
                EquipField tableItem = Table<EquipField>.GetField(rechargeDataTabTemp.mEquipID[i]);
                LoadSprite(mEquipSpList[i], tableItem.mEquipAltasName, tableItem.mImageName);
            }
        }

        // The VIP texts use the target row's index here, and the stored row index in the no-reward
        // branch.
        VipShow(rechargeDataTabTemp.mIndex);
        UIMgr.GetInstence().GetUIObject(PathConfig.TopUpUI).GetComponent<TopUpUI>().AddPanelLoader();
    }

    /// <summary>
    /// Adds CallBlackFinish to the loader's callback and blocks claims until it fires. It appends
    /// to the callback, whereas Show assigns it.
    /// </summary>
    public void SetPanelLoader(PanelLoader Loader1)
    {
        Loader1.onCallback += CallBlackFinish;
        mIsLoadFinish = false;
    }

    private void VipShow(int nCurTabIndex)
    {
        byte vl = Player.GetVIPLevel();

        int tempTabIndex = -1;
        int tempCount = 0;
        int tempRechargeCount = Player.GetRechargeTokenCount();
        // Finds the first row whose cumulative threshold passes the recharge total. Example:
        // thresholds 10 and 30 with 15 recharged stop at the second row, and 30 - 15 = 15 is
        // formatted into that row's tip.
        foreach (RechargeField tableItem in Table<RechargeField>.GetElemAt())
        {
            tempCount += tableItem.mnCount;
            if (tempCount > tempRechargeCount)
            {
                tempTabIndex = tableItem.mIndex;
                break;
            }
        }

        string tipsStr = "";

        // Only a found row index of 0 or more counts. If the total passes every threshold,
        // tempTabIndex stays -1 and the max-level text is shown.
        if (tempTabIndex - 1 > -1 )
        {
            RechargeField rechargeDataTab = Table<RechargeField>.GetField(tempTabIndex);
            tipsStr = rechargeDataTab.mstrVipLvTips;
            mTipsLabel.text = string.Format(tipsStr, tempCount - tempRechargeCount);
        }
        else
        {
            mTipsLabel.text = StrDicField.GetStr(STRDIC_TYPE.VipMaxLvTips);
        }

        // mVipSpriteName must have an entry at the current VIP level, or this index is out of
        // range.
        mVIPSprite.spriteName = mVipSpriteName[(int)vl];
        mVIPSprite.gameObject.SetActive(true);

        string contentTemp = Table<StrDicField>.GetField((int)STRDIC_TYPE.VipRewardText).mStrContent;
        mVipRewardLabel.text = string.Format(contentTemp, nCurTabIndex);
    }

    /// <summary>
    /// Any earlier loader is replaced, so every call loads the given sprite and shows the slot.
    /// </summary>
    private void LoadSprite(UISprite sp,string atlas,string name)
    {
        SpriteLoader oldLoader = sp.gameObject.GetComponent<SpriteLoader>();
        if (null != oldLoader)
        {
            Destroy(oldLoader);
        }

        {
            SpriteLoader spLoader = sp.gameObject.AddComponent<SpriteLoader>();
            spLoader.atlasPath = atlas;
            spLoader.spriteName = name;
            spLoader.makePixel = true;
            sp.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Load callback that lets OnReward accept claims again.
    /// </summary>
    void CallBlackFinish()
    {
        mIsLoadFinish = true;
    }
}
