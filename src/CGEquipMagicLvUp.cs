
/// <summary>
/// Requests a magic level-up by writing the magic item ID and send time as uint, then the requested
/// level-up count as a byte, in that order.
/// </summary>
public class CGEquipMagicLvUp : Message
{
	uint       mMagicAddID;   // 秘法物品id（BY/PK）
	uint       mSendTime;   //客户端发送时间
	byte       mLvUpNum;   // 客户端请求升级次数
	public CGEquipMagicLvUp()	 : base((ushort)MsgDef.CSEquipMaigcLvUp)
	{ 
	}

	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mMagicAddID);
		s.PushSendBuffer(mSendTime);
		s.PushSendBuffer(mLvUpNum);
	}

	public uint MagicAddID
	{
		get
		{
			return mMagicAddID;
		}
		set
		{
			mMagicAddID = value;
		}
	}
	

	public uint SendTime
	{
		get
		{
			return mSendTime;
		}
		set
		{
			mSendTime = value;
		}
	}

	public byte LvUpNum
	{
		get
		{
			return mLvUpNum;
		}
		set
		{	
			mLvUpNum = value;
		}
	}

}
