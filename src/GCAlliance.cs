/*
 * Decodes and applies one alliance reply from the server. FromBuffer reads a leading type byte and
 * then only the fields that type carries, storing them in this instance's fields and collections.
 * ProcessMessage then branches on the same byte to update AllianceManager, the player record, the
 * alliance UI and event listeners. FromBuffer therefore has to run on an instance before
 * ProcessMessage does. CreateMessage hands out a new instance, so each reply starts with empty
 * lists and maps. Most branches end in a tip, either pushed directly or stored in a local string
 * that is pushed once at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Server-to-client message registered under MsgDef.GCAlliance. One class serves every
/// AllianceMsgType sub-type, so most fields below are meaningful only for the few types whose
/// FromBuffer branch fills them; the rest keep their initial values.
/// </summary>
public class GCAlliance : Message
{
    /// <summary>
    /// Sub-type selector, read first by FromBuffer. Both methods compare it against AllianceMsgType
    /// values. A value matched by neither chain only closes the wait indicator and shows no tip.
    /// </summary>
    Byte mType = 0;
    /// <summary>
    /// Read by AllListSucess and RecAllList and passed unchanged as the last argument to
    /// AllianceManager.SetAllianceBaseData and, for RecAllList, SetAllianceData.
    /// </summary>
    Byte uNum;
    /// <summary>
    /// Player GUID for DelMem_Succ, ApplyHighSucess and Reject_Add_Succ. ProcessMessage removes
    /// that player from the member list or from the applicant list.
    /// </summary>
    UInt32 muGUID;
    /// <summary>
    /// Alliance ID for Apply_Succ, Cancel_Apply_Succ and ApplyHighFail. ProcessMessage adds it to,
    /// or clears it from, AllianceManager's apply map.
    /// </summary>
    UInt32 muAllianceID;
    /// <summary>
    /// Read by RecAllList and SelfSearchSucess. Only the RecAllList path hands it on, to
    /// AllianceManager.SetAllianceData.
    /// </summary>
    Byte muIsApply;
    /// <summary>
    /// Donation kind, compared with AllianceDonType PERSON, SENIOR and BAGPAY. It picks the points
    /// gained and the trend type, and decides whether a failed donation cancels the currency use.
    /// </summary>
    Byte muMonType;
    /// <summary>
    /// Donation time from the server. GameTool.GetDayCount turns it into the value stored as the
    /// player's donation-time param.
    /// </summary>
    UInt32 muTime;
    /// <summary>
    /// Gift box index for GiftBox_Succ, passed to AllianceMsg.GCAlliacneGiftBox. The failure branch
    /// passes -1 instead of this field.
    /// </summary>
    private byte mnIndex;
    /// <summary>
    /// Alliance total for RecAllList, AllListSucess and SelfSearchSucess, copied into
    /// AllianceManager.mAllianceCount. For the two list types, a value of 0 also makes
    /// ProcessMessage call AllianceManager.Clear.
    /// </summary>
    private UInt16 mAllianceCount;
    /// <summary>
    /// Value from a DailyGift_S reply, handed to AllianceManager.DailyGiftSucess.
    /// </summary>
    private UInt32 mDailyGiftValue;
    /// <summary>
    /// Full alliance snapshot filled by Create_Succ, World_Notice and SelfSearchSucess, then handed
    /// whole to AllianceManager.SetAlliance.
    /// </summary>
    AllianceData mData = new AllianceData();
    /// <summary>
    /// Single alliance header used by RecAllList (only when its flag byte is 1) and by the search
    /// reply. When no branch reads it, it keeps its freshly constructed values and is still passed
    /// on.
    /// </summary>
    AllianceBaseData mBaseData = new AllianceBaseData();
    /// <summary>
    /// One member record, read for AddMem_Succ, for the search reply, and for RecAllList when its
    /// self-search byte is 0.
    /// </summary>
    AllianceMemberBaseData mMember = new AllianceMemberBaseData();
    /// <summary>
    /// Event payload for GC_Event_Apply, GC_Event_AddFail and GC_Event_Abdicate. It carries more
    /// fields than the applicant records read in the list branches.
    /// </summary>
    ApplyAlliance mApp = new ApplyAlliance();
    /// <summary>
    /// RecAllList's trends, members (mAllianceMember) and applicants (mApplyMap) are collected
    /// separately and passed together to SetAllianceData.
    /// </summary>
    List<AllianceTrends> mTrendsList = new List<AllianceTrends>();
    /// <summary>
    /// Parallel to mAllianceLeader: entry i of each list comes from the same loop pass, so the
    /// leader at index i belongs to the alliance at index i.
    /// </summary>
    List<AllianceBaseData> mAllianceBaseData = new List<AllianceBaseData>();
    /// <summary>
    /// Used as a set of alliance IDs, with every value added as true. Dictionary.Add throws
    /// ArgumentException if the server sends the same ID twice in one message.
    /// </summary>
    Dictionary<UInt32, Boolean> mApplyAll = new Dictionary<UInt32, Boolean>();
    /// <summary>
    /// Keyed by applicant GUID. Add throws ArgumentException on a repeated GUID within one
    /// RecAllList reply.
    /// </summary>
    Dictionary<UInt32, ApplyAlliance> mApplyMap = new Dictionary<UInt32, ApplyAlliance>();
    List<AllianceMemberBaseData> mAllianceLeader = new List<AllianceMemberBaseData>();
    List<AllianceMemberBaseData> mAllianceMember = new List<AllianceMemberBaseData>();
    /// <summary>
    /// Passed, together with mSurpluLeader, to AllianceManager.SetSurplusData in the AllListSucess
    /// branch.
    /// </summary>
    private Dictionary<uint, AllianceBaseData> mSurplusBaseData = new Dictionary<uint, AllianceBaseData>();
    private Dictionary<uint, AllianceMemberBaseData> mSurpluLeader = new Dictionary<uint,AllianceMemberBaseData>();
    /// <summary>
    /// Payload for PropData, AddPropExpSucess and AddPropExpFailed, routed to the matching
    /// AlliancePropManager call.
    /// </summary>
    private AlliancePropMsgData mAlliancePropData = new AlliancePropMsgData();
    /// <summary>
    /// Registers this message under its MsgDef id.
    /// </summary>
    public GCAlliance():base((ushort)MsgDef.GCAlliance)
    {

    }

    /// <summary>
    /// Returns a fresh instance for each received message. The collections are created once per
    /// instance and FromBuffer only adds to them, so a reused instance would carry over entries
    /// from an earlier reply.
    /// </summary>
    public override Message CreateMessage()
    {
        return new GCAlliance();
    }

    /// <summary>
    /// Reads the type byte, then the payload for that type. Within a branch the reads follow the
    /// wire layout, so reordering, adding or dropping one read shifts every later value. Types with
    /// no branch here, such as Create_Fail or LevelUp_Succ, read nothing after the type byte.
    /// </summary>
    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);       
        // Create_Succ and World_Notice share one layout: alliance header, members, applicants,
        // then trends.
        if (mType == (Byte)AllianceMsgType.GC_Alliance_Create_Succ || mType == (Byte)AllianceMsgType.GC_Alliance_World_Notice)
        {
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_AllianceID);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAllianceCount);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAllianceLevel);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAlliancePoint);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uCreateTime);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_szAllianceName);
            s.PopRecvBuffer(out mData.m_AllianceBaseData.m_szAllianceTips);
            // The member count comes from the header field just read, not from a separate byte.
            // For example, m_uAllianceCount of 3 means exactly three member records follow.
            for (int i = 0; i < mData.m_AllianceBaseData.m_uAllianceCount; i++)
            {
                AllianceMemberBaseData meb = new AllianceMemberBaseData();
                meb.Read(s);
                mData.mMemberMap.Add(meb);
            }
            // Counts for applicants and trends are single bytes, so each list holds at most 255
            // entries per message.
            Byte applyCount;
            s.PopRecvBuffer(out applyCount);
            for (int i = 0; i < applyCount; i++)
            {
                ApplyAlliance app = new ApplyAlliance();
                s.PopRecvBuffer(out app.m_GUID);
                s.PopRecvBuffer(out app.m_uTime);
                s.PopRecvBuffer(out app.m_uHeadID);
                s.PopRecvBuffer(out app.m_uCommanderTabID);
                s.PopRecvBuffer(out app.m_uBattEff);
                s.PopRecvBuffer(out app.m_uLevel);
                s.PopRecvBuffer(out app.m_szName);
                // Keyed by the applicant GUID just read.
                mData.mApplyMap.Add(app.m_GUID, app);
            }
            Byte trendsCount;
            s.PopRecvBuffer(out trendsCount);
            // Trend records use the same eight-field order here as in the RecAllList and
            // SelfSearchSucess loops.
            for (int i = 0; i < trendsCount; i++)
            {
                AllianceTrends trends = new AllianceTrends();
                s.PopRecvBuffer(out trends.m_uType);
                s.PopRecvBuffer(out trends.m_nCount);
                s.PopRecvBuffer(out trends.m_GUID);
                s.PopRecvBuffer(out trends.m_uTime);
                s.PopRecvBuffer(out trends.m_uHeadID);
                s.PopRecvBuffer(out trends.m_uCommanderTabID);
                s.PopRecvBuffer(out trends.m_szName);
                s.PopRecvBuffer(out trends.m_szDisName);
                mData.mTrendsList.Add(trends);
            }
        }
        else if(mType==(Byte)AllianceMsgType.GC_Alliance_AllListSucess)
        {
            // AllListSucess layout: uNum, a count-prefixed list of alliance header plus leader
            // pairs, a count-prefixed list of alliance IDs, then the total.
            s.PopRecvBuffer(out uNum);
            Byte count;
            s.PopRecvBuffer(out count);
            for (int i = 0; i < count; i++)
            {
                AllianceBaseData bdata = new AllianceBaseData();
                s.PopRecvBuffer(out bdata.m_AllianceID);
                s.PopRecvBuffer(out bdata.m_uAllianceCount);
                s.PopRecvBuffer(out bdata.m_uAllianceLevel);
                s.PopRecvBuffer(out bdata.m_uAlliancePoint);
                s.PopRecvBuffer(out bdata.m_uCreateTime);
                s.PopRecvBuffer(out bdata.m_szAllianceName);
                s.PopRecvBuffer(out bdata.m_szAllianceTips);
                // Each alliance header is followed directly by its leader's member record.
                AllianceMemberBaseData mem = new AllianceMemberBaseData();
                mem.Read(s);
                mAllianceBaseData.Add(bdata);
                mAllianceLeader.Add(mem);
            }
            Byte aplynum;
            s.PopRecvBuffer(out aplynum);
            for (int i = 0; i < aplynum; i++)
            {
                UInt32 id;
                s.PopRecvBuffer(out id);
                mApplyAll.Add(id, true);
            }
            // The total comes last, after both lists.
            s.PopRecvBuffer(out mAllianceCount);
        }
        else if(mType==(Byte)AllianceMsgType.GC_Alliance_AddMem_Succ)
        {
            // A single member record: the player who was just added.
            mMember.Read(s);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_DelMem_Succ ||
            mType == (Byte)AllianceMsgType.GC_Alliance_ApplyHighSucess||mType==(Byte)AllianceMsgType.GC_Alliance_Reject_Add_Succ)
        {
            // One GUID, shared by three types that each act on a single player.
            s.PopRecvBuffer(out muGUID);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Event_Apply || mType == (Byte)AllianceMsgType.GC_Event_AddFail ||
            mType == (Byte)AllianceMsgType.GC_Event_Abdicate)
        {
            // The event record starts with its own type byte and carries m_DelGUID and m_uAllID,
            // which the applicant records in the list branches do not.
            s.PopRecvBuffer(out mApp.m_uType);
            s.PopRecvBuffer(out mApp.m_GUID);
            s.PopRecvBuffer(out mApp.m_DelGUID);
            s.PopRecvBuffer(out mApp.m_uTime);
            s.PopRecvBuffer(out mApp.m_uHeadID);
            s.PopRecvBuffer(out mApp.m_uCommanderTabID);
            s.PopRecvBuffer(out mApp.m_uAllID);
            s.PopRecvBuffer(out mApp.m_uBattEff);
            s.PopRecvBuffer(out mApp.m_uLevel);
            s.PopRecvBuffer(out mApp.m_szName);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_Cancel_Apply_Succ || mType==(Byte)AllianceMsgType.GC_Alliance_ApplyHighFail||
            mType==(Byte)AllianceMsgType.GC_Alliance_Apply_Succ)
        {
            s.PopRecvBuffer(out muAllianceID);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_RecAllList)
        {
            // RecAllList is the largest layout: an optional header, members, trends, applicants,
            // the apply flag, an optional self record, the total, uNum, then the same alliance
            // list and ID list as AllListSucess and the total again.
            Byte isHave;
            s.PopRecvBuffer(out isHave);
            // Only a flag of exactly 1 reads the header. Any other value leaves mBaseData as
            // constructed, and it is still passed to SetAllianceData.
            if (isHave == 1)
            {
                s.PopRecvBuffer(out mBaseData.m_AllianceID);
                s.PopRecvBuffer(out mBaseData.m_uAllianceCount);
                s.PopRecvBuffer(out mBaseData.m_uAllianceLevel);
                s.PopRecvBuffer(out mBaseData.m_uAlliancePoint);
                s.PopRecvBuffer(out mBaseData.m_uCreateTime);
                s.PopRecvBuffer(out mBaseData.m_szAllianceName);
                s.PopRecvBuffer(out mBaseData.m_szAllianceTips);
            }
            Byte count;
            s.PopRecvBuffer(out count);
            for (int i = 0; i < count; i++)
            {
                AllianceMemberBaseData mem = new AllianceMemberBaseData();
                mem.Read(s);
                mAllianceMember.Add(mem);
            }           
            Byte mnTrendsCount;
            s.PopRecvBuffer(out mnTrendsCount);
            for (int i = 0; i < mnTrendsCount; i++)
            {
                AllianceTrends trends = new AllianceTrends();
                s.PopRecvBuffer(out trends.m_uType);
                s.PopRecvBuffer(out trends.m_nCount);
                s.PopRecvBuffer(out trends.m_GUID);
                s.PopRecvBuffer(out trends.m_uTime);
                s.PopRecvBuffer(out trends.m_uHeadID);
                s.PopRecvBuffer(out trends.m_uCommanderTabID);
                s.PopRecvBuffer(out trends.m_szName);
                s.PopRecvBuffer(out trends.m_szDisName);
                mTrendsList.Add(trends);
            }
            Byte applycount;
            s.PopRecvBuffer(out applycount);
            for (int i = 0; i < applycount; i++)
            {
                ApplyAlliance apply = new ApplyAlliance();
                s.PopRecvBuffer(out apply.m_GUID);
                s.PopRecvBuffer(out apply.m_uTime);
                s.PopRecvBuffer(out apply.m_uHeadID);
                s.PopRecvBuffer(out apply.m_uCommanderTabID);
                s.PopRecvBuffer(out apply.m_uBattEff);
                s.PopRecvBuffer(out apply.m_uLevel);
                s.PopRecvBuffer(out apply.m_szName);
                mApplyMap.Add(apply.m_GUID, apply);
            }           
            s.PopRecvBuffer(out muIsApply);
            Byte isSelfSearch;
            s.PopRecvBuffer(out isSelfSearch);
            // The flag is inverted: 0 means a member record follows, any other value means none
            // does.
            if (isSelfSearch == 0)
            {
                mMember.Read(s);
            }
            s.PopRecvBuffer(out mAllianceCount);
            s.PopRecvBuffer(out uNum);
            Byte allianceCount;
            s.PopRecvBuffer(out allianceCount);
            for (int i = 0; i < allianceCount; i++)
            {
                AllianceBaseData bdata = new AllianceBaseData();
                s.PopRecvBuffer(out bdata.m_AllianceID);
                s.PopRecvBuffer(out bdata.m_uAllianceCount);
                s.PopRecvBuffer(out bdata.m_uAllianceLevel);
                s.PopRecvBuffer(out bdata.m_uAlliancePoint);
                s.PopRecvBuffer(out bdata.m_uCreateTime);
                s.PopRecvBuffer(out bdata.m_szAllianceName);
                s.PopRecvBuffer(out bdata.m_szAllianceTips);
                AllianceMemberBaseData mem = new AllianceMemberBaseData();
                mem.Read(s);
                mAllianceBaseData.Add(bdata);
                mAllianceLeader.Add(mem);
            }
            Byte aplynum;
            s.PopRecvBuffer(out aplynum);
            for (int i = 0; i < aplynum; i++)
            {
                UInt32 id;
                s.PopRecvBuffer(out id);
                mApplyAll.Add(id, true);
            }
            // This second read of the total replaces the value read after the self record, so
            // ProcessMessage sees only this one.
            s.PopRecvBuffer(out mAllianceCount);
        }
        else if(mType == (Byte)AllianceMsgType.GC_Alliance_Donation_Fail|| mType==(Byte)AllianceMsgType.GC_Alliance_Donation_Succ)
        {
            // Donation success and failure carry the same two fields.
            s.PopRecvBuffer(out muMonType);
            s.PopRecvBuffer(out muTime);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_GiftBox_Succ)
        {
            // Gift box index, one byte.
            s.PopRecvBuffer(out mnIndex);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliacne_Search_Succ)
        {
            // The search result is one alliance plus one member record, both handed to
            // GCAlliacneSearch. Search_Fail reads nothing, so the same call gets default objects.
            s.PopRecvBuffer(out mBaseData.m_AllianceID);
            s.PopRecvBuffer(out mBaseData.m_uAllianceCount);
            s.PopRecvBuffer(out mBaseData.m_uAllianceLevel);
            s.PopRecvBuffer(out mBaseData.m_uAlliancePoint);
            s.PopRecvBuffer(out mBaseData.m_uCreateTime);
            s.PopRecvBuffer(out mBaseData.m_szAllianceName);
            s.PopRecvBuffer(out mBaseData.m_szAllianceTips);
            mMember.Read(s);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_SelfSearchSucess)
        {
            // Like Create_Succ, except that the header is optional and the member count comes from
            // its own byte instead of from the header.
            Byte baseFlag;
            s.PopRecvBuffer(out baseFlag);
            if (baseFlag == 1)
            {
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_AllianceID);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAllianceCount);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAllianceLevel);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uAlliancePoint);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_uCreateTime);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_szAllianceName);
                s.PopRecvBuffer(out mData.m_AllianceBaseData.m_szAllianceTips);
            }
            Byte nummem;
            s.PopRecvBuffer(out nummem);
            for (int i = 0; i < nummem; i++)
            {
                AllianceMemberBaseData meb = new AllianceMemberBaseData();
                meb.Read(s);
                mData.mMemberMap.Add(meb);
            }
            Byte trendsCount;
            s.PopRecvBuffer(out trendsCount);
            for (int i = 0; i < trendsCount; i++)
            {
                AllianceTrends trends = new AllianceTrends();
                s.PopRecvBuffer(out trends.m_uType);
                s.PopRecvBuffer(out trends.m_nCount);
                s.PopRecvBuffer(out trends.m_GUID);
                s.PopRecvBuffer(out trends.m_uTime);
                s.PopRecvBuffer(out trends.m_uHeadID);
                s.PopRecvBuffer(out trends.m_uCommanderTabID);
                s.PopRecvBuffer(out trends.m_szName);
                s.PopRecvBuffer(out trends.m_szDisName);
                mData.mTrendsList.Add(trends);
            }
            Byte mnPlyNum;
            s.PopRecvBuffer(out mnPlyNum);
            for (int i = 0; i < mnPlyNum; i++)
            {
                ApplyAlliance applyData = new ApplyAlliance();
                s.PopRecvBuffer(out applyData.m_GUID);
                s.PopRecvBuffer(out applyData.m_uTime);
                s.PopRecvBuffer(out applyData.m_uHeadID);
                s.PopRecvBuffer(out applyData.m_uCommanderTabID);
                s.PopRecvBuffer(out applyData.m_uBattEff);
                s.PopRecvBuffer(out applyData.m_uLevel);
                s.PopRecvBuffer(out applyData.m_szName);
                mData.mApplyMap.Add(applyData.m_GUID, applyData);
            }

            s.PopRecvBuffer(out muIsApply);

            Byte mem;
            s.PopRecvBuffer(out mem);
            // A 0 here means the player's own member record follows, and it goes into
            // mData.mSelfMember.
            if (mem == 0)
            {
                mData.mSelfMember.Read(s);
            }
            s.PopRecvBuffer(out mAllianceCount);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_PropData || mType == (byte)AllianceMsgType.GC_Alliance_AddPropExpSucess || 
            mType == (byte)AllianceMsgType.GC_Alliance_AddPropExpFailed)
        {
            // The prop record reads itself. The three prop types share one layout.
            mAlliancePropData.Read(s);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_DailyGift_S)
        {
            // Gift value, four bytes.
            s.PopRecvBuffer(out mDailyGiftValue);
        }
    }

    /// <summary>
    /// Applies the decoded reply. The alliance UI object is looked up once, up front, and is null
    /// when that UI is not open. The wait indicator is closed for every type. Each branch either
    /// pushes its tip directly or sets tips, which is pushed once at the end.
    /// </summary>
    public override void ProcessMessage(Session s)
    {
        GameObject mUIObj = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
        WaitUpdate.CloseWaitUpdate();
        String tips = String.Empty;
        if (mType == (Byte)AllianceMsgType.GC_Alliance_Create_Succ || mType == (Byte)AllianceMsgType.GC_Alliance_World_Notice||
            mType==(byte)AllianceMsgType.GC_Alliance_SelfSearchSucess)
        {
            // For Create_Succ, World_Notice and SelfSearchSucess, the player's pending
            // applications are cleared and the decoded snapshot becomes the current alliance.
            AllianceManager.GetApplyAlliance().Clear();
            AllianceManager.SetAlliance(mData);
            if(mType==(Byte)AllianceMsgType.GC_Alliance_Create_Succ)
            {
                // On create, the player's own member record is set from the leader entry of the
                // snapshot just stored.
                AllianceManager.GetAllianceData().mSelfMember.Set(mData.GetAllianceLeader());
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CreateAlliacenOK).mStrContent);
                CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_CREATE_ALLIANCE);
            }
            if (mType == (byte)AllianceMsgType.GC_Alliance_SelfSearchSucess)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AddAlliacneOK).mStrContent);
                // A successful self-search stores the total and removes the player's own GUID from
                // the applicant list.
                AllianceManager.mAllianceCount = mAllianceCount;
                AllianceManager.GetAllianceData().DelPlayerApply(Player.PlayerBase.muGUID);
            }
            // If the alliance UI is open, its member tab is refreshed. Otherwise the UI is opened,
            // except for SelfSearchSucess, which only updates data.
            if (null != mUIObj)
            {
                mUIObj.GetComponent<AllianceUI>().RefreshUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER);
            }
            else
            {
                if (mType != (byte)AllianceMsgType.GC_Alliance_SelfSearchSucess)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.AllianceUIPath);
                }
            }
        }
        else if (mType == (byte)AllianceMsgType.GC_AllianceGift_RefreshSucess)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.AllianceUIPath);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_RecAllList)
        {
            // mMember becomes the player's own record only when IsHaveNull returns false.
            // Otherwise the existing self record is kept.
            if (!mMember.IsHaveNull())
            {
                AllianceManager.GetAllianceData().mSelfMember = mMember;
            }
            AllianceManager.mAllianceCount = mAllianceCount;
            // Clear runs before the two Set calls, so with a zero total the freshly decoded lists
            // are applied to a cleared manager.
            if (AllianceManager.mAllianceCount == 0)
            {
                AllianceManager.Clear();
            }
            // RecAllList passes false here, where AllListSucess passes true. uNum goes to both
            // calls.
            AllianceManager.SetAllianceBaseData(mAllianceBaseData, mAllianceLeader, mApplyAll, false, uNum);
            AllianceManager.SetAllianceData(mBaseData, mAllianceMember, mTrendsList, mApplyMap, muIsApply, uNum);
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_CRC_Fail)
        {
            AllianceMsg.GCAllianceCRCFail();
        }
        else if (mType==(Byte)AllianceMsgType.GC_Alliance_NoMoreAllList)
        {
         
        }
        else  if (mType == (Byte)AllianceMsgType.GC_Alliance_SearchSucess)
        {
        }
        else if (mType == (Byte)AllianceMsgType.GC_Alliance_AllListSucess)
        {
            // Same zero-total handling as RecAllList, plus a ServerNoAlliance tip shown at the
            // end.
            AllianceManager.mAllianceCount = mAllianceCount;
            if (AllianceManager.mAllianceCount == 0)
            {
                AllianceManager.Clear();
                tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ServerNoAlliance).mStrContent;
            }
            AllianceManager.SetAllianceBaseData(mAllianceBaseData, mAllianceLeader, mApplyAll, true, uNum);
            // Called on every AllListSucess, after SetAllianceBaseData.
            AllianceManager.SetSurplusData(mSurplusBaseData, mSurpluLeader);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Create_Fail)
        {
            // A failed create shows its tip and then calls AllianceManager.CancelUseCurrency.
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CreateAlliacenError).mStrContent);
            AllianceManager.CancelUseCurrency();
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Apply_Succ)
        {
            // Records the alliance applied to, so the apply map matches the server.
            AllianceManager.AddApplyMap(muAllianceID);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ApplyAllianceOK).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Apply_Fail)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ApplyAllianceError).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_DelMem_Succ)
        {
            // This local mData hides the field: it is the manager's current alliance, not the
            // decoded snapshot.
            AllianceData mData = AllianceManager.GetAllianceData();
            mData.DelPlayerAlliance(muGUID);
        }
		else if (mType == (byte)AllianceMsgType.GC_Alliance_ApplyHighSucess || mType == (byte)AllianceMsgType.GC_Alliance_Reject_Add_Succ)
		{
			// Both types remove the player in muGUID from the applicant list.
			AllianceData mData = AllianceManager.GetAllianceData();
			mData.DelPlayerApply(muGUID);
		}
        else if (mType == (byte)AllianceMsgType.GC_Event_CancelAppoint)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DelAllianceMemberFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_Appoint)
        {
            // Appoint success promotes AllianceMsg.muPlayerGUID, a static set outside this class,
            // to ALLIANCE_LEADER_F and fires the appoint event. The tip is shown at the end.
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllAppointMemberSucc).mStrContent;
            AllianceData mData = AllianceManager.GetAllianceData();
            mData.SetAllianceAppoint(AllianceMemberType.ALLIANCE_LEADER_F, AllianceMsg.muPlayerGUID); 
            EventMgr.FireEvent(EventEnum.OnAlliance_GC_Alliance_Appoint_Succ);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_AlliancePointNotEnoughForAppoint)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllAppointMemberFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_AllianceToHighGrade)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllAppointMemberFull).mStrContent);
        }
        else if(mType==(byte)AllianceMsgType.GC_Alliance_Exit_Succ)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DelAlliance).mStrContent);
            // Exit_Succ, Del_Succ, GC_Event_DelMember and GC_Event_DelAlliance share this cleanup:
            // alliance data cleared, the player's alliance star ID cleared, and
            // HomeData.muInAllianceMemberHome set to 0. The two event types also fire
            // OnAllianceImportantEvent.
            AllianceManager.ClearAllianceData();
            Player.PlayerBase.ClearAllianceStarID();
            HomeData.muInAllianceMemberHome = 0;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_CancelAppointLower)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DelAllianceFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Del_Succ)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllExitSucc).mStrContent);
            AllianceManager.ClearAllianceData();
            Player.PlayerBase.ClearAllianceStarID();
            HomeData.muInAllianceMemberHome = 0;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_AdvancedTimesLimit)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllExitFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_AddMem_Succ)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllAddMemberSucc).mStrContent);
            AllianceData mData = AllianceManager.GetAllianceData();
            // The new member is added, dropped from the applicants, and a trend of type 11 is
            // built locally from the member's own fields, using m_uAddTime as its time.
            mData.AddAllianceMemberBaseData(mMember);
            mData.DelPlayerApply(mMember.m_uGUID);
            AllianceTrends trend = new AllianceTrends();
            trend.m_uType = 11;
            trend.m_GUID = mMember.m_uGUID;
            trend.m_szName = mMember.m_szName;
            trend.m_uHeadID = mMember.m_uHeadID;
            trend.m_uCommanderTabID = mMember.m_uCommanderTabID;
            trend.m_uTime = mMember.m_uAddTime;
            mData.mTrendsList.Add(trend);
            // The UI is looked up again here, so this branch does not depend on the lookup at the
            // top. The new member's child entry is removed and the trends tab is refreshed.
            GameObject mUIObjs = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != mUIObjs)
            {
                mUIObjs.GetComponent<AllianceUI>().DelChildUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS, mMember.m_uGUID);
                mUIObjs.GetComponent<AllianceUI>().RefreshUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS);
            }
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_AddMem_Fail)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllAddMemberFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_CancelAppointLower_Server)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceRecallSucc).mStrContent);
            AllianceData data = AllianceManager.GetAllianceData();
            // Demotes AllianceMsg.muPlayerGUID to ALLIANCE_MEMBER and fires the recall event.
            data.SetAllianceAppoint(AllianceMemberType.ALLIANCE_MEMBER, AllianceMsg.muPlayerGUID);
            EventMgr.FireEvent(EventEnum.OnAlliance_GC_Alliance_Recall_Succ);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_CancelAppointUppper)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceRecallFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_GiftBox_Succ)
        {
            // Success passes the index read by FromBuffer.
            AllianceMsg.GCAlliacneGiftBox(true, mnIndex);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_GiftBox_Fail)
        {
            AllianceMsg.GCAlliacneGiftBox(false, -1);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Donation_Succ)
        {
            // A completed donation: points, the item count, player params and a trend are all
            // applied locally.
            HomeUIBase.Update(HomeUIType.ERROR);
            // Trend type ERROR and 0 points remain if muMonType matches none of the three kinds.
            // Params and the trend are still written in that case. For example, SENIOR gives
            // AlliancePointTokenGet points, trend ALLIANCE_DONATION_TOKEN, and no item change.
            AllianceTrendsType trendsType = AllianceTrendsType.ALLIANCE_DONATION_ERROR;
            int count = GameTool.GetDayCount(muTime);
            uint nPoint = 0;
            if (muMonType == (UInt32)AllianceDonType.PERSON)
            {
                nPoint = GameConfigField.GetValue(GameConfigKeys.AlliancePointItemGet);
                trendsType = AllianceTrendsType.ALLIANCE_DONATION_ITEM;
                // Only a PERSON donation changes an item count: the item whose id is
                // AlliancePointItemID, by the AlliancePointItem config value.
                uint itemCount = GameConfigField.GetValue(GameConfigKeys.AlliancePointItem);
                uint itemnum = GameConfigField.GetValue(GameConfigKeys.AlliancePointItemID);
                ItemOperate.ModifyItemNum(itemnum, itemCount);
            }
            else if (muMonType == (UInt32)AllianceDonType.SENIOR)
            {
                nPoint = GameConfigField.GetValue(GameConfigKeys.AlliancePointTokenGet);
                trendsType = AllianceTrendsType.ALLIANCE_DONATION_TOKEN;
            }
            else if (muMonType == (UInt32)AllianceDonType.BAGPAY)
            {
                nPoint = GameConfigField.GetValue(GameConfigKeys.AlliancePointMoneyGet);
                trendsType = AllianceTrendsType.ALLIANCE_DONATION_MONEY;
            }
            // The day count and donation kind are written into the player's params at the index,
            // start and length that GameMD gives for each.
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TIME.mIndex, GameMD.MD_ALLIANCE_DONATION_TIME.mStart,
                GameMD.MD_ALLIANCE_DONATION_TIME.mLen, (uint)count);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TYPE.mIndex, GameMD.MD_ALLIANCE_DONATION_TYPE.mStart, 
                GameMD.MD_ALLIANCE_DONATION_TYPE.mLen, (uint)muMonType);
            // If the player's member entry is found, nPoint is added to both m_uPoint and
            // m_uAllPoint. For example, 20 points turns 100/500 into 120/520. The alliance's own
            // total below grows by nPoint either way.
            if (AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID) != null)
            {
                AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID).m_uPoint += nPoint;
                AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID).m_uAllPoint += nPoint;
                AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID).m_uDonType = muMonType;
            }
            AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAlliancePoint += nPoint;
            AllianceData mData = AllianceManager.GetAllianceData();
            AllianceTrends trends = new AllianceTrends();
            trends.m_uType = (byte)trendsType;
            trends.m_GUID = Player.PlayerBase.muGUID;
            trends.m_szName = Player.PlayerBase.mszName;
            trends.m_uHeadID = Player.PlayerBase.mHeadID;
            // The local trend uses the current commander's type and the current server time.
            CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
            trends.m_uCommanderTabID = commander.muCommanderType;
            trends.m_uTime = Player.GetCurServerTime();
            mData.mTrendsList.Add(trends);
            GameObject mUIObjs = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != mUIObjs)
            {
                GameObject mBuildObj = mUIObjs.GetComponent<AllianceUI>().mAllianceBuildUIObj;
                // The build panel is re-initialised only while it is active.
                if (mBuildObj.activeSelf)
                {
                    mBuildObj.GetComponent<AllianceBuildUI>().Init();
                }
            }
            EventMgr.FireEvent(EventEnum.OnUpdateAllianceSprite);
            EventMgr.FireEvent(EventEnum.OnDonationReady);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllDonSucc).mStrContent);
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DONATION_ALLIANCE);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Donation_Fail)
        {
            if (muMonType == (UInt32)AllianceDonType.PERSON)
            {
            }
            else if (muMonType == (UInt32)AllianceDonType.SENIOR ||
                muMonType == (UInt32)AllianceDonType.BAGPAY)
            {
                CurrencyExProxy.CancelUseCurrency();
                HomeUIBase.Update(HomeUIType.ERROR);
                CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DONATION_ALLIANCE);
            }
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllDonFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_ApplyHighFail)
        {
            // ApplyHighFail and Cancel_Apply_Succ both clear muAllianceID from the apply map. They
            // differ only in the tip.
            AllianceManager.ClearApplyMap(muAllianceID);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CancelApplyAllError).mStrContent);
        }
        else if(mType==(byte)AllianceMsgType.GC_Alliance_Cancel_Apply_Succ)
        {
            AllianceManager.ClearApplyMap(muAllianceID);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CancelApplyAllOK).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_LevelUp_Succ)
        {
            // This local mBaseData hides the field. The AllianceField row is looked up with the
            // level before it is raised. For example, level 3 with 900 points and a row needing
            // 600 leaves 300 points at level 4. The subtraction is done in long before the cast.
            AllianceBaseData mBaseData = AllianceManager.GetAllianceData().m_AllianceBaseData;
            AllianceField mField = Table<AllianceField>.GetField(mBaseData.m_uAllianceLevel);
            mBaseData.SetAlliancePoint((uint)((long)mBaseData.m_uAlliancePoint - mField.mNeedPoint));
            mBaseData.SetAllianceLevel((byte)(mBaseData.m_uAllianceLevel+1));
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLvUpSucc).mStrContent);
            GameObject mUIObjs = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != mUIObjs)
            {
                // The alliance UI, if open, shows the updated header in its self panel.
                mUIObjs.GetComponent<AllianceUI>().mAllianceUI.GetComponent<AllianceSelfUI>().Set(mBaseData);
            }
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_LevelUp_Fail)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLvUpFail).mStrContent);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Tips_Succ)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SetAllTipsSucc).mStrContent);
            // AllianceMsg.mszTips holds the pending text: success applies it, failure empties it.
            AllianceManager.SetAllianceTips(AllianceMsg.mszTips);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_Tips_Fail)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SetAllTipsFail).mStrContent);
            AllianceMsg.mszTips = string.Empty;
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliacne_Search_Succ || mType == (byte)AllianceMsgType.GC_Alliacne_Search_Fail)
        {
            AllianceMsg.GCAlliacneSearch(mBaseData, mMember);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_Recall_Server)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAppointDel).mStrContent);
            AllianceData data = AllianceManager.GetAllianceData();
            // A recall pushed by the server demotes the player's own GUID to ALLIANCE_MEMBER.
            data.SetAllianceAppoint(AllianceMemberType.ALLIANCE_MEMBER, Player.PlayerBase.muGUID);
            EventMgr.FireEvent(EventEnum.OnAlliance_GC_Event_Recall);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_Apply)
        {
            AllianceData data = AllianceManager.GetAllianceData();
            // Adds the event's applicant record to the current alliance.
            data.AddApplyAlliance(mApp);
        }
        else if(mType==(byte)AllianceMsgType.GC_Event_AddFail)
        {
            // Clears the event's alliance ID from the apply map and formats the tip with the
            // applicant's name.
            AllianceManager.ClearApplyMap(mApp.m_uAllID);
            CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAddFail).mStrContent, mApp.m_szName));
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_Appoint_Server)
        {
            AllianceData data = AllianceManager.GetAllianceData();
            // An appoint pushed by the server promotes the player's own GUID to ALLIANCE_LEADER_F.
            data.SetAllianceAppoint(AllianceMemberType.ALLIANCE_LEADER_F, Player.PlayerBase.muGUID);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAppointSucc).mStrContent);
            EventMgr.FireEvent(EventEnum.OnAlliance_GC_Event_Appoint);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_DelMember)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DelAlliance).mStrContent);
            AllianceManager.ClearAllianceData();
            Player.PlayerBase.ClearAllianceStarID();
            EventMgr.FireEvent(EventEnum.OnAllianceImportantEvent);
            HomeData.muInAllianceMemberHome = 0;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_DelAlliance)
        {
            // Same cleanup as GC_Event_DelMember, with the data cleared before the tip is pushed.
            AllianceManager.ClearAllianceData();
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDelMemberFail).mStrContent);
            Player.PlayerBase.ClearAllianceStarID();
            EventMgr.FireEvent(EventEnum.OnAllianceImportantEvent);
            HomeData.muInAllianceMemberHome = 0;
        }
        else if(mType==(byte)AllianceMsgType.GC_Event_Abdicate)
        {
            tips =string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LeaderAbdicateTipsEx).mStrContent,mApp.GetName());
            // The player hands over leadership and becomes a member. The old leader entry drops to
            // ALLIANCE_LEADER_F.
            AllianceManager.GetAllianceData().mSelfMember.m_uType = (byte)AllianceMemberType.ALLIANCE_MEMBER;
            AllianceMemberBaseData mdata = AllianceManager.GetAllianceData().GetAllianceLeader();
            if(mdata!=null)
            {
                mdata.m_uType = (byte)AllianceMemberType.ALLIANCE_LEADER_F;
            }
            // The player's own entry is found with GetAllianceByPlayerEx and set to member after
            // the leader entry has changed.
            mdata = AllianceManager.GetAllianceData().GetAllianceByPlayerEx(Player.PlayerBase.muGUID);
            if(mdata!=null)
            {
                mdata.m_uType = (byte)AllianceMemberType.ALLIANCE_MEMBER;
                
            }
            // Each OnChengAllMemberType event carries a GUID followed by its new type byte: first
            // the player becomes member, then m_DelGUID becomes ALLIANCE_LEADER_F.
            EventArgEx need = new EventArgEx();
            need.Add(Player.PlayerBase.muGUID);
            need.Add((byte)AllianceMemberType.ALLIANCE_MEMBER);
            EventMgr.FireEvent(EventEnum.OnChengAllMemberType, need);

            EventArgEx need1 = new EventArgEx();
            need1.Add(mApp.m_DelGUID);
            need1.Add((byte)AllianceMemberType.ALLIANCE_LEADER_F);
            EventMgr.FireEvent(EventEnum.OnChengAllMemberType, need1);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_ReplaceLeaderErrForLevel)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CreateAllFail_Name).mStrContent;
            // Both ReplaceLeader level and VIP errors set their tip and call CancelUseCurrency.
            // Plain ReplaceLeaderErr only sets a tip.
            AllianceManager.CancelUseCurrency();
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_ReplaceLeaderErrForVip)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CreateAllFail_Count).mStrContent;
            AllianceManager.CancelUseCurrency();
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_ReplaceLeaderErr)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceBating).mStrContent;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_AddSucc)
        {
            // The wording depends on CGAlliance.muStaricTypeMsg: Apply or ApplyHigh gives
            // TargetAllianceMemFull, and any other value gives AllianceCountFull.
            if (CGAlliance.muStaricTypeMsg == (byte)AllianceMsgType.CG_Alliance_Apply ||
                CGAlliance.muStaricTypeMsg == (byte)AllianceMsgType.CG_Alliance_ApplyHigh)
            {
                tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.TargetAllianceMemFull).mStrContent;
            }
            else
            {
                tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceCountFull).mStrContent;
            }   
        }
        else if (mType == (byte)AllianceMsgType.GC_AllianceAbdicate_Succ)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LeaderAbdicateSucc).mStrContent;
            // The player becomes ALLIANCE_LEADER_F and the member chosen in the request
            // (AllianceMsg.muPlayerGUID) becomes the leader. That GUID is reset to 0 afterwards, so a
            // repeat reply would target GUID 0.
            AllianceManager.GetAllianceData().mSelfMember.m_uType = (byte)AllianceMemberType.ALLIANCE_LEADER_F;
            AllianceMemberBaseData mdata = AllianceManager.GetAllianceData().GetAllianceLeader();
            if (mdata != null)
            {
                mdata.m_uType = (byte)AllianceMemberType.ALLIANCE_LEADER_F;
            }
            // The new leader is looked up with GetAllianceByPlayer, not the Ex form used in the
            // GC_Event_Abdicate branch.
            mdata = AllianceManager.GetAllianceData().GetAllianceByPlayer(AllianceMsg.muPlayerGUID);
            if (mdata != null)
            {
                mdata.m_uType = (byte)AllianceMemberType.ALLIANCE_LEADER;
            }
            // Two OnChengAllMemberType events, each a GUID then a type byte: the player becomes
            // ALLIANCE_LEADER_F, then muPlayerGUID becomes ALLIANCE_LEADER.
            EventArgEx need = new EventArgEx();
            need.Add(Player.PlayerBase.muGUID);
            need.Add((byte)AllianceMemberType.ALLIANCE_LEADER_F);
            EventMgr.FireEvent(EventEnum.OnChengAllMemberType, need);

            EventArgEx need1 = new EventArgEx();
            need1.Add(AllianceMsg.muPlayerGUID);
            need1.Add((byte)AllianceMemberType.ALLIANCE_LEADER);
            EventMgr.FireEvent(EventEnum.OnChengAllMemberType, need1);
            AllianceMsg.muPlayerGUID = 0;    
        }
        else if(mType==(byte)AllianceMsgType.GC_Event_ReplaceLeaderFail)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceMember).mStrContent;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_SendMailSucess)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderOper).mStrContent;
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_AddPropExpSucess)
        {
            // Logs the type name and prop id before the manager handles the success.
            Log.Info(""+AllianceMsgType.GC_Alliance_AddPropExpSucess  + "  " + mAlliancePropData.m_uProp);
            Singleton<AlliancePropManager>.Ins.AddPropSucess(mAlliancePropData);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_AddPropExpFailed)
        {
            // Logs the type name and prop id before the manager handles the failure.
            Log.Info("" + AllianceMsgType.GC_Alliance_AddPropExpFailed + "  " + mAlliancePropData.m_uProp);
            Singleton<AlliancePropManager>.Ins.AddPropFaild(mAlliancePropData);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_PropData)
        {
            // Hands the decoded prop data to AlliancePropManager.
            Singleton<AlliancePropManager>.Ins.PropDataReady(mAlliancePropData);
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_SelfApplyRefuse)
        {
            // Refuse and Reject both remove AllianceMsg.muPlayerGUID from the applicants and then
            // reset it to 0. They differ only in the tip.
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAddMemFailInAll).mStrContent;
            AllianceData alliancedata = AllianceManager.GetAllianceData();
            alliancedata.DelPlayerApply(AllianceMsg.muPlayerGUID);
            AllianceMsg.muPlayerGUID = 0;
        }
        else if (mType == (byte)AllianceMsgType.GC_Event_SelfApplyReject)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAddMemFailOtherAll).mStrContent;
            AllianceData alliancedata = AllianceManager.GetAllianceData();
            alliancedata.DelPlayerApply(AllianceMsg.muPlayerGUID);
            AllianceMsg.muPlayerGUID = 0;
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_GroupMailSucess)
        {
            // This tip goes through StrDicField.GetStr, not the Table lookup the other branches
            // use.
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.AllianceGroupMailSendOK));
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_DailyGift_S)
        {
            // The gift value read by FromBuffer goes to the manager.
            AllianceManager.DailyGiftSucess(mDailyGiftValue);
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_DailyGift_F)
        {
            // Failure carries no payload.
            AllianceManager.DailyGiftFailed();
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_SelfSearchFail)
        {
            // Both self-search failures only set a tip.
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.OutAutoAbdicate).mStrContent;
        }
        else if (mType == (byte)AllianceMsgType.GC_Alliance_SelfSearchFailForNull)
        {
            tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.GetAutoAbdicate).mStrContent;
        }
        // Branches that push their tip directly leave tips empty, so nothing is shown twice.
        if (!string.IsNullOrEmpty(tips))
        {
            CommonTip.PushMsg(tips);
        }
    }
}
