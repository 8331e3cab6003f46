/*
 * Plain data holders for ships, equipment, troops, technologies, buildings and items, each with a
 * field-by-field CopyTo that fills an existing target object instead of returning a new one. The
 * ship and equipment copies build new GUID objects from the source Value, so the target never
 * shares a GUID instance with the source. EquipArchive can also fill itself from a Session receive
 * buffer, where the order of the Pop calls is the order of the fields in the message. It can also
 * fold its numbers into one additive checksum. Clear methods reset fields to zero, with a few
 * fields set to -1 instead.
 */
using System;

public class ShipArchive
{
    // basic data.
    public GUID muShipGUID = new GUID();
    public ushort muWorld;
    public uint muShipType;
    /// <summary>
    /// Fixed at five slots. CopyTo addresses indexes 0 to 4 directly, so changing the length means
    /// changing CopyTo as well.
    /// </summary>
    public GUID[] mEquipGUID = new GUID[5] { new GUID(), new GUID(), new GUID(), new GUID(), new GUID() };
    // save, use it.
    public uint muShoot;
    public uint muMiss;
    public uint muAttack;
    public uint muDefence;
    public uint muShield;
    public uint muSpeed;
    public uint mFinishAttack;
    /// <summary>
    /// Two skill values. CopyTo loops over exactly two entries, so the target's array must have at
    /// least two elements.
    /// </summary>
    public int[] mnSkill = new int[2];

    public ShipArchive()
    {
    }

    /// <summary>
    /// muShipType packs two numbers: the part above the last two decimal digits is returned here,
    /// and the last two digits are returned by GetLevel. For example, 1203 gives 12 here and 3 from
    /// GetLevel.
    /// </summary>
    public uint GetOrgType()
    {
        return muShipType / 100;
    }

    public void CopyTo(ShipArchive sa)
    {
        sa.muWorld = this.muWorld;
        // A new GUID is built from the source Value, so a later change to either archive's GUID
        // Value doesn't show up in the other.
        sa.muShipGUID = new GUID(this.muShipGUID.Value);
        sa.muShipType = this.muShipType;
        sa.mEquipGUID[0] = new GUID(this.mEquipGUID[0].Value);
        sa.mEquipGUID[1] = new GUID(this.mEquipGUID[1].Value);
        sa.mEquipGUID[2] = new GUID(this.mEquipGUID[2].Value);
        sa.mEquipGUID[3] = new GUID(this.mEquipGUID[3].Value);
        sa.mEquipGUID[4] = new GUID(this.mEquipGUID[4].Value);

        sa.muShoot = this.muShoot;
        sa.muMiss = this.muMiss;
        sa.muAttack = this.muAttack;
        sa.muDefence = this.muDefence;
        sa.muShield = this.muShield;
        sa.muSpeed = this.muSpeed;

        for (var i = 0; i < 2; i++)
        {
            sa.mnSkill[i] = this.mnSkill[i];
        }
    }

    /// <summary>
    /// A ship is valid only when its GUID Value is positive, so zero and negative values both fail.
    /// </summary>
    public bool IsValid()
    {
        return (this.muShipGUID.Value > 0);
    }

    /// <summary>
    /// Remainder by 100, the counterpart of GetOrgType: 1203 gives 3 and 1299 gives 99.
    /// </summary>
    public uint GetLevel()
    {
        return this.muShipType % 100;
    }

}

public class EquipArchive
{
    public GUID mEquipGUID = new GUID();
    public GUID mShipGUID = new GUID();
    public ushort mWorld;
    public uint mEquipTabID;
    public ushort mShoot;
    public ushort mMiss;
    public ushort mAttack;
    public ushort mDefence;
    public ushort mShield;
    public ushort mSpeed;
    public ushort mCrit;
    public ushort mCritDamage;
    public ushort mVampire;
    public int mSkillID;
    public uint mMagicAdd;
    public uint mEquipOldTabID;
    public bool mIsNew;
    public bool mIsCanUse;
    public bool mIsScale;
    public uint[] mGemID = new uint[5];

