/*
 * Decodes World Cup PvP replies and applies them to the client. FromBuffer reads the reply code
 * and then the body that code carries into instance fields; many codes, including the CRC
 * variants, carry nothing more. ProcessMessage copies those fields into PvpWorldCupManager
 * statics, shows or hides UI, pushes tips and raises events. Several branches also rely on
 * PvpWorldCupMsg.mState, mGroup and muEnemyGUID, static values naming the current stage, group and
 * opponent. Those values must therefore be set before the matching reply is processed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World Cup replies; mType is a PvpWorldCupMsgType reply code that picks both the body layout and the
/// reaction.
/// </summary>
public class GCPvpWorldCup : Message
{
    private byte mType;
    /// <summary>
    /// Game state from a ready reply, cast to WordlCupGameState when processed.
    /// </summary>
    private byte mGameState;
    private byte mReady;
    private uint mGUID;
    /// <summary>
    /// Battle countdown from a ready reply, later stored in Data.m_uBatCountDown.
    /// </summary>
    private uint mTime;
    private WorldCupInfo mData = new WorldCupInfo();
    private PvpWorldCupEnemyDataMsg mTargetData = new PvpWorldCupEnemyDataMsg();
    /// <summary>
    /// Enemy records keyed by player GUID. The dictionary is rebuilt on each all-enemy reply and
    /// handed to the manager by reference.
    /// </summary>
    private Dictionary<uint, PvpWorldCupEnemyDataMsg> mEnemyData = new Dictionary<uint, PvpWorldCupEnemyDataMsg>();
    /// <summary>
    /// Fixed at 16 slots, created on first read and handed to PvpWorldCupManager.Enemy32List by
    /// reference.
    /// </summary>
    private PvpWorldCup32DataMsg[] m32EnemyList = new PvpWorldCup32DataMsg[16];
    /// <summary>
    /// Single opponent record, shared by the one-enemy reply and the enemy-ready reply.
    /// </summary>
    private PvpWorldCupEnemyDataMsg mPvpWorldCupEnemyDataMsg = new PvpWorldCupEnemyDataMsg();
    /// <summary>
    /// The two sides of a battle, read in order. Either side may be the local player.
    /// </summary>
    private PvpWorldCupEnemyDataMsg mVideoData1 = new PvpWorldCupEnemyDataMsg();
    private PvpWorldCupEnemyDataMsg mVideoData2 = new PvpWorldCupEnemyDataMsg();
    /// <summary>
    /// Only its GUID is used when a purchase is processed.
    /// </summary>
    private PvpWorldCupBuyBatCount mBuyBatCount = new PvpWorldCupBuyBatCount();
    private PvpWorldCupAwardInfo mAwardInfo = new PvpWorldCupAwardInfo();

    public GCPvpWorldCup() : base((byte)MsgDef.GCPvpWorldCup) 
    { 
    
    }

    public override Message CreateMessage()
    {
        return new GCPvpWorldCup();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
        if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_DATA_SUCC)//102
        {
            // Clearing before Read leaves no value from an earlier read behind.
            mData.Clear();
            mData.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_AWARDINFO)
        {
            mAwardInfo.Clear();
            mAwardInfo.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_DATA_CRCSUCC)//103
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPTARGET_DATA_SUCC)//104
        {
            mTargetData.Clear();
            mTargetData.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPTARGET_DATA_CRCSUCC)//105
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_SUCC)//106
        {
            mEnemyData = new Dictionary<uint, PvpWorldCupEnemyDataMsg>();
            // The body always holds 30 records. Each record is read even when it is skipped, so
            // the stream stays aligned.
            for ( int i = 0; i < 30; ++i )
            {
                PvpWorldCupEnemyDataMsg data = new PvpWorldCupEnemyDataMsg();
                data.Clear();
                data.Read(s);
                // The GUID is unsigned, so this skips only zero, meaning an empty slot. Two
                // records with the same nonzero GUID would make Dictionary.Add throw
                // ArgumentException.
                if (data.m_uPlayerGUID <= 0)
                {
                    continue;
                }
                mEnemyData.Add(data.m_uPlayerGUID, data);
            }
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_CRCSUCC)
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMY_DATA_SUCC
            || (PvpWorldCupMsgType)mType == PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_UPDATEA_SUCC)//110 123
        {
            // Exactly 16 entries are read for both the initial code and the update code.
            for (int i = 0; i < 16; ++i)
            {
                if (null == m32EnemyList[i])
                {
                    m32EnemyList[i] = new PvpWorldCup32DataMsg();
                }
                m32EnemyList[i].Clear();
                m32EnemyList[i].Read(s);
            }
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMY_DATA_CRCSUCC)//111
        {
            
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMYONT_DATA_SUCC)//112
        {
            mPvpWorldCupEnemyDataMsg.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMYONT_DATA_CRCSUCC)//113
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_NOTOPEN)//200
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_READY_SUCC)//116
        {
            // The countdown comes before the game state in the body.
            s.PopRecvBuffer(out mTime);
            s.PopRecvBuffer(out mGameState);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_NOTREADYTIME)//201
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_FAILE)//118
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_SUCC)//117
        {
            mPvpWorldCupEnemyDataMsg.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_SUCC)
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_FAIL)//120
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_BATCANCEL)//202
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_FAIL)//203
        {

        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_BATVIDEO 
            || (PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_SUCC)//121 122
        {
            // Both sides are cleared first, then read in order: the first side into mVideoData1
            // and the second into mVideoData2.
            mVideoData1.Clear();
            mVideoData2.Clear();
            mVideoData1.Read(s);
            mVideoData2.Read(s);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_BUYBATCOUN_SUCC)
        {
            mBuyBatCount.Read(s);
        }
    }

    public override void ProcessMessage(Session s)
    {
        // Every reply calls CloseWaitUpdate first, whatever its code; some branches call it again.
        WaitUpdate.CloseWaitUpdate();
        if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_DATA_SUCC)//102
        {
            // The manager takes this message's WorldCupInfo object itself. The rent UI then opens
            // and the local rank is saved from the new data.
            PvpWorldCupManager.Data = mData;

            WaitUpdate.CloseWaitUpdate();
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRentUI);
            PvpWorldCupManager.SaveLocalRank();
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_AWARDINFO)//128
        {
            PvpWorldCupManager.OnRecvAwardInfo(mAwardInfo);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_DATA_CRCSUCC)//103
        {
            // The CRC variant brings no data, so the UI opens on what the manager already holds.
            WaitUpdate.CloseWaitUpdate();
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRentUI);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPTARGET_DATA_SUCC)//104
        {
            
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPTARGET_DATA_CRCSUCC)//105
        {
            
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_SUCC)//106
        {
            // The dictionary built in FromBuffer becomes the manager's enemy data before listeners
            // are notified. The CRC reply below raises the same event without new data.
            PvpWorldCupManager.EnemyData = mEnemyData;
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnAllWorldCupEnemyData, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_CRCSUCC)//107
        {
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnAllWorldCupEnemyData, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_OPENUI_PLAYERFULL)//108
        {
            WaitUpdate.CloseWaitUpdate();
            CommonTip.PushMsg(STRDIC_TYPE.PvpWorldCupPlayerFull);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPSELECTTROOP_CLOSE)//109
        {
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
            CommonTip.PushMsg(STRDIC_TYPE.PvpWorldCupClose);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMY_DATA_SUCC)//110
        {
            // Hands over the 16-slot array. Listeners get the same OnAllWorldCupEnemyData event as
            // for the all-enemy reply.
            PvpWorldCupManager.Enemy32List = m32EnemyList;
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnAllWorldCupEnemyData, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMY_DATA_CRCSUCC)//111
        {
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnAllWorldCupEnemyData, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMYONT_DATA_SUCC)//112
        {
            // Stores the single opponent under the current stage and enemy GUID, then opens the
            // dispose UI in PvP mode for the same stage, group and opponent.
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, PvpWorldCupMsg.muEnemyGUID, mPvpWorldCupEnemyDataMsg);
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.ePvp, PvpWorldCupMsg.mState,
                                        PvpWorldCupMsg.mGroup, PvpWorldCupMsg.muEnemyGUID);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP32ENEMYONT_DATA_CRCSUCC)//113
        {
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.ePvp, PvpWorldCupMsg.mState,
                                        PvpWorldCupMsg.mGroup, PvpWorldCupMsg.muEnemyGUID);
            
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_NOTOPEN)//200
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOpen).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_READY_SUCC)//116
        {
            // The game state read with the reply both marks the local player's 32-player entry and
            // sets ready to 1. The countdown from the body then replaces Data.m_uBatCountDown.
            PvpWorldCupManager.SetSlef32PlayerData((WordlCupGameState)mGameState);
            PvpWorldCupManager.SetBatReady((WordlCupGameState)mGameState, 1);
            PvpWorldCupManager.Data.m_uBatCountDown = mTime;
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnWorldCupReadySucc, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_NOTREADYTIME)//201
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotReadyTime).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_SUCC)//117
        {
            // The opponent's record is stored, and its own countdown value becomes the shared
            // battle countdown.
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, PvpWorldCupMsg.muEnemyGUID, mPvpWorldCupEnemyDataMsg);
            PvpWorldCupManager.Data.m_uBatCountDown = mPvpWorldCupEnemyDataMsg.m_uBatCountDown;
            EventArgEx aData = new EventArgEx();
            // The byte argument tells listeners which case fired: 1 here with fresh data, 2 for
            // the CRC reply and 0 for the failure below.
            aData.Add((byte)1);
            EventMgr.FireEvent(EventEnum.OnWorldCupEnemyReadyState, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_CRCSUCC)//126
        {
            // The CRC variant has no body, so it marks the already stored opponent record, found
            // by stage, group and GUID, as ready. The failure branch marks the same record
            // unready.
            PvpWorldCupEnemyDataMsg aEnemyData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState, PvpWorldCupMsg.mGroup, PvpWorldCupMsg.muEnemyGUID);
            aEnemyData.m_nReady = (int)WordlCupPlayerState.WordlCupPlayerState_Ready;
            EventArgEx aData = new EventArgEx();
            aData.Add((byte)2);
            EventMgr.FireEvent(EventEnum.OnWorldCupEnemyReadyState, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_ENEMYREADY_FAILE)//118
        {
            PvpWorldCupEnemyDataMsg aEnemyData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState, PvpWorldCupMsg.mGroup, PvpWorldCupMsg.muEnemyGUID);
            aEnemyData.m_nReady = (int)WordlCupPlayerState.WordlCupPlayerState_UnReady;
            EventArgEx aData = new EventArgEx();
            aData.Add((byte)0);
            EventMgr.FireEvent(EventEnum.OnWorldCupEnemyReadyState, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_SUCC)//119
        {
            // Cancelling clears ready for the current stage and resets the countdown to zero.
            PvpWorldCupManager.SetBatReady(PvpWorldCupMsg.mState, 0);
            PvpWorldCupManager.Data.m_uBatCountDown = 0;
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnWorldCupCancelReadSucc, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADY_FAIL)//120
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotReadyState).mStrContent);
            UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_BATCANCEL)//202
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupBatFailReady).mStrContent);
            // Battle cancel and game timeout share the same teardown: show a tip, hide the curtain
            // if it is shown, then end the battle.
            if (Curtain.IsShow)
            {
                Curtain.HideCurtain();
            }
            BattleDelegate.OnBattleEnd();
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_GAMETIMEOUT_FAUL)//209
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNowEnd).mStrContent);
            if (Curtain.IsShow)
            {
                Curtain.HideCurtain();
            }
            BattleDelegate.OnBattleEnd();
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_BATVIDEO)//121
        {
            // Both sides are stored under the current stage by their own GUIDs before the local
            // result flag is set.
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, mVideoData1.m_uPlayerGUID, mVideoData1);
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, mVideoData2.m_uPlayerGUID, mVideoData2);
            // The slot index is the stage value minus 2; for example, a stage value of 3 selects
            // m_32Enemy[1].
            int aIndex = (int)PvpWorldCupMsg.mState - 2;
            // The flag is set only when the local player is one of the two sides: 1 if that side's
            // m_uBatFlag is 1, otherwise 2. If neither side matches, the flag is left as it is.
            if (mVideoData1.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                if (mVideoData1.m_uBatFlag == 1)
                {
                    PvpWorldCupManager.Data.m_32Enemy[aIndex].m_uFlag = 1;
                }
                else
                {
                    PvpWorldCupManager.Data.m_32Enemy[aIndex].m_uFlag = 2;
                }
            }
            else if (mVideoData2.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                if (mVideoData2.m_uBatFlag == 1)
                {
                    PvpWorldCupManager.Data.m_32Enemy[aIndex].m_uFlag = 1;
                }
                else
                {
                    PvpWorldCupManager.Data.m_32Enemy[aIndex].m_uFlag = 2;
                }
            }
            // Played with the World Cup battle logic, unlike the code below, which plays with
            // BT_REPLAY and changes no flag.
            PvpWorldCupManager.PlayVideo(BattleLogicType.BT_LOGCI_WORLDCUP, mVideoData1, mVideoData2);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_SUCC)//122
        {
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, mVideoData1.m_uPlayerGUID, mVideoData1);
            PvpWorldCupManager.Set32PlayerData(PvpWorldCupMsg.mState, mVideoData2.m_uPlayerGUID, mVideoData2);
            PvpWorldCupManager.PlayVideo(BattleLogicType.BT_REPLAY, mVideoData1, mVideoData2);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_VIDEO_FAIL)//203
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotWorldCupBatVideo).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPALLENEMY_DATA_NULL)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotEnemyData).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_UPDATEA_SUCC)//123
        {
            // Only fires the update event.
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnWorldCup32DataUpdateSucc, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GG_WORLDCUP_SIGNUP_SUCC)//124
        {
            // Sign-up success sets Data.m_uFlag to 1 before listeners run.
            PvpWorldCupManager.Data.m_uFlag = 1;
            EventArgEx aData = new EventArgEx();
            EventMgr.FireEvent(EventEnum.OnWorldCupSignUp, aData);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_GETAWARD_SUCC)//125
        {
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GG_WORLDCUP_ACTOPEN)//205
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOperator).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GG_WORLDCUP_NOTJOIN_GROUP)//206
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotJoinGroup).mStrContent);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_CANCELREADYBAT_FAIL)//207
        {
            // Both ready failures push their tip and close the verify, rent and dispose UIs.
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupsReadyFail).mStrContent);
            UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUPBAT_READYBAT_FAIL)//208
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupReadyFail).mStrContent);
            UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_CLOSE)//210
        {
            CommonTip.PushMsg(STRDIC_TYPE.WorldCupClose);
        }
        else if ((PvpWorldCupMsgType)mType == PvpWorldCupMsgType.GC_WORLDCUP_BUYBATCOUN_SUCC)
        {
            // The cost is the base price plus one rate step for every full WorldCupBuyCount
            // purchases already made, using integer division. Example with base 20, step 5, rate
            // 10 and 7 earlier purchases: 20 + (7 / 5) * 10 = 30. The counters rise only after
            // this, so each purchase is priced on the earlier ones.
            uint uCost = GameConfigField.GetValue(GameConfigKeys.WorldCupBuyBatCount)
                + (PvpWorldCupManager.Data.m_uBuyCount / GameConfigField.GetValue(GameConfigKeys.WorldCupBuyCount))
                * GameConfigField.GetValue(GameConfigKeys.WorldCupBuyCountRate);

            // Tokens are deducted locally by the same cost that the tip below shows.
            Player.PlayerBase.ReduceCurrency(CurrencyType.TOKEN, uCost);
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_WORLDCUP_BUYBATCOUNT);
            
            CommonTip.PushMsg(STRDIC_TYPE.WorldCupBuyBatCountSucc);
            PvpWorldCupManager.Data.m_uBuyBatCount += 1;
            PvpWorldCupManager.Data.m_uBuyCount += 1;

            EventArgEx aEventArgEx = new EventArgEx();
            // Listeners receive the GUID from the purchase body.
            aEventArgEx.Add(mBuyBatCount.m_GUID);
            EventMgr.FireEvent(EventEnum.OnBuyWorldCupBatCountSucc, aEventArgEx);

            CostAndGetTipDataList mCostList = new CostAndGetTipDataList();
            mCostList.Clear();
            mCostList.AddMoney(CurrencyType.TOKEN, uCost);
            CostAndGetTipLogic.PushCostMoneyTip(CurrencyLogicType.CULOGIC_WORLDCUP_BUYBATCOUNT, mCostList);
        }
    }
}
