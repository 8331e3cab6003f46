/// <summary>
/// Request carrying a single equipment table ID, which ToBuffer writes as one uint after the caller
/// sets EquipTabID.
/// </summary>
public class CGExchangeEquip : Message
{
	private uint mEquipTabID;
	
	public CGExchangeEquip() : base((ushort)MsgDef.CGExchangeEquip)	{}
	
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mEquipTabID );
	}
	
	public uint EquipTabID
	{
		set{ mEquipTabID=value; }
	}
};
