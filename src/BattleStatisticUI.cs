/*
 * Runs the post-battle statistics window. Static Show stores the show-at-once flag and a callback,
 * then asks UIMgr to open the prefab. When the instance starts, it passes its own GameObject to
 * the callback and fills the screen. UpdateShipBars writes names and power for both sides,
 * choosing the enemy source by battle logic type, then ranks own ships by damage and heal and
 * fills one Infos row each. OnDestroy resets the static state, so Show must set it again before
 * each opening.
 */
using UnityEngine;

public class BattleStatisticUI : MonoBehaviour 
{
	public delegate void GameObjectCallBack(GameObject obj);

	public BattleStatisticShipInfo[] Infos;
	public UILabel mMyName;
	public UILabel mMyPower;
	public UILabel mEnemyPower;
	public UILabel mEnemyName;

	/// <summary>
	/// Static, because Show stores it before any instance exists; Start reads it.
	/// </summary>
	private static GameObjectCallBack mCallback;
    private static bool bShowAtOnce=false; 

	static public void Show(bool showAtOnce,GameObjectCallBack callback,GameObject parent)
	{
        bShowAtOnce = showAtOnce;
		mCallback = callback;
		UIMgr.GetInstence().ShowUIEx(PathConfig.BattleStatisticUI,parent, null);
	}
	static public void Hide()
	{
		UIMgr.GetInstence().HideUI(PathConfig.BattleStatisticUI);
	}

    void OnDestroy()
    {
        mCallback = null;
        bShowAtOnce = false;
        UIMgr.GetInstence().HideUI(PathConfig.BattleStatisticUI);
    }

