
public class CGAchievementAward : Message
{
	int mAchievementID;
	
	public CGAchievementAward()	 : base(152)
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
