/// <summary>
/// Gem compose request that writes the gem ID and then a ushort count, both set through write-only
/// properties before ToBuffer runs.
/// </summary>
public class CGGemCompose : Message
{
	private uint mGemID;
	private ushort mCount;
	
	public CGGemCompose() : base((ushort)MsgDef.CGGemCompose)	{}
	
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mGemID );
		s.PushSendBuffer( mCount );
	}
	
	public uint GemID
	{
		set{ mGemID=value; }
	}
	
	public ushort Count
	{
		set{ mCount=value; }
	}
};
