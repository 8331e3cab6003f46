
/*
 * Shows a running patrol. It reads the patrol's start time, duration, item and token type from
 * player data, then once a second recomputes the experience and commander experience earned so far
 * and the time left. When a tick lands on a whole minute, it floats a message with the gain for
 * one minute. When the time runs out, or the player clicks and confirms, it shows the total earned
 * if there is any, tells the hang manager to end the patrol and closes the patrol UI.
 */
using UnityEngine;

public class PatrolBeginUI : MonoBehaviour
{
	public UILabel playerExpLabel;

	public UILabel comExpLabel;

	public UILabel timeLeftLabel;

	public PatrolFloatWords FloatWords;

	private uint mHangBeginTime;

	private uint mHangLeftTime;

	private uint mHangItemID;

	private int mHangType;

	public void Show()
	{
		base.gameObject.SetActive(true);
		LoadHangData();
		UpdateHangingInfo();
		// Repeats every second until cancelled by the time-out branch, OnDisable or OnDestroy.
		base.InvokeRepeating("UpdateHangingInfo", 0f, 1f);
	}

	private void LoadHangData()
	{
		mHangBeginTime = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME);
		mHangLeftTime = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
		mHangItemID = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_ITEM_ID);
		mHangType = (int)Player.PlayerBase.GetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE);
	}

	private void UpdateHangingInfo()
	{
		uint exp = 0u;
		uint comExp = 0u;
        int timeLeft = 0;
		uint curServerTime = Player.GetCurServerTime();
        int elapsed = (int)(curServerTime - mHangBeginTime);
		// If the server clock is behind the stored start time, the labels are left as they are for
		// this tick.
		if (elapsed < 0)
		{
			return;
		}
        timeLeft = (int)(mHangLeftTime - elapsed);
		// Past the duration the ticking stops, and a confirmation offers to end the patrol through
		// EndHang, the same path a manual end takes.
		if (elapsed > mHangLeftTime)
		{
			base.CancelInvoke();
			AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.Hang_End), OnLineHangEnd, SettingMgr.PlayFlag.PLay_HangEnd);
			return;
		}
		HangField field = Table<HangField>.GetField(mHangItemID);
		int muLevel = Player.PlayerBase.muLevel;
		int expParam = field.mExpParam[mHangType];
		int comExpParam = field.mComExpParam[mHangType];
        // Only whole minutes count. For example, 150 s at level 10 with an exp parameter of 50
        // gives 2 × 10 × 10 × 50 / 100 = 100 exp, and a commander parameter of 4 gives 25.
        exp = (uint)Mathf.Floor(Mathf.FloorToInt(elapsed / 60f) * (float)muLevel * (float)muLevel * (float)expParam / 100f);
		comExp = (uint)Mathf.FloorToInt((float)exp / (float)comExpParam);
		if ((float)elapsed > 0f && elapsed % 60 == 0)
		{
			uint minuteExp = (uint)Mathf.Floor((float)muLevel * (float)muLevel * (float)expParam / 100f);
			uint minuteComExp = (uint)Mathf.FloorToInt((float)minuteExp / (float)comExpParam);
			FloatWords.DoFloat(string.Format(StrDicField.GetStr(STRDIC_TYPE.Hang_Get_Once_Exp_And_ComExp), minuteExp.ToString(), minuteComExp.ToString()));
		}
		playerExpLabel.text = string.Empty + exp;
		comExpLabel.text = string.Empty + comExp;
		timeLeftLabel.text = string.Empty + GameTool.GetStrTimeBySecond(timeLeft);
	}

	private void OnDisable()
	{
		base.CancelInvoke();
	}

	private void OnDestroy()
	{
		base.CancelInvoke();
	}

	private void OnClick()
	{
		AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.Hang_End_Confirm), EndHang, SettingMgr.PlayFlag.Play_FuBen_Reset);
	}

	private void EndHang(GameObject go)
	{
		AgainToVerify.CloseVerifyUI();
		uint exp = 0u;
		uint comExp = 0u;
		uint curServerTime = Player.GetCurServerTime();
		int elapsed = (int)(curServerTime - mHangBeginTime);
		// Caps the counted time at the patrol duration, so ending late pays the same as ending on
		// time.
		if (elapsed > mHangLeftTime) elapsed = (int)mHangLeftTime;
		HangField field = Table<HangField>.GetField(mHangItemID);
		int muLevel = Player.PlayerBase.muLevel;
		int expParam = field.mExpParam[mHangType];
		int comExpParam = field.mComExpParam[mHangType];
		exp = (uint)Mathf.FloorToInt(Mathf.Floor(elapsed / 60f) * (float)muLevel * (float)muLevel * (float)expParam / 100f);
		comExp = (uint)Mathf.FloorToInt((float)exp / (float)comExpParam);
		if (exp > 0)
		{
			CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.Hang_Exp_And_ComExp), exp.ToString(), comExp.ToString()));
		}
		Singleton<HangManager>.Ins.EndHang();
		UIMgr.GetInstence().HideUI(PathConfig.PatrolUI);
	}

	private void OnLineHangEnd(GameObject go)
	{
		EndHang(go);
	}
}
