/// <summary>
/// Sends a single award id byte, which is 0 if AwardID is never set.
/// </summary>
public class CGVitality : Message
{
    private byte miAwardID;

    public CGVitality()
        : base((short)MsgDef.CGVitality)
    {
    }

    public byte AwardID
    {
        set
        {
            miAwardID = value;
        }
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(miAwardID);
    }
}
