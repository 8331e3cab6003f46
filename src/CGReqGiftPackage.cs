using System;

/// <summary>
/// Client request 106 sending the code as one 64-bit value.
/// </summary>
public class CGReqGiftPackage : Message
{
    private UInt64 muCDK = 0;
	
	public CGReqGiftPackage() : base(106)	{}
	
	public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(muCDK);
	}

    public UInt64 CDK
	{
        set{ muCDK=value; }
	}
};