    public EquipArchive()
    { }
    public void CopyTo(EquipArchive ea)
    {
        ea.mWorld = this.mWorld;
        // Both GUIDs are rebuilt from their Value, so Clear or Read on one archive leaves the
        // other's GUIDs untouched.
        ea.mEquipGUID = new GUID(this.mEquipGUID.Value);
        ea.mEquipTabID = this.mEquipTabID;
        ea.mShipGUID = new GUID(this.mShipGUID.Value);
        ea.mAttack = this.mAttack;
        ea.mDefence = this.mDefence;
        ea.mShield = this.mShield;
        ea.mSpeed = this.mSpeed;
        ea.mShoot = this.mShoot;
        ea.mMiss = this.mMiss;
        ea.mMagicAdd = this.mMagicAdd;
        ea.mIsNew = this.mIsNew;
        ea.mIsCanUse = this.mIsCanUse;
        ea.mCrit = this.mCrit;
        ea.mCritDamage = this.mCritDamage;
        ea.mVampire = this.mVampire;
        ea.mIsScale = this.mIsScale;
        ea.mEquipOldTabID = this.mEquipOldTabID;
        ea.mSkillID = this.mSkillID;
        // Copies the five gem ids element by element into the target's existing array, so the two
        // archives don't share one array.
        this.mGemID.CopyTo(ea.mGemID, 0);
    }

    /// <summary>
    /// Adds the stat fields, both table ids, the magic add and the skill id into one uint. The sum
    /// ignores which field a value came from, and it wraps modulo 2^32 unless compiled in a checked
    /// context.
    /// </summary>
    public uint GetEquipCRC()
    {
        uint crc = 0;
        crc += mAttack;
        crc += mDefence;
        crc += mEquipTabID;
        crc += mMagicAdd;
        crc += mMiss;
        crc += mShield;
        crc += mSpeed;
        crc += mShoot;
        crc += mCrit;
        crc += mCritDamage;
        crc += mVampire;
        crc += mEquipOldTabID;
        // The skill id is signed. The -1 set by Clear converts to 4294967295, which after wrapping
        // subtracts 1 from the total.
        crc += (uint)mSkillID;
        return crc;
    }

    public void Clear()
    {
        mEquipGUID.Value = 0;
        mEquipTabID = 0;
        mShipGUID.Value = 0;
        mShoot = 0;
        mMiss = 0;
        mAttack = 0;
        mDefence = 0;
        mShield = 0;
        mSpeed = 0;
        mCrit = 0;
        mCritDamage = 0;
        mVampire = 0;
        mMagicAdd = 0;
        mEquipOldTabID = 0;
        // The skill id is reset to -1, while every other number here is reset to 0.
        mSkillID = -1;
    }

    /// <summary>
    /// Pops values in this exact order: world, equipment GUID, ship GUID, old table id, table id,
    /// the six base stats, magic add, crit, crit damage, vampire, skill id, then five gem ids. The
    /// out variable's type picks the PopRecvBuffer overload, so changing a field's type changes
    /// what is read.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out mWorld);
        // Both GUIDs are read into this Int64 local and then written into the existing GUID
        // objects' Value.
        Int64 ID = 0;
        s.PopRecvBuffer(out ID);
        mEquipGUID.Value = ID;
        s.PopRecvBuffer(out ID);
        mShipGUID.Value = ID;
        s.PopRecvBuffer(out mEquipOldTabID);
        s.PopRecvBuffer(out mEquipTabID);
        s.PopRecvBuffer(out mShoot);
        s.PopRecvBuffer(out mMiss);
        s.PopRecvBuffer(out mAttack);
        s.PopRecvBuffer(out mDefence);
        s.PopRecvBuffer(out mShield);
        s.PopRecvBuffer(out mSpeed);
        s.PopRecvBuffer(out mMagicAdd);
        s.PopRecvBuffer(out mCrit);
        s.PopRecvBuffer(out mCritDamage);
        s.PopRecvBuffer(out mVampire);
        s.PopRecvBuffer(out mSkillID);

        for (int i = 0; i < 5; ++i)
        {
            s.PopRecvBuffer(out mGemID[i]);
        }
    }

    /// <summary>
    /// Reads the same sequence as Read, starting at the table id. World, both GUIDs and the old
    /// table id are not read, so they keep their previous values.
    /// </summary>
    public void ReadCore(Session s)
    {
        s.PopRecvBuffer(out mEquipTabID);
        s.PopRecvBuffer(out mShoot);
        s.PopRecvBuffer(out mMiss);
        s.PopRecvBuffer(out mAttack);
        s.PopRecvBuffer(out mDefence);
        s.PopRecvBuffer(out mShield);
        s.PopRecvBuffer(out mSpeed);
        s.PopRecvBuffer(out mMagicAdd);
        s.PopRecvBuffer(out mCrit);
        s.PopRecvBuffer(out mCritDamage);
        s.PopRecvBuffer(out mVampire);
        s.PopRecvBuffer(out mSkillID);

        for (int i = 0; i < 5; ++i)
        {
            s.PopRecvBuffer(out mGemID[i]);
        }
    }
}

