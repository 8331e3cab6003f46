public class CSNotifyEnterMapOK:Message
{
	public CSNotifyEnterMapOK():base(MessageID.MSGID_CS_NOTIFY_ENTERMAP_OK)
	{}

	/// <summary>
	/// Sends no body; the message ID alone is the notice.
	/// </summary>
	public override void ToBuffer (Session s)
	{
        
	}
}
