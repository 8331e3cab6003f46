/// <summary>
/// Recharge request whose body is one table ID byte, which stays zero until TabID is set.
/// </summary>
public class CGRecharge : Message
{
	private byte muTabID = 0;
	public CGRecharge() : base( 92 )	{}
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer(muTabID);
	}
	public byte TabID
	{
		set{ muTabID=value; }
	}
};
