public class CSExitFuben:Message
{
	public CSExitFuben():base(MessageID.MSGID_CS_EXIT_FUBEN)
	{
	}

	/// <summary>
	/// Sends no body; the message ID alone is the request.
	/// </summary>
	public override void ToBuffer(Session s)
	{
        
	}
}
