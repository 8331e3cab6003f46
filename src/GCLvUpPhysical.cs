/*
 * Reads a one-byte result for a physical level-up reply into mResult, exposed through a private
 * Result property; ProcessMessage takes no action on it.
 */
using System;

public class GCLvUpPhysical : Message
{
    private Byte mResult;
    public GCLvUpPhysical()
        : base((byte)MsgDef.GCLvUpPhysical)
    { 
    }

    public override Message CreateMessage()
    {
        return new GCLvUpPhysical();
    }

    public override void FromBuffer(Session s)
    { 
        //result
        s.PopRecvBuffer(out mResult); 
    }
    private Byte Result { get {return mResult;} }
    
    public override void ProcessMessage(Session s)
    {
    }

}
