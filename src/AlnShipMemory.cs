/// <summary>
/// Pairs a ship memory with a talent archive. Read pops the ship data and then the talents from one
/// session, and Clone deep-copies both: the ship memory through ShipMemory.Clone and the skill IDs
/// element by element.
/// </summary>
public class AlnShipMemory
{
    public ShipMemory m_ShipMemory;
    public TalentArchive m_TalentArchive;

    public AlnShipMemory() { Clear(); }

    public AlnShipMemory Clone()
    {
        AlnShipMemory aln = new AlnShipMemory();
        aln.m_ShipMemory = this.m_ShipMemory.Clone() as ShipMemory;
        aln.m_TalentArchive = new TalentArchive();
        this.m_TalentArchive.mSkillID.CopyTo(aln.m_TalentArchive.mSkillID, 0);
        return aln;
    }

    public void Clear()
    {
        m_ShipMemory = new ShipMemory();
        m_TalentArchive = new TalentArchive();
    }

    public void Read(Session s)
    {
        m_ShipMemory.Read(s);
        m_TalentArchive.Read(s);
    }
}
