/*
 * Client-side logic for the top-up activity panels. It sends open-state, page-data and award
 * requests to the server and keeps the replies in one shared TopUpMsgSC, which the properties
 * read. The receive handlers store what arrives. DataReady opens the UI for the first data reply
 * after RequestOpenState and fires an event for later ones. Award replies grant rewards locally
 * and update per-player MD flags and counters, found through TopUpField rows. Daily and version
 * checks reset those values when the day count or a server version byte changes. The classes at
 * the end write the request and parse the reply in a fixed field order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
public class TopUpMgr : Singleton<TopUpMgr>
{
    /// <summary>
    /// TopUpField row ranges for the add-up and one-spend activities; the clearing loops run from
    /// Head up to but not including Tail, so 101..198 and 201..298.
    /// </summary>
    public const int addOn_ID_Head = 101;
    public const int addOn_ID_Tail = 199;
    public const int onSpend_ID_Head = 201;
    public const int onSpend_ID_Tail = 299;
    /// <summary>
    /// Set by RequestOpenState and cleared by the next DataReady, so only the first data reply
    /// after an open-state request shows the UI.
    /// </summary>
    private bool mFirstOpenFlag = false;
    /// <summary>
    /// 1 or 0; ShowUI passes it to the UI and resets it, so it applies to a single opening.
    /// </summary>
    private byte mShowVIP = 0;
    /// <summary>
    /// Holds the latest open state and page data; OpenStateReady and DataReady replace its parts.
    /// Until the first open-state reply, the time limits read as the zeroed default arrays.
    /// </summary>
    private TopUpMsgSC mData = new TopUpMsgSC();
    public TopUpDataMsgBody CurPageData
    {
        get
        {
            return mData.mDataBody;
        }
    }

    public TopUpType CurPageType
    {
        get
        {
            // The byte stored by the most recent DataReady, cast back to the enum.
            return (TopUpType)mData.mLogicType;
        }
    }

    public bool IsDailyCanReq
    {
        get
        {
            // True only when row 300's MD is exactly 1; DailyFirstDone moves it from 1 to 2 and
            // CheckDailyFlags zeroes it on a new day, so 0 and 2 both read false.
            TopUpField tabField = Table<TopUpField>.GetField(300);
            int flag = Player.PlayerBase.GetPlayerMD(tabField.mMD);
            return flag == 1;
        }
    }

    public uint AddonBeginTime
    {
        get
        {
            // Index 0 is the begin time and index 1 the end time of each window, in the order
            // TopUpOpenStateMsgBody.Read pops them.
            return mData.mOpenState.mAddon_TimeLimit[0];
        }
    }

    public uint AddonEndTime
    {
        get
        {
            return mData.mOpenState.mAddon_TimeLimit[1];
        }
    }

    public uint OnceBeginTime
    {
        get
        {
            return mData.mOpenState.mOnce_TimeLimit[0];
        }
    }

    public uint OnceEndTime
    {
        get
        {
            return mData.mOpenState.mOnce_TimeLimit[1];
        }
    }

    public uint DailyBeginTime
    {
        get
        {
            return mData.mOpenState.mDaily_TimeLimit[0];
        }
    }

    public uint DailyEndTime
    {
        get
        {
            return mData.mOpenState.mDaily_TimeLimit[1];
        }
    }

    /* External Event Send Func Start */
    public bool CheckFunOpen(int topUpType)
    {
        // Only types 0 to 6 are tested, one per bit of mFlag; any other value returns false. A
        // type is open when the server set its bit and, for the timed types, its end time has not
        // passed.
        if (topUpType >= 0 && topUpType < 7)
        {
            return mData.mOpenState.mFlag.IsSetBit(topUpType) && FunOpenTimeCheck((TopUpType)topUpType);
        }

        return false;		
    }
    
    /// <summary>
    /// Only end times are compared, never begin times; types other than add-up, one-spend and
    /// daily-first always pass. Example: with AddonEndTime 1000, server time 999 passes and 1000
    /// fails, because the test is &gt;=.
    /// </summary>
    private bool FunOpenTimeCheck(TopUpType topUpType)
    {
        uint nowTime = Player.GetCurServerTime();

        switch (topUpType)
        { 
            case TopUpType.eAddUp:
                if (nowTime >= AddonEndTime)
                {
                    return false;
                }
                break;
            case TopUpType.eOneSpend:
                if (nowTime >= OnceEndTime)
                {
                    return false;
                }
                break;
            case TopUpType.eDailyFirst:
                if (nowTime >= DailyEndTime)
                {
                    return false;
                }
                break;
            default:
                break;
        }

        return true;
    }

    public void RequestOpenState()
    {
        RequestOpenState(false);
    }

    public void RequestOpenState(bool showVIP)
    {
        // Stored before sending so ShowUI can pass it on when the data reply later arrives.
        mShowVIP = (byte)(showVIP ? 1 : 0);
        CGTopUp msg = new CGTopUp();
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TopUp_RequestingData), 0.0f, false, WaitUpdateType.Normal);
        // Makes the next DataReady open the UI instead of only firing OnTopUpDataReady.
        mFirstOpenFlag = true;
        msg.MsgBody.RequestType = TopUpRequestType.eOpenState;
        // The client's current view of server time goes out with every request.
        msg.MsgBody.ClientTime = Player.GetCurServerTime();
        Player.SendMessage(msg);
    }

    /// <summary>
    /// Does not set mFirstOpenFlag, so the reply normally only fires OnTopUpDataReady for a UI that
    /// is already open.
    /// </summary>
    public void RequestData(TopUpType eLogicType)
    {
        CGTopUp msg = new CGTopUp();
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TopUp_RequestingData), 0.0f, false, WaitUpdateType.Normal);

        msg.MsgBody.RequestType = TopUpRequestType.eData;
        msg.MsgBody.ClientTime = Player.GetCurServerTime();
        msg.MsgBody.LogicType = eLogicType;
        Player.SendMessage(msg);
    }

    public void RequestAward(TopUpType eLogicType, uint bIndex)
    {
        // The end time is checked locally before sending; past it, a tip is shown and no request
        // goes out.
        if (!FunOpenTimeCheck(eLogicType))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TopUp_ActivityEnd));
            return;
        }

        CGTopUp msg = new CGTopUp();
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TopUp_RequestingData), 0.0f, false, WaitUpdateType.Normal);
        
        msg.MsgBody.RequestType = TopUpRequestType.eAward;
        msg.MsgBody.ClientTime = Player.GetCurServerTime();
        msg.MsgBody.LogicType = eLogicType;
        msg.MsgBody.RequestIndex = bIndex;
        
        Player.SendMessage(msg);
    }

    /* External Event UI Func Start */
    #region UI
    public void ShowUI()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.TopUpUI, mShowVIP);
        // Reset after use so a later open that did not ask for VIP does not inherit it.
        mShowVIP = 0;
    }
    #endregion

    /* External Event Receive Func Start */
    public void OpenStateReady(TopUpOpenStateMsgBody topUpMsg)
    {
        // Replaces the whole body, so CheckFunOpen and the time properties see the new values at
        // once.
        mData.mOpenState = topUpMsg;
    }
    
    public void DataReady(byte bLogicType, TopUpDataMsgBody rDataBody)
    {
        mData.mLogicType = bLogicType;
        mData.mDataBody = rDataBody;
        // The flag is consumed here, so only one data reply per RequestOpenState opens the UI.
        if (mFirstOpenFlag)
        {
            ShowUI();
            mFirstOpenFlag = false;
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnTopUpDataReady);
        }
    }

    public void AwardDone(TopUpMsgSC mAwardData)
    {
        // Dispatches on the reply's logic type; other types change nothing locally.
        // LOGIC_TOPUP_AWARD is still sent after the switch for every reply.
        switch ((TopUpType)mAwardData.mLogicType)
        {
            case TopUpType.eMonthsCard:
                MonthCardDone(mAwardData);
                break;
            case TopUpType.eAddUp:
                AddUpDone(mAwardData);
                break;
            case TopUpType.eOneSpend:
                OneSpendDone(mAwardData);
                break;
            case TopUpType.eDailyFirst:
                DailyFirstDone(mAwardData);
                break;
            default:
                break;
        }

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TOPUP_AWARD);
    }
    
    private void MonthCardDone(TopUpMsgSC mAwardData)
    {
        // A result above 0 is also the condition under which TopUpRetAward.Read parsed the award
        // list.
        if (mAwardData.mAwardArray.mOpResult > 0)
        {
            // AddAward can return early with a bag-full tip and grant nothing; the flag below is
            // still set and success is still fired.
            AddAward(mAwardData.mAwardArray);

            // The reply's request index selects the TopUpField row. Setting its MD to 1 makes
            // CheckMonthsCard report the card as claimed.
            TopUpField tabField = Table<TopUpField>.GetField((int)mAwardData.mReqIndex);
            Player.PlayerBase.SetPlayerMD(tabField.mMD, 1);
            EventMgr.FireEvent(EventEnum.OnTopUpAwardSucess);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnTopUpAwardFailed);
            return;
        }
    }
    
    private void AddUpDone(TopUpMsgSC mAwardData)
    {
        if (mAwardData.mAwardArray.mOpResult > 0)
        {
            AddAward(mAwardData.mAwardArray);

            // Setting the row's MD to 1 makes IsAddAwardDone report this tier as claimed, since it
            // tests for a value above 0.
            TopUpField tabField = Table<TopUpField>.GetField((int)mAwardData.mReqIndex);
            Player.PlayerBase.SetPlayerMD(tabField.mMD, 1);
            EventMgr.FireEvent(EventEnum.OnTopUpAwardSucess);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnTopUpAwardFailed);
            return;
        }
    }
    
    private void OneSpendDone(TopUpMsgSC mAwardData)
    {
        if (mAwardData.mAwardArray.mOpResult > 0)
        {
            AddAward(mAwardData.mAwardArray);

            TopUpField tabField = Table<TopUpField>.GetField((int)mAwardData.mReqIndex);
            // mMD holds the remaining count and mMD2 the done count, as the two GetOnce methods
            // read them. Example: left 1, done 2 becomes left 0, done 3; left 0 stays 0 while done
            // still goes up.
            int nCountLeft = Player.PlayerBase.GetPlayerMD(tabField.mMD);
            int nCountDone = Player.PlayerBase.GetPlayerMD(tabField.mMD2);
            nCountLeft--;
            if (nCountLeft < 0)
                nCountLeft = 0;
            nCountDone++;
            Player.PlayerBase.SetPlayerMD(tabField.mMD, nCountLeft);
            Player.PlayerBase.SetPlayerMD(tabField.mMD2, nCountDone);
            EventMgr.FireEvent(EventEnum.OnTopUpAwardSucess);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnTopUpAwardFailed);
            return;
        }
    }

    private void DailyFirstDone(TopUpMsgSC mAwardData)
    {
        if (mAwardData.mAwardArray.mOpResult > 0)
        {
            AddAward(mAwardData.mAwardArray);

            TopUpField tabField = Table<TopUpField>.GetField((int)mAwardData.mReqIndex);
            // Only a flag of 1 moves to 2 and fires success; any other value returns without an
            // event, after AddAward has already run.
            int getflag = Player.PlayerBase.GetPlayerMD(tabField.mMD);
            if (getflag != 1)
                return;
            Player.PlayerBase.SetPlayerMD(tabField.mMD, 2);
            EventMgr.FireEvent(EventEnum.OnTopUpAwardSucess);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnTopUpAwardFailed);
            return;
        }
    }
    
    // 是否是未领取的月卡 
    public bool CheckMonthsCard(int iTopUpID)
    {
        // Links the top-up row to its shop row through MoneyShopID. Returns true only when the
        // shop MD is positive and the top-up MD is exactly 0; MonthCardDone later sets that MD to
        // 1.
        TopUpField topField = Table<TopUpField>.GetField(iTopUpID);
        int iMoneyShopID = topField.MoneyShopID;
        MoneyShopField shopField = Table<MoneyShopField>.GetField(iMoneyShopID);

        int doneFlag = Player.PlayerBase.GetPlayerMD(shopField.MoneyShopMD[0]);      // 月卡/终生卡的剩余天数/标志位
        int awardFlag = Player.PlayerBase.GetPlayerMD(topField.mMD);                // 是否领取领取
        if (doneFlag > 0  && awardFlag == 0 )
            return true;

        return false;
    }

    /// <summary>
    /// Counts the equipment, item and material entries; money needs no slot. Returns false when any
    /// bag has fewer free slots than its count, the opposite of PackageFull.
    /// </summary>
    private bool TopUpCheckBag(TopUpRetAward mAwardArray)
    {
        int awardCountEquip = 0;
        int awardCountItem = 0;
        int awardCountMat = 0;
        foreach (TopUpOpenAward tmp in mAwardArray.mAwardArray.mAwardList)
        {
            if (tmp.mAwardType == (uint)TopUpAwardType.eEquip)
                awardCountEquip++;
            else if (tmp.mAwardType == (uint)TopUpAwardType.eItem)
                awardCountItem++;
            else if (tmp.mAwardType == (uint)TopUpAwardType.eMat)
                awardCountMat++;        
        }

        int espace = ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip);
        int ispace = ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem);
        int mspace = ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_MaterialItem);
        if (espace < awardCountEquip ||
            ispace < awardCountItem ||
            mspace < awardCountMat)
        {
            return false;
        }

        return true;
    }

    private void AddAward(TopUpRetAward mAwardArray)
    {
        // All or nothing: if any one bag lacks room, nothing at all is granted and only a tip is
        // shown.
        if (PackageFull(mAwardArray))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackageFullUseMail));
            return;
        }

        string awardTips = StrDicField.GetStr(STRDIC_TYPE.GetSomething);
        // All AddItem calls fall between AddBegin and AddEnd, and Show is called afterwards.
        PublicReward.AddBegin();

        foreach (TopUpOpenAward awardTemp in mAwardArray.mAwardArray.mAwardList)
        {
            if (awardTemp.mAwardType == (uint)TopUpAwardType.eMoney)
            {
                // The award's item type is cast to CurrencyType and mItemNum is added as the
                // amount.
                Player.PlayerBase.AddCurrency((CurrencyType)awardTemp.mItemType, awardTemp.mItemNum);
                CurrencyField tempTab = Table<CurrencyField>.GetField(awardTemp.mItemType);
                awardTips += tempTab.mMoneyName + "x" + awardTemp.mItemNum + " ";
                PublicReward.AddItem(TopUpAwardType.eMoney, (int)awardTemp.mItemType, (int)awardTemp.mItemNum);
            }
            else if (awardTemp.mAwardType == (uint)TopUpAwardType.eEquip)
            {
                // Equipment is added one piece per entry, whatever mItemNum says, and is recorded
                // with count 1.
                ItemOperate.AddNewEquip(awardTemp.mItemType);
                EquipField equipTab = Table<EquipField>.GetField(awardTemp.mItemType);
                awardTips += equipTab.mColor + equipTab.mEquipName + " ";
                PublicReward.AddItem(TopUpAwardType.eEquip, (int)awardTemp.mItemType, 1);
            }
            else if (awardTemp.mAwardType == (uint)TopUpAwardType.eItem)
            {
                ItemOperate.AddNewItem(awardTemp.mItemType, awardTemp.mItemNum);
                ItemField itemTab = Table<ItemField>.GetField(awardTemp.mItemType);
                awardTips += itemTab.mItemName + "x" + awardTemp.mItemNum + " ";
                PublicReward.AddItem(TopUpAwardType.eItem, (int)awardTemp.mItemType, (int)awardTemp.mItemNum);
            }
            else if (awardTemp.mAwardType == (uint)TopUpAwardType.eMat)
            {
                // Materials take the same path as common items and are recorded under eItem.
                ItemOperate.AddNewItem(awardTemp.mItemType, awardTemp.mItemNum);
                ItemField itemTab = Table<ItemField>.GetField(awardTemp.mItemType);
                awardTips += itemTab.mItemName + "x" + awardTemp.mItemNum + " ";
                PublicReward.AddItem(TopUpAwardType.eItem, (int)awardTemp.mItemType, (int)awardTemp.mItemNum);
            }
        }

        PublicReward.AddEnd();
        PublicReward.Show();
    }

    // @return true 格子满了， false 没满
    private bool PackageFull(TopUpRetAward mAwardArray)
    { 
        // Each award entry counts as one slot, whatever its mItemNum. Example: two equipment
        // entries against 1 free equipment slot gives 2 > 1, so the bag is full.
        uint nAwardCountEquip = 0;
        uint nAwardCountItem = 0;
        uint nAwardCountMat = 0;
        foreach (TopUpOpenAward tmp in mAwardArray.mAwardArray.mAwardList)
        {
            if (tmp.mAwardType == (uint)TopUpAwardType.eEquip)
                nAwardCountEquip++;
            else if (tmp.mAwardType == (uint)TopUpAwardType.eItem)
                nAwardCountItem++;
            else if (tmp.mAwardType == (uint)TopUpAwardType.eMat)
                nAwardCountMat++;        
        }

        // Free space is cast to uint so it can be compared with the unsigned counts.
        uint nespace = (uint)ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip);
        uint nispace = (uint)ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem);
        uint nmspace = (uint)ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_MaterialItem);
        if (nAwardCountEquip > nespace ||
            nAwardCountItem > nispace ||
            nAwardCountMat > nmspace)
        {
            return true;
        }

        return false;
    }
    #region 日期相关的数据
    public void CheckDailyFlags()
    {
        // The stored day count is compared with today's; the resets run only when it changes, so
        // repeated calls on the same day do nothing.
        int lastTime = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_UPDATETIME);
        int nowDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        if (lastTime != nowDayCount)            // 日期变了
        {
            ClearAwardMD(300);                  // 每日
            ClearAwardMD(2);                    // 每日累计 只清领取标志，不清累计计数
            // The new day is stored before the month check runs, so a second call today skips the
            // whole block.
            Player.PlayerBase.SetPlayerParam(GameMD.MD_TOPUP_UPDATETIME, (uint)nowDayCount);
            TopUpCheckMonthAwardFlag();
        }
    }
    
    private void TopUpCheckMonthAwardFlag()
    {
        // Uses shop row 1002; MoneyShopMD[1] holds the last day seen and [2] the days left.
        // Example: last 100, left 30, today 105 gives gap 5, so left becomes 25 and last becomes
        // 105. Today 140 gives gap 40 > 30, so left becomes 0 and last is not changed. A gap of 0
        // or less changes nothing.
        MoneyShopField shopField = Table<MoneyShopField>.GetField(1002);
        int iOpenTimeFlag = Player.PlayerBase.GetPlayerMD(shopField.MoneyShopMD[1]);
        int iLeftDayCountMax = Player.PlayerBase.GetPlayerMD(shopField.MoneyShopMD[2]);
        int nDayGap = GameTool.GetDayCount(Player.GetCurServerTime()) - iOpenTimeFlag;        // 两天之前的日期差值
        if (nDayGap > iLeftDayCountMax)         // 天数差大于剩余时间，可能修改注册表时间到了后面。直接设置为过期
        {
            Player.PlayerBase.SetPlayerMD(shopField.MoneyShopMD[2], 0);         // 月卡/终身卡的剩余天数
        }
        else if (nDayGap > 0)
        {
            Player.PlayerBase.SetPlayerMD(shopField.MoneyShopMD[2], iLeftDayCountMax - nDayGap);         // 月卡/终身卡的剩余天数
            Player.PlayerBase.SetPlayerMD(shopField.MoneyShopMD[1], GameTool.GetDayCount(Player.GetCurServerTime()));    // 月卡/终身卡的最后一次打开时间
        }
    }

    private void ClearAwardMD(int iClearIdx)
    {
        // Rows missing from the table are skipped without error.
        if (!Table<TopUpField>.IsHaveField(iClearIdx))
            return;
        
        TopUpField topField = Table<TopUpField>.GetField(iClearIdx);
        Player.PlayerBase.SetPlayerParam(topField.mMD, 0);
    }
    #endregion
    #region 外部接口
    public bool IsAddAwardDone(uint mRequestID)
    {
        // An unknown row reads as not done.
        if (!Table<TopUpField>.IsHaveField((int)mRequestID))
            return false;
        
        TopUpField topField = Table<TopUpField>.GetField(mRequestID);
        return Player.PlayerBase.GetPlayerParam(topField.mMD) > 0;
    }

    public int GetOnceLeftCountNum(int mRequestID)
    {
        // An unknown row reads as zero remaining, the same as one fully used.
        if (!Table<TopUpField>.IsHaveField(mRequestID))
            return 0;
        
        TopUpField topField = Table<TopUpField>.GetField(mRequestID);
        return Player.PlayerBase.GetPlayerParam(topField.mMD);
    }
    
    public int GetOnceDoneCountNum(int mRequestID)
    {
        if (!Table<TopUpField>.IsHaveField(mRequestID))
            return 0;
        
        TopUpField topField = Table<TopUpField>.GetField(mRequestID);
        return Player.PlayerBase.GetPlayerParam(topField.mMD2);
    }

    // 兑换的二级结果 
    public void TradeReady(TopUpMsgSC mPacket)
    {
        // Trade replies for rows not in the table are dropped without firing OnTopUpTradeReady.
        if (!Table<TopUpField>.IsHaveField((int)mPacket.mReqIndex))
            return;
        
        TopUpField topField = Table<TopUpField>.GetField((int)mPacket.mReqIndex);
        // Rows 2 and 202 write mParam into their shop row's MoneyShopMD[1]; every other row writes
        // it into its own mMD.
        if (mPacket.mReqIndex == 2u ||
            mPacket.mReqIndex == 202u)
        {
            MoneyShopField shopField = Table<MoneyShopField>.GetField(topField.MoneyShopID);
            Player.PlayerBase.SetPlayerParam(shopField.MoneyShopMD[1], mPacket.mParam);
        }
        else
        {
            Player.PlayerBase.SetPlayerParam(topField.mMD, mPacket.mParam);
        }
        
        EventMgr.FireEvent(EventEnum.OnTopUpTradeReady);
    }
    #endregion
    #region 直接购买
    public void AddActivityRMB(int consumeMoneyNum)
    {
        int activityRMB = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_ADDON_COUNT);
        // The stored total and the increment are added as int and then cast to uint for storage.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_TOPUP_ADDON_COUNT, (uint)(activityRMB + consumeMoneyNum));
    }

    public uint ActivityRMB
    {
        get
        {
            // The running total that AddActivityRMB grows and UpdateAddOnData resets.
            return (uint)Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_ADDON_COUNT);
        }
    }
    #endregion

    #region 版本相关

    public void CheckVersion()
    {
        int v1 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_1);
        int v2 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_2);
        int v3 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_3);
        int v4 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_4);
        int v5 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_5);
        int v6 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_6);
        int v7 = Player.PlayerBase.GetPlayerParam(GameMD.MD_TOPUP_DATA_VERSION_7);

        // The stored versions are compared with those from the last open-state reply. The else-if
        // chain updates at most one version per call, the first that differs in order 1 to 7, so
        // later mismatches wait for later calls. Only versions 1, 3 and 4 clear data before the
        // new version is stored.
        if (v1 != mData.mOpenState.mVersions[0])
        {
            UpdateAccountOnceData();
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_1, (int)mData.mOpenState.mVersions[0]);
        }
        else if (v2 != mData.mOpenState.mVersions[1])
        {
            // 功能关闭 无需数据处理
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_2, (int)mData.mOpenState.mVersions[1]);
        }
        else if (v3 != mData.mOpenState.mVersions[2])
        {
            UpdateAddOnData();
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_3, (int)mData.mOpenState.mVersions[2]);
        }
        else if (v4 != mData.mOpenState.mVersions[3])
        {
            UpdateOneSpendData();
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_4, (int)mData.mOpenState.mVersions[3]);
        }
        else if (v5 != mData.mOpenState.mVersions[4])
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_5, (int)mData.mOpenState.mVersions[4]);
        }
        else if (v6 != mData.mOpenState.mVersions[5])
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_6, (int)mData.mOpenState.mVersions[5]);
        }
        else if (v7 != mData.mOpenState.mVersions[6])
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_DATA_VERSION_7, (int)mData.mOpenState.mVersions[6]);
        }
    }

    // 清除账号一次性的所有标志 
    private void UpdateAccountOnceData()
    {
        // Clears only the MD of row 1.
        ClearAwardMD(1);
    }

    // 清除累计充值活动历史数据 
    private void UpdateAddOnData()
    {
        // Every existing row from 101 to 198 has its MD zeroed.
        for (int i = addOn_ID_Head; i < addOn_ID_Tail; i++)
        {
            if (Table<TopUpField>.IsHaveField(i))
            {
                MDInfo topField = Table<TopUpField>.GetField(i).mMD;
                Player.PlayerBase.SetPlayerMD(topField, 0);
            }
        }

        // The running total read by ActivityRMB is reset together with the tier flags.
        Player.PlayerBase.SetPlayerMD(GameMD.MD_TOPUP_ADDON_COUNT, 0);
    }
    
    private void UpdateOneSpendData()
    {
        // For each existing row from 201 to 298, both the remaining count and the done count are
        // zeroed.
        for (int i = onSpend_ID_Head; i < onSpend_ID_Tail; i++)
        {
            if (Table<TopUpField>.IsHaveField(i))
            {
                MDInfo topField = Table<TopUpField>.GetField(i).mMD;
                Player.PlayerBase.SetPlayerMD(topField, 0);
                MDInfo topField2 = Table<TopUpField>.GetField(i).mMD2;
                Player.PlayerBase.SetPlayerMD(topField2, 0);

            }
        }
    }

    #endregion
}

