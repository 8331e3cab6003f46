
/// <summary>
/// Requests a magic level-down; the body is only the uint magic item ID set through MagicAddID.
/// </summary>
public class CGEquipMagicLvDown : Message
{
	uint       mMagicAddID;   // 秘法物品id（BY/PK）
	uint       mSendTime;   //客户端发送时间
	byte       mLvUpNum;   // 客户端请求升级次数
	public CGEquipMagicLvDown()	 : base((ushort)MsgDef.CGMagicAddLvDown)
	{ 
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mMagicAddID);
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
}
