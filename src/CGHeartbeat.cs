/// <summary>
/// Heartbeat message with an empty body. The base constructor receives the message ID, and ToBuffer
/// adds nothing.
/// </summary>
public class CGHeartbeat : Message
{
	public CGHeartbeat():base((ushort)MsgDef.CGHeartbeat)
	{
	}
	
	public override void ToBuffer(Session s)
	{
	}
};
