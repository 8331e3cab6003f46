public class CSReqPlayerData:Message
{
    private uint mFlag;
    /// <summary>
    /// 玩家的数据的请求
    /// </summary>
	public CSReqPlayerData():base(MessageID.MSGID_CS_REQUEST_PLAYER_DATA)
		{}

    public uint Flag
    {
        set { mFlag = value; }
    }

	/// <summary>
	/// The body is one uint flag.
	/// </summary>
	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mFlag);
	}
}
