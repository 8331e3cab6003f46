/// <summary>
/// Server achievement request carrying one page number byte, which starts at 0.
/// </summary>
public class CGReqServerAchievement : Message
{
    private byte mPage = 0;

    public CGReqServerAchievement()
        : base((ushort)MsgDef.CGReqServerAchievement)
	{
	}

    public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mPage);
	}

     public byte Page
    {
        set { mPage = value; }
    }
};
