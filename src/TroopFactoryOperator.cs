/*
 * Static logic for a building's troop production queue, kept in the BuildingProduceArchive that
 * ProduceInterface returns for the building GUID. SendProduce stores the queue and start time in
 * mTroopData, derives mFinishTime and mGainTime, and sends the request to the server.
 * BalanceTroops replays the server time elapsed since mTroopData.mTime, moving finished units from
 * mProduce into mGain and advancing mTime, so GetCanGatherTroopList and GatherTroops call it
 * before reading mGain. Gathering, cancelling and speeding up credit troops to the player and send
 * a matching CGRqBuildingProduce message. The methods that read an existing archive return early
 * unless its control type is TroopMake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//生产器送兵逻辑类
public class TroopFactoryOperator : MonoBehaviour
{
    /// <summary>
    /// 开始制造
    /// </summary>
    /// <param name="produceList"></param>
    static public void SendProduce(GUID guid, List<MakeProduce> produceList)
    {
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, true);
        if (null == produce)
        {
            return;
        }
        uint uTime = Player.GetCurServerTime();
        // The control type, queue and mTime must be set before CalFinishTime and CalGainTime run.
        // Both return 0 unless the type is TroopMake and mProduce is non-empty, and both add their
        // durations to mTroopData.mTime.
        produce.SetCtrlType(BuildFunCtrlEnum.TroopMake);
        produce.mBuildGuid = (ulong)guid.Value;
        // The archive keeps a reference to the caller's list, so BalanceTroops later changes that
        // same list as units finish.
        produce.mTroopData.mProduce = produceList;
        produce.mTroopData.mTime = uTime;
        uint finishTime = CalFinishTime(guid);
        produce.mFinishTime = finishTime;
        // mGain is not emptied here, so CalGainTime returns 0 if troops from an earlier run are
        // still waiting in it.
        produce.mTroopData.mGainTime = CalGainTime(guid);
        CGRqBuildingProduce msgProduce = new CGRqBuildingProduce();
        msgProduce.CtrlType = (byte)BuildFunCtrlEnum.TroopMake;
        msgProduce.GUID = (ulong)guid.Value;
        msgProduce.ServerTime = uTime;
        int nCounter = 0;
        foreach (var make in produceList)
        {
            // Only the first GetMaxCount() queue entries fit in the message. Any further entries
            // stay in the local archive without being sent.
            if (nCounter >= msgProduce.TroopsMake.GetMaxCount())
            {
                break;
            }
            msgProduce.TroopsMake.mDataType[nCounter] = make.mType;
            msgProduce.TroopsMake.mDataNum[nCounter] = (ushort)make.mCount;
            nCounter++;
        }
        // mNum records how many slots of the type and count arrays were filled.
        msgProduce.TroopsMake.mNum = nCounter;
        Player.SendMessage(msgProduce, Player.GameSession);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_MAKE_TROOP);

        // The request is not awaited; the make sound plays right after it is sent.
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smake_Ship;
        PlayNormalSound.sui_AudioSource.audio.Play();

    }

    /// <summary>
    /// Recomputes the gain and finish times for a building whose archive is in TroopMake mode; any
    /// other control type is left unchanged.
    /// </summary>
    static public void OnRecvPlayerData(GUID guid)
    {
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, true);
        if (null == produce)
        {
            return;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return;
        }
        // Both calls read mTroopData.mTime and mProduce, and each can write its own field on the
        // archive as well as returning the value.
        produce.mTroopData.mGainTime = CalGainTime(guid);
        produce.mFinishTime = CalFinishTime(guid);
    }

    /// <summary>
    /// 获得制造所需要时间
    /// </summary>
    /// <param name="produceList"></param>
    /// <returns></returns>
    static public uint GetMakeTime(GUID guid, List<MakeProduce> produceList)
    {
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return 0;
        }
        short nTimeReduce = build.m_nBuildProduceGain;

        // The gain is a percentage cut. With m_nBuildProduceGain 20, each unit takes 80% of its
        // table time.
        float fReRate = (100f - nTimeReduce) / 100;
        float fTotleTime = 0;
        foreach (var make in produceList)
        {
            uint type = make.mType;
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(type));
            if (null == data)
            {
                // Troop types with no table row add no time.
                continue;
            }
            float fNeedTime = (float)data.mMakeNeedTime * 1 * fReRate;
            fTotleTime += fNeedTime * make.mCount;
        }

        // The sum is rounded up once at the end, not per unit. For example, 3 units of 7.5 s give
        // 22.5, returned as 23.
        uint uCeilTime = (uint)Math.Ceiling(fTotleTime);
        return uCeilTime;
    }

    /// <summary>
    /// 获得制造兵的容量
    /// </summary>
    /// <param name="produceList"></param>
    /// <returns></returns>
    static public int GetMakeVolume(List<MakeProduce> produceList)
    {
        int nItemVolume = 0;
        foreach (var make in produceList)
        {
            uint type = make.mType;
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(type));
            if (null == data)
            {
                continue;
            }
            // Each unit adds its row's mStarHingCoint, and types without a row add nothing, so an
            // empty list gives 0. For example, 4 units with mStarHingCoint 3 give 12.
            nItemVolume += (int)(data.mStarHingCoint * (int)make.mCount);
        }
        return nItemVolume;
    }

    /// <summary>
    /// 平衡兵数
    /// </summary>
    /// <param name="guid"></param>
    static public Boolean BalanceTroops(GUID guid,
        short aiOldProduceTimeGain, uint nCurTime)
    {
        // False means there is no troop-make archive for the building. True means the archive was
        // brought up to nCurTime.
        if (guid.Value == 0)
        {
            return false;
        }
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return false;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return false;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return false;
        }
        // An empty queue returns true at once and leaves mGain, mTime and mFinishTime unchanged.
        if (produce.mTroopData.mProduce.Count <= 0)
        {
            return true;
        }
        // This is the time elapsed since mTroopData.mTime, the moment the head unit of the queue
        // started.
        uint uDiffTime = nCurTime - produce.mTroopData.mTime;

        // Elapsed time is split using the caller's gain. The finish time below is rescaled to the
        // building's current m_nBuildProduceGain.
        short nTimeReduce = aiOldProduceTimeGain;

        float fReRate = (100f - nTimeReduce) / 100;
        float fTotleTime = 0;

        // uRemainder holds the time already spent on the first unit that has not finished.
        uint uRemainder = 0;
        List<MakeProduce> gatherMake = new List<MakeProduce>();
        foreach (var make in produce.mTroopData.mProduce)
        {
            uint type = make.mType;
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(type));
            float fNeedTime = (float)data.mMakeNeedTime * 1 * fReRate;
            Boolean bTimeIsUsedUp = false;
            MakeProduce gatherTroop = new MakeProduce();
            gatherTroop.mType = type;
            gatherTroop.mCount = 0;
            // Units finish one at a time in queue order. Example: mTime 1000, nCurTime 1025, 10 s
            // per unit and three queued. Two units finish at 10 and 20. The third would end at 30,
            // which is past 25, so uRemainder is 5.
            for (int i = 0; i < make.mCount; i++)
            {
                float fTmpTotalTime = fTotleTime + fNeedTime;
                if (fTmpTotalTime > uDiffTime)
                {
                    // The cast to uint drops any fraction of the partial time.
                    uRemainder = (uint)(uDiffTime - fTotleTime);
                    bTimeIsUsedUp = true;
                    break;
                }
                else
                {
                    fTotleTime = fTmpTotalTime;
                    gatherTroop.mCount++;
                }
            }
            if (gatherTroop.mCount > 0)
            {
                gatherMake.Add(gatherTroop);
            }
            // Once a unit cannot finish, later queue entries receive no progress.
            if (bTimeIsUsedUp)
            {
                break;
            }
        }
        //收获
        foreach (var subGather in gatherMake)
        {
            Boolean bIsAdd = true;
            // Finished units are added to an existing mGain entry of the same type, or the new
            // entry is appended when none matches.
            foreach (var gain in produce.mTroopData.mGain)
            {
                if (gain.mType == subGather.mType)
                {
                    gain.mCount += subGather.mCount;
                    bIsAdd = false;
                    break;
                }
            }
            if (bIsAdd)
            {
                produce.mTroopData.mGain.Add(subGather);
            }
            // The matching queue entry is reduced by the finished count, or removed when fully
            // done. The break follows Remove at once, so the loop never continues over the changed
            // list.
            foreach (var subProduce in produce.mTroopData.mProduce)
            {
                if (subProduce.mType == subGather.mType)
                {
                    if (subProduce.mCount <= subGather.mCount)
                    {
                        produce.mTroopData.mProduce.Remove(subProduce);
                    }
                    else
                    {
                        subProduce.mCount -= subGather.mCount;
                    }
                    break;
                }
            }
        }
        // Moving mTime back by uRemainder keeps partial progress. In the example above, mTime
        // becomes 1020 and the remaining unit needs 5 more seconds.
        produce.mTroopData.mTime = nCurTime - uRemainder;
        // When mGain is non-empty, CalGainTime returns 0 without writing, so mGainTime becomes 0
        // and GetGainRemainTime reports the troops as ready.
        produce.mTroopData.mGainTime = CalGainTime(guid);

        //加速时间是在原来的基础上进行加速的
        //需要计算加速的时间
        int nBeFastTime = (int)(produce.mFinishTime - nCurTime);
        // The time left under the old gain is turned back into base time, then scaled by the
        // current gain. Example: 100 s left with old gain 20 gives ceil(100*100/80) = 125. With
        // current gain 50 that is ceil(62.5) = 63, so the finish becomes nCurTime + 63.
        int nCounTime = (int)Math.Ceiling(nBeFastTime * 100.0f / (100 - aiOldProduceTimeGain));
        // If the finish time has already passed, nCounTime is not positive for a gain below 100,
        // and mFinishTime is kept.
        if (nCounTime > 0)
        {
            float fReRateBase = (100 - build.m_nBuildProduceGain) / 100.0f;
            uint nLastTime = (uint)Math.Ceiling((double)(nCounTime * fReRateBase));
            produce.mFinishTime = nLastTime + nCurTime;
        }

        return true;

    }

    static public UInt64 GetGainRemainTime(GUID guid, uint nCurTime)
    {
        if (guid.Value == 0)
        {
            return 0;
        }

        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return 0;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return 0;
        }
        // Returns the seconds until mGainTime. A gain time at or before nCurTime gives 0 instead
        // of a negative difference, as does a missing troop-make archive.
        if (produce.mTroopData.mGainTime >= nCurTime)
        {
            return (UInt64)(produce.mTroopData.mGainTime - nCurTime);
        }
        return 0;

    }

    static public UInt64 GetFinishRemainTime(GUID guid, uint uCurTime)
    {
        if (guid.Value == 0)
        {
            return 0;
        }

        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return 0;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return 0;
        }
        // Uses the same clamping as GetGainRemainTime, measured against mFinishTime.
        if (produce.mFinishTime >= uCurTime)
        {
            return (UInt64)(produce.mFinishTime - uCurTime);
        }
        else
            return 0;

    }

    static public List<MakeProduce> GetCanGatherTroopList(GUID guid)
    {
        if (guid.Value == 0)
        {
            return null;
        }
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return null;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return null;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return null;
        }
        // Balancing first, with the current server time and gain, makes mGain include every unit
        // finished up to now.
        uint nCurTime = Player.GetCurServerTime();
        if (!BalanceTroops(guid, build.m_nBuildProduceGain, nCurTime))
        {
            return null;
        }
        // Returns the archive's own mGain list, not a copy, so a later GatherTroops clearing it
        // also empties what the caller holds. The list may be empty.
        return produce.mTroopData.mGain;
    }

    static public void GatherTroops(GUID guid, uint nCurTime)
    {
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return;
        }
        // BalanceTroops must run first so mGain holds everything finished by nCurTime.
        if (!BalanceTroops(guid, build.m_nBuildProduceGain, nCurTime))
        {
            return;
        }
        // If nothing has finished yet, no troops are added and no message is sent.
        if (produce.mTroopData.mGain.Count <= 0)
        {
            return;
        }
        int nItemVolume = 0;
        foreach (var make in produce.mTroopData.mGain)
        {
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(make.mType));
            nItemVolume += (int)(data.mStarHingCoint * make.mCount);
        }
        // When this check fails, a storage-full tip is shown and the gained troops stay in mGain.
        if (!CheckCanGaterTroops(nItemVolume))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopsStorageFull).mStrContent);
            return;
        }
        uint uGainTroopNum = 0;
        // uGainTroopNum totals the units of every type for the building animation.
        foreach (var subGain in produce.mTroopData.mGain)
        {
            uGainTroopNum += subGain.mCount;
            TroopInterface.AddPlayerTroops(subGain.mType, subGain.mCount);
        }
        Home.mHomeScirpt.UpDateBuildAnim(null, (ulong)guid.Value, uGainTroopNum);

        // The message is built from mGain, so it must be sent before mGain is cleared.
        SendMsgGatherTroops(guid, produce.mTroopData.mGain, nCurTime);
        produce.mTroopData.mGain.Clear();
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_GATHER_TROOP);

        // With mGain now empty, CalGainTime measures the next unit from the mTime left by
        // BalanceTroops, or returns 0 if the queue is empty.
        produce.mTroopData.mGainTime = CalGainTime(guid);
        // When nothing is queued any more, the archive is cleared and its control type reset, so
        // IsBusy and the other TroopMake checks treat the building as idle.
        if (produce.mTroopData.mProduce.Count <= 0)
        {
            produce.Clear();
            produce.SetCtrlType(BuildFunCtrlEnum.UnKnow);
        }

        // The gather sound plays on the building's own AudioSource only when its model is present
        // in Home.BuildMap.
        if (Home.BuildMap.ContainsKey(build.m_uBuildGUID) == true)
        {
            AudioSource buildingModelAudio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList>().audio;
            buildingModelAudio.clip = PlayNormalSound.sbuilding_GainShip;
            buildingModelAudio.Play();
        }
    }

    static private void SendMsgGatherTroops(GUID guid, List<MakeProduce> gatherMake,
        uint nCurTime)
    {
        CGRqBuildingProduce msgProduce = new CGRqBuildingProduce();
        msgProduce.CtrlType = (byte)BuildFunCtrlEnum.GatherTroops;
        msgProduce.ServerTime = nCurTime;
        msgProduce.GUID = (ulong)guid.Value;
        foreach (var subGather in gatherMake)
        {
            GatherProduce trp = new GatherProduce();
            trp.mType = subGather.mType;
            trp.mCount = subGather.mCount;
            msgProduce.GatherTroops.GatherList.Add(trp);
            // Each gathered entry also raises EVENT_GATHER_TROOP with last argument 0; the
            // speed-up path raises the same event with 1.
            Player.PlayerEvent(PLAYER_EVENT.EVENT_GATHER_TROOP, (int)subGather.mType, (int)subGather.mCount,0);
        }
        Player.SendMessage(msgProduce, Player.GameSession);
    }

    /// <summary>
    /// Returns mTroopData.mTime plus the time of every queued unit at the building's current gain,
    /// and also stores the result in mFinishTime. It returns 0 without writing when nothing is
    /// queued.
    /// </summary>
    static protected uint CalFinishTime(GUID guid)
    {
        if (guid.Value == 0)
        {
            return 0;
        }
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return 0;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return 0;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return 0;
        }
        if (produce.mTroopData.mProduce.Count <= 0)
        {
            return 0;
        }
        short nTimeReduce = build.m_nBuildProduceGain;
        float fReRate = (100f - nTimeReduce) / 100;
        float fTotleTime = 0;
        foreach (var make in produce.mTroopData.mProduce)
        {
            uint type = make.mType;
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(type));
            float fNeedTime = (float)data.mMakeNeedTime * 1 * fReRate;
            fTotleTime += fNeedTime * make.mCount;
        }

        // The total is rounded up once. For example, mTime 1020 with one 10 s unit left at gain 0
        // gives 1030.
        uint uCeilTime = (uint)Math.Ceiling(fTotleTime) + produce.mTroopData.mTime;
        produce.mFinishTime = uCeilTime;
        return uCeilTime;

    }

    /// <summary>
    /// 计算下一次获取的时间
    /// </summary>
    /// <returns></returns>
    static protected uint CalGainTime(GUID guid)
    {
        if (guid.Value == 0)
        {
            return 0;
        }
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return 0;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return 0;
        }

        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return 0;
        }

        if (produce.mTroopData.mProduce.Count <= 0)
        {
            return 0;
        }

        // While finished troops wait in mGain, the result is 0 and mGainTime is left as it is.
        if (produce.mTroopData.mGain.Count > 0)
        {
            return 0;
        }

        short nTimeReduce = build.m_nBuildProduceGain;
        float fReRate = (100f - nTimeReduce) / 100;

        // Only the head entry's type matters: the next gain is one unit of it after mTime. For
        // example, mTime 1020, 10 s per unit and gain 50 give 1020 + ceil(5) = 1025.
        MakeProduce make = produce.mTroopData.mProduce[0];
        uint type = make.mType;
        ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(type));
        float fNeedTime = (float)data.mMakeNeedTime * 1 * fReRate;
        uint uCeilTime = (uint)Math.Ceiling(fNeedTime);

        produce.mTroopData.mGainTime = uCeilTime + produce.mTroopData.mTime;
        return produce.mTroopData.mGainTime;

    }

    /// <summary>
    /// 生产中
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    static public Boolean IsBusy(GUID guid)
    {
        if (guid.Value == 0)
        {
            return false;
        }
        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if (null == build)
        {
            return false;
        }
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return false;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return false;
        }
        // Troops waiting in mGain with an empty queue do not count as busy.
        if (produce.mTroopData.mProduce.Count <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 取消生产
    /// </summary>
    /// <param name="guid"></param>
    static public void CancelMake(GUID guid)
    {
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return;
        }

        //处理已制造完成的兵
        foreach (var subGain in produce.mTroopData.mGain)
        {
            // Finished troops go straight to the player, without a gather message.
            TroopInterface.AddPlayerTroops(subGain.mType, subGain.mCount);
        }

        // Refunds are totalled per currency type, and each queued unit returns its full
        // mMakeNeedMoney. For example, 3 units costing 50 plus 2 units costing 20 of the same
        // currency give 190.
        Dictionary<uint, uint> returnDict = new Dictionary<uint, uint>();
        foreach (var subProduce in produce.mTroopData.mProduce)
        {
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(subProduce.mType));
            if (null == data)
            {
                continue;
            }
            foreach (var item in data.mMakeNeedMoney)
            {
                // Cost entries of zero or less are skipped.
                if (item.mCount <= 0)
                {
                    continue;
                }
                uint nTotleCount = subProduce.mCount * item.mCount;
                if (returnDict.ContainsKey(item.mType))
                {
                    returnDict[item.mType] = returnDict[item.mType] + nTotleCount;
                }
                else
                {
                    returnDict.Add(item.mType, nTotleCount);
                }
            }
        }

        //资源回收
        CostAndGetTipDataList tipList = new CostAndGetTipDataList();
        tipList.Clear();

        foreach (var subReturn in returnDict)
        {
            uint nRealGain = subReturn.Value;
            // Refunds are credited locally before the cancel message is sent.
            Player.PlayerBase.AddCurrency((CurrencyType)subReturn.Key, nRealGain);

            tipList.AddMoney((CurrencyType)subReturn.Key, nRealGain);
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CannelTroopMake, tipList);
        HomeUIBase.Update(HomeUIType.ERROR);

        // Clear runs after the troop and refund loops because both read mGain and mProduce.
        produce.Clear();

        SendMsgCancelTroopMake(guid);
    }

    static public void SendMsgCancelTroopMake(GUID buildGUID)
    {
        CGRqBuildingProduce msg = new CGRqBuildingProduce();
        msg.CtrlType = (byte)BuildFunCtrlEnum.CancelTroopMake;
        msg.ServerTime = Player.GetCurServerTime();
        msg.GUID = (ulong)buildGUID.Value;
        Player.SendMessage(msg, Player.GameSession);
    }

    static private Boolean CheckCanGaterTroops(int p_nNeedTroopsStorage)
    {
        return true;
    }

    static public Boolean SpeepUpMake(GUID guid, uint uCurTime)
    {

        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return false;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return false;
        }

        // The volume covers both queued and already finished units, since the speed-up hands over
        // all of them.
        int nItemVolume = 0;
        foreach (var subProduce in produce.mTroopData.mProduce)
        {
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(subProduce.mType));
            nItemVolume += (int)(data.mStarHingCoint * subProduce.mCount);
        }
        foreach (var subProduce in produce.mTroopData.mGain)
        {
            ChildShipField data = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(subProduce.mType));
            nItemVolume += (int)(data.mStarHingCoint * subProduce.mCount);
        }

        if (!CheckCanGaterTroops(nItemVolume))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopsStorageFull).mStrContent);
            return false;
        }

        uint uNeedTime = produce.mFinishTime - uCurTime;
        // When mFinishTime equals uCurTime the difference is zero, so false is returned and
        // nothing is completed.
        if (uNeedTime <= 0)
        {
            return false;
        }

        // Returns true once OnTroopSpeedupUseMoney has credited the troops.
        OnTroopSpeedupUseMoney(guid, uCurTime);
        return true;

    }

    static public void OnTroopSpeedupUseMoney(GUID guid,uint uTime)
    {
        BuildingProduceArchive produce = ProduceInterface.GetProduceArchive(guid, false);
        if (null == produce)
        {
            return;
        }
        if (produce.GetCtrlType() != BuildFunCtrlEnum.TroopMake)
        {
            return;
        }

        uint uGainTroopNum = 0;

        // 制作过程中的兵也将增加到量本身
        foreach (MakeProduce troop in produce.mTroopData.mProduce)
        {
            // Each queued entry goes directly into Player.Troops. It is merged into the
            // TroopsArchive of the same type, or added as a new one. BalanceTroops is not run, so
            // queued and finished units are treated alike.
            bool bFound = false;
            uGainTroopNum += troop.mCount;
            foreach (TroopsArchive ta in Player.Troops)
            {
                if (ta.muTroopsType == troop.mType)
                {
                    ta.muTroopsNum += troop.mCount;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                TroopsArchive ta = new TroopsArchive();
                ta.muTroopsType = troop.mType;
                ta.muTroopsNum = troop.mCount;
                Player.Troops.Add(ta);
            }
            
            Player.PlayerEvent(PLAYER_EVENT.EVENT_GATHER_TROOP, (int)troop.mType, (int)troop.mCount,1);
        }

        // Finished troops waiting in mGain are credited the same way.
        foreach (MakeProduce troop in produce.mTroopData.mGain)
        {
            bool bFound = false;
            uGainTroopNum += troop.mCount;
            foreach (TroopsArchive ta in Player.Troops)
            {
                if (ta.muTroopsType == troop.mType)
                {
                    ta.muTroopsNum += troop.mCount;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                TroopsArchive ta = new TroopsArchive();
                ta.muTroopsType = troop.mType;
                ta.muTroopsNum = troop.mCount;
                Player.Troops.Add(ta);
            }
            
            Player.PlayerEvent(PLAYER_EVENT.EVENT_GATHER_TROOP, (int)troop.mType, (int)troop.mCount,1);
        }

        // The animation and UI refresh only run while the Home state is current; troops are
        // credited in any state.
        if (GameState.Current.GetName() == "Home")
        {
            Home.mHomeScirpt.UpDateBuildAnim(null, (ulong)guid.Value, uGainTroopNum);
            HomeUIBase.Update(HomeUIType.ERROR);
        }
        produce.Clear();

        SendMsgSpeedUpTroopMake(guid, uTime);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_SPEEDUP_TROOP);
    }

    static public void SendMsgSpeedUpTroopMake(GUID buildGUID, uint uTime)
    {
        CGRqBuildingProduce msg = new CGRqBuildingProduce();
        msg.CtrlType = (byte)BuildFunCtrlEnum.SpeedUpTroopMake;
        msg.ServerTime = uTime;
        msg.GUID = (ulong)buildGUID.Value;
        Player.SendMessage(msg);

        // The speed-up sound plays on the shared UI audio source after the message is sent.
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smakeship_Speed;
        PlayNormalSound.sui_AudioSource.audio.Play();

    }

}
