/*
 * Heartbeat reply that carries no payload; reading and processing it do nothing.
 */
using UnityEngine;

public class GCRetHeartbeat : Message
{
    public GCRetHeartbeat()
        : base((ushort)MsgDef.GCRetHeartbeat)
    {

    }

	public override Message CreateMessage() {
		return new GCRetHeartbeat();
	}

    public override void FromBuffer(Session s)
    {

    }
    
    public override void ProcessMessage(Session s)
    {
       
    }
}
