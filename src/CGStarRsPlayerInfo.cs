/// <summary>
/// 玩家进入恒星的协议
/// </summary>
public class CGStarRsPlayerInfo : Message
{
	public CGStarRsPlayerInfo():base((short)MsgDef.CGStarRsPlayerInfo)
	{

	}

	/// <summary>
	/// Writes no body fields, so the request is identified by its id alone.
	/// </summary>
	public override void ToBuffer(Session s)
	{

	}
}
