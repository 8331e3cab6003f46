/*
 * Invite request whose body depends on the type byte. CG_INVITE (0) sends a 32-bit GUID, and every
 * other value, CG_TIPS included, sends the tips string instead.
 */
using System;
public class CGInviteNum : Message
{
    public enum CGInviteNumMsgType
    {
        CG_INVITE = 0,
        CG_TIPS = 1,
    }
    private byte muType = 0;
    private UInt32 muGUID = 0;
    private string mStrTips = string.Empty;

    public CGInviteNum() : base((ushort)MsgDef.CGInviteNum)
    {
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(muType);
        // Any nonzero type, for example 7, falls through to the tips branch.
        if (muType == (int)CGInviteNumMsgType.CG_INVITE)
        {
            s.PushSendBuffer(muGUID);
        }
        else
        {
            s.PushSendBuffer(mStrTips);
        }
    }
    public byte Type
    {
        set { muType = value; }
    }
    public UInt32 GUID
    {
        set { muGUID = value; }
    }
    public string Tips
    {
        set { mStrTips = value; }
    }
};
