/// <summary>
/// Message for MsgDef.GCCRC; both FromBuffer and ProcessMessage are empty, so it reads no payload
/// and has no effect.
/// </summary>
public class GCCRC : Message
{
    public GCCRC()
        : base((ushort)MsgDef.GCCRC)
    {
    }

    public override Message CreateMessage()
    {
        return new GCCRC();
    }

    public override void FromBuffer(Session s)
    {
    }

    public override void ProcessMessage(Session s)
    {
    }
}
