
/// <summary>
/// Requests an activity award by writing the activity ID and then the client time, both as uint;
/// both properties can be read back.
/// </summary>
public class CGActivityAward : Message
{
	uint mActivityID;
	uint mTime;
	
	public CGActivityAward()	 : base((ushort)MsgDef.CGActivityAward)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mActivityID);
		s.PushSendBuffer(mTime);
	}
	
	public uint ClientTime
	{
		get
		{
			return mTime;
		}
		set
		{
			mTime = value;
		}
	}
	
	public uint ActivityID
	{
		get
		{
			return mActivityID;
		}
		set
		{
			mActivityID = value;
		}
	}
}
