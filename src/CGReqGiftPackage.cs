/*
 * Gift package request whose body is a single 64-bit code value, sent as 0 if CDK is never set.
 */
using System;

public class CGReqGiftPackage : Message
{
    private UInt64 muCDK = 0;
	
	public CGReqGiftPackage() : base((ushort)MsgDef.CGReqGiftPackage)	{}
	
	public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(muCDK);
	}

    public UInt64 CDK
	{
        set{ muCDK=value; }
	}
};
