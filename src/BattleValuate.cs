/*
 * Records the outcome of a battle. BG_BattleLossList merges troop losses by unit id but stores
 * each ship loss as its own entry. BG_BattleStat pairs total damage with one such list.
 * BG_BattleValuate holds the win flag, cost time and one stat per side, indexed by BattleStatType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BG_BattleLossList : List<BG_BattleLoss>
{
    public BG_BattleLossList()
    {
    }
    /// <summary>
    /// 添加兵损
    /// </summary>
    /// <param name="nLossID"></param>
    public void AddLossTroop(uint nLossID)
    {
        // Only troop entries are compared, so a ship entry is never merged. For example,
        // AddLossTroop(5) twice leaves one entry with count 2.
        bool bAdded = false;
        foreach (BG_BattleLoss loss in this)
        {
            if (loss.m_Type != (byte)BG_BattleLoss.BattleLossType.eLOSS_TROOPS)
                continue;

            if (loss.m_LossID == nLossID)
            {
                loss.m_LossCount++;
                bAdded = true;
                break;
            }
        }

        if (!bAdded)
        {
            BG_BattleLoss loss;
            loss = new BG_BattleLoss();
            loss.m_Type = (byte)BG_BattleLoss.BattleLossType.eLOSS_TROOPS;
            loss.m_LossID = nLossID;
            loss.m_LossCount = 1;
            this.Add(loss);
        }
    }

    /// <summary>
    /// 添加舰船损失
    /// </summary>
    /// <param name="uLossGUID"></param>
    public void AddLossShip(ulong uLossGUID)
    {
        // There is no merging: each call adds a new entry, and m_LossID keeps its cleared value.
        BG_BattleLoss loss;
        loss = new BG_BattleLoss();
        loss.m_Type = (byte)BG_BattleLoss.BattleLossType.eLOSS_SHIP;
        loss.m_SelfGUID = (long)uLossGUID;
        loss.m_LossCount = 1;
        this.Add(loss);
    }

    public void Clean()
    {
        this.Clear();
    }
}

public class BG_BattleLoss
{
    public enum BattleLossType
    {
        eLOSS_SHIP = 0,
        eLOSS_TROOPS = 1
    };

    public BG_BattleLoss()
    {
        Clear();
    }

    public void Clear()
    {
        // 0xFF does not match either BattleLossType value, which marks an entry not yet given a
        // type.
        m_Type = 0xFF;
        m_LossID = 0xFFFFFFFF;
        m_LossCount = 0;
        m_SelfGUID = -1;
    }

    public byte m_Type;           //兵损类型
    public UInt32 m_LossID;      //兵损单位ID
    public int m_LossCount;     //兵损单位数量
    public Int64 m_SelfGUID;     //如果兵损类型为船只，则赋值
}

public class BG_BattleStat
{
    public uint m_AllDamage; //总伤害
    public BG_BattleLossList m_lossList = new BG_BattleLossList();

    public BG_BattleStat()
    {
    }

    public void Clean()
    {
        m_AllDamage = 0;
        m_lossList.Clean();
    }

}

// 战斗评估数据
public class BG_BattleValuate
{
    public enum BattleStatType
    {
        FRIEND = 0,
        ENEMY = 1,
        MAXTEAM = 2
    }

	public bool mbFriendWin;
    public uint mCostTime;
    /// <summary>
    /// The array has MAXTEAM, or 2, slots whose elements start as null, so each stat must be
    /// created before use.
    /// </summary>
    public BG_BattleStat[] mStat = new BG_BattleStat[(int)BattleStatType.MAXTEAM];
}
