//出战应答
public class GCRetSail : Message
{
    byte mResult;             // 返回码

    public GCRetSail()
        : base((ushort)MsgDef.GCRetSail)
    {
    }

	public override Message CreateMessage() {
		return new GCRetSail();
	}

	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mResult);
	}

    /// <summary>
    /// Read-only access to the result code; it is private, so only this class can read it.
    /// </summary>
    byte Result
    {
        get { return mResult; }
    }

    public override void ProcessMessage(Session s)
    {
    }
}
