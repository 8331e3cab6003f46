
/// <summary>
/// Asks the game server for an achievement's award; the body is just the achievement ID as an int.
/// </summary>
public class CGAchievementAward : Message
{
	int mAchievementID;
	
	public CGAchievementAward()	 : base((ushort)MsgDef.CGAchievementAward)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mAchievementID);
	}
	
	public int AchievementID
	{
		set
		{
			mAchievementID = value;
		}
	}
}
