/*
 * Init data for player bodies: one type holds ship memory only, and the other holds ship memory
 * and talent data, which Clean sets to null.
 */
using UnityEngine;

public class BG_PlayerAttInit : BG_CharacterInit
{
    public BG_ShipMemory m_pShipMemory;

    public BG_PlayerAttInit()
    {
    }
}

public class BG_PlayerBodyInit : BG_CharacterInit
{
    public ShipMemory m_pShipMemory;

    public TalentArchive m_pTalent;

    public BG_PlayerBodyInit()
    {
    }

    public override void Clean()
    {
        base.Clean();
        this.m_pShipMemory = null;
        this.m_pTalent = null;
    }
}
