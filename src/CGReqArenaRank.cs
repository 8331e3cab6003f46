/// <summary>
/// Arena rank request whose only content is a flag byte: 1 when SetSpeRq receives true, and 0
/// otherwise.
/// </summary>
public class CGReqArenaRank : Message
{

    private byte mbySpeRq = 0;

    public void SetSpeRq(bool abSpe)
    {
        mbySpeRq = (byte)(abSpe ? 1 : 0);
    }

	public CGReqArenaRank() : base((ushort)MsgDef.CGReqArenaOldRank)	{}

    public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mbySpeRq);
	}
};
