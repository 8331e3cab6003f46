
/// <summary>
/// Requests the daily sign-in; the body is empty, so the message ID alone carries the request.
/// </summary>
public class CGDailySignin : Message
{	
	public CGDailySignin()	 : base((ushort)MsgDef.CGDailySignin)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
	}
}
