
public class CGDailySignin : Message
{	
	public CGDailySignin()	 : base(91)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
	}
}
