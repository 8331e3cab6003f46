/// <summary>
/// Client request 82 with no body beyond what the base class writes.
/// </summary>
public class CGHeartbeat : Message
{
	public CGHeartbeat():base(82)
	{
	}
	
	public override void ToBuffer(Session s)
	{
	}
};
