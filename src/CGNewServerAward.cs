/// <summary>
/// New-server award request built from two public fields, written as the index byte and then the
/// 32-bit time.
/// </summary>
public class CGNewServerAward : Message
{
    public byte mIdx=0;
    public uint mTime = 0;
    public CGNewServerAward()
        : base((ushort)MsgDef.CGNewServerAward)
	{
	}

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mIdx);
        s.PushSendBuffer(mTime);
	}
}
