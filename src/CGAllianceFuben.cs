
/// <summary>
/// Sends an alliance dungeon request of one byte; RqType takes a raw byte, so callers cast an
/// eRqType value to set it.
/// </summary>
public class CGAllianceFuben : Message
{
	public enum eRqType
	{
		RqCurManagerInfo			= 0,		// 当前管理的
		RqBoxAward					= 1,		
		RqPlayerData				= 2,		// 活动列表
		RqExit						= 3,
		RqGetTopAward				= 4,
		RqCurManagerInfoForAward	= 5,		// 某一共会退出时领常规奖
	}
	byte		mbyType;

	#region CGAllianceFuben


	public byte RqType		// 请求消息类型
	{
		set
		{
			mbyType = value;
		}
	}
	#endregion
	
	public CGAllianceFuben() : base((ushort)MsgDef.CGAllianceFuben)
	{
	}
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mbyType);
	}
}
