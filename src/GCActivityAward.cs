/*
 * Reads one result byte from the session's receive buffer into mResult. ProcessMessage does
 * nothing with it, and only the private Result property reads it back.
 */
using UnityEngine;
public class GCActivityAward : Message
{
    private byte mResult;
	public GCActivityAward():base((ushort)MsgDef.GCActivityAward)
	{
	}
	
	public override Message CreateMessage()
	{
		return new GCActivityAward();
	}
	
	public override void FromBuffer(Session s)
	{
        s.PopRecvBuffer(out mResult);
	}
    private byte Result
    {
        get 
        {
            return mResult;
        }
    }
	public override void ProcessMessage(Session s)
	{
	}
}
