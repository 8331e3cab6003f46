/// <summary>
/// Builds an equip request that writes the equipment GUID and then the ship GUID, both as longs.
/// </summary>
public class CSReqWearEquip : Message
{

	public CSReqWearEquip()
        :base((short)MsgDef.CSRqWearEquip)
		{}

    private long mEquipGUID;
    private long mShipGUID;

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
        s.PushSendBuffer(mEquipGUID);
        s.PushSendBuffer(mShipGUID);
	}
}
