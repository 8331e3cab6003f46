/// <summary>
/// Gambling request of fixed shape: the operation byte and the send time are written for every
/// operation.
/// </summary>
public class CGGambling : Message
{
    /// <summary>
    /// Operation codes count up from 0. OpType takes a byte, so callers cast these values.
    /// </summary>
    public enum EOpType
    {
        eClear = 0,
        eGamblingFree,
        eGamblingOne,
        eGamelingTen,
        eCombining1,
        eCombining2,
    }

	private byte	mbyOpType;
	private uint	muSendTime;

	public CGGambling() : base( (ushort)MsgDef.CGGambling ) { }

	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mbyOpType );
		s.PushSendBuffer( muSendTime );
	}

	public byte OpType
	{
		set { mbyOpType = value; }
	}

	public uint SendTime
	{
		set { muSendTime = value; }
	}
}
