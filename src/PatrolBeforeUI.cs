/*
 * Drives the panel shown before a patrol (hang) run starts. UpdateItems fills the cost widgets
 * from the first HangField row and one time widget per row, places the default highlight, sets the
 * buttons from the remaining hang time and wires the click handlers. SelectExpItem and
 * SelectTimeItem record the chosen multiplier index and time item id in mMulType and mTimeItemID
 * and move the matching highlight. Start and Continue pass these values to HangManager.BeginHang,
 * and Restart goes through a confirmation dialog before it clears the hang data.
 */
using UnityEngine;

public class PatrolBeforeUI : MonoBehaviour
{
	public PatrolItemWidget[] CostItems;
	public PatrolItemWidget[] TimeItems;
	public string FreeCostSprite;
	public GameObject HighLight_Up;
	public GameObject HighLight_Down;

	public UIImageButton StartBtn;
    public UIImageButton RestartBtn;
    public UIImageButton ContinueBtn;
	public PatrolUI mPatrolUI;
	public UILabel LeftTimeLabel;
	public GameObject InfoBtn;

	public GameObject CloseBtn;

    public GameObject BlackPanel;

	//highlight z距离
	public float highLightDepth = -20;

    public int ExplainID;

	/// <summary>
	/// Index of the selected cost item. InitHighLight resets it to 0 on every UpdateItems, and
	/// Start and Continue pass it to BeginHang.
	/// </summary>
	private int mMulType;
	/// <summary>
	/// Id of the selected time item. It stays 0 until SelectTimeItem runs, and Start refuses to
	/// begin while it is 0 or less.
	/// </summary>
	private int mTimeItemID;

	/// <summary>
	/// Only the first table row feeds the cost widgets, limited by both the widget count and that
	/// row's mCostType count. Each row then fills one time widget until TimeItems runs out, so rows
	/// beyond that are ignored. Widgets without a matching entry keep whatever they showed before.
	/// </summary>
	public void UpdateItems()
	{
		int idx = 0;
		bool isFirstBool = false;
		foreach (HangField row in Table<HangField>.GetElemAt ()) {
			if (!isFirstBool) {
				for (int i = 0; i < CostItems.Length; ++i) {
					if (i >= row.mCostType.Count) 
						break;
					CostItems [i].SetExpInfo (i,row.mCostType [i],this);
				}
				isFirstBool = true;
			}
			if (idx >= TimeItems.Length)
				break;
			TimeItems [idx].SetInfo (row.ID, this);
			++idx;
		}

		// InitHighLight reads CostItems[0], so at least one cost widget must be assigned.
		InitHighLight ();
        InitLeftTime();

        // Assigning onClick with = replaces any earlier handler, so calling UpdateItems again does
        // not stack duplicate click handlers.
        UIEventListener.Get(StartBtn.gameObject).onClick = onStartBtnClick;
        UIEventListener.Get(RestartBtn.gameObject).onClick = onReStartBtnClick;
        UIEventListener.Get(ContinueBtn.gameObject).onClick = onContinueBtnClick;
		UIEventListener.Get(CloseBtn).onClick = onCloseBtn;
		UIEventListener.Get(InfoBtn).onClick = OnInfoBtn;
	}