// /////////////////充值功能请求////////////////////////////////////////////////////////////
public class TopUpMsgCS
{
    /// <summary>
    /// Wire sizes: two bytes followed by two uints.
    /// </summary>
    public byte mReqType;
    public byte mLogicType;
    public uint mReqIndex;
    public uint mClientTime;

    /// <summary>
    /// The push order sets the wire layout: request type, logic type, index, client time.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(mReqType);
        s.PushSendBuffer(mLogicType);
        s.PushSendBuffer(mReqIndex);
        s.PushSendBuffer(mClientTime);
    }
    
    public TopUpRequestType RequestType
    {
        get
        {
            return (TopUpRequestType)mReqType;
        }
        set
        {
            // The enum is cast to byte, so only values from 0 to 255 survive intact.
            mReqType = (byte)value;
        }
    }
    
    public TopUpType LogicType
    {
        get
        {
            return (TopUpType)mLogicType;
        }
        set
        {
            mLogicType = (byte)value;
        }
    }
    
    public uint ClientTime
    {
        get
        {
            return mClientTime;
        }
        set
        {
            mClientTime = value;
        }
    }

    public uint RequestIndex
    {
        get
        {
            return mReqIndex;
        }
        set
        {
            mReqIndex = value;
        }
    }
}

//充值返回内容
public class TopUpMsgSC
{
    public byte mReqType;
    public byte mLogicType;
    public uint mReqIndex;
    public uint mParam;

