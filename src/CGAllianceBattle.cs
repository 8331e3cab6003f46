
public class CGAllianceBattle : Message
{
	CGAllianceBattleMsg		mAllianceMsg = new CGAllianceBattleMsg();
	
	public CGAllianceBattle()	 : base(122)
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