	void OnInfoBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, new object[] { ExplainID });
    }

    void onContinueBtnClick(GameObject go)
    {
        // Continue passes item id 0 instead of mTimeItemID, so it runs even when no time item is
        // selected.
        Singleton<HangManager>.Ins.BeginHang(0,mMulType);
        mPatrolUI.ShowBeginUI();
    }

    void onReStartBtnClick(GameObject go)
    {
        // RestartConfirm runs only if the player accepts the dialog.
        string strConfirm = StrDicField.GetStr(STRDIC_TYPE.Hang_Restart_Confirm);
        AgainToVerify.ShowVerifyInfo(strConfirm,RestartConfirm, SettingMgr.PlayFlag.PLay_HangEnd);
    }

    /// <summary>
    /// Puts the buttons, label and black panel into the same state InitLeftTime uses for zero
    /// seconds, re-enables the UIPanel on StartBtn, closes the dialog, then clears the hang data.
    /// </summary>
    void RestartConfirm(GameObject go)
    {
        ContinueBtn.gameObject.SetActive(false);
        RestartBtn.gameObject.SetActive(false);
        StartBtn.gameObject.SetActive(true);
        StartBtn.GetComponent<UIPanel>().enabled = true;
        LeftTimeLabel.text = string.Empty + GameTool.GetStrTimeBySecond(0);
        BlackPanel.SetActive(false);
        AgainToVerify.CloseVerifyUI();
        Singleton<HangManager>.Ins.ClearHangData();
    }

    void onCloseBtn(GameObject go)
    {
        // Hides the whole PatrolUI, not only this panel.
        UIMgr.GetInstence().HideUI(PathConfig.PatrolUI);
    }

	void onStartBtnClick(GameObject go)
	{
		// Ownership is checked first, so a player with no time items gets the not-enough message
		// even when nothing is selected.
		if (!HasTimeItem()) {
			string strMsg = StrDicField.GetStr(STRDIC_TYPE.Hang_TimeTool_Not_Enough);
			CommonTip.PushMsg(strMsg);
			return;
		}
		if (mTimeItemID <= 0) {
			string strMsg=StrDicField.GetStr(STRDIC_TYPE.Hang_ChooseItemPlz);
			CommonTip.PushMsg(strMsg);
			return;
		}
		Singleton<HangManager>.Ins.BeginHang(mTimeItemID, mMulType);
		mPatrolUI.ShowBeginUI();

	}

	void InitHighLight()
	{
		// Selects cost index 0 by default. The lower highlight stays hidden until a time item is
		// chosen.
		SelectExpItem (0,CostItems[0].transform.position);
		HighLight_Down.SetActive (false);
	}

	/// <summary>
	/// The world position is copied first, then the local z is overwritten with highLightDepth.
	/// With the default of -20, the highlight sits 20 units in front along local z.
	/// </summary>
	public void SelectExpItem(int mulType,Vector3 vPos)
	{
		mMulType = mulType;
		HighLight_Up.gameObject.SetActive (true);
		HighLight_Up.transform.position = vPos;
		Vector3 pos = HighLight_Up.transform.localPosition;
		pos.z = highLightDepth;
		HighLight_Up.transform.localPosition = pos;
	}

	public void SelectTimeItem(int timeItemID,Vector3 vPos)
	{
		mTimeItemID = timeItemID;
		HighLight_Down.gameObject.SetActive (true);
		HighLight_Down.transform.position = vPos;
		Vector3 pos = HighLight_Down.transform.localPosition;
		pos.z = highLightDepth;
		HighLight_Down.transform.localPosition = pos;
	}

	/// <summary>
	/// Refreshes every widget's sprite. The upper highlight is shown only if at least one cost
	/// widget's UpdateItemSprite returns true.
	/// </summary>
	public void UpdateItemHighLight()
	{
		bool isUpdateThis = false;
		foreach (PatrolItemWidget timeItem in CostItems) {
			// UpdateItemSprite is called before the OR, so every widget is refreshed even after an
			// earlier one has returned true.
			bool update = timeItem.UpdateItemSprite ();
			//item被选中
			isUpdateThis=isUpdateThis||update;
		}
		bool isUpdateThisDown=false;
		foreach (PatrolItemWidget timeItem in TimeItems) {
			bool update = timeItem.UpdateItemSprite ();
			//item被选中
			isUpdateThisDown=isUpdateThisDown||update;
		}
		if (isUpdateThis)
			HighLight_Up.SetActive (true);
		else
			HighLight_Up.SetActive (false);
	}

	/// <summary>
	/// A disabled button is grayed and its collider is turned off, so it ignores clicks.
	/// </summary>
	void SetBtn(UIImageButton btn,bool b)
	{
		GameTool.SetImgGray (btn.target, !b);
		btn.collider.enabled = b;
	}

	public void Hide()
	{
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// A positive remaining time in the player data shows Restart, Continue and the black panel.
	/// Zero or less shows only Start. In both cases the label shows the formatted seconds.
	/// </summary>
	void InitLeftTime()
	{
		int Second = Player.PlayerBase.GetPlayerMD (GameMD.MD_HANG_LEFT_TIME);
        if (Second > 0)
        {
            LeftTimeLabel.text = string.Empty + GameTool.GetStrTimeBySecond(Second);
            StartBtn.gameObject.SetActive(false);
            RestartBtn.gameObject.SetActive(true);
            ContinueBtn.gameObject.SetActive(true);
            BlackPanel.SetActive(true);
        }
        else
        {
            LeftTimeLabel.text = string.Empty + GameTool.GetStrTimeBySecond(Second);
            StartBtn.gameObject.SetActive(true);
            RestartBtn.gameObject.SetActive(false);
            ContinueBtn.gameObject.SetActive(false);
            BlackPanel.SetActive(false);
        }
	}

	/// <summary>
	/// Skips widgets whose id is not positive. It returns true as soon as any time item is owned,
	/// and false for an empty array.
	/// </summary>
	bool HasTimeItem()
	{
		foreach (PatrolItemWidget itemObj in TimeItems) {
			if (itemObj.mItemID <= 0)
				continue;
			if (ItemOperate.GetItemNumByItemId((uint)itemObj.mItemID) > 0) {
				return true;
			}
		}
		return false;
	}
}
