/*
 * Keeps the client-side view of the player's social relations. Every RelationArchive in
 * Player.Relation is indexed by player ID in mRelationMap and also filed, by its mRelationType,
 * into the ask, friend or blacklist map. Server messages (Process...Msg) and UI actions
 * (Process...UIEvent) both change relations through AddRelationData and DelRelationData, which
 * keep Player.Relation, mRelationMap and the per-type maps in step, and then fire relation events
 * for the UI. It also counts the daily physical gifts sent to and received from friends in
 * Player.FriendPhysicalGiveData, clearing them when the server day changes. It batches refresh
 * requests for friends' simple and detailed info through two due-time recorders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RelationMgr
{
    /// <summary>
    /// Master index of relation archives by player ID. The per-type maps hold the same archive
    /// objects taken from here, so a field change on an archive shows through every map.
    /// </summary>
    static private Dictionary<uint, RelationArchive> mRelationMap = new Dictionary<uint, RelationArchive>();
    static private Dictionary<uint, RelationArchive> mAskMap = new Dictionary<uint, RelationArchive>();
    static private Dictionary<uint, RelationArchive> mFriendMap = new Dictionary<uint, RelationArchive>();
    static private Dictionary<uint, RelationArchive> mBlackListMap = new Dictionary<uint, RelationArchive>();

    /// <summary>
    /// Recommended players sent by the server. This list is kept apart from the relation maps and
    /// pruned when a player is invited, confirmed, blacklisted or deleted.
    /// </summary>
    static private List<RelationArchive> mPushFriendData = new List<RelationArchive>();

    /// <summary>
    /// Selection stored by SetCurSel and handed back by GetCurSel; the flag tells whether the
    /// archive came from the push list rather than the relation maps.
    /// </summary>
    static private RelationArchive mSelData;
    static private bool mSelIsPushData;

    /// <summary>
    /// Server time after which each relation's simple info is due for a refresh request (now + 5*60
    /// when scheduled); scanned by CheckForUpdateFriends.
    /// </summary>
    static private Dictionary<uint, ulong> mUpDataRecorder = new Dictionary<uint, ulong>();
    /// <summary>
    /// Same scheme as the simple-info recorder, but for detailed info with a 40*60 interval.
    /// </summary>
    static private Dictionary<uint, ulong> mUpDateRecorderDetial = new Dictionary<uint, ulong>();

    /// <summary>
    /// Set by OnRecvAsk when an ask arrives while the friend UI is closed; cleared on rebuild and
    /// when the UI opens.
    /// </summary>
    static private bool mbIsHasAsk = false;

    /// <summary>
    /// TickCount of the last add-friend click, used to reject clicks that come less than 1000 ticks
    /// apart.
    /// </summary>
    static private long mRecordTime = 0;

    /// <summary>
    /// Set on rebuild so that the next friend-UI open sends one update request covering all
    /// friends; CheckForFirstEnter clears it.
    /// </summary>
    static private bool mbRqUpdateAll = false;

    /// <summary>
    /// Server time captured by CheckPhysicalGiveTime and sent as SendTime in give and claim
    /// messages, so they carry the time the daily reset was checked against.
    /// </summary>
    static private uint muCalcTime = 0;

    /// <summary>
    /// Sort entry pairing a relation ID with its due time, so overdue refreshes can be requested
    /// oldest first.
    /// </summary>
    class UpdateStruct
    {
        public ulong uTime;
        public uint uID;
    }

    /// <summary>
    /// Resets only the push list and both refresh schedules; the relation maps stay as they are
    /// until ConstructRelationMap rebuilds them.
    /// </summary>
    static public void Clear()
    {
        mPushFriendData.Clear();
        mUpDataRecorder.Clear();
        mUpDateRecorderDetial.Clear();
    }

    static public void ConstructRelationMap()
    {
        // All maps are emptied first because Dictionary.Add throws on a key that is already
        // present; a player ID repeated inside Player.Relation would still throw.
        mAskMap.Clear();
        mFriendMap.Clear();
        mBlackListMap.Clear();

        mRelationMap.Clear();

        mbIsHasAsk = false;
        mbRqUpdateAll = true;

        foreach (RelationArchive rd in Player.Relation)
        {
            // The archive must be in mRelationMap before AddRelationMap runs, because
            // AddRelationMap looks it up there to choose its type map and schedule its refreshes.
            mRelationMap.Add(rd.muPlayerID, rd);
            AddRelationMap(rd.muPlayerID);
        }
        CheckRecvPhyFromFriend();       
    }

    /// <summary>
    /// Handles a relation sent by the server as an upsert: deleting first removes any existing
    /// entry of any type for that player from every map and from Player.Relation, so the Add calls
    /// inside AddRelationData cannot hit a duplicate key.
    /// </summary>
    static public void ProcessAddRelationMsg(RelationArchive aArchive)
    {
        DelRelationData(aArchive.muPlayerID);

        AddRelationData(aArchive);

        if (IsFriend(aArchive.muPlayerID))
        {
            DelPushData(aArchive.muPlayerID);
        }

        if (IsBlackList(aArchive.muPlayerID))
        {
            CommonTip.PushMsg(STRDIC_TYPE.Friend_BlackList_AddOk, aArchive.mstrPlayerName);
        }

        EventMgr.FireEvent(EventEnum.OnRelationChange, aArchive.muPlayerID);
    }

    static public void ProcessDelRelationMsg(uint auPlayerId)
    {
        // The name is read before DelRelationData removes the archive; only a friend gets the
        // detach tip.
        if (mFriendMap.ContainsKey(auPlayerId))
        {
            RelationArchive lFriend = mFriendMap[auPlayerId];
            CommonTip.PushMsg(STRDIC_TYPE.DetacheFriendRelation, lFriend.mstrPlayerName);
        }
        DelRelationData(auPlayerId);
        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);

        // The blink tip stays on while there is a pending-ask tip or any claimable physical; it is
        // switched off only when neither holds.
        if (BlinkTipCollect.ToggleFriend)
        {
            if (IsShowAskTip())
            {
                return;
            }
            if (GetCanGetPhysicalCount() > 0)
            {
                return;
            }
            BlinkTipCollect.ToggleFriend = false;
        }
    }

    static public void ProcessPushPlayerMsg(List<RelationArchive> aListData)
    {
        // Replaces the push list wholesale. Each incoming archive is CopyTo'd into a new
        // RelationArchive, so the entries stored here are objects separate from the caller's list
        // items.
        mPushFriendData.Clear();
        foreach (RelationArchive lData in aListData)
        {
            RelationArchive rd = new RelationArchive();
            lData.CopyTo(rd);
            mPushFriendData.Add(rd);
        }
        EventMgr.FireEvent(EventEnum.OnRelationUpdate, "RecvPushData");
    }

    static public void ProcessFriendPhysicalAddNotify(uint auPlayerID, uint auGiveTime)
    {
        // The day check runs first, so a gift arriving on a new day counts against freshly cleared
        // records.
        CheckPhysicalGiveTime();

        int liPhysicalCount = (int)GameConfigField.GetValue(GameConfigKeys.FriendPhysicalCount);
        int liRecvCount = GetPhysicalRecvCountByFriendID(auPlayerID);
        // Gifts from one sender beyond FriendPhysicalCount per day are ignored. Example: with
        // FriendPhysicalCount 1, a second notify from the same friend on the same day returns
        // here.
        if (liRecvCount >= liPhysicalCount)
        {
            return;
        }

        // The per-sender counter is created on the first gift of the day and then incremented.
        if (!Player.FriendPhysicalGiveData.mListRecvData.ContainsKey(auPlayerID))
        {
            FriendPhysicalGiveArchive.DataInfo lInfo = new FriendPhysicalGiveArchive.DataInfo();
            lInfo.muPlayerID = auPlayerID;
            lInfo.muCount = 0;
            Player.FriendPhysicalGiveData.mListRecvData.Add(lInfo.muPlayerID, lInfo);
        }
        Player.FriendPhysicalGiveData.mListRecvData[auPlayerID].muCount++;

        RelationArchive lRelation = GetRelationData(auPlayerID);
        if (lRelation != null)
        {
            // muFriendTime only moves forward to the latest give time seen.
            if (lRelation.muFriendTime < auGiveTime)
            {
                lRelation.muFriendTime = auGiveTime;
            }
        }

        // Intimacy may rise once gifts have gone both ways today; then the blink tip and the
        // friend list are refreshed.
        CheckForIntimacy(auPlayerID);
        CheckRecvPhyFromFriend();

        EventMgr.FireEvent(EventEnum.OnUpdateFriendAllInfo, auPlayerID);
        EventMgr.FireEvent(EventEnum.OnResortFriend);
    }

    static public void CheckRecvPhyFromFriend()
    {
        // Only turns the blink on; turning it off is left to ProcessDelRelationMsg and
        // OnFriendUIOpen.
        if (GetCanGetPhysicalCount() > 0)
        {
            BlinkTipCollect.ToggleFriend = true;
        }
    }

    static public void ProcessGetFriendPhysical(uint auPlayerId)
    {
        CheckPhysicalGiveTime();

        if (!IsFriend(auPlayerId))
        {
            return;
        }

        int liCanGetCount = 0;
        // The claim is the smaller of what this friend sent today and the remaining daily
        // allowance. Example: allowance 30 with 28 already claimed leaves 2; if the friend sent 3,
        // 2 are claimed and 1 stays on the friend's counter.
        int liCanGetMaxCountBySub = GetCurRecvPhyMaxNum() - Player.FriendPhysicalGiveData.muGetedDataNum;
        int liPhysicalCountByFriend = GetPhysicalRecvCountByFriendID(auPlayerId);
        liCanGetCount = liPhysicalCountByFriend;
        if (liCanGetMaxCountBySub < liPhysicalCountByFriend)
        {
            liCanGetCount = liCanGetMaxCountBySub;
        }
      
        // Reached when the friend sent nothing or the allowance is spent; only the full tip is
        // shown.
        if (liCanGetCount == 0)
        {                     
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GetCountIsFull)); 
            return;
        }

        // The sender's counter drops by the claimed amount while muGetedDataNum rises by the same
        // amount, which is how later claims see the allowance shrink.
        Player.FriendPhysicalGiveData.mListRecvData[auPlayerId].muCount -= (byte)liCanGetCount;
        int liPysicalBase = GetPhysicalBaseByFriendGuid(auPlayerId);		
        // The granted physical is the claim count times the per-gift amount from the friend's
        // intimacy tier; for example 2 gifts at a tier value of 5 give 10.
        int liPhsicalAdd = liCanGetCount * liPysicalBase;
		
        // Physical is added and shown locally before the claim message with the friend ID and
        // muCalcTime goes to the server.
        PhysicalInterface.AddPhy(liPhsicalAdd);
        CostAndGetTipDataList lGetList       = new CostAndGetTipDataList();
        lGetList.Clear();
        lGetList.AddMoney(CurrencyType.PHYSICAL, (uint)liPhsicalAdd);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_FriendPhy, lGetList);
		
        Player.FriendPhysicalGiveData.muGetedDataNum += (byte)liCanGetCount;

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eGetPhysical;
        lRelation.PlayerID = auPlayerId;
        lRelation.SendTime = muCalcTime;
        Player.SendMessage(lRelation);
		
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GET_FRIEND_PHYSICAL);
        	
        EventMgr.FireEvent(EventEnum.OnUpdateFriendAllInfo, auPlayerId);
        EventMgr.FireEvent(EventEnum.OnResortFriend);
        
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.VitalityAwardGetSucess));
    }

    static public void ProcessAddFriendUIEvent(uint auPlayerId)
    {
        ProcessAddFriendUIEvent(auPlayerId, false);
    }

    /// <summary>
    /// Validates an add-friend click before inviting, in this order: click throttle, feature
    /// unlock, self, already a friend, friend cap. Each failure shows its own tip and stops.
    /// </summary>
    static public void ProcessAddFriendUIEvent(uint auPlayerId, bool abNoTip)
    {
        // A rejected click also resets the stored time, so clicking again and again keeps being
        // rejected until there is a pause of 1000 ticks.
        if(TimeUtil.TickCount - mRecordTime < 1000)
        {
            CommonTip.PushMsg(STRDIC_TYPE.ApmHotHigt);
            mRecordTime = TimeUtil.TickCount;
            return;
        }
        mRecordTime = TimeUtil.TickCount;

        if (!IsFunOpen(true))
        {
            return;
        }

        if (Player.PlayerBase.muGUID == auPlayerId)
        {
            CommonTip.PushMsg(STRDIC_TYPE.AddFriendErr_Self);
            return;
        }

        if (IsFriend(auPlayerId))
        {
            CommonTip.PushMsg(STRDIC_TYPE.AddFriendErr_IsFriend);
            return;
        }

        if (GetFriendNum() >= GetMaxFriendNum())
        {
            CommonTip.PushMsg(STRDIC_TYPE.FriendNumIsFull);
            return;
        }

        // A blacklisted target is only removed locally here; no delete message is sent for it.
        if (IsBlackList(auPlayerId))
        {
            DelRelationData(auPlayerId);
        }

        if (!abNoTip)
        {
            CommonTip.PushMsg(STRDIC_TYPE.SendAddFriendMsg);
        }

        // If the target has already asked us, the request turns into a confirmation instead of an
        // invite.
        if (IsAsk(auPlayerId))
        {
            ProcessConfirmAddFriendUIEvent(auPlayerId);
            return;
        }

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eInviteFriend;
        lRelation.PlayerID = auPlayerId;
        Player.SendMessage(lRelation);
        
        DelPushData(auPlayerId);

        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);
    }

    /// <summary>
    /// Blacklists a player. If the player already has an archive (for example a friend or an ask),
    /// it is moved into the blacklist map locally right away; a player with no archive gets only
    /// the server message from this method.
    /// </summary>
    static public void ProcessAddBlackListUIEvent(uint auPlayerId)
    {
        if (!IsFunOpen(true))
        {
            return;
        }

        if (Player.PlayerBase.muGUID == auPlayerId)
        {
            CommonTip.PushMsg(STRDIC_TYPE.BlackList_AddSelfFail);
            return;
        }
        if (GetBlackListNum() >= GetMaxBlackListNum())
        {
            CommonTip.PushMsg(STRDIC_TYPE.BlackList_NumFail);
            return;
        }
        if (IsBlackList(auPlayerId))
        {
            CommonTip.PushMsg(STRDIC_TYPE.BlackList_Exits);
            return;
        }

        CommonTip.PushMsg(STRDIC_TYPE.Friend_BlackList_AddSendOk);

        RelationArchive lHuman = GetRelationData(auPlayerId);
        if (lHuman != null)
        {
            // The archive is known to exist here, so ChangeRelationMap performs the move, and the
            // check below then shows the success tip by name.
            ChangeRelationMap(auPlayerId, RelationType.BlackList);

            if (IsBlackList(auPlayerId))
            {
                CommonTip.PushMsg(STRDIC_TYPE.Friend_BlackList_AddOk, lHuman.mstrPlayerName);
            }
        }

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eAddBlackList;
        lRelation.PlayerID = auPlayerId;
        Player.SendMessage(lRelation); 		

        DelPushData(auPlayerId);

        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);
    }

    static public void ProcessViewUIEvent(uint auPlayerId)
    {
        HomeDataSource.SendEnterOtherPlayerHome(auPlayerId);
    }

    /// <summary>
    /// Accepts a pending ask. It returns silently on self or on a full friend list, unlike
    /// ProcessAddFriendUIEvent, which shows tips. The ask entry is removed locally, and no friend
    /// entry is created here.
    /// </summary>
    static public void ProcessConfirmAddFriendUIEvent(uint auPlayerId)
    {
        if (Player.PlayerBase.muGUID == auPlayerId)
        {
            return;
        }

        if (GetFriendNum() >= GetMaxFriendNum())
        {
            return;
        }

        if (IsAsk(auPlayerId))
        {
            DelRelationData(auPlayerId);
        }

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eConfirmAddFriend;
        lRelation.PlayerID = auPlayerId;
        Player.SendMessage(lRelation);

        DelPushData(auPlayerId);

        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);
    }

    static public void ProcessDelPushUIEvent(uint auPlayerId)
    {
        DelPushData(auPlayerId);

        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);
    }

    static public void ProcessDelRelationUIEvent(uint auPlayerId)
    {
        // The entry is removed locally before the delete message is sent, so the UI updates
        // without waiting for the server.
        DelRelationData(auPlayerId);

        DelPushData(auPlayerId);

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eDelRelation;
        lRelation.PlayerID = auPlayerId;
        Player.SendMessage(lRelation);

        EventMgr.FireEvent(EventEnum.OnRelationChange, auPlayerId);
    }

    static public void ProcessDelAllAskUIEvent()
    {
        Dictionary<uint, RelationArchive> lListData = GetAskData();

        // IDs are copied into a separate list first, because DelRelationData removes entries from
        // mAskMap, and changing a Dictionary while enumerating it throws.
        List<uint> ltDel = new List<uint>();
        foreach (KeyValuePair<uint, RelationArchive> lData in lListData)
        {
            ltDel.Add(lData.Key);
        }

        // One eDelRelation message goes out per ask, but only one OnRelationUpdate fires at the
        // end instead of a per-player event.
        foreach (uint id in ltDel)
        {
            DelRelationData(id);

            DelPushData(id);

            CGRelation lRelation = new CGRelation();
            lRelation.Type = (byte)CGRelation.EnumType.eDelRelation;
            lRelation.PlayerID = id;
            Player.SendMessage(lRelation);
        }

        EventMgr.FireEvent(EventEnum.OnRelationUpdate, "DelAllAsk");
    }

    static public void ProcessDelAllBlackListUIEvent()
    {
        Dictionary<uint, RelationArchive> lListData = GetBlackList();

        // Same two-pass delete as for asks, for the same enumeration reason, since DelRelationData
        // removes from mBlackListMap.
        List<uint> ltDel = new List<uint>();
        foreach (KeyValuePair<uint, RelationArchive> lData in lListData)
        {
            ltDel.Add(lData.Key);
        }

        foreach (uint id in ltDel)
        {
            DelRelationData(id);

            DelPushData(id);

            CGRelation lRelation = new CGRelation();
            lRelation.Type = (byte)CGRelation.EnumType.eDelRelation;
            lRelation.PlayerID = id;
            Player.SendMessage(lRelation);
        }

        EventMgr.FireEvent(EventEnum.OnRelationUpdate, "DelBlackList");
    }

    /// <summary>
    /// These getters return the live maps and list, not copies, so callers that iterate them must
    /// not trigger a relation change mid-loop.
    /// </summary>
    static public Dictionary<uint, RelationArchive> GetAskData()
    {
        return mAskMap;
    }

    static public Dictionary<uint, RelationArchive> GetFriendData()
    {
        return mFriendMap;
    }

    static public Dictionary<uint, RelationArchive> GetBlackList()
    {
        return mBlackListMap;
    }

    static public List<RelationArchive> GetPushData()
    {
        return mPushFriendData;
    }

    /// <summary>
    /// Converts the current server time to a day number with GameTool.GetDayCount. When that day
    /// differs from the stored one, FriendPhysicalGiveData.Clear() runs and the new day is stored.
    /// Callers run this before reading gift counts, so counts from an earlier day are not used.
    /// </summary>
    static private void CheckPhysicalGiveTime()
    {
        muCalcTime = Player.GetCurServerTime();
        int liCurTime = Player.FriendPhysicalGiveData.miRecordTime;
        int liCalcDateTime = GameTool.GetDayCount(muCalcTime);
        if (liCurTime != liCalcDateTime)
        {
            Player.FriendPhysicalGiveData.Clear();
            Player.FriendPhysicalGiveData.miRecordTime = liCalcDateTime;
        }
    }

    /// <summary>
    /// Checks the per-friend send limit: the target must be a friend, and today's sends to them
    /// must be below FriendPhysicalCount.
    /// </summary>
    static public bool IsCanSendPhysical(uint auPlayerID)
    {
        CheckPhysicalGiveTime();

        if (!IsFriend(auPlayerID))
        {
            return false;
        }

        int liPhysicalCount = (int)GameConfigField.GetValue(GameConfigKeys.FriendPhysicalCount);
        if (GetPhysicalGiveToPlayerCount(auPlayerID) >= liPhysicalCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks the total sends today against the daily send cap, and shows the cap in a tip on
    /// failure.
    /// </summary>
    static public bool IsCanSendPhysicalEx()
    {
        int liPhysicalGiveCount = GetPhysicalGiveCount();
        int liCurSendPhyMaxNum = GetCurSendPhyMaxNum();
        if (liPhysicalGiveCount >= liCurSendPhyMaxNum)
        {
            CommonTip.PushMsg(STRDIC_TYPE.FriendSendPhysicalMaxTip, liCurSendPhyMaxNum);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks the IntimacyDegreeField row from the archive's muIntimacy and returns its physical
    /// value. It needs an existing relation archive, since the lookup result is used without a null
    /// check.
    /// </summary>
    static public int GetPhysicalBaseByFriendGuid(uint auPlayerID)
    {
        RelationArchive lRelation = GetRelationData(auPlayerID);
        int liTiLi = (int)lRelation.muIntimacy;
        IntimacyDegreeField lField = IntimacyDegreeField.GetTabByIntimacy(liTiLi);
        return lField.miPhysical;
    }

    /// <summary>
    /// Sends one gift. Both limit checks run first, the local give counter is incremented before
    /// the server message, and intimacy is then checked because this send may complete a two-way
    /// exchange.
    /// </summary>
    static public bool AddPhysicalCountToFriend(uint auPlayerID)
    {
        if (!IsCanSendPhysical(auPlayerID))
        {
            return false;
        }

        if (!IsCanSendPhysicalEx())
        {
            return false;
        }

        if (!Player.FriendPhysicalGiveData.mListGiveData.ContainsKey(auPlayerID))
        {
            FriendPhysicalGiveArchive.DataInfo lInfo = new FriendPhysicalGiveArchive.DataInfo();
            lInfo.muPlayerID = auPlayerID;
            lInfo.muCount = 0;
            Player.FriendPhysicalGiveData.mListGiveData.Add(lInfo.muPlayerID, lInfo);
        }
        Player.FriendPhysicalGiveData.mListGiveData[auPlayerID].muCount++;

        Player.PlayerEvent(PLAYER_EVENT.EVENT_GIVEPHYSICAL, 34, 1, 1);
        int liPhysical = RelationMgr.GetPhysicalBaseByFriendGuid(auPlayerID);
        CommonTip.PushMsg(STRDIC_TYPE.SendEnergyOkTip, liPhysical);

        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)CGRelation.EnumType.eRqGivePhysical;
        lRelation.PlayerID = auPlayerID;
        lRelation.SendTime = muCalcTime;	     
        Player.SendMessage(lRelation);

        CheckForIntimacy(auPlayerID);        
        EventMgr.FireEvent(EventEnum.OnUpdateFriendAllInfo, auPlayerID);
        EventMgr.FireEvent(EventEnum.OnResortFriend);

        return true;
    }

    static public int GetCurSendPhyMaxNum()
    {
        // Both daily caps equal the capped friend count; for example, with 100 friend slots the
        // player can send and claim up to 100 gifts per day.
        return GetMaxFriendNum();
    }

    static public int GetCurRecvPhyMaxNum()
    {
        return GetMaxFriendNum();
    }

    static public int GetAllRecvCount()
    {
        int liReturnCount = 0;
        // Only current friends are summed; receive records kept for players who are no longer
        // friends are left out.
        foreach (KeyValuePair<uint, RelationArchive> lData in mFriendMap)
        {
            liReturnCount +=  GetPhysicalRecvCountByFriendID(lData.Key);
        }

        return liReturnCount;
    }

    static public int GetPhysicalRecvCountByFriendID(uint auPlayerID)
    {
        if (Player.FriendPhysicalGiveData.mListRecvData.ContainsKey(auPlayerID))
        {
            return Player.FriendPhysicalGiveData.mListRecvData[auPlayerID].muCount;
        }
        return 0;
    }

    static public bool IsGetPhysicalFromFriendID(uint auPlayer)
    {
        // True whenever a receive record exists, even one whose count has gone back to 0 after
        // claiming, so a claimed gift still counts for IsPhysicalInteract.
        return Player.FriendPhysicalGiveData.mListRecvData.ContainsKey(auPlayer);
    }

    static public int GetPhysicalGiveToPlayerCount(uint auPlayerID)
    {
        if (Player.FriendPhysicalGiveData.mListGiveData.ContainsKey(auPlayerID))
        {
            return Player.FriendPhysicalGiveData.mListGiveData[auPlayerID].muCount;
        }
        return 0;
    }

    static public int GetPhysicalGiveCount()
    {
        int liReturn = 0;
        // Unlike GetAllRecvCount, this sums sends to every recipient recorded today, whether or
        // not they are still friends.
        foreach (KeyValuePair<uint, FriendPhysicalGiveArchive.DataInfo> lData in Player.FriendPhysicalGiveData.mListGiveData)
        {
            liReturn += lData.Value.muCount;
        }

        return liReturn;
    }

    /// <summary>
    /// Updates only known archives; unlike the two methods below, no event is fired for a level
    /// change.
    /// </summary>
    static public void UpdateFriendLvInfo(uint auFriendID, byte auLv)
    {
        RelationArchive lRelation = GetRelationData(auFriendID);
        if (lRelation != null)
        {
            lRelation.muLv = auLv;
        }
    }

    static public void UpdateFriendSimpleInfo(uint auFriendID, byte auLv, uint auCommanderTabID, uint auFriendTime, uint auRechageToken)
    {
        RelationArchive lRelation = GetRelationData(auFriendID);
        if (lRelation != null)
        {
            lRelation.muLv = auLv;
            lRelation.muCommanderTabID = auCommanderTabID;
            lRelation.muFriendTime = auFriendTime;
            lRelation.muRechargeToken = auRechageToken;
            EventMgr.FireEvent(EventEnum.OnUpdateFriendAllInfo, auFriendID);
        }
    }

    static public void UpdateFriendStrInfo(uint auFriendID, string astrName, string astrDes)
    {
        RelationArchive lRelation = GetRelationData(auFriendID);
        if (lRelation != null)
        {
            lRelation.mstrPlayerName = astrName;
            lRelation.mstrInfoTip = astrDes;
            EventMgr.FireEvent(EventEnum.OnUpdateFriendSimpleInfo, auFriendID);
        }
    }

    /// <summary>
    /// Returns null for unknown IDs; the callers here either check for null or run only after
    /// confirming the player is a relation.
    /// </summary>
    static public RelationArchive GetRelationData(uint auPlayerId)
    {
        if (!mRelationMap.ContainsKey(auPlayerId))
        {
            return null;
        }
        return mRelationMap[auPlayerId];
    }

    static public RelationArchive GetPushData(uint auPlayerId)
    {
        foreach (RelationArchive lData in mPushFriendData)
        {
            if (lData.muPlayerID == auPlayerId)
            {
                return lData;
            }
        }
        return null;
    }

    /// <summary>
    /// Shuffles the push list by repeatedly taking a random remaining element into a new list.
    /// Random.Range with int arguments excludes the upper bound, so with 3 items the index comes
    /// from 0..2, then 0..1, then 0.
    /// </summary>
    static public void RefreshPushData()
    {
        List<RelationArchive> ltTmpArchives = new List<RelationArchive>();
        while (mPushFriendData.Count > 0)
        {
            int liRamdomIndex = UnityEngine.Random.Range(0, mPushFriendData.Count);
            ltTmpArchives.Add(mPushFriendData[liRamdomIndex]);
            mPushFriendData.Remove(mPushFriendData[liRamdomIndex]);
        }
        mPushFriendData = ltTmpArchives;
    }

    static public uint GetFriendNum()
    {
        return (uint)mFriendMap.Count;
    }

    /// <summary>
    /// The result is capped at 150 even when the VIP or base maximum is higher.
    /// </summary>
    static public int GetMaxFriendNum()
    {
        int liMaxFriendNum = GetCurFriendMaxNum();
        if (liMaxFriendNum > 150)
        {
            return 150;
        }
        return liMaxFriendNum;
    }

    static public uint GetAskNum()
    {
        return (uint)mAskMap.Count;
    }

    static public uint GetMaxAskNum()
    {
        return 50;
    }

    static public uint GetBlackListNum()
    {
        return (uint)mBlackListMap.Count;
    }

    static public uint GetMaxBlackListNum()
    {
        return 50;
    }

    static public void SetCurSel(RelationArchive lData, bool bIsPushData)
    {
        mSelData = lData;
        mSelIsPushData = bIsPushData;
    }

    static public void GetCurSel(out RelationArchive lData, out bool bIsPushData)
    {
        lData = mSelData;
        bIsPushData = mSelIsPushData;
    }

    static public bool IsShowAskTip()
    {
        // Returns the ask flag only once the feature is unlocked, so locked players never see the
        // ask tip.
        if (!IsFunOpen(false))
        {
            return false;
        }
        return mbIsHasAsk;
    }

    /// <summary>
    /// The claimable total is the sum received today from current friends, capped at the receive
    /// allowance; for example, 35 received with an allowance of 30 gives 30.
    /// </summary>
    static public int GetCanGetPhysicalCount()
    {
        CheckPhysicalGiveTime();

        int liOwnCanNum = 0;
        liOwnCanNum = GetCurRecvPhyMaxNum();
        int liAllRecvCount = GetAllRecvCount();
        int liReturnCount = liAllRecvCount;
        if (liAllRecvCount > liOwnCanNum)
        {
            liReturnCount = liOwnCanNum;
        }
        return liReturnCount;
    }

    ////
    // event
    ////

    static public void OnFriendUIOpen()
    {
        // Opening the friend UI clears the ask flag and the blink, runs the daily reset and sends
        // any due refresh requests.
        mbIsHasAsk = false;
        BlinkTipCollect.ToggleFriend = false;
        CheckPhysicalGiveTime();    
        CheckForUpdateFriends();     
    }

    static public bool IsFriend(uint auPlayerId)
    {
        return mFriendMap.ContainsKey(auPlayerId);
    }

    static public bool IsBlackList(uint auPlayerId)
    {
        return mBlackListMap.ContainsKey(auPlayerId);
    }

    static public bool IsAsk(uint auPlayerId)
    {
        return mAskMap.ContainsKey(auPlayerId);
    }

    static public bool IsPhysicalInteract(uint auPlayerId)
    {
        // Both directions are needed: at least one gift sent to the player today and a receive
        // record from them.
        int liPhysicalGCount = GetPhysicalGiveToPlayerCount(auPlayerId);
        bool bIsG = liPhysicalGCount > 0;

        bool bIsR = IsGetPhysicalFromFriendID(auPlayerId);

        return bIsG && bIsR;
    }

    static public bool IsFunOpen(bool abShowTip)
    {
        // Unlocked when the player's level reaches FriendFunOpenLv; otherwise the tip names the
        // required level.
        uint luOpenLevel = GameConfigField.GetValue(GameConfigKeys.FriendFunOpenLv);
        if (luOpenLevel > Player.PlayerBase.muLevel)
        {
            if (abShowTip)
            {
                CommonTip.PushMsg(STRDIC_TYPE.FriendFunNotOpenTip, luOpenLevel);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds FRIEND_PYSICAL_ADD_INTIMACY to a friend's archive whenever both gift records exist. It
    /// is called after every send and every received gift, so it adds on each such call, not once
    /// per day.
    /// </summary>
    static public void CheckForIntimacy(uint auPlayerID)
    {
        if (IsPhysicalInteract(auPlayerID) && IsFriend(auPlayerID))
        {
            RelationArchive lData = GetRelationData(auPlayerID);
            lData.muIntimacy += GameConfigField.GetValue(GameConfigKeys.FRIEND_PYSICAL_ADD_INTIMACY);
        }   
    }

    /// <summary>
    /// Removes the archive under its old type, changes mRelationType and adds it under the new
    /// type. The order matters because DelRelationMap picks the map from the current type. The
    /// refresh schedules are dropped and then set again with fresh due times.
    /// </summary>
    static private void ChangeRelationMap(uint auPlayerId, RelationType aNewRelation)
    {
        RelationArchive lRelation = GetRelationData(auPlayerId);
        if (lRelation != null)
        {
            DelRelationMap(auPlayerId);
            lRelation.mRelationType = (sbyte)aNewRelation;
            AddRelationMap(auPlayerId);
        }
        else
        {
            Debug.Log("ChangeRelationMap Err!!!");
        }
    }

    static private void DelRelationMap(uint auPlayerId)
    {
        RelationArchive lRelation = GetRelationData(auPlayerId);
        if (lRelation == null)
        {
            return;
        }
        RelationType lType = (RelationType)lRelation.mRelationType;
        if (lType == RelationType.Friend)
        {
            mFriendMap.Remove(auPlayerId);
        }
        else if (lType == RelationType.Ask)
        {
            mAskMap.Remove(auPlayerId);
        }
        else if (lType == RelationType.BlackList)
        {
            // Leaving the blacklist also removes the player from the chat blacklist.
            mBlackListMap.Remove(auPlayerId);

            ChatMgr.RemoveChatBlackList(auPlayerId);
        }

        UpdateFriendUpdateTime(lRelation.muPlayerID, true);
    }

    static private void AddRelationMap(uint auPlayerId)
    {
        RelationArchive lRelation = GetRelationData(auPlayerId);
        if (lRelation == null)
        {
            return;
        }
        // A type other than ask, blacklist or friend goes into no type map, but it stays in
        // mRelationMap and still gets refresh times.
        RelationType lType = (RelationType)lRelation.mRelationType;
        if (lType == RelationType.Ask)
        {
            mAskMap.Add(lRelation.muPlayerID, lRelation);
            OnRecvAsk();
        }
        else if (lType == RelationType.BlackList)
        {
            mBlackListMap.Add(lRelation.muPlayerID, lRelation);
        }
        else if (lType == RelationType.Friend)
        {
            mFriendMap.Add(lRelation.muPlayerID, lRelation);
        }

        UpdateFriendUpdateTime(lRelation.muPlayerID, false);
    }

    static private void OnRecvAsk()
    {
        // While the friend UI is open, an incoming ask sets no flag or blink.
        if (UIMgr.GetInstence().GetUIObject(PathConfig.FriendUI) != null)
        {
            return;
        }

        mbIsHasAsk = true;
        BlinkTipCollect.ToggleFriend = true;
    }

    static private void DelRelationData(uint auPlayerId)
    {
        RelationArchive lRelation = GetRelationData(auPlayerId);
        if (lRelation == null)
        {
            return;
        }
        // DelRelationMap must run before the entry leaves mRelationMap, because it looks the
        // archive up there.
        DelRelationMap(auPlayerId);
        Player.Relation.Remove(lRelation);
        mRelationMap.Remove(auPlayerId);
    }

    static private void AddRelationData(RelationArchive aArchive)
    {
        // Dictionary.Add throws if the ID is already present; ProcessAddRelationMsg deletes first
        // so this does not happen. Each add also raises the friend achievement event.
        mRelationMap.Add(aArchive.muPlayerID, aArchive);
        Player.Relation.Add(aArchive);
        AddRelationMap(aArchive.muPlayerID);

        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_FRIEND, 0, 0);
    }

    static private void SendRelationMsg(uint auPlayerId, CGRelation.EnumType aiType)
    {
        CGRelation lRelation = new CGRelation();
        lRelation.Type = (byte)aiType;
        lRelation.PlayerID = auPlayerId;
        Player.SendMessage(lRelation);
    }

    static private void DelPushData(uint auPlayerId)
    {
        // Only the first match is removed. The break right after Remove is required, because a
        // List modified inside foreach throws on the next step.
        foreach (RelationArchive lData in mPushFriendData)
        {
            if (lData.muPlayerID == auPlayerId)
            {
                mPushFriendData.Remove(lData);
                break;
            }
        }
    }

    static private void UpdateFriendUpdateTime(uint auPlayerID, bool lbDel)
    {
        // Passing true drops both schedules; false reschedules both from now.
        if (lbDel)
        {
            mUpDataRecorder.Remove(auPlayerID);
            mUpDateRecorderDetial.Remove(auPlayerID);
            return;
        }
        UpdateFriendSimpleInfoUpdateTime(auPlayerID);
        UpdateFriendDetailInfoUpdateTime(auPlayerID);
    }

    static private void UpdateFriendSimpleInfoUpdateTime(uint auPlayerID)
    {
        if (mUpDataRecorder.ContainsKey(auPlayerID))
        {
            // The next simple-info request becomes due 5*60 after the current server time, whether
            // or not an entry already existed.
            mUpDataRecorder[auPlayerID] = Player.GetCurServerTime() + 5 * 60;
        }
        else
        {
            mUpDataRecorder.Add(auPlayerID, Player.GetCurServerTime() + 5 * 60);
        }		
    }

    static private void UpdateFriendDetailInfoUpdateTime(uint auPlayerID)
    {
        if (mUpDateRecorderDetial.ContainsKey(auPlayerID))
        {
            // The detailed-info schedule works the same way, with an interval of 40*60.
            mUpDateRecorderDetial[auPlayerID] = Player.GetCurServerTime() + 40 * 60;
        }
        else
        {
            mUpDateRecorderDetial.Add(auPlayerID, Player.GetCurServerTime() + 40 * 60);
        }		
    }

    static private int GetCurFriendMaxNum()
    {
        // The friend cap is the larger of the VIP table's miFriendNum and the stored PlayerBase
        // maximum. When VIP is higher, the stored maximum is raised and saved, and this method
        // never lowers it. Example: stored 50 and VIP 80 save and return 80. The byte casts wrap
        // values above 255.
        int ltVipLevel = Player.GetVIPLevel();          
    	VipInfoField ltVipFriendData = Table<VipInfoField>.GetField(ltVipLevel);
        int liVipMax = ltVipFriendData.miFriendNum;
        int liPlayerBaseMax = Player.PlayerBase.GetMaxFriendMaxNum();
        if (liVipMax > liPlayerBaseMax)
	   {
		  liPlayerBaseMax = (byte)liVipMax;
	   	Player.PlayerBase.SetMaxFriendMaxNum((byte)liPlayerBaseMax); 
	   }                      		
        return liPlayerBaseMax;        
    }


    /// <summary>
    /// Ascending by due time, so the longest-overdue entries come first.
    /// </summary>
    static int comparedata(UpdateStruct a, UpdateStruct b)
    {
        if(a.uTime > b.uTime)
            return 1;
        else if (a.uTime < b.uTime)
            return -1;
        return 0;
    }

    /// <summary>
    /// After a rebuild, sends one update request for every friend and reschedules each friend's
    /// simple refresh. The message goes out only if there is at least one friend, but the flag is
    /// cleared either way.
    /// </summary>
    static private void CheckForFirstEnter()
    {
        if (mbRqUpdateAll)
        {
            CGRelation lRelation = new CGRelation();
            lRelation.Type = (byte)CGRelation.EnumType.eRqUpdateFriends;
            foreach (RelationArchive lFriend in Player.Relation)
            {
                if (lFriend.mRelationType == (int)RelationType.Friend)
                {
                    lRelation.AddRqUpdateFriendID(lFriend.muPlayerID);
                    UpdateFriendSimpleInfoUpdateTime(lFriend.muPlayerID);
                }               
            }
            if (lRelation.GetPlayerCount() > 0)
            {
                Player.SendMessage(lRelation);
            }
            mbRqUpdateAll = false;
        }
    }
    static private void CheckForUpdateFriends()
    {
        if (mbRqUpdateAll)
        {
            CheckForFirstEnter();
        }       
        
        // Runs the same pass for both recorders: collect overdue entries, sort them oldest first,
        // put at most 20 into one request and reschedule those. Example: 25 overdue gives the 20
        // oldest in the request, and the other 5 wait for a later open.
        ulong luCurTime = Player.GetCurServerTime();
        List<UpdateStruct> ltArchives = new List<UpdateStruct>();
        ltArchives.Clear();
        // The recorders hold every relation type, not only friends, so overdue asks and blacklist
        // entries are requested too. Friends just rescheduled by the first-enter pass are not
        // overdue for simple info.
        foreach (KeyValuePair<uint, ulong> lKey in mUpDataRecorder)
        {
            if (lKey.Value < luCurTime)
            {
                UpdateStruct re = new UpdateStruct();
                re.uTime = lKey.Value;
                re.uID = lKey.Key;
                ltArchives.Add(re);
            }
        }
        ltArchives.Sort(comparedata);
        
        if (ltArchives.Count > 0)
        {
            CGRelation lRelation = new CGRelation();
            lRelation.Type = (byte)CGRelation.EnumType.eRqUpdateFriends;
            for (int i = 0; i < ltArchives.Count; ++i)
            {
                if (i >= 20)
                {
                    break;
                }
                lRelation.AddRqUpdateFriendID(ltArchives[i].uID);
                UpdateFriendSimpleInfoUpdateTime(ltArchives[i].uID);
            }
            Player.SendMessage(lRelation);
        }

        ltArchives.Clear(); 
        foreach (KeyValuePair<uint, ulong> lKey in mUpDateRecorderDetial)
        {
            if (lKey.Value < luCurTime)
            {
                UpdateStruct re = new UpdateStruct();
                re.uTime = lKey.Value;
                re.uID = lKey.Key;
                ltArchives.Add(re);
            }
        }
        ltArchives.Sort(comparedata);
        
        if (ltArchives.Count > 0)
        {
            CGRelation lRelation = new CGRelation();
            lRelation.Type = (byte)CGRelation.EnumType.eRqUpdateFruendsDetail;
            for (int i = 0; i < ltArchives.Count; ++i)
            {
                if (i >= 20)
                {
                    break;
                }
                lRelation.AddRqUpdateFriendID(ltArchives[i].uID);
                UpdateFriendDetailInfoUpdateTime(ltArchives[i].uID);
            }
            Player.SendMessage(lRelation);
        }   
    }
}
