/*
 * Battle record request that always writes the operation type followed by exactly ten 32-bit CRC
 * slots, whether or not the caller set them.
 */
using System;

public class CGReqBtRecord : Message
{
    public enum ReqBtRecordType
    {
        OP_TYPE_ARENA = 0,
        OP_TYPE_MINING,
    }

    private const int MAX_COUNT = 10;

    private byte mOpType = 0;
    private UInt32[] mCrc = new UInt32[MAX_COUNT];

    public CGReqBtRecord()
        : base((ushort)MsgDef.CGReqBtRecord)
    {
        // Sets every slot to 0, so any slot left unset is sent as 0.
        for (int i = 0; i < MAX_COUNT; ++i)
        {
            mCrc[i] = 0;
        }
    }

    public byte OpType
    {
        set { mOpType = value; }
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mOpType);
        for (int i = 0; i < MAX_COUNT; ++i)
        {
            s.PushSendBuffer(mCrc[i]);
        }
    }

    public void SetCrc(int nId, UInt32 uValue)
    {
        // nId must be 0 to 9. Any other index throws IndexOutOfRangeException.
        mCrc[nId] = uValue;
    }
};
