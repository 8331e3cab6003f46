
using UnityEngine;

/// <summary>
/// Shows a running patrol: experience and commander experience earned so far, plus time left.
/// Refreshed once a second from Show until disabled or destroyed.
/// </summary>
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
		// The direct call above fills the labels at once. The repeating call then ticks every
		// second, so the full-minute check below fires about once per minute.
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
		uint num = 0u;
		uint num2 = 0u;
        int num3 = 0;
		uint curServerTime = Player.GetCurServerTime();
        // Server time and begin time are both uint. If the clock is behind the begin time, the
        // uint subtraction wraps, and the int cast turns it back into a negative value, which
        // returns early.
        int num4 = (int)(curServerTime - mHangBeginTime);
		if (num4 < 0)
		{
			return;
		}
        num3 = (int)(mHangLeftTime - num4);
		// Past the patrol length, stop ticking and ask the player to end. CancelInvoke runs first
		// so the prompt is not raised again every second.
		if (num4 > mHangLeftTime)
		{
			base.CancelInvoke();
			string str = StrDicField.GetStr(STRDIC_TYPE.Hang_End);
			AgainToVerify.ShowVerifyInfo(str, OnLineHangEnd, SettingMgr.PlayFlag.PLay_HangEnd);
			return;
		}
		HangField field = Table<HangField>.GetField(mHangItemID);
		int muLevel = Player.PlayerBase.muLevel;
		int num5 = field.mExpParam[mHangType];
		int num6 = field.mComExpParam[mHangType];
        // Only whole minutes count. Example: 150 s is 2 minutes; at level 10 with param 50, that
        // is floor(2*10*10*50/100) = 100 exp.
        num = (uint)Mathf.Floor(Mathf.FloorToInt(num4 / 60f) * (float)muLevel * (float)muLevel * (float)num5 / 100f);
		// Commander experience is derived from the floored player exp: 100 / param 30 gives 3. A
		// zero param here would divide by zero.
		num2 = (uint)Mathf.FloorToInt((float)num / (float)num6);
		// On each full minute, float the exp earned for that single minute, using the same formula
		// with a minute count of 1.
		if ((float)num4 > 0f && num4 % 60 == 0)
		{
			uint num7 = (uint)Mathf.Floor((float)muLevel * (float)muLevel * (float)num5 / 100f);
			uint num8 = (uint)Mathf.FloorToInt((float)num7 / (float)num6);
			string arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Hang_Get_Once_Exp_And_ComExp), num7.ToString(), num8.ToString());
			FloatWords.DoFloat(arg);
		}
		playerExpLabel.text = string.Empty + num;
		comExpLabel.text = string.Empty + num2;
		timeLeftLabel.text = string.Empty + GameTool.GetStrTimeBySecond(num3);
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
		string str = StrDicField.GetStr(STRDIC_TYPE.Hang_End_Confirm);
		AgainToVerify.ShowVerifyInfo(str, EndHang, SettingMgr.PlayFlag.Play_FuBen_Reset);
	}

	/// <summary>
	/// Uses the same minute-based formula as the live display, so the reward tip matches what the
	/// labels showed.
	/// </summary>
	private void EndHang(GameObject go)
	{
		AgainToVerify.CloseVerifyUI();
		uint num = 0u;
		uint num2 = 0u;
		uint curServerTime = Player.GetCurServerTime();
		int num3 = (int)(curServerTime - mHangBeginTime);
		if (num3 > mHangLeftTime) num3 = (int)mHangLeftTime;
		HangField field = Table<HangField>.GetField(mHangItemID);
		int muLevel = Player.PlayerBase.muLevel;
		int num4 = field.mExpParam[mHangType];
		int num5 = field.mComExpParam[mHangType];
		num = (uint)Mathf.FloorToInt(Mathf.Floor(num3 / 60f) * (float)muLevel * (float)muLevel * (float)num4 / 100f);
		num2 = (uint)Mathf.FloorToInt((float)num / (float)num5);
		if (num > 0)
		{
			string arg = string.Format(StrDicField.GetStr(STRDIC_TYPE.Hang_Exp_And_ComExp), num.ToString(), num2.ToString());
			CommonTip.PushMsg(arg);
		}
		Singleton<HangManager>.Ins.EndHang();
		UIMgr.GetInstence().HideUI(PathConfig.PatrolUI);
	}

	private void OnLineHangEnd(GameObject go)
	{
		EndHang(go);
	}
}
