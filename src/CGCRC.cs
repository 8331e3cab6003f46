
/// <summary>
/// Sends a CRC check: the ushort game ID followed by the uint CRC value, both set through
/// write-only properties.
/// </summary>
public class CGCRC : Message
{
	ushort 		muGameID;
	uint		muCRCValue;
	
	public CGCRC()	 : base((ushort)MsgDef.CGCRC)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(muGameID);
		s.PushSendBuffer(muCRCValue);
	}
	
	public ushort GameID
	{
		set
		{
			muGameID = value;
		}
	}
	
	public uint CRCValue
	{
		set
		{
			muCRCValue = value;
		}
	}
}
