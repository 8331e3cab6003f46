/// <summary>
/// Wraps a CGSpacePVPMsgBody and lets its Write method emit the whole payload. Assigning MsgBody
/// changes what gets sent.
/// </summary>
public class CGSpacePVP:Message
{
    
    private CGSpacePVPMsgBody mData = new CGSpacePVPMsgBody();

    public CGSpacePVPMsgBody MsgBody
    {
        get { return mData; }
        set { mData = value; }
    }

    public CGSpacePVP()
        : base((short)MsgDef.CGSpacePVP)
	{}
	
	public override void ToBuffer (Session s)
	{
        mData.Write(s);
	}

}
