/*
 * Guides the player to a UI, after an optional game state change and building check. When the
 * state has to change, OnUIRootIsReady is registered before ChangeState; onUIRootReady then opens
 * the UI and clears LeadLogic, which unregisters through Clear.
 */
using UnityEngine;
public class Lead_OpenUI : LeadInfo
{
	private string mstrStateName = string.Empty;

	private int miBuildType = -1;

	private string mstrUIPath = string.Empty;

	public void Init(string astrStateName, int aiBuildType, string astrUIPath, int aiActivityID)
	{
		this.mstrStateName = astrStateName;
		this.miBuildType = aiBuildType;
		this.mstrUIPath = astrUIPath;
		this.mnActivityID = aiActivityID;
	}

	public void Init(string astrStateName, int aiBuildType, string astrUIPath)
	{
		this.Init(astrStateName, aiBuildType, astrUIPath, -1);
	}

	public override bool ProcessLead()
	{
		if (!this.CheckActivity(true))
		{
			return false;
		}
		string name = GameState.Current.GetName();
		// No lead runs during the "Update" or "Login" states.
		if (name == "Update" || name == "Login")
		{
			return false;
		}
		if (this.mstrUIPath == PathConfig.FriendUI && !RelationMgr.IsFunOpen(true))
		{
			return false;
		}
		// A lead that changes state is refused during endless march.
		if (!string.IsNullOrEmpty(this.mstrStateName) && Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
		{
			CommonTip.PushMsg(STRDIC_TYPE.NoNavigateInFuben, new object[0]);
			return false;
		}
		// A building type of 0 or more needs that building built (highest level above 0) and a
		// free copy of it; the GUID and position of that copy are passed to HomeUIBase before the
		// UI opens.
		if (this.miBuildType >= 0)
		{
			int buildHighestLvByType = HomeData.GetBuildHighestLvByType(this.miBuildType, true);
			if (buildHighestLvByType <= 0)
			{
				CommonTip.PushMsg(STRDIC_TYPE.PlayerCurNoBuild, new object[]
				{
					HomeData.GetBuildNameByType((BuildType)this.miBuildType)
				});
				return false;
			}
			BuildingArchive selfFreeHightLvBuild = HomeData.GetSelfFreeHightLvBuild(this.miBuildType);
			if (selfFreeHightLvBuild == null)
			{
				CommonTip.PushMsg(STRDIC_TYPE.BuildIsBusy, new object[]
				{
					HomeData.GetBuildNameByType((BuildType)this.miBuildType)
				});
				return false;
			}
			HomeUIBase.SetInfo(selfFreeHightLvBuild.m_uBuildGUID, selfFreeHightLvBuild.m_nBuildPos);
		}
		// Registration comes before ChangeState so the ready event cannot be missed; when the
		// state already matches or none is given, the UI opens now.
		if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(this.mstrStateName) && name != this.mstrStateName)
		{
			EventMgr.RegisterEvent(EventEnum.OnUIRootIsReady, new EventMgr.Fun(this.onUIRootReady));
			GameState.ChangeState(this.mstrStateName);
		}
		else
		{
			this.OpenUI();
		}
		return true;
	}

	public override void Clear()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnUIRootIsReady, new EventMgr.Fun(this.onUIRootReady));
	}

	public void OpenUI()
	{
		// This path opens through a request to PvpWorldCupManager rather than through
		// UIMgr.ShowUI.
		if (this.mstrUIPath == PathConfig.WorldCupRentUI)
		{
			PvpWorldCupManager.RqOpenMainUI();
			return;
		}
		if (string.IsNullOrEmpty(this.mstrUIPath))
		{
			return;
		}
		UIMgr.GetInstence().ShowUI(this.mstrUIPath);
	}

	public void onUIRootReady(EventArgEx arg)
	{
		// The UI opens only if the state reached is the one asked for; the lead is cleared either
		// way.
		if (GameState.Current.GetName() == this.mstrStateName)
		{
			this.OpenUI();
		}
		Singleton<LeadLogic>.Instance().Clear();
	}
}
