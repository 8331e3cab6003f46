/*
 * Serializes a message after a six-byte gap, then rewinds to write its type and body length there.
 */
using UnityEngine;

public class BillingSession : Session
{
	public override void FillSend(Message msg)
	{
		int headerSize = 6;
		this.mSendOffset = headerSize;
		msg.ToBuffer(this);
		int sendOffset = this.mSendOffset;
		this.mSendOffset = 0;
		this.PushSendBuffer(msg.GetMsgType());
		this.PushSendBuffer(sendOffset - headerSize);
		this.mSendOffset = sendOffset;
	}
}