    public TopUpOpenStateMsgBody mOpenState = new TopUpOpenStateMsgBody();
    public TopUpDataMsgBody mDataBody = new TopUpDataMsgBody();
    public TopUpRetAward mAwardArray = new TopUpRetAward();

    /// <summary>
    /// The first byte decides which body follows. Only the matching body is filled; the others keep
    /// what they already held.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out mReqType);

        switch ((TopUpRequestType)mReqType)
        { 
            case TopUpRequestType.eOpenState:
                mOpenState.Read(s);
                break;
            case TopUpRequestType.eData:
                s.PopRecvBuffer(out mLogicType);
                mDataBody.Read(s);
                break;
            case TopUpRequestType.eAward:
                s.PopRecvBuffer(out mLogicType);
                s.PopRecvBuffer(out mReqIndex);
                mAwardArray.Read(s);
                break;
            case TopUpRequestType.eTrade:
                // A trade body begins with one more request-type byte, which is read into mReqType
                // in place of the first.
                s.PopRecvBuffer(out mReqType);      // 兑换
                s.PopRecvBuffer(out mLogicType);
                s.PopRecvBuffer(out mReqIndex);
                s.PopRecvBuffer(out mParam);
                break;
            // Unknown request types read nothing beyond the first byte.
            default:
                break;
        }
    }
}

