/// <summary>
/// Empty body in both directions; receiving it has no effect.
/// </summary>
public class GCPushToggles : Message
{
	public GCPushToggles():base((byte)MESSAGE_ID.ID_GC_RET_PUSH)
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
