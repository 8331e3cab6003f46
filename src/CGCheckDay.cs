using System;

public class CGCheckDay : Message
{
	byte mType;
	
	public CGCheckDay()	 : base(66)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mType);
	}
	
	public byte Type
	{
		set
		{
			mType = value;
		}
	}
}
