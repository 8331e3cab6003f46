/*
 * Simulates the rewards for clearing an instance map without fighting it. GenerateWipeInfo rolls
 * one monster deploy ID for each positive pool in the map config. It then fills a WipeInfo with
 * the kill drops, the experience raised by the commander skill percentage, the commander
 * experience and the map's award money. GenerateExpInfo rolls with the client random source
 * instead and returns base experience without the skill bonus. Deploy IDs lead to monster teams
 * through MapDeployField.
 */
using System.Collections.Generic;
using UnityEngine;

public class WipeInfo
{
    public int mExp = 0;
    public int mCommandExp = 0;
    public List<uint> mMonsters = new List<uint>();
    public List<DropListField.DropItem> mDropItems = new List<DropListField.DropItem>();
    public Dictionary<int, int> mMoneys = new Dictionary<int, int>();
    public List<long> mEquipGuid = new List<long>();
}

public class FubenWipeDelegate
{
    public WipeInfo GenerateWipeInfo(int aiMapID)
    {
        WipeInfo wipeInfo = new WipeInfo();
        // false selects the RandomPro common seed rather than the client NGUITools random.
        GenerateMonesterInfo(aiMapID, ref wipeInfo.mMonsters, false);
        GenerateDropItems(wipeInfo.mMonsters, ref wipeInfo.mDropItems);
        wipeInfo.mExp = GenerateExp(aiMapID, wipeInfo.mMonsters, false);
        wipeInfo.mCommandExp = GenerateCommandExp(aiMapID, wipeInfo.mMonsters);        
        GenerateFubenAwardMoney(aiMapID, ref wipeInfo.mMoneys);
        return wipeInfo;
    }

    public int GenerateExpInfo(int aiMapID)
    {
        WipeInfo wipeInfo = new WipeInfo();
        // true uses the client random source, and true for abBase leaves out the commander skill
        // bonus.
        GenerateMonesterInfo(aiMapID, ref wipeInfo.mMonsters, true);
        wipeInfo.mExp = GenerateExp(aiMapID, wipeInfo.mMonsters, true);
        return wipeInfo.mExp;
    }

    private void GenerateMonesterInfo(int aiFubenMapID, ref List<uint> aList, bool abClientRand)
    {
        aList.Clear();

        FubenConfigField tab = Table<FubenConfigField>.GetField(aiFubenMapID);
        for (int i = 0; i < tab.marrPools.Length; ++i)
        {
            // Pool entries of zero or below are skipped, so the list can be shorter than
            // marrPools.
            if (tab.marrPools[i]> 0)
            {
                int deployID = GenerateMonsterDeployIDByPoolID(tab.marrPools[i], abClientRand);
                aList.Add((uint)deployID);
            }
        }
    }

    private void GenerateDropItems(List<uint> aMonsters, ref List<DropListField.DropItem> aDropItems)
    {
        aDropItems.Clear();
        foreach( uint i in aMonsters )
        {
            // Each monster team's simulated kill award is appended, so identical teams contribute
            // their drops more than once.
            List<DropListField.DropItem> list = BG_GameLogicModuleManager.GetInstance().GetBattleManager().SimulateCalcKillMonsterAward(GetMonsterTeamIDByDeployID((int)i));
            foreach (DropListField.DropItem j in list)
            {
                aDropItems.Add(j);
            }
        }
    }

    private int GenerateExp(int aiFubenMapID, List<uint> aMosnters, bool abBase)
    {
        int ret = 0;
        uint expPer = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_EXP);
        foreach (uint i in aMosnters)
        {
            MonsterTeamField mtf = Table<MonsterTeamField>.GetField(GetMonsterTeamIDByDeployID((int)i));
            if( mtf.Exp > 0 )
            {
                if (abBase)
                {
                    ret += mtf.Exp;
                }
                else
                {
                    // Worked example: Exp 50 with expPer 15 gives 50 + 750/100 = 50 + 7 = 57,
                    // since integer division truncates.
                    ret += (int)(mtf.Exp + mtf.Exp * expPer / 100);
                }
            }
        }

        FubenConfigField tab = Table<FubenConfigField>.GetField(aiFubenMapID);
        if( tab.miExp > 0 )
        {
            // The map's own experience is added once, without the skill bonus, in both modes.
            ret += tab.miExp;
        }

        return ret;
    }

    private int GenerateCommandExp(int aiFubenMapID, List<uint> aMonsters)
    {
        int ret = 0;
        uint expPer = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_EXP);
        foreach (uint i in aMonsters)
        {
            MonsterTeamField mtf = Table<MonsterTeamField>.GetField(GetMonsterTeamIDByDeployID((int)i));
            if (mtf.CommanderExp > 0)
            {
                // The same percentage bonus is always applied here; there is no base mode.
                ret += (int)(mtf.CommanderExp + mtf.CommanderExp * expPer / 100);
            }
        }
        return ret;
    }

    private void GenerateFubenAwardMoney(int aiFubenMapID, ref Dictionary<int, int> aDic)
    {
        aDic.Clear();

        FubenConfigField tab = Table<FubenConfigField>.GetField(aiFubenMapID);
        for (int i = 0; i < tab.marrAwardMoneyType.Length; i++)
        {
            // Only entries with a type of 0 or above and an amount above 0 count, and a repeated
            // type keeps the later amount because the earlier one is removed first.
            if (tab.marrAwardMoneyType[i] >= 0 && tab.marrAwardMoney[i] > 0)
            {
                if( aDic.ContainsKey(tab.marrAwardMoneyType[i]) )
                {
                    aDic.Remove(tab.marrAwardMoneyType[i]);
                }
                aDic.Add(tab.marrAwardMoneyType[i], tab.marrAwardMoney[i]);
            }
        }
    }

    private int GenerateMonsterDeployIDByPoolID(int aiPoolID,bool abClientRand)
    {
        List<MonsterPoolField> list = new List<MonsterPoolField>();
        int rate = 0;
        // Rows of one pool must be contiguous in table order, because the scan stops at the first
        // non-matching row after a match.
        foreach( MonsterPoolField i in Table<MonsterPoolField>.GetElemAt() )
        {
            if (i.miPoolID == aiPoolID)
            {
                list.Add(i);
                rate += i.miRate;
            }
            else if (list.Count > 0)
            {
                break;
            }
        }

        int rand = 0;
        if (abClientRand)
        {
            rand = NGUITools.RandomRange(0, rate);
        }
        else
        {
            rand = RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, rate);
        }
        // Worked example: rates 30 and 70 with rand 45 give 45-30 = 15 and then 15-70 = -55, so
        // the second row wins; rand 0 or 30 picks the first.
        foreach (MonsterPoolField i in list)
        {
            rand -= i.miRate;
            if (rand <= 0)
            {
                return i.miDeployID;
            }
        }

        // Reached when rand stays above zero after every row is subtracted; the first row is then
        // used.
        return list[0].miDeployID;
    }

    private int GetMonsterTeamIDByDeployID(int aiDeployID)
    {
        MapDeployField tab = Table<MapDeployField>.GetField(aiDeployID);
        return (int)tab.MonsterTeamID;
    }
}
