/// <summary>
/// Wraps a TopUpMsgCS whose Write method produces the entire payload. Assigning MsgBody swaps which
/// body is sent.
/// </summary>
public class CGTopUp:Message
{
    
    private TopUpMsgCS mData = new TopUpMsgCS();

    public TopUpMsgCS MsgBody
    {
        get { return mData; }
        set { mData = value; }
    }

    public CGTopUp()
        : base((short)MsgDef.CGTopUp)
	{}
	
	public override void ToBuffer (Session s)
	{
        mData.Write(s);
    }
}
