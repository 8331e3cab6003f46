/// <summary>
/// Reads a single type byte, and processing takes no action for any value.
/// </summary>
public class GCMission : Message
{
    private byte mType;

    public GCMission() : base((byte)MsgDef.GCMisson)
    { 
    
    }

    public override Message CreateMessage()
    {
        return new GCMission();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
    }

    public override void ProcessMessage(Session s)
    {
        if (mType == 0)
        {
        }
    }
}