public class TroopsArchive
{
    // basic data.
    public uint muTroopsType;
    public uint muTroopsNum;

    public TroopsArchive() { }

    public void CopyTo(TroopsArchive ta)
    {
        ta.muTroopsType = muTroopsType;
        ta.muTroopsNum = muTroopsNum;
    }

}


public class TechnologyArchive
{
    // basic data.
    public uint muTechnologyId;
    public uint muTechnologyLevel;

    public TechnologyArchive()
    {
    }

    public void CopyTo(TechnologyArchive ta)
    {
        ta.muTechnologyId = muTechnologyId;
        ta.muTechnologyLevel = muTechnologyLevel;
    }
}

public class BuildingArchive
{
    // basic data.
    public ushort m_uWorldId;
    public ulong m_uBuildGUID;
    public uint m_uBuildType;
    public byte m_nBuildState;
    public uint m_uFinishTime;
    public short m_nBuildPos;
    public short m_nBuildResGain;
    public short m_nBuildGain;
    public short m_nBuildProduceGain;
    public bool m_bClient;
    /// <summary>
    /// Calling Clear here makes a new building start with position -1 instead of the default 0.
    /// </summary>
    public BuildingArchive()
    {
        Clear();
    }
    public void CopyTo(BuildingArchive ba)
    {
        ba.m_uWorldId = m_uWorldId;
        ba.m_uBuildGUID = m_uBuildGUID;
        ba.m_uBuildType = m_uBuildType;
        ba.m_nBuildState = m_nBuildState;
        ba.m_uFinishTime = m_uFinishTime;
        ba.m_nBuildPos = m_nBuildPos;
        ba.m_nBuildResGain = m_nBuildResGain;
        ba.m_nBuildGain = m_nBuildGain;
        ba.m_nBuildProduceGain = m_nBuildProduceGain;
        ba.m_bClient = m_bClient;
    }
    /// <summary>
    /// Works the other way from CopyTo: it pulls world, GUID, type, state, finish time, position
    /// and client flag from ba into this object. The three gain fields keep their current values.
    /// </summary>
    public void Copy(BuildingArchive ba)
    {
        m_uWorldId = ba.m_uWorldId;
        m_uBuildGUID = ba.m_uBuildGUID;
        m_uBuildType = ba.m_uBuildType;
        m_nBuildState = ba.m_nBuildState;
        m_uFinishTime = ba.m_uFinishTime;
        m_nBuildPos = ba.m_nBuildPos;
        m_bClient = ba.m_bClient;
    }
    public void Clear()
    {
        m_uWorldId = 0;
        m_uBuildGUID = 0;
        m_uBuildType = 0;
        m_nBuildState = 0;
        m_uFinishTime = 0;
        m_nBuildPos = -1;
        m_nBuildResGain = 0;
        m_nBuildGain = 0;
        m_nBuildProduceGain = 0;
        m_bClient = false;
    }
    public bool IsActivate()
    {
        // Active only when both the world id and the build GUID are non-zero.
        if (m_uWorldId == 0 || m_uBuildGUID == 0)
            return false;
        return true;
    }
}

public class ItemArchive
{
    public uint mItemId;
    public uint mItemNum;
    public byte mUseing;
    public bool mIsNew;
    public bool mIsScale;

    /// <summary>
    /// Starts as true on a new item, while Clear sets it to false.
    /// </summary>
    public bool mIsCanUse = true;
    public ItemArchive()
    {
        mUseing = 0;
    }

    /// <summary>
    /// Copies the id, count, use state and new flag. The target's mIsCanUse and mIsScale keep their
    /// own values.
    /// </summary>
    public void CopyTo(ItemArchive ra)
    {
        ra.mItemId = this.mItemId;
        ra.mItemNum = this.mItemNum;
        ra.mUseing = this.mUseing;
        ra.mIsNew = this.mIsNew;
    }

    public void Clear()
    {
        mItemId = 0;
        mItemNum = 0;
        mUseing = 0;
        mIsNew = false;
        mIsCanUse = false;
        mIsScale = false;
    }
}
