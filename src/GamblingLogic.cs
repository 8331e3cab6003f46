/*
 * Runs the client side of a time-limited gambling event: single and ten-draw pulls, a daily free
 * allowance, and exchanging event currency for items, equipment or troops. Progress is kept in
 * player parameters: the end time of the event the data belongs to, a day count, the free pulls
 * used today, and per-pool flags. CheckOverTime has to run before a pull so a new event wipes old
 * data and a new day resets the free count. Pulls go through a currency command whose callback
 * rolls reward pools, grants rewards and sends a CGGambling message with an operation code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamblingLogic : Singleton<GamblingLogic> 
{
    /// <summary>
    /// Row id in the GamblingField table, used by every table lookup in this class and in
    /// GamblingUI.
    /// </summary>
    public const int GamblingId = 1;            //Gambling 为1

    public bool IsOpen()
    {
        int iWorldid = Player.PlayerBase.muWorldId;
        bool bRet = FunOpenDateField.IsOpen(iWorldid, FunOpenDateField.FunType.eGambling, Player.GetCurServerTime());

        return bRet;
    }

    public void GetBeginTime(out int aiYear, out int aiMonth, out int aiDay)
    {
        FunOpenDateField pCfg = GetFunOpenCfg();
        // Config times are read as packed decimal dates and split by GetYearMonthDayByTime.
        uint uTime =(uint)pCfg.miBeginTime;
        GetYearMonthDayByTime(uTime, out aiYear, out aiMonth, out aiDay);
    }

    public void GetEndTime(out int aiYear, out int aiMonth, out int aiDay)
    {
        FunOpenDateField pCfg = GetFunOpenCfg();
        uint uTime = (uint)pCfg.miEndTime;
        GetYearMonthDayByTime(uTime, out aiYear, out aiMonth, out aiDay);
    }

    /// <summary>
    /// Can go below zero if the stored free count exceeds the daily allowance; callers only test
    /// whether it is above zero.
    /// </summary>
    public int GetRemainFreeTime()
    {
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingId);
        int iTotalCount = pCfg.miFreeTimePerDay;
        int iCurCount = GetFreeTime();
       
        int iRemainCount = iTotalCount - iCurCount;
        return iRemainCount;
    }

    /// <summary>
    /// The stored over-time identifies the event the saved data belongs to. If it differs from the
    /// configured end time (a stored 0 on first use, for example), everything is cleared and tagged
    /// with the new end time and today's day count. Otherwise the free count is reset only when
    /// GameTool.GetDayCount gives a different day from the stored one. Does nothing while the event
    /// is closed.
    /// </summary>
    public void CheckOverTime(uint auTime)
    {
        if (!IsOpen()) return;
        FunOpenDateField pCfg = GetFunOpenCfg();
        uint uEndTime = (uint)pCfg.miEndTime;
        uint uOverTime = (uint)GetOverTime();

        if (uOverTime != uEndTime)      //发生变化"新的活动开始
        {
            ClearAllData(auTime);     

            SetOverTime((int)uEndTime);
            int iDayCount = GameTool.GetDayCount(auTime);
            SetDayCount(iDayCount);
        }
        else                            //未发生变化
        {
            int iLastDayCount = GetDayCount();
            int iCurDayCount = GameTool.GetDayCount(auTime);
            if (iLastDayCount != iCurDayCount)  //新的日期
            {
                SetDayCount(iCurDayCount);
                SetFreeTime(0);
            }
        }
    }

    public bool Gambling1()
    {
        uint auTime = Player.GetCurServerTime();
        if (!IsOpen())
        {
            CommonTip.PushMsg(STRDIC_TYPE.TopUp_ActivityEnd);
            return false;
        }
        // Runs after the open check and before the free count is read, so a day change is applied
        // before deciding whether this pull is free.
        CheckOverTime(auTime); 

        int iRemainCount = GetRemainFreeTime();
        // A free pull skips payment and calls the callback directly, using the same argument
        // layout as the paid path, so the callback can read the time from argument 0 either way.
        if (iRemainCount > 0)
        {
            CommonCurrencyCmd pCmd = new CommonCurrencyCmd();
            pCmd.SetArgs(CallbackGambling1, auTime);
            CallbackGambling1(pCmd);
            return true;
        }
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingId);
        int iCost = (int)pCfg.miCostMoney1;
        // Paid pull: costs miCostMoney1 in TOKEN, with CallbackGambling1 registered on the
        // command. A true result means the request was issued; the draw itself runs in the
        // callback.
        CommonCurrencyCmd pCmd2 = new CommonCurrencyCmd();
        pCmd2.SetType(CurrencyLogicType.CULOGIC_GAMBLING_1);
        pCmd2.SetArgs(CallbackGambling1, auTime);
        pCmd2.AddCost(CurrencyType.TOKEN, (uint)iCost);
        CurrencyExProxy.UseCurrency(pCmd2);

        return true;
    }

    /// <summary>
    /// Always paid; ten pulls have no free path.
    /// </summary>
    public bool Gambling10()
    {
        uint auTime = Player.GetCurServerTime();
        if (!IsOpen())
        {
            CommonTip.PushMsg(STRDIC_TYPE.TopUp_ActivityEnd);
            return false;
        }
        CheckOverTime(auTime); 

        GamblingField pCfg = Table<GamblingField>.GetField(GamblingId);
        int iCost = (int)pCfg.miCostMoney10;
        CommonCurrencyCmd pCmd = new CommonCurrencyCmd();
        pCmd.SetType(CurrencyLogicType.CULOGIC_GAMBLING_10);
        pCmd.SetArgs(CallbackGambling10, auTime);
        pCmd.AddCost(CurrencyType.TOKEN, (uint)iCost);
        CurrencyExProxy.UseCurrency(pCmd);

        return true;
    }

    /// <summary>
    /// aiType indexes miCombiningIDs to choose the exchange recipe. The player's whole balance of
    /// the needed currency is converted in as many batches as it allows: with 25 held and 10
    /// needed, iCanGetCount is 2, twice miTargetNum targets are granted, and the balance becomes 5.
    /// Target type 1 grants items, 2 equipment one piece at a time, and 3 troops. Any other type
    /// returns false before currency is taken. Space is checked before granting, and currency is
    /// deducted after granting.
    /// </summary>
    public bool Combining(int aiType)
    {
        uint auTime = Player.GetCurServerTime();
        if (!IsOpen())
        {
            CommonTip.PushMsg(STRDIC_TYPE.TopUp_ActivityEnd);
            return false;
        }

        int iCombingId = 0;
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingId);
        iCombingId = pCfg.miCombiningIDs[aiType];

        GamblingCombiningField pCombingCfg = Table<GamblingCombiningField>.GetField(iCombingId);

        int iNeedMoneyType = pCombingCfg.miNeedMoneyType;
        int iNeedMoneyNum = pCombingCfg.miNeedMoneyNum;
        int iTargetType = pCombingCfg.miTargetType;
        int iTargetId = pCombingCfg.miTargetID;
        int iTargetNum = pCombingCfg.miTargetNum;

        //钱是否足够
        int iTotalCount = (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)iNeedMoneyType);
        // Integer division, so a remainder smaller than one batch stays with the player.
        int iCanGetCount = iTotalCount / iNeedMoneyNum;
        if (iCanGetCount == 0)          //钱不够
        {
            CommonTip.PushMsg(STRDIC_TYPE.GamblingCombinNeedNotEnough);
            return false;
        }

        string strTip = StrDicField.GetStr(STRDIC_TYPE.GamblingCombining);
        string strName = string.Empty;
        int iAddCount = iTargetNum * iCanGetCount;
        if (iTargetType == 1)    //道具
        {
            if (!ItemOperate.CanAddItem((uint)iTargetId, (uint)(iTargetNum * iCanGetCount)))        //合成后空间大小是否满足GamblingCombinNeedMoreSpace
            {
                CommonTip.PushMsg(STRDIC_TYPE.GamblingCombinNeedMoreSpace);
                return false;
            }
            ItemOperate.AddNewItem((uint)iTargetId, (uint)(iTargetNum * iCanGetCount));
            ItemField pItem = Table<ItemField>.GetField(iTargetId);
            strName = pItem.mItemName;
        }
        else if (iTargetType == 2)
        {
            int iAddFrame = iTargetNum * iCanGetCount;
            if (ItemOperate.GetCanAddEquipCount() < iAddFrame)
            {
                CommonTip.PushMsg(STRDIC_TYPE.GamblingCombinNeedMoreSpace);
                return false;
            }
            for (int i = 0; i < iAddFrame; i++)
            {
                ItemOperate.AddNewEquip((uint)iTargetId);
            }
            EquipField pStEquip = Table<EquipField>.GetField(iTargetId);
            strName = pStEquip.mEquipName;
        }
        else if (iTargetType == 3)
        {
            TroopInterface.AddPlayerTroops((uint)iTargetId, (uint)(iTargetNum * iCanGetCount));
            // The display name comes from the ChildShipField row at iTargetId * 100 + 1.
            ChildShipField pChild = Table<ChildShipField>.GetField(iTargetId * 100 + 1);
            strName = pChild.mName;
        }
        else
        {
            return false;
        }
        Player.PlayerBase.SetCurrency((CurrencyType)iNeedMoneyType, (uint)(iTotalCount - iNeedMoneyNum * iCanGetCount));

        CGGambling pMsg = new CGGambling();
        pMsg.SendTime = auTime;

        // Recipe 0 is reported with operation code 4 and every other recipe with 5.
        if (aiType == 0)
        {
            pMsg.OpType = 4;
        }
        else
        {
            pMsg.OpType = 5; 
        }
        Player.SendMessage(pMsg);

        strTip = string.Format(strTip, strName, iAddCount);

        CommonTip.PushMsg(strTip);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACHIEVEMENT);

        PlatformUtil.TrackEventWithLabel("Gambling", "Combin" + aiType);
        return true;
    }

    /// <summary>
    /// Runs after the free or the paid path of Gambling1. Rolls one pool, then chooses the code: 2
    /// by default, or 1 when free pulls remain, in which case the used count goes up by one. On the
    /// free path GetRemainFreeTime is still above zero here, so that pull is sent as 1 and counted.
    /// </summary>
    void CallbackGambling1(CommonCurrencyCmd cmd)
    {
        uint auTime = cmd.GetArg<uint>(0);
        GamblingTake(1);   

        CGGambling pMsg = new CGGambling();

        pMsg.SendTime = auTime;
        pMsg.OpType = 2; 
        if (GetRemainFreeTime() > 0)        //免费
        {
            pMsg.OpType = 1;
            SetFreeTime(GetFreeTime() + 1);
        }
        Player.SendMessage(pMsg);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GAMBLING_TAKE);

        PlatformUtil.TrackEventWithLabel("Gambling", "Gambling1");
    }

    /// <summary>
    /// Rolls ten pools and always sends code 3; the free count is left unchanged.
    /// </summary>
    void CallbackGambling10(CommonCurrencyCmd cmd)
    {
        uint auTime = cmd.GetArg<uint>(0);
        GamblingTake(10);      

        CGGambling pMsg = new CGGambling();
        
        pMsg.SendTime = auTime;
        pMsg.OpType = 3;
        Player.SendMessage(pMsg);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GAMBLING_TAKE);
        
        PlatformUtil.TrackEventWithLabel("Gambling", "Gambling10");

    }

    /// <summary>
    /// Picks liNum pool ids, grants them through PlayerInterface.AddAwardPool and pushes the gain
    /// tip. Each reward is then listed in the PublicReward popup between AddBegin and AddEnd.
    /// Commander rewards are checked first; otherwise award type 1 is equipment, 2 an item with its
    /// count, and 0 money with its amount.
    /// </summary>
    void GamblingTake(int liNum)
    {
        List<uint> listPoolId = GetPoolIDs(liNum);
        CostAndGetTipDataList pCostAndGetTip = new CostAndGetTipDataList();
        pCostAndGetTip.Clear();
        AddAwardResultList pList = PlayerInterface.AddAwardPool(listPoolId, liNum, 0, pCostAndGetTip, false);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Gambling, pCostAndGetTip);
        PublicReward.AddBegin();
        for (int i = 0; i < pList.Count; i++)
        {
            if (pList[i].mbCommander)
            {
                PublicReward.AddItem(TopUpAwardType.eCommander, (int)pList[i].mCmdArchive.muCommanderType, 0);
            }
            else if (pList[i].mAwdField.miAwardType == 1)
            {
                PublicReward.AddItem(TopUpAwardType.eEquip, pList[i].mAwdField.miType, 0);
            }
            else if (pList[i].mAwdField.miAwardType == 2)
            {
                PublicReward.AddItem(TopUpAwardType.eItem, pList[i].mAwdField.miType, pList[i].mAwdField.miNum);
            }
            else if (pList[i].mAwdField.miAwardType == 0)
            {
                PublicReward.AddItem(TopUpAwardType.eMoney, pList[i].mAwdField.miType, pList[i].mAwdField.miNum);
            }
        }
        PublicReward.AddEnd();
        PublicReward.Show();
    }

    /// <summary>
    /// Draws without repetition from pools whose flag is still 0, flagging each drawn pool so later
    /// pulls in the same event skip it. Once none are left, the remaining picks use the fallback
    /// miPoolID. With 5 pools, 2 of them flagged, and liNum 10, three random unflagged pools are
    /// returned, followed by seven copies of miPoolID. Flags are cleared only by ClearAllData.
    /// </summary>
    List<uint> GetPoolIDs(int liNum)
    {
        List<uint> listRet = new List<uint>();
        listRet.Clear();
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingId);
        int iTotalNum = pCfg.mPoolIDs.Length;
        List<int> listIdx = new List<int>();
        listIdx.Clear();
        for (int i = 0; i < iTotalNum; i++)
        {
            int iFlag = GetFlag(i);
            if (iFlag > 0) continue;
            listIdx.Add(i);
        }
        while (true)
        {
            if (listIdx.Count == 0) break;
            if (listRet.Count >= liNum) break;

            // Picks a position between 0 and listIdx.Count - 1. Removing the chosen index
            // afterwards keeps the picks distinct.
            int iRanIdx = (int)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, listIdx.Count - 1);

            int iIdx = listIdx[iRanIdx];
            listIdx.Remove(iIdx);

            SetFlag(iIdx, 1);
            int iPoolId = pCfg.mPoolIDs[iIdx];
            listRet.Add((uint)iPoolId);
        }

        int iFinalId = pCfg.miPoolID;
        for (int i = listRet.Count; i < liNum; i++)
        {
            listRet.Add((uint)iFinalId);
        }

        return listRet;
    }

    void GetYearMonthDayByTime(uint auTime, out int aiYear, out int aiMonth, out int aiDay)
    {
        // Splits a packed decimal date: 240315 gives year 24, month 3, day 15.
        aiYear = (int)(auTime / 10000);
        aiMonth = (int)(auTime % 10000) / 100;
        aiDay = (int)(auTime % 100);
    }

    FunOpenDateField GetFunOpenCfg()
    {
        int iWorldid = Player.PlayerBase.muWorldId;
        FunOpenDateField pCfg = FunOpenDateField.Get(iWorldid, FunOpenDateField.FunType.eGambling);
        return pCfg;
    }

    /// <summary>
    /// The CGGambling message with code 0 and the achievement refresh are sent only when there was
    /// something to clear: a stored over-time or a non-zero balance of either event currency. The
    /// check comes before the resets, because afterwards every one of these values is 0. Both event
    /// currencies, the day count, the over-time, the free count and all pool flags are then set to
    /// 0.
    /// </summary>
    void ClearAllData(uint auTime)
    {
        bool bIsSedMsg = GetOverTime() > 0;
        if (!bIsSedMsg)
        {
            bIsSedMsg = Player.PlayerBase.GetCurrencyCount(CurrencyType.GAMBLINGMONEY1) != 0;
        }
        if (!bIsSedMsg)
        {
            bIsSedMsg = Player.PlayerBase.GetCurrencyCount(CurrencyType.GAMBLINGMONEY2) != 0;
        }
        Player.PlayerBase.SetCurrency(CurrencyType.GAMBLINGMONEY1, 0);
        Player.PlayerBase.SetCurrency(CurrencyType.GAMBLINGMONEY2, 0);
        SetDayCount(0);
        SetOverTime(0);
        SetFreeTime(0);
        SetFlag(0);
        if (bIsSedMsg)
        {
            Player.SendMessage(new CGGambling() { OpType = 0, SendTime = auTime });

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACHIEVEMENT);
        }
    }

    /// <summary>
    /// Builds the same packed form from a server timestamp in the server time zone, keeping two
    /// year digits: year 24, month 3, day 15 gives 240315.
    /// </summary>
    uint GetCurDate(uint uTime)
    {
        DateTime cTime = GameTool.ConvertTime(uTime, Player.GetCurServerTimeZone());

        int iYear = cTime.Year % 100;
        int iMonth = cTime.Month;
        int iDay = cTime.Day;
        return (uint)(iYear * 10000 + iMonth * 100 + iDay);
    }

    void SetDayCount(int aiValue)
    {
        Player.PlayerBase.SetPlayerParam(GameMD.MD_GAMBLING_DAYCOUNT, (uint)aiValue);
    }

    int GetDayCount()
    {
        return Player.PlayerBase.GetPlayerParam(GameMD.MD_GAMBLING_DAYCOUNT);
    }

    void SetOverTime(int aiValue)
    {
        Player.PlayerBase.SetPlayerParam(GameMD.MD_GAMBLING_OVERTIME, (uint)aiValue);
    }

    int GetOverTime()
    {
        return Player.PlayerBase.GetPlayerParam(GameMD.MD_GAMBLING_OVERTIME);
    }

    void SetFreeTime(int aiValue)
    {
        Player.PlayerBase.SetPlayerParam(GameMD.MD_GAMBLING_FREECOUNT, (uint)aiValue);
    }

    int GetFreeTime()
    {
        return Player.PlayerBase.GetPlayerParam(GameMD.MD_GAMBLING_FREECOUNT);
    }

    /// <summary>
    /// Writes the whole recorder parameter at once, which clears every pool flag.
    /// </summary>
    void SetFlag(int aiValue)
    {
        Player.PlayerBase.SetPlayerParam(GameMD.MD_GAMBLING_RECORDER, (uint)aiValue);
    }

    /// <summary>
    /// Writes a field of width 1 at offset mStart + aiIdx inside the recorder parameter, one field
    /// per pool index.
    /// </summary>
    void SetFlag(int aiIdx, int aiValue)
    {
        MDInfo pMdInfo = GameMD.MD_GAMBLING_RECORDER;
        Player.PlayerBase.SetPlayerParam(pMdInfo.mIndex, pMdInfo.mStart + aiIdx, 1, (uint)aiValue);
    }

    int GetFlag()
    {
        return Player.PlayerBase.GetPlayerParam(GameMD.MD_GAMBLING_RECORDER);
    }

    int GetFlag(int aiIdx)
    {
        MDInfo pMdInfo = GameMD.MD_GAMBLING_RECORDER;
        return Player.PlayerBase.GetPlayerParam(pMdInfo.mIndex, pMdInfo.mStart + aiIdx, 1);
    }
}
