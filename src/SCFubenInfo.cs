/*
 * Registers a dungeon-info message type whose reading and processing are both empty, so no payload
 * is read or applied.
 */
using UnityEngine;

public class SCFubenInfo : Message
{
    public SCFubenInfo()
        : base((ushort)MsgDef.SCFubenInfo)
    {
          
    }

    public override Message CreateMessage()
    {
        return new SCFubenInfo();
    }

    public override void FromBuffer(Session s)
    {
       
    }

    public override void ProcessMessage(Session s)
    {
        
    }

}
