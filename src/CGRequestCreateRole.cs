/*
 * Role creation request, written as the platform byte, the 64-bit account ID, the role name and
 * the head ID, in that order. The platform byte starts at 3 and changes only through Platform.
 */
using System;

public class CGRequestCreateRole : Message
{
    private byte mPlatform = 3;
    private UInt64 mAccountID;
    private string mRoleName;
    private byte mHeadID;
    private byte[] mUID;

    public CGRequestCreateRole() : base((ushort)MsgDef.CGRequestCreateRole) {}

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mPlatform);
        s.PushSendBuffer(mAccountID);
        s.PushSendBuffer(mRoleName);
        s.PushSendBuffer(mHeadID);
    }

    public UInt64 AccountID
    	{
    		set{ mAccountID=value; }
    	}
    
    public string RoleName
    {
        set { mRoleName = value; }
    }
    
    public byte HeadID
    {
    	set{ mHeadID=value; }
    }

    public byte Platform
    {
        set { this.mPlatform = value; }
    }

    public byte[] UID
    {
        set { this.mUID = value; }
    }
};
