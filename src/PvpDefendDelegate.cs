/*
 * Keeps the client side of a timed defend stage in a shared integer array on a PVP fuben archive,
 * read and written through GetPvpParam and SetPvpParam by enum index. A step counter drives the
 * stage: even steps are fights and odd steps are boxes, so step / 2 is the row in the
 * PvpDefendField table, and IncStep clears the fight flag once that row reaches the monster count.
 * Battle results and box claims update left time, total cost time and the step locally, then fire
 * events and send CGPvpFuben requests to the server. Buying time spends tokens through a currency
 * command whose callback adds the time and counts the purchase.
 */
using System.Collections.Generic;
public class PvpDefendDelegate
{
    /// <summary>
    /// Each member's ordinal is its index into the archive's miParams array, so reordering or
    /// inserting members changes which stored value every getter and setter touches.
    /// </summary>
    public enum PVPDEFEND_PARAM_TYPE
    {
        eDay,
        eStep,
        eAward1,
        eAward2,
        eFightFlag,
        eLeftTime,
        eCostTime,
        eBuyTimeCount,
    }

    /// <summary>
    /// Not stored anywhere; GetCurStepType derives it from the fight flag and the parity of the
    /// step.
    /// </summary>
    public enum STEP_TYPE
    {
        eFight,
        eBox,
        eOver,
    }
    //-------------------

