/*
 * Drives the three-track level-up shop, which trades player experience, items and a currency for a
 * higher track level. CheckBuyCondition validates a purchase. It returns true when nothing is
 * missing, or it opens a confirmation dialog that prices the missing items, and the dialog's
 * confirm callback calls DoLvUp with the track saved in tempBuyID. DoLvUp deducts the costs,
 * raises mTopLv for that track, notifies the server and fires OnTopLvChange. Table rows are
 * addressed by GetTabID from track and level.
 */
using UnityEngine;

public class ExpShopMgr : Singleton<ExpShopMgr>
{
    /// <summary>
    /// Track index stored while the confirmation dialog is open, read back by ExchangeConfirm.
    /// </summary>
    private int tempBuyID;

    public bool CheckBuyCondition(int iExpPropType)
    {
        int iCurTopLv = Player.PlayerBase.mTopLv[iExpPropType];
        uint iTabID = GetTabID(iExpPropType, iCurTopLv);

        // The current row must exist, and a missing next row means the track is already at its top
        // level.
        if (!Table<ExpShopField>.IsHaveField((int)iTabID))
            return false;

        if (!Table<ExpShopField>.IsHaveField((int)iTabID + 1))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.MaxLevel));
            return false;
        }

        int iPlayerLv = Player.PlayerBase.muLevel;
        int iLimitLv = (int)GameConfigField.GetValue(GameConfigKeys.ExpShopLevel);
        if (iPlayerLv < iLimitLv)
        {
            string tip = string.Format(StrDicField.GetStr(STRDIC_TYPE.NeedPlayerLv), iLimitLv);
            CommonTip.PushMsg(tip);
            return false;
        }

        ExpShopField field = Table<ExpShopField>.GetField((int)iTabID);
         
        uint iCurExp = Player.PlayerBase.muExp;
        if (iCurExp < (uint)field.NeedExp)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PlayerExpNotEnough));
            return false;
        }

        // Sums the shortfall across all required items; needing 5 of one item with 2 in the bag
        // adds 3.
        int iOutLackItemCount = 0;

        for (int i = 0; i < field.NeedItem.Count; i++)
        {
            int needItemID = field.NeedItem[i];
            if (needItemID > 0)
            {
                int iNeedItemNum = field.NeedCount[i];
                int iBagRemainingNum = ItemOperate.GetItemNumByItemId((uint)needItemID);

                if (iBagRemainingNum < iNeedItemNum)
                {
                    iOutLackItemCount += iNeedItemNum - iBagRemainingNum;
                }
            }
        }

        if (iOutLackItemCount > 0)
        {
            // Missing items are paid for in the row's exchange currency: a shortfall of 3 at
            // ExchangeNum 10 costs 30.
            int iCostToken = iOutLackItemCount * field.ExchangeNum;
            int iCurChgRes = (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)field.ExchangeType);

            if (iCostToken > iCurChgRes)
            {
                string tip = StrDicField.GetStr(STRDIC_TYPE.TopLv_ResLack);
                CommonTip.PushMsg(tip);
                Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
                return false;
            }
            else
            {
                string tip = string.Format(StrDicField.GetStr(STRDIC_TYPE.TopLv_ItemLack), iCostToken.ToString());
                tempBuyID = iExpPropType;
                AgainToVerify.ShowVerifyInfo(tip, ExchangeConfirm, SettingMgr.PlayFlag.Play_TopLevelExchange);
            }

            // Returns false on both branches, so the caller does not level up now; the confirm
            // path runs DoLvUp itself.
            return false;
        }

        return true;
    }

    void ExchangeConfirm(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        DoLvUp(tempBuyID);
    }

    public void DoLvUp(int iExpPropType)
    {
        // Only tracks 0 to 2 are accepted, matching the three mTopLv entries that GetCommandAdd
        // reads.
        if (iExpPropType < 0 || iExpPropType >= 3)
            return;

        int iCurTopLv = Player.PlayerBase.mTopLv[iExpPropType];
        uint iTabID = GetTabID(iExpPropType, iCurTopLv);

        if (!Table<ExpShopField>.IsHaveField((int)iTabID))
        {
            Debug.LogWarning("ExpShopMgr.BuyItem 不存在的道具ID：" + (int)iTabID);
            return;
        }

        ExpShopField field = Table<ExpShopField>.GetField((int)iTabID);

        if (!Player.ReduceExp((uint)field.NeedExp))
            return;

        int iOutLackItemCount = 0;

        for (int i = 0; i < field.NeedItem.Count; i++)
        {
            int needItemID = field.NeedItem[i];
            if (needItemID > 0)
            {
                int iNeedItemNum = field.NeedCount[i];
                int iBagRemainingNum = ItemOperate.GetItemNumByItemId((uint)needItemID);

                // Takes what the bag holds, capped at the need, and counts the rest toward the
                // currency cost charged below.
                int iConutDelta = iNeedItemNum;
                if (iNeedItemNum > iBagRemainingNum)
                {
                    iOutLackItemCount += (iNeedItemNum - iBagRemainingNum);
                    iConutDelta = iBagRemainingNum;
                }

                if (iConutDelta > 0)
                {
                    if (!ItemOperate.ModifyItemNum((uint)needItemID, (uint)iConutDelta, false))
                        return;
                }

            }
        }

        int iCostToken = iOutLackItemCount * field.ExchangeNum;

        Player.PlayerBase.ReduceCurrency((CurrencyType)field.ExchangeType, (uint)iCostToken);

        Player.PlayerBase.mTopLv[iExpPropType]++;


        CGExpShop msg = new CGExpShop();
        msg.ClientTime = Player.GetCurServerTime();
        msg.ShopID = (uint)iExpPropType;
        Player.SendMessage(msg);

        Player.PlayerEvent(PLAYER_EVENT.EVENT_PLAYER_ENHANCE, 41, 1, 1);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TOP_LEVEL);

        EventMgr.FireEvent(EventEnum.OnTopLvChange);
    }

    public uint GetTabID(int iType, int iLevel)
    {
        // Type 1 at level 5 gives 200005; the next level's row is the next integer.
        return (uint)((iType + 1) * 100000 + iLevel);
    }

    public bool IsLvMax(int iType, int iLv)
    {
        // Level 0 never counts as max; otherwise max means no row exists for the next level.
        if (iLv > 0)
        {
            uint iTabID = GetTabID(iType, iLv);
            ++iTabID;

            if (Table<ExpShopField>.IsHaveField((int)iTabID))
                return false;
            return true;

        }

        return false;
    }

    public int GetCommandAdd()
    {
        int add = 0;
        // Adds up the commander bonus of each track's current row.
        for (int i = 0; i < 3; ++i)
        {
            int curLv = Player.PlayerBase.mTopLv[i];
            uint tabID = GetTabID(i, curLv);
            add += Table<ExpShopField>.GetField(tabID).AddCommander;
        }
        return add;
    }
}
