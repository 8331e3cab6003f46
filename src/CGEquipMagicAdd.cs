
/// <summary>
/// Requests adding a magic attribute to equipment. ToBuffer writes the equipment ID as a ulong,
/// then the magic item ID, the other player's ID and the send time as uint, in that order. Every
/// value has a getter and a setter, and the item ID property is spelled MaigcAddID.
/// </summary>
public class CGEquipMagicAdd : Message
{
	ulong										mEquidID;    //要添加秘法属性的装备injectgoods 表 UID
	uint										mMagicAddID;   // 秘法物品id（BY/PK）
	uint                                        mOtherPlayerID;  //为其他玩家添加秘法属性
    uint                                        mSendTime;   //客户端发送时间  
	public CGEquipMagicAdd()	 : base((ushort)MsgDef.CSEquipMagicAdd)
	{
	}

	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mEquidID);
		s.PushSendBuffer(mMagicAddID);
		s.PushSendBuffer(mOtherPlayerID);
        s.PushSendBuffer(mSendTime);
	}

	public ulong 	EquidID
	{
		get
		{
			return mEquidID;
		}
		set
		{
			mEquidID = value;
		}
	}

	public uint MaigcAddID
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

	public uint OtherPlayerID
	{
		get
		{
			return mOtherPlayerID;
		}
		set
		{
			mOtherPlayerID = value;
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
}
