/*
 * Holds one commander's record as the client keeps it: base stats with growth values, a fixed set
 * of battle-eye attribute slots, a fixed set of skills, a lock bitmask over the eye slots, and
 * upgrade cost data. The constructor allocates every slot object once. CopyTo, Clear, Read and the
 * checksum then reuse those objects in place rather than replacing them. Read pops the record from
 * a Session buffer in a fixed order and hands the stat, eye and skill block to CoreRead, whose
 * fields are the ones GetCrc sums.
 */
using System;

public class AttrValue
{
    public ushort mAttrID;
    public ushort mValue;

    public AttrValue()
    {
    }

    /// <summary>
    /// Copies into an existing instance, so the target must already be allocated.
    /// </summary>
    public void CopyTo(AttrValue ra)
    {
        ra.mAttrID = mAttrID;
        ra.mValue = mValue;
    }
    public void Clear()
    {
        mAttrID = 0;
        mValue = 0;
    }

    /// <summary>
    /// Pops the ID before the value, and this order must match the incoming buffer's layout. The
    /// overload chosen follows each field's type.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out mAttrID);
        s.PopRecvBuffer(out mValue);
    }
}

public class CommanderSkill
{
    public ushort m_uSkillID;
    public byte m_uSkillType;
    /// <summary>
    /// A new skill starts active, but Clean sets this flag to 0, so a cleared skill reports
    /// IsActive false.
    /// </summary>
    public byte m_IsActive = 1;

    public CommanderSkill()
    {

    }

    public bool IsActive
    {
        get
        {
            // Any non-zero byte counts as active, not only 1.
            return m_IsActive > 0;
        }
    }

    public void CopyTo(CommanderSkill ra)
    {
        ra.m_uSkillID = m_uSkillID;
        ra.m_uSkillType = m_uSkillType;
        ra.m_IsActive = m_IsActive;
    }

    public void Clean()
    {
        m_uSkillID = 0;
        m_uSkillType = 0;
        m_IsActive = 0;
    }

    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uSkillID);
        s.PopRecvBuffer(out m_uSkillType);
        s.PopRecvBuffer(out m_IsActive);
    }
}

public class CommanderArchive
{
	public ushort muWorld = 0;

    public GUID muCommanderGUID = new GUID();
    public uint muCommanderType = 0u;
    public ushort muLevel = 0;
    public uint muExp = 0u;
    public uint mAttack = 0u;
    public byte mAttackGrowth = 0;
    public uint mDefence = 0u;
    public byte mDefGrowth = 0;
    public uint mShield = 0u;
    public byte mShieldGrowth = 0;
    public uint mCommand = 0u;
    public byte mCommandGrowth = 0;
    public ushort mParam = 0;
    /// <summary>
    /// The slot arrays are sized from GameDefine constants and filled in the constructor, and every
    /// loop below runs to the same constants.
    /// </summary>
    public AttrValue[] mBattleEyeAttr = new AttrValue[GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT];
    public CommanderSkill[] mSkillList = new CommanderSkill[GameDefine.MAX_COMMANDER_SKILL_COUNT];
    public int mIndex = 0;
    public byte mEyeLock = 0;
    public byte mUpGradeLv = 0;
    public ushort[] mCostItem = new ushort[GameDefine.MAX_COM_COST_ITEM];
    public uint mCostMoney = 0;
	public ushort mGrowFullItemID = 0;
	public ushort mGrowFUllItemCnt = 0;
    
    public CommanderArchive()
    {
        // Filling each slot here lets CopyTo, Clear, Read and GetCrc index the arrays without null
        // checks.
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            mBattleEyeAttr[i] = new AttrValue();
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            mSkillList[i] = new CommanderSkill();
        }

