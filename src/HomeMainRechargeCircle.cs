/*
 * Shows a badge with the number of claimable recharge rewards. It counts recharge tiers the
 * player's tokens reach, unclaimed growth-fund rewards, and one for a month card. It refreshes on
 * the five registered events while enabled.
 */
using UnityEngine;

public class HomeMainRechargeCircle : MonoBehaviour {
	public GameObject NumObj;
	public UISprite RedCircle;
	public UILabel NumText;
	void Start(){
		UpdateNumCircle();
	}
	
	private void UpdateNumCircle(){
		int wCount = GetAwardCount();
		if (wCount > 0) {
			NumObj.SetActive(true);
			NumText.text = "" + wCount;
		} else {
			NumObj.SetActive(false);
		}
	}
	
	//委托
	void OnEnable()
	{
		EventMgr.RegisterEvent( EventEnum.OnPresentUpdate , RefreshState);	
		EventMgr.RegisterEvent( EventEnum.OnMoneyChange , RefreshState);	
		EventMgr.RegisterEvent( EventEnum.OnUpdateEquip , RefreshState);
		EventMgr.RegisterEvent( EventEnum.OnUpdateRecharge, RefreshState);
		EventMgr.RegisterEvent( EventEnum.OnTopUpAwardSucess, RefreshState);
	}
	void OnDisable()
	{
		EventMgr.UnRegisterEvent( EventEnum.OnPresentUpdate, RefreshState);
		EventMgr.UnRegisterEvent( EventEnum.OnMoneyChange , RefreshState);	
		EventMgr.UnRegisterEvent( EventEnum.OnUpdateEquip, RefreshState);
		EventMgr.UnRegisterEvent( EventEnum.OnUpdateRecharge, RefreshState);
		EventMgr.UnRegisterEvent( EventEnum.OnTopUpAwardSucess, RefreshState);
	}
	
	void RefreshState(EventArgEx arg)
	{
		UpdateNumCircle();
	}
	
	
	int GetAwardCount ()
	{
		int wCount = 0;
		
		
		// The last claimed recharge tab id, unpacked from a player parameter field; 0 means none
		// claimed.
		int mTabID = Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart, GameMD.MD_RECHARGE_TABID.mLen);
		int mToken = Player.GetRechargeTokenCount();
		if (mTabID != 0)
		{
			int mTemp = 0;
			RechargeField rechargeTab = Table<RechargeField>.GetField(mTabID);
			// When the claimed tier has no next tier, the method returns 0 at once, so fund and
			// month-card rewards are not counted either.
			if (rechargeTab.mNextID == -1)	return 0;
			// mTemp accumulates every row's count in table order, including rows skipped below.
			// Example: rows 1, 2, 3 costing 10, 20, 30 with 35 tokens and next id 2: row 1 is
			// skipped, row 2 needs 30 and counts, row 3 needs 60 and does not, giving 1.
			foreach (var rechargeItem in Table<RechargeField>.GetElemAt())
			{
				mTemp += rechargeItem.mnCount;
				if (rechargeItem.mIndex < rechargeTab.mNextID)	continue;
				if (mToken < mTemp)	continue;
				
				wCount += 1;
			}
		}
		else if (mToken > 0)
		{
			int mTemp = 0;
			// With nothing claimed, every tier whose running total the tokens reach is counted.
			foreach (var rechargeItem in Table<RechargeField>.GetElemAt())
			{
				mTemp += rechargeItem.mnCount;
				if (mToken < mTemp)	continue;
				
				wCount += 1;
			}
		}
		
		wCount += CheckFundShow();
		// A month-card check with argument 2 adds one more.
		if (Singleton<TopUpMgr>.Ins.CheckMonthsCard(2))
		{
			wCount += 1;
		}
		return wCount;
	}
	
	/// <summary>
	/// Counts fund rows unlocked by player level while the fund flag is set and that row's claimed
	/// marker is not 1.
	/// </summary>
	int CheckFundShow()
	{
		int iCount = 0;
		
		foreach (var growUp in Table<GrowUpFundField>.GetElemAt())
		{
			if (growUp.muNeedLv > Player.PlayerBase.muLevel)	continue;
			if (Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 0)	continue;
			
			if (Player.GetGrowUpFundMD(growUp.mIndex) == 1)	continue;
			
			iCount += 1;
		}
		
		return iCount;
	}
}
