/// <summary>
/// Sends a single uint flag chosen by the caller, which is 0 unless Flag is set.
/// </summary>
public class CSReqPlayerData:Message
{
    private uint mFlag;
    /// <summary>
    /// 玩家的数据的请求
    /// </summary>
	public CSReqPlayerData():base((short)MsgDef.CGReqPlayerData)
		{}

    public uint Flag
    {
        set { mFlag = value; }
    }

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mFlag);
	}
}
