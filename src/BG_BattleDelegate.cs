/*
 * Runs one battle calculation from a received packet. BattleDispose first stores the player's data
 * on the shared battle manager, then fills the client balance from the packet and from the deploy
 * and monster-team tables. It then picks one of four runners by the enemy battle type. Each runner
 * clears the shared BG_BattleRand, seeds it from the packet, sets the balance type and builds an
 * environment. It then calls the manager's CaculateFrame and stores the new valuate back on the
 * manager. The manager is fetched once, when the delegate is constructed, and every call
 * afterwards reuses it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 战斗模块播放
/// <remarks>
/// 播放战斗，初始化战斗平衡数据，包括逻辑与客户端
/// 战斗模块的对其他模块开放的接口，对内部的接口屏蔽，通过播放战斗BattleDispose(...)方法进行播放
/// </remarks>
/// </summary>
public class BG_BattleDelegate
{
    /// <summary>
    /// Evaluated by the field initializer, so the module manager must already hold a battle manager
    /// when a delegate is created; later calls keep using this one reference.
    /// </summary>
    private BG_BattleManager m_pBattleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();

    public BG_BattleDelegate()
    {
    }

    public void BattleDispose(BattleDataPacket pPacket, BG_BattleBalance balance, BattleBalance cBalance)
    {
        // Set before InitClientBalance and the runners, so anything they reach through the manager
        // already sees this battle's player data.
        m_pBattleMgr.PlayerData = pPacket.m_SelfData.m_PlayerData;

        // Must run before the dispatch: for PVE and alliance-fuben battles it replaces
        // pPacket.m_EnemyData.m_EnemyData with a fresh BattlePlayerData holding the monster team,
        // and the runners pass that enemy data on to CaculateFrame.
        InitClientBalance(pPacket, cBalance);

        BATTLE_TYPE_CLIENT eType = pPacket.m_EnemyData.BattleType;

        // There is no default case, so any other battle type only fills the client balance; no
        // battle is calculated and the manager keeps its previous Valuate.
        switch (eType)
        {
            case BATTLE_TYPE_CLIENT.PVE:
                PveBattle(pPacket, balance, cBalance);
                break;
            case BATTLE_TYPE_CLIENT.PVP:
                PvpBattle(pPacket, balance, cBalance);
                break;
            case BATTLE_TYPE_CLIENT.ALNC:
            case BATTLE_TYPE_CLIENT.ALNPVE:
                AllianceBattle(pPacket, balance, cBalance);
                break;
            case BATTLE_TYPE_CLIENT.ALLIANCE_FUBEN:
                AllanceFubenBattle(pPacket, balance, cBalance);
                break;
        }
    }

    /// <summary>
    /// 设置客户端战斗平衡数据
    /// <remarks>
    /// 构建客户端战斗平衡数据
    /// </remarks>
    /// </summary>
    private void InitClientBalance(BattleDataPacket pPacket, BattleBalance cBalance)
    {
        // This is a static assignment, so the logic type stays in effect for all BattleManager
        // code until the next packet is processed.
        BattleManager.BattleLogicType = pPacket.LogicType;

        cBalance.mScene.mDeployID = pPacket.m_DeployID;
        cBalance.mScene.mFlag = 1;

        // Array.CopyTo throws if mTeamDataID is shorter than the troop array, so the client array
        // must be at least as long as Troop.
        pPacket.m_SelfData.m_PlayerData.mTeamData.Troop.CopyTo(cBalance.mBody.mTeamDataID, 0);
        cBalance.mBody.mTeamShipIndex = pPacket.m_SelfData.m_PlayerData.mTeamData.mMainShipIndex;

        for (int i = 0; i < cBalance.mBody.mTeamDataID.Length; i++)
        {
            if (i == cBalance.mBody.mTeamShipIndex)
                continue;

            if ((cBalance.mBody.mTeamDataID[i] == uint.MaxValue)
                || (cBalance.mBody.mTeamDataID[i] == 0))
                continue;
        }

        // Runs after the copy, so the main-ship slot ends up holding the ship memory's type
        // instead of the troop entry. For example, with mMainShipIndex 2, slot 2 is replaced and
        // the other slots keep the copied troop values.
        cBalance.mBody.mTeamDataID[cBalance.mBody.mTeamShipIndex] = pPacket.m_SelfData.m_PlayerData.mShipMemory.m_Type;

        // PVE enemies are not taken from the packet. The enemy team is rebuilt from the deploy's
        // monster team, and Troop must be at least as long as MonsterIDs or the indexer throws.
        if (pPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE)
        {
            pPacket.m_EnemyData.m_EnemyData = new BattlePlayerData();
            MapDeployField fiMapDeploy = Table<MapDeployField>.GetField(pPacket.m_DeployID);
            MonsterTeamField fiMonsterTeam = Table<MonsterTeamField>.GetField(fiMapDeploy.MonsterTeamID);

            for (int i = 0; i < fiMonsterTeam.MonsterIDs.Length; i++)
            {
                pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop[i] = (uint)fiMonsterTeam.MonsterIDs[i];
            }

            pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop.CopyTo(cBalance.mBody.mEnemyDataID, 0);
        }
        else if (pPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP)
        {
            // The copy happens before the next line writes the ship type, so mEnemyDataID keeps
            // the original troop value at the main-ship slot; only the packet's team array
            // receives the ship type.
            pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop.CopyTo(cBalance.mBody.mEnemyDataID, 0);
            cBalance.mBody.mEnemyShipIndex = pPacket.m_EnemyData.m_EnemyData.mTeamData.mMainShipIndex;
            pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop[pPacket.m_EnemyData.m_EnemyData.mTeamData.mMainShipIndex] = pPacket.m_EnemyData.m_EnemyData.mShipMemory.m_Type;
        }

        // This chain is separate from the one above and tests the logic type first, so a
        // star-capture or alliance logic type overrides the battle-type branches further down.
        if (pPacket.LogicType == BattleLogicType.BT_STAR_CAPTURE)
        {
            if (pPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP)
            {
                // Star capture gives 1 for a PVP enemy and 0 for everything else.
                cBalance.mBattleType = 1;
                cBalance.mEnemyType = BATTLE_TYPE_CLIENT.PVP;
            }
            else
            {
                cBalance.mBattleType = 0;
                cBalance.mEnemyType = BATTLE_TYPE_CLIENT.PVE;
            }
        }
        else if (pPacket.LogicType == BattleLogicType.BT_ALLIANCE)
        {
            // Alliance battles always use 3. A positive mnMonsterTeamID means the defenders are
            // monsters, and their ids seed the enemy slots before the alliance ships below
            // overwrite some of them.
            cBalance.mBattleType = 3;
            if (pPacket.m_EnemyData.m_AllianceEnemyData.mnMonsterTeamID > 0)       //怪物防守车队
            {
                cBalance.mEnemyType = BATTLE_TYPE_CLIENT.ALNPVE;
                MonsterTeamField fiMonsterTeam = Table<MonsterTeamField>.GetField(pPacket.m_EnemyData.m_AllianceEnemyData.mnMonsterTeamID);

                // Reads exactly eight ids, so the monster team row must hold at least eight
                // entries and mEnemyDataID at least eight slots.
                for (int i = 0; i < 8; i++)
                {
                    cBalance.mBody.mEnemyDataID[i] = (uint)fiMonsterTeam.MonsterIDs[i];
                }
            }
            else
            {
                cBalance.mEnemyType = BATTLE_TYPE_CLIENT.ALNC;
            }

            // Maps the five alliance ship slots to fight positions: slot 0 to 1, 1 to 2, 2 to 3, 3
            // to 4 and 4 to 7. No other position is written by these loops.
            int[] anPos2FightIndex = new int[5] { 1, 2, 3, 4, 7 };

            //傭兵
            for (int i = 0; i < 5; i++)
            {
                AlnShipMemory pShipMem = pPacket.m_SelfData.m_BattleAllianceSelfData.m_ShipMems[i];
                // An empty slot leaves its fight position as it was, which is the copied team
                // value or, for the enemy, the monster id set above.
                if(pShipMem == null)
                    continue;

                cBalance.mBody.mTeamDataID[anPos2FightIndex[i]] = pShipMem.m_ShipMemory.m_Type;
            }

            //敌对军团车队
            for (int i = 0; i < 5; i++)
            {
                AlnShipMemory pShipMem = pPacket.m_EnemyData.m_AllianceEnemyData.m_ShipMems[i];
                if (pShipMem == null)
                    continue;

                cBalance.mBody.mEnemyDataID[anPos2FightIndex[i]] = pShipMem.m_ShipMemory.m_Type;
            }

        }
        else if (pPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.ALLIANCE_FUBEN)
        {
            pPacket.m_EnemyData.m_EnemyData = new BattlePlayerData();
            MapDeployField fiMapDeploy = Table<MapDeployField>.GetField(pPacket.m_DeployID);
            MonsterTeamField fiMonsterTeam = Table<MonsterTeamField>.GetField(fiMapDeploy.MonsterTeamID);

            for (int i = 0; i < fiMonsterTeam.MonsterIDs.Length; i++)
            {
                pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop[i] = (uint)fiMonsterTeam.MonsterIDs[i];
            }

            pPacket.m_EnemyData.m_EnemyData.mTeamData.Troop.CopyTo(cBalance.mBody.mEnemyDataID, 0);
        }
        else if (pPacket.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVP)
        {
            // A plain PVP battle, outside star capture, uses 2.
            cBalance.mBattleType = 2;
            cBalance.mEnemyType = BATTLE_TYPE_CLIENT.PVP;
        }
        else
        {
            cBalance.mBattleType = 0;
            cBalance.mEnemyType = BATTLE_TYPE_CLIENT.PVE;
        }

    }

    /// <summary>
    /// pve战斗播放
    /// <remarks>
    /// 初始化pve战斗平衡对象，播放战斗
    /// </remarks>
    /// </summary>
    private uint PveBattle(BattleDataPacket pPacket, BG_BattleBalance bgBalance, BattleBalance cBalance)
    {
        uint nDeployID = pPacket.m_DeployID;

        // Clearing and then reseeding before any calculation makes the run start from the packet's
        // seed rather than from generator state left by a previous battle.
        BG_BattleRand.Instance.Clear();
        BG_BattleRand.Instance.SetRandSeed(pPacket.mRandSeed);

        // bgBalance already has this type, so the cast only renames the reference.
        BG_BattleBalance balance = (BG_BattleBalance)bgBalance;
        balance.CurrentBattleType = BG_BattleBalance.BalanceType.PVE;

        BG_PveBtEnvironment env = new BG_PveBtEnvironment();
        env.SetDeploy(nDeployID);

        BG_BattleValuate valuate = new BG_BattleValuate();

        // CaculateFrame receives the server balance, the client balance, the environment, an empty
        // valuate and both sides' data. The valuate is handed to the manager only after this call
        // returns.
        m_pBattleMgr.CaculateFrame(balance, cBalance, env, valuate, pPacket.m_SelfData, pPacket.m_EnemyData);

        m_pBattleMgr.Valuate = valuate;

        // Every runner returns 1, and BattleDispose ignores the value.
        return 1;
    }

    /// <summary>
    /// pvp播放
    /// <remarks>
    /// 初始化战斗平衡对象，播放战斗
    /// </remarks>
    /// </summary>
    private uint PvpBattle(BattleDataPacket pPacket, BG_BattleBalance balance, BattleBalance cBalance)
    {
        uint nDeployID = pPacket.m_DeployID;

        balance.CurrentBattleType = BG_BattleBalance.BalanceType.PVP;

        BG_BattleRand.Instance.Clear();
        BG_BattleRand.Instance.SetRandSeed(pPacket.mRandSeed);

        BG_PvpBtEnvironment env = new BG_PvpBtEnvironment();
        env.SetDeploy(nDeployID);
        env.SetLogicType(pPacket.LogicType);

        // These read pPacket.m_EnemyData.m_EnemyData directly, so a PVP packet must arrive with
        // enemy player data. Only PVE and alliance fuben create it in InitClientBalance.
        env.EnemyMemory = pPacket.m_EnemyData.m_EnemyData.mShipMemory;
        env.EnemyTeamData = pPacket.m_EnemyData.m_EnemyData.mTeamData;
        env.TroopFactor = pPacket.m_EnemyData.m_EnemyData.mTroopFactor;
        env.TalnetData = pPacket.m_EnemyData.m_EnemyData.mTalentData;
        
        // The environment shares the manager's buff cache instead of creating its own.
        env.BuffCache = m_pBattleMgr.BuffCache;

        BG_BattleValuate valuate = new BG_BattleValuate();

        m_pBattleMgr.CaculateFrame(balance, cBalance, env, valuate, pPacket.m_SelfData, pPacket.m_EnemyData);

        m_pBattleMgr.Valuate = valuate;
        return 1;
    }

    private uint AllianceBattle(BattleDataPacket pPacket, BG_BattleBalance balance, BattleBalance cBalance)
    {
        uint nDeployID = pPacket.m_DeployID;

        balance.CurrentBattleType = BG_BattleBalance.BalanceType.Alliance;

        BG_BattleRand.Instance.Clear();
        BG_BattleRand.Instance.SetRandSeed(pPacket.mRandSeed);

        BG_AllianceBtEnvironment env = new BG_AllianceBtEnvironment();

        // Alliance enemy data comes from m_AllianceEnemyData, the same source InitClientBalance
        // used to fill the enemy fight positions.
        env.EnemyData = pPacket.m_EnemyData.m_AllianceEnemyData;
        env.BuffCache = m_pBattleMgr.BuffCache;

        env.SetDeploy(nDeployID);

        BG_BattleValuate valuate = new BG_BattleValuate();

        m_pBattleMgr.CaculateFrame(balance, cBalance, env, valuate, pPacket.m_SelfData, pPacket.m_EnemyData);

        m_pBattleMgr.Valuate = valuate;
        return 1;
    }

    /// <summary>
    /// pve战斗播放
    /// <remarks>
    /// 初始化pve战斗平衡对象，播放战斗
    /// </remarks>
    /// </summary>
    private uint AllanceFubenBattle(BattleDataPacket pPacket, BG_BattleBalance bgBalance, BattleBalance cBalance)
    {
        uint nDeployID = pPacket.m_DeployID;

        BG_BattleRand.Instance.Clear();
        BG_BattleRand.Instance.SetRandSeed(pPacket.mRandSeed);

        BG_BattleBalance balance = (BG_BattleBalance)bgBalance;
        balance.CurrentBattleType = BG_BattleBalance.BalanceType.AllianceFuben;

        BG_AllanceFubenBtEnvironment env = new BG_AllanceFubenBtEnvironment();
        env.SetDeploy(nDeployID);
        // Alliance fuben is the only runner that passes the enemy's mHp into its environment.
        env.Hp = pPacket.m_EnemyData.mHp;

        BG_BattleValuate valuate = new BG_BattleValuate();

        m_pBattleMgr.CaculateFrame(balance, cBalance, env, valuate, pPacket.m_SelfData, pPacket.m_EnemyData);

        m_pBattleMgr.Valuate = valuate;

        return 1;
    }
}
