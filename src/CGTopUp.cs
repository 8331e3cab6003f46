public class CGTopUp:Message
{
    
    private TopUpMsgCS mData = new TopUpMsgCS();

    public TopUpMsgCS MsgBody
    {
        get { return mData; }
        set { mData = value; }
    }

    public CGTopUp()
        : base(MessageID.MSGID_CG_REQUEST_PERSONNAL_TOPUP)
	{}
	
	/// <summary>
	/// The layout is defined by TopUpMsgCS.Write.
	/// </summary>
	public override void ToBuffer (Session s)
	{
        mData.Write(s);
    }
}
