/*
 * Drives the client side of a staged challenge run: daily entry limits, stage progress, spawning
 * the current monster or reward box, paying box rewards and sending progress requests to the
 * server. Progress is kept in two player parameters. BigStep packs stage index and stage state as
 * stage*3+state. LittleStep alternates fights and boxes inside a stage, even values being monsters
 * and odd values boxes. Entering resets LittleStep and moves the stage from eOpen to eFighting,
 * and each server reply to RqBigStepInfo reaches OnRecvBigStepInfo, which fires a create event for
 * whatever LittleStep points to; a won battle or a claimed box fires the matching delete event,
 * advances LittleStep, then spawns the next object or finishes the stage.
 */
using UnityEngine;

public class EndlessMarchMgr : Singleton<EndlessMarchMgr>
{
    /// <summary>
    /// States cycle in this order inside BigStep; only the first three are ever encoded, eCount (3)
    /// is the divisor that separates stage from state, and eNotOpen is only returned for stages
    /// after the current one.
    /// </summary>
    public enum MarchState
    {
        eOpen = 0,                  // 大关正在打开状态
        eFighting = eOpen + 1,  // 大关已经打开，可以点击，只是不能点进入按钮了
        eClose = eFighting + 1,  // 大关已经关闭，可以点击，只是不能点进入按钮了
        eCount = eClose + 1,
        eNotOpen = eCount + 1,  // 大关未打开状态
    }

    public void OnRecvBigStepInfo()
    {
        // Spawns the object for the current LittleStep, so LittleStep must already hold the step
        // to show when the server reply arrives.
        TriggerCreateObj();
    }

