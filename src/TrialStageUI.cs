/*
 * Shows the trial dungeons through parallel arrays of enter buttons, reset buttons and count
 * labels. Slot i maps to the i-th trial fuben ID from FubenMgr and that fuben's first config row.
 * Enter opens StageBuffUI once FubenMgr's entry check passes. Reset asks for confirmation, then
 * resets that trial's steps and refreshes the count labels.
 */
using UnityEngine;

using System.Collections.Generic;


public class TrialStageUI : MonoBehaviour
{
	public GameObject objExit;
	public GameObject[] objEnters;
	public GameObject[] objResets;
	public UILabel[] labelCount;

	private List<int> mFubenIDs;
	/// <summary>
	/// Index-aligned with mFubenIDs and the button arrays; an entry is null when its fuben has no
	/// config row.
	/// </summary>
	private List<FubenConfigField> mFubenTabs = new List<FubenConfigField>();

	/// <summary>
	/// Config ID awaiting confirmation; -1 until a reset is requested.
	/// </summary>
	private int miCurResetID = -1;

	void Start()
	{
		InitData();

		UIEventListener.Get(objExit).onClick += OnClkExit;
		foreach (var obj in objEnters)
		{
			UIEventListener.Get(obj).onClick += OnClkEnter;
		}
		foreach (var obj in objResets)
		{
			UIEventListener.Get(obj).onClick += OnClkReset;
		}

		RefreshResetBtnState();
		// The opener's callback runs last, after the data and labels are ready.
		if(UIMgr.GetInstence().GetUIArgCount(PathConfig.TrialStageUI) >= 2)
		{
			UIMgr.LoadOkCallBack CallBackInfo = 
				UIMgr.GetInstence().GetUIArg<UIMgr.LoadOkCallBack>(PathConfig.TrialStageUI,1);
			CallBackInfo(gameObject);
		}
	}

	void OnClkExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.TrialStageUI);
	}

	void InitData()
	{
		mFubenIDs = FubenMgr.GetFubenIDSetByFubenType(FubenType.FB_TRIAL);
		for (int iIndex = 0; iIndex < mFubenIDs.Count; ++iIndex)
		{
			FubenConfigField field = GetTrialFubenTabByFubenID(mFubenIDs[iIndex]);
			mFubenTabs.Add(field);
		}
	}

	/// <summary>
	/// Returns the first config row, or null when the list is empty.
	/// </summary>
	FubenConfigField GetTrialFubenTabByFubenID(int aiFubenID)
	{
		List<FubenConfigField> srcList=FubenMgr.GetFubenCfgByFubenID(aiFubenID);
		foreach(FubenConfigField field in srcList)
		{
			return field;
		}
		return null;
	}

	void OnClkEnter(GameObject obj)
	{
		int liIndex = -1;
		// The sender is matched by reference, and the last matching index wins.
		for (int iIndex = 0; iIndex < objEnters.Length; ++iIndex)
		{
			if (objEnters[iIndex] == obj)
				liIndex = iIndex;
		}
		FubenConfigField conftab = mFubenTabs[liIndex];
		if (!FubenMgr.CheckCanEnterFuben(conftab.miFubenID,conftab.miFubenStageID, conftab.miTransferID))
		{
			return;
		}
		UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, conftab.miFubenID, conftab.miFubenStageID, conftab.miTransferID);
	}

	void OnClkReset(GameObject obj)
	{
		int liIndex = -1;
		for (int iIndex = 0; iIndex < objResets.Length; ++iIndex)
		{
			if (objResets[iIndex] == obj)
				liIndex = iIndex;
		}

		FubenConfigField conftab = mFubenTabs[liIndex];

		bool needRested = FubenMgr.IsBattleFlag (conftab.ID);
		// When FubenMgr.IsBattleFlag returns false, a tip is shown and no confirmation is asked.
		if (!needRested) 
		{
			CommonTip.PushMsg(STRDIC_TYPE.TrailFubenNotNeedReset);
			return;
		}
		// Stored here because the static confirm callback receives only the dialog's object.
		miCurResetID = conftab.ID;
		string strmsg = StrDicField.GetStr(STRDIC_TYPE.TrailFubenResetConfirm);
		AgainToVerify.ShowVerifyInfo(strmsg,CallBackReset,SettingMgr.PlayFlag.Play_None);
	}

	public void ResetFuben()
	{
		// Acts only on a positive ID, so nothing happens before a reset has been requested.
		if (miCurResetID > 0)
		{ 
			FubenMgr.ResetTrailStep(miCurResetID);
			RefreshResetBtnState();
		}
	}

	/// <summary>
	/// Finds the open TrialStageUI through UIMgr, and does nothing when it is no longer open.
	/// </summary>
	static void CallBackReset(GameObject obj)
	{ 
		AgainToVerify.CloseVerifyUI();
		GameObject parentobj = UIMgr.GetInstence().GetUIObject(PathConfig.TrialStageUI);
		if (parentobj != null)
		{
			parentobj.GetComponent<TrialStageUI>().ResetFuben();
		}
		
	}
	void RefreshResetBtnState()
	{ 
		for (int iIndex = 0; iIndex < objResets.Length; ++iIndex)
		{
			FubenConfigField tabfield = mFubenTabs[iIndex];
			int maxcount, availablecount;
			FubenMgr.GetLimitCountByFubenID(tabfield.miFubenID, out maxcount, out availablecount);
			int curcount, curmaxcount;
			FubenMgr.GetCurCountInfoByFubenID(tabfield.miFubenID, tabfield.miFubenStageID, out curcount, out curmaxcount);
			
		
			// Shows the limit minus the current count; for example, 5 and 2 display "3".
			labelCount[iIndex].text = string.Empty + (maxcount - curcount);
		}
	}

}
