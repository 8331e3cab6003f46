
public class BCRetAccountReg : Message
{
	public enum RetType
	{
		RET_ERROR	 = 0,
		RET_SUCCESS  = 1,
		RET_DUPLICATE = 2,
	}


	byte		mRetType;

	public BCRetAccountReg() : base(998)
	{
	}
	
	public override Message	CreateMessage()
	{
		return new BCRetAccountReg();
	}
	
	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mRetType);
	}
	
	public override void ProcessMessage(Session s)
	{
	}	
}
