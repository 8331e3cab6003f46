/*
 * Battle environment for alliance battles: it reports the alliance logic type, reads the lineup
 * from the fixed player lineup row, and builds friendly and enemy bodies from alliance ship data.
 * Friendly ships go to slots 1, 2, 3, 4 and 7, and enemy ships go to the same slots plus 8. For
 * the alliance PVE logic type the enemy side is built as monsters instead. FillSceneImp copies
 * whatever deploy ID SetDeploy last stored, or 0 if it was never called, into the freshly cleaned
 * alliance scene. BuffCache is assigned from outside and handed to every player body created here.
 */
using System;

public class BG_AllianceBtEnvironment : BG_BtEnvironment
{

    public override byte GetBattleType()
    {
        return (byte)BattleLogicType.BT_ALLIANCE;
    }
   
    /*  阵型表  */
    public override DeployField GetLineupInfo()
    {

        DeployField dfInfo = Table<DeployField>.GetField(GameDefine.PLAYER_STATIC_LINEUP_ID);

        if (dfInfo==null)
        {
            UnityEngine.Debug.LogError("Error: PveBtEnvironment::GetLineupInfo Bad PVP Enemy GameDefine.PLAYER_STATIC_LINEUP_ID != 1");
            return null;
        }
        return dfInfo;
    }

    protected override void FillSceneImp(BG_BodyTeam pTeam, BG_BattleScene pScene)
    {
        if (pScene == null)
        {
            UnityEngine.Debug.LogError("ERROR! FillSceneImp !(pScene != null && pTeam != null)");
            return;
        }

        // The cast yields null for any scene that is not an alliance scene, and the assert below
        // rejects that.
        BG_AllianceBattleScene pPvpScene = pScene as BG_AllianceBattleScene;

        Validatable.Assert(pPvpScene != null);

        // The scene is cleaned before the base fill, so the base class writes into a reset scene;
        // the deploy ID is written last, after the base fill.
        pPvpScene.Clean();
        base.FillSceneImp(pTeam, pPvpScene);
        pPvpScene.m_DeployID = m_Deploy;
    }

    private BattleAllianceData m_EnemyData = new BattleAllianceData();
    public BattleAllianceData EnemyData
    {
        get { return m_EnemyData; }
        set { m_EnemyData = value; }
    }

    private BG_BuffCache mpBuffCache = null;
    public BG_BuffCache BuffCache
    {
        set { mpBuffCache = value; }
        get { return mpBuffCache; }

    }

    public override bool InitSelfBodys(BattleSelfResult rBtResult, BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        return InitAllinceBodys(rBtResult.m_BattleAllianceSelfData, pBattleCache, pTeam, CampType.Friend);
    }

    public override bool InitEnemyBodys(BattleEnemyResult rBtResult, BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        // Only the ALNC client type and the alliance PVE logic type are handled; any other battle
        // type returns false and adds no bodies.
        if (rBtResult.m_BattleType == (byte)BATTLE_TYPE_CLIENT.ALNC)
        {
            return InitAllinceBodys(rBtResult.m_AllianceEnemyData, pBattleCache, pTeam, CampType.Enemy);
        }
        else if(rBtResult.m_BattleType==(byte)BattleLogicType.BT_LOGIC_ALLIANCEPVE)
        {
            return InitAlnBatMonsterBodys(rBtResult.m_AllianceEnemyData, pBattleCache, pTeam, CampType.Enemy);
        }
        return false;
    }

    private bool InitAlnBatMonsterBodys(BattleAllianceData allianData, BG_BattleCache pBattleCache, BG_BodyTeam pTeam, CampType eCamp)
    {
        return InitCommonMonsterBody( pBattleCache, pTeam);
    }
	
	private bool InitAllinceBodys(BattleAllianceData allianData, BG_BattleCache pBattleCache, BG_BodyTeam pTeam, CampType eCamp)
    {
        // Ship index i maps to slot aPos[i], so at most five ships are read. On the enemy side,
        // index 4 lands at 7 + 8 = 15.
        int[] aPos = new int[] { 1, 2, 3, 4, 7 };
		//ShipMemory
		for (int i = 0; i < aPos.Length; ++i)
		{	
			 // Indices whose bit is not set in m_ShipFlag are skipped before m_ShipMems is read.
			 if (!allianData.m_ShipFlag.IsSetBit(i))
			{
				continue;
			}

            AlnShipMemory alnShipMemory = allianData.m_ShipMems[i];
			if (alnShipMemory == null)
			{
				continue;
			}
			
			// Ships whose type is 0 or UInt32.MaxValue are skipped and get no body.
			if (alnShipMemory.m_ShipMemory.m_Type == 0 || alnShipMemory.m_ShipMemory.m_Type == UInt32.MaxValue)
			{
				continue;
			}
			
			ShipMemory shipMemory = alnShipMemory.m_ShipMemory;
			
			BG_PlayerBody pBody = new BG_PlayerBody();
			BG_PlayerBodyInit bodyInfo = new BG_PlayerBodyInit();
			bodyInfo.Clean();
			bodyInfo.mBuffCache = pBattleCache.GetBuffCache();
            bodyInfo.m_pTalent = alnShipMemory.m_TalentArchive;
			
			switch (eCamp)
			{
				case CampType.Friend:
					bodyInfo.m_Pos = aPos[i];
					break;
				case CampType.Enemy: 
					bodyInfo.m_Pos = aPos[i]+8;
					break;
				default:
					break;
			}
			// Every body built here is registered with main-ship team responsibility.
			bodyInfo.m_TeamRespon = (int)TeamRespon.TEAMRS_MAINSHIP;
			bodyInfo.m_pShipMemory = shipMemory;

            bodyInfo.mBuffCache = mpBuffCache;
            bodyInfo.m_pTalent = alnShipMemory.m_TalentArchive;
			
			pBody.Init(bodyInfo);
			pTeam.Add(pBody);
		}
		// Returns true even when every slot was skipped and no body was added.
		return true;
    }

    private uint m_Deploy;
    public override uint GetDeploy()
    {
        return m_Deploy;
    }
    /// <summary>
    /// The table row's ID is stored, not the argument; an unknown ID returns false and leaves the
    /// previous deploy unchanged.
    /// </summary>
    public bool SetDeploy(uint deployID)
    {
        MapDeployField mapDeployField = Table<MapDeployField>.GetField(deployID);
        if (mapDeployField == null)
        {
            return false;
        }
        m_Deploy = (uint)mapDeployField.ID;
        return true;
    }
}
