/*
 * Sends a single type byte, set through the write-only Type property.
 */
using System;

public class CGCheckDay : Message
{
	byte mType;
	
	public CGCheckDay()	 : base((ushort)MsgDef.CGCheckDay)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mType);
	}
	
	public byte Type
	{
		set
		{
			mType = value;
		}
	}
}
