/// <summary>
/// Builds a star research request that always writes the operation type, client time and star id,
/// in that order.
/// </summary>
public class CGStarResearch : Message
{
    //多类型的设置
    public byte mTypeOpen;
    /// <summary>
    /// mTypeOpen, mTypeResearch and mTypeReqInit are per-instance values 0, 1 and 2. They are not
    /// serialized themselves.
    /// </summary>
    public byte mTypeResearch = 1;
    public byte mTypeReqInit = 2;

    private byte mOpType;
    private uint mClientTime;
    /// <summary>
    /// Defaults to 0xFFFFFFFF, which is sent unchanged when StarID is never set.
    /// </summary>
    private uint mStarID = 0xFFFFFFFF;

    public CGStarResearch():base((short)MsgDef.CSStarResearch)
    {   
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mOpType);
        s.PushSendBuffer(mClientTime);
        s.PushSendBuffer(mStarID);
    }

    public byte OpType
    {
        set { mOpType = value; }
        get { return mOpType; }
    }

    public uint ClientTime
    {
        set { mClientTime = value; }
        get { return mClientTime; }
    }

    public uint StarID
    {
        set { mStarID = value; }
        get { return mStarID; }
    }
}
