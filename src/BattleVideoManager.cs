/// <summary>
/// Replays a recorded PvP battle. InitBatVideoData fills a BattleDataPacket's self and enemy
/// results from the attacker and defender memories. PlayBatVideo then regenerates the balance from
/// that packet, feeds the battle statistics and starts the battle. InitSelfData and InitOtherData
/// assign the same fields: main ship, main ship index, eight troop IDs, troop factors, talent and
/// strengthen data. They differ only in the result type and in the self side's m_BattleType of 1.
/// The packet must be initialised before PlayBatVideo, which reads m_SelfData or m_EnemyData.
/// </summary>
public class BattleVideoManager
{
    public static void InitBatVideoData(BattleDataPacket bdp, PvpBattleMemory rAttData, PvpBattleMemory rDefData)
    {
        // Existing result objects are reused and only missing ones are created; the Init methods
        // below then give both a new BattlePlayerData.
        if (bdp.m_SelfData == null)
        {
            bdp.m_SelfData = new BattleSelfResult();
        }
        if (bdp.m_EnemyData == null)
        {
            bdp.m_EnemyData = new BattleEnemyResult();
        }

        InitSelfData(bdp.m_SelfData, rAttData);
        InitOtherData(bdp.m_EnemyData, rDefData);
    }


    public static void PlayBatVideo(BattleDataPacket bdp, bool bSwap,bool bWin,BattleCommond Cmd)
    {
        BG_BattleManager bm = BG_GameLogicModuleManager.GetInstance().GetBattleManager();

        // The manager is cleaned first, before the new balance and statistics for this replay are
        // set up.
        bm.Clean();

        BG_BattleBalance balance;
        BattleBalance oldbattlebalance;
        // GenerateBalance yields a new-style balance, used here for the record's effects and end
        // time, and an older BattleBalance stored as BattleManager.Balance.
        BG_BattleGenerator.GenerateBalance(bdp,out balance, out oldbattlebalance);
        BattleManager.Balance = oldbattlebalance;

        // With bSwap the statistics use the enemy's team and enemy-side effect analysis, otherwise
        // the player's. The length passed is the BG_Time of the record's last effect, truncated to
        // int.
        if (bSwap)
        {
            BattleManager.mBattleStatistic.Init(bdp.m_EnemyData.m_EnemyData.mTeamData, (int)balance.m_Record.LastEffect.BG_Time);
            BattleManager.mBattleStatistic.AnalysEffectsEnemy(balance.m_Record.Effects);
        }
        else
        {
            BattleManager.mBattleStatistic.Init(bdp.m_SelfData.m_PlayerData.mTeamData, (int)balance.m_Record.LastEffect.BG_Time);
            BattleManager.mBattleStatistic.AnalysEffects(balance.m_Record.Effects);
        }
        // SwapAttacker runs only after the statistics have been initialised from the packet sides
        // chosen above.
        if (bSwap)
        {
            BattleManager.SwapAttacker();
        }
        BattleManager.Drops.Clear();
        BattleManager.BattleWin = bWin;

        // Drops are cleared and the win flag is set before BattleStart, so the started battle sees
        // an empty drop list and the given result.
        BattleDelegate.BattleStart(Cmd);
    }

    public static void InitSelfData(BattleSelfResult Self, PvpBattleMemory pvpData)
    {
        Self.m_PlayerData = new BattlePlayerData();
        Self.m_BattleType = 1;
        Self.m_PlayerData.mShipMemory = pvpData.mMainShip;

        Self.m_PlayerData.mTeamData.mMainShipIndex = pvpData.mBodys.m_MainShipIndex;
        // Exactly eight slots are read from m_EnemyDataID into Troop; both arrays need at least
        // eight entries, or this throws IndexOutOfRangeException.
        for (int i = 0; i < 8; ++i)
        {
            Self.m_PlayerData.mTeamData.Troop[i] = pvpData.mBodys.m_EnemyDataID[i];
        }


        Self.m_PlayerData.mTroopFactor = new TroopPropFactorData();
        Self.m_PlayerData.mTroopFactor.m_FubenBuff = pvpData.mBodys.mTroopAttData.m_FubenBuff;
        Self.m_PlayerData.mTroopFactor.mCommander = new CommanderArchive();
        Self.m_PlayerData.mTroopFactor.mCommander = pvpData.mBodys.mTroopAttData.mCommander;
        Self.m_PlayerData.mTroopFactor.m_nStarID = pvpData.mBodys.mTroopAttData.m_nStarID;
        Self.m_PlayerData.mTroopFactor.mEquipList = pvpData.mBodys.mTroopAttData.mEquipList;
        Self.m_PlayerData.mTroopFactor.m_ExpList = pvpData.mBodys.mTroopAttData.m_ExpList;
        Self.m_PlayerData.mTroopFactor.m_TopLvList = pvpData.mBodys.mTroopAttData.m_TopLvList;
        Self.m_PlayerData.mTalentData = pvpData.mTalent;
        Self.m_PlayerData.mTroopTopLvDta = pvpData.mBodys.mTroopStrengthen;
    }

    public static void InitOtherData(BattleEnemyResult Enemy, PvpBattleMemory pvpData)
    {
        Enemy.m_EnemyData = new BattlePlayerData();

        Enemy.m_EnemyData.mShipMemory = pvpData.mMainShip;

        // Unlike InitSelfData, this leaves m_BattleType on the enemy result untouched.
        Enemy.m_EnemyData.mTeamData.mMainShipIndex = pvpData.mBodys.m_MainShipIndex;
        Enemy.m_EnemyData.mTroopFactor = new TroopPropFactorData();
        Enemy.m_EnemyData.mTroopFactor.m_FubenBuff = pvpData.mBodys.mTroopAttData.m_FubenBuff;
        Enemy.m_EnemyData.mTroopFactor.mCommander = new CommanderArchive();
        Enemy.m_EnemyData.mTroopFactor.mCommander = pvpData.mBodys.mTroopAttData.mCommander;
        Enemy.m_EnemyData.mTroopFactor.m_nStarID = pvpData.mBodys.mTroopAttData.m_nStarID;
        Enemy.m_EnemyData.mTroopFactor.mEquipList = pvpData.mBodys.mTroopAttData.mEquipList;
        Enemy.m_EnemyData.mTroopFactor.m_ExpList = pvpData.mBodys.mTroopAttData.m_ExpList;
        Enemy.m_EnemyData.mTroopFactor.m_TopLvList = pvpData.mBodys.mTroopAttData.m_TopLvList;
        // Same eight-slot transfer as in InitSelfData, with the same eight-entry requirement on
        // both arrays.
        for (int i = 0; i < 8; ++i)
        {
            Enemy.m_EnemyData.mTeamData.Troop[i] = pvpData.mBodys.m_EnemyDataID[i];
        }
        Enemy.m_EnemyData.mTalentData = pvpData.mTalent;
        Enemy.m_EnemyData.mTroopTopLvDta = pvpData.mBodys.mTroopStrengthen;
    }
}
