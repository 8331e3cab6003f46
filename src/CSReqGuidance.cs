/// <summary>
/// Sends only a guidance id as a ushort, which is 0 unless GuidanceID is set.
/// </summary>
public class CSReqGuidance:Message
{
    private ushort mGuidanceID;
	public CSReqGuidance():base((short)MsgDef.CSReqGuidance)
		{}

    public ushort GuidanceID
    {
        set { mGuidanceID = value; }
    }

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mGuidanceID);
	}
}
