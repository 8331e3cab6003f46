/// <summary>
/// Base property values for a battle body come from one of several sources: a lead ship's archive
/// or memory, a troop table row, or a monster table row. CalProyerty always delegates to the
/// virtual CalcBase. The base version does nothing, and each subclass fills base properties from
/// its own source. The caller sets the source first, through SetShipArchive, SetShipMemory or
/// SetID, and then calculates. An unset or unknown source leaves the property object unchanged. The
/// ship variant prefers its archive over its memory when both are present. The troop and monster
/// variants set HP and MAX_HP base to zero.
/// </summary>
public class BG_SelfPropFactor : BG_PropertyFactor
{
    public BG_SelfPropFactor()
    {
    }

    public override void CalProyerty(BG_BodyDynamicProperty rProperty)
    {
        CalcBase(rProperty);
    }

    /// <summary>
    /// The base class has no source of its own, so it writes nothing.
    /// </summary>
    protected virtual void CalcBase(BG_BodyDynamicProperty rProperty)
    {
    }
}

public class BG_ShipSelfPropFactor : BG_SelfPropFactor
{
    protected ShipMemory m_pShipMem;
    protected ShipArchive m_pShipArchive;
    public BG_ShipSelfPropFactor()
    {
        m_pShipArchive = null;
        m_pShipMem = null;
    }

    public void SetShipArchive(ShipArchive pShipArchive)
    {
        // A null archive is asserted against. To clear the archive instead, construct a new
        // factor.
        Validatable.Assert(pShipArchive != null);
        m_pShipArchive = pShipArchive;
    }

    public void SetShipMemory(ShipMemory pSM)
    {
        m_pShipMem = pSM;
    }

    protected override void CalcBase(BG_BodyDynamicProperty rProperty)
    {
        // If neither source is set, the calculation returns without writing anything.
        if (m_pShipArchive == null && m_pShipMem == null)
        {
            return;
        }

        // When both sources are set, only the archive is used.
        if (m_pShipArchive != null)
        {
            LeadShipField leadShipInfo = Table<LeadShipField>.GetField(m_pShipArchive.muShipType);
            if (leadShipInfo == null)
            {
                // 为NULL时不计算
                return;
            }
            // Each base value is the archive value plus the lead ship table value for that ship
            // type. For example, an archive attack of 120 with a table attack of 30 gives 150.
            rProperty.SetBaseProperty((uint)ProType.ATTACK, (int)m_pShipArchive.muAttack + leadShipInfo.mAttack);
            rProperty.SetBaseProperty((uint)ProType.DEFENCE, (int)m_pShipArchive.muDefence + leadShipInfo.mDefence);
            // 战船品级影响命中，对应的是给资源表（tab.lShip.txt）里的相应等级战船指定的hit和miss加成
            rProperty.SetBaseProperty((uint)ProType.HIT, ((int)m_pShipArchive.muShoot + leadShipInfo.mHit));
            rProperty.SetBaseProperty((uint)ProType.MISS, ((int)m_pShipArchive.muMiss + leadShipInfo.mMiss));
            // The shield base adds the table's mHP to the archive's shield.
            rProperty.SetBaseProperty((uint)ProType.SHIELD, (int)m_pShipArchive.muShield + leadShipInfo.mHP);
            rProperty.SetBaseProperty((uint)ProType.MOVE_SPEED, (int)m_pShipArchive.muSpeed + leadShipInfo.mSpeed);
        }
        else if (m_pShipMem != null)
        {
            // Every property index from 0 up to ProType.MAX is copied from the memory's m_Prop.
            for (int propType = 0; propType < (int)ProType.MAX; ++propType)
            {
                uint pType = (uint)propType;
                rProperty.SetBaseProperty(pType, m_pShipMem.m_Prop.GetAttr((int)pType));
            }
        }
    }
}

public class BG_TroopSelfPropFactor : BG_SelfPropFactor
{
    protected uint m_ID;
    public BG_TroopSelfPropFactor()
    {
        // uint.MaxValue marks the ID as unset, so CalcBase writes nothing until SetID is called.
        m_ID = uint.MaxValue;
    }

    public void SetID(uint nID)
    {
        m_ID = nID;
    }

    protected override void CalcBase(BG_BodyDynamicProperty rProperty)
    {
        // Both 0 and uint.MaxValue count as no troop.
        if (m_ID == uint.MaxValue || m_ID == 0)
        {
            return;
        }

        ChildShipField tabChildShip = Table<ChildShipField>.GetField(m_ID);
        if (tabChildShip == null)
        {
            // 为NULL时不计算
            return;
        }

        rProperty.SetBaseProperty((uint)ProType.ATTACK, tabChildShip.mAttack);
        rProperty.SetBaseProperty((uint)ProType.DEFENCE, tabChildShip.mDefence);
        // HP and MAX_HP base are set to zero here and are not taken from the table.
        rProperty.SetBaseProperty((uint)ProType.HP, 0);
        rProperty.SetBaseProperty((uint)ProType.MAX_HP, 0);
        rProperty.SetBaseProperty((uint)ProType.HIT, tabChildShip.mHit);
        rProperty.SetBaseProperty((uint)ProType.MISS, tabChildShip.mMiss);
        rProperty.SetBaseProperty((uint)ProType.SHIELD, tabChildShip.mShield);
    }
}

public class BG_MonsterSelfPropFactor : BG_SelfPropFactor
{
    protected uint m_ID;
    public BG_MonsterSelfPropFactor()
    {
        // This starts unset, like the troop factor.
        m_ID = uint.MaxValue;
    }

    public void SetID(uint nID)
    {
        m_ID = nID;
    }

    protected override void CalcBase(BG_BodyDynamicProperty rProperty)
    {
        // Only uint.MaxValue is treated as unset. An ID of 0 still goes on to the table lookup.
        if (m_ID == uint.MaxValue)
        {
            return;
        }

        MonsterField tabMonster = Table<MonsterField>.GetField(m_ID);
        if (tabMonster == null)
        {
            return;
        }

        rProperty.SetBaseProperty((uint)ProType.ATTACK, tabMonster.m_uAttack);
        rProperty.SetBaseProperty((uint)ProType.DEFENCE, tabMonster.m_uDefence);
        // The monster's HP base is forced to zero, so its HP has to come from elsewhere, such as
        // the Hp given to Init in alliance battles.
        rProperty.SetBaseProperty((uint)ProType.HP, 0);
        rProperty.SetBaseProperty((uint)ProType.MAX_HP, 0);
        rProperty.SetBaseProperty((uint)ProType.HIT, tabMonster.m_uShoot);
        rProperty.SetBaseProperty((uint)ProType.MISS, tabMonster.m_uMiss);
        rProperty.SetBaseProperty((uint)ProType.SHIELD, tabMonster.m_uSheild);
    }
}
