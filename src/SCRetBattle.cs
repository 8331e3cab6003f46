/*
 * Receives a finished battle from the server, replays it on the client and applies its outcome.
 * FromBuffer reads an optional debug block (balance setup and the server's per-skill effect list),
 * then the battle data packet, a damage checksum, client time, a system rate and a win byte.
 * ProcessMessage regenerates the battle from the packet with BG_BattleGenerator and stores the
 * balance and statistics in BattleManager's static state. It then checks the summed damage against
 * the checksum, tallies losses from the packet's bit flags, fixes the win result, plays the battle
 * and dispatches to one handler per battle logic type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SCRetBattle : Message
{
    /// <summary>
    /// Client send time echoed by the server; passed to CountPhy and StarRsHandle and shown in the
    /// checksum error report.
    /// </summary>
    uint mClientTime;
    /// <summary>
    /// Server damage total, compared with the client's own sum in ProcessMessage.
    /// </summary>
    uint mCRCData;
    ushort mSystemParamRate;
    /// <summary>
    /// Set from the first byte read; when true the message also carries the server effect list used
    /// for the frame check.
    /// </summary>
    bool mDebug = false;
    /// <summary>
    /// Server win byte; only the world-cup simulate type reads it, with 1 meaning a win.
    /// </summary>
    byte mWin = 0;

    /// <summary>
    /// Filled only in debug mode; ProcessMessage does not read it.
    /// </summary>
    BattleBalance mBalance = new BattleBalance();
    /// <summary>
    /// Server-side skill effects, compared entry by entry with the client record in debug mode.
    /// </summary>
    List<ServerSkillEffect> mSkillEffects = new List<ServerSkillEffect>();

    BattleDataPacket mDataPacket = new BattleDataPacket();
    BattleMsgOperator mOperator = new BattleMsgOperator();

    public SCRetBattle()
        : base((ushort)MsgDef.RetBattle)
    {
        
    }

    public override Message CreateMessage()
    {
        return new SCRetBattle();
    }

    public override void FromBuffer(Session s)
    {
        // Reset before each read because mDataPacket.Read fills this same instance.
        mDataPacket.Clear();

        byte test = 0;
        s.PopRecvBuffer(out test);

        if (test > 0)
        {
            mDebug = true;
        }
        else
        {
            mDebug = false;
        }

        // The debug block layout depends on balance type: 0 has flag, deploy ID and enemy IDs; 1
        // adds an enemy type byte and, for any nonzero type, a ship index before the IDs; 2 is PVP
        // with flag, deploy ID, ship index and IDs. Any other type reads no setup but still reads
        // the effect list.
        if (mDebug)
        {
            byte nBalanceType;
            s.PopRecvBuffer(out nBalanceType);
            mBalance.mBattleType = nBalanceType;

            if (nBalanceType == 0)
            {
                s.PopRecvBuffer(out mBalance.mScene.mFlag);
                s.PopRecvBuffer(out mBalance.mScene.mDeployID);

                // Each layout reads exactly MAX_PLAYER_FIGHTING_NUM enemy IDs.
                for (int ii = 0; ii < BattleBody.MAX_PLAYER_FIGHTING_NUM; ++ii)
                {
                    s.PopRecvBuffer(out mBalance.mBody.mEnemyDataID[ii]);
                }
            }
            else if (nBalanceType == 1)
            {
                s.PopRecvBuffer(out mBalance.mScene.mFlag);
                s.PopRecvBuffer(out mBalance.mScene.mDeployID);

                //类型
                byte Type;
                s.PopRecvBuffer(out Type);
                mBalance.mEnemyType = (BATTLE_TYPE_CLIENT)Type;

                if (Type == 0)
                {
                    for (int ii = 0; ii < BattleBody.MAX_PLAYER_FIGHTING_NUM; ++ii)
                    {
                        s.PopRecvBuffer(out mBalance.mBody.mEnemyDataID[ii]);
                    }
                }
                else
                {
                    s.PopRecvBuffer(out mBalance.mBody.mEnemyShipIndex);//飞船索引
                    for (int ii = 0; ii < BattleBody.MAX_PLAYER_FIGHTING_NUM; ++ii)
                    {
                        s.PopRecvBuffer(out mBalance.mBody.mEnemyDataID[ii]);
                    }
                }
            }
            else if(nBalanceType == 2)
            {
                s.PopRecvBuffer(out mBalance.mScene.mFlag);
                mBalance.mEnemyType = BATTLE_TYPE_CLIENT.PVP;

                s.PopRecvBuffer(out mBalance.mScene.mDeployID);
                s.PopRecvBuffer(out mBalance.mBody.mEnemyShipIndex);


                for (int ii = 0; ii < BattleBody.MAX_PLAYER_FIGHTING_NUM; ++ii)
                {
                    s.PopRecvBuffer(out mBalance.mBody.mEnemyDataID[ii]);
                }
            }

            // The effect list starts with a signed 16-bit count; each effect has a release index,
            // a skill ID and a one-byte result count. A count of 0 or less adds nothing.
            short EffectCount = 0;
            int ResultCount = 0;

            s.PopRecvBuffer(out EffectCount);
            for (int i = 0; i < EffectCount; ++i)
            {
                ServerSkillEffect effect = new ServerSkillEffect();
                s.PopRecvBuffer(out effect.mReleaseIndex);
                s.PopRecvBuffer(out effect.mSkillID);

                byte resultCount;
                s.PopRecvBuffer(out resultCount);
                for (int j = 0; j < resultCount; ++j)
                {
                    EffectResult result = new EffectResult();
                    s.PopRecvBuffer(out result.mSelfIndex);
                    s.PopRecvBuffer(out result.mEffResult);
                    s.PopRecvBuffer(out result.mDamage);
                    ResultCount++;
                    effect.mResult.Add(result);
                }
                mSkillEffects.Add(effect);
            }
        }

        // These fields follow the optional debug block in every message, so their read order must
        // match the server layout exactly.
        mDataPacket.Read(s);

        s.PopRecvBuffer(out mCRCData);
        s.PopRecvBuffer(out mClientTime);

        s.PopRecvBuffer(out mSystemParamRate);
        s.PopRecvBuffer(out mWin);

    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
            return;
        }

        // The battle is rebuilt locally from the packet; Clean runs first so no state from a
        // previous battle enters the new one.
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();

        //生成战斗数据
        battleManager.Clean();
        BG_BattleBalance balance;
        BattleBalance tempBalance;
        BG_BattleGenerator.GenerateBalance(mDataPacket, out balance, out tempBalance);
        // The BattleBalance output becomes the shared balance that the loss tally and result
        // handlers below read.
        BattleManager.Balance = tempBalance;

        BattleManager.mBattleStatistic.mAlliance = IsAllianceBattle();
        // Alliance battles take the team from the alliance ship list, all others from the player's
        // own team data; the duration passed is the time of the last recorded effect.
        if (IsAllianceBattle() == true)
        {
            BattleManager.mBattleStatistic.Init(GetAllianceTeamData(), (int)balance.m_Record.LastEffect.BG_Time);
        }
        else
        {
            BattleManager.mBattleStatistic.Init(mDataPacket.m_SelfData.m_PlayerData.mTeamData, (int)balance.m_Record.LastEffect.BG_Time);
        }
        BattleManager.mBattleStatistic.AnalysEffects(balance.m_Record.Effects);
        BG_BattleValuate mValuate = battleManager.Valuate;

        //CRC校验
        uint mCalcData = 0;
        // Checksum: the damage totals of all stats are added, e.g. stats of 1200 and 800 give
        // 2000. A differing server value only sends an analytics event, and processing continues
        // either way.
        foreach (BG_BattleStat state in mValuate.mStat)
        {
            mCalcData += state.m_AllDamage;
        }

        if (mCalcData != mCRCData)
        {
            PlatformUtil.TrackEventWithLabel("BattleBalanceError", " GUID=" + Player.PlayerBase.muGUID + ","
                + mDataPacket.LogicType + ",发送时间：" + GameTool.ConvertTime(mClientTime, Player.GetCurServerTimeZone()));
        }

        if (mDebug)
        {
            // Only when the server and client effect lists differ is the battle regenerated in
            // debug mode and both lists written to the log one after the other.
            if (BattleFrameCheck(mSkillEffects, balance.m_Record.Effects) == false)
            {
                Debug.Log("***开始输出战斗调试数据");

                battleManager.Clean();
                battleManager.DebugMode = true;
                BG_BattleGenerator.GenerateBalance(mDataPacket);
                Debug.LogError("输出战斗数列");

                //data
                Debug.Log("**************************************************");
                Debug.Log("Client---------------------------------------------");
                foreach (BG_SkillEffect ef in balance.m_Record.Effects)
                {
                    Debug.Log("\t[Release]" +
                        "[ReleaseIndex: " + ef.m_ReleaseIndex + "]." +
                        "[SkillID: " + ef.m_SkillID + "]");
                    if (ef != null)
                    {
                        for (int i = 0; i < ef.m_ResultCount; i++)
                        {
                            BG_EffectResult result = ef.m_Result[i];
                            Debug.Log("\t\t[Effect]" +
                                "[Self ID " + result.m_SelfIndex + "]" +
                                "[Damage " + result.m_Damage + "]." +
                                "[Result " + result.m_EffResult + "]");
                        }
                    }
                }
                Debug.Log("---------------------------------------------------");
                Debug.Log("**************************************************");
                Debug.Log("Server---------------------------------------------");
                foreach (ServerSkillEffect ef in mSkillEffects)
                {
                    Debug.Log("\t[Release]" +
                        "[ReleaseIndex: " + ef.mReleaseIndex + "]." +
                        "[SkillID: " + ef.mSkillID + "]");
                    foreach (EffectResult result in ef.mResult)
                    {
                        Debug.Log("\t\t[Effect]" +
                            "[Self ID " + result.mSelfIndex + "]" +
                            "[Damage " + result.mDamage + "]." +
                            "[Result " + result.mEffResult + "]");
                    }
                }
                Debug.Log("---------------------------------------------------");
                Debug.Log("**************************************************");
                Debug.Log("***输出战斗调试数据完毕");
            }
        }

        //保存当前战斗力
        BattleManager.MyPower = (int)ShipOperate.GetTeamForce(Player.Team.Troop,
            Player.Team.mMainShipIndex);
        BattleManager.Drops.Clear();

        //统计伤亡
        BattleLost lost = new BattleLost();
        // Eight enemy slots; an entry becomes true when that enemy's die bit is set.
        bool[] enemyDieFlag = new bool[8];
        
        uint[] selfTeam = GetSelfTeam(mDataPacket);
        // Own slots 0-7 are checked, and an ID of 0 or uint.MaxValue counts as an empty slot. A
        // lost bit records a loss and, outside PVP-defend and alliance-PVE, removes a non-main
        // ship from the troop; otherwise a die bit records only a broken ship.
        for (int i = 0;i < 8; i++)
        {
            uint temp = selfTeam[i];
            if (temp == 0 || temp == uint.MaxValue)
            {
                continue;
            }

            if (mDataPacket.m_LostFlag.IsSetBit(i))
            {
                lost.AddTeamLost(i, (int)BattleManager.Balance.mBody.mTeamDataID[i]);
                if ((i != Player.MainShipIndex)
                    && (mDataPacket.m_LogicType != (byte)BattleLogicType.BT_PVPDEFEND)
                    && (mDataPacket.m_LogicType != (byte)BattleLogicType.BT_LOGIC_ALLIANCEPVE)
                    )
                {
                    TroopInterface.DecreaseTroop(Player.Team.Troop[i], 1);
                    // Writing uint.MaxValue marks the slot empty, the same value the empty-slot
                    // check skips.
                    Player.Team.Troop[i] = uint.MaxValue;
                }
            }
            else if (mDataPacket.m_DieFlag.IsSetBit(i))
            {
                lost.AddTeamBroken(i, (int)BattleManager.Balance.mBody.mTeamDataID[i]);
            }
        }

        // Enemy die bits come after the eight own bits, so enemy slot i uses bit i + 8, e.g. slot
        // 2 reads bit 10.
        for (int i = 0; i < 8; i++)
        {
            if (mDataPacket.m_DieFlag.IsSetBit(i + 8))
            {
                enemyDieFlag[i] = true;
                lost.AddEnemyLost(i, (int)BattleManager.Balance.mBody.mEnemyDataID[i]);
            }
        }
        // PVP-defend and alliance-PVE battles leave the balance's loss record unset.
        if ((mDataPacket.m_LogicType != (byte)BattleLogicType.BT_PVPDEFEND)
            && (mDataPacket.m_LogicType != (byte)BattleLogicType.BT_LOGIC_ALLIANCEPVE))
        {
            BattleManager.Balance.mLost = lost;
        }

        //战斗评价
        battleManager.ReCalculateValuate(mDataPacket.m_DieFlag);

        // The win normally comes from the recalculated valuation; for world-cup simulate the
        // server byte overrides it and is written back so later readers of the valuation agree.
        bool forceWin = battleManager.Valuate.mbFriendWin;
        if (mDataPacket.m_LogicType == (byte)BattleLogicType.BT_WORLDCUP_SIMULATE)
        {
            forceWin = mWin == 1;
            battleManager.Valuate.mbFriendWin = forceWin;
        }

        BattleManager.BattleWin = forceWin;
        BattleManager.SystemParamRate = mSystemParamRate;

        // Alliance battles skip playback here.
        if (mDataPacket.m_LogicType != (byte)BattleLogicType.BT_ALLIANCE)
            BattlePlayer.Play();
        //整理战斗过程中的BuffArchive
        battleManager.BuffArchive.SortList();

        //防止经验条提升过快
        BattleManager.NeedFly = true;
        ShipOperate.mIsCalcEffect = true;
        //逻辑类型
        switch ((BattleLogicType)mDataPacket.m_LogicType)
        {
            case BattleLogicType.BT_COMMON:   //主线战斗
                BattleMsgDelegate_Common(enemyDieFlag);
                break;
            case BattleLogicType.BT_STARRS:  //夺星战斗
                BattleMsgDelegate_Stars(enemyDieFlag);
                break;
            case BattleLogicType.BT_NAVIGATE: //巡航战斗
                BattleMsgDelegate_Navigate(enemyDieFlag);
                break;
            case BattleLogicType.BT_STAR_CAPTURE: //星球战
                BattleMsgDelegate_StarCapture(enemyDieFlag);
                break;
            case BattleLogicType.BT_ENDLESS:  //无尽战斗
                BattleMsgDelegate_Endless(enemyDieFlag);
                break;
            case BattleLogicType.BT_PVPDEFEND:  //pve玩家进攻
                BattleMsgDelegate_PvpDefend(enemyDieFlag, (int)mValuate.mCostTime);
                break;
            case BattleLogicType.BT_ALLIANCE_FUBEN:     //联盟副本
                // Alliance-dungeon and world-boss damage both come from the stats entry at index
                // 1.
                short battleindex = 1;
				uint damage = mValuate.mStat[battleindex].m_AllDamage;
                BattleMsgDelegate_AllianceFuben(enemyDieFlag, mValuate.mCostTime, damage);
                break;
            case BattleLogicType.BT_LEARNFROM: // 学员切磋
                BattleMsgDelegate_LearnFrom(enemyDieFlag);
                break;
			case BattleLogicType.BT_ARENA:	// 竞技场
                
                BattleMsgDelegate_Arena(enemyDieFlag);
                int nArenaBtTimes = 0;
                // An arena win grants the configured score times the VIP level's arena reward,
                // e.g. 10 × 2 = 20 arena score, and shows it as a tip. The challenge event gets 1
                // for a win and 0 for a loss.
                if (forceWin)
                {
                    nArenaBtTimes = 1;
                    uint nVipaddscore = (uint)Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).miArenaReward;
                    uint nAwardScore = GameConfigField.GetValue(GameConfigKeys.ArenaBattleSorce) * nVipaddscore;
                    Player.PlayerBase.AddCurrency(CurrencyType.ARENASCORE, nAwardScore);

                    CostAndGetTipDataList awardList = new CostAndGetTipDataList();
                    awardList.Clear();
                    awardList.AddMoney(CurrencyType.ARENASCORE, nAwardScore);
                    CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Arena, awardList);
                }

                Player.PlayerEvent(PLAYER_EVENT.EVENT_CHALLENGE_RES, (int)PLAYER_EVENT.EVENT_CHALLENGE_RES, nArenaBtTimes, 1);

                break;
            case BattleLogicType.BT_WORLDBOSS:   //世界boss
                BattleMsgDelegate_WorldBoss(enemyDieFlag);

                short BTindex = 1;
                uint damage1 = mValuate.mStat[BTindex].m_AllDamage;
                Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_WORLDBOSS_DAMAGE, damage1);

                break;
            case BattleLogicType.BT_ALLIANCE:   //联盟战
                BattleMsgDelegate_AllianceBattle();
                break;
            case BattleLogicType.BT_SPACE_PVP:  //太空pvp
                BattleMsgDelegate_SpacePvp();
                break;
            case BattleLogicType.BT_LOGCI_WORLDCUP: //2015 简陋的世界杯
                BattleMsgDelegate_WorldCup(mValuate);
                break;
            case BattleLogicType.BT_WORLDCUP_SIMULATE:  //2015 简陋的世界杯先行对战
                BattleMsgDelegate_WorldCupSimulate(mValuate);
                break;
            case BattleLogicType.BT_LOGIC_ALLIANCEPVE:      //联盟副本战 
                BattleMsgDelegate_AllianceBatPVE(mValuate);
                break;
            default:
                break;
        }
    }

    private void BattleMsgDelegate_Common(bool[] enemyDieFlag)
    {
        mOperator.CountPhy(BattleManager.BattleWin, mDataPacket.m_DeployID, mClientTime);
        mOperator.HandleBattleResult(enemyDieFlag, BattleManager.Balance);
    }

    private void BattleMsgDelegate_Stars(bool[] enemyDieFlag)
    {
        // PVE battles apply results through the operator; PVP only records the enemy team's battle
        // force, computed around its main ship index. Either way StarRsHandle then gets the win
        // flag, deploy ID and client time.
        if (mDataPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE)
        {
            mOperator.HandleBattleResult(enemyDieFlag, BattleManager.Balance);
        }
        else if (mDataPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP)
        {
            int index = mDataPacket.m_EnemyData.m_EnemyData.mTeamData.mMainShipIndex;
            ShipOperate.mIsCalcEffect = true;
            uint force = ShipOperate.GetTeamBattleForce(mDataPacket.m_EnemyData.m_EnemyData.mTeamData.Troop, index);
            Player.TempData.mEnemyBattleForce = force;
        }

        mOperator.StarRsHandle(BattleManager.BattleWin, mDataPacket.m_DeployID, mClientTime);
    }

    private void BattleMsgDelegate_Navigate(bool[] enemyDieFlag)
    {
        mOperator.CountPhy(BattleManager.BattleWin, mDataPacket.m_DeployID, mClientTime);
        mOperator.HandleBattleResult(enemyDieFlag, BattleManager.Balance);
        // nLost becomes 1 if any own lost bit 0-7 is set, else it stays 0, and is passed to the
        // no-loss achievement event.
        uint nLost = 0;
        for (int i = 0; i < 8; i++)
        {
            if (mDataPacket.m_LostFlag.IsSetBit(i))
            {
                nLost = 1;
                break;
            }
        }
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_FUBEN_NOT_LOST, nLost);
    }

    private void BattleMsgDelegate_StarCapture(bool[] enemyDieFlag)
    {
        // Same PVE/PVP split as the star battle, but with no star handling afterwards.
        if (mDataPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE)
        {
            mOperator.HandleBattleResult(enemyDieFlag, BattleManager.Balance);
        }
        else if (mDataPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP)
        {
            int index = mDataPacket.m_EnemyData.m_EnemyData.mTeamData.mMainShipIndex;
            ShipOperate.mIsCalcEffect = true;
            Player.TempData.mEnemyBattleForce = ShipOperate.GetTeamBattleForce(mDataPacket.m_EnemyData.m_EnemyData.mTeamData.Troop, index);
        }
    }

    private void BattleMsgDelegate_Arena(bool[] enemyDieFlag)
    {
    }
    private void BattleMsgDelegate_WorldBoss(bool[] enemyDieFlag)
    {
        mOperator.HandleBattleResult(enemyDieFlag, BattleManager.Balance);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_WORLDBOSS_COUNT, (int)PLAYER_EVENT.EVENT_WORLDBOSS_COUNT, 1, 1);
    }

    private void BattleMsgDelegate_LearnFrom(bool[] enemyDieFlag)
    {
    }

    private void BattleMsgDelegate_Endless(bool[] enemyDieFlag)
    {
        EndlessMarchMgr.Instance().OnEndlessBattleEnd(BattleManager.BattleWin, enemyDieFlag);
    }

    private void BattleMsgDelegate_PvpDefend(bool[] enemyDieFlag, int CostTime)
    {
        Player.PlayerEvent(PLAYER_EVENT.EVENT_PVP_TIMEFB, (int)PLAYER_EVENT.EVENT_PVP_TIMEFB, 1, 1);
        PvpFubenMgr.Instance().OnPvpFubenBattleEnd(BattleManager.BattleWin, enemyDieFlag, CostTime);
    }

    private void BattleMsgDelegate_AllianceFuben(bool[] enemyDieFlag, uint nCosttime, uint uDamage)
    {
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ALLIANCE_FUBEN, uDamage, nCosttime);
    }

    private void BattleMsgDelegate_AllianceBattle()
    {
        // Fires the alliance battle event and readies the battle; the attack award and beat-player
        // calls run only on a win, while the fight count event and AddUpFightCount run for every
        // fight.
        EventMgr.FireEvent(EventEnum.OnAllianceBattle_BattleMsg);
        BattleDelegate.OnBattleReady();
        if (BattleManager.BattleWin == true)
        {
            AllianceBattleMgr.Instance.AddAttackAward();
            AllianceBattleMgr.Instance.BeatPlayer();
            Player.PlayerEvent(PLAYER_EVENT.EVENT_ALNBATWIN_COUNT, (int)PLAYER_EVENT.EVENT_ALNBATWIN_COUNT, 1, 1);
        }
        Player.PlayerEvent(PLAYER_EVENT.EVENT_ALNBAT_COUNT,(int) PLAYER_EVENT.EVENT_ALNBAT_COUNT, 1, 1);

        //通知服务器添加联盟战打的次数
        AllianceBattleDataBase.Instance.AddUpFightCount();
    }

    private void BattleMsgDelegate_SpacePvp()
    {
        ShipOperate.mIsCalcEffect = true;

        // If no space-PVP player matches the deploy ID, the enemy force is recorded as 0.
        SpacePVPSimpleData data = SpacePVPMgr.Instance.GetSimplePlayerByDeployID((uint)BattleManager.Deploy);
        uint force = 0;
        if (data != null)
        {
            force = data.m_BattleForce;
        }

        Player.TempData.mEnemyBattleForce = force;
        if (BattleManager.BattleWin == true)
        {
            SpacePVPMgr.Instance.DefeatPlayer((uint)BattleManager.Deploy);
        }
        Player.PlayerEvent(PLAYER_EVENT.EVENT_OUTDOOR_ATTPLAYER, (int)PLAYER_EVENT.EVENT_OUTDOOR_ATTPLAYER, 1, 1);
    }


    //战斗检查
    private bool BattleFrameCheck(List<ServerSkillEffect> SEff, List<BG_SkillEffect> CEff)
    {
        // Returns true only when both lists have the same length and, at each index, the same
        // release index, skill ID and result count, with every result matching in damage, effect
        // result and self index; the first difference returns false, and two empty lists match.
        if (SEff.Count != CEff.Count)
        {
            return false;
        }
        
        for (int i = 0; i < SEff.Count; ++i)
        {
            ServerSkillEffect skillEffect = SEff[i];
            BG_SkillEffect effect = CEff[i];

            if (skillEffect.mReleaseIndex != effect.m_ReleaseIndex)
            {
                return false;
            }

            if (skillEffect.mSkillID != effect.m_SkillID)
            {
                return false;
            }

            if (skillEffect.mResult.Count != effect.m_ResultCount)
            {
                return false;
            }

            for (int j = 0; j < skillEffect.mResult.Count; ++j)
            {
                EffectResult result = skillEffect.mResult[j];
                BG_EffectResult results = effect.m_Result[j];

                if (result.mDamage != results.m_Damage)
                {
                    return false;
                }

                if (result.mEffResult != results.m_EffResult)
                {
                    return false;
                }

                if (result.mSelfIndex != results.m_SelfIndex)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 获取当前战斗中我方全队
    /// </summary>
    /// <returns></returns>
    private uint[] GetSelfTeam(BattleDataPacket mDataPacket)
    {
        // Slot-ordered ship IDs of the player's team, taken from the packet.
        return mDataPacket.m_SelfData.m_PlayerData.mTeamData.Troop;
    }

    /// <summary>
    /// 获取当前战斗中敌方全队
    /// </summary>
    /// <returns></returns>
    private uint[] GetEmemyTeam(BattleDataPacket mDataPacket)
    {
        // PVE enemies are looked up as deploy row, then monster team, then monster IDs, copied
        // into an 8-slot array whose unused slots stay 0; otherwise the enemy troop from the
        // packet is returned.
        if (mDataPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE)
        {
            MapDeployField deply = Table<MapDeployField>.GetField(mDataPacket.m_DeployID);
            MonsterTeamField team = Table<MonsterTeamField>.GetField(deply.MonsterTeamID);
            uint[] monsters = new uint[8];
            for (int i = 0; i < team.MonsterIDs.Length; i++)
            {
                monsters[i] = (uint)team.MonsterIDs[i];
            }
            return monsters;
        }

        return mDataPacket.m_EnemyData.m_EnemyData.mTeamData.Troop;
    }

    /// <summary>
    /// 是否是联盟战
    /// </summary>
    /// <returns></returns>
    private bool IsAllianceBattle()
    {
        return (mDataPacket.m_LogicType == (byte)BattleLogicType.BT_ALLIANCE);
    }
    /// <summary>
    /// 获取联盟战中我放的队伍数据
    /// </summary>
    private PlayerTeamData GetAllianceTeamData()
    {
        // Alliance member i is placed at troop slot ships[i] when flag bit i is set, e.g. member 4
        // goes to slot 7; members whose bit is unset leave their slot at its default.
        int[] ships = new int[5] { 1, 2, 3, 4, 7 }; //拿到飞船的站位
        PlayerTeamData data = new PlayerTeamData();
        BattleAllianceData alliance = mDataPacket.m_SelfData.m_BattleAllianceSelfData;
        for (int i = 0; i < 5; ++i)
        {
            if (alliance.m_ShipFlag.IsSetBit(i))
            {
                data.Troop[ships[i]] = alliance.m_ShipMems[i].m_ShipMemory.m_Type;
            }
        }

        return data;
    }

    /// <summary>
    /// 2015 简陋的世界杯
    /// </summary>
    /// <param name="valuate"></param>
    private void BattleMsgDelegate_WorldCup(BG_BattleValuate valuate)
    {
        PvpWorldCupManager.BattleRet(valuate);
    }

    /// <summary>
    /// 2015 世界杯先行对抗
    /// </summary>
    /// <param name="valuate"></param>
    private void BattleMsgDelegate_WorldCupSimulate(BG_BattleValuate valuate)
    {

    }

	/// <summary>
	/// 联盟副本对战
	/// </summary>
	/// <param name="valuate"></param>
	void BattleMsgDelegate_AllianceBatPVE(BG_BattleValuate valuate)  
    { 
        // The current battle command supplies the battle point index used to find its config row.
        AllianeBatPVEBattleCmd battleCmd = BattleDelegate.GetBattleCmd() as AllianeBatPVEBattleCmd;

        AllianceBatMonsterField battlePointField = Table<AllianceBatMonsterField>.GetField(battleCmd.mnIndex);
        // The result for this battle point is stored as 1 for a win and 2 for a loss, and the
        // fight count is increased either way.
        if (valuate.mbFriendWin)
        {
            AllianceManager.GetAllianceData().mSelfMember.m_uBatRet[battlePointField.mArrIndex] = (byte)1;
        }
        else
        {
            AllianceManager.GetAllianceData().mSelfMember.m_uBatRet[battlePointField.mArrIndex] = (byte)2;
        }
		++AllianceManager.GetAllianceData().mSelfMember.m_uBatCount;

        CostAndGetTipDataList getList = new CostAndGetTipDataList();
        getList.Clear();
        //胜利的飘货币
        if (valuate.mbFriendWin
            && battlePointField.mMoneyType >= 0
            && battlePointField.mMoneyCount > 0)
        {
            Player.PlayerBase.AddCurrency((CurrencyType)(battlePointField.mMoneyType), 
                (uint)battlePointField.mMoneyCount);

            getList.AddMoney((CurrencyType)(battlePointField.mMoneyType), 
                (uint)battlePointField.mMoneyCount);
        }
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceBattle, getList);
    }
}
