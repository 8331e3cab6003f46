/*
 * Static helper for monster deploy points. It finds a deployed object's MonsterAI to stop, resume
 * or kill it, and keeps a per-deploy-ID reborn schedule in a static dictionary. Kill events that
 * pass the filter in ProcKillMonEvent go to MonsterDie, which records the server minute of
 * rebirth. The remaining-time query turns that minute back into seconds, and Clear empties the
 * schedule.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterManager
{
    /// <summary>
    /// Values are absolute server minutes, computed as seconds / 60 and truncated to ushort.
    /// </summary>
    private static Dictionary<int, ushort> mRebornTime = new Dictionary<int, ushort>();

    public static void StopTargetMonster(uint deployID)
    {
        GameObject deployObj = SpaceFlight.GetDeployObject(deployID);
        if (deployObj != null)
        {
            MonsterAI monsterAI = deployObj.GetComponent<MonsterAI>();
            if (monsterAI != null)
            {
                monsterAI.StopMoving();
            }
        }
    }

    public static void MonsterMove(uint deployID)
    {
        GameObject deployObj = SpaceFlight.GetDeployObject(deployID);
        if (deployObj != null)
        {
            MonsterAI monsterAI = deployObj.GetComponent<MonsterAI>();
            if (monsterAI != null)
            {
                monsterAI.ContinueMove();
            }
        }
    }

	/// <summary>
	/// The reborn minute is the team's RebornTime plus the current minute. For example, a server
	/// time of 600 s is minute 10, and a RebornTime of 5 stores 15. An existing entry is
	/// overwritten.
	/// </summary>
	public static void AddRebornMonster(int mondeployID)
	{
        MapDeployField mapdeploy = Table<MapDeployField>.GetField(mondeployID);
		MonsterTeamField monsterTeam = Table<MonsterTeamField>.GetField (mapdeploy.MonsterTeamID);
		if(mRebornTime.ContainsKey(mondeployID))
		{
			mRebornTime[mondeployID] = (ushort)(monsterTeam.RebornTime + Player.GetCurServerTime()/60);
		}
		else
		{
			mRebornTime.Add(mondeployID, (ushort)(monsterTeam.RebornTime + Player.GetCurServerTime()/60));
		}
	}

	public static void RemoveRebornMonster(int mondeployID)
	{
		if (mRebornTime.ContainsKey (mondeployID)) 
		{
			mRebornTime.Remove(mondeployID);	
		}
	}

	public static void AddRebornTime(int mondeployID, ushort rebornTime)
	{
		// Unlike AddRebornMonster, this uses Add, which throws if the ID already has an entry.
		mRebornTime.Add(mondeployID, rebornTime);
	}

	/// <summary>
	/// Checks only that an entry exists; the stored minute is not compared with the clock.
	/// </summary>
	public static bool CheckMonsterReborning(int mondeployID)
	{
		if(!mRebornTime.ContainsKey(mondeployID))
		{
			return false;
		}

		return true;
	}

	public static float GetRebornTime(int mondeployID)
	{
		if(mRebornTime.ContainsKey(mondeployID))
		{
			uint curServerTime = Player.GetCurServerTime();
			ushort curTimeMinute = mRebornTime[mondeployID];
			ushort curTime = (ushort)(curServerTime/ 60);
			// Rounds up by a whole minute. For example, a stored 15 and a current 12 give
			// (15−12+1)×60 = 240 s; a stored 15 at minute 17 gives −60, which is returned as 0.
			float leftTime = ((float)(curTimeMinute - curTime +1)) * 60.0f;
			if(leftTime <= 0.0f)
			{
				return 0.0f;
			}
			return leftTime;
		}
		return 0.0f;
	}


	public static void ProcKillMonEvent(PLAYER_EVENT type, int nParam0, int nParam1, int nParam2)
	{
		int group = nParam0;
		int deployID = nParam1;
		// Only monster kills with group 1 pass; nParam1 is the deploy ID.
		if (type != PLAYER_EVENT.EVENT_KILLMONSTER || group != 1)
		{
			return;
		}
        MapDeployField mapDeploy = Table<MapDeployField>.GetField(deployID);
        // Only deploy type 1 with a non-negative reborn flag goes on to MonsterDie.
        if (mapDeploy.DeployType != 1)
        {
            //怪物刷新点
            return;
        }
		if(mapDeploy.mMonsterRebornFlag<0)
        {
            //重生功能未启用
            return;
        }
		MonsterDie ((uint)deployID);
	}

	public static void MonsterDie(uint deployID)
	{
		GameObject deployObj = SpaceFlight.GetDeployObject(deployID);
		if (deployObj != null)
		{
			MonsterAI monsterAI = deployObj.GetComponent<MonsterAI>();
			if (monsterAI != null)
			{
				monsterAI.MonsterDie();
			}
		}
		AddRebornMonster ((int)deployID);
	}

	public static void Clear()
	{
		mRebornTime.Clear ();	
	}
}
