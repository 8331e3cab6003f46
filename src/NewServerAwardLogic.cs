/*
 * Tracks and grants the new-server sign-in awards for at most seven configured days. Each day's
 * state comes from two per-player flags: an open flag set by CheckDay and a claimed flag set by
 * GetAward. CheckDay runs when the server day count changes, opens the first unopened day and
 * notifies the server; Update polls it while the game is in the Home or Navigate state. GetAward
 * checks state and bag space, grants the awards locally, sends the claim and marks the day
 * claimed. Day indices are 0-based and table rows are 1-based.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewServerAwardLogic : Singleton<NewServerAwardLogic>
{
    public enum AwardState : int
    {
        eGeted = 0,
        eCanGet = 1,
        eNotOpen = 2,
    }

    private const int mMaxAwardNum = 7;
    /// <summary>
    /// 30*60 = 1800 units of server time between day checks in Update.
    /// </summary>
    private const int mDelayCheckTime = 30*60;
    /// <summary>
    /// Next server time at which Update may run a check; Reset sets it to 0, so the next Update
    /// checks at once.
    /// </summary>
    private long mCurTime;

    public void GetAward(int aiIdx)
    {
        // Captured before the checks and sent with the claim message.
        uint auTime = Player.GetCurServerTime();
        if (GetAwardState(aiIdx) == AwardState.eGeted)
        {
            CommonTip.PushMsg(STRDIC_TYPE.ServerOpenAwardHasGet);
            return;
        }
        if (!CheckBagSpaceForAward(aiIdx))
        {
            return;
        }
        // Grants locally, sends the claim, then sets the claimed flag; a failed bag check returns
        // before any of these steps.
        GiveAwardForAward(aiIdx);
        SendGetAwardMsg(aiIdx, auTime);
        SetGetAwardFlag(aiIdx);
    }
    
    /// <summary>
    /// Closed when no day within GetMaxAwardNum is claimable or unopened, which is also the case
    /// when the table is empty.
    /// </summary>
    public bool IsClose()
    {
        int nNum = GetAwardNumByType(NewServerAwardLogic.AwardState.eCanGet);
        int nNum2 = GetAwardNumByType(NewServerAwardLogic.AwardState.eNotOpen);
        int nTotalNum = nNum + nNum2;
        return (nTotalNum == 0);
    }
    
    public int GetAwardNumByType(NewServerAwardLogic.AwardState aState)
    {
        int nNum = 0;
        for (int i = 0, iMax = GetMaxAwardNum(); i < iMax; ++i)
        {
            if (GetAwardState(i) == aState)
            {
                ++nNum;
            }
        }
        return nNum;
    }
    
    public NewServerAwardLogic.AwardState GetAwardState(int aiIdx)
    {
        MDInfo tMdInfo = GameMD.MD_NEWSERVER_CANGETAWARD_FLAG;
        // The open flag is checked first, so a day whose open flag is 0 reports eNotOpen whatever
        // its claimed flag holds.
        if (0 == Player.PlayerBase.GetPlayerParam(tMdInfo.mIndex, tMdInfo.mStart + aiIdx, 1))
        {
            return AwardState.eNotOpen;
        }
        tMdInfo = GameMD.MD_NEWSERVER_AWARD_FLAG;
        if (0 == Player.PlayerBase.GetPlayerParam(tMdInfo.mIndex, tMdInfo.mStart + aiIdx, 1))
        {
            return AwardState.eCanGet;
        }
        return AwardState.eGeted;
    }

    public void Update()
    {
        long lTime = Player.GetCurServerTime();
        // Example: at time 1000 with mCurTime 0, a check may run and the next one waits until
        // after 2800. The timer advances even outside Home and Navigate, so a check in another
        // state is skipped, not deferred.
        if (lTime > mCurTime)
        {
            mCurTime = lTime + mDelayCheckTime;
            if (GameState.Current.GetName() == "Home" || GameState.Current.GetName() == "Navigate")
            {
                CheckDay();
            }
        }
    }

    public void Reset()
    {
        mCurTime = 0;
    }

    public bool CheckDay()
    {
        int nDay = GameTool.GetDayCount(Player.GetCurServerTime());
        int n = Player.PlayerBase.GetPlayerMD(GameMD.MD_NEWSERVER_AWARD_DAY);
        // The new day is stored before the loop, so a second call on the same day returns false
        // even if no slot was opened.
        if (nDay == n)
        {
            return false;
        }
        Player.PlayerBase.SetPlayerMD(GameMD.MD_NEWSERVER_AWARD_DAY, nDay);
        // Opens only the first unopened slot for each new day, so successive days open slots 0, 1,
        // 2 and so on. The message uses mIdx 255, apart from claim indices, which are index + 1.
        for (int i = 0, maxnum = GetMaxAwardNum(); i < maxnum; ++i)
        {
            MDInfo tMdInfo = GameMD.MD_NEWSERVER_CANGETAWARD_FLAG;
            if (0 == Player.PlayerBase.GetPlayerParam(tMdInfo.mIndex, tMdInfo.mStart + i, 1))
            {
                Player.PlayerBase.SetPlayerParam(tMdInfo.mIndex, tMdInfo.mStart + i, 1, 1);
                Player.SendMessage(new CGNewServerAward() { mIdx = 255, mTime = Player.GetCurServerTime() });
                return true;
            }
        }
        return false;
    }

    public int GetMaxAwardNum()
    {
        // Caps the count at seven: a table with 10 rows gives 7, and one with 4 rows gives 4.
        int nCfgNum = Table<NewServerAwardField>.GetCount();
        if (nCfgNum < mMaxAwardNum)
        {
            return nCfgNum;
        }
        return mMaxAwardNum;
    }

    private void SetGetAwardFlag(int aiIdx)
    {
        MDInfo tMdInfo = GameMD.MD_NEWSERVER_AWARD_FLAG;
        Player.PlayerBase.SetPlayerParam(tMdInfo.mIndex, tMdInfo.mStart + aiIdx, 1, 1);
    }

    private void SendGetAwardMsg(int aiIdx, uint auTime)
    {
        // The server message uses the 1-based day, so index 0 sends 1.
        Player.SendMessage(new CGNewServerAward() { mIdx = (byte)(aiIdx + 1), mTime = auTime });
    }

    /// <summary>
    /// Items are checked together through CanAddItem, and equipment is counted against the free
    /// equipment slots. Entries with a nonpositive id or count are ignored. Money needs no space.
    /// </summary>
    private bool CheckBagSpaceForAward(int aiIdx)
    {
        NewServerAwardField field = Table<NewServerAwardField>.GetField(aiIdx + 1);
        List<ItemArchive> itemList = new List<ItemArchive>();
        for (int i = 0; i < field.mAwardItemTypes.Length; ++i)
        {
            int nItemID = field.mAwardItemTypes[i];
            int nItemNum = field.mAwardItemNums[i];
            if (nItemID <= 0 || nItemNum <= 0)
            {
                continue;
            }
            ItemArchive archive = new ItemArchive();
            archive.mItemId = (uint)nItemID;
            archive.mItemNum = (uint)nItemNum;
            itemList.Add(archive);
        }
        if (itemList.Count > 0 && !ItemOperate.CanAddItem(itemList))
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return false;
        }

        int nCanAddEquipCount = ItemOperate.GetCanAddEquipCount();
        int nNeedNum = 0;
        for (int i = 0; i < field.mAwardEquipTypes.Length; ++i)
        {
            int nItemID = field.mAwardEquipTypes[i];
            if (nItemID <= 0)
            {
                continue;
            }
            ++nNeedNum;
        }
        if (nNeedNum > 0 && nCanAddEquipCount < nNeedNum)
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return false;
        }
        return true;
    }

    private bool GiveAwardForAward(int aiIdx)
    {
        NewServerAwardField field = Table<NewServerAwardField>.GetField(aiIdx + 1);
        PublicReward.AddBegin();
        CostAndGetTipDataList list = new CostAndGetTipDataList();
        list.Clear();
        for (int i = 0; i < field.mAwardMoneyTypes.Length; ++i)
        {
            // Only negative money types are skipped, so type 0 is granted; items and equipment
            // need positive ids.
            if (field.mAwardMoneyTypes[i] < 0 || field.mAwardMoneyNums[i] <= 0)
            {
                continue;
            }
            PublicReward.AddItem(TopUpAwardType.eMoney, (int)field.mAwardMoneyTypes[i], field.mAwardMoneyNums[i]);
            AddMoney(field.mAwardMoneyTypes[i], field.mAwardMoneyNums[i]);
            list.AddMoney((CurrencyType)field.mAwardMoneyTypes[i], (uint)field.mAwardMoneyNums[i]);
        }
        for (int i = 0; i < field.mAwardItemTypes.Length; ++i)
        {
            if (field.mAwardItemTypes[i] <= 0 || field.mAwardItemNums[i] <= 0)
            {
                continue;
            }
            // Items and equipment go into the reward popup only when the add succeeds, while money
            // is always listed.
            if(ItemOperate.AddNewItem((uint)field.mAwardItemTypes[i], (uint)field.mAwardItemNums[i]))
            {
                PublicReward.AddItem(TopUpAwardType.eItem, (int)field.mAwardItemTypes[i], field.mAwardItemNums[i]);
                list.AddItem(field.mAwardItemTypes[i], (uint)field.mAwardItemNums[i]);
            }
        }
        for (int i = 0; i < field.mAwardEquipTypes.Length; ++i)
        {
            if (field.mAwardEquipTypes[i] <= 0)
            {
                continue;
            }
            if(ItemOperate.AddNewEquip((uint)field.mAwardEquipTypes[i]) != null)
            {
                PublicReward.AddItem(TopUpAwardType.eEquip, (int)field.mAwardEquipTypes[i], 1);
                list.AddEquip(field.mAwardEquipTypes[i], 1);
            }
        }
        
        PublicReward.Show();
        return true;
    }

    private void AddMoney(int mCurrencyType, int mCurrencyNum)
    {
        // Currency type 5 goes through PhysicalInterface.AddPhy instead of the player's currency
        // store.
        if (mCurrencyType == 5)//体力
        {
            PhysicalInterface.AddPhy(mCurrencyNum);
        }
        else
        {
            Player.PlayerBase.AddCurrency((CurrencyType)mCurrencyType, (uint)mCurrencyNum);
        }
    }
}
