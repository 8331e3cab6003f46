//联盟战斗记录（参战舰船的信息）
public class BattleAllianceData
{
    public byte mBattleType;    //0表示该舰船信息不存在
    public int mnMonsterTeamID;
    public BitFlag m_ShipFlag = new BitFlag(8);
    public AlnShipMemory[] m_ShipMems = new AlnShipMemory[5];

    public BattleAllianceData()
    {
        Clear();
    }

    public void Clear()
    {
        m_ShipFlag.Clear();
        for( int i = 0 ; i < 5; ++i)
            m_ShipMems[i] = null;

        mnMonsterTeamID = 0;
    }

    public void Read(Session s)
    {
        byte uShipFlag = 0;
        s.PopRecvBuffer(out uShipFlag);
        // Bits 0 to 4 mark which of the five slots have a ship record in the stream, in slot
        // order. For example, a byte of 5 (binary 101) means records for slots 0 and 2 follow.
        // Slots whose bit is clear are left untouched, so Clear must run first to leave nulls
        // there.
        m_ShipFlag.InitSection(0, uShipFlag);
        for (int i = 0; i < 5; ++i )
        {
            if ( m_ShipFlag.IsSetBit(i) )
            {
                AlnShipMemory sMem = new AlnShipMemory();
                sMem.Read(s);
                m_ShipMems[i] = sMem;
            }
        }
    }

    public void SetShipMemory(int iIdx, AlnShipMemory sMem)
    {
        m_ShipFlag.SetBit(iIdx, true);
        // Stores a clone, so later edits to the caller's object do not reach this record.
        m_ShipMems[iIdx] = sMem.Clone();
    }
}
