/*
 * Decodes the battle-settlement payload for the local side and for the opponent from a session.
 * Each Read pops one battle-type byte and then reads only what that type selects. For the local
 * side that is player data or alliance ship data. For the opponent it is nothing, player data,
 * alliance ship data, a monster team ID or an HP value. A type with no case consumes only that
 * byte.
 */
using UnityEngine;

//战斗结算的数据结构
public class BattleSelfResult //BattleResult自己（注意不是敌人！）的数据
{
    public enum BattleType : int
    {
        BTTYPE_UNKONOW,
        BTTYPE_PVE_PVP,
        BTTYPE_ALLIANCE,
        BTTYPE_WORLDCUP,
        BTTYPE_BTERROR,
    }
    public byte m_BattleType;		//战斗类型
    public BattlePlayerData m_PlayerData = new BattlePlayerData();  //玩家自己的数据
    public BattleAllianceData m_BattleAllianceSelfData = new BattleAllianceData(); //联盟战斗

    public BattleSelfResult()
    {
        Clear();
    }

    public void Clear()
    {
        m_BattleType = (byte)BattleType.BTTYPE_UNKONOW;
        if (m_PlayerData != null)
            m_PlayerData.Clear();

        if (m_BattleAllianceSelfData != null)
            m_BattleAllianceSelfData.Clear();
    }

    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_BattleType);
        // BTTYPE_UNKONOW and BTTYPE_BTERROR have no case, so the player and alliance data keep
        // whatever they held before.
        switch ((BattleType)m_BattleType)
        {
            case BattleType.BTTYPE_PVE_PVP:
            case BattleType.BTTYPE_WORLDCUP:
                m_PlayerData.Read(s);
                break;
            case BattleType.BTTYPE_ALLIANCE:
                m_BattleAllianceSelfData.Read(s);
                break;
        }
    }
}

public class BattleEnemyResult
{
    public byte m_BattleType;     //战斗类型
    public uint mHp;
    public BattlePlayerData m_EnemyData = new BattlePlayerData();   //玩家对手数据
    public BattleAllianceData m_AllianceEnemyData = new BattleAllianceData(); //联盟对手数据

    public BattleEnemyResult()
    {

    }

    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_BattleType);
        // The opponent's byte is read through BATTLE_TYPE_CLIENT, not the BattleType enum used for
        // the local side, so the same number can select different payloads on the two sides.
        switch ((BATTLE_TYPE_CLIENT)m_BattleType)
        {
            case BATTLE_TYPE_CLIENT.PVE:
                // For PVE the opponent player data becomes null, so callers must check m_EnemyData
                // before use.
                m_EnemyData = null;
                break;
            case BATTLE_TYPE_CLIENT.PVP:
                m_EnemyData = new BattlePlayerData();
                m_EnemyData.Read(s);
                break;
            case BATTLE_TYPE_CLIENT.ALNC:
                {
                    // A fresh object is built before reading, so ship slots from an earlier read
                    // cannot survive.
                    m_AllianceEnemyData = new BattleAllianceData();
                    m_AllianceEnemyData.Read(s);
                    break;
                }
            case BATTLE_TYPE_CLIENT.ALNPVE:
                {
                    m_AllianceEnemyData = new BattleAllianceData();
                    s.PopRecvBuffer(out m_AllianceEnemyData.mnMonsterTeamID);
                    break;
                }
            case BATTLE_TYPE_CLIENT.ALLIANCE_FUBEN:
                {
                    // Only the HP is read here; the alliance data is reset to an empty instance
                    // with no ships.
                    m_AllianceEnemyData = new BattleAllianceData();
                    s.PopRecvBuffer(out mHp);
                    break;
                }
        }
    }

    public BATTLE_TYPE_CLIENT BattleType
    {
        get { return (BATTLE_TYPE_CLIENT)m_BattleType; }
        set { m_BattleType = (byte)value; }
    }
}
