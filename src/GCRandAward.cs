/*
 * Reads a pool ID and then an award ID. If the message came on Player.GameSession, both are passed
 * to RandAwardMgr.OnRecvRandAward; any other session logs an error and stops.
 */
using UnityEngine;
public class GCRandAward : Message
{
    private uint miPoolID;
    private uint miAwardID;
    public GCRandAward()
        : base((byte)MsgDef.GCRandAward)
	{
	
	}
	
	public override Message CreateMessage()
	{
		return new GCRandAward();
	}
	
	public override void FromBuffer( Session s)
	{
        s.PopRecvBuffer(out miPoolID);
        s.PopRecvBuffer(out miAwardID);
	}
	
	public override void ProcessMessage( Session s)
	{
		if( Player.GameSession != s)
		{
			Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
			return;
		}
        RandAwardMgr.OnRecvRandAward(miPoolID, miAwardID);
	}
}