		mGrowFullItemID = 0;
		mGrowFUllItemCnt = 0;
	}

    public void CopyTo(CommanderArchive ca)
    {
        // A fresh GUID is built from the value so the two archives do not share one GUID object.
        ca.muCommanderGUID = new GUID(muCommanderGUID.Value);
        ca.muCommanderType = muCommanderType;
        ca.muExp = muExp;
        ca.muLevel = muLevel;
		ca.muWorld = muWorld;
		ca.mAttack = mAttack;
        ca.mAttackGrowth = mAttackGrowth;
        ca.mDefence = mDefence;
        ca.mDefGrowth = mDefGrowth;
        ca.mShield = mShield;
        ca.mShieldGrowth = mShieldGrowth;
        ca.mCommand = mCommand;
        ca.mCommandGrowth = mCommandGrowth;
        ca.mParam = mParam;
        ca.mIndex = mIndex;

        // Slot contents are copied into the target's existing slot objects, which the target's
        // constructor created.
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            mBattleEyeAttr[i].CopyTo(ca.mBattleEyeAttr[i]);
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            mSkillList[i].CopyTo(ca.mSkillList[i]);
        }

        ca.mEyeLock = mEyeLock;
        ca.mUpGradeLv = mUpGradeLv;
        // Array.CopyTo writes into the target's array starting at index 0 and throws if the target
        // array is shorter.
        mCostItem.CopyTo(ca.mCostItem, 0);
        ca.mCostMoney = mCostMoney;
        ca.mGrowFullItemID = mGrowFullItemID;
        ca.mGrowFUllItemCnt = mGrowFUllItemCnt;
    }

    /// <summary>
    /// Returns null for an index at or past the slot count, so callers must check the result.
    /// </summary>
    public AttrValue GetBattleEyeAttr(int nIdx)
    {
        if (nIdx >= GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT)
        {
            return null;
        }
        return mBattleEyeAttr[nIdx];
    }

    /// <summary>
    /// Scans every skill slot in turn. A cleared slot has ID 0, so asking for ID 0 matches any
    /// cleared slot.
    /// </summary>
    public bool IsHaveSkill(ushort uSkillID)
    {
        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            if (mSkillList[i].m_uSkillID == uSkillID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each eye slot's lock is bit nIdx of mEyeLock. For example, mEyeLock 5 (binary 101) reports
    /// slots 0 and 2 as locked.
    /// </summary>
    public bool GetIsLock(int nIdx)
    {
        return ((mEyeLock >> nIdx) & 1) == 1;
    }

    public void SetLock(int nIdx)
    {
        // OR-ing in an already set bit leaves mEyeLock unchanged.
        mEyeLock |= (byte)(1 << nIdx);
    }

    public void UnLock(int nIdx)
    {
        // XOR flips bit nIdx. With mEyeLock 5 and nIdx 2, the result is 1, which unlocks slot 2.
        mEyeLock ^= (byte)(1 << nIdx);
    }

    /// <summary>
    /// Counts set bits only among the first MAX_COMMANDER_BATTLEEYE_COUNT positions.
    /// </summary>
    public int GetLockNum()
    {
        int iCount = 0;
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++i)
        {
            if (GetIsLock(i))
            {
                ++iCount;
            }
        }
        return iCount;
    }

    /// <summary>
    /// Locked slots keep their attribute and value; only unlocked slots are zeroed.
    /// </summary>
    public void ClearBattleEye()
    {
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++i)
        {
            if (!GetIsLock(i))
            {
                mBattleEyeAttr[i].Clear();
            }
        }
    }

    public void AddCostItem(int nIdx, int nNum)
    {
        // The ushort sum wraps in an unchecked context, so 65535 plus 1 stores 0.
        mCostItem[nIdx] += (ushort)nNum;
    }

    /// <summary>
    /// The GUID and slot objects are reset in place rather than replaced, so references held
    /// elsewhere see the cleared values.
    /// </summary>
    public void Clear()
    {       
        muCommanderGUID.Value = 0L; 
        muCommanderType = 0;
        muExp = 0;
        muLevel = 0;
		muWorld = 0;
		mAttack = 0u;
        mAttackGrowth = 0;
        mDefence = 0u;
        mDefGrowth = 0;
        mShield = 0u;
        mShieldGrowth = 0;
        mCommand = 0u;
        mCommandGrowth = 0;

        mParam = 0;

        mIndex = 0;

        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            mBattleEyeAttr[i].mAttrID = 0;
            mBattleEyeAttr[i].mValue = 0;
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            // Clean also sets each skill's active flag to 0, unlike a freshly constructed skill.
            mSkillList[i].Clean();
        }

        mEyeLock = 0;
        mUpGradeLv = 0;
        mCostMoney = 0;
        mGrowFullItemID = 0;
        mGrowFUllItemCnt = 0;
    }

    public void ClearSkill()
    {
        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            mSkillList[i].Clean();
        }
    }

    /// <summary>
    /// Builds a multi-line text dump for logging. Cost items, cost money and world are not
    /// included.
    /// </summary>
    public override string ToString()
    {
        string strLog = "[CommanderArchive]";
        strLog += "\nCommanderGUID=" + muCommanderGUID.Value;
        strLog += "\nCommanderType=" + muCommanderType;
        strLog += "\nLevel=" + muLevel;
        strLog += "\nExp=" + muExp;
        strLog += "\nAttack=" + mAttack;
        strLog += "\nAttackGrowth=" + mAttackGrowth;
        strLog += "\nDefence=" + mDefence;
        strLog += "\nDefGrowth=" + mDefGrowth;
        strLog += "\nShield=" + mShield;
        strLog += "\nShieldGrowth=" + mShieldGrowth;
        strLog += "\nCommand=" + mCommand;
        strLog += "\nCommandGrowth=" + mCommandGrowth;
        strLog += "\nParam=" + mParam;

        strLog += "\n[BattleEyeAttr]";
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            strLog += "\n[Eye:" + i + "]:" + mBattleEyeAttr[i].mAttrID + ":" + mBattleEyeAttr[i].mValue;
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            strLog += "\n[Skill " + i + " Active:" + mSkillList[i].IsActive;
            strLog += " SkillID:" + mSkillList[i].m_uSkillID;
            strLog += " SkillType:" + mSkillList[i].m_uSkillType + "]";
        }

        strLog += "\nIndex:" + mIndex;

        strLog += "\nEyeLock:" + mEyeLock;
        strLog += "\nUpGradeLv:" + mUpGradeLv;

        return strLog;
    }

    /// <summary>
    /// Pops the record in wire order: world, the GUID as a 64-bit value, the CoreRead block, then
    /// lock bits, cost items, money and the grow-full item. Changing the order shifts every later
    /// field. mIndex is not read.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out muWorld);
		// The GUID arrives as a long and is written into the existing GUID object's Value.
		long nFullGUID = 0L;
        s.PopRecvBuffer(out nFullGUID);
        muCommanderGUID.Value = nFullGUID;
        CoreRead(s);

        s.PopRecvBuffer(out mEyeLock);
        for (int i = 0; i < GameDefine.MAX_COM_COST_ITEM; ++i)
        {
            s.PopRecvBuffer(out mCostItem[i]);
        }
        s.PopRecvBuffer(out mCostMoney);
		s.PopRecvBuffer(out mGrowFullItemID);
		s.PopRecvBuffer(out mGrowFUllItemCnt);
	}

    /// <summary>
    /// Reads the stat, eye and skill block. GetCrc sums these same fields, so a field added here
    /// but not there stays outside the checksum.
    /// </summary>
    public void CoreRead( Session s )
    {
        s.PopRecvBuffer(out muCommanderType);
        s.PopRecvBuffer(out muLevel);
        s.PopRecvBuffer(out muExp);
		s.PopRecvBuffer(out mAttack);
        s.PopRecvBuffer(out mAttackGrowth);
        s.PopRecvBuffer(out mDefence);
        s.PopRecvBuffer(out mDefGrowth);
        s.PopRecvBuffer(out mShield);
        s.PopRecvBuffer(out mShieldGrowth);
        s.PopRecvBuffer(out mCommand);
        s.PopRecvBuffer(out mCommandGrowth);
        s.PopRecvBuffer(out mParam);
        s.PopRecvBuffer(out mUpGradeLv);
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            mBattleEyeAttr[i].Read(s);
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            mSkillList[i].Read(s);
        }
    }

    /// <summary>
    /// Computes an additive checksum, not a polynomial CRC. It sums every field CoreRead fills
    /// except each skill's active flag, wrapping modulo 2^32 in an unchecked context. For example,
    /// type 3 and level 10 with everything else zero gives 13.
    /// </summary>
    public uint GetCrc()
    {
        uint uCrc = 0;
        uCrc += muCommanderType;
        uCrc += muLevel;
        uCrc += muExp;
        uCrc += mAttack;
        uCrc += mAttackGrowth;
        uCrc += mDefence;
        uCrc += mDefGrowth;
        uCrc += mShield;
        uCrc += mShieldGrowth;
        uCrc += mCommand;
        uCrc += mCommandGrowth;
        uCrc += mParam;
        uCrc += mUpGradeLv;
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; i++)
        {
            uCrc += mBattleEyeAttr[i].mAttrID;
            uCrc += mBattleEyeAttr[i].mValue;
        }

        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            uCrc += mSkillList[i].m_uSkillType;
            uCrc += mSkillList[i].m_uSkillID;
        }

        return uCrc;
    }
}
