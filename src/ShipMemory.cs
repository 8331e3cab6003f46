/*
 * Defines the per-ship snapshot read from the session and the battle packet types built around it.
 * BodyProperty holds 18 integer attributes. ShipMemory pairs a ship type with those attributes,
 * ten skills and five equipped skills. Each Read pops fields in a fixed order that must match the
 * stream. BattleDataPacket reads header fields, flags, self and enemy results and a seed;
 * BattlePlayerData and TroopPropFactorData read the team, ship, commander, talents and equipment
 * behind one player. Checksums are unsigned sums that wrap on overflow.
 */
using System;
using UnityEngine;

//角色或者怪物Body属性
public class BodyProperty : ICloneable
{
    /// <summary>
    /// Always 18 entries, set in the constructor. GetAttr and SetAttr assert the index is 0 to 17,
    /// and ToString and Read walk the same range.
    /// </summary>
    public int[] m_Attrs;

    public BodyProperty()
    {
        m_Attrs = new int[18];
        ResetAttr();
    }

    public object Clone()
    {
        BodyProperty bp = new BodyProperty();
        bp.Copy(this);
        return bp;
    }

	//重置属性
    public void ResetAttr()
    {
        Array.Clear(m_Attrs, 0, m_Attrs.Length);
    }

	//获取某种属性值
    public int GetAttr(int index)
    {
        Validatable.Assert(index >= 0 && index < 18);
        return m_Attrs[index];
    }

    public void SetAttr(int index, int nValue)
    {
        Validatable.Assert(index >= 0 && index < 18);
        m_Attrs[index] = nValue;
    }

	//拷贝其他bodyprop的数据
    public void Copy(BodyProperty m_BodyPropFinal)
    {
        // Copies from the argument into this object; the source array must not be longer than this
        // one's 18 entries.
        m_BodyPropFinal.m_Attrs.CopyTo(m_Attrs, 0);
    }

    public void Read(Session s)
    {
        for (int i = 0; i < m_Attrs.Length; ++i)
        {
            s.PopRecvBuffer(out m_Attrs[i]);
        }
    }

    public override string ToString()
    {
        string result = "[BodyProperty]\n";

        for (int i = 0; i < 18; i++)
        {
            BasePropertyType att = (BasePropertyType)i;

            // TrimStart treats its argument as a set of characters and removes every leading
            // character found in that set, rather than one exact prefix.
            result += att.ToString().TrimStart("ePROYERTY_".ToCharArray()) + ":";

            result += m_Attrs[i].ToString().ToString() + ",";
        }

        return result;
    }

    public uint GetCRC()
    {
        uint result = 0;
        // Negative attributes are reinterpreted as large unsigned values, so the sum wraps modulo
        // 2^32.
        foreach( int attValue in m_Attrs )
        {
            result += (uint)attValue;
        }

        return result;
    }
}

//玩家的舰船记忆
public class ShipMemory : ICloneable
{
    public uint m_Type;
    public BodyProperty m_Prop = new BodyProperty();
    public uint[] m_Skill = new uint[10];
    public int[] m_EquipSkill = new int[5];

    public ShipMemory()
    {
        Clear();
    }
	
	//克隆这个ShipMemory
    public object Clone()
    {
        ShipMemory sm = new ShipMemory();
        sm.m_Type = m_Type;
        // The property object and both arrays are copied, so the clone shares no mutable state
        // with this memory.
        sm.m_Prop = m_Prop.Clone() as BodyProperty;
        m_Skill.CopyTo(sm.m_Skill, 0);
        m_EquipSkill.CopyTo(sm.m_EquipSkill, 0);
        return sm;
    }

    public void Clear()
    {
        // uint.MaxValue is the cleared ship type and -1 the cleared equipped skill, while skills
        // and attributes go to 0.
        m_Type = uint.MaxValue;
        m_Prop.ResetAttr();
        Array.Clear(m_Skill, 0, m_Skill.Length);
        for (int i = 0; i < m_EquipSkill.Length; ++i)
        {
            m_EquipSkill[i] = -1;
        }
    }

    public void Read(Session s)
    {
        // Stream order is type, 18 attributes, ten skills, then five equipped skills; each count
        // follows the array length.
        s.PopRecvBuffer(out m_Type);
        m_Prop.Read(s);

        for (int i = 0; i < m_Skill.Length; ++i)
        {
            s.PopRecvBuffer(out m_Skill[i]);
        }

        for (int i = 0; i < m_EquipSkill.Length; ++i)
        {
            s.PopRecvBuffer(out m_EquipSkill[i]);
        }
    }

