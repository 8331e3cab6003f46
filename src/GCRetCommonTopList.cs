/*
 * Receives one page of a leaderboard: a total entry count, an entry for the player when the flag
 * byte is non-zero, then up to 255 page entries. ProcessMessage drops the message if it arrived on
 * another session. Otherwise it writes the total, the self entry if one was sent, and the page
 * into the list that CommonTopListMgr is requesting.
 */
using UnityEngine;


public class GCRetCommonTopList : Message
{
    short mAllCount;
    byte  mHasSelfData;

    byte mCount;
    CommonTopListItem mSelfData;
    CommonTopListItem[] mTopList;

    public GCRetCommonTopList() : base((ushort)MsgDef.GCRetCommonTopList) { }
    public override Message CreateMessage()
    {
        return new GCRetCommonTopList();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mAllCount);
        s.PopRecvBuffer(out mHasSelfData);

        if (mHasSelfData > 0)
        {
            mSelfData = new CommonTopListItem();
            mSelfData.Read(s);
        }
        
        s.PopRecvBuffer(out mCount);
        mTopList = new CommonTopListItem[mCount];
        for (int i = 0; i < mCount; i++)
        {
            mTopList[i] = new CommonTopListItem();
            mTopList[i].Read(s);
        }
    }

    public override void ProcessMessage(Session s)
    {
        // The casts to object force a reference comparison of the two sessions.
        if ((object)Player.GameSession != (object)s)
        {
            Debug.LogError("{GCRetCommonTopList.ProcessMessage}错误的会话匹配");
            return;
        }
        
        TopListData kQueryData = Singleton<CommonTopListMgr>.Instance().GetRqTopList();
        kQueryData.SetAllCount(mAllCount);

        if (mHasSelfData > 0)
        {
            kQueryData.SetSelfData(mSelfData);
        }
        kQueryData.AddPageData(mTopList);
  
    }

}