//打开充值功能，服务器反馈
public class TopUpOpenStateMsgBody
{
    public const int TOPUP_VERSION_PARAM_COUNT = 8;
    
    /// <summary>
    /// Seven bits, one per TopUpType index 0..6, tested by CheckFunOpen.
    /// </summary>
    public BitFlag mFlag = new BitFlag(7);
    public uint[] mAddon_TimeLimit = new uint[2];
    public uint[] mOnce_TimeLimit = new uint[2];
    public uint[] mDaily_TimeLimit = new uint[2];
    /// <summary>
    /// Eight version bytes are read; CheckVersion compares indexes 0 to 6.
    /// </summary>
    public byte[] mVersions = new byte[TOPUP_VERSION_PARAM_COUNT];        // 版本号

    public void Read(Session s)
    {
        byte flag = 0;
        s.PopRecvBuffer(out flag);
        mFlag.SetBitValue(0, 7, flag);
        
        // Wire order is add-on, once, daily, each as a begin time followed by an end time.
        s.PopRecvBuffer(out mAddon_TimeLimit[0]);
        s.PopRecvBuffer(out mAddon_TimeLimit[1]);
        s.PopRecvBuffer(out mOnce_TimeLimit[0]);
        s.PopRecvBuffer(out mOnce_TimeLimit[1]);
        s.PopRecvBuffer(out mDaily_TimeLimit[0]);
        s.PopRecvBuffer(out mDaily_TimeLimit[1]);

        for (int i = 0; i < TOPUP_VERSION_PARAM_COUNT; i++)
        {
            s.PopRecvBuffer(out mVersions[i]);
        }
    }
}

