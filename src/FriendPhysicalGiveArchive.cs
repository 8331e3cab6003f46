/*
 * Holds a record time, a count and two tables of player entries, one for gives and one for
 * receives, each keyed by player ID. PopRecvBuffer rebuilds both tables from the session in that
 * order. CopyTo replaces the target's tables with new DataInfo objects, so the two archives share
 * no entries.
 */
using System.Collections.Generic;

public class FriendPhysicalGiveArchive
{
    public int miRecordTime;
    public byte muGetedDataNum;
    public Dictionary<uint, DataInfo> mListGiveData = new Dictionary<uint, DataInfo>();
    public Dictionary<uint, DataInfo> mListRecvData = new Dictionary<uint, DataInfo>();

    public void Clear()
    {
        miRecordTime = 0;
        muGetedDataNum = 0;
        mListGiveData.Clear();
        mListRecvData.Clear();
    }

    public void CopyTo(FriendPhysicalGiveArchive arg)
    {
        arg.miRecordTime = this.miRecordTime;
        arg.muGetedDataNum = this.muGetedDataNum;
        arg.mListGiveData.Clear();
        foreach (KeyValuePair<uint, DataInfo> var in mListGiveData)
        {
            DataInfo tempData = new DataInfo();
            tempData.muPlayerID = var.Value.muPlayerID;
            tempData.muCount = var.Value.muCount;
            // The key comes from the copied entry's muPlayerID, not from the source key.
            arg.mListGiveData.Add(tempData.muPlayerID, tempData);
        }
        arg.mListRecvData.Clear();
        foreach (KeyValuePair<uint, DataInfo> var in mListRecvData)
        {
            DataInfo tempData = new DataInfo();
            tempData.muPlayerID = var.Value.muPlayerID;
            tempData.muCount = var.Value.muCount;
            arg.mListRecvData.Add(tempData.muPlayerID, tempData);
        }
    }

    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out miRecordTime);
        s.PopRecvBuffer(out muGetedDataNum);

        byte ubNum = 0;
        // Each table is preceded by a one-byte entry count, so a table holds at most 255 entries
        // from the stream.
        s.PopRecvBuffer(out ubNum);
        mListGiveData.Clear();
        for (int i = 0; i < ubNum; i++)
        {
            DataInfo temp = new DataInfo();
            s.PopRecvBuffer(out temp.muPlayerID);
            s.PopRecvBuffer(out temp.muCount);
            // Dictionary.Add throws on a repeated player ID, which stops the read partway with the
            // stream only partly consumed.
            mListGiveData.Add(temp.muPlayerID, temp);
        }

        s.PopRecvBuffer(out ubNum);
        mListRecvData.Clear();
        for (int i = 0; i < ubNum;i++ )
        {
            DataInfo temp = new DataInfo();
            s.PopRecvBuffer(out temp.muPlayerID);
            s.PopRecvBuffer(out temp.muCount);
            mListRecvData.Add(temp.muPlayerID, temp);
        }
    }

    public class DataInfo
    {
        public uint muPlayerID;
        public byte muCount;
    }
}
