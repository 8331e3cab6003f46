/// <summary>
/// Sends one uint send time, which is 0 unless SendTime is set before serialising.
/// </summary>
public class CGVipDayAward:Message
{
    private uint muSendTime;
    
    public uint SendTime
    {
        set { muSendTime = value; }
    }	

    public CGVipDayAward():base((short)MsgDef.CGVipDayAward)
		{}
	
	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(muSendTime);
	}

}
