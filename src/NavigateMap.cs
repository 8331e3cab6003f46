/*
 * Runs the navigation map. A static dictionary maps deploy IDs to marker transforms, and a static
 * reference to the enabled instance lets markers and dialogs call in through static methods; these
 * do nothing while no map is enabled. A marker click either shows a tip or stores the ID in
 * SpaceFlight.ClickedID and opens the dialog for its deploy type, and confirming that dialog sails
 * to the stored ID. A transmission ends only after both the enter-map reply and a 2 second timer
 * arrive, in either order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NavigateMap : MonoBehaviour
{
	/// <summary>
	/// Markers add themselves here on Awake, and UnLoad clears it.
	/// </summary>
	private static Dictionary<int, Transform> mDeployTransDic = new Dictionary<int, Transform>();

	private static NavigateMap mNaviMap = null;

	/// <summary>
	/// Set by the 2 second timer; together with mTransMsgReady it gates TransmitEnd.
	/// </summary>
	private bool mTransPrepareReady;

	/// <summary>
	/// Set when the enter-map reply event arrives.
	/// </summary>
	private bool mTransMsgReady;

	/// <summary>
	/// True from OnTransmitStart until TransmitEnd; while it is set, marker clicks are ignored.
	/// </summary>
	private bool mTransmitting;


	public static bool IsShow
	{
		get
		{
			return mNaviMap != null;
		}
	}


	private void Start()
	{
		this.CheckResearchState();
	}


	private void OnEnable()
	{
		NavigateMap.mNaviMap = this;
		this.RegisterEvents();
	}


	private void OnDisable()
	{
		// UnLoad also clears the shared marker dictionary. After this, position lookups fall back
		// to table data until markers register again.
		this.UnLoad();
	}


	private void OnSailEnd(EventArgEx arg)
	{
		this.LateDestroy();
	}


	public static void RegisterDeploy(int dID, Transform trans)
	{
		if (!NavigateMap.mDeployTransDic.ContainsKey(dID))
		{
			NavigateMap.mDeployTransDic.Add(dID, trans);
		}
		else
		{
			// For a duplicate ID, the earlier marker's GameObject is destroyed and the new
			// transform replaces it.
			UnityEngine.Object.Destroy(NavigateMap.mDeployTransDic[dID].gameObject);
			NavigateMap.mDeployTransDic[dID] = trans;
		}
	}


	public static void UnRegisterDeploy(int dID)
	{
		if (NavigateMap.mDeployTransDic.ContainsKey(dID))
		{
			NavigateMap.mDeployTransDic.Remove(dID);
		}
	}


	public static Vector2 TargetMapPos(int dID)
	{
		Vector2 result = default(Vector2);
		// A registered marker gives its local x and y. An unregistered positive ID falls back to
		// the table's PosX and PosZ divided by 4, so PosX 400 and PosZ -200 give (100, -50). IDs
		// of 0 or less give (0, 0).
		if (NavigateMap.mDeployTransDic.ContainsKey(dID))
		{
			result = new Vector2();
			result.x = NavigateMap.mDeployTransDic[dID].localPosition.x;
			result.y = NavigateMap.mDeployTransDic[dID].localPosition.y;
		}
		else
		{
			MapDeployField field = Table<MapDeployField>.GetField((uint)dID);
			if (0 < dID)
			{
				result.x = field.PosX;
				result.y = field.PosZ;
				result /= 4f;
			}
		}
		return result;
	}


	public static Vector3 TargetMapPosWorld(int dID)
	{
		// Returns the zero vector when the ID has no registered marker.
		Vector3 result = default(Vector3);
		if (NavigateMap.mDeployTransDic.ContainsKey(dID))
		{
			result.x = NavigateMap.mDeployTransDic[dID].position.x;
			result.y = NavigateMap.mDeployTransDic[dID].position.y;
			result.z = NavigateMap.mDeployTransDic[dID].position.z;
		}
		return result;
	}


	public static void Sail(uint deployID)
	{
		if (NavigateMap.mNaviMap != null)
		{
			NavigateMap.mNaviMap.SailImp(deployID);
		}
	}


	public static void Clicked(uint deployID)
	{
		if (NavigateMap.mNaviMap != null)
		{
			NavigateMap.mNaviMap.ClickTarget(deployID);
		}
	}


	public static void SailConfirm()
	{
		if (NavigateMap.mNaviMap != null)
		{
			// Sails to the ID that an earlier click stored; SailImp then resets ClickedID to 0.
			NavigateMap.mNaviMap.SailImp(SpaceFlight.ClickedID);
		}
	}


	public static uint ClickedID
	{
		get
		{
			// Reads the same value that ClickTarget writes.
			return SpaceFlight.ClickedID;
		}
	}


	private void UnLoad()
	{
		// Cancels both the hourly research check and any pending TransmitPrepareEnd.
		base.CancelInvoke();
		this.mTransmitting = false;
		this.mTransPrepareReady = false;
		this.mTransMsgReady = false;
		NavigateMap.mDeployTransDic.Clear();
		this.UnRegisterEvents();
		NavigateMap.mNaviMap = null;
	}


	private void CheckResearchState()
	{
		uint curServerTime = Player.GetCurServerTime();
		// Gives the seconds until the next whole hour of server time. At 7250 s, 7250 % 3600 is
		// 50, so the next check runs in 3550 s; exactly on the hour it waits a full 3600.
		uint secondsToNextHour = 3600u - curServerTime % 3600u;
		// The method reschedules itself by name, so it repeats hourly until CancelInvoke in UnLoad
		// stops it.
		base.Invoke("CheckResearchState", (float)secondsToNextHour);
		PlayerInterface.InitSearchStar();
	}


	private void LateDestroy()
	{
		UIMgr.GetInstence().HideUI(PathConfig.SuperBigMapDir);
	}


	private void SailImp(uint deployID)
	{
		// Picking the current target while already sailing only shows a tip; any other pick starts
		// a new sail.
		if ((int)deployID == Player.TargetID && SpaceFlight.IsSailing)
		{
			MapDeployField field = Table<MapDeployField>.GetField(deployID);
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.SailingToCurrentTarget).mStrContent;
			string msg = string.Format(format, field.DeployName);
			CommonTip.PushMsg(msg);
		}
		else
		{
			SpaceFlight.UpdateShipPos();
			// TargetID must be set before SendSailMsg, which reads it for the request.
			Player.TargetID = (int)deployID;
			SpaceFlight.ClickedID = 0u;
			this.SendSailMsg();
			SpaceFlight.CalculateSailTime();
			EventMgr.FireEvent(EventEnum.OnSailStart);
			MainShipController.IsNeedLookat = true;
		}
	}


	private void SendSailMsg()
	{
		CGReqSail sailMsg = new CGReqSail();
		sailMsg.SailType = (byte)CGReqSail.SailState.MOVE;
		sailMsg.CurrentTime = Player.GetCurServerTime();
		// The target ID is narrowed to 16 bits for the message.
		sailMsg.TargetID = (ushort)Player.TargetID;
		Player.SendMessage(sailMsg, Player.GameSession);
	}


	private void ClickTarget(uint deployID)
	{
		// Clicks are ignored while a transmission is in progress.
		if (this.mTransmitting)
		{
			return;
		}
		// Clicking the current target opens its dialog only while the ship is still sailing there;
		// once it has stopped, the ArrivedTarget tip is shown instead.
		if ((int)deployID == Player.TargetID)
		{
			if (SpaceFlight.IsSailing)
			{
				SpaceFlight.ClickedID = deployID;
				this.ShowDialog(deployID);
			}
			else
			{
				MapDeployField field = Table<MapDeployField>.GetField(deployID);
				string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.ArrivedTarget).mStrContent;
				string msg = string.Format(format, field.DeployName);
				CommonTip.PushMsg(msg);
			}
		}
		else
		{
			SpaceFlight.ClickedID = deployID;
			this.ShowDialog(deployID);
		}
	}


	private void ShowDialog(uint deployID)
	{
		MapDeployField field = Table<MapDeployField>.GetField(deployID);
		// A false result from either check stops the dialog from opening.
		if (!ServerActOpen.ActCloseTips(field))
		{
			return;
		}
		if (!this.TargetInfoOpenCheck(field))
		{
			return;
		}
		// Types 2 and 3 share the base dialog, and types 4, 7 and 12 share the stage dialog. Types
		// 10 and 11 ask their managers for data instead of opening a dialog here, and any other
		// type opens nothing.
		if (field.DeployType == 1)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_MonsterDlg);
		}
		else if (field.DeployType == 3)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_BaseDlg);
		}
		else if (field.DeployType == 2)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_BaseDlg);
		}
		else if (field.DeployType == 4)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_StageDlg);
		}
		else if (field.DeployType == 5)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_EntMiningDlg);
		}
		else if (field.DeployType == 6)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.WorldBossBeginUI);
		}
		else if (field.DeployType == 7)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_StageDlg);
		}
		else if (field.DeployType == 12)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_StageDlg);
		}
		else if (field.DeployType == 13)
		{
			// Type 13 opens the stage dialog only when the alliance manager allows it.
			if (Singleton<AllianceFubenMgr>.Instance().CheckCanOpenEnterUI())
			{
				UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_StageDlg);
			}
		}
		else if (field.DeployType == 10)
		{
			AllianceBattleMgr.Instance.RequestTargetStarInfoEx((int)deployID);
		}
		else if (field.DeployType == 11)
		{
			SpacePVPMgr.Instance.RequestDetailData(deployID);
		}
	}


	private bool TargetInfoOpenCheck(MapDeployField mdf)
	{
		bool result = true;
		// Blocks only when the required level is above the player's level; an equal level passes.
		if (mdf.mNeedLevel > Player.PlayerBase.muLevel)
		{
			result = false;
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelLowNotOpen).mStrContent;
			string msg = string.Format(format, mdf.mNeedLevel);
			CommonTip.PushMsg(msg);
		}
		return result;
	}


	private void OnTransmitStart(EventArgEx arg)
	{
		// The transmit target is the ID stored by the last click.
		Player.TargetID = (int)NavigateMap.ClickedID;
		this.TransmitTo((uint)Player.TargetID);
		this.mTransmitting = true;
		this.TransmitPrepare();
	}


	private void OnMsg_RetEnterMap(EventArgEx arg)
	{
		this.mTransMsgReady = true;
		this.CheckTransEnd();
	}


	private void TransmitTo(uint targetID)
	{
		// Outside the space scene, a change-map request is sent, built from the table's MapID and
		// TransferID and the current target. Inside the space scene, nothing is sent from here.
		if (!SpaceFlight.IsSpaceScene)
		{
			MapDeployField field = Table<MapDeployField>.GetField(targetID);
			CSRequestChangeMap changeMapMsg = new CSRequestChangeMap();
			changeMapMsg.MapID = (short)field.MapID;
			changeMapMsg.TransferID = (short)field.TransferID;
			changeMapMsg.TargetID = (uint)Player.TargetID;
			Player.SendMessage(changeMapMsg);
		}
	}


	private void CheckTransEnd()
	{
		// Both the reply and the timer must have arrived, and whichever comes second triggers
		// TransmitEnd.
		if (this.mTransMsgReady && this.mTransPrepareReady)
		{
			this.TransmitEnd();
		}
	}


	private void TransmitEnd()
	{
		// All three flags are reset before OnTransmitEnd fires, so a new transmission can start
		// and clicks are accepted again.
		this.mTransmitting = false;
		this.mTransPrepareReady = false;
		this.mTransMsgReady = false;
		EventMgr.FireEvent(EventEnum.OnTransmitEnd);
		if (!SpaceFlight.IsSpaceScene)
		{
			Player.CheckTransformCount();
			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TRANSMIT);
		}
	}


	private void TransmitPrepare()
	{
		// Gives every transmission a fixed 2 second minimum before it can end.
		base.Invoke("TransmitPrepareEnd", 2f);
	}


	private void TransmitPrepareEnd()
	{
		this.mTransPrepareReady = true;
		this.CheckTransEnd();
	}


	private void RegisterEvents()
	{
		// These handlers are added on enable and removed in UnLoad on disable, so they run only
		// while the map is enabled.
		EventMgr.RegisterEvent(EventEnum.OnSailEnd, new EventMgr.Fun(this.OnSailEnd));
		EventMgr.RegisterEvent(EventEnum.OnTransmitStart, new EventMgr.Fun(this.OnTransmitStart));
		EventMgr.RegisterEvent(EventEnum.OnMsg_RetEnterMap, new EventMgr.Fun(this.OnMsg_RetEnterMap));
	}


	private void UnRegisterEvents()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, new EventMgr.Fun(this.OnSailEnd));
		EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, new EventMgr.Fun(this.OnTransmitStart));
		EventMgr.UnRegisterEvent(EventEnum.OnMsg_RetEnterMap, new EventMgr.Fun(this.OnMsg_RetEnterMap));
	}
}
