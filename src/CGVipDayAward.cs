public class CGVipDayAward:Message
{
    private uint muSendTime;
    
    public uint SendTime
    {
        set { muSendTime = value; }
    }	

    public CGVipDayAward():base(MessageID.MSGID_CG_REQUEST_GET_VIPDAYAWARD)
		{}
	
	/// <summary>
	/// The body is only the send time.
	/// </summary>
	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(muSendTime);
	}

}
