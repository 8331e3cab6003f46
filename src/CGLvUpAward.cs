/// <summary>
/// Level-up award request whose whole payload is the level byte set through Level.
/// </summary>
public class CGLvUpAward : Message
{
    private byte mLevel;

    public CGLvUpAward() : base((ushort)MsgDef.CGLvUpAward)
	{
	}

    public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mLevel);
	}

    public byte Level
    {
        set { mLevel = value; }
    }
};