public class TopUpDataMsgBody
{
    /// <summary>
    /// A byte count, so one page list carries at most 255 entries.
    /// </summary>
    public byte mListCount;
    public List<TopUpAwardArray> mAwardPage = new List<TopUpAwardArray>();

    public void Read(Session s)
    {
        s.PopRecvBuffer(out mListCount);
        // Entries are appended to mAwardPage without clearing it first.
        for (int i = 0; i < mListCount; i++)
        {
            TopUpAwardArray temp = new TopUpAwardArray();
            temp.Read(s);
            mAwardPage.Add(temp);
        }
    }
}

public class TopUpRetAward
{
    public byte mOpResult;
    public TopUpAwardArray mAwardArray = new TopUpAwardArray();

    public void Read(Session s)
    {
        s.PopRecvBuffer(out mOpResult);
        // The award list is present on the wire only when the result is above 0; otherwise
        // mAwardArray keeps its earlier contents.
        if (mOpResult > 0)
        {
            mAwardArray.Read(s);
        }
    }
}

public class TopUpAwardArray
{
    /// <summary>
    /// A byte count, so one array holds at most 255 award entries.
    /// </summary>
    public byte mAwardCount;
    public uint mNeedCost;
    public uint mTabID;
    public List<TopUpOpenAward> mAwardList = new List<TopUpOpenAward>();

    public void Read(Session s)
    {
        s.PopRecvBuffer(out mAwardCount);
        s.PopRecvBuffer(out mNeedCost);
        s.PopRecvBuffer(out mTabID);
        // The loop runs mAwardCount times, and each pass adds one parsed entry to the list.
        for (int i = 0; i < mAwardCount; i++)
        {
            TopUpOpenAward temp = new TopUpOpenAward();
            temp.Read(s);
            mAwardList.Add(temp);
        }
    }
}

public class TopUpOpenAward
{
    public byte mAwardType;
    public uint mItemType;
    public uint mItemNum;

    public void Read(Session s)
    {
        // Each entry is a type byte followed by two uints: the item or currency id and the amount.
        s.PopRecvBuffer(out mAwardType);
        s.PopRecvBuffer(out mItemType);
        s.PopRecvBuffer(out mItemNum);
    }
}
