/*
 * Decodes and applies the server's friend-relation message, whose first byte selects which payload
 * follows and what is done with it. FromBuffer reads that type byte and then only the fields that
 * type carries, so each type's layout must match the sender exactly. ProcessMessage switches on
 * the same byte and hands the parsed data to RelationMgr or CommonTip, or to a nested helper. The
 * nested SimpleHomeDate and FriendUpdateInfo classes parse their own sub-payload in FromBuffer and
 * apply it in their ProcessMessage, so for those two types this message only forwards the session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//获取好友系统
public class GCRelation : Message
{
    /// <summary>
    /// Read first in FromBuffer and reused by ProcessMessage; both cast it to EnumType, and a value
    /// with no case in a switch makes that method do nothing further.
    /// </summary>
    byte mbyType;
    /// <summary>
    /// These counts travel as single bytes, so one message holds at most 255 relations and at most
    /// 255 deletions.
    /// </summary>
    byte mbyRelationNum;
    byte mbyDelNum;
    uint muPlayerID;
    uint muGiveTime;
    /// <summary>
    /// Filled only by the ePushFriend and eUpdateRelation payloads and cleared before each read;
    /// mDelRelation holds the player IDs to remove and is used only by eUpdateRelation.
    /// </summary>
    List<RelationArchive> mRelationData = new List<RelationArchive>();
    List<uint> mDelRelation = new List<uint>();
    SimpleHomeDate mHomeData = new SimpleHomeDate();
    FriendUpdateInfo mFriendUpdateInfo = new FriendUpdateInfo();

    public GCRelation()
        : base((ushort)MsgDef.GCRelation)
    {
        
    }
    public override Message CreateMessage()
    {
        return new GCRelation();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out this.mbyType);
        // Types without a case here carry no bytes after the type byte: the plain result codes 0
        // to 4 and the error codes 10 to 13.
        switch ((GCRelation.EnumType)this.mbyType)
        {
            case EnumType.eFriendPhysicalAdd:
                {
                    s.PopRecvBuffer(out this.muPlayerID);
                    s.PopRecvBuffer(out this.muGiveTime);
                }
                break;
            //推送好友
            case EnumType.ePushFriend:
                {
                    s.PopRecvBuffer(out this.mbyRelationNum);
                    this.mRelationData.Clear();
                    // With a count of 255, i runs from 0 to 254 and the loop stops when i reaches
                    // 255, so the byte counter never wraps.
                    for (byte i = 0; i < this.mbyRelationNum; ++i)
                    {
                        RelationArchive kItem = new RelationArchive();
                        kItem.PopRecvBuffer(s);
                        this.mRelationData.Add(kItem);
                    }
                }
                break;
            //更新好友
            case EnumType.eUpdateRelation:
                {
                    // The eUpdateRelation layout is the changed relations first, then a second
                    // count byte and that many uint player IDs to delete, read in this order.
                    s.PopRecvBuffer(out this.mbyRelationNum);
                    this.mRelationData.Clear();
                    for (byte i = 0; i < this.mbyRelationNum; ++i)
                    {
                        RelationArchive kItem = new RelationArchive();
                        kItem.PopRecvBuffer(s);
                        this.mRelationData.Add(kItem);
                    }

                    s.PopRecvBuffer(out this.mbyDelNum);
                    this.mDelRelation.Clear();
                    for (byte i = 0; i < this.mbyDelNum; ++i)
                    {
						uint nGuid = 0;
                        s.PopRecvBuffer(out nGuid);
                        this.mDelRelation.Add(nGuid);
                    }
                }
                break;
            case EnumType.eHomeData:
                {
                    mHomeData.FromBuffer(s);
                }
                break;
            case EnumType.eRetUpdateFriends:
                {
                    mFriendUpdateInfo.FromBuffer(s);
                }
                break;
        }
    }

    public override void ProcessMessage(Session s)
    {
        EnumType kType = (EnumType)mbyType;
        Debug.Log("GCRelation Type =" + kType);
        switch (kType)
        {
            // Result codes 0 to 4 get no handling here beyond the log line above.
            case EnumType.eUnknow:
                break;
            case EnumType.eOpOk:
                break;
            case EnumType.eErr_Full:
                break;
            case EnumType.eErr_NoPlayer:
                break;
            case EnumType.eErr_InBlackList:
                break;
            case EnumType.eErr_Comfirm_RetFull:
                {
                    CommonTip.PushMsg(STRDIC_TYPE.FriendComfirmFail);
                }
                break;
            case EnumType.eFriendPhysicalAdd:
                {
                    RelationMgr.ProcessFriendPhysicalAddNotify(muPlayerID, muGiveTime);
                }
                break;
            case EnumType.ePushFriend:
                {
                    RelationMgr.ProcessPushPlayerMsg(mRelationData);
                }
                break;
            case EnumType.eUpdateRelation:
                {
                    // Every added or changed relation is passed on before any deletion, so an ID
                    // present in both lists is handled as an add and then as a delete.
                    List<RelationArchive>.Enumerator iter = mRelationData.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        RelationArchive kItem = iter.Current;
                        RelationMgr.ProcessAddRelationMsg(kItem);
                    }

                    List<uint>.Enumerator delIT = this.mDelRelation.GetEnumerator();
                    while (delIT.MoveNext())
                    {
                        uint nGuid = delIT.Current;
                        RelationMgr.ProcessDelRelationMsg(nGuid);
                    }
                }
                break;
            // Home data and friend updates are applied by the nested helper objects that parsed
            // them, with the same session passed through.
            case EnumType.eHomeData:
                {
                    mHomeData.ProcessMessage(s);
                }
                break;
            case EnumType.eRetUpdateFriends:
                {
                    mFriendUpdateInfo.ProcessMessage(s);    
                }
                break;
            
            case EnumType.eErr_BlackLiskAddNoPlayer:
                {
                    CommonTip.PushMsg(STRDIC_TYPE.Friend_BlackAdd_NoPlayer);
                }
                break;
            case  EnumType.eErr_BlackListFull:
                {
                    CommonTip.PushMsg(STRDIC_TYPE.BlackList_NumFail);
                }
                break;
            case EnumType.eErr_FriendAddNoPlayer:
                {
                    CommonTip.PushMsg(STRDIC_TYPE.Friend_Add_NoPlayer);
                }
                break;
        }
    }
    

    //打开好友家园的简单数据
    class SimpleHomeDate
    {
        uint muPlayerID;
        byte muLv;
        string mstrName = string.Empty;
        byte muHeadIcon;
        uint muCreateTime;
        Dictionary<int, TechnologyArchive> mListTech = new Dictionary<int, TechnologyArchive>();
        ushort mTechNum = 0;
        List<BuildingArchive> mListBuild = new List<BuildingArchive>();
        ushort mBuildNum = 0;
        HomeRefresh mRefresh = new HomeRefresh();
        byte muBigType = 0; //0 非刷新列表 1 好友列表 2 联盟列表
        ArenaStruct mArenaData = new ArenaStruct();
        byte muInAllianceMemberHome = 0;
        /// <summary>
        /// Reads the visited player's header, then an optional refresh block when muBigType is
        /// non-zero, then technologies, buildings, arena data and the alliance-home flag, strictly
        /// in this wire order.
        /// </summary>
        public void FromBuffer(Session s)
        {
            s.PopRecvBuffer(out muPlayerID);
            s.PopRecvBuffer(out muLv);
            s.PopRecvBuffer(out muHeadIcon);
            s.PopRecvBuffer(out mstrName);
            s.PopRecvBuffer(out muCreateTime);
            s.PopRecvBuffer(out muBigType);
            if (muBigType != 0)
            {
                // The refresh block is a GUID followed by three index and byte event pairs; the
                // first pair is read into a local ClickEvent, the next two into the treasure-chest
                // and gift-box events.
                s.PopRecvBuffer(out this.mRefresh.muGUID);

                ClickEvent kEvent = new ClickEvent();
                s.PopRecvBuffer(out kEvent.muEventIndex);
                s.PopRecvBuffer(out kEvent.muEventByte);

                s.PopRecvBuffer(out this.mRefresh.mTreChesClickEvent.muEventIndex);
                s.PopRecvBuffer(out this.mRefresh.mTreChesClickEvent.muEventByte);

                s.PopRecvBuffer(out this.mRefresh.mGiftBoxClickEvent.muEventIndex);
                s.PopRecvBuffer(out this.mRefresh.mGiftBoxClickEvent.muEventByte);
            }
            s.PopRecvBuffer(out mTechNum);
            for (ushort i = 0; i < mTechNum; ++i)
            {
                TechnologyArchive kItem = new TechnologyArchive();
                s.PopRecvBuffer(out kItem.muTechnologyId);
                s.PopRecvBuffer(out kItem.muTechnologyLevel);
                // Technologies are keyed by their ID, and Dictionary.Add throws ArgumentException
                // if the same ID appears twice in one payload.
                mListTech.Add((int)kItem.muTechnologyId, kItem);
            }
            s.PopRecvBuffer(out this.mBuildNum);
            for (ushort i = 0; i < mBuildNum; ++i)
            {
                BuildingArchive kItem = new BuildingArchive();
                s.PopRecvBuffer(out kItem.m_uWorldId);
                s.PopRecvBuffer(out kItem.m_uBuildGUID);
                s.PopRecvBuffer(out kItem.m_uBuildType);
                s.PopRecvBuffer(out kItem.m_nBuildState);
                s.PopRecvBuffer(out kItem.m_uFinishTime);
                s.PopRecvBuffer(out kItem.m_nBuildPos);
                s.PopRecvBuffer(out kItem.m_nBuildResGain);
                s.PopRecvBuffer(out kItem.m_nBuildGain);
                s.PopRecvBuffer(out kItem.m_nBuildProduceGain);
                mListBuild.Add(kItem);
            }

            this.mArenaData.ReadData(s);

            s.PopRecvBuffer(out this.muInAllianceMemberHome);
        }


        /// <summary>
        /// Copies the parsed header, buildings, technologies and arena data into OtherPlayer before
        /// EnterOtherPlayerHome is called, then stores the refresh state according to the list
        /// type.
        /// </summary>
        public void ProcessMessage(Session s)
        {
            OtherPlayer.PlayerGuid = muPlayerID;
            OtherPlayer.Lv = muLv;
            OtherPlayer.HeadIcon = muHeadIcon;
            OtherPlayer.Name = mstrName;
            OtherPlayer.CreateTime = muCreateTime;
            OtherPlayer.Buildings = mListBuild;
            OtherPlayer.Technologys = mListTech;
            OtherPlayer.ArenaData = this.mArenaData;
            HomeDataSource.EnterOtherPlayerHome();
            // For list type 1 (friends) or 2 (alliance), the new refresh state replaces the stored
            // one but keeps the stored last short and long refresh times; any other value clears
            // both stored states. For example, muBigType 3 reads a refresh block in FromBuffer yet
            // reaches the clearing branch here.
            if (muBigType == 1)
            {

                this.mRefresh.nLastShortRefTime = HomeData.mFriendRef.nLastShortRefTime;
                this.mRefresh.nLastLongRefTime = HomeData.mFriendRef.nLastLongRefTime;

                HomeData.mFriendRef = mRefresh;
            }
            else if (muBigType == 2)
            {
                this.mRefresh.nLastShortRefTime = HomeData.mAllianceRef.nLastShortRefTime;
                this.mRefresh.nLastLongRefTime = HomeData.mAllianceRef.nLastLongRefTime;
                HomeData.mAllianceRef = mRefresh;
            }
            else
            {
                HomeData.mFriendRef.Clear();
                HomeData.mAllianceRef.Clear();
            }
            HomeData.muInAllianceMemberHome = this.muInAllianceMemberHome;

            // The friend-visit vitality counter rises only when the visited player is a friend,
            // but the level from this payload is passed to RelationMgr either way.
            if (RelationMgr.IsFriend(muPlayerID))
            {
                VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_VisiteFriend);
            }


            RelationMgr.UpdateFriendLvInfo(muPlayerID, muLv);
        }

        
    }
    /// <summary>
    /// One friend entry: player ID, then an update-type byte. Type 0 adds level, commander, friend
    /// time and recharge values, type 1 adds description then name, and any other type carries
    /// nothing more.
    /// </summary>
    class FriendUpdateData
    {
        public byte mUpdateType;
        public uint muPlayerID;
        public byte muLv;
        public uint muCommanderTabID;
        public uint muFriendTime;
        public uint muRechargeToken;
        public string mstrDes = string.Empty;
        public string mstrName = string.Empty;
        public void FromBuffer(Session s)
        {
            s.PopRecvBuffer(out this.muPlayerID);
            s.PopRecvBuffer(out this.mUpdateType);
            if (this.mUpdateType == (byte)0)
            {
                s.PopRecvBuffer(out this.muLv);
                s.PopRecvBuffer(out this.muCommanderTabID);
                s.PopRecvBuffer(out this.muFriendTime);
                s.PopRecvBuffer(out this.muRechargeToken);
            }
            else if (this.mUpdateType == (byte)1)
            {
                s.PopRecvBuffer(out this.mstrDes);
                s.PopRecvBuffer(out this.mstrName);
            }
        }
    }

    class FriendUpdateInfo
    {
        /// <summary>
        /// Holds parsed entries between FromBuffer and ProcessMessage; both methods clear it, so a
        /// second ProcessMessage call applies nothing.
        /// </summary>
        List<FriendUpdateData> mData = new List<FriendUpdateData>();
        public void FromBuffer(Session s)
        {
            this.mData.Clear();
            byte nNum = 0;
            s.PopRecvBuffer(out nNum);
            for (int i = 0; i < nNum; ++i)
            {
                FriendUpdateData kItem = new FriendUpdateData();
                kItem.FromBuffer(s);
                this.mData.Add(kItem);
            }
        }

        public void ProcessMessage(Session s)
        {
            List<FriendUpdateData>.Enumerator iter = this.mData.GetEnumerator();
            while (iter.MoveNext())
            {
                FriendUpdateData kItem = iter.Current;
                // Entries whose type is neither 0 nor 1 are passed over here.
                if (kItem.mUpdateType == 0)
                {
                    RelationMgr.UpdateFriendSimpleInfo(kItem.muPlayerID, kItem.muLv, kItem.muCommanderTabID, kItem.muFriendTime, kItem.muRechargeToken);
                }
                else if (kItem.mUpdateType == 1)
                {
                    RelationMgr.UpdateFriendStrInfo(kItem.muPlayerID, kItem.mstrName, kItem.mstrDes);
                }
            }
            this.mData.Clear();
        }
    }

    //请求操作
    enum EnumType
    {
        eUnknow = 0,
        eOpOk = 1,      //操作正常
        eErr_Full = 2,  //数量满
        eErr_NoPlayer = 3,  //对方不存在
        eErr_InBlackList = 4,   //已经在
        ePushFriend = 5,
        eUpdateRelation = 6,
        eHomeData = 7,
        eFriendPhysicalAdd = 8,//增加体力
        eRetUpdateFriends = 9,  //返回更新
        /// <summary>
        /// Implicit values continue from 9, giving 10 here and 11, 12 and 13 for the three below;
        /// they must match the numbers the server sends.
        /// </summary>
        eErr_Comfirm_RetFull,   //确认添加拒绝
        eErr_BlackLiskAddNoPlayer,//加入黑名单，无此人
        eErr_FriendAddNoPlayer, //加入好友，无此人
        eErr_BlackListFull,  //黑名单人数达到最大值
    }

}
