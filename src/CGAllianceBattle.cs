
/// <summary>
/// Wraps a CGAllianceBattleMsg that starts as a default instance; ToBuffer hands the session to its
/// Write, and MsgBody swaps or exposes it.
/// </summary>
public class CGAllianceBattle : Message
{
	CGAllianceBattleMsg		mAllianceMsg = new CGAllianceBattleMsg();
	
	public CGAllianceBattle()	 : base((ushort)MsgDef.CGAllianceBattle)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		mAllianceMsg.Write(s);
	}
	
	public CGAllianceBattleMsg MsgBody
	{
		set
		{
			mAllianceMsg = value;
		}
		
		get
		{
			return mAllianceMsg;
		}
	}
}
