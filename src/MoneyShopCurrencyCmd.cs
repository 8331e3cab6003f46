/*
 * Runs shop purchases and several other paid actions after the currency exchange succeeds.
 * MoneyShopCurrencyCmd reports a purchase, then grants items or resources locally by shop type.
 * Token-type goods are instead queued in a static FIFO and settled by CashBuySucess when the
 * payment result event arrives, and a PlayerPrefs timestamp serves as a per-player lock for
 * long-pay cash goods. SetMD writes purchase counts and long-pay days to player parameters. The
 * other commands route success to a black-market UI component, speed up timers, fire a fund event
 * or hand the pending token command to the alliance prop manager.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 货币购买物品
/// </summary>
[PreClassInit]
public class MoneyShopCurrencyCmd : CurrencyCommand
{

    public int mGoodID;
    public CurrencyLogicType mCostMoneyType;
    public int mCostMoneyCount;
    /// <summary>
    /// Trade IDs waiting for a cash payment result, oldest first; shared by all instances and
    /// drained by CashBuySucess.
    /// </summary>
    static Queue<int> mCurrentTradeIDs = new Queue<int>();
    public static int mCashPayAmount = 0;
    /// <summary>
    /// Quantity bought; SetMD counts 0 as one purchase, and ITEM goods multiply their item count by
    /// it.
    /// </summary>
    public uint mBuyNum = 0;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_MONEYSHOP;
    }

    public override void OnExOk(UInt32 nExedToken)
    {
        Player.SendMessage(new CGCurrency
        {
            LogicType = (byte)GetLogicType(),
            CurrencyType = (byte)mCostMoneyType,
            CurrencyNum = mCostMoneyCount,
            Param = mGoodID,
            Param2 = mBuyNum,
        });

        // The logic-type field is compared with the CASH currency value cast to the same enum; a
        // match shows a waiting view.
        if (mCostMoneyType == (CurrencyLogicType)CurrencyType.CASH)
        {
            WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.MoneyShopPaying), 0.0f, false);
        }
        // Grants rewards locally right after the purchase message is sent.
        MoneyShopTradeLogic(mGoodID);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MONEYSHOP_TOKEN);

        // Fired here on success and in OnFail on failure, so listeners see the command end either
        // way.
        EventMgr.FireEvent(EventEnum.OnMoneyShopCurrencyCommandExit);
    }

    /// <summary>
    /// 购买失败，用以推送失败信息
    /// </summary>
    public override void OnFail()
    {
        EventMgr.FireEvent(EventEnum.OnMoneyShopCurrencyCommandExit);
    }

    void MoneyShopTradeLogic(int nTradeID)
    {
        MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(nTradeID);

        //处理legend购买打折的逻辑
        float iCutOff = tabMoneyShopField.CutOff;
        // A cut-off of 0 is read as 100.
        if (iCutOff == 0)
            iCutOff = 100;

        CostAndGetTipDataList costGetTip = new CostAndGetTipDataList();
        costGetTip.Clear();

        switch ((MONEYSHOP_TYPE)tabMoneyShopField.ShopType)
        {
            // These goods grant nothing here: the handler is registered, the ID is queued and the
            // lock is set, and the result arrives through OnCashPaySucess.
            case MONEYSHOP_TYPE.TOKEN:
                {
                    EventMgr.RegisterEvent(EventEnum.OnCashPaySucess, CashBuySucess);
                    mCurrentTradeIDs.Enqueue(nTradeID);
                    AddCashTradingLock(nTradeID);
                }
                break;

            // Both branches add the resource; only long-pay goods also update their parameters
            // through SetMD.
            case MONEYSHOP_TYPE.RESOURCE:
                {
                    //先检测具体是什么类型的Resource,PAY时不会有这个类型
                    if (tabMoneyShopField.LongPayDays <= 0)
                    {
                        Player.PlayerBase.AddCurrency((CurrencyType)tabMoneyShopField.ResType, (uint)tabMoneyShopField.ResNum);
                        costGetTip.AddMoney((CurrencyType)tabMoneyShopField.ResType, (uint)tabMoneyShopField.ResNum);
                    }
                    else
                    {//月卡类在前三次购买时服务器才给奖励，其余时间都是直接读MD进行计算
                        Player.PlayerBase.AddCurrency((CurrencyType)tabMoneyShopField.ResType, (uint)tabMoneyShopField.ResNum);
                        costGetTip.AddMoney((CurrencyType)tabMoneyShopField.ResType, (uint)tabMoneyShopField.ResNum);
                        SetMD(nTradeID, mBuyNum);
                    }
                    PushBuySucessTip();
                }
                break;

            case MONEYSHOP_TYPE.GIFTPACK:
                {
                    // The gain tip lists the item only when adding it succeeded, while the
                    // purchase is counted either way.
                    if (ItemOperate.AddNewItem((uint)tabMoneyShopField.ItemID, (uint)tabMoneyShopField.ItemNum))
                    {
                        costGetTip.AddItem(tabMoneyShopField.ItemID, (uint)tabMoneyShopField.ItemNum);
                    }

                    SetMD(nTradeID, mBuyNum);
                    PushBuySucessTip();
                }
                break;
            case MONEYSHOP_TYPE.ITEM:
                {
                    // ITEM goods grant ItemNum times mBuyNum, e.g. 5 per pack and 3 packs give 15.
                    if (ItemOperate.AddNewItem((uint)tabMoneyShopField.ItemID, (uint)tabMoneyShopField.ItemNum*mBuyNum))
                    {
                        costGetTip.AddItem(tabMoneyShopField.ItemID, (uint)tabMoneyShopField.ItemNum * mBuyNum);
                    }

                    SetMD(nTradeID, mBuyNum);
                    PushBuySucessTip();
                }
                break;
            default:
                {
                    //啥都没有，支持都有问题
                }
                break;
        }
        // Resource goods skip the OnMoneyChange event; the other types send the trade ID with it.
        if (tabMoneyShopField.ShopType != (int)MONEYSHOP_TYPE.RESOURCE)
        {
            //添加推送  
            EventArgEx args = new EventArgEx();
            args.Add(nTradeID);
            EventMgr.FireEvent(EventEnum.OnMoneyChange, args);
        }

        // For TOKEN goods the tip list is still empty at this point.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_ShopItem, costGetTip);
    }

    /// <summary>
    /// Updates purchase records for a trade: a limited good (BuyCount above 0) only raises its
    /// counter in MoneyShopMD[0]; otherwise only long-pay goods paid in TOKEN are changed.
    /// </summary>
    static void SetMD(int tradeID, uint buyNum)
    {
        MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(tradeID);
        if(tabMoneyShopField.BuyCount > 0)
        {
            int times = Player.PlayerBase.GetPlayerParam(tabMoneyShopField.MoneyShopMD[0].mIndex, tabMoneyShopField.MoneyShopMD[0].mStart, tabMoneyShopField.MoneyShopMD[0].mLen);
            // A buyNum of 0, as passed from CashBuySucess, counts as one purchase; e.g. 2 stored
            // and 3 bought give 5.
            times += (int)(buyNum > 0 ? buyNum : 1);
            Player.PlayerBase.SetPlayerParam(tabMoneyShopField.MoneyShopMD[0].mIndex, tabMoneyShopField.MoneyShopMD[0].mStart, tabMoneyShopField.MoneyShopMD[0].mLen, (uint)times);
            return;
        }
        if (tabMoneyShopField.LongPayDays <= 0)
        {
            return;
        }
        switch((CurrencyType)tabMoneyShopField.LongPayType)
        {
            case CurrencyType.TOKEN:
                // Stores the trade ID itself in the first parameter, before the day cap is
                // checked.
                Player.PlayerBase.SetPlayerParam(tabMoneyShopField.MoneyShopMD[0].mIndex, tabMoneyShopField.MoneyShopMD[0].mStart, tabMoneyShopField.MoneyShopMD[0].mLen, (uint)tradeID);
                int times = Player.PlayerBase.GetPlayerParam(tabMoneyShopField.MoneyShopMD[2].mIndex, tabMoneyShopField.MoneyShopMD[2].mStart, tabMoneyShopField.MoneyShopMD[2].mLen);

                //购买成功次数有最大累计上限，方便在月卡时做判断
                if (times > GameConfigField.GetValue(GameConfigKeys.MONTHCARD_BUY_LIMIT_DAY))
                    return;
                // The cap is checked before adding, e.g. with a cap of 90, 85 plus 30 days gives
                // 115, while a stored 95 stays 95.
                times += tabMoneyShopField.LongPayDays;
                Player.PlayerBase.SetPlayerParam(tabMoneyShopField.MoneyShopMD[2].mIndex, tabMoneyShopField.MoneyShopMD[2].mStart, tabMoneyShopField.MoneyShopMD[2].mLen, (uint)times);
                break;
        }
    }

    void PushBuySucessTip()
    {

        // Uses mGoodID, the good of this command.
        MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(mGoodID);
        string _szContent = "[00FF00]" + tabMoneyShopField.GoodName + "[FFFFFF]" + Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_Buy_Sucess).mStrContent;
        CommonTip.PushMsg(_szContent);
    }

    /// <summary>
    /// Static handler for the cash payment result, whose first argument is a success flag; each
    /// result is matched to the oldest queued trade ID.
    /// </summary>
    public static void CashBuySucess(EventArgEx arg)
    {
        if (arg.GetCount() > 0)
        {
            bool isSucess = arg.Get<bool>(0);
            int curTradeID = 0;
            if (isSucess)
            {
                if (mCurrentTradeIDs.Count > 0)
                {
                    curTradeID = mCurrentTradeIDs.Dequeue();
                    // Passing 0 makes a limited good count as one purchase.
                    SetMD(curTradeID, 0);
                    MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(curTradeID);
                    // First-purchase goods set their first-buy parameter to 1 and send a tracking
                    // event labelled with the trade ID.
                    if (tabMoneyShopField.IsStillFirst)
                    {
                        Player.PlayerBase.SetPlayerParam(tabMoneyShopField.FirstBuyMD, 1);

                        PlatformUtil.TrackEventWithLabel("firstpayment", curTradeID.ToString());
                    }
                    string _szContent = "[00FF00]" + tabMoneyShopField.GoodName + "[FFFFFF]" + Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_Buy_Sucess).mStrContent;

                    CommonTip.PushMsg(_szContent);

                    EventMgr.FireEvent(EventEnum.OnMoneyChange, curTradeID);
                }
            }
            else if (mCurrentTradeIDs.Count > 0) {
                // On failure the oldest queued trade is dequeued, if any is queued.
                curTradeID = mCurrentTradeIDs.Dequeue();
            }

            // With an empty queue, curTradeID stays 0 and the lock under that ID is the one
            // cleared.
            ClearCashTradingLock(curTradeID);
        }
        // Unregisters after every result, including when the event has no arguments; each TOKEN
        // purchase registers again.
        EventMgr.UnRegisterEvent(EventEnum.OnCashPaySucess, CashBuySucess);
    }

    public static void AddCashTradingLock(int tradeID)
    {
        MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(tradeID);
        // Only cash goods with long-pay days get a lock.
        if (tabMoneyShopField.ConsumeMoneyType == (int)CurrencyType.CASH && tabMoneyShopField.LongPayDays > 0)
        {
            // The key is the player GUID followed by the trade ID, e.g. GUID 5001 and trade 12
            // give "500112"; the value is the current server time.
            UnityEngine.PlayerPrefs.SetInt(
                Player.PlayerBase.muGUID.ToString() + tradeID, (int)Player.GetCurServerTime());
        }
    }

    public static bool CheckCashTradingLock(int tradeID)
    {
        MoneyShopField tabMoneyShopField = Table<MoneyShopField>.GetField(tradeID);
        if (tabMoneyShopField.ConsumeMoneyType == (int)CurrencyType.CASH && tabMoneyShopField.LongPayDays > 0)
        {
            int tryTime = UnityEngine.PlayerPrefs.GetInt(Player.PlayerBase.muGUID.ToString() + tradeID, 0);
            // A missing entry reads as 0; a lock older than CashPayOutOfTime is removed and
            // ignored, e.g. set at 1000 with a timeout of 600, it holds until 1599 and clears at
            // 1600.
            if (0 == tryTime || (int)Player.GetCurServerTime() - tryTime >= GameConfigField.GetValue(GameConfigKeys.CashPayOutOfTime))
            {
                ClearCashTradingLock(tradeID);
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void ClearCashTradingLock(int tradeID)
    {
        UnityEngine.PlayerPrefs.DeleteKey(Player.PlayerBase.muGUID.ToString() + tradeID);
    }

    public static bool CheckBuying()
    {
        // True while any cash trade is waiting for its result.
        return mCurrentTradeIDs.Count > 0;
    }

    public static void ClearTradeQueue()
    {
        mCurrentTradeIDs.Clear();
    }

    public static bool bBuyingLock;
}

/// <summary>
/// 黑市购买与刷新
/// </summary>
public class BlackMarketCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// Arguments set by the caller; GetArg unboxes by index and throws if the index or the type
    /// does not match.
    /// </summary>
    object[] mArgs;
    public UnityEngine.GameObject mObj;
    CurrencyLogicType mType = CurrencyLogicType.CULOGIC_Unknow;

    public void SetArgs(params object[] args)
    {
        mArgs = args;
    }

    public T GetArg<T>(int idx)
    {
        object value = mArgs[idx];
        return (T)value;
    }

    public void SetType(CurrencyLogicType aType)
    {
        mType = aType;
    }

    public override CurrencyLogicType GetLogicType()
    {
        return mType;
    }

    public override void OnExOk(uint nExedToken)
    {
        // Without a target object, or with another logic type, success does nothing.
        if (mObj != null)
        {
            if (GetLogicType() == CurrencyLogicType.eCULOGIC_BLCAKMARKET_BUY)
            {
                mObj.GetComponent<BlackMarketChildUI>().OnBuyMsg(this);
            }
            else if (GetLogicType() == CurrencyLogicType.eCULOGIC_BLCAKMARKET_Ref)
            {
                mObj.GetComponent<BlackMarketUI>().OnRefreshSendMsg(this,nExedToken);
            }
        }
    }
    /// <summary>
    /// Only a failed buy is reported back; a failed refresh has no effect here.
    /// </summary>
    public override void OnFail()
    {
        if (mObj != null)
        {
            if (GetLogicType() == CurrencyLogicType.eCULOGIC_BLCAKMARKET_BUY)
            {
                mObj.GetComponent<BlackMarketChildUI>().CancelBuy(this);
            }
        }
    }
}

/// <summary>
/// 减CD时间
/// </summary>
[PreClassInit]
public class MassiveSpeedUpCurrencyCmd : CurrencyCommand
{
    public enum MassiveSpeedUpType
    {
        INVALID_TYPE = -1,
        ALL_BUILDINGS,
        ALL_TROOPS,
        ALL_TECHS
    };
    /// <summary>
    /// Stays INVALID_TYPE unless it is set, which falls to the default case and speeds up nothing.
    /// </summary>
    public MassiveSpeedUpType mSpeedUpType = MassiveSpeedUpType.INVALID_TYPE;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_MASSIVE_SPEED_UP;
    }

    public override void OnExOk(uint nExedToken)
    {
        EventMgr.FireEvent(EventEnum.OnStatesInfoWidgetsClick);

        uint serverTime = Player.GetCurServerTime();

        // Clears the pending token command before the speed-up requests are sent.
        CurrencyExProxy.CancelUseCurrency();

        switch (mSpeedUpType)
        {
            case MassiveSpeedUpType.ALL_BUILDINGS:
                {
                    foreach (var buildingArchive in Player.Buildings)
                    {
                        if (buildingArchive.m_nBuildState != (int)BuildState.BUILD_FINISH)
                        {
                            // The uint difference is cast to int so finished timers come out
                            // negative, e.g. a finish time of 100 at time 150 gives -50 and is
                            // skipped.
                            int iRemainTime = (int)(buildingArchive.m_uFinishTime - serverTime);
                            if (iRemainTime <= 0) continue;
                            HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_Speed, buildingArchive.m_uBuildGUID, buildingArchive.m_nBuildPos);
                        }
                    }

                    break;
                }

            case MassiveSpeedUpType.ALL_TROOPS:
                {
                    foreach (var produceArchive in Player.BuildProduce)
                    {
                        if (BuildFunCtrlEnum.TroopMake == produceArchive.GetCtrlType())
                        {
                            int iRemainTime = (int)(produceArchive.mFinishTime - serverTime);
                            if (iRemainTime <= 0) continue;
                            // The produce entry carries the building GUID; the building's position
                            // is looked up to build the request.
                            BuildingArchive building = HomeData.GetBuildByGUID(produceArchive.mBuildGuid);
                            HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_Speed, produceArchive.mBuildGuid, building.m_nBuildPos);
                        }
                    }

                    break;
                }

            case MassiveSpeedUpType.ALL_TECHS:
                {
                    foreach (var produceArchive in Player.BuildProduce)
                    {
                        if (BuildFunCtrlEnum.TechOpen == produceArchive.GetCtrlType() ||
                            BuildFunCtrlEnum.TechLvUp == produceArchive.GetCtrlType())
                        {
                            // Tech timers use the tech-center remaining time rather than a finish
                            // time.
                            int iRemainTime = (int)TechCenterDelegate.GetTechCenterProduceRemainTime(produceArchive.mBuildGuid, serverTime);
                            if (iRemainTime <= 0) continue;
                            BuildingArchive building = HomeData.GetBuildByGUID(produceArchive.mBuildGuid);

                            HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_Speed, produceArchive.mBuildGuid, building.m_nBuildPos);
                        }
                    }

                    break;
                }

            default:
                break;
        }
    }

    public override void OnFail()
    {
        // A failed payment fires the same event as a successful one.
        EventMgr.FireEvent(EventEnum.OnStatesInfoWidgetsClick);
    }

    /// <summary>
    /// Empty override, so cancelling does nothing for this command.
    /// </summary>
    public override void OnCancel()
    {
    }
}

/// <summary>
/// GrowUpFund 成长基金
/// </summary>
public class GrowUpFundCurrencyCmd : CurrencyCommand
{
    public UnityEngine.GameObject mObj;
    CurrencyLogicType mType = CurrencyLogicType.CULOGIC_Unknow;

    public void SetType(CurrencyLogicType aType)
    {
        mType = aType;
    }

    public override CurrencyLogicType GetLogicType()
    {
        return mType;
    }

    public override void OnExOk(uint nExedToken)
    {
        // Only fires the event; the logic type set through SetType is not used here.
        EventMgr.FireEvent(EventEnum.OnBuyGrowUpFund);
    }
}

/// <summary>
/// 联盟道具购买
/// </summary>
public class AlliancePropCurrencyCmd : CurrencyCommand
{
    private byte mType;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_ALLIANCE_PROP;
    }

    public override void OnExOk(uint nExedToken)
    {
        // Must run before CancelUseCurrency, which sets MTkCmd to null.
        Singleton<AlliancePropManager>.Ins.TokenCommand = CurrencyExProxy.MTkCmd;

        CurrencyExProxy.CancelUseCurrency();

        // 添加一个等待
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.LoadAllianceData), 0.0f);

        // Sends mType, which is set through the write-only PropType.
        Singleton<AlliancePropManager>.Ins.RequestAddExp(mType);
    }

    public byte PropType
    {
        set { this.mType = value; }
    }
}
