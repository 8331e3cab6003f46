/// <summary>
/// Sends a troop type as a uint followed by a strengthen index as a byte. Both are 0 unless set.
/// </summary>
public class CGTroopStrengthen : Message 
{
    private uint mTroopType;
    private byte mStrengthenIdx;

	public CGTroopStrengthen()
        : base((short)MsgDef.CGTroopStrengthen)
		{}
	
    public uint TroopType
    {
        set
        {
            mTroopType = value;
        }
    }
    public byte StrengthenIdx
    {
        set
        {
            mStrengthenIdx = value;
        }
    }
	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mTroopType);
        s.PushSendBuffer(mStrengthenIdx);
	}


}
