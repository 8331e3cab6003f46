
/// <summary>
/// Requests daily energy, sending only the client time as a uint.
/// </summary>
public class CGDayEnergy : Message
{
	uint mClientTime;
	
	public CGDayEnergy()	 : base((ushort)MsgDef.CGDayEnergy)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mClientTime);
	}
	
    public uint ClientTime
	{
		set
		{
			mClientTime = value;
		}
	}
}
