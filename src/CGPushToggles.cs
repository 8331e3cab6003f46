/// <summary>
/// Sends one ushort of toggle values, which stays zero until Toggles is set.
/// </summary>
public class CGPushToggles : Message
{
    private ushort muToggles = 0;
	
	public CGPushToggles() : base((ushort)MsgDef.CGPushToggles)	{}
	
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( muToggles );
	}
	
	public ushort Toggles
	{
		set{ muToggles=value; }
	}
};