    //计算ShipMem的CRC值
    public uint GetCrc()
    {
        // Each value is added as unsigned with wraparound, so each -1 equipped skill adds
        // 0xFFFFFFFF. A freshly cleared memory therefore sums six times uint.MaxValue, giving
        // 4294967290.
        uint rslt = 0;
        rslt += m_Type;
        for (int i = 0; i < 18; i++)
        {
            rslt += (uint)m_Prop.m_Attrs[i];
        }
        for (int i = 0; i < 10; i++)
        {
            rslt += m_Skill[i];
        }
        for (int i = 0; i < 5; ++i)
        {
            rslt += (uint)m_EquipSkill[i];
        }
        return rslt;
    }
}

public class BattleDataPacket
{
    public byte m_LogicType;		//战斗类型（PVE PVP）
    public uint m_DeployID;
    public BattleSelfResult m_SelfData;
    public BattleEnemyResult m_EnemyData;
    public BitFlag m_DieFlag;
    public BitFlag m_LostFlag;
    public uint mRandSeed;

    public BattleDataPacket()
    {
        Clear();
    }

    public BattleLogicType LogicType
    {
        get { return (BattleLogicType)m_LogicType; }
        set { m_LogicType = (byte)value; }
    }

    /// <summary>
    /// The die flags come from a 16-bit value and the lost flags from an 8-bit value. The self
    /// result, the enemy result and the random seed follow, and reordering these reads would
    /// misalign the rest of the packet.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_LogicType);
        s.PopRecvBuffer(out m_DeployID);
        ushort flags = 0;
        s.PopRecvBuffer(out flags);
        m_DieFlag.InitSection(0, flags);

        byte uFlags = 0;
        s.PopRecvBuffer(out uFlags);
        m_LostFlag.InitSection(0, uFlags);

        m_SelfData.Read(s);

        m_EnemyData.Read(s);

        s.PopRecvBuffer(out mRandSeed);
    }

    public void Clear()
    {
        m_LogicType = 0;
        // Clear allocates new objects instead of resetting old ones, so references taken before
        // Clear keep their previous contents.
        m_SelfData = new BattleSelfResult();
        m_EnemyData = new BattleEnemyResult();
        m_DeployID = 0;
        m_DieFlag = new BitFlag(16);
        m_LostFlag = new BitFlag(8);
        mRandSeed = 0;
    }
}

public class BattlePlayerData
{
    public ShipMemory mShipMemory;
    public TroopPropFactorData mTroopFactor; //角色属性因子
    public PlayerTeamData mTeamData; //玩家站位序列
    public TalentArchive mTalentData;
    public TroopStrengthenData mTroopTopLvDta;

    public BattlePlayerData()
    {
        mShipMemory = new ShipMemory();
        mTroopFactor = new TroopPropFactorData();
        mTeamData = new PlayerTeamData();
        mTalentData = new TalentArchive();
        mTroopTopLvDta = new TroopStrengthenData();
    }

    /// <summary>
    /// Team data is replaced with a new object while the other members are cleared in place; a null
    /// member stays null.
    /// </summary>
    public void Clear()
    {
        if (mShipMemory != null)
            mShipMemory.Clear();
        if (mTroopFactor != null)
            mTroopFactor.Clean();
        if (mTeamData != null)
            mTeamData = new PlayerTeamData();
        if (mTalentData != null)
            mTalentData.Clear();
        if (mTroopTopLvDta != null)
            mTroopTopLvDta.Clean();
    }

    public void Read(Session s)
    {
        // Stream order is team, ship memory, property factors, talents, then top-level
        // strengthening data.
        mTeamData.Read(s);
        mShipMemory.Read(s);
        mTroopFactor.Read(s);
        mTalentData.Read(s);
        mTroopTopLvDta.Read(s);
    }
}

//在pve/pvp战斗临时保存的一些玩家信息，有些不会保存到服务器的（比如按30次收费的额外挑战次数）
public class ClientTempData
{
    public uint mRobCount;		//矿战对战次数
    /// <summary>
    /// uint.MaxValue marks that no previous target or enemy force is known yet.
    /// </summary>
    public uint mStarRsID = uint.MaxValue;	//上一次掠夺对象的mieral_id
    public uint mStarRsEventID = uint.MaxValue;		//上一次掠夺对象的event_id
    public uint mEnemyBattleForce = uint.MaxValue; //敌人的战力
    public bool mbTroopFactoryAttShow = true;
}

//玩家的阵型及出战人员生成器
public class TroopPropFactorData
{
    public CommanderArchive mCommander = new CommanderArchive();  //军师存档
    public uint m_FubenBuff = uint.MaxValue; //副本buff
    public int[] m_nStarID = new int[1];
    public EquipArchive[] mEquipList = new EquipArchive[5];   //玩家装备列表
    public uint[] m_ExpList = new uint[3];	//副本经验加成列表
    public ushort[] m_TopLvList = new ushort[3];	//副本强化等级加成列表

