/*
 * Fills one row of the battle-record list and replays the battle that row holds. InitData stores a
 * slot index and a record kind, then fills the time, description and rank labels from that slot.
 * Kind 0 reads BattleRecordOperator.BtArenaRecord and any other kind reads BtMiningRecord. The
 * replay button, wired in Start, reads the same slot again when clicked. It builds a
 * BattleDataPacket from the record's attacker and defender snapshots, picks the win flag and
 * whether sides are swapped, and BattleStart hands the result to the battle manager. InitData must
 * run before a click, since both replay paths index the list with mSlot.
 */
using System;
using UnityEngine;

public class BTRecordDetail : MonoBehaviour
{
    public UILabel TimeText = null;
    public UILabel Desc = null;
    public UILabel Rank = null;
    public GameObject RankObj = null;
    public GameObject ReplayBtn = null;
    public GameObject Up = null;
    public GameObject Down = null;

    /// <summary>
    /// Record kind set by InitData: 0 for arena, any other value for mining. It picks both the info
    /// layout and the replay path.
    /// </summary>
    private int mType = 0;
    /// <summary>
    /// Index into the chosen record list; -1 until InitData sets it.
    /// </summary>
    private int mSlot = -1;
    /// <summary>
    /// Set by each PVP replay just before BattleStart; when true, BattleStart calls
    /// BattleManager.SwapAttacker after the balance is generated. Arena record type 2 and mining
    /// types 5 and 8 set it.
    /// </summary>
    public bool bSwap = false;

    void Start()
    {
        // The handler reads mSlot and mType at click time, so a row given a new InitData replays
        // the new record.
        UIEventListener.Get(ReplayBtn).onClick = OnClickReplay;
    }

    public void InitData(int nSlot, int nType)
    {
        mSlot = nSlot;
        mType = nType;
        // A negative slot returns early, so the labels keep whatever they already showed.
        if (mSlot < 0)
        {
            return;
        }
        if (nType == 0)
        {
            ShowArenaInfo(mSlot);
        }
        else
        {
            ShowMiningInfo(mSlot);
        }
    }

    // ///////////////////////////////////////////////////////////////////////////////
    void OnClickReplay(GameObject go)
    {
        // Same split as InitData: 0 replays an arena record, anything else a mining record.
        if (mType == 0)
        {
            ReplayArenaBattle();
        }
        else
        {
            ReplayMiningBattle();
        }        
    }

    // 演武录像
    void ReplayArenaBattle()
    {
        BTRecordArchive btRecord = BattleRecordOperator.BtArenaRecord[mSlot];
        // A record whose time is not positive counts as empty, and no battle is started.
        if (btRecord.mTime <= 0)
        {
            return;
        }

        BattleDataPacket battleData = new BattleDataPacket();
        battleData.LogicType = BattleLogicType.BT_REPLAY;
        battleData.m_DeployID = 99;
        battleData.m_SelfData = new BattleSelfResult();
        battleData.m_EnemyData = new BattleEnemyResult();
        // Arena replays are always PVP: both sides are rebuilt from stored player snapshots.
        battleData.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
        bool IsWin = false;
        // The attacker snapshot fills our side and the defender snapshot fills the enemy side. For
        // a record where we were challenged (type 2), bSwap makes BattleStart exchange the sides
        // afterwards.
        InitSelfData(battleData.m_SelfData, btRecord.mRecord.mAttackData);
        InitOtherData(battleData.m_EnemyData, btRecord.mRecord.mDefenceData);
        if (btRecord.mType == 2)
        {
            bSwap = true;
        }
        else
        {
            bSwap = false;
        }
        // Only type 0 replays as a win. ShowArenaInfo treats 0 as our successful challenge, 1 as
        // our failed challenge and any other value as being challenged, so types 1 and 2 replay as
        // losses.
        if (btRecord.mType == 0)
        {
            IsWin = true;
        }
        // The record's own seed goes into the packet, so the generated battle starts from the same
        // seed as the recorded one.
        battleData.mRandSeed = btRecord.mRandSeed;
        BattleStart(battleData, IsWin);
    }

