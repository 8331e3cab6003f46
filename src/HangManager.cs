/// <summary>
/// 挂机管理器
/// </summary>
public class HangManager : Singleton<HangManager>
{
    /// <summary>
    /// Zeroes the four hang records: left time, begin time, item id and token type. This leaves no
    /// running session and no saved time to resume.
    /// </summary>
    public void ClearHangData()
    {
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, 0);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, 0);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, 0);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE, 0); 
    }
    /// <summary>
    /// 开始挂机，itemID<=0 可计时
    /// </summary>
    public void BeginHang(int iItemID,int hangType)
    {
        // The same server time is used for the local start and for the begin message. The check
        // runs first, then the local records and item deductions, then the message and the
        // CRCOperator send for the hang logic.
        uint curTime = Player.GetCurServerTime();
        if(BeginHangCheck(iItemID, hangType) == false)
        {
            return;
        }
        DoHangBegin(iItemID, hangType,curTime);
        //发消息到服务器，请求处理
        SendBeginMessage(iItemID, hangType, curTime);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HANG);
    }
    //结束挂机
    public void EndHang()
    {
        uint currentTime = Player.GetCurServerTime();
        if (EndHangCheck(currentTime) == false)
        {
            return;
        }
        // The reward is settled locally before the end message is sent with the same time.
        HangEndAddAward(currentTime);
        SendEndMessage(currentTime);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HANG);
    }

    public void SendEndMessage(uint curTime)
    {
        CGHang msg = new CGHang();
        msg.ClientTime = curTime;
        msg.HangOperate = HangLogicType.eHangLogic_End;
        Player.SendMessage(msg);
    }
   
    //结算加经验
    public void HangEndAddAward(uint curTime)
    {
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        int iTimeLeft = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
        int iItemID = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
        int iMultiType = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE);

        // Begin time is stored as an int and curTime is a uint, so the subtraction goes through
        // long before it is narrowed back to int.
        int  iElapsedTime = (int)((long)curTime - iBeginTime);
        if(iElapsedTime < 0)
        {
            UnityEngine.Debug.LogError("Error! HangTime < 0, PlayerGUID=" + Player.PlayerBase.muGUID + " CurTime=" + GameTool.ConvertTime(Player.GetCurServerTime(),Player.GetCurServerTimeZone()));
            return;
        }
        bool isFinish = false;
        // A zero left time never counts as finished. Otherwise, elapsed time is clamped to what is
        // left; for example, 3600 left and 4000 elapsed counts 3600 and leaves 0.
        if (iElapsedTime >= iTimeLeft && iTimeLeft != 0)
        {//魔晶一次性挂机
            isFinish = true;
            iElapsedTime = iTimeLeft;
        }
        HangField pTab = Table<HangField>.GetField(iItemID);
        // Exp is floor(whole minutes × level² × mExpParam[token type] / 100). For example, 150 s
        // at level 10 with a param of 50 gives floor(2 × 100 × 50 / 100) = 100. Commander exp is
        // that value divided by mComExpParam[token type], floored.
        int iAddExp = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Floor(iElapsedTime / 60.0f) * Player.PlayerBase.muLevel * Player.PlayerBase.muLevel * pTab.mExpParam[iMultiType] / 100f);
        uint iAddCommanderExp = (uint)UnityEngine.Mathf.FloorToInt((float)iAddExp / (float)pTab.mComExpParam[iMultiType]);

        //能力者、指挥官经验添加   
        Player.AddExp(iAddExp);
        Player.AddCommanderExp(iAddCommanderExp);

        // Counted time is taken off and the begin time is cleared. Item id and token type stay
        // set, so a later BeginHang with item 0 can resume the remaining time.
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, iTimeLeft - iElapsedTime);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, 0);

        //添加提示  
        CostAndGetTipDataList pCostAndGetData = new CostAndGetTipDataList();
        pCostAndGetData.Clear();
        // The tip lists only the commander exp, not the player exp.
        pCostAndGetData.AddMoney(CurrencyType.CMDEXP, iAddCommanderExp);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Hang, pCostAndGetData);

        if (isFinish)
        {//挂机结束
            // When the session is finished, the final rolls run and item id and token type are
            // zeroed; the clamp has already set left time to 0.
            CalculateLastAward(pTab, iMultiType);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, 0);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE, 0);
        }
    }

    //结束时计算最终获得物品
    private void CalculateLastAward(HangField hangInfo, int expType)
    {
        //随机装备
        RandEquip(hangInfo);
        //随机物品
        RandItem(hangInfo);
    }

    void RandEquip(HangField pTab)
    {
        // Sums the equip weights and draws one number between 0 and the total from the common
        // random seed stream.
        uint wTotalWeight = 0;
        for (int i = 0; i < pTab.mEquipRandWeight.Count; ++i)
        {
            wTotalWeight += (uint)pTab.mEquipRandWeight[i];
        }
        RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, (int)wTotalWeight);
    }

    void RandItem(HangField pTab)
    {
        // Does the same for the item weights, drawing from the common seed stream after the equip
        // draw.
        uint wTotalWeight = 0;
        for (int i = 0; i < pTab.mItemRandWeight.Count; ++i)
        {
            wTotalWeight += (uint)pTab.mItemRandWeight[i];
        }
        RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, (int)wTotalWeight);
    }

    //结算前检查参数是否正确
    public bool EndHangCheck(uint curTime)
    {
        // Begin time, left time and item id must all be positive; otherwise nothing is settled and
        // no message is sent.
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        int iTimeLeft = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
        int iItemID = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
        if(iBeginTime <= 0)
        {
            return false;
        }
        if(iTimeLeft <= 0)
        {
            return false;
        }
        if(iItemID <= 0)
        {
            return false;
        }
        return true;
    }

    //发送开始挂机消息
    public void SendBeginMessage(int iItemID, int hangType, uint curTime)
    {
        CGHang msg = new CGHang();
        msg.ClientTime = curTime;
        msg.ItemID = (uint)iItemID;
        msg.MultiType = (byte)hangType;
        msg.HangOperate = HangLogicType.eHangLogic_Begin;
        Player.SendMessage(msg);
    }

    //开始挂机
    public void DoHangBegin(int iItemID, int hangType, uint currentTime)
    {
        // With time left and item id 0, this resumes the saved session by setting only the begin
        // time. Otherwise it starts a new session from the HangField row's mHangTime.
        int iTimeLeft = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
        if (iTimeLeft > 0 && iItemID == 0)
        {//正在挂机，是魔晶挂机
            int backupItemID = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
            if (backupItemID <= 0)
            {
                return;
            }
            //设置信息
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, currentTime);
        }
        else
        {
            if (iItemID <= 0)
            {//无时间了，开始挂机物品不合法，
                return;
            }

            // Deductions run in order: one time item, then the hang type's cost item when
            // mCostType is positive. A failed step returns before any hang record is written.
            if (ItemOperate.ModifyItemNum((uint)iItemID, 1u, false) == false)//扣除时间道具
            {
                return;
            }
            HangField pTab = Table<HangField>.GetField(iItemID);
            int iCostType = pTab.mCostType[hangType];
            int iCostNum = pTab.mCostNum[hangType];
            if (iCostType > 0 && ItemOperate.ModifyItemNum((uint)iCostType, (uint)iCostNum, false) == false)//扣除经验道具
            {
                return;
            }
            int iHangTime = pTab.mHangTime;
            //设置信息
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, iHangTime);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, currentTime);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, iItemID);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE, hangType);
        }
    }

    //开始挂机之前检查参数是否正确合法
    public bool BeginHangCheck(int iItemID, int hangType)
    {
        // Rejects while a session is running, which is shown by a positive begin time. A resume
        // (time left and item 0) needs a saved item id. A new start needs a positive item id, at
        // least one of that item and enough of the cost item, and it pushes a tip when either item
        // is short.
        int iTimeLeft = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        int iItemID_Backup = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
        if(iBeginTime > 0)
        {//正在挂机
            return false;
        }
        if(iBeginTime <= 0 && iItemID_Backup <= 0 && iItemID == 0)
        {//尚未挂机，挂机道具不合法
            return false;
        }
        if(iTimeLeft > 0 && iItemID == 0)
        {//有剩余时间，且选择魔晶挂机
            int backupItemID = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
            if(backupItemID <= 0)
            {
                return false;
            }
        }else
        {//无挂机时间，或朝代红利挂机开始
            if (iItemID <= 0)
            {
                return false;
            }
            //时间道具有没有
            int iTimeItemNum = ItemOperate.GetItemNumByItemId((uint)iItemID);
            if(iTimeItemNum <= 0)
            {
                string otherStr = StrDicField.GetStr(STRDIC_TYPE.Hang_TimeTool_Not_Enough);
                CommonTip.PushMsg(otherStr);
                return false;
            }
            HangField pTab = Table<HangField>.GetField(iItemID);
            int iCostItemID = pTab.mCostType[hangType];
            int iCostItemNum = pTab.mCostNum[hangType];
            if(iCostItemID > 0)
            {//经验举报道具够不够
                int iExperItemNum = ItemOperate.GetItemNumByItemId((uint)iCostItemID);
                if(iExperItemNum < iCostItemNum)
                {
                    string otherStr = StrDicField.GetStr(STRDIC_TYPE.Hang_ExpTool_Not_Enough);
                    CommonTip.PushMsg(otherStr);
                    return false;
                }
            }

        }
        return true;

    }

    //收到挂机成功返回的信息
    public void HangRetSucess()
    {       
        // The message depends on the local begin time. DoHangBegin sets it before the reply and
        // HangEndAddAward clears it, so a positive value means the reply answers a start.
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        if (iBeginTime > 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.Hang_Start_Sucess));
        }
        else
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.Hang_End_Sucess));
        }
    }
    //收到挂机失败请求的信息
    public void HangRetFailed()
    {
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        if (iBeginTime > 0)
        {
            string otherStr = StrDicField.GetStr(STRDIC_TYPE.Hang_Start_Failed);
            CommonTip.PushMsg(otherStr);
        }
        else
        {
            string otherStr = StrDicField.GetStr(STRDIC_TYPE.Hang_End_Failed);
            CommonTip.PushMsg(otherStr);
        }
        
    }
    public void LoginHangEnd()
    {
        // A positive begin time at login means a session was still running. EndHang settles it at
        // the current server time, counting at most the time left.
        int iBeginTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
        if (iBeginTime > 0)//如果未挂机完成，直接结算
        {
            //做出结算操作

            EndHang();  
        }
    }
}
