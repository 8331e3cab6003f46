/*
 * Holds the data for a one-on-one PVP battle: deploy and map IDs, the enemy's ship memory or team
 * data, troop factor, talents and buff cache, most of them set by the caller through properties.
 * GetBattleTime reads the deploy row's battle time, and during PVP instance defence it lets
 * PvpFubenMgr adjust that time. GetLineupInfo always returns the fixed player lineup row, whatever
 * the deploy is. FillSceneImp records the deploy ID, the slot of the main ship and the data IDs of
 * player and troop bodies. SetLogicType has to be called before GetBattleTime for the defence rule
 * to apply.
 */
using UnityEngine;

/// <summary>
/// 特殊战斗环境数据：PVP（1v1战斗）
/// </summary>
public class BG_PvpBtEnvironment : BG_BtEnvironment
{
    /// <summary>
    /// 战斗逻辑类型
    /// </summary>
    private BattleLogicType m_BattleLogicType;

    /// <summary>
    /// 战斗地图ID（根据ID取得战斗背景图等背景相关信息）
    /// </summary>
    private uint m_MapID;

    /// <summary>
    /// 战斗环境配置ID
    /// </summary>
    private uint m_Deploy;

    /// <summary>
    /// 敌方怪物数据（这两个根据通讯协议组织的数据和上面的“战斗环境配置ID”不能同时存在，只能出现其中一个）
    /// </summary>
    private ShipMemory m_EnemyMem;

    /// <summary>
    /// 敌方玩家数据
    /// </summary>
    private PlayerTeamData m_EnemyTeamData;

    /// <summary>
    /// 玩家统计战力数据
    /// </summary>
    private TroopPropFactorData m_TroopFactor;

    /// <summary>
    /// 天赋槽
    /// </summary>
    private TalentArchive mTalentData;

    /// <summary>
    /// 战斗预处理数据
    /// </summary>
    private BG_BuffCache mpBuffCache;

    public BG_PvpBtEnvironment()
    {

    }

    public TroopPropFactorData TroopFactor
    {
        get
        {
            return m_TroopFactor;
        }
        set
        {
            m_TroopFactor = value;
        }
    }

    public PlayerTeamData EnemyTeamData
    {
        get
        {
            return m_EnemyTeamData;
        }

        set
        {
            m_EnemyTeamData = value;
        }
    }

    public ShipMemory EnemyMemory
    {
        get
        {
            return m_EnemyMem;
        }
        set
        {
            m_EnemyMem = value;
        }
    }

    /// <summary>
    /// This property can be set directly, but a successful SetDeploy overwrites it with the deploy
    /// row's map ID.
    /// </summary>
    public uint MapID
    {
        get
        {
            return m_MapID;
        }

        set
        {
            m_MapID = value;
        }
    }

    public TalentArchive TalnetData
    {
        get
        {
            return mTalentData;
        }

        set
        {
            mTalentData = value;
        }
    }

    public BG_BuffCache BuffCache
    {
        get
        {
            return mpBuffCache;
        }
        set
        {
            mpBuffCache = value;
        }
    }

    /// <summary>
    /// 获取战斗类型
    /// </summary>
    public override byte GetBattleType()
    {
        return 0;
    }

    /// <summary>
    /// 获取战斗持续时间(毫秒)
    /// </summary>
    public override uint GetBattleTime()
    {
        // Returns 0 when the stored deploy has no row, including before SetDeploy has succeeded.
        MapDeployField info = Table<MapDeployField>.GetField(m_Deploy);
        if (info == null)
        {
            return 0;
        }

        // Both conditions must hold. Being in a defence instance is not enough unless this
        // battle's logic type is BT_PVPDEFEND.
        if (Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend()
            && m_BattleLogicType == BattleLogicType.BT_PVPDEFEND)
        {
            uint nPVPDefBattleTime = Singleton<PvpFubenMgr>.Instance().GetBattleTime(info.BattleTime, false);
            return nPVPDefBattleTime;
        }

        // In every other case, the table's battle time is used unchanged.
        return info.BattleTime;
    }

    /// <summary>
    /// 获取敌方阵型ID
    /// </summary>
    public override DeployField GetLineupInfo()
    {
        // The lineup comes from a fixed ID and not from m_Deploy, so the deploy setting has no
        // effect on it.
        DeployField deployField = Table<DeployField>.GetField((int)GameDefine.PLAYER_STATIC_LINEUP_ID);
        if (deployField == null)
        {
            Debug.LogError("Error: PveBtEnvironment::GetLineupInfo Bad PVP Enemy GameDefine.PLAYER_STATIC_LINEUP_ID != 1");
            return null;
        }

        return deployField;
    }

    /// <summary>
    /// 子类填写战斗场景数据
    /// </summary>
    protected override void FillSceneImp(BG_BodyTeam pTeam, BG_BattleScene pScene)
    {
        if (pScene == null || pTeam == null)
        {
            Debug.LogError("ERROR! FillSceneImp !(pScene != null && pTeam != null)");
            return;
        }

        BG_PvpBattleScene pvpScene = pScene as BG_PvpBattleScene;
        // Unlike the PVE variants, a scene of the wrong type is asserted against instead of being
        // skipped.
        Validatable.Assert(pvpScene != null);

        pvpScene.Clean();
        base.FillSceneImp(pTeam, pvpScene);

        pvpScene.m_DeployID = m_Deploy;

        // Only player and troop bodies are recorded. A body of any other type leaves its slot as
        // cleaned.
        for (int i = 0; i < SCBeginFight.SHIP_MAX_EACH_TEAM; i++)
        {
            BG_CharacterBody pChar = pTeam.GetCharByPos((uint)i);
            if (pChar == null)
            {
                continue;
            }

            if (pChar.GetBodyType() == BG_BodyType.eBODY_PlAYER)
            {
                // The slot of a player body becomes the main ship index. If several player bodies
                // were present, the last one scanned would win.
                pvpScene.m_PlayerBodys.m_MainShipIndex = (byte)i;
                pvpScene.m_PlayerBodys.m_EnemyDataID[i] = pChar.GetDataID();
            }
            else if (pChar.GetBodyType() == BG_BodyType.eBODY_TROOP)
            {
                pvpScene.m_PlayerBodys.m_EnemyDataID[i] = pChar.GetDataID();
            }
        }
    }

    public override uint GetDeploy()
    {
        return m_Deploy;
    }

    /// <summary>
    /// 设置战斗阵型ID
    /// </summary>
    public bool SetDeploy(uint deployID)
    {
        // On an unknown ID, false is returned and neither m_Deploy nor m_MapID changes.
        MapDeployField info = Table<MapDeployField>.GetField(deployID);
        if (info == null)
        {
            return false;
        }

        m_Deploy = (uint)info.ID;
        // The map ID is taken from the same row, so a successful call replaces any MapID set
        // earlier.
        m_MapID = (uint)info.MapID;
        return true;
    }

    /// <summary>
    /// GetBattleTime reads this to decide whether the PVP defence time rule applies.
    /// </summary>
    public void SetLogicType(BattleLogicType logicType)
    {
        m_BattleLogicType = logicType;
    }
}