    /// <summary>
    /// Copies a stored PVP snapshot into our side's BattlePlayerData. It covers the main ship, the
    /// main-ship index, eight troop slots, troop modifiers (buff, commander, star, equipment,
    /// experience and top-level lists), talents and strengthening data.
    /// </summary>
    void InitSelfData(BattleSelfResult Self, PvpBattleMemory pvpData)
    {
        Self.m_PlayerData = new BattlePlayerData();
        Self.m_BattleType = 1;

        Self.m_PlayerData.mShipMemory = pvpData.mMainShip;
        Self.m_PlayerData.mTeamData.mMainShipIndex = pvpData.mBodys.m_MainShipIndex;
        // Exactly eight troop slots are copied, so both Troop and m_EnemyDataID must hold at least
        // eight entries.
        for (int i = 0; i < 8; i++)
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

    /// <summary>
    /// Enemy-side counterpart of InitSelfData, filling Enemy.m_EnemyData from the same snapshot
    /// fields. Unlike InitSelfData, it sets no battle type number on the result.
    /// </summary>
    void InitOtherData(BattleEnemyResult Enemy, PvpBattleMemory pvpData)
    {
        Enemy.m_EnemyData = new BattlePlayerData();
        Enemy.m_EnemyData.mShipMemory = pvpData.mMainShip;
        Enemy.m_EnemyData.mTeamData.mMainShipIndex = pvpData.mBodys.m_MainShipIndex;

        Enemy.m_EnemyData.mTroopFactor = new TroopPropFactorData();
        Enemy.m_EnemyData.mTroopFactor.m_FubenBuff = pvpData.mBodys.mTroopAttData.m_FubenBuff;
        Enemy.m_EnemyData.mTroopFactor.mCommander = new CommanderArchive();
        Enemy.m_EnemyData.mTroopFactor.mCommander = pvpData.mBodys.mTroopAttData.mCommander;
        Enemy.m_EnemyData.mTroopFactor.m_nStarID = pvpData.mBodys.mTroopAttData.m_nStarID;
        Enemy.m_EnemyData.mTroopFactor.mEquipList = pvpData.mBodys.mTroopAttData.mEquipList;
        Enemy.m_EnemyData.mTroopFactor.m_ExpList = pvpData.mBodys.mTroopAttData.m_ExpList;
        Enemy.m_EnemyData.mTroopFactor.m_TopLvList = pvpData.mBodys.mTroopAttData.m_TopLvList;

        for (int i = 0; i < 8; i++)
        {
            Enemy.m_EnemyData.mTeamData.Troop[i] = pvpData.mBodys.m_EnemyDataID[i];
        }
        Enemy.m_EnemyData.mTalentData = pvpData.mTalent;
        Enemy.m_EnemyData.mTroopTopLvDta = pvpData.mBodys.mTroopStrengthen;
    }    

    // 录像时间处理
    string FormatTime(uint nTime)
    {
        // Builds a relative-time label. Server "now" and the record time are both converted with
        // the server time zone, and only the largest non-zero unit of the difference is shown.
        // Example: 1 day 5 hours ago gives Days = 1, so the result is "1", the day word and the
        // "before" suffix.
        string strRet = string.Empty;
        DateTime now = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        DateTime compare = GameTool.ConvertTime(nTime, Player.GetCurServerTimeZone());
        TimeSpan elapse = now.Subtract(compare);
        // These are TimeSpan components, not totals. At 90 minutes ago, Hours = 1 and Minutes =
        // 30, so the hour branch wins and shows 1. A record stamped after server now has no
        // positive part and falls through to the seconds branch.
        if (elapse.Days > 0)
        {
            strRet = elapse.Days + StrDicField.GetStr(STRDIC_TYPE.Day);
        }
        else if (elapse.Hours > 0)
        {
            strRet = elapse.Hours + StrDicField.GetStr(STRDIC_TYPE.Hour);
        }
        else if (elapse.Minutes > 0)
        {
            strRet = elapse.Minutes + StrDicField.GetStr(STRDIC_TYPE.Minute);
        }
        else
        {
            strRet = elapse.Seconds + StrDicField.GetStr(STRDIC_TYPE.Second);
        }
        // The localized "before" suffix is appended in every branch.
        return strRet + StrDicField.GetStr(STRDIC_TYPE.Record_Time_before);
    }

    // 英雄录像
    void ShowArenaInfo(int nSlot)
    {
        BTRecordArchive btRecord = BattleRecordOperator.BtArenaRecord[mSlot];
        if (btRecord.mTime <= 0)
        {
            return;
        }

        // Empty records return above, so an empty slot's labels keep their previous text.
        TimeText.text = FormatTime(btRecord.mTime);

        string strDesc = string.Empty;
        string strRank = string.Empty;
        // Type 0 is our winning challenge, 1 our failed challenge, and any other value a challenge
        // against us. Each type picks a localized format that takes the opponent name.
        if (btRecord.mType == 0)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Arena_Self_Challenge_Win);
            strDesc = string.Format(strDesc, btRecord.mszName);
            // mParam holds a zero-based rank that is shown one-based: a value of 0 displays as 1.
            // This code only ever activates the Up and Down objects and never deactivates them.
            if (btRecord.mParam >=0)
            {
                Up.SetActive(true);
                strRank = (btRecord.mParam + 1).ToString();
            }            
        }
        else if (btRecord.mType == 1)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Arena_Self_Challenge_Faile);
            strDesc = string.Format(strDesc, btRecord.mszName);
            // Because the check below falls back to strRank, a failed challenge shows "-" whether
            // or not mParam is negative.
            strRank = "-";
        }
        else
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Arena_be_Other_Defeat);
            strDesc = string.Format(strDesc, btRecord.mszName);
            if (btRecord.mParam >= 0)
            {
                Down.SetActive(true);
                strRank = (btRecord.mParam + 1).ToString();
            }            
        }

        Desc.text = strDesc;
        RankObj.SetActive(true);
        // A negative mParam shows "-"; otherwise the rank text built above is used.
        if (btRecord.mParam < 0)
        {
            Rank.text = "-";
        }        
        else
        {
            Rank.text = strRank;
        }        
    }

    // 矿战录像
    void ShowMiningInfo(int nSlot)
    {
        // Same empty-record rule as the arena rows: a time that is not positive leaves the labels
        // untouched.
        BTRecordArchive btRecord = BattleRecordOperator.BtMiningRecord[mSlot];
        if (btRecord.mTime <= 0)
        {
            return;
        }

        TimeText.text = FormatTime(btRecord.mTime);

        string strDesc = string.Empty;
        // Each mining type from 3 to 8 picks its own localized text. Any other type leaves the
        // description empty.
        if (btRecord.mType == 3)
        {
            MiningPointField field = Table<MiningPointField>.GetField(btRecord.mMiningID);

            string strName = string.Empty;
            // An empty opponent name is treated as a fight against the point's mEmptyMonster
            // deployment. The name then comes from that deployment's monster team, and a different
            // text is used.
            if (btRecord.mszName == string.Empty)
            {
                MapDeployField monsterData = Table<MapDeployField>.GetField(field.mEmptyMonster);
                MonsterTeamField team = Table<MonsterTeamField>.GetField(monsterData.MonsterTeamID);
                strName = team.mTeamName;
                strDesc = StrDicField.GetStr(STRDIC_TYPE.Invade_new_Mining);
            }
            else
            {
                strName = btRecord.mszName;
                strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_Invade_Win);
            }
            strDesc = string.Format(strDesc, strName);
        }
        else if (btRecord.mType == 4)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_Invade_Faile);
        }
        else if (btRecord.mType == 5)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_be_Invade);
            strDesc = string.Format(strDesc, btRecord.mszName);
        }
        else if (btRecord.mType == 6)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_Rob_Win);

            MiningPointField field = Table<MiningPointField>.GetField(btRecord.mMiningID);
            MiningPointOut mining = null;
            // Only the first entry of the point's output map is read. Its output type selects the
            // currency whose name fills the last format slot.
            foreach (var item in field.mOut)
            {
                mining = item.Value;
                break;
            }
            CurrencyField convert = Table<CurrencyField>.GetField((int)mining.mOutType);

            // Format arguments, in order: opponent name, mParam, then the currency name.
            strDesc = string.Format(strDesc, btRecord.mszName, btRecord.mParam, (object)convert.mMoneyName);
        }
        else if (btRecord.mType == 7)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_Rob_Faile);
            strDesc = string.Format(strDesc, btRecord.mszName);
        }
        else if (btRecord.mType == 8)
        {
            strDesc = StrDicField.GetStr(STRDIC_TYPE.Mining_Be_Rob_Win);

            MiningPointField field = Table<MiningPointField>.GetField(btRecord.mMiningID);
            MiningPointOut mining = null;
            foreach (var item in field.mOut)
            {
                mining = item.Value;
                break;
            }
            CurrencyField convert = Table<CurrencyField>.GetField((int)mining.mOutType);
            
            strDesc = string.Format(strDesc, btRecord.mszName, btRecord.mParam, (object)convert.mMoneyName);
        }

        Desc.text = strDesc;
        // Mining rows have no rank, so the rank block is hidden and its text cleared.
        RankObj.SetActive(false);
        Rank.text = string.Empty;
    }

    // 矿战录像
    void ReplayMiningBattle()
    {
        BTRecordArchive btRecord = BattleRecordOperator.BtMiningRecord[mSlot];
        if (btRecord.mTime <= 0)
        {
            return;
        }

        BattleDataPacket battleData = new BattleDataPacket();
        battleData.LogicType = BattleLogicType.BT_REPLAY;
        // Deploy ID used for PVP mining replays; the PVE branch below replaces it.
        battleData.m_DeployID = 80;
        battleData.m_SelfData = new BattleSelfResult();
        battleData.m_EnemyData = new BattleEnemyResult();
                
        bool IsWin = false;
        // Invasion records (3 and 4) with no opponent name replay as PVE. Every other record
        // replays as PVP.
        if (btRecord.mType == 3 || btRecord.mType == 4)
        {
            if (btRecord.mszName == string.Empty)
            {
                battleData.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVE;
            }
            else
            {
                battleData.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            }
        }
        else
        {
            battleData.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
        }

        // In PVE only our side comes from the record. The enemy gets an empty BattlePlayerData,
        // and the deploy ID becomes the point's mEmptyMonster, so the battle takes its foes from
        // that deployment.
        if (battleData.m_EnemyData.BattleType == BATTLE_TYPE_CLIENT.PVE)
        {
            InitSelfData(battleData.m_SelfData, btRecord.mRecord.mAttackData);
            battleData.m_EnemyData.m_EnemyData = new BattlePlayerData();
            MiningPointField miningField = Table<MiningPointField>.GetField(btRecord.mMiningID);            
            battleData.m_DeployID = miningField.mEmptyMonster;            
        }
        else
        {
            InitSelfData(battleData.m_SelfData, btRecord.mRecord.mAttackData);
            InitOtherData(battleData.m_EnemyData, btRecord.mRecord.mDefenceData);
            // Types 5 and 8 (the "be invaded" and "be robbed" texts in ShowMiningInfo) set bSwap,
            // so BattleStart swaps attacker and defender.
            if (btRecord.mType == 5 || btRecord.mType == 8)
            {
                bSwap = true;
            }
            else
            {
                bSwap = false;
            }
        }        

        // 我攻打
        if (btRecord.mType == 3 || btRecord.mType == 6)
        {
            // Only our successful invasion (3) and successful rob (6) replay as wins; all other
            // types replay as losses.
            IsWin = true;
        }
        battleData.mRandSeed = btRecord.mRandSeed;
        BattleStart(battleData, IsWin);
    }

    void BattleStart(BattleDataPacket bdp, bool IsWin)
    {
        // The steps run in a fixed order: clean the manager, generate the balance, optionally swap
        // sides, clear drops, set the result, then start the command. Everything the replay reads
        // is placed in BattleManager before BattleStart is called.
        BG_BattleManager battleMgr = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        //由于录像循环播放，则每次循环前清理一次数据
        battleMgr.Clean();
        //---------------------------
        //产生战斗数据：
        //---------------------------
        BattleManager.Balance = BG_BattleGenerator.GenerateClientBalance(bdp);
        // SwapAttacker runs after Balance is assigned; the replay method that called this one has
        // already set bSwap.
        if (bSwap)
        {
            BattleManager.SwapAttacker();
        }
        // Drops are emptied for the replay, and BattleWin takes the outcome chosen from the record
        // type.
        BattleManager.Drops.Clear();
        BattleManager.BattleWin = IsWin;

        BattleReplayCmd cmd = new BattleReplayCmd();

        BattleDelegate.BattleStart(cmd);
    }
}
