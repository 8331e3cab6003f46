/*
 * Sends a chat line as a channel byte followed by content written with PushSendBufferUTF8_Len;
 * content defaults to an empty string.
 */
using UnityEngine;

public class CGChat : Message
{
	byte	mbyChannelType;
	string	mstrContent = string.Empty;
	
	public CGChat() : base((ushort)MsgDef.CGChat)
	{
	}
	
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer(mbyChannelType);
		s.PushSendBufferUTF8_Len(mstrContent);
	}
	
	public byte ChannelType
	{
		set
		{
			mbyChannelType = value;
		}
	}
	
	public string Content
	{
		set
		{
			mstrContent = value;
		}
	}
}
