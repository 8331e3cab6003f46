/*
 * Receives a batch of battle-replay records. FromBuffer reads an operation byte and a count, then
 * that many records, each made of its header fields followed by attack and defence data.
 * ProcessMessage files the batch as arena records for operation 0 or as mining records for
 * operation 1.
 */
using System.Collections.Generic;
using UnityEngine;
public class GCRetBtRecord : Message
{

    public byte mOpType;
    public byte mCount;
    public List<BTRecordArchive> mArchiveList;
    public GCRetBtRecord() : base((ushort)MsgDef.GCRetBtRecord) { mArchiveList=new List<BTRecordArchive>();}
    public override Message CreateMessage()
    {
        return new GCRetBtRecord();
    }

    public override void FromBuffer(Session s) {
        s.PopRecvBuffer(out mOpType);
        s.PopRecvBuffer(out mCount);
        for (int i = 0; i < mCount;i++ )
        {
            BTRecordArchive rArchive = new BTRecordArchive();
            s.PopRecvBuffer(out rArchive.mTime);
            s.PopRecvBuffer(out rArchive.mParam);
            s.PopRecvBuffer(out rArchive.mMiningID);
            s.PopRecvBuffer(out rArchive.mType);
            s.PopRecvBuffer(out rArchive.mRandSeed);
            s.PopRecvBuffer(out rArchive.mIndex);
            s.PopRecvBuffer(out rArchive.mszName);
            rArchive.mRecord.mAttackData.Read(s);
            rArchive.mRecord.mDefenceData.Read(s);
            mArchiveList.Add(rArchive);
        }
    }

    public override void ProcessMessage(Session s)
    {
        // In both branches the record UI is refreshed only if it is open, and the file is written
        // only for a non-empty batch. The wait indicator is closed for every operation value,
        // including values with no branch.
        if(mOpType==0)
        {
            BattleRecordOperator.AddArenaBTR(mArchiveList);
            GameObject rRecordUI = UIMgr.GetInstence().GetUIObject(PathConfig.BattleRecordUI);
            if (null != rRecordUI)
            {
                rRecordUI.GetComponent<BTRecordMainUI>().Flush();
            }
            if (mArchiveList.Count > 0)
            {
                BattleRecordOperator.SaveArenaBTRToFile();
            }
        }
        else if(mOpType==1)
        {
            BattleRecordOperator.AddMiningBTR(mArchiveList);
            GameObject rRecordUI = UIMgr.GetInstence().GetUIObject(PathConfig.BattleRecordUI);
            if (null != rRecordUI)
            {
                rRecordUI.GetComponent<BTRecordMainUI>().Flush();
            }
            if (mArchiveList.Count > 0)
            {
                BattleRecordOperator.SaveMinintBTRToFile();
            }
        }
        WaitUpdate.CloseWaitUpdate();
    }
}
