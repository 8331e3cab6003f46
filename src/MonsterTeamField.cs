/*
 * Defines the MonsterType values and a monster-team row of 18 columns: up to eight member monster
 * IDs followed by formation, reward, patrol, respawn, AI, level and name data.
 * CalculateMonsterBattleForce looks members up in the MonsterField table, so that table must
 * already be loaded.
 */
using System;
using UnityEngine;

public enum MonsterType
{
    Normal = 1, //普通怪型
    Boss = 2, //boss怪型
}

public class MonsterTeamField : Field{
    private const uint count = 18;
    /// <summary>
    /// Columns 1 through 8 hold member IDs, so the fixed fields start at column 9.
    /// </summary>
    private const uint MaxMonsterNum = 8;

    /// ID
    public int ID;
    /// 怪物ID
    public int[] MonsterIDs;
    /// 怪物阵型
    public int LineUpID;//通过该ID索引行军数据表,方便迁移行军数据
    /// 怪物NpcID
    public int MonsterNpcID;//通过该ID索引行军数据表,方便迁移行军数据
    /// 击杀奖励科研值
    public int Exp;
    /// 击杀奖励指挥官科研值
    public int CommanderExp;
    /// 巡逻半径
    public int PatrolRadious;
    /// 重生时间
    public ushort RebornTime;
    /// 怪物AI
    public int MonsterAIID;

    public uint mTeamLevel;//怪物等级
    public string mTeamName;//怪物名

    /// <summary>
    /// 计算怪物战力
    /// </summary>
    public int CalculateMonsterBattleForce()
    {
        int nMonsterBattleForce = 0;
        // Slots of 0 or less count as empty. For example, IDs 101, 0 and 102 with battleForce 500
        // and 700 give 1200.
        for (int i = 0; i < MonsterIDs.Length; i++)
        {
            if (MonsterIDs[i] <= 0)
            {
                continue;
            }
            MonsterField monsterField = Table<MonsterField>.GetField(MonsterIDs[i]);
            nMonsterBattleForce += monsterField.battleForce;
        }
        return nMonsterBattleForce;
    }
	public override int GetKey()
	{
		return ID;
	}

	
	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			MonsterIDs = new int[MaxMonsterNum];
			for (uint i = 0; i < MaxMonsterNum; i++)
			{
                MonsterIDs[i] = int.Parse(fields[i + 1]);
			}
            
			LineUpID = int.Parse(fields[9]);
            MonsterNpcID = int.Parse(fields[10]);
            Exp = int.Parse(fields[11]);
            CommanderExp = int.Parse(fields[12]);
            PatrolRadious = int.Parse(fields[13]);
            // ushort.Parse rejects the row for values outside 0 to 65535.
            RebornTime = ushort.Parse(fields[14]);
            MonsterAIID = int.Parse(fields[15]);

            mTeamLevel = uint.Parse(fields[16]);
            mTeamName = fields[17];
        }
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
