/*
 * Sets up an alliance instance battle whose enemies are monsters taken from a map deploy entry.
 * SetDeploy stores a checked deploy ID. InitEnemyBodys then follows that ID to its monster team,
 * works out each monster's properties from its own table row plus the deploy environment, gives
 * every monster the shared Hp value and adds it to the enemy team. GetLineupInfo follows the same
 * deploy-to-team chain to reach the lineup row, and FillSceneImp copies the deploy ID and per-slot
 * data IDs into an alliance scene. Both SetDeploy and Hp have to be set before the monsters are
 * built, because they are read only at that moment.
 */
using UnityEngine;

/// <summary>
/// 联盟副本战斗环境数据
/// </summary>
public class BG_AllanceFubenBtEnvironment : BG_BtEnvironment
{
    /// <summary>
    /// 战斗环境配置ID
    /// </summary>
    private uint m_Deploy;

    /// <summary>
    /// 怪物血量
    /// </summary>
    public uint Hp
    {
        // This value is copied unchanged into every monster that InitAllanceMonsterBody builds, so
        // all monsters of the team start with the same HP. It is not read from the monster table.
        get;
        set;
    }

    public BG_AllanceFubenBtEnvironment()
    {

    }

    public override bool InitEnemyBodys(BattleEnemyResult rBtResult, BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        // rBtResult is ignored here, and the enemies come only from the deploy configuration.
        return InitAllanceMonsterBody(pBattleCache, pTeam);
    }

    /// <summary>
    /// 初始化联盟副本的怪物逻辑对象
    /// </summary>
    protected bool InitAllanceMonsterBody(BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        // If the deploy row or its monster team row is missing, the call returns false and no
        // monster is added to pTeam.
        uint deployID = this.GetDeploy();

        MapDeployField mapDeployInfo = Table<MapDeployField>.GetField(deployID);
        if (mapDeployInfo == null)
        {
            return false;
        }

        MonsterTeamField monsterTeamInfo = Table<MonsterTeamField>.GetField(mapDeployInfo.MonsterTeamID);
        if (monsterTeamInfo == null)
        {
            return false;
        }

        // These five calculation objects are created once and reused for every slot. Each pass
        // overwrites the deploy ID, monster ID and position they carry before calculating.
        BG_MonsterPropEnvironmentFactor pEnvPropFactor = new BG_MonsterPropEnvironmentFactor();

        BG_MonsterSelfPropFactor pSelfPropFactor = new BG_MonsterSelfPropFactor();

        BG_PropertyBodyInfo pBodyPropInfo = new BG_PropertyBodyInfo();

        BG_PropertyFactorSet pPropFactorSet = new BG_PropertyFactorSet();

        BG_PropertyCalculater pMonsterPropCalculater = new BG_PropertyCalculater();

        // 遍历配置中的阵型
        for (int i = 0; i < SCBeginFight.SHIP_MAX_EACH_TEAM; i++)
        {
            // A slot holding 0 or uint.MaxValue counts as empty and is skipped, so a team can
            // produce fewer monsters than there are slots.
            uint unMonsterID = (uint)monsterTeamInfo.MonsterIDs[i];
            if (unMonsterID == uint.MaxValue || unMonsterID == 0)
            {
                continue;
            }

            BG_CharacterBody pBody = new BG_MonsterBody();
            if (pBody == null)
            {
                continue;
            }

            if (pBody.GetBodyType() != BG_BodyType.eBODY_MONSTER)
            {
                continue;
            }

            BG_MonsterBody pMonsterBody = pBody as BG_MonsterBody;
            if (pMonsterBody == null)
            {
                continue;
            }

            // Enemy positions follow the player side. Slot i becomes i plus the team size, so with
            // a team size of 8, slot 2 would be position 10.
            uint unBodyPos = (uint)(i + SCBeginFight.SHIP_MAX_EACH_TEAM);

            BG_MonsterBodyInit monsterInit = new BG_MonsterBodyInit();
            monsterInit.Clean();
            ShipMemory pMonsterMem = new ShipMemory();
            monsterInit.m_Pos = (int)unBodyPos;
            monsterInit.m_TeamRespon = (int)TeamRespon.TEAMRS_TROOPS;
            monsterInit.mBuffCache = pBattleCache.GetBuffCache();
            pMonsterMem.Clear();
            pMonsterMem.m_Type = unMonsterID;

            pEnvPropFactor.SetDeployID(deployID);
            pSelfPropFactor.SetID(unMonsterID);

            pBodyPropInfo.m_Pos = (byte)unBodyPos;
            pPropFactorSet.SetFactor(pBodyPropInfo, pSelfPropFactor, pEnvPropFactor, null);

            // The properties are written into the new ShipMemory's m_Prop. If the calculation
            // fails, this slot is dropped without a log and the loop goes on.
            bool bRes = pMonsterPropCalculater.CalProperty(pPropFactorSet, pMonsterMem.m_Prop);
            if (bRes == false)
            {
                continue;
            }

            // The HP given to Init comes from the shared Hp property and not from the calculated
            // properties.
            monsterInit.m_uHp = Hp;
            monsterInit.m_pShipMemory = pMonsterMem;
            monsterInit.mBuffCache = pBattleCache.GetBuffCache();

            bRes = pMonsterBody.Init(monsterInit);
            if (bRes == false)
            {
                continue;
            }

            // Only monsters whose Init succeeded are added to the team.
            pTeam.Add(pBody);
        }

        // The method returns true even when every slot was skipped, so this result cannot tell an
        // empty team from a full one.
        return true;
    }

    /// <summary>
    /// 获取战斗类型
    /// </summary>
    public override byte GetBattleType()
    {
        return 4;
    }

    /// <summary>
    /// 获取敌方阵型ID
    /// </summary>
    public override DeployField GetLineupInfo()
    {
        // The lookup chain is deploy row, then its monster team, then the team's lineup row. Any
        // missing link logs the IDs reached so far and returns null.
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

        // A scene of any other type is left untouched, and no error is logged.
        BG_AllianceFubenScene pAllanceScene = pScene as BG_AllianceFubenScene;
        if (pAllanceScene == null)
        {
            return;
        }

        // The scene is cleaned before the base class fills it, so whatever the base writes is
        // kept. Cleaning afterwards could wipe those fields.
        pAllanceScene.Clean();
        base.FillSceneImp(pTeam, pAllanceScene);
        pAllanceScene.m_DeployID = m_Deploy;

        // Data IDs for positions 0 up to the team size are copied to the same indices. Empty
        // positions keep whatever Clean left in them.
        for (int i = 0; i < SCBeginFight.SHIP_MAX_EACH_TEAM; i++)
        {
            BG_CharacterBody pChar = pTeam.GetCharByPos((uint)i);
            if (pChar == null)
            {
                continue;
            }

            pAllanceScene.m_PlayerBodys.m_EnemyDataID[i] = pChar.GetDataID();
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
        // The argument must name an existing map deploy row. On failure, m_Deploy keeps its
        // previous value and false is returned.
        MapDeployField info = Table<MapDeployField>.GetField(deployID);
        if (info == null)
        {
            return false;
        }

        m_Deploy = (uint)info.ID;
        return true;
    }
}
