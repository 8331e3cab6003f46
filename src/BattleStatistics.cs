/*
 * Tallies damage and healing per ship of one eight-slot team during a battle and turns the totals
 * into per-second averages. Init converts the battle time and creates a BattleShipStatistic for
 * each occupied troop slot. AnalysEffects or AnalysEffectsEnemy then walks the skill effects,
 * credits each result to a slot, and finally divides every tally by the battle time. Results for a
 * slot with no statistic object are dropped, so Init must come first.
 */
using System.Collections.Generic;
using UnityEngine;

//每次(战斗)的数据记录
public class BattleStatistic
{
    public float mBattleTime;
    public int mMainShipPos;
    public bool mAlliance;
    public BattleShipStatistic[] mSelfTeam = new BattleShipStatistic[8];

    //初始化战斗记录器 （有一些战斗信息在初始化时确定）
    public void Init(PlayerTeamData teamData, int battleTime)
    {
        Clean();
        // The time is divided by 1000 (for example, 90000 becomes 90.0), and this value later
        // divides the totals.
        mBattleTime = (float)battleTime / 1000.0f;
        mMainShipPos = teamData.mMainShipIndex;
        // Troop must have at most eight entries, since each index is used directly as a slot in
        // mSelfTeam.
        for (int i = 0; i < teamData.Troop.Length; ++i)
        {
            uint ID = teamData.Troop[i];
            // IDs 0 and uint.MaxValue mark empty slots, which stay null and therefore collect no
            // statistics.
            if (ID == 0 || ID == uint.MaxValue)
            {
                continue;
            }
            mSelfTeam[i] = new BattleShipStatistic();
            mSelfTeam[i].TableID = (int)ID;
            mSelfTeam[i].Pos = i;
        }
    }

    public void Clean()
    {
        mBattleTime = 0;
        mMainShipPos = 0;
        mAlliance = false;
        mSelfTeam = new BattleShipStatistic[8];
    }

    //分析战斗结果集
    public void AnalysEffects(List<BG_SkillEffect> effects)
    {
        // Release indices 0 to 7 are this team. A result without bit 128 from one of them is
        // credited to the releasing ship. A result with bit 128 from a releaser at 8 or above is
        // credited to the ship at m_SelfIndex, which must be below 8. Every other combination is
        // ignored.
        foreach (var effect in effects)
        {
            foreach (var result in effect.m_Result)//每条效果可以有多个目标（比如aoe技能）
            {
                if (result == null)
                    continue;
                //自己用的技能
                if (effect.m_ReleaseIndex < 8)
                {
                    //自己的状态或治疗技能（替别人）都算在自己头上
                    if ((result.m_EffResult & 128) <= 0)
                    {
                        //技能对其他对象的数据统计
                        var resultTarget = mSelfTeam[effect.m_ReleaseIndex];
                        if (resultTarget != null)
                        {
                            resultTarget.HandleResult(effect, result);    //目标所属于玩家，统计放进玩家达到的数据中
                        }
                    }
                }
                else
                {
                    if ((result.m_EffResult & 128) > 0)
                    {
                        //技能对自己的数据统计
                        var resultTarget = mSelfTeam[result.m_SelfIndex];
                        if (resultTarget != null)
                        {
                            resultTarget.HandleResult(effect, result);    //目标所属于玩家，统计放进玩家达到的数据中
                        }
                    }
                }
            }
        }
        // Totals are never reset here, so a second call adds on top of the first and the averages
        // use the combined totals.
        foreach (var ship in mSelfTeam)
        {
            if (ship != null)
                ship.CalcAverage(mBattleTime);
        }
    }

    //分析敌方战斗结果集
    public void AnalysEffectsEnemy(List<BG_SkillEffect> effects)
    {
        // Mirrors AnalysEffects for the opposing team, whose indices 8 to 15 are folded into the
        // same eight slots by modulo 8. For example, a result without bit 128 released by index 11
        // is credited to slot 3. A result with bit 128 from a releaser below 8 goes to m_SelfIndex
        // modulo 8.
        foreach (var effect in effects)
        {
            foreach (var result in effect.m_Result)//每条效果可以有多个目标（比如aoe技能）
            {
                if (result == null)
                    continue;
                //自己用的技能
                if (effect.m_ReleaseIndex >= 8)
                {
                    //自己的状态或治疗技能（替别人）都算在自己头上
                    if ((result.m_EffResult & 128) <= 0)
                    {
                        //技能对其他对象的数据统计
                        var resultTarget = mSelfTeam[effect.m_ReleaseIndex % 8];
                        if (resultTarget != null)
                        {
                            resultTarget.HandleResult(effect, result);    //目标所属于玩家，统计放进玩家达到的数据中
                        }
                    }
                }
                else
                {
                    if ((result.m_EffResult & 128) > 0)
                    {
                        //技能对自己的数据统计
                        var resultTarget = mSelfTeam[result.m_SelfIndex % 8];
                        if (resultTarget != null)
                        {
                            resultTarget.HandleResult(effect, result);    //目标所属于玩家，统计放进玩家达到的数据中
                        }
                    }
                }
            }
        }
        foreach (var ship in mSelfTeam)
        {
            if (ship != null)
                ship.CalcAverage(mBattleTime);
        }
    }
}

public class BattleShipStatistic
{
    public int Pos;
    public int TableID;

    public float DPS;
    public float HPS;

    /// <summary>
    /// These are running totals; DPS and HPS only hold meaningful values after CalcAverage.
    /// </summary>
    public long lDPS;
    public long lHPS;

    /// <summary>
    /// Bit 128 makes the whole value healing. Otherwise a non-negative value counts as damage and a
    /// negative one as healing of its absolute value, so -300 adds 300 to lHPS.
    /// </summary>
    public void HandleResult(BG_SkillEffect skeff, BG_EffectResult skRslt)
    {
        //治疗技能
        if ((skRslt.m_EffResult & 128) > 0)
        {
            AddHeal(skRslt.m_Damage);
        }
        else
        {
            //伤害技能
            if (skRslt.m_Damage >= 0)
                AddDamage(skRslt.m_Damage);
            else
                AddHeal(-skRslt.m_Damage);
        }
    }

    public void AddDamage(int damage)
    {
        lDPS += damage;
    }

    public void AddHeal(int heal)
    {
        lHPS += heal;
    }

    //计算平均伤害及治疗
    public void CalcAverage(float time)
    {
        // Uses float division, so 4500 over 90 seconds gives 50; a time of 0 yields infinity or
        // NaN rather than an exception.
        DPS = lDPS / time;
        HPS = lHPS / time;
    }
}