    public int GetDayCount()
    {
        return GetPvpParam(PVPDEFEND_PARAM_TYPE.eDay);
    }
    /// <summary>
    /// True when the fight flag is 0, which Cannel, IncStep and GetCurStepType can all set.
    /// </summary>
    public bool IsFubenEnd()
    {
        return (GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag) == 0);
    }
    public int GetAllCostTime()
    {
        return GetPvpParam(PVPDEFEND_PARAM_TYPE.eCostTime);
    }
    /// <summary> 数据方法 </summary>
    public int GetLeftBuyCount()
    {
        // The cap comes from the global config at VIP level 0 or below and from the VIP table row
        // otherwise; the result is not clamped, so it is negative when the stored count exceeds
        // the current cap.
        int liBuyCount = GetPvpParam(PVPDEFEND_PARAM_TYPE.eBuyTimeCount);
        int liMaxBuyCount = 0;
        int liCurVipLv = Player.GetVIPLevel();
        if (liCurVipLv <= 0)
        {
            liMaxBuyCount = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefnedBuyTimeCount);
        }
        else
        {
            VipInfoField vipInfo = Table<VipInfoField>.GetField(liCurVipLv);
            liMaxBuyCount = vipInfo.miPvpDefendTimeBuyCount;
        }
        return liMaxBuyCount - liBuyCount;
    }
    public bool BuyTime()
    {
        int liLeftCount = GetLeftBuyCount();
        if (liLeftCount <= 0)
        {
            // 次数用尽，改为提示VIP等级不足
            int max_vip_level           = VipInfoField.GetMaxVipLv();
            // At the top VIP level the Ex tip is shown instead of the plain one; both paths return
            // false without spending anything.
            bool der_argu_vip_is_enough = ( max_vip_level <= Player.GetVIPLevel() );
            if (!der_argu_vip_is_enough)
            {
                CommonTip.PushMsg(STRDIC_TYPE.PvpDefendBuyTimeCountNotEnough);
            }
            else
            {
                CommonTip.PushMsg(STRDIC_TYPE.PvpDefendBuyTimeCountNotEnoughEx);
            }
            return false;
        }
        int liCostGold = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBuyTimeCost);
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_FUBENDEFND_BUYTIME);
        // The time is granted later in CallBackBuyTime; returning true here only means the token
        // request was issued, not that it succeeded.
        cmd.SetArgs(CallBackBuyTime, 0);
        cmd.AddCost(CurrencyType.TOKEN, (uint)liCostGold);
        CurrencyExProxy.UseCurrency(cmd);
        return true;
    }
    public void CallBackBuyTime(CommonCurrencyCmd aCmd)
    {
        // Adds the configured seconds to the shared left time and counts the purchase locally
        // before telling the server, so GetLeftBuyCount drops by one at once.
        int liAddTime = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBuyTime);
        int liCurShareTime = GetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime);
        liCurShareTime += liAddTime;
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime, liCurShareTime);

        int liUserCount = GetPvpParam(PVPDEFEND_PARAM_TYPE.eBuyTimeCount);
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eBuyTimeCount, liUserCount + 1);
        SendBuyTime();

        EventMgr.FireEvent(EventEnum.OnPvpDefendTimeChg);
    }

    public void Cannel()
    {
        // Clearing the flag before the request makes GetCurStepType report eOver and CheckCanEnter
        // fall back to the day check straight away.
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag, 0);
        SendCannel();
    }

    public int GetLeftTime()
    {
        return GetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime);
    }
    /// <summary>
    /// Returns 1 while a run is in progress or when the stored day differs from GameTool's day
    /// count for the server time, else 0; CheckCanEnter compares against PvpFubenMgr's rank day
    /// count instead.
    /// </summary>
    public int GetShowEnterCount()
    {
        int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
        if (liFightFlag > 0)
        {
            return 1;
        }
        int liCurDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        int liSelfDay = GetPvpParam(PVPDEFEND_PARAM_TYPE.eDay);
        if (liCurDayCount != liSelfDay)
        {
            return 1;
        }
        return 0;
    }
    public void RqGetAward()
    {
        // GetAward returns [award1 ID, fixed currency type for row step / 2, award2 amount], so
        // the indexes used below depend on that order.
        List<int> lvList = GetAward();
        CostAndGetTipDataList lvData = new CostAndGetTipDataList();
        lvData.Clear();

        int liAwardID = lvList[0];
        if (liAwardID > 0)
        {
            AwardInfoField vField = Table<AwardInfoField>.GetField(liAwardID);
            // Award type 0 grants currency, 1 an equip with no count and 2 items; any other type
            // grants nothing here, while the fixed currency below is still added.
            if (vField.miAwardType == 0)
            {
                //货币
                Player.PlayerBase.AddCurrency((CurrencyType)vField.miType, (uint)vField.miNum);
                lvData.AddMoney((CurrencyType)vField.miType, (uint)vField.miNum);
            }
            else if (vField.miAwardType == 1)
            {
                //物品
                ItemOperate.AddNewEquip((uint)vField.miType);
                lvData.AddEquip(vField.miType);
            }
            else if (vField.miAwardType == 2)
            {
                //道具
                ItemOperate.AddNewItem((uint)vField.miType, (uint)vField.miNum);
                lvData.AddItem(vField.miType, (uint)vField.miNum);
            }
        }

        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        Player.PlayerBase.AddCurrency((CurrencyType)lvList[1], (uint)lvList[2]);
        lvData.AddMoney((CurrencyType)lvList[1], (uint)lvList[2]);
        //RQ get award
        SendRqAward(Player.GetCurServerTime(), liStep);

        int liShareTime = GetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime);
        // Each claimed box extends the shared time by a configured amount.
        liShareTime += (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBoxAddTime);
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime, liShareTime);

        EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Del, (uint)(liStep / 2));
        // Moves from the odd box step to the next even fight step; new monster data is requested
        // only if that did not end the run.
        IncStep();
        int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
        if (liFightFlag == 1)
        {
            SendRqData(Player.GetCurServerTime(), GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep));
        }

        
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_PvpDefendFubenBox, lvData);
    }
    public List<int> GetAward()
    {
        List<int> lvList = new List<int>();
        lvList.Add(GetPvpParam(PVPDEFEND_PARAM_TYPE.eAward1));
        // A fight and the box after it share a row: steps 2 and 3 both map to row 1.
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep) / 2;
        PvpDefendField field = Table<PvpDefendField>.GetField(liStep);
        lvList.Add(field.miFixAwardMoneyType);
        lvList.Add(GetPvpParam(PVPDEFEND_PARAM_TYPE.eAward2));
        return lvList;
    }

    public void OnPvpFubenBattleEnd(bool win, bool[] enemyDieFlag, int aiCostTime)
    {
        //sub time
        int liShareTime = GetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime);
        // aiCostTime is in milliseconds and truncated to whole seconds, so 2500 takes 2 off the
        // left time and adds 2 to the total.
        liShareTime -= (aiCostTime / 1000);

        //add to all
        int liAllCostTime = GetPvpParam(PVPDEFEND_PARAM_TYPE.eCostTime);
        liAllCostTime += aiCostTime / 1000;
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eCostTime, liAllCostTime);

        // Only the left time is clamped at 0; the total cost time keeps growing.
        if (liShareTime <= 0)
        {
            liShareTime = 0;
        }
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eLeftTime, liShareTime);

        if (win)
        {
            //COMPLETE
            int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
            EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Del, (uint)(liStep / 2));
            // The first IncStep moves to the odd box step; if award1 is set a box is spawned
            // there, otherwise a second IncStep skips the box and the next fight's data is
            // requested.
            IncStep();

            int liAward1 = GetPvpParam(PVPDEFEND_PARAM_TYPE.eAward1);
            if (liAward1 > 0)
            {
                //create box
                TriggerCreateObj();
            }
            else
            {
                IncStep();
                int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
                if (liFightFlag == 1)
                {
                    SendRqData(Player.GetCurServerTime(), GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep));
                }
            }
        }
        else
        {
            PvpFubenArchive lvFuben = GetPvpFubenArchive();
            // On a loss, each killed enemy other than the main ship index gets its data ID set to
            // uint.MaxValue in the archive's battle data; enemies still alive keep their IDs.
            for (int i = 0; i < enemyDieFlag.Length; i++ )
            {
                if (!enemyDieFlag[i])
                {
                    continue;
                }
                if (lvFuben.mArena.mPvpBattleData.mBodys.m_MainShipIndex != i)
                {
                    lvFuben.mArena.mPvpBattleData.mBodys.m_EnemyDataID[i] = uint.MaxValue;
                }
            }
        }
    }

    public void IncStep()
    {
        SetPvpParam(PVPDEFEND_PARAM_TYPE.eStep, GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep) + 1);
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        // With 3 monsters, moving from step 5 to 6 gives 6 / 2 = 3, so the fight flag is cleared
        // and the run is over.
        if (liStep / 2 >= GetMaxMonserCount())
        {
            SetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag, 0);
        }
    }
    public int GetLiveMonsterCount()
    {
        int liDieCount = GetDieMonsterCount();
        int liAll = GetMaxMonserCount();
        return liAll - liDieCount;
    }
    /// <summary>
    /// An odd step means the fight at step / 2 was won, so step 3 gives 2 and step 4, whose fight
    /// is still pending, also gives 2.
    /// </summary>
    public int GetDieMonsterCount()
    {
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        int liStepNum = liStep / 2;
        if ((liStep % 2) > 0)
        {
            return liStepNum + 1;
        }
        else
        {
            return liStepNum;
        }
    }

    public void OnLoadMapOk()
    {
        uint luTime = Player.GetCurServerTime();
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        SendRqData(luTime, liStep);
    }
    public void EnterMap()
    {
        int liMapID = (int)GameConfigField.GetValue(GameConfigKeys.PvpFubenDefendMapID);
        MapConfigField field = Table<MapConfigField>.GetField(liMapID);
        int liStageID = field.transferID;
        uint luTime = Player.GetCurServerTime();
        int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
        // A new run starts when no fight is in progress or the current one has no close time left:
        // the step goes back to 0 and the day is stamped, which CheckCanEnter later compares
        // against. The fight flag itself is not set here.
        if (liFightFlag == 0)
        {
            //close old&new open a new
            SetPvpParam(PVPDEFEND_PARAM_TYPE.eStep, 0);
            SetPvpParam(PVPDEFEND_PARAM_TYPE.eDay, Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankCalcDayCount(luTime));
        }
        else
        {
            //next time close
            if (Singleton<PvpFubenMgr>.Instance().GetCurPvpDefendCloseTime() <= 0)
            {
                //open a new
                SetPvpParam(PVPDEFEND_PARAM_TYPE.eStep, 0);
                SetPvpParam(PVPDEFEND_PARAM_TYPE.eDay, Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankCalcDayCount(luTime));
            }
        }
        EventMgr.FireEvent(EventEnum.OnEnterStage, liStageID, luTime);
        UIMgr.GetInstence().HideUI(PathConfig.TimeStageUI);
    }
    public bool CheckCanEnter()
    {
        int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
        if (liFightFlag > 0)
        {
            return true;
        }
        // A run in progress can always be re-entered; otherwise entry is allowed once per rank
        // day, measured against the day EnterMap stamped.
        int liCurDayCount = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankCalcDayCount(Player.GetCurServerTime());
        int liSelfDay = GetPvpParam(PVPDEFEND_PARAM_TYPE.eDay);
        if (liCurDayCount == liSelfDay)
        {
            CommonTip.PushMsg(STRDIC_TYPE.PvpDefendNoEnterCount);
            return false;
        }
        return true;
    }
    public void RqExit()
    {
        uint luTime = Player.GetCurServerTime();
        SendRqExit(luTime);
    }
    //personal data
    public int GetMaxMonserCount()
    {
        return PvpDefendField.GetMaxMonsterNum();
    }

    public int GetMaxCostTime()
    {
        return (int)GameConfigField.GetValue(GameConfigKeys.PvpFubenDefendAllTime);
    }

    /// <summary> Other </summary>
    public STEP_TYPE GetCurStepType()
    {
        int liFightFlag = GetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag);
        if (liFightFlag == 0)
        {
            return STEP_TYPE.eOver;
        }
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        // Besides reporting eOver, reaching twice the monster count clears the fight flag, so this
        // getter changes state.
        if (liStep >= GetMaxMonserCount() * 2)
        {
            SetPvpParam(PVPDEFEND_PARAM_TYPE.eFightFlag, 0);
            return STEP_TYPE.eOver;
        }
        if ((liStep % 2) == 0)
        {
            return STEP_TYPE.eFight;
        }
        else
        {
            return STEP_TYPE.eBox;
        }
    }
    /// <summary> 数据方法 </summary>
    public int GetPvpParam(PVPDEFEND_PARAM_TYPE lType)
    {
        int liType = (int)lType;
        PvpFubenArchive lvFuben = GetPvpFubenArchive();
        // No bounds or null checks: the archive list needs an entry and miParams needs at least
        // eBuyTimeCount + 1 slots.
        return lvFuben.mArg.miParams[liType];
    }
    public void SetPvpParam(PVPDEFEND_PARAM_TYPE lType, int aiValue)
    {
        int liType = (int)lType;
        PvpFubenArchive lvFuben = GetPvpFubenArchive();
        lvFuben.mArg.miParams[liType] = aiValue;
    }
    public PvpFubenArchive GetPvpFubenArchive()
    {
        // Always the first archive in the player's list.
        int liType = 0;//index
        PvpFubenArchive lvData = Player.PvpFubenArchiveList[liType];
        return lvData;
    }
    public void OnRecvInfo()
    {
        TriggerCreateObj();
    }

    bool TriggerCreateObj()
    {
        // Uses step / 2 as the table row for both monsters and boxes; on eOver nothing is created,
        // yet it still returns true.
        int liStep = GetPvpParam(PVPDEFEND_PARAM_TYPE.eStep);
        int liNextStep = liStep / 2;
        STEP_TYPE eStepType = GetCurStepType();
        if (eStepType == STEP_TYPE.eFight)
        {
            PvpFubenArchive lvData = GetPvpFubenArchive();
            uint luFriend = lvData.muMainShip;
            PvpDefendField lvDefendField = Table<PvpDefendField>.GetField(liNextStep);
            EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Create, luFriend, (uint)liNextStep, lvDefendField.MonsterDeploy);
        }
        else if (eStepType == STEP_TYPE.eBox)
        {
            PvpDefendField lvDefendField = Table<PvpDefendField>.GetField(liNextStep);
            EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Create, (uint)liNextStep, lvDefendField.mstrBoxModelPath, lvDefendField.BoxDeploy);
        }
        return true;
    }
    public void SendRqHighestAward(uint auTime)
    {
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_GetHightestAward;
        msg.SendTime = auTime;
        Player.SendMessage(msg);
        // Both award requests also send the activity-award logic ID through CRCOperator.
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD);
    }

    void SendRqData(uint auTime, int aiStep)
    {
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqData;
        msg.SendTime = auTime;
        msg.Step = aiStep;
        Player.SendMessage(msg);
    }
    
    void SendRqAward(uint auTime, int aiStep)
    {
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqAward;
        msg.SendTime = auTime;
        msg.Step = aiStep;
        Player.SendMessage(msg);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD);
    }
    void SendRqExit(uint auTime)
    {
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqExit;
        msg.SendTime = auTime;
        Player.SendMessage(msg);
    }
    void SendBuyTime()
    {
        // Carries no time or step, unlike the data, award and exit requests.
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_BuyTime;
        Player.SendMessage(msg);
    }
    void SendCannel()
    {
        CGPvpFuben msg = new CGPvpFuben();
        msg.RqType = (byte)CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqCannel;
        Player.SendMessage(msg);
    }
}
