/*
 * Runs the battle logic many times from data filled in through the inspector and shows averaged
 * statistics in an on-screen text area. EmulatorInfo builds a BattleDataPacket. Each run then
 * clears the shared battle manager, reseeds the packet, generates a balance and reads the win
 * flag. An EmulatorResult counts per-ship and per-skill events from the balance's effect record,
 * and CalcAverage merges the runs into one result whose GetStr text fills the text area. Long mode
 * repeats a batch for twenty troop-ID offsets, writes one row per offset and saves the text to a
 * file under the data path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BattleEmulator : MonoBehaviour
{
    /// <summary>
    /// Source of every packet. GeneratePlayerData is called again for each batch, so inspector
    /// edits take effect on the next click.
    /// </summary>
    public EmulatorInfo emulatorInfo = new EmulatorInfo();

    /// <summary>
    /// Selects the twenty-batch sweep instead of a single batch. It also makes ship rows
    /// tab-separated, so each batch prints as one row.
    /// </summary>
    public bool longMode;
    /// <summary>
    /// Printed as the first line of single-batch output only; LongModeBegin does not use it.
    /// </summary>
    public string headLine = string.Empty;
    /// <summary>
    /// Shared by the GUI and the runs. OnGUI shows and edits it, and each batch replaces it with
    /// its report.
    /// </summary>
    private string outStr = string.Empty;

    /// <summary>
    /// Battles per batch, all averaged together by CalcAverage.
    /// </summary>
    public int round;


    private void OnGUI()
    {
        // TextArea returns the possibly edited text, so assigning it back keeps user edits between
        // frames; 8000 is the maximum length.
        outStr = GUI.TextArea(new Rect(10f, 10f, 600f, 400f), outStr, 8000);
        // The runs happen synchronously inside OnGUI, so the text area shows the results only
        // after every battle has finished.
        if (GUI.Button(new Rect(610f, 10f, 60f, 20f), "测试开始"))
        {
            if (longMode)
            {
                LongModeBegin();
            }
            else
            {
                EventBegin();
            }
        }
    }


    private void Start()
    {
        outStr += "战斗模拟器启动完成...\n";
        outStr += "请填充数据\n";
    }


    /// <summary>
    /// For i from 0 to 19 it rebuilds the packet and adds i to each filled troop slot, so batch 3
    /// simulates every ID plus 3. Because the packet is rebuilt each time, offsets do not pile up.
    /// The main-ship slot holds the ship type and gets the same offset.
    /// </summary>
    private void LongModeBegin()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < 20; i++)
        {
            BattleDataPacket bpd = emulatorInfo.GeneratePlayerData();
            for (int j = 0; j < 8; j++)
            {
                uint troopValue = bpd.m_SelfData.m_PlayerData.mTeamData.Troop[j];
                // 0 and uint.MaxValue mark an empty slot; InitShipInfos skips the same two values.
                if (troopValue == 0U || troopValue == uint.MaxValue)
                {
                    continue;
                }
                bpd.m_SelfData.m_PlayerData.mTeamData.Troop[j] += (uint) i;
            }
            var list = new System.Collections.Generic.List<EmulatorResult>();
            for (int k = 0; k < round; k++)
            {
                // The battle manager is shared between runs, so it is cleared first. Its Valuate
                // is read right after GenerateBalance, and the result depends on that order.
                BG_GameLogicModuleManager.GetInstance().GetBattleManager().Clean();
                // The seed is the only thing that changes between runs of a batch, so this is what
                // makes them differ.
                ReFillRandList(bpd);
                BG_BattleBalance bg_BattleBalance = BG_BattleGenerator.GenerateBalance(bpd);
                bool mbFriendWin = ((BG_BattleManager) BG_GameLogicModuleManager.GetInstance().GetBattleManager()).
                    Valuate.mbFriendWin;
                var emulatorResult = new EmulatorResult();
                if (mbFriendWin)
                {
                    emulatorResult.isWin = 1f;
                }
                else
                {
                    emulatorResult.isWin = 0f;
                }
                emulatorResult.InitShipInfos(bpd);
                emulatorResult.Calc(bg_BattleBalance.m_Record.Effects);
                list.Add(emulatorResult);
            }
            // Appends one averaged report per offset; the builder keeps every earlier batch.
            sb.AppendLine(CalcAverage(list).GetStr(longMode));
            outStr = sb.ToString();
        }
        // Built by plain concatenation with no separators: month 5, day 7 at 14:03:09 gives
        // dataPath followed by BattleData_57_14_3_9.txt.
        string path = string.Concat(new object[]
        {
            Application.dataPath,
            "BattleData_",
            DateTime.Now.Month,
            string.Empty,
            DateTime.Now.Day,
            "_",
            DateTime.Now.Hour,
            "_",
            DateTime.Now.Minute,
            "_",
            DateTime.Now.Second,
            ".txt"
        });
        var streamWriter = new System.IO.StreamWriter(path);
        streamWriter.WriteLine(sb.ToString());
        streamWriter.Flush();
    }


    /// <summary>
    /// Builds the packet once and runs round battles, reseeding only the random seed. The text is
    /// replaced by the headline plus the averaged report.
    /// </summary>
    private void EventBegin()
    {
        outStr = headLine + "\n";
        BattleDataPacket bpd = emulatorInfo.GeneratePlayerData();
        var list = new System.Collections.Generic.List<EmulatorResult>();
        for (int i = 0; i < round; i++)
        {
            BG_GameLogicModuleManager.GetInstance().GetBattleManager().Clean();
            ReFillRandList(bpd);
            BG_BattleBalance bg_BattleBalance = BG_BattleGenerator.GenerateBalance(bpd);
            bool mbFriendWin = ((BG_BattleManager) BG_GameLogicModuleManager.GetInstance().GetBattleManager()).Valuate.
                mbFriendWin;
            var emulatorResult = new EmulatorResult();
            if (mbFriendWin)
            {
                emulatorResult.isWin = 1f;
            }
            else
            {
                emulatorResult.isWin = 0f;
            }
            emulatorResult.InitShipInfos(bpd);
            emulatorResult.Calc(bg_BattleBalance.m_Record.Effects);
            list.Add(emulatorResult);
        }
        EmulatorResult average = CalcAverage(list);
        var sb = new StringBuilder();
        sb.AppendLine(average.GetStr(longMode));
        outStr = sb.ToString();
    }


    private void ReFillRandList(BattleDataPacket bpd)
    {
        // With int arguments Range excludes the maximum, so the seed is 0 to 9999.
        bpd.mRandSeed = (uint) UnityEngine.Random.Range(0, 10000);
    }


    /// <summary>
    /// Sums every run slot by slot. It creates a summary slot the first time any run has that slot,
    /// copies its ID and type, and merges skills by ID through GetSkill. It then divides the totals
    /// by the run count.
    /// </summary>
    private EmulatorResult CalcAverage(System.Collections.Generic.List<EmulatorResult> mResults)
    {
        var emulatorResult = new EmulatorResult();
        int count = mResults.Count;
        foreach (EmulatorResult result in mResults)
        {
            emulatorResult.battleTime += result.battleTime;
            // isWin is summed but never divided, so it ends as the number of wins; 7 wins in 10
            // runs prints 7.
            emulatorResult.isWin += result.isWin;
            for (int j = 0; j < result.Infos.Length; j++)
            {
                EmulatorBattleShipInfo runInfo = result.Infos[j];
                if (runInfo != null)
                {
                    if (emulatorResult.Infos[j] == null)
                    {
                        emulatorResult.Infos[j] = new EmulatorBattleShipInfo();
                        emulatorResult.Infos[j].shipID = runInfo.shipID;
                        emulatorResult.Infos[j].shipType = runInfo.shipType;
                    }
                    EmulatorBattleShipInfo sumInfo = emulatorResult.Infos[j];
                    sumInfo.beFuck += runInfo.beFuck;
                    sumInfo.die += runInfo.die;
                    sumInfo.lost += runInfo.lost;
                    sumInfo.missCount += runInfo.missCount;
                    sumInfo.totalDamage += runInfo.totalDamage;
                    foreach (
                        var entry in runInfo.skills)
                    {
                        var runSkill = entry.Value;
                        EmulatorSkillInfo skill = sumInfo.GetSkill(entry.Key);
                        skill.skillID = runSkill.skillID;
                        skill.attackCount += runSkill.attackCount;
                        skill.critCount += runSkill.critCount;
                        skill.hitCount += runSkill.hitCount;
                        skill.damage += runSkill.damage;
                    }
                }
            }
        }
        // Integer arithmetic: three runs totalling 45000 give 45000 / 3 / 1000 = 15.
        emulatorResult.battleTime = emulatorResult.battleTime/count/1000;
        for (int k = 0; k < emulatorResult.Infos.Length; k++)
        {
            EmulatorBattleShipInfo avgInfo = emulatorResult.Infos[k];
            if (avgInfo == null)
            {
                continue;
            }
            // beFuck and missCount are ints and truncate (7 hits over 2 runs gives 3). die, lost
            // and the skill counts are floats and keep fractions (3 deaths over 2 runs gives 1.5).
            // The long damages truncate.
            avgInfo.beFuck /= count;
            avgInfo.die /= count;
            avgInfo.lost /= count;
            avgInfo.missCount /= count;
            avgInfo.totalDamage /= count;
            foreach (var entry in avgInfo.skills)
            {
                var avgSkill = entry.Value;
                if (avgSkill != null)
                {
                    avgSkill.attackCount /= count;
                    avgSkill.critCount /= count;
                    avgSkill.damage /= count;
                    avgSkill.hitCount /= count;
                }
            }
        }
        return emulatorResult;
    }
}

/// <summary>
/// Statistics of one run for up to 16 ship slots. Slots 0-7 are own troop positions and 8-15 enemy
/// positions. Calc indexes this array directly with the releaser and target indices of the effect
/// record.
/// </summary>
public class EmulatorResult
{
    /// <summary>
    /// Time of the last effect in the run; in an averaged result it is the value CalcAverage
    /// scales.
    /// </summary>
    public int battleTime;

    /// <summary>
    /// 1 or 0 for one run; becomes a win total after CalcAverage.
    /// </summary>
    public float isWin;

    public EmulatorBattleShipInfo[] Infos = new EmulatorBattleShipInfo[16];


    /// <summary>
    /// Creates an info only for filled slots, and the slot at mMainShipIndex is typed Main. It must
    /// run before Calc, which uses these slots.
    /// </summary>
    public void InitShipInfos(BattleDataPacket bpd)
    {
        for (int i = 0; i < 8; i++)
        {
            uint troopId = bpd.m_SelfData.m_PlayerData.mTeamData.Troop[i];
            if (troopId == 0u || troopId == uint.MaxValue)
            {
                continue;
            }
            Infos[i] = new EmulatorBattleShipInfo();
            if (i == bpd.m_SelfData.m_PlayerData.mTeamData.mMainShipIndex)
            {
                Infos[i].shipType = EmulatorShipType.Main;
            }
            else
            {
                Infos[i].shipType = EmulatorShipType.Troop;
            }
            Infos[i].shipID = (int) troopId;
        }
        for (int j = 0; j < 8; j++)
        {
            uint troopId = bpd.m_EnemyData.m_EnemyData.mTeamData.Troop[j];
            if (troopId == 0u || troopId == uint.MaxValue)
            {
                continue;
            }
            Infos[j + 8] = new EmulatorBattleShipInfo();
            Infos[j + 8].shipType = EmulatorShipType.Monster;
            Infos[j + 8].shipID = (int) troopId;
        }
    }


    /// <summary>
    /// An empty list leaves battleTime at 0. Each effect counts one release for its releaser, then
    /// each non-null result credits the releaser and the target.
    /// </summary>
    public void Calc(System.Collections.Generic.List<BG_SkillEffect> effects)
    {
        if (effects.Count > 0)
        {
            BG_SkillEffect lastEffect = effects[effects.Count - 1];
            battleTime = (int) lastEffect.BG_Time;
        }
        foreach (BG_SkillEffect effect in effects)
        {
            CalcRelease(effect);
            foreach (BG_EffectResult result in effect.m_Result)
            {
                if (result != null)
                {
                    CalcResult(effect, result);
                }
            }
        }
    }


    private void CalcRelease(BG_SkillEffect skeff)
    {
        int skillReleaser = skeff.m_ReleaseIndex;
        Infos[skillReleaser].CalcRelease(skeff);
    }


    private void CalcResult(BG_SkillEffect skeff, BG_EffectResult skRslt)
    {
        int skillReleaser = skeff.m_ReleaseIndex;
        int index = (int) skRslt.m_SelfIndex;
        // The releaser gets damage, crit and hit counts; the target gets hits taken, loss, death
        // and miss counts.
        Infos[skillReleaser].CalcAttackEffect(skeff, skRslt);
        Infos[index].CalcDamageEffect(skRslt);
    }

    /// <summary>
    /// A header with time and win value, then one block per filled slot in slot order.
    /// </summary>
    public string GetStr(bool longMode)
    {
        string text = "战斗用时\t" + battleTime + "\t";
        text = text + "胜利次数\t" + isWin + "\n";
        EmulatorBattleShipInfo[] infos = Infos;
        for (int i = 0; i < infos.Length; i++)
        {
            EmulatorBattleShipInfo emulatorBattleShipInfo = infos[i];
            if (emulatorBattleShipInfo != null)
            {
                text = text + emulatorBattleShipInfo.GetStr(longMode) + "\n";
            }
        }
        return text;
    }
}

/// <summary>
/// Counters for one ship slot. The float fields hold fractional averages after CalcAverage.
/// </summary>
public class EmulatorBattleShipInfo
{
    public EmulatorShipType shipType;

    public int shipID;

    public long totalDamage;

    public int missCount;

    /// <summary>
    /// Number of effect results aimed at this ship, including misses.
    /// </summary>
    public int beFuck;

    public float die;

    public float lost;

    /// <summary>
    /// Keyed by skill ID; entries are created on first use by GetSkill.
    /// </summary>
    public Dictionary<int, EmulatorSkillInfo> skills = new Dictionary<int, EmulatorSkillInfo>();


    /// <summary>
    /// One release counts as one attack however many targets it has.
    /// </summary>
    public void CalcRelease(BG_SkillEffect skeff)
    {
        GetSkill((int) skeff.m_SkillID).attackCount += 1f;
    }


    /// <summary>
    /// Negative m_Damage is added too, so damage can end negative and then prints as healing. A hit
    /// is a result with neither bit 4 (miss) nor bit 8 (no target) set, and crits are counted
    /// separately from hits.
    /// </summary>
    public void CalcAttackEffect(BG_SkillEffect skeff, BG_EffectResult skRslt)
    {
        EmulatorSkillInfo skill = GetSkill((int) skeff.m_SkillID);
        skill.damage += skRslt.m_Damage;
        totalDamage += skRslt.m_Damage;
        if (IsCrit(skRslt.m_EffResult))
        {
            skill.critCount += 1f;
        }
        if (!IsMiss(skRslt.m_EffResult) && !IsNoTarget(skRslt.m_EffResult))
        {
            skill.hitCount += 1f;
        }
    }


    public void CalcDamageEffect(BG_EffectResult skRslt)
    {
        // Every result counts, and lost, die and miss are tested separately, so one result can
        // raise several counters.
        beFuck += 1;
        if (IsLost(skRslt.m_EffResult))
        {
            lost += 1f;
        }
        if (IsDie(skRslt.m_EffResult))
        {
            die += 1f;
        }
        if (IsMiss(skRslt.m_EffResult))
        {
            missCount += 1;
        }
    }

    private bool IsLost(ushort m_EffResult)
    {
        // Each test checks one flag bit. For example 36 sets bits 32 and 4, so it counts as both
        // crit and miss.
        return (m_EffResult & 256) > 0;
    }

    private bool IsDie(ushort m_EffResult)
    {
        return (m_EffResult & 2) > 0;
    }

    private bool IsCrit(ushort m_EffResult)
    {
        return (m_EffResult & 32) > 0;
    }

    private bool IsMiss(ushort m_EffResult)
    {
        return (m_EffResult & 4) > 0;
    }

    private bool IsNoTarget(ushort m_EffResult)
    {
        return (m_EffResult & 8) > 0;
    }

    /// <summary>
    /// Adds an empty entry with its ID on first request, so callers always get a non-null info.
    /// </summary>
    public EmulatorSkillInfo GetSkill(int m_SkillID)
    {
        if (!skills.ContainsKey(m_SkillID))
        {
            skills.Add(m_SkillID, new EmulatorSkillInfo());
            skills[m_SkillID].skillID = m_SkillID;
            return skills[m_SkillID];
        }
        return skills[m_SkillID];
    }

    /// <summary>
    /// In long mode the tab separator puts a ship's header, counters and skills on one line;
    /// otherwise each part gets its own line.
    /// </summary>
    public string GetStr(bool longMode)
    {
        string sep = "\n";
        if (longMode)
        {
            sep = "\t";
        }
        else
        {
            sep = "\n";
        }
        string text = shipType + "\t";
        text = text + shipID + "\t" + GetName() + sep;
        text = text + "受击次数\t" + beFuck + "\t";
        text = text + "闪避次数\t" + missCount + "\t";
        text = text + "死亡次数\t" + die + "\t";
        text = text + "损毁次数\t" + lost + sep;
        text = text + "总伤害\t" + totalDamage + sep;
        foreach (var entry in skills)
        {
            text = text + entry.Value.GetStr() + sep;
        }
        return text;
    }

    /// <summary>
    /// The table depends on the slot's type: enemy slots hold monster IDs and the main slot holds
    /// the main ship type. Any other type yields an empty name.
    /// </summary>
    private string GetName()
    {
        switch (shipType)
        {
            case EmulatorShipType.Main:
                return Table<LeadShipField>.GetField(shipID).name;
            case EmulatorShipType.Troop:
                return Table<ChildShipField>.GetField(shipID).mName;
            case EmulatorShipType.Monster:
                return Table<MonsterField>.GetField(shipID).name;
            default:
                return string.Empty;
        }
    }
}

public class EmulatorSkillInfo
{
    public int skillID;

    public float attackCount;

    public long damage;

    public float hitCount;

    public float critCount;

    /// <summary>
    /// Negative damage is printed under the healing label with its sign flipped: -500 prints 500.
    /// </summary>
    public string GetStr()
    {
        string text = string.Empty;
        text = text + skillID + "\t";
        SpellField field = Table<SpellField>.GetField(skillID);
        text = text + field.mSpellName + "\t";
        text = text + "攻击次数\t" + attackCount + "\t";
        if (damage >= 0L)
        {
            text = text + "伤害\t" + damage + "\t";
        }
        else if (damage < 0L)
        {
            text = text + "治疗\t" + -damage + "\t";
        }
        text = text + "命中次数\t" + hitCount + "\t";
        text = text + "暴击次数\t" + critCount + "\t";
        return text;
    }
}

/// <summary>
/// Serialised input edited in the inspector and turned into a packet by GeneratePlayerData.
/// </summary>
[Serializable]
public class EmulatorInfo
{
    public EmulatorCommander eCommander;

    public int fubenBuff;

    public int monsterDeploy;

    public int mainShipPos;

    public EmulatorMainShipInfo mainShip;

    /// <summary>
    /// Troop ID per formation slot; the entry at mainShipPos is overwritten with the main ship
    /// type.
    /// </summary>
    public int[] troopID = new int[8];

    /// <summary>
    /// Builds a PvE packet against the monsterDeploy deploy. It sets the main ship memory, its
    /// attributes and its skills, copies the formation, and fills the commander and its eight eye
    /// attributes from eCommander.
    /// </summary>
    public BattleDataPacket GeneratePlayerData()
    {
        var battleDataPacket = new BattleDataPacket();
        battleDataPacket.LogicType = BattleLogicType.BT_NAVIGATE;
        battleDataPacket.m_DeployID = (uint) monsterDeploy;
        battleDataPacket.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVE;
        battleDataPacket.m_SelfData = new BattleSelfResult();
        battleDataPacket.m_SelfData.m_BattleType = (byte)BATTLE_TYPE_CLIENT.PVE;
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory = new ShipMemory();
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Type = (uint) mainShip.ShipType;

        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop = new BodyProperty();

        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(1, mainShip.Attack);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(2, mainShip.Defence);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(6, mainShip.Miss);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(7, mainShip.Shield);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(5, mainShip.Shoot);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(12, mainShip.Speed);
        battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Prop.SetAttr(9, mainShip.Critical);
        // Skills are copied by index, so the length of m_Skill bounds how many may be listed.
        for (int i = 0; i < mainShip.Skills.Count; i++)
        {
            battleDataPacket.m_SelfData.m_PlayerData.mShipMemory.m_Skill[i] = (uint) mainShip.Skills[i];
        }

        battleDataPacket.m_SelfData.m_PlayerData.mTeamData.mMainShipIndex = (byte) mainShipPos;
        for (int j = 0; j < 8; j++)
        {
            battleDataPacket.m_SelfData.m_PlayerData.mTeamData.Troop[j] = (uint) troopID[j];
        }

        // Whatever troopID holds at mainShipPos is replaced by the main ship type; InitShipInfos
        // then marks that slot Main.
        battleDataPacket.m_SelfData.m_PlayerData.mTeamData.Troop[mainShipPos] = (uint) mainShip.ShipType;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor = new TroopPropFactorData();
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.m_FubenBuff = (uint) fubenBuff;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander = new CommanderArchive();
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mAttack = (uint) eCommander.mAttack;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mAttackGrowth = (byte) eCommander.mAttackGrowth;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mDefence = (uint) eCommander.mDefence;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mDefGrowth = (byte) eCommander.mDefGrowth;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mShield = (uint) eCommander.mShield;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mShieldGrowth = (byte) eCommander.mShieldGrowth;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.muCommanderType = (uint) eCommander.CommanderType;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.muLevel = (ushort) eCommander.Level;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mUpGradeLv = (byte) eCommander.mUpGradeLv;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mCommand = (uint) eCommander.mCommand;
        battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mCommandGrowth = (byte) eCommander.mCommandGrowth;
        int eyeIndex;

        // Reads exactly eight eyes, so eyes needs eight non-null entries. Property and value are
        // narrowed to ushort.
        for (eyeIndex = 0; eyeIndex < 8; eyeIndex++)
        {
            EmulatorBatEyeInfo emulatorBatEyeInfo = eCommander.eyes[eyeIndex];
            var attrValue = new AttrValue
            {
                mAttrID = (ushort) emulatorBatEyeInfo.baseProperty,
                mValue = (ushort) emulatorBatEyeInfo.value
            };
            battleDataPacket.m_SelfData.m_PlayerData.mTroopFactor.mCommander.mBattleEyeAttr[eyeIndex] = attrValue;
        }

        // Initial seed 0 to 999; each run replaces it through ReFillRandList.
        battleDataPacket.mRandSeed = (uint) UnityEngine.Random.Range(0, 1000);
        return battleDataPacket;
    }
}

[Serializable]
public class EmulatorBatEyeInfo
{
    public BasePropertyType baseProperty;

    public int value;
}

[Serializable]
public class EmulatorCommander
{
    /// <summary>
    /// GeneratePlayerData reads all eight entries.
    /// </summary>
    public EmulatorBatEyeInfo[] eyes = new EmulatorBatEyeInfo[8];

    public int CommanderType;

    public int Level;

    public int mAttack;

    public int mAttackGrowth;

    public int mDefence;

    public int mDefGrowth;

    public int mShield;

    public int mShieldGrowth;

    public int mCommand;

    public int mCommandGrowth;

    public List<EmulatorCommanderSkill> mSkillList;

    public int mUpGradeLv;
}

[Serializable]
public class EmulatorCommanderSkill
{
    public int m_uSkillID;

    public byte m_uSkillType;

    public byte m_IsActive = 1;
}

[Serializable]
public class EmulatorMainShipInfo
{
    /// <summary>
    /// Used both as the main ship memory type and as the troop ID written into the main-ship slot.
    /// </summary>
    public int ShipType;

    public int Shoot;

    public int Miss;

    public int Attack;

    public int Defence;

    public int Shield;

    public int Speed;

    public int Critical;

    public int FinishAttack;

    public List<int> Skills;
}
