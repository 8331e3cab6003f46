/*
 * Describes a field or dungeon PVE battle through one map deploy ID. SetDeploy checks and stores
 * the ID. GetLineupInfo walks from the deploy row to its monster team and then to the lineup row,
 * and FillSceneImp writes the deploy ID and the team's per-slot data IDs into a PVE scene. This
 * class does not override InitEnemyBodys.
 */
using UnityEngine;

/// <summary>
/// 特殊战斗环境数据：PVE（野外、副本战斗）
/// </summary>
public class BG_PveBtEnvironment : BG_BtEnvironment
{
    /// <summary>
    /// 战斗环境配置ID
    /// </summary>
    private uint m_Deploy;

    public BG_PveBtEnvironment()
    {

    }

    /// <summary>
    /// 获取战斗类型
    /// </summary>
    public override byte GetBattleType()
    {
        return 0;
    }

    /// <summary>
    /// 获取敌方阵型ID
    /// </summary>
    public override DeployField GetLineupInfo()
    {
        // Each missing link in the deploy, monster team and lineup chain logs the IDs reached so
        // far and returns null.
        MapDeployField deployInfo = Table<MapDeployField>.GetField(m_Deploy);
        if (deployInfo == null)
        {
            Debug.LogError("Error: PveBtEnvironment::GetLineupInfo Bad Deploy Config, Depoly=" + m_Deploy);
            return null;
        }

        MonsterTeamField monsterTeamInfo = Table<MonsterTeamField>.GetField(deployInfo.MonsterTeamID);
        if (monsterTeamInfo == null)
        {
            Debug.LogError("Error: PveBtEnvironment::GetLineupInfo Bad Monster Team Config, Depoly=" + m_Deploy + ", Team=" + deployInfo.MonsterTeamID);
            return null;
        }

        DeployField deployField = Table<DeployField>.GetField(monsterTeamInfo.LineUpID);
        if (deployField == null)
        {
            Debug.LogError("Error: PveBtEnvironment::GetLineupInfo Bad Monster Team Config, Depoly=" + m_Deploy + ", Team=" + deployInfo.ID + ", Lineup=" + monsterTeamInfo.LineUpID);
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

        // A scene that is not a PVE scene is skipped without a log.
        BG_PveBattleScene pveScene = pScene as BG_PveBattleScene;
        if (pveScene == null)
        {
            return;
        }

        // The scene is cleaned before the base fill so that the base class's writes survive.
        pveScene.Clean();
        base.FillSceneImp(pTeam, pveScene);
        pveScene.m_DeployID = m_Deploy;

        // Only positions 0 up to the team size are copied. Empty positions keep their cleaned
        // values.
        for (int i = 0; i < SCBeginFight.SHIP_MAX_EACH_TEAM; i++)
        {
            BG_CharacterBody pChar = pTeam.GetCharByPos((uint)i);
            if (pChar == null)
            {
                continue;
            }

            pveScene.m_Bodys.m_EnemyDataID[i] = pChar.GetDataID();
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
        // On an unknown ID, false is returned and the stored deploy stays as it was.
        MapDeployField info = Table<MapDeployField>.GetField(deployID);
        if (info == null)
        {
            return false;
        }

        // The ID stored is the one read from the table row.
        m_Deploy = (uint)info.ID;
        return true;
    }
}
