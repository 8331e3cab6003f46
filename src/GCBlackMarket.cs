/// <summary>
/// Message for MsgDef.GCBlackMarket whose read and process steps are both empty, so receiving it
/// reads no bytes and changes nothing.
/// </summary>
public class GCBlackMarket : Message
{
    public GCBlackMarket()
        : base((ushort)MsgDef.GCBlackMarket)
    {
    }

    public override Message CreateMessage()
    {
        return new GCBlackMarket();
    }

    public override void FromBuffer(Session s)
    {
    }

    public override void ProcessMessage(Session s)
    {
    }
}
