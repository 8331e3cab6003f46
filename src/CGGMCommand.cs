/// <summary>
/// Carries one command text, which ToBuffer writes as the whole payload. Content replaces the text,
/// which starts as string.Empty.
/// </summary>
public class CGGMCommand : Message
{
	private string mstrContent = string.Empty;
	
	public CGGMCommand() : base( (ushort)MsgDef.CGGMCommand )
	{
	}
	
	public override void ToBuffer( Session s )
	{
		s.PushSendBuffer( mstrContent );
	}
	
	public string Content
	{
		set{ mstrContent = value; }
	}
};
