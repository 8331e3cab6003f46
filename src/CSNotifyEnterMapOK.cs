/// <summary>
/// Defines a message with an empty body, so only its id is passed along.
/// </summary>
public class CSNotifyEnterMapOK:Message
{
	public CSNotifyEnterMapOK():base((short)MsgDef.CSNotifyEnterMapOK)
	{}

	public override void ToBuffer (Session s)
	{
        
	}
}
