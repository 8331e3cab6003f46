public class CSReqDulePlayerList : Message 
{
    public CSReqDulePlayerList()
        : base(MessageID.MSGID_CS_REQUEST_DULEPLAYERLIST)
		{}

    public override void ToBuffer(Session s)
    {
    }
}
