/*
 * Friend and blacklist request. The type byte comes first. The two update requests then send a
 * byte-counted set of friend IDs, while every other type sends a player ID. eGetPhysical and
 * eRqGivePhysical also add a send time.
 */
using System;
using System.Collections.Generic;

public class CGRelation : Message
{
    public enum EnumType
    {
        eUnknow = 0,   
        eInviteFriend,  //邀请好友
        eConfirmAddFriend, //确认添加好友
        eAddBlackList, //添加黑名单
        eDelRelation,  //删除好友/黑名单
        eView,         //查看君主
        eGetPhysical,  //收取体力
        eRqUpdateFriends, //拉取好友更新    
        eRqUpdateFruendsDetail, //拉取好友详细信息 (打开好友面板后请求)
        eRqGivePhysical, //赠送体力 
    }

    private byte mType = 0;
    private UInt32 mPlayerID = 0;
    private UInt32 mSendTime = 0;
    /// <summary>
    /// A HashSet, so adding an ID twice keeps one copy, and the count sent is the number of
    /// distinct IDs. Nothing in this class clears the set, so IDs accumulate across sends of the
    /// same instance.
    /// </summary>
    private HashSet<UInt32> mRqUpdateFriends = new HashSet<UInt32>();

    public CGRelation() : base((ushort)MsgDef.CGRelation) {}

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mType);
        if ( mType == (byte)EnumType.eRqUpdateFriends || mType == (byte)EnumType.eRqUpdateFruendsDetail )
        {
            // The set must hold at most 255 IDs for its size to fit the byte count.
            s.PushSendBuffer((byte)mRqUpdateFriends.Count);
            // HashSet enumeration order is not defined, so the IDs may be written in any order.
            foreach ( uint id in mRqUpdateFriends )
            {
                s.PushSendBuffer(id);
            }
        }
        else
        {
            s.PushSendBuffer(mPlayerID);
            // For eGetPhysical (6) and eRqGivePhysical (9), the send time follows the player ID.
            // eView (5), for example, ends after the ID.
            if (mType == (byte)EnumType.eGetPhysical || mType == (byte)EnumType.eRqGivePhysical)
            {
                s.PushSendBuffer(mSendTime);
            }
        }
    }
	public byte Type
	{
		set{ mType=value; }
	}	
	public UInt32 PlayerID
	{
		set{ mPlayerID=value; }
	}
    public UInt32 SendTime
    {
        set { mSendTime=value; }
    }
    /// <summary>
    /// Returns the number of distinct IDs queued for the update requests.
    /// </summary>
    public int GetPlayerCount()
    {
        return mRqUpdateFriends.Count;
    }

    public void AddRqUpdateFriendID(UInt32 id)
    {
        mRqUpdateFriends.Add(id);
    }       
};
