
/// <summary>
/// 逻辑层的升级奖励操作
/// </summary>
public class LvUpAwardMgr
{
    /// <summary>
    /// Created on first access through Instance.
    /// </summary>
    private static LvUpAwardMgr mInst = null;
    public static LvUpAwardMgr Instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = new LvUpAwardMgr();
            }

            return mInst;
        }
    }

    /// <summary>
    /// 升级后调用
    /// </summary>
    /// <param name="iLevel"></param>
    public void ProcLvUpAward(int iLevel)
    {
        // Nothing is granted unless the level is reached and its flag is set. The byte cast keeps
        // only the low 8 bits of the level.
        bool bisFlag = CheckAward(iLevel);
        if (bisFlag)
        {
            // GiveAward clears the flag before the reward popup, the server message and the UI
            // event follow.
            GiveAward(iLevel);

            PublicReward.Show();

            Player.SendMessage(new CGLvUpAward() { Level = (byte)iLevel});

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_LVUPAWARD);

            //向ui层发送消息
            EventMgr.FireEvent(EventEnum.OnLvUpAwardSucc, new object[0]);
        }
    }

    /// <summary>
    /// 检验是否有奖励
    /// </summary>
    /// <param name="reqLevel"></param>
    /// <returns></returns>
    public bool CheckAward(int reqLevel)
    {
        int sCurLevel = Player.PlayerBase.muLevel;

        // Levels above the player's current level are never claimable, whatever their flag says.
        if (reqLevel > sCurLevel)
        {
            return false;
        }

        bool bisFlag = GetAwardMD(reqLevel);
        return bisFlag;
    }

    private bool GetAwardMD(int reqLevel)
    {
        int nPos = 0;
        int iFact = 0;
        // Levels 0–31 use bit reqLevel of FLAG_1. Higher levels use reqLevel % 32 of FLAG_2, so 40
        // reads bit 8, and 72 reads that same bit.
        if (reqLevel < 32)
        {
            nPos = reqLevel;

            MDInfo info = new MDInfo(GameMD.MD_LVUP_AWARD_FLAG_1.mIndex, nPos, 1);
            //!  奖励标志，0为不可领取，1为可领取
            iFact = Player.PlayerBase.GetPlayerMD(info);
        }
        else
        {
            nPos = reqLevel % 32;

            MDInfo info = new MDInfo(GameMD.MD_LVUP_AWARD_FLAG_2.mIndex, nPos, 1);
            //!  奖励标志，0为不可领取，1为可领取
            iFact = Player.PlayerBase.GetPlayerMD(info);
        }


        // Any positive stored value counts as claimable.
        return iFact > 0;
    }

    /// <summary>
    /// 设置升级奖励标志
    /// </summary>
    public void SetAward(int iLevel, bool enableAward)
    {
        int nPos = 0;
        int nFactV = 0;

        // Writes 1 or 0 into the same slot GetAwardMD reads, so both must keep the same
        // level-to-bit mapping.
        if (enableAward)
        {
            nFactV = 1;
        }
        if (iLevel < 32)
        {
            nPos = iLevel;

            MDInfo info = new MDInfo(GameMD.MD_LVUP_AWARD_FLAG_1.mIndex, nPos, 1);
            Player.PlayerBase.SetPlayerMD(info, nFactV);
        }
        else
        {
            nPos = iLevel % 32;

            MDInfo info = new MDInfo(GameMD.MD_LVUP_AWARD_FLAG_2.mIndex, nPos, 1);
            Player.PlayerBase.SetPlayerMD(info, nFactV);
        }
    }


    private void GiveAward(int iLevel)
    {
        //！  判断是否存在
        bool bIsExist = Table<LvUpAwardField>.IsHaveField(iLevel);
        // Without a table row the flag is left untouched and nothing is given.
        if (bIsExist == false)
        {
            return;
        }

        // The flag is cleared before any item is granted, and stays cleared even if an item add
        // below fails.
        SetAward(iLevel, false);

        //!  奖励类型，0为金钱，1为道具，2为装备
        LvUpAwardField field = Table<LvUpAwardField>.GetField(iLevel);
		CostAndGetTipDataList lTipList = new CostAndGetTipDataList();
        lTipList.Clear();
		
		// AddBegin and AddEnd bracket the entries; ProcLvUpAward shows the popup after this
		// returns.
		PublicReward.AddBegin();
        foreach (LvUpAwardInfo itemInfo in field.m_Award)
        {
            if (itemInfo == null)
            {
                continue;
            }
            // Type 0 treats m_uItemType as a CurrencyType. The currency and tip are always added,
            // but the popup entry only when the count is positive.
            if (itemInfo.m_uType == 0)
            {
                //!  元宝、金币、绑元

                Player.PlayerBase.AddCurrency((CurrencyType)(int)itemInfo.m_uItemType, itemInfo.m_uItemCount);
                if (itemInfo.m_uItemCount > 0)
                {
                    PublicReward.AddItem(TopUpAwardType.eMoney, (int)itemInfo.m_uItemType, (int)itemInfo.m_uItemCount);
                }
                lTipList.AddMoney((CurrencyType)(int)itemInfo.m_uItemType, itemInfo.m_uItemCount);
            }
            else if (itemInfo.m_uType == 1 || itemInfo.m_uType == 3 || itemInfo.m_uType == 4)
            {
                //!  道具
                if (ItemOperate.AddNewItem(itemInfo.m_uItemType, itemInfo.m_uItemCount))
                {
                    PublicReward.AddItem(TopUpAwardType.eItem, (int)itemInfo.m_uItemType, (int)itemInfo.m_uItemCount);
                    lTipList.AddItem((int)itemInfo.m_uItemType, itemInfo.m_uItemCount);
                }
                
            }
            else if (itemInfo.m_uType == 2)
            {
                //!  装备
                if (ItemOperate.AddNewEquip(itemInfo.m_uItemType) != null)
                {
                    PublicReward.AddItem(TopUpAwardType.eEquip, (int)itemInfo.m_uItemType, 1);
                    lTipList.AddEquip((int)itemInfo.m_uItemType);
                }
            }
        }
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LvAward, lTipList);
		PublicReward.AddEnd();
    }
    /// <summary>
    /// 判断是否有奖励可领取
    /// </summary>
    /// <returns></returns>
    public bool HasAward()
    {
        bool bHasAward = false;

        foreach (LvUpAwardField lvField in Table<LvUpAwardField>.GetElemAt())
        {
            // Uses |= rather than an early return, so CheckAward runs for every row.
            bHasAward |= CheckAward(lvField.mID);
        }

        return bHasAward;
    }

    /// <summary>
    /// 获得剩余奖励数目
    /// </summary>
    /// <returns></returns>
    public int GetAwardCount()
    {
        int awardCount = 0;

        foreach (LvUpAwardField lvField in Table<LvUpAwardField>.GetElemAt())
        {
            // Counts claimable rows with the same test as HasAward, so HasAward is true exactly
            // when this is above zero.
            if (CheckAward(lvField.mID))
            {
                ++awardCount;
            }
        }

        return awardCount;
    }

    public bool CheckBagFull(int id)
    {
        LvUpAwardField field = Table<LvUpAwardField>.GetField(id);

        int awardEquipCount = 0;
        //普通物品
        int awardItemCount = 0;
        //日常任务道具
        int awardDailyItemCount = 0;
        //主线任务道具
        int awardMainItemCount = 0;

        foreach (LvUpAwardInfo itemInfo in field.m_Award)
        {
            if (itemInfo == null)
            {
                continue;
            }
            // An item needs a slot only when the player holds none of that id; each equipment
            // entry always needs one.
            if (itemInfo.m_uType == 1)
            {//普通物品
                if (ItemOperate.GetItemNumByItemId(itemInfo.m_uItemType) <= 0)
                    ++awardItemCount;
            }
            else if (itemInfo.m_uType == 3)
            {//主线任务道具
                if (ItemOperate.GetItemNumByItemId(itemInfo.m_uItemType) <= 0)
                    ++awardMainItemCount;
            }
            else if (itemInfo.m_uType == 4)
            {//日常任务道具
                if (ItemOperate.GetItemNumByItemId(itemInfo.m_uItemType) <= 0)
                    ++awardDailyItemCount;
            }
            else if (itemInfo.m_uType == 2)
            {//装备
                ++awardEquipCount;
            }
        }

        int equipSpace = ItemOperate.GetPackageSpace(0);
        int itemSpace = ItemOperate.GetPackageSpace(1);
        int mainSpace = ItemOperate.GetPackageSpace(2);
        int dailySpace = ItemOperate.GetPackageSpace(3);

        // True means at least one package lacks room. Indices 0–3 are compared against equipment,
        // item, main-quest and daily-quest needs.
        if (equipSpace < awardEquipCount || itemSpace < awardItemCount || mainSpace < awardMainItemCount || dailySpace < awardDailyItemCount)
        {
            return true;
        }

        return false;
    }
}
