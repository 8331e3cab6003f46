
/// <summary>
/// Sends an endless march request as the type byte followed by Param1; Param1 is written for every
/// type and goes out as zero when left unset.
/// </summary>
public class CGEndlessMarch : Message
{
	// 请求消息
	public enum ERqType
	{
		eRqBigStepInfo			= 0,
		eRqLittleStep			= 1,		// 请求当前小关卡信息
		eRqResetMarch			= 2,		// 请求重置
		eRqExitMarch			= 3,		// 请求退出本次征途
	}
	byte		mbyRqType;
	uint		muParam1;
	
	public CGEndlessMarch()	 : base((ushort)MsgDef.CGEndlessMarch)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mbyRqType);
		s.PushSendBuffer(muParam1);
	}
	
	public byte RqType
	{
		set
		{
			mbyRqType = value;
		}
	}
	
	public uint Param1
	{
		set
		{
			muParam1 = value;
		}
	}
}
