/*
 * Holds the data carried into a battle. The PVE and PVP bodies keep eight enemy ids each, with
 * uint.MaxValue marking a cleared slot. The PVP body also keeps a main-ship index, troop factor
 * and strengthen data, which it reads from a Session in a fixed order and sums into a checksum.
 * The alliance body keeps eight optional ship memories. BG_Packet bundles the deploy id, logic
 * type, both sides' player data and a battle balance.
 */
using System;
using System.Collections.Generic;

public class BG_PveBattleBody
{
    public uint[] m_EnemyDataID = new uint[8];

    public BG_PveBattleBody()
    {
        Clean();
    }

    public void Clean()
    {
        for (int i = 0; i < 8; ++i)
            m_EnemyDataID[i] = uint.MaxValue;
    }
}
public class BG_PvpBattleBody
{
    public byte m_MainShipIndex;
    public uint[] m_EnemyDataID = new uint[8];
    public TroopPropFactorData mTroopAttData = new TroopPropFactorData();  //部队属性系数
    public TroopStrengthenData mTroopStrengthen = new TroopStrengthenData();//部队强化

    public BG_PvpBattleBody()
    {
        Clean();
    }
    public void Clean()
    {
        // byte.MaxValue marks a cleared main-ship index, just as uint.MaxValue marks cleared enemy
        // slots.
        m_MainShipIndex = byte.MaxValue;
        for (int i = 0; i < 8; ++i)
            m_EnemyDataID[i] = uint.MaxValue;
        mTroopAttData.Clean();
        mTroopStrengthen.Clean();
    }
    public void CopyTo(BG_PvpBattleBody rpvp)
    {
        rpvp.m_MainShipIndex = m_MainShipIndex;
        for (int i = 0; i < 8; ++i)
            rpvp.m_EnemyDataID[i] = m_EnemyDataID[i];
        rpvp.mTroopAttData.Copy(mTroopAttData);
        mTroopStrengthen.CopyTo(rpvp.mTroopStrengthen);
    }

    public uint GetBattleForce()
    {
        // Sets a static flag on ShipOperate and leaves it set for later callers. Each id is
        // divided by 100 before the team force is computed; for example 12305 becomes 123.
        ShipOperate.mIsCalcEffect = true;
        uint[] tShp = new uint[8];
        for (int i = 0; i < 8; ++i)
            tShp[i] = m_EnemyDataID[i] / 100;
        uint force = ShipOperate.GetTeamForce(tShp, m_MainShipIndex);
        return force;
    }

    public void Read(Session s)
    {
        // Fields are read in a fixed order: the main-ship byte, eight ids, the troop factor and
        // then the strengthen data. The sender must write them in the same order.
        s.PopRecvBuffer(out m_MainShipIndex);
        for (int i = 0; i < 8; ++i)
            s.PopRecvBuffer(out m_EnemyDataID[i]);

        mTroopAttData.Read(s);
        mTroopStrengthen.Read(s);
    }

    public uint GetCrc()
    {
        // A plain sum that wraps modulo 2^32 in unchecked arithmetic. Because order does not
        // matter, swapping two ids gives the same value.
        uint crc = 0;
        crc += m_MainShipIndex;
        for (int i = 0; i < 8; ++i)
            crc += m_EnemyDataID[i];
        crc += mTroopAttData.GetCrc();
        crc += mTroopStrengthen.GetCrc();
        return crc;
    }
}

public class BG_AllianceBattleBody
{
    public ShipMemory[] m_ShipMems = new ShipMemory[8];  //民兵信息战斗身体数据

    public BG_AllianceBattleBody()
    {
        Clean();  
    }

    public void Clean()
    {
        for (int i = 0; i < 8; ++i)
        {
            // Empty slots are skipped. Filled ones are cleared and then dropped, so every slot is
            // null after Clean.
            if(m_ShipMems[i] == null)
                continue;
            m_ShipMems[i].Clear();
            m_ShipMems[i] = null;
        }
            
    }
}
/// <summary>
/// 战斗打包数据
/// <remarks>
/// 当需要播放战斗类，通过BG_BattleDelegate来播放，并提供了设置BG_Packet的逻辑战斗平衡类的logicType属性
/// 设置BG_Packet的逻辑战斗
/// </remarks>
/// </summary>
public class BG_Packet
{
    uint mDeployID;
    BattleLogicType mLogicType;

    BG_PlayerData mBattlePlayerData;
    BG_PlayerData mBattleEnemyData;

    public BG_BattleBalance bgBalance = new BG_BattleBalance();
    public BG_PlayerData BattleEnemyData
    {
        get
        {
            return mBattleEnemyData;
        }
        set
        {
            mBattleEnemyData = value;
        }
    }
    public BG_PlayerData BattlePlayerData
    {
        get
        {
            return mBattlePlayerData;
        }
        set
        {
            mBattlePlayerData = value;
        }
    }
    public uint DeployID
    {
        get
        {
            return mDeployID;
        }
        set
        {
            mDeployID = value;
        }
    }

    public BattleLogicType Logic
    {
        get
        {
            return mLogicType;
        }
        set
        {
            mLogicType = value;
        }
    }

    public BattleLogicType GetLogicType()
    {
        return mLogicType;
    }
}
