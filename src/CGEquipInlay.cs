
/// <summary>
/// Sends a gem inlay or removal: the operation byte, the equipment GUID as a long, then exactly
/// five uint entries from the inlay list.
/// </summary>
public class CGEquipInlay : Message
{
	public enum OPType
	{
		OP_Equip_Inlay 		                 = 0,	//装备镶嵌
		OP_Gem_Remove		                 = 1,	//宝石拆除
	}
	
	byte		mOperateType;
	long		mEquipGUID;
	uint[]		mInlaylist = new uint[5];
	
	public CGEquipInlay()	 : base((ushort)MsgDef.CGEquipInlay)
	{
	}

	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mOperateType);
		s.PushSendBuffer(mEquipGUID);
		// The loop reads indexes 0 to 4, so an array set through Inlaylist needs at least five
		// elements or it throws IndexOutOfRangeException; extra elements are not sent.
		for (int i = 0; i < 5; ++i)
		{
			s.PushSendBuffer(mInlaylist[i]);
		}
	}

	//操作类型
	public byte	OpearteType
	{
		set
		{
			mOperateType = value;
		}
	}
	
	//装备GUID
	public long	EquipGUID
	{
		set
		{
			mEquipGUID = value;
		}
	}
	
	//背包物品ID
	public uint[] Inlaylist
	{
		set
		{
			mInlaylist = value;
		}
	}
}
