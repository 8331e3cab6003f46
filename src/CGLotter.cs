/*
 * Lottery request that always writes a type byte and then the client time. SetLotterType narrows a
 * LotterMsgType to that byte, and ClientTime can be read back after it is set.
 */
using System;

public class CGLotter : Message
{
    private byte mType = 0;
    private UInt32 mClientTime = 0;

    public CGLotter() : base((ushort)MsgDef.CGLotter)
	{
	}

    public void SetLotterType(LotterMsgType msgType)
    {
        mType = (byte)msgType;
    }

    public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mType);
        s.PushSendBuffer(mClientTime);
	}

    public UInt32 ClientTime
    {
        get { return mClientTime;}
        set { mClientTime = value; }
    }
};
