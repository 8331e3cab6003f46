/*
 * Holds one PvP battle record for battle reports. Each side is a PvpBattleMemory of battle body,
 * main ship and talents, BattleRecordData pairs attacker and defender, and BTRecordArchive adds
 * time, seed and other scalars. CopyTo at each level writes into the target's existing objects.
 * GetCrc adds the members' checksums as unsigned integers, wrapping modulo 2^32.
 */
using System.Collections.Generic;

public class PvpBattleMemory
{
    //pvp对战整体
    public BG_PvpBattleBody mBodys = new BG_PvpBattleBody();
    //出战员详细数据
    public ShipMemory mMainShip = new ShipMemory();
    public TalentArchive mTalent = new TalentArchive();

    public void CopyTo(PvpBattleMemory pvpmem)
    {
        mBodys.CopyTo(pvpmem.mBodys);
        // Only the main ship's type, skills, equipped skills and attribute values are copied,
        // element by element into the target's existing arrays, so the target keeps its own array
        // instances.
        pvpmem.mMainShip.m_Type = mMainShip.m_Type;
        for (int i = 0; i < mMainShip.m_Skill.Length; i++)
        {
            pvpmem.mMainShip.m_Skill[i] = mMainShip.m_Skill[i];
        }
        for (int i = 0; i < mMainShip.m_EquipSkill.Length; i++)
        {
            pvpmem.mMainShip.m_EquipSkill[i] = mMainShip.m_EquipSkill[i];
        }
        for (int i = 0; i < mMainShip.m_Prop.m_Attrs.Length; i++)
        {
            pvpmem.mMainShip.m_Prop.m_Attrs[i] = mMainShip.m_Prop.m_Attrs[i];
        }
        mTalent.CopyTo(pvpmem.mTalent);
    }

    public uint GetCrc()
    {
        // The sum ignores order, so two records whose values are merely swapped between fields
        // give the same checksum.
        uint rslt = 0;
        rslt += mBodys.GetCrc();
        rslt += mMainShip.GetCrc();
        rslt += mTalent.GetCrc();
        return rslt;
    }

    public void Clear()
    {
        mBodys.Clean();
        mMainShip.Clear();
        mTalent.Clear();
    }

    public void Read(Session s)
    {
        // Stream order is main ship, then battle body, then talents, unlike the field order;
        // changing it would misalign every later read.
        mMainShip.Read(s);
        mBodys.Read(s);
        mTalent.Read(s);
    }
}

public class BattleRecordData
{
	//攻击者
	public PvpBattleMemory mAttackData = new PvpBattleMemory();
	//防御者
	public PvpBattleMemory mDefenceData = new PvpBattleMemory();

    public void CopyTo(BattleRecordData BtRecord)
    {
        mAttackData.CopyTo(BtRecord.mAttackData);
        mDefenceData.CopyTo(BtRecord.mDefenceData);
    }

    public uint GetCrc()
    {
        uint rslt = 0;
        rslt += mAttackData.GetCrc();
        rslt += mDefenceData.GetCrc();
        return rslt;
    }
}

//单次pvp录像数据，用于战报
public class BTRecordArchive
{
	//战斗发生时间
	public uint mTime;
	public int mParam;
	public uint mMiningID;
	//0 - 不是矿 1 - 是矿
	public byte mType;
    public uint mRandSeed;
    public string mszName;
	//附加数据，比如pve的关卡id
    public byte mIndex;
	//pvp的双方阵型数据
    public BattleRecordData mRecord = new BattleRecordData();

    public void CopyTo(BTRecordArchive archive)
    {
        archive.mTime = mTime;
        archive.mParam = mParam;
        archive.mszName = mszName;
        archive.mMiningID = mMiningID;
        archive.mType = mType;
        archive.mRandSeed = mRandSeed;
        archive.mIndex = mIndex;
        mRecord.CopyTo(archive.mRecord);
    }

    public uint GetCrc()
    {
        uint rslt = 0;
        rslt += mTime;
        // A negative mParam is reinterpreted as unsigned, so -1 adds 0xFFFFFFFF, which after
        // wrapping is the same as subtracting 1. mszName and mIndex do not enter the sum.
        rslt += (uint)mParam;
        rslt += mMiningID;
        rslt += mType;
        rslt += mRandSeed;
        rslt += mRecord.GetCrc();
        return rslt;
    }
}
