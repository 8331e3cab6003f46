/// <summary>
/// Message for MsgDef.GCEmptyMsg with empty read and process methods; it carries no payload and has
/// no effect.
/// </summary>
public class GCEmptyMsg : Message
{
    public GCEmptyMsg()
        : base((ushort)MsgDef.GCEmptyMsg)
    {
    }

    public override Message CreateMessage()
    {
        return new GCEmptyMsg();
    }

    public override void FromBuffer(Session s)
    {

    }

    public override void ProcessMessage(Session s)
    {

    }
}
