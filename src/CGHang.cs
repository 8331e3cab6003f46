/// <summary>
/// Hang request whose fields all start at zero and are always written. The order is time, item ID,
/// multiplier type, then operation type, which differs from the declaration order.
/// </summary>
public class CGHang : Message
{
    private byte mType = 0;
    private byte mMulType = 0;
    private uint mClientTime = 0;
    private uint mItemID = 0;

    public CGHang() : base((ushort)MsgDef.CGHang) 
    {
    }

	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mClientTime );
		s.PushSendBuffer( mItemID );
        s.PushSendBuffer(mMulType);
		s.PushSendBuffer( mType );
	}
    public HangLogicType HangOperate
	{
		set
        {
            // The HangLogicType value is narrowed to a byte, so only its low eight bits are
            // stored.
            mType = (byte)value;
        }
	}

    public uint ClientTime
    {
        set { mClientTime = value; }
    }
    public uint ItemID
    {
        set { mItemID = value; }
    }
    public byte MultiType
    {
        set { mMulType = value; }
    }
};
