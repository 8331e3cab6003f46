/*
 * Guides the player toward a map deploy. Checks run in a set order: player level at least 3, the
 * deploy's required level, the activity, then whether a tower or story dungeon is locked. Outside
 * any instance it travels at once through AgainCallBack. In the same map, or the same kind of
 * instance, it switches to the "Navigate" state. Otherwise it asks the player to confirm leaving
 * the current instance, and the confirm button runs AgainCallBack.
 */
using UnityEngine;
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
		if (3 > Player.PlayerBase.muLevel)
		{
			CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.NavigateOpenLv), 3));
			return false;
		}
		MapDeployField field = Table<MapDeployField>.GetField(this.miTargetDeployId);
		if (field.mNeedLevel > Player.PlayerBase.muLevel)
		{
			CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelLowNotOpen).mStrContent, field.mNeedLevel));
			return false;
		}
		if (!this.CheckActivity(true))
		{
			return false;
		}
		// Only maps that are dungeons with a config row are checked for lock state; other types
		// skip this check.
		FubenType fubenTypeByMapID = FubenMgr.GetFubenTypeByMapID(this.miTargetMapId);
		if (fubenTypeByMapID != FubenType.FB_UNKNOW)
		{
			FubenConfigField fubenField = Table<FubenConfigField>.GetField(this.miTargetMapId);
			if (fubenField != null)
			{
				bool isLocked = false;
				if (fubenTypeByMapID == FubenType.FB_TOWER)
				{
					int newestTowerFubenMapID = FubenMgr.GetNewestTowerFubenMapID();
					// Tower maps beyond the newest one reached are locked. With newest 1005, a
					// target of 1006 is refused.
					if (this.miTargetMapId > newestTowerFubenMapID)
					{
						isLocked = true;
					}
				}
				else
				{
					if (fubenTypeByMapID == FubenType.FB_STORY)
					{
						if (!FubenMgr.IsOpen(fubenField.miFubenID, fubenField.miFubenStageID) || !FubenMgr.CheckCanEnterFuben(fubenField.miFubenID, false))
						{
							isLocked = true;
						}
					}
				}
				if (isLocked)
				{
					CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotOpenFB).mStrContent);
					return false;
				}
			}
		}
		bool inFuben = FubenMgr.IsPlayerInFuben();
		bool inEndlessMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool inPvpFubenDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool inAllianceFuben = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		// Outside every kind of instance the trip starts right away, yet false is returned as no
		// state change happens here.
		if (!inFuben && !inEndlessMarch && !inPvpFubenDefend && !inAllianceFuben)
		{
			this.AgainCallBack(null);
			return false;
		}
		// Already on the target map, the lead only switches to "Navigate"; if that state is
		// already active, a tip is shown instead.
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
			// already inside that kind of map, it counts as the same map. EndlessMarch, PvpFuben and
			// AllianceFuben deploys match endless march, PVP defend and alliance; ENTRANCE compares the dungeon type in mParam2.
			if (this.miTargetMapId <= 0)
			{
				bool inTargetKind = false;
				if ((field.DeployType == (byte)DEPLOY_TYPE.EndlessMarch && inEndlessMarch) || (field.DeployType == (byte)DEPLOY_TYPE.PvpFuben && inPvpFubenDefend) || (field.DeployType == (byte)DEPLOY_TYPE.AllianceFuben && inAllianceFuben))
				{
					inTargetKind = true;
				}
				else
				{
					if (field.DeployType == (byte)DEPLOY_TYPE.ENTRANCE)
					{
						FubenType fubenType = (FubenType)field.mParam2;
						FubenType currentFubenType = FubenMgr.GetFubenTypeByMapID(Player.MapID);
						if (fubenType == currentFubenType && fubenType != FubenType.FB_UNKNOW)
						{
							inTargetKind = true;
						}
					}
				}
				if (inTargetKind)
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
			// The exit prompt is picked in this order: seal, endless march, PVP defend, alliance,
			// tower, then any other dungeon, so the first match wins.
			bool inSealFuben = FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_SEAL;
			bool inTowerFuben = FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_TOWER;
			string arg = string.Empty;
			if (inSealFuben)
			{
				arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_SealFuben);
			}
			else
			{
				if (inEndlessMarch)
				{
					arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Endless);
				}
				else
				{
					if (inPvpFubenDefend)
					{
						arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Time);
					}
					else
					{
						if (inAllianceFuben)
						{
							arg = StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_Alliance);
						}
						else
						{
							if (inTowerFuben)
							{
								FubenConfigField towerField = Table<FubenConfigField>.GetField((int)Player.MapID);
								arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_TowerFuben), towerField.mstrStageName);
							}
							else
							{
								if (inFuben)
								{
									FubenConfigField stageField = Table<FubenConfigField>.GetField((int)Player.MapID);
									arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Lead_Exit_NomalFuben), stageField.mstrStageName);
								}
							}
						}
					}
				}
			}
			// Returns false while the dialog is open; confirming calls AgainCallBack with the
			// button object.
			AgainToVerify.ShowVerifyInfo(arg, new UIEventListener.VoidDelegate(this.AgainCallBack), SettingMgr.PlayFlag.Play_None);
			return false;
		}
	}

	/// <summary>
	/// Called with null for direct travel, so the dialog is closed only when the call comes from
	/// the confirm button. It hides the alliance, activity and vitality UIs and clears seal data
	/// when leaving a seal dungeon before sailing to the target.
	/// </summary>
	private void AgainCallBack(GameObject obj)
	{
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
		if (FubenMgr.GetFubenTypeByMapID(Player.MapID) == FubenType.FB_SEAL)
		{
			FubenMgr.ClearSealDataOnExitFuben();
		}
		SpaceFlight.SailingEndOpenFBUI(this.miTargetDeployId, this.miTargetMapId);
	}
}