    public void OnEndlessBattleEnd(bool win, bool[] flag)
    {
        // On a win the beaten monster at index LittleStep/2 is removed, LittleStep becomes the
        // following odd value and TriggerCreateObj spawns the box at the same index; e.g.
        // LittleStep 2 deletes monster 1, becomes 3 and creates box 1.
        if (true == win)
        {
            Player.PlayerEvent(PLAYER_EVENT.EVENT_ENDLESS_COUNT,(int)PLAYER_EVENT.EVENT_ENDLESS_COUNT,1,1);

            // 会改变LittleStep
            EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Del, (uint)LittleStep / 2);

            LittleStep += 1;   // 必须放在OnEndlessMarchMonster_Del下面

            TriggerCreateObj();

            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS_KILL_MONSTER, 1, 0);
        }
        else
        {
            EndlessArchive rArc = GetEndlessArchive();
            // On a loss each flagged slot except the main ship index has its enemy data ID set to
            // uint.MaxValue in the archive; flag must be no longer than m_EnemyDataID.
            for (int i = 0; i < flag.Length; i++)
            {
                if (false == flag[i]) continue;

                if (rArc.mSimpleArenaData.mPvpBattleData.mBodys.m_MainShipIndex != i)
                {
                    rArc.mSimpleArenaData.mPvpBattleData.mBodys.m_EnemyDataID[i] = uint.MaxValue;
                }
            }

            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS_BT_FAILE, rArc.mSimpleArenaData.mGUID, 0);
        }
    }

    void TriggerCreateObj()
    {
        EndlessArchive rArc = Player.EndlessData;
        uint eMainTabID = rArc.muMainShip;

        int i = LittleStep;  //当前小关下标
        int j = i / 2;  // 当前敌人下标
        // Even steps are fights and odd steps the box earned from them; both share index
        // LittleStep/2, e.g. LittleStep 5 is box 2.
        if (i % 2 == 0)
        {
            // Two arguments (main ship table ID, index) send EndlessObjMgr to its branch that
            // reactivates a pre-placed monster.
            EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Create, eMainTabID, (uint)j);
        }
        else
        {
            int aiBigStep = GetCurBigStep();
            // EndlessField rows start at 1, hence stage index + 1; the row gives the box model
            // path.
            EndlessField eTab = Table<EndlessField>.GetField(aiBigStep + 1);
            EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Create, (uint)j, eTab.mstrBoxModelPath);
        }
    }

    // 无尽远征打开进入按钮是通过这个函数的。
    public void SetNextDeploy(int aiDeploy)
    {
        // EndlessObjMgr passes -1 here when the current object is removed; NextDeployChg listeners
        // are notified on every change.
        miNextDeployID = aiDeploy;
        EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_NextDeployChg);
    }
    public int GetNextDeploy()
    {
        return miNextDeployID;
    }
    public bool CheckCanEndter(int liStep)
    {
        // Entry needs the stage to be in eOpen; only stage 0 also checks the daily entry
        // allowance, so later stages of a run do not check it.
        MarchState eState = GetBigStepState(liStep);
        if (eState != MarchState.eOpen)
        {
            CommonTip.PushMsg(STRDIC_TYPE.MarchEnterNeedReset);
            return false;
        }

        // 如果已达到最大挑战域
        if (liStep == 0)
        {
            // GetEnterCount applies the daily reset first, so a count left from an earlier day
            // reads as 0.
            int liMax = GetMaxEnterCount();
            int liCur = GetEnterCount();
            if (liCur >= liMax)
            {
                CommonTip.PushMsg(STRDIC_TYPE.MarchEnterCountIsZero);
                return false;
            }
        }

        return true;
    }

    public void RqEnterMapUIEvent(int liStep)
    {
        // Refreshes muCalcTime and the daily counter before checking; the timestamp is sent with
        // the enter event below.
        ReCalcData();
        bool lbSuccess = CheckCanEndter(liStep);
        if (false == lbSuccess)
        {
            return;
        }

        // 如果是第一步，则累积挑战次数
        if (liStep == 0)
        {
            IncEnterCount();
        }

        // The run restarts at the first monster, and the state advance turns stage*3+0 into
        // stage*3+1, e.g. BigStep 3 becomes 4 (stage 1 fighting).
        LittleStep = 0;
        IncBigStepState();  //  从打开进度转到了战斗进度
        int aiTransferID = GetBigStepTransferID(liStep);
        EventMgr.FireEvent(EventEnum.OnEnterStage, aiTransferID, muCalcTime);

        // 隐藏大厅UI
        UIMgr.GetInstence().HideUI(PathConfig.EndlessStageUI);
    }
    public void RqBigStepInfo()
    {
        // Stage info is requested only while the current map is an endless map; the answer arrives
        // through OnRecvBigStepInfo.
        if (false == IsInEndlessMarch())
            return;

        int aiCurBigStep = GetCurBigStep();
        SendRqBigStep(aiCurBigStep);
    }
    public void RqResetEnterCount()
    {
        MarchState eState = GetBigStepState(0);//第一步
        // Reset is refused while BigStep is still 0, the only value that decodes to stage 0 in
        // eOpen.
        if (eState == MarchState.eOpen)
        {
            CommonTip.PushMsg(STRDIC_TYPE.MarchDonntNeedReset);
            return;
        }

        // Zeroing BigStep reopens stage 0; the local values change before the server is told.
        BigStep = 0;
        LittleStep = 0;
        SendResetMsg();
        CommonTip.PushMsg(STRDIC_TYPE.MarchResetSuccess);
        EventMgr.FireEvent(EventEnum.OnEndlessMarchUIUpdate);
    }
    public void RqExitMarch()
    {
        // Force means leaving before all GetMaxLittleStepNum()*2 little steps are done, e.g. with
        // 5 monsters LittleStep 7 is forced; a complete run advances BigStep once more and fires
        // the completion achievement before the exit request.
        bool lbForce = (LittleStep < (GetMaxLittleStepNum() * 2));
        if (false == lbForce)
        {
            IncBigStepState();  //  从战斗进度转到结算进度
            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ENDLESS,0,0);
        }
        SendExitMarchMsg(lbForce);
    }
    public void RqGetAward()
    {
        CostAndGetTipDataList szData = new CostAndGetTipDataList();
        szData.Clear();
        EndlessAward rAward = GetEndlessAward();
        // Slot 0 is an award table ID whose miAwardType picks currency (0), a new equip (1) or an
        // item stack (2); equips and items enter the tip only when adding them succeeds, and
        // values of 0 or less skip this part.
        int miAwardID = rAward.mAwardIDs[0];
        if (miAwardID > 0)
        {
            AwardInfoField eField = Table<AwardInfoField>.GetField(miAwardID);
            if (eField.miAwardType == 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)eField.miType, (uint)eField.miNum);
                szData.AddMoney((CurrencyType)eField.miType, (uint)eField.miNum);
            }
            else if (eField.miAwardType == 1)
            {
                if (null != ItemOperate.AddNewEquip((uint)eField.miType))
                {
                    szData.AddEquip(eField.miType);
                }
            }
            else if (eField.miAwardType == 2)
            {
                if (ItemOperate.AddNewItem((uint)eField.miType,(uint)eField.miNum))
                {
                    szData.AddItem(eField.miType, (uint)eField.miNum);
                }
            }
        }

        int aiCurBigStep = GetCurBigStep();
        EndlessField eTab = Table<EndlessField>.GetField(aiCurBigStep + 1);
        // Slot 1 is an amount, not an ID, paid in the currency named by the stage's EndlessField
        // row.
        Player.PlayerBase.AddCurrency((CurrencyType)eTab.miRegularAwardMoneyType, (uint)rAward.mAwardIDs[1]);
        szData.AddMoney((CurrencyType)eTab.miRegularAwardMoneyType, (uint)rAward.mAwardIDs[1]);
        if (rAward.mAwardIDs[2] > 0)
        {
            // Slot 2 was filled by GetEndlessAward with the skill-boosted endless money; VIP
            // levels above 0 scale it by mEndlessDouble and the product is truncated to uint.
            uint luAward = (uint)rAward.mAwardIDs[2];
            int lvip = Player.GetVIPLevel();
            if (lvip > 0)
            {
                VipInfoField vtab = Table<VipInfoField>.GetField(lvip);
                luAward = (uint)(luAward * vtab.mEndlessDouble);
            }
            Player.PlayerBase.AddCurrency(CurrencyType.ENDLESSMONEY, luAward);
            szData.AddMoney(CurrencyType.ENDLESSMONEY, luAward);
        }
     
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_EndlessBox, szData);

        // The finished step is kept before the increment because that value is what the server
        // request reports.
        int liCur = LittleStep;
        // 会改变LittleStep
        EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Del, (uint)LittleStep / 2);

        // Incremented after the delete event so that event still receives this box's index.
        LittleStep += 1;

        // 如果到达最后一个
        if (LittleStep >= (GetMaxLittleStepNum() * 2))
        {
            // The last box also pays the stage-end money: table amount plus the commander skill
            // percentage, then VIP scaling; e.g. 200 with skill 10 gives 220. BigStep then moves
            // on from eFighting.
            uint skillvalue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ENDLESS);
            uint luAward = (uint)(eTab.miEndlessMoneyNum + eTab.miEndlessMoneyNum * skillvalue / 100);

            int lvip = Player.GetVIPLevel();
            if (lvip > 0)
            {
                VipInfoField vtab = Table<VipInfoField>.GetField(lvip);
                luAward = (uint)(luAward * vtab.mEndlessDouble);
            }
            Player.PlayerBase.AddCurrency(CurrencyType.ENDLESSMONEY, luAward);

            szData.Clear();
            szData.AddMoney(CurrencyType.ENDLESSMONEY, luAward);
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_EndlessEnd, szData);

            SendRqLittleStep(liCur);
            IncBigStepState();      //  从战斗进度转到结算进度
            // The end UI receives the table amount miEndlessMoneyNum, not the boosted value
            // granted above.
            UIMgr.GetInstence().ShowUI(PathConfig.EndlessEndUI, 0, eTab.miEndlessMoneyNum);
        }
        else
        {
            SendRqLittleStep(liCur);
            // Not finished: the server's stage reply reaches OnRecvBigStepInfo, which spawns the
            // monster at the new even LittleStep.
            RqBigStepInfo();
        }
    }

    // UI能用
    public EndlessArchive GetEndlessArchive()
    {
        return Player.EndlessData;
    }
    public EndlessAward GetEndlessAward()
    {
        // Writes the current monster's regular endless reward plus the commander skill percentage
        // into slot 2 of the archive's shared award array, so every caller sees the boosted value;
        // e.g. 100 with skill 25 gives 100 + 2500/100 = 125. Slots 0 and 1 are returned as stored,
        // and LittleStep/2 must be within mRegularAwardEndless.
        EndlessAward rAward = GetEndlessArchive().mAward;
        int aiCurBigStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep();
        EndlessField eTab = Table<EndlessField>.GetField(aiCurBigStep + 1);
        int liMonsterIndex = LittleStep / 2;
        uint skillvalue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ENDLESS);
        
        int piLittle = eTab.mRegularAwardEndless[liMonsterIndex];
        piLittle = (int)(piLittle + piLittle * skillvalue / 100);
        rAward.mAwardIDs[2] = piLittle;
        return rAward;
    }
    public bool IsInEndlessMarch()
    {
        int liCurMap = Player.MapID;
        return IsEndlessMap(liCurMap);
    }
    public bool IsEndlessMap(int aiMapID)
    {
        MapConfigField ltab = Table<MapConfigField>.GetField(aiMapID);
        // A map ID with no MapConfigField row logs an error and counts as non-endless.
        if (ltab == null)
        {
            Debug.LogError("EndlessMarch.IsEndlessMap, ltab==null, aiMapID=" + aiMapID);
            return false;
        }

        return (int)MapType.MT_ENDLESS == ltab.DeployType;
    }

    // 最大挑战次数
    public ushort GetMaxEnterCount()
    {
        int lVipLv = Player.GetVIPLevel();
        int liMax = 0;
        // VIP level 0 takes the limit from game config, other levels from the VIP row; the result
        // is narrowed to ushort.
        if (lVipLv == 0)
        {
            liMax = (int)GameConfigField.GetValue(GameConfigKeys.EndlessMarch);
        }
        else
        {
            VipInfoField eTab = Table<VipInfoField>.GetField(lVipLv);
            liMax = eTab.miEndlessMarchEnter;
        }

        return (ushort)liMax;
    }
    public byte GetEnterCount()
    {
        ReCalcData();
        byte lb = (byte)Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT);
        return lb;
    }

    // 获取当前大关的状态
    public MarchState GetBigStepState(int aiStep)
    {
        // Earlier stages are closed and later ones not yet open; only the current stage decodes
        // BigStep % 3, e.g. BigStep 5 gives eClose for aiStep 1 and eNotOpen for aiStep 2.
        int aiCurBigStep = GetCurBigStep();
        if (aiStep < aiCurBigStep)
        {
            return MarchState.eClose;
        }
        else if (aiStep > aiCurBigStep)
        {
            return MarchState.eNotOpen;
        }

        int liStateCount = (int)MarchState.eCount;
        int liCurState = BigStep;
        int liState = liCurState % liStateCount;
        return (MarchState)liState;
    }
    public int GetCurBigStep()
    {
        int liStateCount = (int)MarchState.eCount;
        int liCurState = BigStep;
        // Integer division drops the state, e.g. BigStep 7 is stage 2.
        int liStep = liCurState / liStateCount;
        return liStep;
    }
    public int GetBigStapOpenLv(int aiStep)
    {
        int liMapID = GetBigStepMapID(aiStep);
        MapConfigField eTab = Table<MapConfigField>.GetField(liMapID);
        return eTab.MinLevel;
    }
    public int GetBigStepTransferID(int aiStep)
    {
        int liMapID = GetBigStepMapID(aiStep);
        MapConfigField eTab = Table<MapConfigField>.GetField(liMapID);
        return eTab.transferID;
    }

    // UI界面显示缺少个数
    public int GetDieMonsterCount()
    {
        int liPerMonsterCount = 2;
        int liLittleStep = LittleStep;
        int liMonsterIndex = liLittleStep / liPerMonsterCount;
        // Counts monsters already fought as LittleStep/2 rounded up, e.g. LittleStep 3 (two
        // monsters beaten, one box taken) gives 2, and LittleStep 4 also gives 2.
        if (liLittleStep % liPerMonsterCount > 0)
        {
            return (liMonsterIndex + 1);
        }
        else
        {
            return liMonsterIndex;
        }
    }
    public int GetLiveMonsterCount()
    {
        int liDie = GetDieMonsterCount();
        return (GetMaxLittleStepNum() - liDie);
    }
    public int GetMaxLittleStepNum()
    {
        // The config value is the number of monsters per stage, each paired with one box.
        uint liMonsterNum = GameConfigField.GetValue(GameConfigKeys.EndlessLittleStepMax);
        return (int)liMonsterNum;
    }

    int GetBigStepMapID(int aiStep)
    {
        // Only stages 0, 1 and 2 have a configured map; any other index yields -1, which the map
        // table lookups receive unchanged.
        int aiMapID = -1;
        if (aiStep == 0)
        {
            aiMapID = (int)GameConfigField.GetValue(GameConfigKeys.EndlessMarch_Map1);
        }
        if (aiStep == 1)
        {
            aiMapID = (int)GameConfigField.GetValue(GameConfigKeys.EndlessMarch_Map2);
        }
        if (aiStep == 2)
        {
            aiMapID = (int)GameConfigField.GetValue(GameConfigKeys.EndlessMarch_Map3);
        }

        return aiMapID;
    }

    // 发送消息接口
    void SendRqBigStep(int aiBigStep)
    {
        CGEndlessMarch st = new CGEndlessMarch();
        // RqType 0 asks for stage info, 1 reports a finished little step, 2 resets and 3 exits
        // with Param1 1 when forced.
        st.RqType = 0;
        st.Param1 = (uint)aiBigStep;
        Player.SendMessage(st);
    }
    void SendRqLittleStep(int aiLittleStep)
    {
        CGEndlessMarch st = new CGEndlessMarch();
        st.RqType = 1;
        st.Param1 = (uint)aiLittleStep;
        Player.SendMessage(st);
        // Each little-step report is followed by a CRCOperator message tagged LOGIC_ENDLESSAWARD.
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ENDLESSAWARD);
    }
    void SendResetMsg()
    {
        CGEndlessMarch st = new CGEndlessMarch();
        st.RqType = 2;
        Player.SendMessage(st);
    }
    void SendExitMarchMsg(bool lbForce)
    {
        CGEndlessMarch st = new CGEndlessMarch();
        st.RqType = 3;
        st.Param1 = (uint)(lbForce ? 1 : 0);
        Player.SendMessage(st);
    }

    void SetBigStepState(int aiStep, MarchState aState)
    {
        // States at or past eCount cannot be encoded and are ignored; otherwise stage*3+state is
        // stored, e.g. stage 2 eFighting stores 7.
        if (aState >= MarchState.eCount)
            return;

        int liStateCount = (int)MarchState.eCount;
        int liCurState = aiStep * liStateCount;
        liCurState += (int)aState;
        BigStep = liCurState;
    }
    void IncBigStepState()
    {
        // One past eClose rolls into the next stage's eOpen, e.g. 2 to 3 turns stage 0 closed into
        // stage 1 open.
        BigStep += 1;
    }

    int BigStep
    {
        get
        {
            // Stored in a player parameter, so stage progress lives in the player's data rather
            // than in this singleton.
            return Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP);
        }
        set
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, (uint)value);
        }
    }
    int LittleStep
    {
        get
        {
            return Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP);
        }
        set
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP, (uint)value);
        }
    }

    /// <summary>
    /// Server time of the last ReCalcData, sent with the stage-enter event.
    /// </summary>
    uint muCalcTime;
    void ReCalcData()
    {
        muCalcTime = Player.GetCurServerTime();
        // Day numbers are compared as ushort; a different day is saved and the entry count reset
        // to 0.
        ushort ltab = (ushort)GameTool.GetDayCount(muCalcTime);
        ushort lCalcTab = (ushort)Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERDAY);
        if (ltab != lCalcTab)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERDAY, (uint)ltab);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT, 0);
        }
    }
    void IncEnterCount()
    {
        byte lb = GetEnterCount();
        // Byte arithmetic: a count of 255 wraps to 0.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT, (uint)(++lb));
    }

    int miNextDeployID;
    bool mbGoHomeFlag;
    public void SetGoHomeFlag(bool abFlag)
    {
        mbGoHomeFlag = abFlag;
    }
    public bool IsGoHomeFlagSet()
    {
        return mbGoHomeFlag;
    }

    bool mbGoFriendHomeFlag;
    public void SetGoFriendHomeFlag(bool abFlag)
    {
        mbGoFriendHomeFlag = abFlag;
    }
    public bool IsGoFriendHomeFlag()
    {
        return mbGoFriendHomeFlag;
    }
}
