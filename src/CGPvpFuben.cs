/// <summary>
/// PVP instance request of fixed layout: the request type byte, the send time, then the step as an
/// int, written the same way for every request type.
/// </summary>
public class CGPvpFuben : Message
{
    /// <summary>
    /// Request codes start at 0 and rise by one. RqType takes a byte, so callers cast these values.
    /// </summary>
    public enum eRqType
    {
        PvpFuben_RqType_Defend_GetHightestAward = 0,
        PvpFuben_RqType_Defend_RqData,
        PvpFuben_RqType_Defend_RqAward,
        PvpFuben_RqType_Defend_RqExit,
        PvpFuben_RqType_Defend_RqCannel,
        PvpFuben_RqType_Defend_BuyTime,
        PvpFuben_RqType_Defend_RankInfo,
    }

	private byte	mbyType;
	private uint	muSendTime;
	/// <summary>
	/// Written for every request type, so it carries 0 when Step is never set.
	/// </summary>
	private int		miStep;

	public CGPvpFuben() : base( (ushort)MsgDef.CGPvpFuben ) { }

	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mbyType );
		s.PushSendBuffer( muSendTime );
		s.PushSendBuffer( miStep );
	}

	public byte RqType
	{
		set { mbyType = value; }
	}

	public uint SendTime
	{
		set { muSendTime = value; }
	}

	public int Step
	{
		set { miStep = value; }
	}
}
