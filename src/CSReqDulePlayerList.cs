public class CSReqDulePlayerList : Message 
{
    public CSReqDulePlayerList()
        : base((short)MsgDef.CSAskDuelPlayerList)
		{}

    /// <summary>
    /// Writes nothing, so the request is carried by its id alone.
    /// </summary>
    public override void ToBuffer(Session s)
    {
    }
}
