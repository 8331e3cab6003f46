// 分享成功回馈

public class CGShareSucceed : Message
{

    public CGShareSucceed()
        : base((short)MsgDef.CGShareSucceed)   
	{}
	
	/// <summary>
	/// Adds no body fields, so only the id given to the base constructor distinguishes this
	/// message.
	/// </summary>
	public override void ToBuffer (Session s)
	{        
	}


}