	void Start()
	{
		// The callback runs before the bars are filled.
		if(mCallback != null) mCallback(gameObject);
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);
		UpdateShipBars();
	}

	private void UpdateShipBars()
	{
		string str = StrDicField.GetStr(STRDIC_TYPE.BattleForce);
		mMyName.text = Player.PlayerBase.mszName;
        // Any value other than 1 shows the default name instead of the stored one.
        if (Player.PlayerBase.m_bResetName != 1)
        {
            mMyName.text = StrDicField.GetStr(STRDIC_TYPE.PlayerdefaultName);
        }
		// In the world-cup primary stage the enemy comes from the EnemyData dictionary, and a
		// missing GUID leaves both enemy labels unchanged. Later stages look the enemy up with
		// GetWorldCupData.
		if (BattleManager.BattleLogicType == BattleLogicType.BT_LOGCI_WORLDCUP)
		{
			mMyPower.text = str + BattleManager.MyPower;
			if (PvpWorldCupMsg.mState == WordlCupGameState.WORLDCUP_PRIMARY)
			{
				if (PvpWorldCupManager.EnemyData.ContainsKey(PvpWorldCupMsg.muEnemyGUID))
				{
					mEnemyName.text = PvpWorldCupManager.EnemyData[PvpWorldCupMsg.muEnemyGUID].m_szName;
					mEnemyPower.text = str + PvpWorldCupManager.EnemyData[PvpWorldCupMsg.muEnemyGUID].m_uBattleEff;
				}
			}
			else
			{
				PvpWorldCupEnemyDataMsg worldcupData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState,PvpWorldCupMsg.mGroup,PvpWorldCupMsg.muEnemyGUID);
				mEnemyName.text = worldcupData.m_szName;
				mEnemyPower.text = str + worldcupData.m_uBattleEff;
			}
		}
		else
		{
			mMyPower.text = str + BattleManager.MyPower;
			// uint.MaxValue means no enemy force was recorded, so the force is summed from the
			// deploy's monster team instead.
			if (Player.TempData.mEnemyBattleForce != uint.MaxValue)
			{
				mEnemyPower.text = str + Player.TempData.mEnemyBattleForce;
			}
			else
			{
				int monsterTeamID = (int)Table<MapDeployField>.GetField(BattleManager.Deploy).MonsterTeamID;
				mEnemyPower.text = str + GetMonsterTeamBattleForce((int)monsterTeamID);
			}
			
			mEnemyName.text = Table<MapDeployField>.GetField(BattleManager.Deploy).DeployName;
		}
		
		// This chain runs after the one above and overwrites the enemy name and power for these
		// types; alliance battles also overwrite the player's power.
		if (BattleManager.BattleLogicType == BattleLogicType.BT_LEARNFROM)
		{
			mEnemyPower.text = str + OtherPlayer.ArenaData.mBattleValue;
			mEnemyName.text = OtherPlayer.Name;
		}
		else if (BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS || BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
		{
			if(BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
			{
				mEnemyName.text = Singleton<PvpFubenMgr>.Instance().GetBattleName();
				mEnemyPower.text = str + Singleton<PvpFubenMgr>.Instance().GetBattleValue();
			}
			else if(BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS)
			{
				EndlessArchive EAData = Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive();
				mEnemyName.text = EAData.mSimpleArenaData.mszName;
				mEnemyPower.text = str + EAData.mSimpleArenaData.mBattleValue;
			}
		}
		else if (BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE)
		{
			mMyPower.text = str + BattleManager.AllianceMyPower;
			mEnemyName.text = BattleManager.AllianceEnemyName;
			mEnemyPower.text = str + BattleManager.AllianceEnemyPower;
		}
		else if (BattleManager.BattleLogicType == BattleLogicType.BT_ARENA)
		{
			mEnemyName.text = ArenaMainUI.ArenaTargeData.mszName;
			mEnemyPower.text = str + ArenaMainUI.ArenaTargeData.mBattleValue;
		}
		else if(BattleManager.BattleLogicType == BattleLogicType.BT_STAR_CAPTURE)
		{
			// For non-PVE star capture, the name and power come from the mining point. If the
			// command or the point is missing, the labels keep the deploy-table values set
			// earlier.
			if(BattleManager.Balance.mEnemyType != BATTLE_TYPE_CLIENT.PVE)
			{
				StarCaptureBattleCmd srCmd = BattleDelegate.GetBattleCmd() as StarCaptureBattleCmd;
				if(srCmd != null)
				{
					uint id = srCmd.mMiningID;
					MiningPoint point = Singleton<MiningManager>.Instance().GetMiningPoint(id);
					if(point != null)
					{
						if(mEnemyName != null)
							mEnemyName.text = srCmd.mMingingPlayerName;
						if(mEnemyPower != null)
							mEnemyPower.text = str + point.mBattleValue;
					}
				}
			}
		}

		BattleStatistic b = BattleManager.mBattleStatistic;
		Debug.Log(b.mBattleTime);
		int id2 = 0;
		System.Collections.Generic.SortedDictionary<long,BattleShipStatistic> ships = new System.Collections.Generic.SortedDictionary<long, BattleShipStatistic>();
		// Starting at 1 keeps the fill divisions below from dividing by zero. A ship with 500
		// damage against a best of 1000 gets a 0.5 bar.
		int maxHurt = 1;
		int maxHeal = 1;
		foreach (BattleShipStatistic ss in b.mSelfTeam)
		{
			// The counter advances before null entries are skipped, so each ship keeps its slot
			// index in mSelfTeam.
			id2++;
			if (ss == null) continue;
			ships.Add(GetListKey(ss, id2-1),ss);
			if ((int)ss.lDPS > maxHurt)
			{
				maxHurt = (int)ss.lDPS;
			}
			if ((int)ss.lHPS > maxHeal)
			{
				maxHeal = (int)ss.lHPS;
			}
		}
		int idx = 0;
		// The keys are negated, so ascending order lists ships from highest damage down; idx then
		// gives both the Infos row and the rank.
		foreach (var kvp in ships)
		{
			BattleShipStatistic ss = kvp.Value;
			if (ss == null)
			{
				continue;
			}
			BattleStatisticShipInfo info = Infos[idx];
			bool bAlive = false;
			bool bRepaired = false;
			// Lost is checked first, and the repaired check runs only for ships that were not
			// lost.
			bool bLost = IsLost(ss.Pos);
			if (!bLost)
				bRepaired = IsBroken(ss.Pos);
			bAlive = (!bRepaired && !bLost);
			// The rank is shown 1-based, and so is the position, as Pos+1.
			info.SetUpAndShow(ss.TableID,
				b.mMainShipPos == ss.Pos?true:false,bShowAtOnce,
				(int)ss.lDPS,
				(int)ss.lHPS,
				(float)ss.lDPS/(float)maxHurt,
				(float)ss.lHPS/(float)maxHeal,
				bAlive, bRepaired,
				bLost, idx+1, ss.Pos+1);
			idx++;
		}
	}

	private long GetListKey(BattleShipStatistic ship,int shipIdx)
	{
		// Damage dominates, heal breaks ties and the slot index keeps keys distinct for fewer than
		// ten slots. For example, damage 3, heal 20 and index 1 give 300000201, stored as
		// -300000201.
		long key = ship.lDPS * 100000000L + ship.lHPS * 10 + shipIdx;
		return -key;
	}

	/// <summary>
	/// A linear scan of TeamBroken for a matching ship position.
	/// </summary>
	bool IsBroken(int shipPos)
	{
		foreach (var lost in BattleManager.TeamBroken)
		{
			if (lost.mShipPos == shipPos)
				return true;
		}
		return false;
	}
	/// <summary>
	/// The same scan over TeamLost.
	/// </summary>
	bool IsLost(int shipPos)
	{
		foreach (var lost in BattleManager.TeamLost)
		{
			if (lost.mShipPos == shipPos)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Sums the battle force of the team's monsters, skipping IDs of zero or below as empty slots.
	/// </summary>
	private int GetMonsterTeamBattleForce(int monsterTeamID)
	{
		int battleForce = 0;
		MonsterTeamField field = Table<MonsterTeamField>.GetField(monsterTeamID);
		foreach(var monsterID in field.MonsterIDs)
		{
			if(monsterID <= 0)
			{
				continue;
			}
			MonsterField monsterData = Table<MonsterField>.GetField(monsterID);
			battleForce += monsterData.battleForce;
		}
		return battleForce;
	}
}
