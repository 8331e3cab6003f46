/// <summary>
/// 卸下装备
/// </summary>
public class CSReqUnWearEquip:Message
{
    private long mEquipGUID;
    private long mShipGUID;

	public CSReqUnWearEquip()
        : base((short)MsgDef.CSRqUnWearEquip)
		{}

    public long EquipGUID
    {
        set
        {
            mEquipGUID = value;
        }
    }

    public long ShipGUID
    {
        set
        {
            mShipGUID = value;
        }
    }

	public override void ToBuffer (Session s)
	{
        // Writes the equipment GUID, then the ship GUID, both longs defaulting to 0.
        s.PushSendBuffer(mEquipGUID);
        s.PushSendBuffer(mShipGUID);
	}
}
