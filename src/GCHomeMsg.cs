/*
 * Decodes home-building replies from the server and applies them to client home state. FromBuffer
 * reads the leading reply code, then only the fields that code carries. While it is still parsing,
 * it writes several of them straight into Home statics (BuildGUID, BuildTabID, RetBuildPos,
 * Building). ProcessMessage then uses the same instance fields for the few codes that need more
 * work, and ends by publishing the reply code in Home.RetMsgType. Codes with no body read nothing
 * past the first byte, so the field order in each branch must match the server's layout exactly.
 */
using System;

public class GCHomeMsg : Message
{
    /// <summary>
    /// Reply code, compared against HomeRetType values. It selects both the body layout that is
    /// read and the reaction in ProcessMessage.
    /// </summary>
    private byte mType;
    private int mTabID;
    private short mPos;
    private UInt64 mGUID;
    private UInt16 mWorldID;
    /// <summary>
    /// Filled only for GC_AddQueueCountSuc and HOME_QUICKFINISH_AFFIRM_RET, and later passed to
    /// SetBuildQueueCount.
    /// </summary>
    private byte mBuildQueueCount;

    public GCHomeMsg()
        : base((byte)MsgDef.RetHome)
    {
    }

    public override Message CreateMessage()
    {
        return new GCHomeMsg();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
        // GC_BuildSuccess carries tab, position, GUID and world, in that order, and they are mirrored
        // into Home statics before ProcessMessage runs.
        if (mType == (byte)HomeRetType.GC_BuildSuccess)
        {//   #define HOME_RET            10
            s.PopRecvBuffer(out mTabID);
            s.PopRecvBuffer(out mPos);
            s.PopRecvBuffer(out mGUID);
            // The world ID is kept only on the instance, not in Home. ProcessMessage writes it
            // into the matching building record.
            s.PopRecvBuffer(out mWorldID);

            Home.RetBuildPos = mPos;
            Home.BuildTabID = mTabID;
            Home.BuildGUID = mGUID;
        }
        else if (mType == (byte)HomeRetType.HOME_START_RET)
        {
        }
        else if (mType == (byte)HomeRetType.GC_BuildFinish)
        {
            // A build-finish body carries only the tab and the GUID, tab first, unlike the success
            // layout.
            s.PopRecvBuffer(out mTabID);
            s.PopRecvBuffer(out mGUID);

            Home.BuildGUID = mGUID;
            Home.BuildTabID = mTabID;
        }
        else if (mType == (byte)HomeRetType.HOME_SELL_RET || mType == (byte)HomeRetType.HOME_QUICKUP_RET || mType == (byte)HomeRetType.HOME_MERGE_RET || mType == (byte)HomeRetType.HOME_LOCK_RET)
        {
            // These four codes share a body that is just the building GUID.
            s.PopRecvBuffer(out mGUID);
            Home.BuildGUID = mGUID;
        }
        else if (mType == (byte) HomeRetType.HOME_RESFINISH_RET)
        {
            s.PopRecvBuffer(out mGUID);
            Home.BuildGUID = mGUID;
        }
        else if (mType == (byte)HomeRetType.HOME_REPLACEMENU_RET
            || mType == (byte)HomeRetType.HOME_HANDLETIP_RET)
        {
            //empty 不做处理
        }
        else if (mType == (byte) HomeRetType.GC_AddQueueCountSuc || mType == (byte)HomeRetType.HOME_QUICKFINISH_AFFIRM_RET)
        {
            s.PopRecvBuffer(out mBuildQueueCount);
        }
        else if (mType == (byte) HomeRetType.HOME_DATA || mType == (byte)HomeRetType.HOME_UP_RET ||
            mType == (byte) HomeRetType.HOME_MOVE_MAP || mType == (byte)HomeRetType.HOME_MOVE_POS ||
            mType == (byte)HomeRetType.HOME_UPDATE_POS || mType == (byte)HomeRetType.HOME_COMPOSEBUILDGROUP_RET)
        {
            // A fresh archive is filled field by field in wire order and only then copied into
            // Home.Building, so the shared object changes in one step after the whole record is
            // read.
            BuildingArchive ba = new BuildingArchive();

            s.PopRecvBuffer(out ba.m_uWorldId);
            s.PopRecvBuffer(out ba.m_uBuildGUID);
            s.PopRecvBuffer(out ba.m_uBuildType);
            s.PopRecvBuffer(out ba.m_nBuildState);
            s.PopRecvBuffer(out ba.m_uFinishTime);
            s.PopRecvBuffer(out ba.m_nBuildPos);
            s.PopRecvBuffer(out ba.m_nBuildResGain);
            s.PopRecvBuffer(out ba.m_nBuildGain);
            s.PopRecvBuffer(out ba.m_nBuildProduceGain);

            Home.Building.Copy(ba);
        }
        else if (mType == (byte)HomeRetType.HOME_EXPANDAREA)
        {

        }
        else if (mType == (byte)HomeRetType.HOME_OPTIMIZE_TIP)
        {

        }
    }

    public override void ProcessMessage(Session s)
    {
        if (mType == (byte)HomeRetType.GC_BuildSuccess)
        {//   #define HOME_RET            10
            // Looks up the building by GUID and position. If none matches, the method returns
            // before the RetMsgType update at the end, so that value keeps the previous reply
            // code.
            BuildingArchive ba = HomeData.GetBuild(mGUID, mPos);
            if (null == ba)
                return;

            ba.m_uBuildGUID = mGUID;
            ba.m_nBuildPos = mPos;
            ba.m_uWorldId = mWorldID;
            // The signed tab ID read off the wire is cast to the unsigned build type.
            ba.m_uBuildType = (UInt32)mTabID;
            ba.m_bClient = false;
        }
        else if (mType == (byte)HomeRetType.GC_BuildFinish
            || mType == (byte)HomeRetType.HOME_SELL_RET
            || mType == (byte)HomeRetType.HOME_QUICKUP_RET)
        {
        }
        else if (mType == (byte)HomeRetType.HOME_RESFINISH_RET)
        {
            // Clears the build-up finish UI entry for this GUID.
            BuildFinishUI_List.ClearBuildUpUI(mGUID);
        }
        else if (mType == (byte)HomeRetType.HOME_MERGE_RET
            || mType == (byte)HomeRetType.HOME_REPLACEMENU_RET)
        {
        }
        else if (mType == (byte)HomeRetType.GC_AddQueueCountSuc || mType == (byte)HomeRetType.HOME_QUICKFINISH_AFFIRM_RET)
        {
            // The byte queue count read in FromBuffer is pushed to the player base.
            Player.PlayerBase.SetBuildQueueCount(mBuildQueueCount);
        }
        else if (mType == (byte)HomeRetType.HOME_QUICKFINISH_RET)
        {
        }
        else if (mType == (byte)HomeRetType.HOME_OPTIMIZE_TIP)
        {
        }

        // Runs for every code except the early return above, including codes whose branches are
        // empty, so anything reading RetMsgType sees each reply.
        Home.RetMsgType = (HomeRetType)mType;
    }
}
