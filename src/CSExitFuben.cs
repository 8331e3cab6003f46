public class CSExitFuben:Message
{
	public CSExitFuben():base((short)MsgDef.CSExitFuben)
	{
	}

	/// <summary>
	/// Writes no body fields, so the id alone carries the request.
	/// </summary>
	public override void ToBuffer(Session s)
	{
        
	}
}
