/// <summary>
/// Init data for a troop body: ship memory plus talent archive.
/// </summary>
public class BG_TroopBodyInit : BG_CharacterInit
{
    public ShipMemory m_pShipMemory;
    public TalentArchive mTalentData;

    public BG_TroopBodyInit()
    {
    }
}
