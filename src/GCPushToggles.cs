/// <summary>
/// Message with no body; both reading and processing do nothing.
/// </summary>
public class GCPushToggles : Message
{
	public GCPushToggles():base((byte)MsgDef.GCPushToggles)
	{
		
	}
	public override Message CreateMessage()
	{
		return new GCPushToggles();
	}
	
	public override void FromBuffer(Session s)
	{
		
	}
	
	public override void ProcessMessage(Session s)
	{
		
	}
}
