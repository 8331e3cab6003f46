public class CSReqArenaReward : Message
{
    public CSReqArenaReward()
        : base(MessageID.MSGID_CS_REQUEST_ARENA_REWARD)
	{}
	
	/// <summary>
	/// Sends no body; the message ID alone is the request.
	/// </summary>
	public override void ToBuffer (Session s)
	{
	}


}
