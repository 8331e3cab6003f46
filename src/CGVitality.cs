public class CGVitality : Message
{
    private byte miAwardID;

    public CGVitality()
        : base(MessageID.MSGID_CG_REQUEST_GET_VITALITY_AWARD)
    {
    }

    public byte AwardID
    {
        set
        {
            miAwardID = value;
        }
    }

    /// <summary>
    /// The body is one award ID byte.
    /// </summary>
    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(miAwardID);
    }
}
