/*
 * Builds both sides of a battle and works out when each of them enters. InitSelfBodys and
 * InitEnemyBodys fill a BG_BodyTeam from player data, or from the monster team named by the deploy
 * table row. Each ship runs through BG_PropertyCalculater and Init before it is added.
 * GetPrepareTime then combines the lineup's per-position prepare and dependency times with the
 * speed bonuses from GetSpeedupAdd. The result is a waiting time and a ready time for each
 * occupied position. Subclasses supply the battle type, the deploy ID and the lineup, and may
 * replace the speed rule or the scene setup.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BG_BtEnvironment 
{
    /// <summary>
    /// Friend positions are slot indices 0 to 7; Enemy adds 8, giving 8 to 15, as
    /// InitCommonPlayerBodys applies.
    /// </summary>
    public enum CampType
    {
        Friend,
        Enemy,
        
    }

    public void FillScene( BG_BodyTeam pTeam, BG_BattleScene pScene )
    {
        FillSceneImp( pTeam, pScene );
    }

    public BG_BattleFactor GetFactor()
    {
        return m_Factor;
    }

    //初始化自己
    public virtual bool InitSelfBodys(BattleSelfResult rBtResult, BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        // In this base version the own side is built from player data as the Friend camp.
        return InitCommonPlayerBodys(rBtResult.m_PlayerData, pBattleCache, pTeam, CampType.Friend);
    }

    //初始化对手
    public virtual bool InitEnemyBodys(BattleEnemyResult rBtResult, BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        // Battle type 1 builds monsters from the deploy tables. Type 2 builds the opponent from
        // player data in the Enemy camp. Any other type returns false and adds no one.
        if (rBtResult.m_BattleType == 1)
        {
            return InitCommonMonsterBody(pBattleCache, pTeam);
        }
        else if (rBtResult.m_BattleType == 2)
        {
            return InitCommonPlayerBodys(rBtResult.m_EnemyData, pBattleCache, pTeam, CampType.Enemy);
        }
        return false;
    }

    public virtual uint GetBattleTime()
    {
        uint uDeploy = GetDeploy();
        // A missing deploy row yields 0.
        MapDeployField pMapDeployField = Table<MapDeployField>.GetField(uDeploy);
        if (pMapDeployField == null)
        {
            return 0;
        }
        return pMapDeployField.BattleTime;
    }

    public abstract byte GetBattleType();

    public abstract uint GetDeploy();

    /// <summary>
    /// Writes paOutTime and paReadyTime indexed by body position, so both arrays need at least 8
    /// entries; nOutCount and nReadyCount only limit the zeroing. Returns 8 on success. Returns 0
    /// when the lineup, lineup row 1 or the speed data is missing, and the first two of those leave
    /// the arrays untouched.
    /// </summary>
    public int GetPrepareTime( BG_BodyTeam pTeam, uint[] paOutTime, uint nOutCount, uint[] paReadyTime, uint nReadyCount )
    {
        DeployField pLineup = GetLineupInfo();
        if (pLineup == null)
        {
            Debug.LogError("Warning: BG_BtEnvironment::AddBodyPrepare AddBodyPrepare Error");
            return 0;
        }
        // Row 1 of DeployField is the lineup used for any team that contains a player body.
        DeployField pLineupPlayer = Table<DeployField>.GetField(1);
        if (pLineupPlayer == null)
        {
            Debug.LogError("Warning: BG_BtEnvironment::AddBodyPrepare AddBodyPrepare Error");
            return 0;
        }

        for( int i = 0; i < nOutCount; i++ )
        {
            paOutTime[i] = 0;
        }
        for ( int i = 0; i < nReadyCount; i++)
        {
            paReadyTime[i] = 0;
        }

        //取得增加的速度参数
        uint[] aSpeedAdd = new uint[ 8 ];
        // Both speed rules here return 8, so this return happens only for an override that returns
        // 0 or less.
        int aCount = GetSpeedupAdd( pTeam, aSpeedAdd, 8 );
        if( aCount <= 0 )
        {
            // 起码要获得速度增加数据。
            return 0;
        }

        //选择哪个队形决定进入时间。
        DeployField pThisLineup = pLineup;
        if( pTeam.IsPlayerTeam() )
        {
            // 只有玩家增加过进入时间。
            pThisLineup = pLineupPlayer;
        }
        
        //的到基础时间，递加。
        uint[] aBasePrepareTime = new uint[ 8 ];
        uint[] aBaseInTime = new uint[ 8 ];
        uint[] aHelpInTime = new uint[ 8 ];

        // Seeds each occupied position 0 to 7 with its own dependency time. Empty positions stay 0
        // and so never raise another position's time below.
        for( int i = 0; i < 8; i++ )
        {
            BG_CharacterBody pBody = pTeam.GetCharByPos( (uint)i );
            if( null == pBody )
            {
                continue;
            }
            aHelpInTime[i] = pThisLineup.m_uPreRelyTime[i];
        }
        
        //计算队形中的速度
        uint uTimeLineExc = GameConfigField.GetValue(GameConfigKeys.SpeedEnterTimeExchage);	//或得速度转换比率
        uint uPercMax = GameConfigField.GetValue(GameConfigKeys.SpeedTimeExchageMaxPercent);		// 该系数表示：玩家通过调整整体航速（也就是提升速度属性）－
        // 而使得进入时间的缩短的最大值。换言之，游戏＝最大＝进入时间。
        for( int i = 0; i < 8; i++ )
        {
            uint uBasePreTime = aHelpInTime[i];
            // Where IsRelayPos(i, j) holds, aHelpInTime[j] becomes j's own time plus the largest
            // accumulated time among its relays: the old largest is subtracted and the new one
            // added. Example: pos 0 has 100, pos 1 has 50 and IsRelayPos(0, 1) holds, so pos 1
            // becomes 50 - 0 + 100 = 150. A later pos 2 with 120 that also relays to 1 gives 150 -
            // 100 + 120 = 170. Updates from lower i are already part of uBasePreTime, so chains
            // running from lower to higher positions carry through in one pass.
            for( int j = 0; j < 8; j++ )
            {
                if( pThisLineup.IsRelayPos( (uint)i, (uint)j ) )
                {
                    if( uBasePreTime > aBaseInTime[j] )
                    {
                        //加上自己的时间，减去依赖的时间。
                        aHelpInTime[j] -= aBaseInTime[j];
                        aBaseInTime[j] = uBasePreTime;
                        aHelpInTime[j] += uBasePreTime;
                    }
                }
            }
            int iInTime = (int)pThisLineup.m_uPrepareTime[i];

            //速度的加入
            uint uSpeed = uTimeLineExc * aSpeedAdd[i]; //系数//每1点带来的冲锋时间偏移

            // uSpeed is a reduction in thousandths, capped at uPercMax. Example: prepare time
            // 2000, exchange rate 5 and speed bonus 20 give 100, so 2000 - 2000 * 100 / 1000 =
            // 1800 when the cap is at least 100.
            if (uSpeed > uPercMax)
            {
                uSpeed = uPercMax;
            }

            iInTime -= iInTime * (int)uSpeed / 1000;	// 是 /1000。

            // A reduction of 1000 or more would make the time negative, so it is clamped to 0.
            if( iInTime < 0 )
            {
                iInTime = 0;
            }

            aBasePrepareTime[i] = (uint)iInTime;
        }

        //对每个队员乘坐修改。
        foreach( KeyValuePair<uint, BG_CharacterBody> it in pTeam )
        {
            BG_CharacterBody pBody = it.Value;
            if( null == pBody )
            {
                continue;
            }
            uint nPos = pBody.GetPos(  );
            // Bodies with position uint.MaxValue get no entry.
            if( nPos == uint.MaxValue )
            {
                continue;
            }
            Validatable.Assert( nPos < 8 );
            // Removing the position's own dependency time leaves only the largest relayed time,
            // e.g. 170 - 50 = 120 in the example above. The ready time adds the speed-reduced
            // prepare time to that.
            uint aHelpTime = aHelpInTime[nPos] - pThisLineup.m_uPreRelyTime[nPos];
            uint aReadyTime = aHelpTime + aBasePrepareTime[nPos];
            paOutTime[nPos] = aHelpTime;
            paReadyTime[nPos] = aReadyTime;
        }
        return 8;
    }

    // 子類實例覆蓋 或 使用一個默認實現
    public virtual int GetSpeedupAdd( BG_BodyTeam pTeam, uint[] pSpeedAddArray, uint nArrayCount )
    {
        // Default rule: each player or troop body keeps its own bonus.
        return GetSpeedupAddSingleDiff( pTeam, pSpeedAddArray, nArrayCount );
    }

    // 子類實例覆蓋
    public virtual DeployField GetLineupInfo()
    {
        // The base returns null, which makes GetPrepareTime return 0.
        return null;
    }

    // 子類實例覆蓋
    protected virtual void FillSceneImp( BG_BodyTeam pTeam, BG_BattleScene pScene )
    {
        // The default scene setup only sets flag bit 0.
        pScene.m_Flag.SetBit(0, true);
    }

    /// <summary>
    /// Writes a bonus for each of positions 0 to 7 that holds a player or troop body, so the array
    /// needs 8 entries. Monsters and empty positions keep whatever the caller set. Returns 8
    /// regardless of nArrayCount.
    /// </summary>
    protected int GetSpeedupAddSingleDiff( BG_BodyTeam pTeam, uint[] pSpeedAddArray, uint nArrayCount )
    {
        //计算增加的速度
        for( int i = 0; i < 8; i++ )
        {
            BG_CharacterBody pBody = pTeam.GetCharByPos( (uint)i );
            if( null == pBody )
            {
                continue;
            }
            if( BG_BodyType.eBODY_PlAYER == pBody.GetBodyType() )
            {
                //主船需要计算速度。
                int iCurrSpeed = pBody.GetPropertySpeed();
                uint uID = pBody.GetDataID();
                LeadShipField pExcel = Table<LeadShipField>.GetField( uID );
                // A player ship gains only the speed above its LeadShipField row's mSpeed, and
                // never below 0, so speed 130 against 100 gives 30. With no row, its entry is not
                // written.
                if( null != pExcel )
                {
                    int iThisSpeed = pExcel.mSpeed;
                    //玩家速度减去默认主船速度
                    int iAdd = iCurrSpeed - iThisSpeed;
                    if( iAdd < 0 )
                    {
                        iAdd = 0;
                    }
                    pSpeedAddArray[i] = (uint)iAdd;
                }
            }
            if( BG_BodyType.eBODY_TROOP == pBody.GetBodyType() )
            {
                //加了之后减少进入时间。
                int iSpeed = pBody.GetPropertySpeed();
                // Troops are measured against 0, so their whole non-negative speed counts.
                int iThisSpeed = 0;
                int iAdd = iSpeed - iThisSpeed;
                if( iAdd < 0 )
                {
                    iAdd = 0;
                }
                pSpeedAddArray[i] = (uint)iAdd;
            }
        }
        return 8;
    }

    /// <summary>
    /// Gives all eight positions the same reduction: the player ship's excess speed, when that is
    /// positive. With no excess, only the player's own entry (0) is written. If several player
    /// bodies exist, the last one with a table row decides.
    /// </summary>
    protected int GetSpeedupAddMutiAsShip( BG_BodyTeam pTeam, uint[] pSpeedAddArray, uint nArrayCount )
    {
        int iSubSpeed = 0;
        for( int i = 0; i < 8; i++ )
        {
            BG_CharacterBody pBody = pTeam.GetCharByPos( (uint)i );
            if( null != pBody && BG_BodyType.eBODY_PlAYER == pBody.GetBodyType() )
            {
                //主船需要计算速度。
                int iCurrSpeed = pBody.GetPropertySpeed();
                uint uID = pBody.GetDataID();
                LeadShipField pExcel = Table<LeadShipField>.GetField( uID );
                if( null != pExcel )
                {
                    int iThisSpeed = pExcel.mSpeed;
                    // 玩家速度减去默认主船速度
                    iSubSpeed = iCurrSpeed - iThisSpeed;
                    if( iSubSpeed < 0 )
                    {
                        iSubSpeed = 0;
                    }

                    pSpeedAddArray[i] = (uint)iSubSpeed;
                }
            }
        }

        // 激活速度如方阵调整
        if( 0 < iSubSpeed )
        {
            for( int i = 0; i < 8; ++i )
            {
                pSpeedAddArray[i] = (uint)iSubSpeed;
            }
        }

        return 8;
    }

    /// <summary>
    /// Returns false only when the deploy row or the monster team row is missing. A monster whose
    /// property calculation or Init fails is skipped, so true can come back with no monster added.
    /// </summary>
    protected bool InitCommonMonsterBody(BG_BattleCache pBattleCache, BG_BodyTeam pTeam)
    {
        uint uDeploy = GetDeploy();
        MapDeployField pMapDeployField = Table<MapDeployField>.GetField(uDeploy);
        if (pMapDeployField == null)
        {
            return false;
        }
        MonsterTeamField pMonsterTeamField = Table<MonsterTeamField>.GetField(pMapDeployField.MonsterTeamID);
        if (pMonsterTeamField == null)
        {
            return false;
        }
        
        BG_MonsterPropEnvironmentFactor pEnvironmentFactor = new BG_MonsterPropEnvironmentFactor();
        BG_MonsterSelfPropFactor pSelfFactor = new BG_MonsterSelfPropFactor();
        BG_PropertyBodyInfo pPropBodyInfo = new BG_PropertyBodyInfo();
        BG_PropertyFactorSet pPropBodyFactor = new BG_PropertyFactorSet();
        BG_PropertyCalculater pPropCalculaer = new BG_PropertyCalculater();
        
        //在这里初始化Memory
        for (int i = 0; i < 8; ++i)
        {
            uint uShipID = (uint)pMonsterTeamField.MonsterIDs[i];
            // IDs 0 and uint.MaxValue mark an empty slot.
            if (uShipID == uint.MaxValue || uShipID == 0)
                continue;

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
            //怪物不会考虑前后队排序。
            uint uPos = (uint)(i + 8);

            BG_MonsterBodyInit pBodyInit = new BG_MonsterBodyInit();
            pBodyInit.Clean();
            // Each monster gets its own ShipMemory, whose m_Prop receives the calculated
            // properties.
            ShipMemory pMemory = new ShipMemory();

            // Monsters sit on the enemy side at slot i plus 8, with team responsibility 1.
            pBodyInit.m_Pos = (int)uPos;
            pBodyInit.m_TeamRespon = 1;
            
            pMemory.Clear();
            pMemory.m_Type = uShipID;
            // The factor objects are shared across slots and set again before every calculation.
            pEnvironmentFactor.SetDeployID(uDeploy);
            pSelfFactor.SetID(uShipID);
            //set info
            pPropBodyInfo.m_Pos = (byte)uPos;
            pPropBodyFactor.SetFactor(pPropBodyInfo, pSelfFactor, pEnvironmentFactor, null);

            bool bRet = pPropCalculaer.CalProperty(pPropBodyFactor, pMemory.m_Prop);
            //出错，不添船。
            if (!bRet)
            {
                continue;
            }
            pBodyInit.m_pShipMemory = pMemory;
            pBodyInit.mBuffCache = pBattleCache.GetBuffCache();

            bRet = pMonsterBody.Init(pBodyInit);
            //出错，不添船。
            if (!bRet)
            {
                continue;
            }

            pTeam.Add(pBody);
        }
        return true;
    }

    /// <summary>
    /// Builds the main ship first at mMainShipIndex, then each troop slot. If the main ship's Init
    /// fails, nothing is added and false is returned; a failing troop is only skipped.
    /// </summary>
    protected bool InitCommonPlayerBodys(BattlePlayerData pBattleData, BG_BattleCache pBattleCache, BG_BodyTeam pTeam, CampType eCamp)
    {
        PlayerTeamData pTeamData = pBattleData.mTeamData;
        ShipMemory pPlayerTroopMemory = pBattleData.mShipMemory;
        TroopPropFactorData pFactorData = pBattleData.mTroopFactor;
        
        uint nAppearCppID = pTeamData.mMainShipIndex;
        BG_CharacterBody pBody = new BG_PlayerBody();
        BG_PlayerBody pPlayerBody = pBody as BG_PlayerBody;

        BG_PlayerBodyInit pBodyInit = new BG_PlayerBodyInit();
        pBodyInit.Clean();

        // The Enemy camp shifts the slot by 8, so both sides share one position space.
        switch (eCamp)
        {
            case CampType.Friend:
                pBodyInit.m_Pos = (int)nAppearCppID;
                break;
            case CampType.Enemy:
                pBodyInit.m_Pos = (int)nAppearCppID + 8;
                break;
            default:
                break;
        }
        pBodyInit.m_TeamRespon = 0;//主船负责
        // The main ship takes its memory straight from the battle data, with no property
        // calculation here.
        pBodyInit.m_pShipMemory = pPlayerTroopMemory;
        pBodyInit.mBuffCache = pBattleCache.GetBuffCache();
        pBodyInit.m_pTalent = pBattleData.mTalentData;
        //初始化主船
        bool bRet = pPlayerBody.Init(pBodyInit);
        if (!bRet)
        {
            Debug.LogError("Warning: BG_BtEnvironment::InitCommonPlayerBodys Init Main Ship Error, GUID=" + Player.PlayerBase.muGUID);
            return false;
        }
        pTeam.Add(pBody);

        BG_TroopBodyInit pTroopBodyInit = new BG_TroopBodyInit();
        // One ShipMemory and one init object serve every troop; both are cleared and refilled for
        // each slot before Init.
        ShipMemory pShipMemory = new ShipMemory();
        pTroopBodyInit.m_pShipMemory = pShipMemory;
        pTroopBodyInit.mBuffCache = pBattleCache.GetBuffCache();

        BG_PlayerPropEnvironmentFactor pEnvironmentFactor = new BG_PlayerPropEnvironmentFactor();
        BG_TroopSelfPropFactor pSelfFactor = new BG_TroopSelfPropFactor();
        BG_TroopPropFactor pTroopFactor = new BG_TroopPropFactor();
        pTroopFactor.SetFactorData(pFactorData);
        pTroopFactor.SetTalentData(pBattleData.mTalentData);


        BG_PropertyBodyInfo pPropBodyInfo = new BG_PropertyBodyInfo();
        BG_PropertyFactorSet pPropBodyFactor = new BG_PropertyFactorSet();
        BG_PropertyCalculater pPropCalculaer = new BG_PropertyCalculater();
        for( int i = 0; i < 8; ++i )
        {
            // The main ship's slot is skipped because that ship was added above.
            if( i == nAppearCppID )
            {
                continue;
            }
            uint uShipID = pTeamData.Troop[i];
            if( uShipID == uint.MaxValue )
            {
                continue;
            }
            uint hShip = (uint)uShipID;
            // uint.MaxValue and 0 both mean an empty troop slot.
            if( hShip == uint.MaxValue || hShip == 0)
            {
                continue;
            }
            pBody = new BG_TroopBody();
            Validatable.Assert( null != pBody );
            BG_TroopBody pTroopBody = pBody as BG_TroopBody;
            if( null == pTroopBody )
            {
                continue;
            }

            pTroopBodyInit.Clean();

            switch (eCamp)
            {
                case CampType.Friend:
                    pTroopBodyInit.m_Pos = i;
                    break;
                case CampType.Enemy:
                    pTroopBodyInit.m_Pos = i + 8;
                    break;
                default:
                    break;
            }
            pTroopBodyInit.m_TeamRespon = 1;
            pTroopBodyInit.mTalentData = pBattleData.mTalentData;
            
            pShipMemory.Clear();
            pShipMemory.m_Type = uShipID;

            // Environment factors come from the deploy ID and the battle data's troop factor data,
            // and are set again for every troop.
            pEnvironmentFactor.SetDeployID(GetDeploy());
            pEnvironmentFactor.SetFubenBuff(pFactorData.m_FubenBuff);
            pEnvironmentFactor.SetAllBatStar(pFactorData.m_nStarID);
            pEnvironmentFactor.SetAlliancePropExp(pFactorData.m_ExpList);
            pEnvironmentFactor.SetTopLvList(pFactorData.m_TopLvList);

            pSelfFactor.SetID(uShipID);
            pTroopFactor.SetTroopID(uShipID);
            pTroopFactor.SetTopLvData(pBattleData.mTroopTopLvDta.GetTopLvData(i));

            //set info
            pPropBodyInfo.m_Pos = (byte)i;

            pPropBodyFactor.SetFactor(pPropBodyInfo, pSelfFactor, pEnvironmentFactor, pTroopFactor);
                
            bRet = pPropCalculaer.CalProperty( pPropBodyFactor, pShipMemory.m_Prop );
            //出错，不添船。
            if( !bRet )
            {
                continue;
            }

            pTroopBodyInit.m_pShipMemory = pShipMemory;
            pTroopBodyInit.mBuffCache = pBattleCache.GetBuffCache();

            bRet = pTroopBody.Init( pTroopBodyInit );
            
            //出错，不添船。
            if( !bRet )
            {
                continue;
            }

            pTeam.Add( pBody );
        }

        // Returns true even when no troop could be added.
        return true;
    }

    // 遊戲內容
    private BG_BattleFactor m_Factor = new BG_BattleFactor();
}