    public TroopPropFactorData()
    {
        Clean();
    }

    /// <summary>
    /// Creates any missing equipment archive and clears existing ones, so Read and Copy can use all
    /// five entries without null checks; the constructor relies on this.
    /// </summary>
    public void Clean()
    {
        mCommander.Clear();
        m_FubenBuff = uint.MaxValue;
        for (int i = 0; i < 1; i++)
        {
            m_nStarID[i] = -1;
        }
        for (int i = 0; i < 5; i++)
        {
            if (mEquipList[i] == null)
                mEquipList[i] = new EquipArchive();
            else
                mEquipList[i].Clear();
        }
        for (int i = 0; i < 3; ++i)
        {
            m_ExpList[i] = 0;
            m_TopLvList[i] = 0;
        }
    }

    public void Copy(TroopPropFactorData rData)
    {
        // Unlike the CopyTo methods elsewhere, Copy pulls from rData into this object.
        rData.mCommander.CopyTo(mCommander);
        m_FubenBuff = rData.m_FubenBuff;
        rData.m_nStarID.CopyTo(m_nStarID, 0);
        for (int i = 0; i < 5; i++)
        {
            rData.mEquipList[i].CopyTo(mEquipList[i]);
        }
        rData.m_ExpList.CopyTo(m_ExpList, 0);
        rData.m_TopLvList.CopyTo(m_TopLvList, 0);
    }

    public void Read(Session s)
    {
        // Commander fields come first, then eight battle-eye attribute pairs and ten commander
        // skill entries. The buff, star ID, five equipment cores, three experience bonuses and
        // three level bonuses follow, in that order.
        s.PopRecvBuffer(out mCommander.muCommanderType);
        s.PopRecvBuffer(out mCommander.muLevel);
        s.PopRecvBuffer(out mCommander.muExp);
        s.PopRecvBuffer(out mCommander.mAttack);
        s.PopRecvBuffer(out mCommander.mAttackGrowth);
        s.PopRecvBuffer(out mCommander.mDefence);
        s.PopRecvBuffer(out mCommander.mDefGrowth);
        s.PopRecvBuffer(out mCommander.mShield);
        s.PopRecvBuffer(out mCommander.mShieldGrowth);
        s.PopRecvBuffer(out mCommander.mCommand);
        s.PopRecvBuffer(out mCommander.mCommandGrowth);
        s.PopRecvBuffer(out mCommander.mParam);
        s.PopRecvBuffer(out mCommander.mUpGradeLv);

        int i = 0;
        for (i = 0; i < 8; ++i )
        {
            s.PopRecvBuffer(out mCommander.mBattleEyeAttr[i].mAttrID);
            s.PopRecvBuffer(out mCommander.mBattleEyeAttr[i].mValue);
        }
        for (i = 0; i < 10; ++i)
        {
            s.PopRecvBuffer(out mCommander.mSkillList[i].m_uSkillID);
            s.PopRecvBuffer(out mCommander.mSkillList[i].m_uSkillType);
            s.PopRecvBuffer(out mCommander.mSkillList[i].m_IsActive);
        }

        s.PopRecvBuffer(out m_FubenBuff);
        for (int j = 0; j < 1; j++)
        {
            s.PopRecvBuffer(out m_nStarID[j]);
        }
        for (i = 0; i < 5; i++)
        {
            mEquipList[i].ReadCore(s);
        }
        for (int j = 0; j < 3; ++j)
        {
            s.PopRecvBuffer(out m_ExpList[j]);
        }
        for (int j = 0; j < 3; ++j)
        {
            s.PopRecvBuffer(out m_TopLvList[j]);
        }
    }

    public override string ToString()
    {
        string result = "[TroopPropFactorData]\n";
        result += ("[FubenBuff:" + m_FubenBuff + "]");
        result += ("[StarID:" + m_nStarID[0] + "]");
        result += mCommander.ToString();
        return result;
    }

    public uint GetCrc()
    {
        uint rslt = 0;
        // Equipment does not enter this sum. A star ID of -1 after Clean adds 0xFFFFFFFF, which
        // after wrapping is the same as subtracting 1.
        rslt += m_FubenBuff;
        for (int i = 0; i < 1; i++)
        {
            rslt += (uint)m_nStarID[i];
        }
        for (int i = 0; i < 3; ++i)
        {
            rslt += m_ExpList[i];
        }
        for (int i = 0; i < 3; ++i)
        {
            rslt += m_TopLvList[i];
        }
        rslt += mCommander.GetCrc();
        return rslt;
    }
}
