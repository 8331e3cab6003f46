/*
 * Builds a request to delete equipment, writing a byte count followed by that many equipment
 * GUIDs.
 */
using System.Collections.Generic;

/// <summary>
/// 装备册删除装备
/// </summary>
public class CGVolumeDelEquip : Message
{
	public CGVolumeDelEquip()
        :base((short)MsgDef.CGReqVolumeDelEquip)
	{}

    private byte mCount;
    private List<long> mEquipGUIDList = new List<long>();

    public byte Count
    {
        set
        {
            mCount = value;
        }
    }

    public List<long> EquipGUIDList
    {
        set
        {
            // Appends to the existing list instead of replacing it, so each assignment adds more
            // GUIDs.
            for (int i = 0; i < value.Count; i++)
            {
                mEquipGUIDList.Add(value[i]);
            }
        }
    }

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mCount);
        // Loops on mCount rather than the list size, so Count must not exceed the number of GUIDs
        // added.
        for(int i = 0; i < mCount; i++)
        {
            s.PushSendBuffer(mEquipGUIDList[i]);
        }
	}

}
