using UnityEngine;
/// <summary>
/// Sends the player to a deploy point on a map after level, activity and dungeon-access checks.
/// </summary>
public class Lead_GoTarget : LeadInfo
{
	private int miTargetDeployId = -1;

	private int miTargetMapId = -1;

	public void Init(int aiDeployId, int aiMapId, int aiActivityID)
	{
		this.miTargetDeployId = aiDeployId;
		this.miTargetMapId = aiMapId;
		this.mnActivityID = aiActivityID;
	}

	public void Init(int aiDeployId, int aiMapId)
	{
		this.Init(aiDeployId, aiMapId, -1);
	}

	public override bool ProcessLead()
	{
		// Navigation is only available from level 3.
		if (3 > Player.PlayerBase.muLevel)
		{
			string text = string.Format(StrDicField.GetStr(STRDIC_TYPE.NavigateOpenLv), 3);
			CommonTip.PushMsg(text);
			return false;
		}
		MapDeployField field = Table<MapDeployField>.GetField(this.miTargetDeployId);
		if (field.mNeedLevel > Player.PlayerBase.muLevel)
		{
			string text2 = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelLowNotOpen).mStrContent, field.mNeedLevel);
			CommonTip.PushMsg(text2);
			return false;
		}
		if (!this.CheckActivity(true))
		{
			return false;
		}
		FubenType fubenTypeByMapID = FubenMgr.GetFubenTypeByMapID(this.miTargetMapId);
		if (fubenTypeByMapID != FubenType.FB_UNKNOW)
		{
			FubenConfigField field2 = Table<FubenConfigField>.GetField(this.miTargetMapId);
			if (field2 != null)
			{
				// Set when the target dungeon is locked. A tower map above the newest tower map is
				// locked; a normal dungeon must be open and enterable.
				bool flag = false;
				if (fubenTypeByMapID == FubenType.FB_TOWER)
				{
					int newestTowerFubenMapID = FubenMgr.GetNewestTowerFubenMapID();
					if (this.miTargetMapId > newestTowerFubenMapID)
					{
						flag = true;
					}
				}
				else
				{
					if (fubenTypeByMapID == FubenType.FB_STORY)
					{
						if (!FubenMgr.IsOpen(field2.miFubenID, field2.miFubenStageID) || !FubenMgr.CheckCanEnterFuben(field2.miFubenID, false))
						{
							flag = true;
						}
					}
				}
				if (flag)
				{
					CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotOpenFB).mStrContent);
					return false;
				}
			}
		}
		bool flag2 = FubenMgr.IsPlayerInFuben();
		bool flag3 = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool flag4 = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool flag5 = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		// Outside every instance the player travels at once without confirmation. It returns false
		// even though travel starts.
		if (!flag2 && !flag3 && !flag4 && !flag5)
		{
			this.AgainCallBack(null);
			return false;
		}
		// Already on the target map: switch to Navigate, unless that state is already active.
		if (Player.MapID == this.miTargetMapId)
		{
			if (GameState.Current.GetName() == "Navigate")
			{
				CommonTip.PushMsg(STRDIC_TYPE.Lead_InSameMap, new object[0]);
				return false;
			}
			GameState.ChangeState("Navigate");
			return true;
		}
		else
		{
			// A map ID of 0 or less means the target is given by deploy type. When the player is
			// already inside that kind of map, it counts as the same map. Types 7, 12 and 13 match
			// endless march, PVP defend and alliance; type 4 compares the dungeon type in mParam2.
			if (this.miTargetMapId <= 0)
			{
				bool flag6 = false;
				if ((field.DeployType == 7 && flag3) || (field.DeployType == 12 && flag4) || (field.DeployType == 13 && flag5))
				{
					flag6 = true;
				}
				else
				{
					if (field.DeployType == 4)
					{
						FubenType fubenType = (FubenType)field.mParam2;
						FubenType fubenTypeByMapID2 = FubenMgr.GetFubenTypeByMapID(Player.MapID);
						if (fubenType == fubenTypeByMapID2 && fubenType != FubenType.FB_UNKNOW)
						{
							flag6 = true;
						}
					}
				}
				if (flag6)
				{
					if (GameState.Current.GetName() == "Navigate")
					{
						CommonTip.PushMsg(STRDIC_TYPE.Lead_InSameMap, new object[0]);
						return false;
					}
					GameState.ChangeState("Navigate");
					return true;
				}
			}
			// Otherwise the player must confirm leaving the current instance. The message is
			// picked in this order: seal, endless, PVP defend, alliance, tower, normal.
			bool flag7 = FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_SEAL;
			bool flag8 = FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_TOWER;
			string arg = string.Empty;
			if (flag7)
			{
				arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_SealFuben);
			}
			else
			{
				if (flag3)
				{
					arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Endless);
				}
				else
				{
					if (flag4)
					{
						arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Time);
					}
					else
					{
						if (flag5)
						{
							arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Alliance);
						}
						else
						{
							if (flag8)
							{
								FubenConfigField field3 = Table<FubenConfigField>.GetField((int)Player.MapID);
								arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_TowerFuben), field3.mstrStageName);
							}
							else
							{
								if (flag2)
								{
									FubenConfigField field4 = Table<FubenConfigField>.GetField((int)Player.MapID);
									arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_NomalFuben), field4.mstrStageName);
								}
							}
						}
					}
				}
			}
			// AgainCallBack runs only after confirmation, so this call returns false.
			AgainToVerify.ShowVerifyInfo(arg, new UIEventListener.VoidDelegate(this.AgainCallBack), SettingMgr.PlayFlag.Play_None);
			return false;
		}
	}

	private void AgainCallBack(GameObject obj)
	{
		// obj is null on the direct call from ProcessLead. Only the confirm button's path has a
		// dialog to close.
		if (obj != null)
		{
			AgainToVerify.CloseVerifyUI();
		}
		UIMgr.GetInstence().HideUI(PathConfig.AllianceUIPath);
		if (UIMgr.GetInstence().GetUIObject(PathConfig.MissionPrefab) != null)
		{
			MissionUI.OpenUI(false);
		}
		UIMgr.GetInstence().HideUI(PathConfig.ActivityUI);
		UIMgr.GetInstence().HideUI(PathConfig.VitalityUI);
		// Seal data is cleared before leaving a seal dungeon.
		if (FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_SEAL)
		{
			FubenMgr.ClearSealDataOnExitFuben();
		}
		SpaceFlight.SailingEndOpenFBUI(this.miTargetDeployId, this.miTargetMapId);
	}
}
