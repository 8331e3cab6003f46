/*
 * Drives step-by-step tutorial guidance from the GuidanceField table. UI controls carrying a
 * GuidanceRegister announce themselves through RegisterGuidandceObj, which stores them by ID and
 * starts a pending step once its target control appears. TouchOffGuidance picks a step and either
 * loads its arrow UI at once or records what to wait for: an item, equipment, building or control
 * ID. A click on the marked control runs OnClick, which saves progress, notifies the server and
 * chains to mNextID. All state is static, so every caller shares one current step in mGuidanceID,
 * and progress checks compare against Player.PlayerBase.mGuidanceID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidanceManager
{
	/// <summary>
	/// Arrow object, destroyed by OnClick, SetGameState and Destory; in the last two its presence
	/// also decides whether the mask is hidden.
	/// </summary>
	public static GameObject GuidanceArrowheadObj = null;

	/// <summary>
	/// Home right-hand menu control, captured when the control with ID mHomeRightID registers; its
	/// UIEffectMenu.state gates type 6 steps and the mHomeHideUIID shortcut.
	/// </summary>
	public static GameObject HomeMainUIRight = null;
	/// <summary>
	/// Registered controls by guidance ID. Entries stay after their control is destroyed, and
	/// Unity's overloaded null check then reports them as null, which is how later lookups detect a
	/// stale entry.
	/// </summary>
	static Dictionary<int, GameObject> GuidanceObjMap = new Dictionary<int, GameObject>();
	/// <summary>
	/// For DynamicID controls, maps a base ID to the last ID handed out. The first control with
	/// base 500 keeps 500, the next gets 501, then 502.
	/// </summary>
	static Dictionary<int, int> GuidanceCountMap = new Dictionary<int, int>();

	/// <summary>
	/// Item or equipment table ID that a type 2 or 3 step waits for; 0 means none.
	/// </summary>
	static int mGuidanceItemID = 0;
	/// <summary>
	/// Control ID the current step waits for; RegisterGuidandceObj fires the step when a control
	/// with this ID registers. Cleared on click and on state change.
	/// </summary>
	static int CommonGuidanceID = 0;
	/// <summary>
	/// Current step ID. TouchOffGuidance(int) ignores a request for the ID already stored here, so
	/// it is reset to 0 on state change to allow re-triggering.
	/// </summary>
	public static int mGuidanceID = 0;

	/// <summary>
	/// Fixed control IDs for the hide-UI control and the home right-hand menu.
	/// </summary>
	public static int mHomeHideUIID = 2000;
	public static int mHomeRightID = 2001;

	/// <summary>
	/// Holder object created by LoadGuidanceUI; while it is non-null, the item, equipment and
	/// state-change checks start no new step.
	/// </summary>
	static private GameObject LoadObj = null;

	/// <summary>
	/// Building table ID that a type 5 step waits for; 0 means none.
	/// </summary>
	public static int mGuidanceBuidID = 0;

	/// <summary>
	/// Control ID the displayed step targets; OnClick reads the control through it, and
	/// unregistering that ID removes the arrow.
	/// </summary>
	public static int mGuidanceIndex = 0;

	/// <summary>
	/// When true, the next TouchOffGuidance(int) follows the row's mSkipToID; it is cleared by that
	/// call and by every search below that finds no row.
	/// </summary>
	public static bool mIsEnter = false;

	/// <summary>
	/// 注册控件对象
	/// </summary>
	/// <param name="nID"></param>
	/// <param name="obj"></param>
	public static void RegisterGuidandceObj(int nID, GameObject obj)
	{
		// GuidanceRegister.Start passes its own object, so the component is present; a dynamic
		// control gets its unique ID written back into it before storage.
		bool bDynamic = obj.GetComponent<GuidanceRegister>().DynamicID;
		if (bDynamic)
		{
			if (GuidanceCountMap.ContainsKey(nID))
			{
				GuidanceCountMap[nID]++;
			}
			else
			{
				GuidanceCountMap.Add(nID, nID);
			}
			nID = GuidanceCountMap[nID];
			obj.GetComponent<GuidanceRegister>().ID = nID;
		}
		// A live entry wins, so a second control with the same ID is ignored, while an entry whose
		// object was destroyed is replaced.
		if (GuidanceObjMap.ContainsKey(nID))
		{
			//当map中有的时候当前判断对象是否为空如果为空则置换掉
			if (null == GuidanceObjMap[nID])
			{
				GuidanceObjMap.Remove(nID);
			}
			else
			{
				return;
			}

		}
		GuidanceObjMap.Add(nID, obj);

		// 记录右下正的界面
		if (mHomeRightID == nID)
		{
			HomeMainUIRight = obj;
		}
		// An item, equipment or building slot starts its step only if its table ID matches the one
		// the current step recorded; item and equip slots also need no holder object and an ID
		// above 0.
		if (obj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Item)//使用道具
		{
			int nItemId = (int)obj.GetComponent<UIBagSlot>().mItem.mItemId;
			if (null == LoadObj && nItemId == mGuidanceItemID && nItemId > 0)
			{
				GuidanceField field = FindGuidanceIDByType(2, nItemId);
				mGuidanceID = field.ID;
				TouchOffGuidance(mGuidanceID, nID);
				// Hooking this callback lets using the item clear the pending item ID.
				ItemOperate.DelItem = UseItemFinish;

			}

		}
		else if (obj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Equip)//穿戴装备
		{
			int nItemId = (int)obj.GetComponent<UIEquipSlot>().EquipTabID;
			if (null == LoadObj && nItemId == mGuidanceItemID && nItemId > 0)
			{
				GuidanceField field = FindGuidanceIDByType(3, nItemId);
				mGuidanceID = field.ID;
				TouchOffGuidance(mGuidanceID, nID);
				ItemOperate.UseEquip = WearEquipFinish;
			}

		}
		else if (obj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Build) //建筑引导
		{

			int nBuildTabID = obj.GetComponent<BuildUICreate>().mBuildTabID;
			if (nBuildTabID == mGuidanceBuidID)
			{
				GuidanceField field = FindGuidanceIDByType(5, nBuildTabID);
				mGuidanceID = field.ID;
				TouchOffGuidance(mGuidanceID, nID);
			}
		}
		else if (CommonGuidanceID == nID) //只要控件id和目标id一样就直接加载
		{
			// Any other control starts the pending step as soon as its ID equals the awaited one,
			// via the two-argument overload, which skips the duplicate check.
			TouchOffGuidance(mGuidanceID, CommonGuidanceID);

		}
	}

	public static void UnRegisterGuidandceObj(int nID, GameObject obj)
	{
		// Only the dynamic counter is dropped; the object map entry remains and is replaced on the
		// next registration with this ID.
		GuidanceCountMap.Remove(nID);
		// Removing the targeted control also removes its arrow and mask.
		if (nID == mGuidanceIndex)
		{
			Destory();
		}
	}

	/// <summary>
	/// 触发引导（）直接触发或combat触发
	/// </summary>
	/// <param name="nID"></param>
	public static void TouchOffGuidance(int nID)
	{
		// Entry point for triggers by level, building, ship, commander, dungeon and chaining. A
		// request for the step already current returns at once.
		if (mGuidanceID == nID)
		{
			return;
		}
		mGuidanceID = nID;
		GuidanceField field = Table<GuidanceField>.GetField(nID);
		// The skip applies only when the row names a target and mIsEnter is set; either way,
		// mIsEnter is consumed here.
		if (field.mSkipToID != -1 && mIsEnter)
		{
			mGuidanceID = field.mSkipToID;
			field = Table<GuidanceField>.GetField(mGuidanceID);
			mIsEnter = false;
		}
		else
		{
			mIsEnter = false;
		}
		// Type 4 is dialog only: the dialog opens when the row's game state is empty or matches
		// the current one, and no arrow loads.
		if (field.mGuidanceType == 4)
		{

			if (field.mGameState == string.Empty || GameState.Current.GetName() == field.mGameState)
			{
				LoadDialogUI();
			}
			return;
		}
		else if (field.mGuidanceType == 2) //点击控件后弹出物品包
		{
			// Types 2 and 3 only record the item or equipment ID; the arrow appears later, when
			// RegisterGuidandceObj, ItemInitFinish or EquipInitFinish sees a matching slot.
			mGuidanceItemID = field.mParamID;
			return;
		}
		else if (field.mGuidanceType == 3) //点击控件后弹出物品包
		{
			mGuidanceItemID = field.mParamID;

			return;
		}
		else if (field.mGuidanceType == 5) //点击控件后弹出建筑信息
		{
			// The arrow shows at once if a matching building control is registered;
			// mGuidanceBuidID covers one that registers later.
			TouchGuidanceByBuild(field.mParamID);
			mGuidanceBuidID = field.mParamID;
			return;
		}
		else if (false == GuidanceObjMap.ContainsKey(field.mGuidanceIndex) || null == GuidanceObjMap[field.mGuidanceIndex])
		{
			// The target control is absent or destroyed, so its ID is remembered until it
			// registers.
			CommonGuidanceID = field.mGuidanceIndex;
			return;
		}
		else
		{
			// The control is present, so the dialog may open first; KeepConversation hides an open
			// dialog so it is shown again.
			if (field.bNeedDialog)
			{

				if (field.mGameState == string.Empty || GameState.Current.GetName() == field.mGameState)
				{
					if (field.KeepConversation)
					{
						UIMgr.GetInstence().HideUI(PathConfig.GuidanceDialogUIPath);

					}
					LoadDialogUI();
				}
			}
		}
		CommonGuidanceID = field.mGuidanceIndex;
		LoadGuidanceUI(field.mGuidanceIndex, field.mPrefabName, mGuidanceID);
	}

	/// <summary>
	/// Loads the arrow for step nID on the control registered under index, without the duplicate
	/// check or type dispatch of the other overload. Ignores an nID of 0 or less and unknown rows.
	/// </summary>
	public static void TouchOffGuidance(int nID, int index)
	{
		if (nID <= 0)
		{
			return;
		}
		GuidanceField field = Table<GuidanceField>.GetField(nID);
		if (field == null)
		{
			return;
		}
		LoadGuidanceUI(index, field.mPrefabName, nID);
	}

	/// <summary>
	/// 加载引导界面，阻挡点击
	/// </summary>
	/// <param name="Guidanceindex"></param>
	/// <param name="path"></param>
	static void LoadGuidanceUI(int Guidanceindex, string path, int nID)
	{
		// Guidanceindex must be a key in GuidanceObjMap, because the indexer throws
		// KeyNotFoundException otherwise.
		GameObject tempObj = GuidanceObjMap[Guidanceindex];
		GuidanceField field = Table<GuidanceField>.GetField(nID);
		// A type 6 step loads only while the home right menu's UIEffectMenu.state is true.
		if (field.mGuidanceType == 6)
		{
			if (!HomeMainUIRight.GetComponent<UIEffectMenu>().state)
			{
				return;
			}
		}
		mGuidanceIndex = Guidanceindex;
		// 隐藏右下正界面按钮时触发的
		if (Guidanceindex == mHomeHideUIID && HomeMainUIRight.GetComponent<UIEffectMenu>().state)
		{
			// When the menu's state is already true, this step counts as done: progress is saved
			// locally and the chain moves on without an arrow.
			Player.PlayerBase.mGuidanceID = (ushort)mGuidanceID;
			NextGuidance();
			return;
		}
		// A click on the control now completes the step; GuidanceRegister forwards the GuidanceID
		// set below.
		GuidanceRegister.Get(tempObj).onClick = OnClick;
		//箭头 出现位置
		if (field.mRelationID != -1)
		{
			// mRelationID names another registered control, and the home camera looks at that
			// control's parent position.
			GameObject obj = GuidanceObjMap[field.mRelationID];
			Home.mHomeCamera.SetLookAtPos(obj.transform.parent.localPosition);
		}
		//箭头 的位置

		tempObj.GetComponent<GuidanceRegister>().GuidanceID = nID;
		LoadObj = new GameObject("Guidance");
		LoadObj.AddComponent<GuidanceLoader>();
		LoadObj.GetComponent<GuidanceLoader>().PrefabName = field.mPrefabName;
		// Indexes above 10000 parent the arrow under the state UI root instead of the control
		// itself.
		if (Guidanceindex > 10000)
		{
			LoadObj.GetComponent<GuidanceLoader>().ParentObj = UIMgr.GetInstence().mStateUIRoot;
		}
		else
		{
			LoadObj.GetComponent<GuidanceLoader>().ParentObj = tempObj;
		}
		//引导弹出阻止界面
		if (field.mIsForce == 1)
		{
			// A forced step re-shows the mask under the same parent, and opens the dialog when the
			// row's first dialog entry is above 0.
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceMaskUIPath);
			HomeUIBase.bExempt = true;
			UIMgr.GetInstence().ShowUIEx(PathConfig.GuidanceMaskUIPath, LoadObj.GetComponent<GuidanceLoader>().ParentObj);
			if (field.DialogList.Count > 0 && field.DialogList[0] > 0)
			{
				LoadDialogUI();
			}
		}
		// A -1 in any coordinate leaves the space camera alone.
		if (field.LookAtX != -1 && field.LookAtY != -1 && field.LookAtZ != -1)
		{
			SpaceFlightCamera.SetCameraData(new Vector3(field.LookAtX, field.LookAtY, field.LookAtZ));
		}

		//是否开启滑动
		if (tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.BuildShip ||
			tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Tech ||
			tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Build
			|| tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Equip)
		{
			// Dragging is turned off on the scroll contents (the control, its parent, or both) so
			// the target cannot scroll away; this happens only when the control's own ID equals
			// the index.
			if (Guidanceindex == tempObj.GetComponent<GuidanceRegister>().ID)
			{
				tempObj.GetComponent<UIDragPanelContents>().enabled = false;
			}
		}
		else if (tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.StarHinge)
		{
			if (Guidanceindex == tempObj.GetComponent<GuidanceRegister>().ID)
			{
				GameObject viewObj = tempObj.transform.parent.gameObject;
				viewObj.GetComponent<UIDragPanelContents>().enabled = false;
			}
		}
		else if (tempObj.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Talent)
		{
			if (Guidanceindex == tempObj.GetComponent<GuidanceRegister>().ID)
			{
				GameObject viewObj = tempObj.transform.parent.gameObject;
				viewObj.GetComponent<UIDragPanelContents>().enabled = false;
				tempObj.GetComponent<UIDragPanelContents>().enabled = false;
			}
		}
		// Steps 70 and 24 also expand the info bar unless Player.IsShowOpenBtn is set.
		if (mGuidanceID == 70 || mGuidanceID == 24)
		{
			if (!Player.IsShowOpenBtn)
			{
				StatesInfoPanel.mStaticSelf.InfoBarShowAll();
			}
		}
	}


	/// <summary>
	/// Starts mNextID and returns true. Returns false, ending the chain, when the row has no next
	/// step (-1) or its next step is the ID configured as Guidance_GetNewEquipOpenPackage.
	/// </summary>
	static bool NextGuidance()
	{
		GuidanceField field = Table<GuidanceField>.GetField(mGuidanceID);
		if (field.mNextID != -1 && field.mNextID != (long)(ulong)GameConfigField.GetValue(GameConfigKeys.Guidance_GetNewEquipOpenPackage))
		{

			TouchOffGuidance(field.mNextID);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Completes the current step when its control is clicked; nID is the GuidanceID the register
	/// carries. Returns at once if the targeted control has been destroyed.
	/// </summary>
	static void OnClick(GameObject Obj, int nID)
	{
		if (null == GuidanceObjMap[mGuidanceIndex])
		{
			return;
		}

		// 如果dialog 可点击完成，点击后将其强制关闭
		GuidanceHelperDialog guidanceHelper = TryGetGuidanceHelper();
		// A dialog that cannot be clicked through on its own is forced closed.
		if (guidanceHelper != null && guidanceHelper.canClick() == false)
		{
			guidanceHelper.forceClose = true;
		}

		GameObject.Destroy(GuidanceArrowheadObj);
		mGuidanceID = nID;
		GuidanceRegister.Get(GuidanceObjMap[mGuidanceIndex]).onClick = null;
		GuidanceRegister.Get(GuidanceObjMap[mGuidanceIndex]).onDrag = null;
		UIMgr.GetInstence().HideUI(PathConfig.GuidanceMaskUIPath);

		// Every pending trigger is cleared, so a late registration cannot restart the finished
		// step.
		CommonGuidanceID = 0;
		if (mGuidanceBuidID != 0)
		{
			mGuidanceBuidID = 0;
		}
		if (mGuidanceItemID != 0)
		{
			mGuidanceItemID = 0;
		}

		// Progress is saved locally, sent to the server as CSReqGuidance and tracked before
		// chaining.
		Player.PlayerBase.mGuidanceID = (ushort)mGuidanceID;
		PlatformUtil.TrackEventWithLabel("Guidance", mGuidanceID.ToString());
		Player.SendMessage(new CSReqGuidance() { GuidanceID = (ushort)mGuidanceID });

		if (mGuidanceID == 3 || mGuidanceID == 46 || mGuidanceID == 60)
		{
			PlatformUtil.TrackEvent("Tutorial", mGuidanceID.ToString());
		}

		if (guidanceHelper != null)
		{
			guidanceHelper.OnClick();
		}

		// NextGuidance may replace mGuidanceID, so the finished ID is kept here for StoryManager.
		int temp = mGuidanceID;
		if (false == NextGuidance())
		{
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceMaskUIPath);
			// When the chain ends on the configured ShowTipNeedGuidanceID, the help tips event
			// fires.
			if (mGuidanceID == (long)(ulong)GameConfigField.GetValue(GameConfigKeys.ShowTipNeedGuidanceID))
			{
				EventMgr.FireEvent(EventEnum.OnHelpTips);
			}
		}

		StoryManager.GuidanceOver(temp);
	}

	/// <summary>
	/// Returns the dialog's GuidanceHelperDialog when that UI is loaded, otherwise null.
	/// </summary>
	private static GuidanceHelperDialog TryGetGuidanceHelper()
	{
		GameObject guidanceDialogObj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceDialogUIPath);
		if (guidanceDialogObj != null)
		{
			GuidanceHelperDialog guidanceHelper = guidanceDialogObj.GetComponent<GuidanceHelperDialog>();
			if (guidanceHelper != null)
			{
				return guidanceHelper;
			}
		}
		return null;
	}

	public static GameObject GetCurObj()
	{
		// Returns the control targeted by the current step's row; its index must already be
		// registered.
		GuidanceField field = Table<GuidanceField>.GetField(mGuidanceID);
		GameObject tempObj = GuidanceObjMap[field.mGuidanceIndex];
		return tempObj;
	}

	/// <summary>
	/// 状态机加载完成后（相当切换场景）需要清除已登记的过时数据 （可点击区域，目的为可点击控件）
	/// </summary>
	/// <param name="statename"></param>
	public static void ChangeStateGuidance(string statename)
	{
		// Dynamic IDs restart from their base in the new state, and mGuidanceID returns to 0 so
		// ChangeStateCheck can start the same step again.
		GuidanceCountMap.Clear();
		mGuidanceID = 0;
		// While a holder object still exists, the re-check is skipped.
		if (null != LoadObj)
		{
			return;
		}
		//确认是否有遗漏的引导
		ChangeStateCheck();
	}


	/// <summary>
	/// 具体触发物类型 建筑
	/// </summary>
	/// <param name="nBuildTabID"></param>
	/// <returns></returns>
	static bool TouchGuidanceByBuild(int nBuildTabID)
	{
		// The first live, registered Build control with this tab ID gets the arrow for the current
		// step. If there is none, the method returns false and clears mIsEnter.
		foreach (KeyValuePair<int, GameObject> pair in GuidanceObjMap)
		{
			if (null != pair.Value && pair.Value.GetComponent<GuidanceRegister>().type == GuidanceRegister.Type.Build)
			{

				int nBuildTabIDTemp = pair.Value.GetComponent<BuildUICreate>().mBuildTabID;
				if (nBuildTabIDTemp != nBuildTabID)
				{
					continue;
				}
				int nIDTemp = pair.Value.GetComponent<GuidanceRegister>().ID;


				TouchOffGuidance(mGuidanceID, nIDTemp);
				return true;
			}

		}
		mIsEnter = false;
		return false;
	}

	/// <summary>
	/// 引导根据触发物类型和触发物ID查表面板层面一对一
	/// </summary>
	/// <param name="nType"></param>
	/// <param name="nID"></param>
	/// <returns></returns>
	static GuidanceField FindGuidanceIDByType(int nType, int nID)
	{
		// Returns the first table row of type nType whose mParamID equals nID, or null. The
		// callers use type 2 for items, 3 for equipment and 5 for buildings.
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mGuidanceType != nType)
			{
				continue;
			}
			if (data.mParamID != nID)
			{
				continue;
			}
			return data;
		}
		return null;
	}

	/// <summary>
	/// 装备初始化完成后调用
	/// </summary>
	public static void EquipInitFinish(GameObject obj)
	{
		// Repeats the Equip check of RegisterGuidandceObj for a slot whose EquipTabID is read
		// after it has initialised; the slot's GuidanceRegister ID must already be set.
		int nEquipTabID = (int)obj.GetComponent<UIEquipSlot>().EquipTabID;
		int nID = obj.GetComponent<GuidanceRegister>().ID;

		if (null == LoadObj && mGuidanceItemID == nEquipTabID)
		{
			GuidanceField field = FindGuidanceIDByType(3, mGuidanceItemID);
			mGuidanceID = field.ID;
			TouchOffGuidance(mGuidanceID, nID);
			ItemOperate.UseEquip = WearEquipFinish;
		}
	}

	/// <summary>
	/// Runs the same re-check for an item slot, keyed by mItem.mItemId and step type 2.
	/// </summary>
	public static void ItemInitFinish(GameObject obj)
	{
		int nItemId = (int)obj.GetComponent<UIBagSlot>().mItem.mItemId;
		int nID = obj.GetComponent<GuidanceRegister>().ID;

		if (null == LoadObj && mGuidanceItemID == nItemId)
		{
			GuidanceField field = FindGuidanceIDByType(2, mGuidanceItemID);
			mGuidanceID = field.ID;
			TouchOffGuidance(mGuidanceID, nID);
			ItemOperate.DelItem = UseItemFinish;
		}
	}

	/// <summary>
	/// 已删除装备后影响
	/// </summary>
	/// <param name="itemid"></param>
	public static void WearEquipFinish(uint itemid)
	{
		// Callback on ItemOperate.UseEquip that clears the pending equipment ID and unhooks
		// itself, so it runs once per hook.
		mGuidanceItemID = 0;
		ItemOperate.UseEquip = null;
	}

	/// <summary>
	/// The item counterpart, hooked into ItemOperate.DelItem.
	/// </summary>
	public static void UseItemFinish(uint itemid)
	{
		mGuidanceItemID = 0;
		ItemOperate.DelItem = null;

	}
	/// <summary>
	/// 场景状态改变后主动调用，因为场景状态改变后要重新登记可点击区域，目的是防止点击到其他不需要的区域
	/// </summary>
	/// <param name="state"></param>
	public static void SetGameState(GameState state)
	{
		// The awaited ID is dropped so a control in the new state cannot fire a stale step, and
		// any arrow and mask are removed with it.
		CommonGuidanceID = 0;
		if (null != GuidanceArrowheadObj)
		{
			Object.Destroy(GuidanceArrowheadObj);
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceMaskUIPath);
		}

	}

	public static void Destory()
	{
		// Unity's bool conversion is false for a destroyed object as well as for null.
		if (GuidanceArrowheadObj)
		{
			Object.Destroy(GuidanceArrowheadObj);
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceMaskUIPath);
		}

	}


	/// <summary>
	/// An open dialog is restarted through Reset; otherwise the dialog opens fresh.
	/// </summary>
	public static void LoadDialogUI()
	{
		GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceDialogUIPath);
		if (obj != null)
		{
			GuidanceHelperDialog dialog = obj.GetComponent<GuidanceHelperDialog>();
			dialog.Reset();
		}
		else
		{
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceDialogUIPath);
			UIMgr.GetInstence().ShowUI(PathConfig.GuidanceDialogUIPath);
		}
	}

	/// <summary>
	/// Ends a dialog-only step: saves and sends progress as OnClick does, then chains; the tip UI
	/// is hidden when nothing follows.
	/// </summary>
	public static void OnDialogFinish()
	{
		Player.PlayerBase.mGuidanceID = (ushort)mGuidanceID;
		Player.SendMessage(new CSReqGuidance() { GuidanceID = (ushort)mGuidanceID });
		PlatformUtil.TrackEventWithLabel("Guidance", mGuidanceID.ToString());
		if (false == NextGuidance())
		{
			UIMgr.GetInstence().HideUI(PathConfig.GuidanceTip);
		}

	}

	/// <summary>
	/// A relation click finishes the step the same way a direct click does.
	/// </summary>
	static void OnRelationClick(GameObject go, int nID)
	{
		OnClick(go, nID);
	}

	/// <summary>
	/// Finishes the current step when the reported building's type equals the row's mRelationID2;
	/// does nothing while no step is active.
	/// </summary>
	public static void ProcBuildMessgae(uint uBuildTabID)
	{
		if (mGuidanceID <= 0)
		{
			return;
		}
		BulidField bultField = Table<BulidField>.GetField(uBuildTabID);
		GuidanceField field = Table<GuidanceField>.GetField(mGuidanceID);
		if (field.mRelationID2 == bultField.mType)
		{
			OnClick(null, mGuidanceID);
		}
	}

	/// <summary>
	/// Starts the first level-triggered row for the player's exact level that lies beyond saved
	/// progress and whose prerequisite is -1 or the saved step. With saved step 12 at level 5, a
	/// level 5 row with ID 15 and prerequisite 12 starts, while one with prerequisite 14 is
	/// skipped.
	/// </summary>
	public static void TouchGuidancePlayerLv()
	{
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mTouchType != (int)TouchType.Level)
			{
				continue;
			}
			if (data.mLevel != Player.PlayerBase.muLevel)
			{
				continue;
			}
			if (data.ID > Player.PlayerBase.mGuidanceID)
			{
				if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
				{
					// If this row is already showing, the search stops without re-triggering it.
					if (mGuidanceID == data.ID)
					{
						return;
					}
					TouchOffGuidance(data.ID);
					return;
				}
			}

		}
		mIsEnter = false;
	}
	/// <summary>
	///根据建筑触发下一步引导
	/// </summary>
	/// <param name="nBuildID"></param>
	public static void TouchGuidanceOnBuild(int nBuildID)
	{
		// Rows are matched on mBuildID in table order; the first match whose building is missing
		// from HomeData ends the search.
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mBuildID == nBuildID)
			{
				BuildingArchive bag = HomeData.GetBuildByID(data.mBuildID);
				if (bag == null)
				{
					return;
				}
				if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
				{
					TouchOffGuidance(data.ID);
					return;
				}
			}
		}
		mIsEnter = false;
	}
	/// <summary>
	///根据战船ID查找引导
	/// </summary>
	/// <param name="mShipID"></param>
	public static void TouchGuidanceOnShipLv(int mShipID)
	{
		// Ship-level rows with an mShipID of -1 never match.
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mTouchType != (int)TouchType.MainShipLv)
			{
				continue;
			}
			if (data.mShipID == -1)
			{
				continue;
			}
			if (data.mShipID != mShipID)
			{
				continue;
			}
			if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
			{
				if (mGuidanceID == data.ID)
				{
					return;
				}
				TouchOffGuidance(data.ID);
				return;
			}

		}
		mIsEnter = false;
	}
	/// <summary>
	///根据指挥官等级查找下一步引导
	/// </summary>
	/// <param name="nCommanderLv"></param>
	public static void TouchGuidanceComLv(ushort nCommanderLv)
	{
		// Matches commander-level rows for exactly this level; rows with -1 never match.
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mTouchType != (int)TouchType.CommanderLv)
			{
				continue;
			}
			if (data.mCommanderLv == -1)
			{
				continue;
			}
			if (data.mCommanderLv != nCommanderLv)
			{
				continue;
			}
			if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
			{
				TouchOffGuidance(data.ID);
				return;
			}

		}
		mIsEnter = false;
	}

	/// <summary>
	/// Only EVENT_FB events count. nParam0 is compared with each row's dungeon map, and that
	/// dungeon must have at least one star.
	/// </summary>
	public static void FuBenGuidance(PLAYER_EVENT type, int nParam0, int nParam1, int nParam2)
	{
		if (PLAYER_EVENT.EVENT_FB != type)
		{
			return;
		}
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mTouchType != (int)TouchType.FuBen)
			{
				continue;
			}
			if (data.mFubenMapID != nParam0)
			{
				continue;
			}
			int Star = FubenMgr.GetStarByFubenMapID(data.mFubenMapID);
			if (Star > 0)
			{
				if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
				{
					TouchOffGuidance(data.ID);
					return;
				}
			}

		}
		mIsEnter = false;
	}

	/// <summary>
	/// Re-scans after a state change. Unlike TouchGuidancePlayerLv, it accepts a row equal to saved
	/// progress (&gt;=), so an unfinished step restarts, and dungeon rows also need the player
	/// level to match.
	/// </summary>
	public static void ChangeStateCheck()
	{
		foreach (GuidanceField data in Table<GuidanceField>.GetElemAt())
		{
			if (data.mTouchType == (int)TouchType.Level && data.mLevel == Player.PlayerBase.muLevel)
			{
				if (data.ID >= Player.PlayerBase.mGuidanceID)
				{
					if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
					{
						TouchOffGuidance(data.ID);
						return;
					}
				}

			}
			else if (data.mTouchType == (int)TouchType.FuBen && data.mLevel == Player.PlayerBase.muLevel)
			{
				if (data.mFubenMapID != -1)
				{
					int Star = FubenMgr.GetStarByFubenMapID(data.mFubenMapID);
					if (Star > 0)
					{
						if (data.mPreposingID == -1 || data.mPreposingID == Player.PlayerBase.mGuidanceID)
						{
							TouchOffGuidance(data.ID);
							return;
						}
					}

				}
			}
		}
		mIsEnter = false;
	}
    /// <summary>
    /// True when mGuidanceID is one of the '|'-separated integers in the IsInTroopGuidance string,
    /// so "5|9" gives true for 5 or 9. Each piece must parse as an int.
    /// </summary>
    static public bool IsInTroopGuidance()
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.IsInTroopGuidance);
        string[] strarr = str.Split('|');
        foreach (string s in strarr)
        {
            if (mGuidanceID == int.Parse(s))
            {
                return true;
            }
        }
        return false;
    }
}
