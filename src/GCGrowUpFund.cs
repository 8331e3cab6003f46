/// <summary>
/// Message for MsgDef.GCGrowUpFund with empty read and process methods, so it reads no bytes and
/// has no effect.
/// </summary>
public class GCGrowUpFund : Message
{
    public GCGrowUpFund() : base((ushort)MsgDef.GCGrowUpFund) { }

    public override Message CreateMessage() { return new GCGrowUpFund(); }

    public override void FromBuffer(Session s) { }

    private byte mType;

    public override void ProcessMessage(Session s)
    {
    }
};
