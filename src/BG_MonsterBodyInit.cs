/*
 * Monster body init data: ship data and a starting HP that Clean sets to zero.
 */
using UnityEngine;

public class BG_MonsterBodyInit : BG_CharacterInit
{
    public ShipMemory m_pShipMemory;

    public uint m_uHp;

    public BG_MonsterBodyInit()
    {
    }

    public override void Clean()
    {
        this.m_uHp = 0u;
        base.Clean();
    }
}
