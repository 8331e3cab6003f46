/*
 * Grants the once-per-day VIP gift to players whose VIP level is above zero. ProcessGetVipAward is
 * the entry point: it checks eligibility, checks bag space for the configured items and equipment,
 * grants money, items and equipment inside a PublicReward batch, notifies the server, records the
 * claim day and then shows the rewards. The claim record is a day count from GameTool.GetDayCount
 * kept in the player param MD_VIP_DAY_AWARD, so the gift becomes claimable again once the day
 * count advances. Reward contents come from the VipInfoField row keyed by the player's VIP level
 * at claim time.
 */
using System.Collections.Generic;

/// <summary>
/// Vip每日礼包领取逻辑
/// </summary>
public class VipDayAwardLogic : Singleton<VipDayAwardLogic>
{
    /// <summary>
    /// 是否可以领取奖励(时间限制)
    /// </summary>
    /// <returns></returns>
    public bool IsCanGetAward()
    {
        // A VIP level of zero or below never qualifies, whatever day was last recorded.
        int playerVipLv = Player.GetVIPLevel();
        if (playerVipLv <= 0)
        {
            return false;
        }
        // Server time is used rather than the local clock, so the daily boundary follows
        // GameTool.GetDayCount on server time.
        uint curTimeAward = Player.GetCurServerTime();
        if (!IsAwardNotGeted(curTimeAward))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 处理领取逻辑
    /// </summary>
    /// <returns></returns>
    public bool ProcessGetVipAward()
    {
        // Eligibility is checked again here, so callers may call this directly; a false return
        // leaves nothing changed.
        if (!IsCanGetAward())
        {
            return false;
        }
        int playerVipLv = Player.GetVIPLevel();
        // Bag space is checked before anything is granted; on failure a tip has already been
        // pushed and no state has changed.
        if (!CheckBagSpaceForVipAward(playerVipLv))
        {
            return false;
        }
        // AddBegin and AddEnd collect every PublicReward.AddItem made while granting, and Show
        // later displays them as one batch.
        PublicReward.AddBegin();
        GiveAwardForVipAward(playerVipLv);
        PublicReward.AddEnd();
        // The time is read once and passed to both the server message and the local record, so
        // both refer to the same instant and the same day count.
        uint curTimeAward = Player.GetCurServerTime();
        SendGetAwardMsg(curTimeAward);
        // The claim is recorded only after granting; without this step IsAwardNotGeted would stay
        // true and the gift could be claimed again the same day.
        SetAwardGetedTime(curTimeAward);
        PublicReward.Show();
        // Listeners such as WonderfulAwardUI.RefreshTabBtnState react to this event.
        EventMgr.FireEvent(EventEnum.UpdateWonderfulAward);
        return true;
    }

    /// <summary>
    /// 今日是否未领取vip每日礼包
    /// </summary>
    /// <param name="auTime"></param>
    /// <returns></returns>
    private bool IsAwardNotGeted(uint auTime)
    {
        // Compares day counts, not raw timestamps: if the stored day is 100, a claim on day 100
        // returns false and a claim on day 101 returns true.
        int curDayCount = GameTool.GetDayCount(auTime);

        MDInfo mdInfo = GameMD.MD_VIP_DAY_AWARD;
        int lastGetDayCount = Player.PlayerBase.GetPlayerParam(mdInfo);
        if (curDayCount > lastGetDayCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置领取vip每日礼包记录
    /// </summary>
    /// <param name="auTime"></param>
    private void SetAwardGetedTime(uint auTime)
    {
        int curDayCount = GameTool.GetDayCount(auTime);

        MDInfo mdInfo = GameMD.MD_VIP_DAY_AWARD;
        // The day count is stored, not the timestamp, which is the value IsAwardNotGeted compares
        // against.
        Player.PlayerBase.SetPlayerParam(mdInfo, (uint)curDayCount);
    }

    /// <summary>
    /// 发送领取每日VIP礼包消息
    /// </summary>
    /// <param name="auTime"></param>
    private void SendGetAwardMsg(uint auTime)
    {
        CGVipDayAward msg = new CGVipDayAward();//每日VIP礼包领取消息
        msg.SendTime = auTime;//当前时间
        // The server message is sent first, and then a logic log entry for LOGIC_VIPDAYAWARD.
        Player.SendMessage(msg);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_VIPDAYAWARD);
    }

    /// <summary>
    /// 检查是否有足够的背包空间来添加VIP每日礼包物品
    /// </summary>
    /// <param name="aiVipLv"></param>
    /// <returns></returns>
    private bool CheckBagSpaceForVipAward(int aiVipLv)
    {
        VipInfoField vif = Table<VipInfoField>.GetField(aiVipLv);

        //检查是否有足够的背包空间放置道具
        List<ItemArchive> itemArchiveList = new List<ItemArchive>();
        // mVipAwardItemType and mVipAwardItemNum are parallel arrays read by the same index, so
        // the count array must be at least as long as the type array.
        for (int i = 0; i < vif.mVipAwardItemType.Length; i++)
        {
            int itemType = vif.mVipAwardItemType[i];
            int itemNum = vif.mVipAwardItemNum[i];
            // Entries with a non-positive type or count are skipped, matching the filter used when
            // the items are granted.
            if ((itemType > 0) && (itemNum > 0))
            {
                ItemArchive itemArchive = new ItemArchive();
                itemArchive.mItemId = (uint)itemType;
                itemArchive.mItemNum = (uint)itemNum;
                itemArchiveList.Add(itemArchive);
            }
        }
        // With no configured items, the CanAddItem call is skipped entirely.
        if (itemArchiveList.Count > 0)
        {
            if (!ItemOperate.CanAddItem(itemArchiveList))
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
                return false;
            }
        }
        
        //检查是否有足够的背包空间放置装备
        int curEquipSpaceCount = ItemOperate.GetCanAddEquipCount();
        int mNeedSpaceCount = 0;
        for (int j = 0; j < vif.mVipAwardEquipType.Length; j++)
        {
            int equipType = vif.mVipAwardEquipType[j];
            if (equipType > 0)
            {
                mNeedSpaceCount++;
            }
        }
        if ((mNeedSpaceCount > 0) && (curEquipSpaceCount < mNeedSpaceCount))
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 根据玩家VIP等级给玩家加物品(根据的是获取奖励时的VIP等级)
    /// </summary>
    /// <param name="aiVipLv"></param>
    /// <returns></returns>
    private bool GiveAwardForVipAward(int aiVipLv)
    {
        VipInfoField vif = Table<VipInfoField>.GetField(aiVipLv);
        CostAndGetTipDataList attachLogTip = new CostAndGetTipDataList();
        attachLogTip.Clear();
        //加钱
        for (int i = 0; i < vif.mVipAwardMoneyType.Length; i++)
        {
            // Money accepts type 0 (>= 0) but needs a positive amount; money is not part of the
            // bag-space check.
            if ((vif.mVipAwardMoneyType[i] >= 0) && (vif.mVipAwardMoneyNum[i] > 0))
            {
                AddMoney(vif.mVipAwardMoneyType[i], vif.mVipAwardMoneyNum[i]);
                attachLogTip.AddMoney((CurrencyType)vif.mVipAwardMoneyType[i], (uint)vif.mVipAwardMoneyNum[i]);
                PublicReward.AddItem(TopUpAwardType.eMoney, vif.mVipAwardMoneyType[i], vif.mVipAwardMoneyNum[i]);
            }
        }
        //加物品
        for (int i = 0; i < vif.mVipAwardItemType.Length; i++)
        {
            if ((vif.mVipAwardItemType[i] > 0) && (vif.mVipAwardItemNum[i] > 0))
            {
                // Only items that were actually added are written to the tip log and the reward
                // display.
                if (ItemOperate.AddNewItem((uint)vif.mVipAwardItemType[i], (uint)vif.mVipAwardItemNum[i]))
                {
                    attachLogTip.AddItem(vif.mVipAwardItemType[i], (uint)vif.mVipAwardItemNum[i]);
                    PublicReward.AddItem(TopUpAwardType.eItem, vif.mVipAwardItemType[i], vif.mVipAwardItemNum[i]);
                }
            }
        }
        //加装备
        for (int i = 0; i < vif.mVipAwardEquipType.Length; i++)
        {
            if (vif.mVipAwardEquipType[i] > 0)
            {
                // A non-null result means the equipment was created; each piece is shown with a
                // count of 1.
                if (ItemOperate.AddNewEquip((uint)vif.mVipAwardEquipType[i]) != null)
                {
                    attachLogTip.AddEquip(vif.mVipAwardEquipType[i]);
                    PublicReward.AddItem(TopUpAwardType.eEquip, vif.mVipAwardEquipType[i], 1);
                }
            }
        }
        // One combined tip covering everything gained is pushed after all three loops have run.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_VipDayAward, attachLogTip);
        // Always returns true; ProcessGetVipAward ignores the result.
        return true;
    }

    /// <summary>
    /// 增加玩家货币数量
    /// </summary>
    /// <param name="mCurrencyType"></param>
    /// <param name="mCurrencyNum"></param>
    private void AddMoney(int mCurrencyType, int mCurrencyNum)
    {
        //除了体力是另加(走的接口),其余都是玩家自身的货币
        if (mCurrencyType == (int)CurrencyType.PHYSICAL)
        {
            PhysicalInterface.AddPhy(mCurrencyNum);
        }
        else
        {
            // The int amount is cast to uint; callers only pass amounts that are greater than
            // zero.
            Player.PlayerBase.AddCurrency((CurrencyType)mCurrencyType, (uint)mCurrencyNum);
        }
    }
}
