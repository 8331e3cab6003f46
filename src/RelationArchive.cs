/*
 * An entry describing another player: id, name, level, relation type, head id, commander table id,
 * friend time, daily recharge amount, info tip and intimacy. PopRecvBuffer fills it from a Session
 * in a fixed order in which the info tip comes last, after intimacy. CopyTo and Clear cover the
 * same ten fields.
 */
using System;

public class RelationArchive
{
    public UInt32 muPlayerID;
    public string mstrPlayerName;
    public UInt32 muLv;
    public sbyte mRelationType;
    public byte mbyHeadId;
    public UInt32 muCommanderTabID;
    public UInt32 muFriendTime;
    public UInt32 muRechargeToken; // 当天充值金额
    public string mstrInfoTip;
    public UInt32 muIntimacy;//玩家之间的好友友情度

    public RelationArchive() { }

    public void Clear()
    {
        muPlayerID = 0;
        mstrPlayerName = string.Empty;
        muLv = 0;
        // Relation type resets to 1 rather than 0.
        mRelationType = 1;
        mbyHeadId = 0;
        muCommanderTabID = 0;
        muFriendTime = 0;
        mstrInfoTip = string.Empty;
        muRechargeToken = 0;
        muIntimacy = 0;
    }

    public void CopyTo(RelationArchive arg)
    {
        arg.muPlayerID = muPlayerID;
        arg.mstrPlayerName = mstrPlayerName;
        arg.muLv = muLv;
        arg.mRelationType = mRelationType;
        arg.mbyHeadId = mbyHeadId;
        arg.mstrInfoTip = mstrInfoTip;
        arg.muCommanderTabID = muCommanderTabID;
        arg.muFriendTime = muFriendTime;
        arg.muRechargeToken = muRechargeToken;
        arg.muIntimacy = muIntimacy;
    }

    /// <summary>
    /// The type of each out field picks the PopRecvBuffer overload, so changing a field's type
    /// changes what is read from the buffer.
    /// </summary>
    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muPlayerID);
        s.PopRecvBuffer(out mstrPlayerName);
        s.PopRecvBuffer(out muLv);
        s.PopRecvBuffer(out mRelationType);
        s.PopRecvBuffer(out mbyHeadId);
        s.PopRecvBuffer(out muCommanderTabID);
        s.PopRecvBuffer(out muFriendTime);
        s.PopRecvBuffer(out muRechargeToken);
        s.PopRecvBuffer(out muIntimacy);
        s.PopRecvBuffer(out mstrInfoTip);
    }
}
