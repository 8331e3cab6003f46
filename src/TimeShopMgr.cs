/*
 * Holds client-side state for a time-limited shop in one GCTimeShopMsg. Requests go out through
 * ReqBase, ReqData and ReqBuyItem, and replies come back through BaseReady/BaseFailed,
 * DataReady/DataFailed and BuyReady/BuyFailed, each storing its part of mData. OnSale, BeginTime
 * and EndTime read only the stored base data, so they reflect the last base reply. Two flags carry
 * intent across the base round trip: mFirstOpenTimeShop for the daily automatic push and
 * bNeedShopMoneyShopUI for a user request. BaseReady or BaseFailed clears them and decides whether
 * MoneyShop opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeShopMgr : Singleton<TimeShopMgr>
{
    bool bShowTimeShopPage = false;
    bool mFirstOpenTimeShop = false;
    bool bNeedShopMoneyShopUI = false;

    GCTimeShopMsg mData = new GCTimeShopMsg();

    public bool ShowTimeShopPage
    {
        get { return bShowTimeShopPage; }
        set { bShowTimeShopPage = value; }
    }

    public void ReqBase()
    {
        CGTimeShop sendMsg = new CGTimeShop();
        sendMsg.CurTime = Player.GetCurServerTime();
        sendMsg.ReqType = CGTimeShopMsgType.Base;
        Player.SendMessage(sendMsg);
    }

    public void ReqData()
    {
        // Double Check for state infomation
        if (Player.GetCurServerTime() < mData.m_BaseData.m_BeginTime || Player.GetCurServerTime() > mData.m_BaseData.m_EndTime)
            return;

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TimeShop_ReqiringData), 0, false, WaitUpdateType.Normal);
        CGTimeShop sendMsg = new CGTimeShop();
        sendMsg.CurTime = Player.GetCurServerTime();
        sendMsg.ReqType = CGTimeShopMsgType.List;
        Player.SendMessage(sendMsg);
    }

    public void ReqBuyItem(uint buyID, uint buyCount)
    {
        // Double Check for balance
        if (!MoneyCheck(buyID, buyCount))
            return;

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TimeShop_ReqiringData), 0, false, WaitUpdateType.Normal);
        CGTimeShop sendMsg = new CGTimeShop();
        sendMsg.CurTime = Player.GetCurServerTime();
        sendMsg.ReqType = CGTimeShopMsgType.Buy;
        sendMsg.BuyID = buyID;
        sendMsg.BuyCount = buyCount;
        Player.SendMessage(sendMsg);
    }

    /// <summary>
    /// An unknown shop ID gives false with no tip; for example, a cost of 50 per unit times count 3
    /// is 150, so a balance of 120 shows the shortage tip and returns false.
    /// </summary>
    bool MoneyCheck(uint buyID, uint buyCount)
    {
        GCTimeShopInfo info = GetItemInfoByShopID(buyID);
        if (info == null)
            return false;

        uint money = Player.PlayerBase.GetCurrencyCount((CurrencyType)info.m_CostType);
        uint totalcost = info.m_CostCount * buyCount;
        if (totalcost > money)
        {
            CommonTip.PushMsg(STRDIC_TYPE.TokenShortage);
            return false;
        }

        return true;
    }

    public bool FirstOpenTimeShop
    {
        get { return mFirstOpenTimeShop; }
        set { mFirstOpenTimeShop = value; }
    }

    /// <summary>
    /// The push runs only while the day-open param is 0, and DataReady sets it to 1. It also needs
    /// the configured level and a sale that is active by the stored data before it asks for fresh
    /// base data.
    /// </summary>
    public void TryReqFirstOpen()
    {
        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_TIMESHOP_DAY_OPEN) > 0)
            return;

        if (Player.PlayerBase.muLevel < GameConfigField.GetValue(GameConfigKeys.TimeShopPushLevel))
            return;

        if (!OnSale())
            return;

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TimeShop_ReqiringData), 0, false, WaitUpdateType.Normal);
        FubenMgr.SetAutoExec(false);
        mFirstOpenTimeShop = true;
        ReqBase();
    }

    /// <summary>
    /// On the first-open path the fresh data are checked again. If the sale has ended, both flags
    /// are cleared and nothing opens. Otherwise MoneyShop opens and bNeedShopMoneyShopUI is cleared
    /// so the block below cannot open it a second time; mFirstOpenTimeShop stays set.
    /// </summary>
    public void BaseReady(GCTimeShopBaseData baseData)
    {
        mData.m_BaseData = baseData;

        if (mFirstOpenTimeShop)
        {
            if (!OnSale())
            {
                bNeedShopMoneyShopUI = false;
                mFirstOpenTimeShop = false;
                return;
            }

            UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
            bNeedShopMoneyShopUI = false;
        }

        if (bNeedShopMoneyShopUI)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
            bNeedShopMoneyShopUI = false;
        }
    }

    /// <summary>
    /// The automatic push is dropped on failure, but a user request still opens MoneyShop.
    /// </summary>
    public void BaseFailed()
    {
        if (mFirstOpenTimeShop)
        {
            mFirstOpenTimeShop = false;
        }

        if (bNeedShopMoneyShopUI)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
            bNeedShopMoneyShopUI = false;
        }
    }

    public void DataReady(GCTimeShopList shopList)
    {
        mData.m_ItemList = shopList;
        // Setting this param is what stops TryReqFirstOpen from pushing again.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_TIMESHOP_DAY_OPEN, 1);

        EventMgr.FireEvent(EventEnum.OnTimeShopDataReady);
    }

    public void DataFailed(GCTimeShopBaseData baseData)
    {
        mData.m_BaseData = baseData;
    }

    public void BuyReady(CommondityData buyData)
    {
        mData.m_BuyData = buyData;
        ProcBuyLogic(buyData);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TIMESHOP);
    }

    public void BuyFailed()
    {
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TimeShop_NeedUpdateData));
    }

    public void TryShopMoneyShopUI()
    {
        bNeedShopMoneyShopUI = true;
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.TimeShop_ReqiringData), 0, false, WaitUpdateType.Normal);
        ReqBase();
    }

    /// <summary>
    /// Only logic type 2 is applied on the client, with both currency and items scaled by
    /// m_BuyCount; for example, buy count 2, cost 30 and item count 5 take 60 currency, add 10
    /// items and show the item name with x10.
    /// </summary>
    void ProcBuyLogic(CommondityData buyData)
    {
        if (buyData.m_ShopLogicType != 2)
            return;

        Player.PlayerBase.ReduceCurrency((CurrencyType)buyData.m_CostType, buyData.m_BuyCount * buyData.m_CostNum);
        ItemOperate.AddNewItem((uint)buyData.m_ItemType, buyData.m_BuyCount * buyData.m_ItemNum);
        string temp = StrDicField.GetStr(STRDIC_TYPE.GetSomething) + Table<ItemField>.GetField((uint)buyData.m_ItemType).mItemName + "x" + buyData.m_BuyCount * buyData.m_ItemNum;
        CommonTip.PushMsg(temp);
        EventMgr.FireEvent(EventEnum.OnMoneyChange);
    }

    public bool OnSale()
    {
        if (mData.m_BaseData.m_OpenState <= 0)
            return false;

        uint curTime = Player.GetCurServerTime();
        if (curTime < mData.m_BaseData.m_BeginTime || curTime > mData.m_BaseData.m_EndTime)
            return false;

        return true;
    }

    /// <summary>
    /// Reads the list from the last DataReady; GetItemInfoByShopID walks it in order and returns
    /// null when no shop ID matches.
    /// </summary>
    public List<GCTimeShopInfo> ItemList
    {
        get { return mData.m_ItemList.m_ItemList; }
    }

    public GCTimeShopInfo GetItemInfoByShopID(uint mShopID)
    {
        foreach (GCTimeShopInfo item in ItemList)
        {
            if (item.m_ShopID == mShopID)
                return item;
        }
        return null;
    }

    public uint BeginTime
    {
        get { return mData.m_BaseData.m_BeginTime; }
    }

    public uint EndTime
    {
        get { return mData.m_BaseData.m_EndTime; }
    }
}
