/*
 * Sends a client event as one type byte; the CG_EVENT_ACCOUNT branch writes nothing further, so
 * every type produces the same one-byte body.
 */
using System;

public class CGClientEvent : Message
{
	public enum CGClientEventType
	{
		CG_EVENT_ACCOUNT			= 1,		//账号相关
	}

	byte	mType;
	
	public CGClientEvent()	 : base((ushort)MsgDef.CGClientEvent)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mType);
		if (mType == (byte)CGClientEventType.CG_EVENT_ACCOUNT)
		{
		}
	}
	
	public byte Type
	{
		set
		{
			mType = value;
		}
	}
}
