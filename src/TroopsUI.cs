/*
 * Shows an alliance-battle team panel: each slot holds a member's ship, name, force and battle-eye
 * bonus, and the panel offers join, leave, update, kick and attack actions depending on the
 * player's role. Start reads the UI arguments, builds the position/index maps, wires handlers and
 * draws a first view with InitInfosImp, then registers for team events. A full redraw
 * (RefreshInfosImp) runs only once both the PanelLoader callback (PanelReady) and the data flag
 * (InfosReady) have fired, and mActionLock blocks drags, drops and clicks until that redraw
 * finishes. After the panel is ready, a repeating heartbeat re-requests team data; it is paused
 * while an item is being dragged. When the leader drops a ship onto another slot, the two slots
 * swap locally, forces are recalculated, and the new order is uploaded through SaveDispose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TroopsUI : MonoBehaviour
{
	/// <summary>
	/// Z size given to every catcher's box collider while dragging, so catchers can register the
	/// dragged item; DragModeOff sets it back to 0.
	/// </summary>
	public float tempSizeZ = 30f;
	/// <summary>
	/// Z of this panel's own collider centre outside drag mode; tempHigh is the value used while
	/// dragging.
	/// </summary>
	public float tempLow = 10f;
	public float tempHigh = -27f;
	public GameObject CloseBtn;
	public GameObject JoinBtn;
	public GameObject LeaveBtn;
	public GameObject UpdateBtn;
	public GameObject AttackBtn;
	// 指挥官/军师/队长
	public UILabel ComLevel;
	public UILabel ComName;
	public UISprite ComHead;
	// 队伍战力
	public UILabel TeamForce;
	/// <summary>
	/// Btns, ShipSprites, Names, Forces, BatEyes, DragableItems, DragItemCatcher and NumberSprite
	/// are parallel arrays indexed by slot index; SwapItems keeps them aligned after a move.
	/// </summary>
	public UIImageButton[] Btns;
	public UISprite[] ShipSprites;
	public UILabel[] Names;
	public UILabel[] Forces;
	public UILabel[] BatEyes;
	public GameObject[] DragableItems;
	public GameObject[] DragItemCatcher;
	/// <summary>
	/// Positions[i] is the team position shown in slot i; values must be unique because Start adds
	/// them to dictionaries with Add, which throws on duplicates.
	/// </summary>
	public int[] Positions;
	public UISprite[] NumberSprite;
	public TroopsUISlotState[] SlotList;
	public UILabel FightingNoChange;
	private bool mPanelReady;
	private bool mInfosReady;
	/// <summary>
	/// Set when team data arrives and cleared at the end of RefreshInfosImp, so input is ignored
	/// while widgets are rebuilt.
	/// </summary>
	private bool mActionLock;
	private bool mIsLeader;
	/// <summary>
	/// GUID taken from UI argument 0; the player counts as leader when their own GUID equals it.
	/// </summary>
	private uint mTeamGUID;
	private bool bIsReadyToAttack;
	private int mStarID;
	private uint mEnemyGUID;
	private Dictionary<int, int> mPos2Idx = new Dictionary<int, int>();
	private Dictionary<int, int> mIdx2Pos = new Dictionary<int, int>();
	/// <summary>
	/// Maps each catcher GameObject to its slot index, which also tells OnItemDropped whether a
	/// drop target is a slot.
	/// </summary>
	private Dictionary<GameObject, int> mCatcherDic = new Dictionary<GameObject, int>();
	private Dictionary<GameObject, int> mSlotDic = new Dictionary<GameObject, int>();
	/// <summary>
	/// Leader's working slot order: entry i is the ship GUID shown in slot i, with 0 or
	/// uint.MaxValue meaning empty.
	/// </summary>
	private uint[] mTempGUIDList = new uint[5];
	private Bounds[] mBounds = new Bounds[5];
	/// <summary>
	/// Slot the dragged item currently overlaps, as reported by slot triggers; -1 means none.
	/// </summary>
	private int hoverIndex = -1;
	/// <summary>
	/// Seconds between team-data requests, also used as the delay before the first one.
	/// </summary>
	public float HeartBeatRepeatTime = 2f;

	void Start()
	{
		// Argument 0 is always read; arguments 1 to 3 (attack-ready flag, star ID, enemy GUID) are
		// read only when more than one argument was passed.
		mTeamGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.TroopsUI, 0);
		if(UIMgr.GetInstence().GetUIArgCount(PathConfig.TroopsUI) > 1)
		{
			bIsReadyToAttack = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.TroopsUI, 1);
			mStarID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.TroopsUI, 2);
			mEnemyGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.TroopsUI, 3);
		}
		// Leadership is decided once here, and later refreshes keep using this value.
		mIsLeader = IsMySelfLeader();
		for (int i = 0; i < Positions.Length; ++i)
		{
			mPos2Idx.Add(Positions[i], i);
			mIdx2Pos.Add(i, Positions[i]);
		}
		UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
		// During a fight no press handler is attached and dragging is disabled, so items can only
		// be clicked to open ship tips.
		bool isFighting = AllianceBattleMgr.Instance.CheckIsFighting();
		for (int i = 0; i < DragableItems.Length; ++i)
		{
			if (isFighting == false)
			{
				UIEventListener.Get(DragableItems[i]).onPress = OnItemPressed;
				DragableItems[i].GetComponent<UIDragObject>().enabled = mIsLeader;
			}
			else
			{
				DragableItems[i].GetComponent<UIDragObject>().enabled = false;
			}

			UIEventListener.Get(DragableItems[i]).onClick = OnItemClicked;
		}
		for (int i = 0; i < DragItemCatcher.Length; ++i)
		{
			mCatcherDic.Add(DragItemCatcher[i], i);
			mBounds[i] = DragItemCatcher[i].collider.bounds;
		}
		for(int i = 0 ; i < SlotList.Length ; i ++)
		{
			mSlotDic.Add(SlotList[i].gameObject, i);
			SlotList[i].onTriggerEvt = OnTriggerEvent;
		}
		foreach(UIImageButton btn in Btns)
			UIEventListener.Get(btn.gameObject).onClick = onKickClicked;
		UIEventListener.Get(ComHead.gameObject).onClick = onClickBigHead;
		// First draw straight from cached team data; sprites come from SpriteLoader components, so
		// this does not wait for the panel.
		InitInfosImp();
		// PanelReady, and with it the heartbeat, is only hooked up when this object does not
		// already carry a PanelLoader.
		if (GetComponent<PanelLoader>() == null)
		{
			gameObject.AddComponent<PanelLoader>().onCallback = PanelReady;
		}
		// Every registration here is undone in OnDestroy; UpdateMainShipData shares the
		// TeamMatesReady handler, so ship updates also trigger a full redraw.
		EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamsReady, OnAllianceBattle_TeamsReady);
		EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceBattle_TeamMatesReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_UpdateMainShipData, OnAllianceBattle_TeamMatesReady);
		EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAllianceBattleEnd);
		EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_ExitTeamSucess, OnExitSucessed);
		EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Event_Appoint, OnAllianceImportantEvent);
		EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Event_Recall, OnAllianceImportantEvent);
		EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Alliance_Appoint_Succ, OnAllianceImportantEvent);
		EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Alliance_Recall_Succ, OnAllianceImportantEvent);
		EventMgr.RegisterEvent(EventEnum.OnAllianceImportantEvent, OnAllianceImportantEvent);
		// Locks input and marks the data as ready; the redraw that clears the lock runs only once
		// PanelReady has also fired.
		mActionLock = true;
		InfosReady();
		CheckBattleBegin();
	}

	/// <summary>
	/// Returns true only when a fight is running and the attack star ID is positive. In that case
	/// it hides Join/Leave and shows the no-change label; otherwise it hides that label. The kick
	/// and leave handlers use it as a guard.
	/// </summary>
	bool CheckBattleBegin()
	{
		if(AllianceBattleMgr.Instance.CheckIsFighting()
			&& AllianceBattleDataBase.Instance.GetAllTeamInfo().m_nAttStarID>0)
		{
			LockAllSlots();
			FightingNoChange.gameObject.SetActive(true);
			return true;
		}else{
			FightingNoChange.gameObject.SetActive(false);
			return false;
		}
		
	}

	/// <summary>
	/// Shows NumberSprite[i] only when catcher i currently holds an empty item (GUID 0 or
	/// uint.MaxValue), so visible numbers mark free slots.
	/// </summary>
	void UpdateNumbarSprites()
	{
		int i = 0;
		foreach(GameObject go in DragItemCatcher) {
			TroopUISlotData tsd = go.GetComponent<TroopUISlotData>();
			GameObject obj = tsd.CurrentChild;
			TroopsUIDragItemData tud = obj.GetComponent<TroopsUIDragItemData>();
			uint guid = tud.ShipGUID;
			UISprite nsprite = NumberSprite[i];
			if(guid==0 || guid==uint.MaxValue) {
				nsprite.gameObject.SetActive(true);
			} else {
				nsprite.gameObject.SetActive(false);
			}
			++i;
		}
	}
	
	void LockAllSlots()
	{
		JoinBtn.SetActive(false);
		LeaveBtn.SetActive(false);
	}

	/// <summary>
	/// Any appoint or recall event closes the panel instead of redrawing it.
	/// </summary>
	void OnAllianceImportantEvent(EventArgEx arg)
	{
		UIMgr.GetInstence().HideUI(PathConfig.TroopsUI);
	}

	void OnAllianceBattle_TeamsReady(EventArgEx arg)
	{
	}

	/// <summary>
	/// New team data locks input and redraws. Because mInfosReady stays true after Start, each
	/// later event redraws at once if the panel is ready.
	/// </summary>
	void OnAllianceBattle_TeamMatesReady(EventArgEx arg)
	{
		mActionLock = true;
		InfosReady();
	}

	void onClickBigHead(GameObject go)
	{
		CommanderArchive CommanderArc = AllianceBattleDataBase.Instance.GetCurTeamCommander();
		UIMgr.GetInstence().ShowUI(PathConfig.CommanderTipsUI, new object[]{CommanderArc});
	}

	void OnDestroy()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamsReady, OnAllianceBattle_TeamsReady);
		EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceBattle_TeamMatesReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_UpdateMainShipData, OnAllianceBattle_TeamMatesReady);
		EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAllianceBattleEnd);
		EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_ExitTeamSucess, OnExitSucessed);
		EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Event_Appoint, OnAllianceImportantEvent);
		EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Event_Recall, OnAllianceImportantEvent);
		EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Alliance_Appoint_Succ, OnAllianceImportantEvent);
		EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Alliance_Recall_Succ, OnAllianceImportantEvent);
		EventMgr.UnRegisterEvent(EventEnum.OnAllianceImportantEvent, OnAllianceImportantEvent);
		AllianceBattleMgr.Instance.TroopsUIClosed();
	}
	
	/// <summary>
	/// Starts the heartbeat: with the default 2 seconds, the first request goes out 2 seconds after
	/// the panel is ready and then every 2 seconds.
	/// </summary>
	void PanelReady()
	{
		mPanelReady = true;
		TryRefresh();
		//!!!! 注……心跳设置时间间隔
		InvokeRepeating("RequestLatestInfo", HeartBeatRepeatTime, HeartBeatRepeatTime);
	}

	void RequestLatestInfo()
	{
		AllianceBattleMgr.Instance.RequestTeamData(AllianceBattleDataBase.Instance.GetCurLeaderGUID());
	}
	
	void InfosReady()
	{
		mInfosReady = true;
		TryRefresh();
	}
	
	void TryRefresh()
	{
		if (mPanelReady && mInfosReady)
		{
			RefreshInfos();
		}
	}
	
	/// <summary>
	/// All team data is re-requested before hiding, but only when the alliance UI is currently
	/// open.
	/// </summary>
	void CloseBtnClick(GameObject go)
	{
		if(UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath) != null)
		{
			AllianceBattleMgr.Instance.RequestAllTeamData();				
		}
		UIMgr.GetInstence().HideUI(PathConfig.TroopsUI);
	}
	
	/// <summary>
	/// Drop received by the panel itself: the panel's GameObject is passed as the target, it is not
	/// a catcher, so OnItemDropped only snaps items back.
	/// </summary>
	void OnDrop(GameObject obj)
	{
		if (mActionLock)
			return;
		UIDragObject uid = obj.GetComponent<UIDragObject>();
		if (uid != null && uid.enabled)
			OnItemDropped(gameObject, obj);
		else
			ResetAllItems();
	}
	
	/// <summary>
	/// On press-down, only the leader enters drag mode; the highlight collider is deepened and the
	/// heartbeat stopped. On release, colliders are restored, the hovered slot is looked up and
	/// either swapped into or everything is reset, and then the heartbeat restarts. The lock check
	/// only blocks press-down, so a release always restores drag mode.
	/// </summary>
	void OnItemPressed(GameObject go, bool state)
	{
		if (mActionLock && state)
			return;
		if (!mIsLeader)
			return;
		if (state)
		{
			DragModeOn();
			TroopsUIDragItemData tud = go.GetComponent<TroopsUIDragItemData>();
			if (null != tud)
			{
				Vector3 vvv = tud.HighLightCol.size;
				vvv.z = 25f;
				tud.HighLightCol.size = vvv;
			}
			// CancelInvoke with no arguments stops every invoke on this component, heartbeat
			// included, so no refresh reorders slots mid-drag.
			CancelInvoke();
		}
		else
		{
			DragModeOff();
			Vector3 pp = Input.mousePosition;
			// A release outside the UI screen rectangle snaps items back; the hover check below
			// still runs afterwards.
			if (pp.x <= 0 || pp.x >= Game.UIScreen.x || pp.y <= 0 || pp.y >= Game.UIScreen.y)
				ResetAllItems();
			TroopsUIDragItemData tud = go.GetComponent<TroopsUIDragItemData>();
			if (null != tud)
			{
				Vector3 vvv = tud.HighLightCol.size;
				vvv.z = 0;
				tud.HighLightCol.size = vvv;
			}
			// The release position is not used: the hover slot from the trigger events decides the
			// target.
			int index = CheckDrop(go.transform.position);
			if (index >= 0 && !mActionLock)
			{
				OnItemDropped(DragItemCatcher[index], go);
			}
			else
				ResetAllItems();
			CancelInvoke("RequestLatestInfo");
			InvokeRepeating("RequestLatestInfo", HeartBeatRepeatTime, HeartBeatRepeatTime);
		}
	}

	/// <summary>
	/// Opens ship tips for a filled slot; the item's parent is its catcher, which gives the slot
	/// index and then the team position passed to the tip.
	/// </summary>
	void OnItemClicked(GameObject go)
	{
		if (mActionLock)
			return;
		TroopsUIDragItemData tud = go.GetComponent<TroopsUIDragItemData>();
		if (tud.ShipGUID > 0)
		{
			int idx = mCatcherDic[go.transform.parent.gameObject];
			int nPos = mIdx2Pos[idx];
			UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[]{1, true, tud.ShipGUID, nPos});
		}
	}

	int CheckDrop(Vector3 rlsP)
	{
		int nIdx = hoverIndex;
		hoverIndex = -1;
		return nIdx;
	}

	/// <summary>
	/// Enter always takes over the hover slot, and exit clears it only when it matches. For
	/// example, entering slot 2 while still inside slot 1 and then leaving slot 1 keeps hoverIndex
	/// at 2.
	/// </summary>
	void OnTriggerEvent(bool enter, GameObject obj)
	{
		if (enter) {
			hoverIndex = mSlotDic[obj];
		} else if (hoverIndex == mSlotDic[obj]) {
			hoverIndex = -1;
		}
	}
	
	/// <summary>
	/// Swaps and uploads only when the item is draggable and the target is a catcher. Items are
	/// then snapped to local x/y 0, which places them under whichever slot now owns them.
	/// </summary>
	void OnItemDropped(GameObject go, GameObject draggedObject)
	{
		if (mActionLock)
			return;
		UIDragObject uid = draggedObject.GetComponent<UIDragObject>();
		if (uid != null && uid.enabled)
		{
			if (mCatcherDic.ContainsKey(go))
			{
				SwapItems(draggedObject.transform.parent.gameObject, go);
				SaveDispose(null);
			}			
			ResetAllItems();
		}
	}

	void onKickClicked(GameObject go)
	{		
		// 如果正在攻击
		if(CheckBattleBegin())
		{
			return;
		}
		// The kick button's parent is the slot, so the GUID comes from whichever item that slot
		// holds now, even after swaps.
		GameObject dragItem = go.transform.parent.gameObject.GetComponent<TroopUISlotData>().CurrentChild;
		TroopsUIDragItemData tud = dragItem.GetComponent<TroopsUIDragItemData>();
		uint kickGUID = tud.ShipGUID;
		AllianceBattleMgr.Instance.KickOff(kickGUID);
	}

	void OnAllianceBattleEnd(EventArgEx arg)
	{
		UIMgr.GetInstence().HideUI(PathConfig.TroopsUI);
	}

	/// <summary>
	/// Non-leaders only get a tip. For the leader, the GUID list is built in DragItemCatcher order,
	/// so entry i is what slot i currently shows; it is stored locally and then uploaded.
	/// </summary>
	void SaveDispose(GameObject go)
	{
		if(!AllianceBattleMgr.Instance.IsMySelfLeaderEx())
		{
			string tip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_OnlyLeaderCanDo);
			CommonTip.PushMsg(tip);
			return ;
		}
		uint[] ShipGUIDList = new uint[5]{0,0,0,0,0};
		int shipIndex = 0;
		//遍历所有舰船容器
		foreach(GameObject go2 in DragItemCatcher) {
			TroopUISlotData tsd = go2.GetComponent<TroopUISlotData>();			
			GameObject obj = tsd.CurrentChild;
			TroopsUIDragItemData tud = obj.GetComponent<TroopsUIDragItemData>();
			uint dragItemGUID = tud.ShipGUID;
			ShipGUIDList[shipIndex]= dragItemGUID;
			shipIndex++;
		}	
		//更新队伍数据
		AllianceBattleDataBase.Instance.SetFullTeamGUID(ShipGUIDList);
		//更新服务端数据 
		AllianceBattleMgr.Instance.UploadTeamData();
	}
	
	void JoinBtnClick(GameObject go)
	{
		if(!AllianceBattleMgr.Instance.IsTeamFull())
		{
			// The team to join is identified by the GUID passed in as UI argument 0.
			uint jDeug = mTeamGUID;
			AllianceBattleMgr.Instance.JoinTeam(jDeug);
		}
		else
		{
			string tip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_TeamFull);
			CommonTip.PushMsg(tip);
		}
	}

	void LeaveBtnClick(GameObject go)
	{
		if(CheckBattleBegin()){
			return ;
		}
		AllianceBattleMgr.Instance.LeaveTeam();
	}
	
	/// <summary>
	/// Swaps the slot children first, then swaps the per-index label text, button visibility,
	/// sprite references and DragableItems entries so each array again matches its slot. Both
	/// ships' forces are then recalculated for their new positions. The team total is adjusted by
	/// the difference, e.g. total 1000 with old forces 300 and 200 and new forces 320 and 190 gives
	/// 1000 - 300 - 200 + 320 + 190 = 1010.
	/// </summary>
	void SwapItems(GameObject fromSlot, GameObject toSlot)
	{
		TroopUISlotData fromData = fromSlot.GetComponent<TroopUISlotData>();
		TroopUISlotData toData = toSlot.GetComponent<TroopUISlotData>();
		GameObject removed = toData.CurrentChild;
		toData.SetCurrentChild(fromData.CurrentChild);
		fromData.SetCurrentChild(removed);
		
		int fromIdx = mCatcherDic[fromSlot];
		int toIdx = mCatcherDic[toSlot];
		string tempStr = Names[fromIdx].text;
		Names[fromIdx].text = Names[toIdx].text;
		Names[toIdx].text = tempStr;

		bool tempBool = Btns[fromIdx].gameObject.activeSelf;
		Btns[fromIdx].gameObject.SetActive(Btns[toIdx].gameObject.activeSelf);
		Btns[toIdx].gameObject.SetActive(tempBool);

		UISprite tempSprite = ShipSprites[fromIdx];
		ShipSprites[fromIdx] = ShipSprites[toIdx];
		ShipSprites[toIdx] = tempSprite;

		GameObject itemTemp = DragableItems[fromIdx];
		DragableItems[fromIdx] = DragableItems[toIdx];
		DragableItems[toIdx] = itemTemp;

		// Read after the swap, so GUID1 is the ship now sitting in fromSlot.
		uint GUID1 = fromData.CurrentChild.GetComponent<TroopsUIDragItemData>().ShipGUID;
		uint GUID2 = toData.CurrentChild.GetComponent<TroopsUIDragItemData>().ShipGUID;

		uint new1 = ReCalculateForce(GUID1, mIdx2Pos[fromIdx]);
		uint new2 = ReCalculateForce(GUID2, mIdx2Pos[toIdx]);

		uint old1 = 0;
		uint old2 = 0;

		// The old force is the number after the ':' in the label; a label with no ':' (such as an
		// empty one) counts as 0.
		string[] temp1 = Forces[fromIdx].text.Split(':');
		string[] temp2 = Forces[toIdx].text.Split(':');
		if(temp1.Length > 1)
		{
			System.UInt32.TryParse(temp1[1], out old1);
		}
		if(temp2.Length > 1)
		{
			System.UInt32.TryParse(temp2[1], out old2);
		}

		// A zero force (an empty slot) leaves the label blank rather than showing 0.
		if(new1 > 0)
		{
			Forces[fromIdx].text = StrDicField.GetStr(STRDIC_TYPE.BattleForce) + new1.ToString();
		}
		else
		{
			Forces[fromIdx].text = string.Empty;
		}
		if(new2 > 0)
		{
			Forces[toIdx].text = StrDicField.GetStr(STRDIC_TYPE.BattleForce) + new2.ToString();
		}
		else
		{
			Forces[toIdx].text = string.Empty;
		}
		//重新计算战力
		uint teamForce = 0;
		System.UInt32.TryParse(TeamForce.text, out teamForce);
		teamForce = teamForce - old1 - old2 + new1 + new2;
		TeamForce.text = teamForce.ToString();

		UpdateNumbarSprites();
	}

	/// <summary>
	/// Returns 0 for GUID 0. Otherwise it recomputes the ship's stats for the given position with
	/// zero-filled star, exp and top arrays and the current commander, the same inputs
	/// RefreshInfosImp uses, so swapped values match a redraw.
	/// </summary>
	uint ReCalculateForce(uint guid, int pos)
	{
		if(guid>0)
		{
			ALNTeamMateData tmpData = AllianceBattleDataBase.Instance.GetTeamMemberInfo(guid);
			CommanderArchive Commander = AllianceBattleDataBase.Instance.GetCurTeamCommander();
			int[] emptyStarIDs = new int[1];
			uint[] emptyExps = new uint[3];
			ushort[] emptyTops = new ushort[3];
			ShipMemory nSM = ShipOperate.CalcAlnShipMemory(
				tmpData.m_ShipMemory.m_ShipMemory,
				pos, emptyStarIDs, emptyExps, Commander,
				tmpData.m_ShipMemory.m_TalentArchive,
				emptyTops );
			uint nForce = ShipOperate.GetMainShipBattleEffect(nSM, pos);
			return nForce;
		}
		return 0;
	}
	
	/// <summary>
	/// Snaps every item back to x = y = 0 under its parent while keeping its own z.
	/// </summary>
	void ResetAllItems()
	{
		foreach (GameObject go in DragableItems)
		{
			go.transform.localPosition = new Vector3(0, 0, go.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Deepens the catcher colliders and moves the panel collider's centre to tempHigh; DragModeOff
	/// reverses both with 0 and tempLow.
	/// </summary>
	void DragModeOn()
	{
		foreach (GameObject go in DragItemCatcher)
		{
			BoxCollider bc = go.collider as BoxCollider;
			if (bc != null)
			{
				Vector3 vv = bc.size;
				vv.z = tempSizeZ;
				bc.size = vv;
			}
		}
		BoxCollider bcMe = collider as BoxCollider;
		Vector3 v3 = bcMe.center;
		v3.z = tempHigh;
		bcMe.center = v3;
	}
	
	void DragModeOff()
	{
		foreach (GameObject go in DragItemCatcher)
		{
			BoxCollider bc = go.collider as BoxCollider;
			if (bc != null)
			{
				Vector3 vv = bc.size;
				vv.z = 0;
				bc.size = vv;
			}
		}
		BoxCollider bcMe = collider as BoxCollider;
		Vector3 v3 = bcMe.center;
		v3.z = tempLow;
		bcMe.center = v3;
	}
	
	void RefreshInfos()
	{
		StartCoroutine(RefreshInfosImp());
	}

	/// <summary>
	/// First keeps the on-screen order for members still in the team, blanking departed ones.
	/// Members not yet shown then go to their server position if that slot is free, or are queued.
	/// Queued members fill the first empty slots. Example: slots [A,B,C,-,-], B leaves and D joins
	/// at B's position, giving [A,D,C,-,-].
	/// </summary>
	void MakeLeaderUpdateList()
	{
		int i = 0;
		foreach(GameObject go in DragItemCatcher) {
			TroopUISlotData tsd = go.GetComponent<TroopUISlotData>();
			GameObject obj = tsd.CurrentChild;
			TroopsUIDragItemData tud = obj.GetComponent<TroopsUIDragItemData>();
			uint guid = tud.ShipGUID;
			if(AllianceBattleDataBase.Instance.GetTeamMemberInfo(guid)!=null) {
				mTempGUIDList[i++] = guid;
			} else {
				mTempGUIDList[i++] = 0;
			}
		}

		List<uint> missList = new List<uint>();
		Dictionary<uint, ALNTeamMateData>.Enumerator TeamMateIter = AllianceBattleDataBase.Instance.GetTeamMateEnum();
		while (TeamMateIter.MoveNext())
		{
			KeyValuePair<uint, ALNTeamMateData> cur = TeamMateIter.Current;
			ALNTeamMateData tData = cur.Value;
			if(CheckInTempList(tData.m_ALNTeamBaseData.m_uGUID)) {
				continue;
			} else {
				int nPos2 = tData.m_uPos;
				int nIdx = Position2Index(nPos2);
				uint nGUID = mTempGUIDList[nIdx];
				if(nGUID==0 || nGUID==uint.MaxValue) {
					mTempGUIDList[nIdx] = tData.m_ALNTeamBaseData.m_uGUID;
				} else {
					missList.Add(tData.m_ALNTeamBaseData.m_uGUID);
				}
			}
		}

		foreach(uint nGUID2 in missList) {
			int emptyIdx = GetEmptyTempIndex();
			mTempGUIDList[emptyIdx] = nGUID2;
		}
	}
	
	bool CheckInTempList(uint uGUID)
	{
		foreach(uint tId in mTempGUIDList) {
			if(uGUID == tId) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Index of the first slot holding 0 or uint.MaxValue, or -1 when all are taken.
	/// </summary>
	int GetEmptyTempIndex()
	{
		for(int i = 0 ; i < mTempGUIDList.Length ; i ++) {
			uint tId = mTempGUIDList[i];
			if(tId==0 || tId==uint.MaxValue) {
				return i;
			}
		}
		return -1;
	}
	
	
	/// <summary>
	/// Slot index for a member. The leader uses the working order from MakeLeaderUpdateList, while
	/// others use the server position. Returns -1 when the GUID is not found.
	/// </summary>
	int GetPosByGUID(uint targetGUID)
	{
		if(mIsLeader) {
			for(int i = 0 ; i < 5 ; i ++) {
				if(mTempGUIDList[i] == targetGUID) {
					return i;
				}
			}
		} else {
			ALNTeamMateData tmp = AllianceBattleDataBase.Instance.GetTeamMemberInfo(targetGUID);
			if(tmp != null)
			{
				return Position2Index(tmp.m_uPos);
			}
		}
		return -1;
	}

	/// <summary>
	/// Full redraw. The first pass fills labels, forces, kick buttons and drag state and collects
	/// "atlas:sprite" names. After yielding for the atlas load, a second pass assigns the sprites,
	/// since atlases exist only after loading. It ends by filling battle eyes, clearing empty slots
	/// and unlocking input.
	/// </summary>
	IEnumerator RefreshInfosImp()
	{
		//! 如果是队长，将成员按照顺序将空出来的重新归位
		if(mIsLeader) {
			// Only the leader reorders, so members who left free their slots and new members fill
			// the gaps.
			MakeLeaderUpdateList();
		}

		ClearWidgetsButSprite();

		// In attack mode only AttackBtn is turned on here; Join, Leave and Update stay hidden
		// after ClearWidgetsButSprite.
		if (!bIsReadyToAttack)
		{
			UIEventListener.Get(UpdateBtn).onClick = OnUpdateBtn;
			if (mIsLeader)
			{
				JoinBtn.SetActive(false);
				UpdateBtn.SetActive(true);
				LeaveBtn.SetActive(false);
				AttackBtn.SetActive(false);
			}
			else
			{
				if (AllianceBattleMgr.Instance.IsMyselfInTeam())
				{
					JoinBtn.SetActive(false);
					LeaveBtn.SetActive(true);
					UpdateBtn.SetActive(true);
					AttackBtn.SetActive(false);
				}
				else
				{
					UpdateBtn.SetActive(false);
					if(true == AllianceBattleMgr.Instance.IsMySelfLeaderPro())
						JoinBtn.SetActive(false);
					else
						JoinBtn.SetActive(true);
					LeaveBtn.SetActive(false);
					AttackBtn.SetActive(false);
				}
				UIEventListener.Get(LeaveBtn).onClick = LeaveBtnClick;
				UIEventListener.Get(JoinBtn).onClick = JoinBtnClick;
			}
		}
		else
		{
			AttackBtn.SetActive(true);
			UIEventListener.Get(AttackBtn).onClick = AttackConfirm;
		}

		CheckBattleBegin();

		AtlasLoader al = new AtlasLoader();
		List<string> strList = new List<string>();
		Dictionary<uint, ALNTeamMateData>.Enumerator TeamMateIter = AllianceBattleDataBase.Instance.GetTeamMateEnum();
		int teamForce = 0;
		while (TeamMateIter.MoveNext())
		{
			KeyValuePair<uint, ALNTeamMateData> cur = TeamMateIter.Current;
			ALNTeamMateData tData = cur.Value;
			int idx = GetPosByGUID(tData.m_ALNTeamBaseData.m_uGUID);
			uint ShipType = tData.m_ShipMemory.m_ShipMemory.m_Type;
			LeadShipField lsf = Table<LeadShipField>.GetField(ShipType);
			string newStr = lsf.AtlasDir + ":" + lsf.spriteName;
			strList.Add(newStr);
			// The leader sees a kick button for every member except themselves, and none in attack
			// mode.
			if (IsMySelfLeader())
			{
				if (tData.m_ALNTeamBaseData.m_uGUID == Player.PlayerBase.muGUID)
				{
					Btns[idx].gameObject.SetActive(false);
				}
				else if (!bIsReadyToAttack)
				{
					Btns[idx].gameObject.SetActive(true);
				}
				else
				{
					Btns[idx].gameObject.SetActive(false);
				}
			}
			
			Names[idx].text = tData.m_ALNTeamBaseData.m_szName;
			CommanderArchive Commander = AllianceBattleDataBase.Instance.GetCurTeamCommander();
			int newPos = mIdx2Pos[idx];
			int[] emptyStarIDs = new int[1];
			uint[] emptyExps = new uint[3];
			ushort[] tlvs = new ushort[3];
			ShipMemory nSM = ShipOperate.CalcAlnShipMemory(
				tData.m_ShipMemory.m_ShipMemory,
				newPos, emptyStarIDs, emptyExps, Commander,
				tData.m_ShipMemory.m_TalentArchive,
				tlvs );
			uint battleForce = ShipOperate.GetMainShipBattleEffect(nSM, newPos);
			teamForce += (int)battleForce;
			Forces[idx].text = StrDicField.GetStr(STRDIC_TYPE.BattleForce) + battleForce.ToString();
			
			DragableItems[idx].GetComponent<TroopsUIDragItemData>().ShipGUID = tData.m_ALNTeamBaseData.m_uGUID;

			// Dragging is enabled only for the leader and only while no fight is running.
			bool attacking = AllianceBattleMgr.Instance.CheckIsFighting();
			if (attacking == false)
			{
				DragableItems[idx].GetComponent<UIDragObject>().enabled = mIsLeader;
			}
			else
			{
				DragableItems[idx].GetComponent<UIDragObject>().enabled = false;
			}
		}

		CommanderArchive ComdArc = AllianceBattleDataBase.Instance.GetCurTeamCommander();
		CommanderField commander = Table<CommanderField>.GetField(ComdArc.muCommanderType);
		if(commander != null)
		{
			ComName.text = commander.mCommanderName + "(" + ComdArc.muLevel.ToString() + ")";
			string str = commander.mAltas + ":" + commander.mImageName;
			strList.Add(str);
		}
		// Waits for every ship and commander atlas before any sprite is assigned; the team total
		// is also written only after this wait.
		yield return StartCoroutine(al.Load(strList.ToArray()));
		TeamForce.text = teamForce.ToString();
		TeamMateIter.Dispose();
		TeamMateIter = AllianceBattleDataBase.Instance.GetTeamMateEnum();
		while (TeamMateIter.MoveNext())
		{
			KeyValuePair<uint, ALNTeamMateData> cur = TeamMateIter.Current;
			ALNTeamMateData tData = cur.Value;
			int idx = GetPosByGUID(tData.m_ALNTeamBaseData.m_uGUID);
			uint ShipType = tData.m_ShipMemory.m_ShipMemory.m_Type;
			LeadShipField lsf = Table<LeadShipField>.GetField(ShipType);
			ShipSprites[idx].atlas = al.GetSprite(lsf.AtlasDir);
			ShipSprites[idx].spriteName = lsf.spriteName;
			ShipSprites[idx].MakePixelPerfect();
		}
		if(commander != null)
		{
			ComHead.atlas = al.GetSprite(commander.mAltas);
			ComHead.spriteName = commander.mImageName;
		}
		int nPos = 0;


		// Entry n of the battle-eye array belongs to team position n, and positions not listed in
		// Positions are skipped. IDs 5 and 6 are shown divided by ten with a percent sign, IDs 9,
		// 13 and 15 with a percent sign, other IDs below 100 as plain numbers, and IDs of 100 or
		// more with a percent sign.
		AttrValue[] av = AllianceBattleDataBase.Instance.GetBattleEye();
		foreach(AttrValue attr in av)
		{
			if(!mPos2Idx.ContainsKey(nPos))
			{
				nPos++;
				continue;
			}
			int nIdx = Position2Index(nPos);
			if(attr.mAttrID < 100) {
				if(attr.mAttrID == 5 || attr.mAttrID == 6) {
					BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + ( attr.mValue / 10 ).ToString() + "%";
				} else if(attr.mAttrID == 9 || attr.mAttrID == 13 || attr.mAttrID == 15) {
					BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + attr.mValue.ToString() + "%";
				} else {
					BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + attr.mValue.ToString();
				}
			} else {
				BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + attr.mValue.ToString() + "%";
			}
			BatEyes[nIdx].color = PlayerInterface.GetAttrColorByID((BasePropertyType)(attr.mAttrID));
			nPos++;
		}
		UpdateNumbarSprites();
		// Clears every slot whose item ended the redraw with no GUID, including sprites left over
		// from the first draw.
		CheckShipSprites();
		mActionLock = false;
		CheckBattleBegin();
	}
	
	/// <summary>
	/// First draw, called from Start before the panel is ready. Slots come straight from server
	/// positions with no leader reordering, ship stats use the player's own star ID, alliance exp
	/// and top level, and images are loaded by SpriteLoader components. Drag is governed by the
	/// attack-ready flag here rather than the fight state.
	/// </summary>
	void InitInfosImp()
	{
		ClearWidgets();
		if (mIsLeader)
		{
			JoinBtn.SetActive(false);
			UpdateBtn.SetActive(true);
			LeaveBtn.SetActive(false);
		}
		else
		{
			if (AllianceBattleMgr.Instance.IsMyselfInTeam())
			{
				JoinBtn.SetActive(false);
				LeaveBtn.SetActive(true);
				UpdateBtn.SetActive(true);
			}
			else
			{
				if(true == AllianceBattleMgr.Instance.IsMySelfLeaderPro())
				{
					JoinBtn.SetActive(false);
					if (mIsLeader)
					{
						UpdateBtn.SetActive(true);
					}
					else
					{
						UpdateBtn.SetActive(false);
					}
				}
				else
				{
					JoinBtn.SetActive(true);
					if (mIsLeader)
					{
						UpdateBtn.SetActive(true);
					}
					else
					{
						UpdateBtn.SetActive(false);
					}
				}
				LeaveBtn.SetActive(false);
			}
			UIEventListener.Get(LeaveBtn).onClick = LeaveBtnClick;
			UIEventListener.Get(JoinBtn).onClick = JoinBtnClick;
		}

		int i = 0;
		Dictionary<uint, ALNTeamMateData>.Enumerator TeamMateIter = AllianceBattleDataBase.Instance.GetTeamMateEnum();
		while (TeamMateIter.MoveNext())
		{
			KeyValuePair<uint, ALNTeamMateData> cur = TeamMateIter.Current;
			ALNTeamMateData tData = cur.Value;
			int idx = Position2Index(tData.m_uPos);
			uint ShipType = tData.m_ShipMemory.m_ShipMemory.m_Type;
			LeadShipField lsf = Table<LeadShipField>.GetField(ShipType);
			if (IsMySelfLeader())
			{
				if (tData.m_ALNTeamBaseData.m_uGUID == Player.PlayerBase.muGUID)
				{
					Btns[idx].gameObject.SetActive(false);
				}
				else
				{
					Btns[idx].gameObject.SetActive(true);
				}
			}
			
			Names[idx].text = tData.m_ALNTeamBaseData.m_szName;
			CommanderArchive Commander = AllianceBattleDataBase.Instance.GetCurTeamCommander();
			int newPos = mIdx2Pos[idx];
			ShipMemory nSM = ShipOperate.CalcAlnShipMemory(
				tData.m_ShipMemory.m_ShipMemory,
				newPos, Player.PlayerBase.mStarID, Player.PlayerBase.m_AlliancePropExp, Commander,
				tData.m_ShipMemory.m_TalentArchive,
				Player.PlayerBase.mTopLv );
			uint battleForce = ShipOperate.GetMainShipBattleEffect(nSM, newPos);
			i += (int)battleForce;
			Forces[idx].text = StrDicField.GetStr(STRDIC_TYPE.BattleForce) + battleForce.ToString();
			
			DragableItems[idx].GetComponent<TroopsUIDragItemData>().ShipGUID = tData.m_ALNTeamBaseData.m_uGUID;

			if (!bIsReadyToAttack)
			{
				DragableItems[idx].GetComponent<UIDragObject>().enabled = mIsLeader;
			}
			else
			{
				DragableItems[idx].GetComponent<UIDragObject>().enabled = false;
			}

			// 由于按钮的显示逻辑中，依赖是否能得到ShipGUID的信息，而显示逻辑，可能会
			// 因为找不到guid对应的数据而不显示按钮，但单位图标却依旧存在
			SpriteLoader sl = ShipSprites[idx].gameObject.AddComponent<SpriteLoader>();
			sl.atlasPath = lsf.AtlasDir;
			sl.spriteName = lsf.spriteName;
			sl.makePixel = true;
		}
		TeamForce.text = i.ToString();
		CommanderArchive ComdArc = AllianceBattleDataBase.Instance.GetCurTeamCommander();
		CommanderField commander = Table<CommanderField>.GetField(ComdArc.muCommanderType);
		if(commander != null)
		{
			ComName.text = commander.mCommanderName + "(" + ComdArc.muLevel.ToString() + ")";
			SpriteLoader sl = ComHead.gameObject.AddComponent<SpriteLoader>();
			sl.atlasPath = commander.mAltas;
			sl.spriteName = commander.mImageName;
		}

		int nPos = 0;
		AttrValue[] av = AllianceBattleDataBase.Instance.GetBattleEye();
		foreach(AttrValue attr in av)
		{
			if(!mPos2Idx.ContainsKey(nPos))
			{
				nPos++;
				continue;
			}
			int nIdx = Position2Index(nPos);
			if(attr.mAttrID < 100) {
				if(attr.mAttrID == 5 || attr.mAttrID == 6) {
					BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + ( attr.mValue / 10 ).ToString() + "%";
				} else {
					BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + attr.mValue.ToString();
				}
			} else {
				BatEyes[nIdx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)(attr.mAttrID)) + ":" + attr.mValue.ToString() + "%";
			}
			BatEyes[nIdx].color = PlayerInterface.GetAttrColorByID((BasePropertyType)(attr.mAttrID));
			nPos++;
		}
		CheckBattleBegin();
		UpdateNumbarSprites();
	}

	/// <summary>
	/// Clears the same things as ClearWidgets except the commander head, ship sprites and
	/// AttackBtn, so images stay visible while RefreshInfosImp reloads them.
	/// </summary>
	void ClearWidgetsButSprite()
	{
		ComLevel.text = string.Empty;
		ComName.text = string.Empty;
		JoinBtn.SetActive(false);
		LeaveBtn.SetActive(false);
		UpdateBtn.SetActive(false);
		for (int i = 0; i < Btns.Length; ++i)
		{
			Btns[i].gameObject.SetActive(false);
			Names[i].text = string.Empty;
			Forces[i].text = string.Empty;
			DragableItems[i].GetComponent<UIDragObject>().enabled = false;
			DragableItems[i].GetComponent<TroopsUIDragItemData>().ShipGUID = 0;
		}
	}

	void CheckShipSprites()
	{
		for(int i = 0 ; i < Btns.Length ; i ++ )
		{
			uint n = DragableItems[i].GetComponent<TroopsUIDragItemData>().ShipGUID;
			if(n == 0 || n == uint.MaxValue)
			{
				Btns[i].gameObject.SetActive(false);
				ShipSprites[i].atlas = null;
				ShipSprites[i].spriteName = string.Empty;
				Names[i].text = string.Empty;
				Forces[i].text = string.Empty;
				DragableItems[i].GetComponent<UIDragObject>().enabled = false;
				DragableItems[i].GetComponent<TroopsUIDragItemData>().ShipGUID = 0;
			}
		}
	}

	void ClearWidgets()
	{
		ComHead.atlas = null;
		ComHead.spriteName = string.Empty;
		ComLevel.text = string.Empty;
		ComName.text = string.Empty;
		JoinBtn.SetActive(false);
		LeaveBtn.SetActive(false);
		UpdateBtn.SetActive(false);
		AttackBtn.SetActive(false);
		for (int i = 0; i < Btns.Length; ++i)
		{
			Btns[i].gameObject.SetActive(false);
			ShipSprites[i].atlas = null;
			ShipSprites[i].spriteName = string.Empty;
			Names[i].text = string.Empty;
			Forces[i].text = string.Empty;
			DragableItems[i].GetComponent<UIDragObject>().enabled = false;
			DragableItems[i].GetComponent<TroopsUIDragItemData>().ShipGUID = 0;
		}
	}
	
	/// <summary>
	/// An unknown position is logged and mapped to slot 0.
	/// </summary>
	int Position2Index(int i)
	{
		if(!mPos2Idx.ContainsKey(i)) {
			Debug.LogError("{TroopsUI.RefreshInfosImp.Position2Index}.错误的位置索引 Pos:" + i);
			return 0;
		}
		return mPos2Idx[i];
	}

	int Index2Position(int i)
	{
		if(!mIdx2Pos.ContainsKey(i)) {
			Debug.LogError("{TroopsUI.RefreshInfosImp.Index2Position}.错误的位置索引 Idx:" + i);
			return 0;
		}
		return mIdx2Pos[i];
	}

	bool IsMySelfLeader()
	{
		return (Player.PlayerBase.muGUID == mTeamGUID);
	}
	
	void OnUpdateBtn(GameObject go)
	{
		//发送更新队伍信息请求
		AllianceBattleMgr.Instance.UpdateShipData();
	}

	void OnExitSucessed(EventArgEx arg)
	{
		//更新联盟战数据
		AllianceBattleMgr.Instance.RequestAllTeamData();
		
		UIMgr.GetInstence().HideUI(PathConfig.TroopsUI);
	}
	
	/// <summary>
	/// Closes the panel first and then sends the attack using the star ID and enemy GUID passed as
	/// UI arguments 2 and 3, showing a waiting tip.
	/// </summary>
	private void AttackConfirm(GameObject go )
	{
		UIMgr.GetInstence().HideUI(PathConfig.TroopsUI);
		AllianceBattleMgr.Instance.Attack(mStarID, mEnemyGUID);
		string waitingTip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestingBattleInfo);	
		WaitUpdate.ShowWaitUpdate(waitingTip);
	}
	
}
