/*
 * A troop-dismissal dialog. The player picks how many troops of one type to dismiss with min, max,
 * minus and plus buttons, and confirming refunds that type's build cost. ShowDismissUI must run
 * first: it stores the tab index and seeds the count at 1. The buttons and the hold-to-repeat
 * logic in Update then change nCurCount and redraw the count label and the refund preview.
 * OnDismissOk sends the dismissal to the server, removes the troops locally, pays the refund and
 * notifies the other screens.
 */
using UnityEngine;

public class DismissTroopsUI : MonoBehaviour {
	public GameObject mDismissUICloseBtn;
	public GameObject mDismissUIMinBtn;
	public GameObject mDismissUIMaxBtn;
	public GameObject mDismissUIDelBtn;
	public GameObject mDismissUIAddBtn;
	public GameObject mDismissOkBtn;
	
	public UILabel mDismissCountLabel;
	public UILabel mTroopsNameLabel;
	
	public GameObject mMoneyObj;
	public GameObject mOreObj;
	public GameObject mSenOre;
	public UILabel mMoneyLabel;
	public UILabel mOreLabel;
	public UILabel mSenOreLabel;
	
	/// <summary>
	/// Count the player has chosen. It is kept between 0 and the troop record's muTroopsNum, and 0
	/// means there is nothing to dismiss.
	/// </summary>
	private uint nCurCount = 0;
	/// <summary>
	/// Set by ShowDismissUI. It is used both as the tab id for TroopInterface lookups and as the
	/// row key into ChildShipField.
	/// </summary>
	private int mnTabIndex = -1;
	
	/// <summary>
	/// These mirror the onPress state of the plus and minus buttons; Update reads them to
	/// auto-repeat while a button is held.
	/// </summary>
	private bool bAddPress = false;
	private bool bDelPress = false;
	/// <summary>
	/// While a button is held, these let the limit tip show only once. Update clears each one when
	/// its button is released.
	/// </summary>
	private bool bAddTips  = false;
	private bool bDelTips  = false;
	/// <summary>
	/// Set whenever a held repeat fires. The next real click that reaches a limit is swallowed
	/// without a tip, and the flag is cleared then.
	/// </summary>
	private bool bClickTips  = false;
	
	/// <summary>
	/// Hold timers in seconds, advanced by Update.
	/// </summary>
	private float fAddTime = 0.0f;
	private float fDelTime = 0.0f;
	
	/// <summary>
	/// The plus and minus buttons get both onClick and onPress, so one tap steps once and holding
	/// steps repeatedly.
	/// </summary>
	void Start() {		
		UIEventListener.Get(mDismissUICloseBtn).onClick = OnDismissUIClose;
		UIEventListener.Get(mDismissUIMinBtn).onClick   = OnDismissUIMin;
		UIEventListener.Get(mDismissUIMaxBtn).onClick   = OnDismissUIMax;
		UIEventListener.Get(mDismissUIDelBtn).onClick   = OnDismissUIDel;
		UIEventListener.Get(mDismissUIAddBtn).onClick   = OnDismissUIAdd;
		
		UIEventListener.Get(mDismissUIDelBtn).onPress	=	OnDismissUIDelPress;
		UIEventListener.Get(mDismissUIAddBtn).onPress	=	OnDismissUIAddPress;
		
		UIEventListener.Get(mDismissOkBtn).onClick   = OnDismissOk;
	}
	
	void OnDismissUIClose(GameObject obj) {
		gameObject.SetActive(false);
	}
	
	void OnDismissUIMin(GameObject obj) {
		// Since nCurCount is unsigned, "<= 0" only matches 0. At 1 or 0 the method only shows a
		// tip. Any higher count drops to 1, or to 0 if the troop record is gone.
		if (nCurCount == 1) {
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DismissTroopsMinCount).mStrContent);	
		} else if (nCurCount <= 0) {
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotDismissTroops).mStrContent);
		} else {
			TroopsArchive tarch = TroopInterface.GetTroopByTabID((uint)mnTabIndex);
			if (null != tarch) {
				nCurCount = 1;
			} else {
				nCurCount = 0;
			}
			
			UpdateCurrency(nCurCount);
			
			mDismissCountLabel.text = nCurCount.ToString();
		}
	}
	
	void OnDismissUIMax(GameObject obj) {
		TroopsArchive tarch = TroopInterface.GetTroopByTabID((uint)mnTabIndex);
		if (null != tarch) {
			// If the count already equals the troop total, the method only tips. Otherwise it
			// jumps to the total. A missing record resets the count to 0, and the display is
			// refreshed in every case.
			if (nCurCount == tarch.muTroopsNum) {
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DismissTroopsMaxCount).mStrContent);	
			} else {
				nCurCount = tarch.muTroopsNum;
			}
		} else {
			nCurCount = 0;
		}
		
		UpdateCurrency(nCurCount);
		
		mDismissCountLabel.text = nCurCount.ToString();
	}
	
	void OnDismissUIDel(GameObject obj) {
		// At 1 the count cannot go lower, so the method only decides whether to show the minimum
		// tip. A click straight after a held repeat is swallowed, and while the button is held the
		// tip appears once.
		if (nCurCount == 1) {
			if (obj && bClickTips) {
				//点击情况下且刚拖放 
				bClickTips = false;
				return;
			}
			
			//减的情况下提示过就不提示了
			if (bDelPress && bDelTips == true) 	return;
			
			if (bDelPress) { 
				//拖放状态下
				bDelTips = true; 
			}
			
			//提示提示数量部足
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DismissTroopsMinCount).mStrContent);	
		} else if (nCurCount <= 0) {
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotDismissTroops).mStrContent);
		} else {
			TroopsArchive tarch = TroopInterface.GetTroopByTabID((uint)mnTabIndex);
			if (null != tarch) {
				// Reached only when the count is at least 2, so the decrement cannot go below 1.
				nCurCount--;
			} else {
				nCurCount = 0;
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotDismissTroops).mStrContent);
			}
			
			UpdateCurrency(nCurCount);
			
			mDismissCountLabel.text = nCurCount.ToString();
		}
	}
	
	void OnDismissUIAdd(GameObject obj) {
		TroopsArchive tarch = TroopInterface.GetTroopByTabID((uint)mnTabIndex);
		if (null != tarch) {
			// If one more would exceed the troop total, the tip rules match the minus button's and
			// the method returns before redrawing. Example: with 5 troops and count 5, plus only
			// tips; with count 4 it becomes 5.
			if (nCurCount+1 > tarch.muTroopsNum) {
				if (obj && bClickTips) {
					//点击情况下且刚拖放 
					bClickTips = false;
					return;
				}
				
				//加的情况下提示过就不提示了
				if (bAddPress && bAddTips == true) 	return;
				
				if (bAddPress) {
					//拖放状态下
					bAddTips = true;
				}
				
				//提示提示数量部足
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DismissTroopsMaxCount).mStrContent);
				return;
			} else {
				nCurCount++;
			}
		} else {
			nCurCount = 0;
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotDismissTroops).mStrContent);
		}
		
		UpdateCurrency(nCurCount);
		
		mDismissCountLabel.text = nCurCount.ToString();
	}
	
	void OnDismissUIDelPress(GameObject obj, bool bPress) {
		bDelPress = bPress;		
	}
	
	void OnDismissUIAddPress(GameObject obj, bool bPress) {
		bAddPress = bPress;
	}
	
	/// <summary>
	/// The panel closes first. The dismissal is sent only while the troop record exists and the
	/// count still fits it.
	/// </summary>
	void OnDismissOk(GameObject obj) {
		//发送拆解
		gameObject.SetActive(false);
		
		TroopsArchive tarch = TroopInterface.GetTroopByTabID ((uint)mnTabIndex);
		if (null != tarch && nCurCount <= tarch.muTroopsNum) {
			// The count is narrowed to ushort for the message.
			Player.SendMessage (new CGHomeMsg () { Type = (byte)CGHomeType.CG_DismissTroops, TroopsType = tarch.muTroopsType, TroopsCount = (ushort)nCurCount });
			
			CommonTip.PushMsg (Table<StrDicField>.GetField ((int)STRDIC_TYPE.DismissTroopsSucc).mStrContent);
			
			//扣除士兵
			TroopInterface.DecreaseTroop (tarch.muTroopsType, nCurCount);
			
			//通知界面发生了变化
			EventArgEx arg = new EventArgEx();
			arg.Add((object)mnTabIndex);
			EventMgr.FireEvent(EventEnum.OnDismissTroops, arg);

			// The refund and the main-count refresh use the same nCurCount that was sent.
			AddCurrency(nCurCount);
			UpdateMainCount();
			
			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DISMISS_TROOPS);
		}
	}
	
	void Update() {
		//时间处理
		if (bDelPress) {
			fDelTime += Time.deltaTime;
			// Holding a button fires the first repeat once the timer passes 0.6 s. Resetting to
			// 0.45 then makes each later repeat fire after about another 0.15 s.
			if (fDelTime > 0.6f) {
				bClickTips = true;	
				OnDismissUIDel(null);
				fDelTime = 0.45f;
			}
		} else {
			fDelTime = 0.0f;
			bDelTips = false;
		}
		
		if (bAddPress) {
			fAddTime += Time.deltaTime;
			if (fAddTime > 0.6f) {
				bClickTips = true;
				OnDismissUIAdd(null);
				fAddTime = 0.45f;
			}
		} else {
			//重置状态
			bAddTips = false;
			fAddTime = 0.0f;
		}
	}
	
	/// <summary>
	/// Opens the dialog for one troop tab. The count starts at 1 when any troops exist. With none,
	/// or no record, the method only shows a tip and returns, and the panel stays hidden.
	/// </summary>
	public void ShowDismissUI(int nTanIndex) {
		mnTabIndex = nTanIndex;
		
		nCurCount = 0;
		string name = string.Empty;
		TroopsArchive tarch = TroopInterface.GetTroopByTabID((uint)mnTabIndex);
		if (null != tarch) {
			nCurCount = tarch.muTroopsNum;
			if (nCurCount > 0) {
				nCurCount = 1;
			}
			
			ChildShipField csf = Table<ChildShipField>.GetField(mnTabIndex);
			name = csf.mName;
		}
		
		if (nCurCount == 0) {
			//士兵数量不足
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotDismissTroops).mStrContent);
			return ;
		}
		
		gameObject.SetActive(true);
		
		mTroopsNameLabel.text  = name;
		mDismissCountLabel.text = nCurCount.ToString();
		
		UpdateCurrency(nCurCount);
	}
	
	/// <summary>
	/// Computes the refund preview for uCount troops from the type's build cost. Entry types 1, 2
	/// and 3 map to money, ore and senior ore, and each amount is the entry count times uCount.
	/// Example: a money entry of 50 with 3 troops shows 150. Any zero amount hides its icon and
	/// label.
	/// </summary>
	void UpdateCurrency(uint uCount) {
		uint uOneMoney = 0;
		uint uOneOre   = 0;
		uint uOneSen   = 0;
		
		if (uCount > 0) {
			ChildShipField csf = Table<ChildShipField>.GetField(mnTabIndex);
			// Each type is assigned, not summed, so for a repeated type the last positive entry
			// wins.
			foreach (OperNeedRes need in csf.mMakeNeedMoney) {
				if (need.mType == 1) {
					if (need.mCount > 0) {
						uOneMoney = need.mCount*uCount;
					}
				} else if (need.mType == 2) {
					if (need.mCount > 0) {
						uOneOre = need.mCount*uCount;
					}
				} else if (need.mType == 3) {
					if (need.mCount > 0) {
						uOneSen = need.mCount*uCount;
					}
				}
			}
		}
		
		mMoneyObj.SetActive(uOneMoney > 0?true:false);
		mMoneyLabel.gameObject.SetActive(uOneMoney > 0?true:false);
		mMoneyLabel.text = uOneMoney.ToString();
		
		mOreObj.SetActive(uOneOre > 0?true:false);
		mOreLabel.gameObject.SetActive(uOneOre > 0?true:false);
		mOreLabel.text = uOneOre.ToString();
		
		mSenOre.SetActive(uOneSen > 0 ?true:false);
		mSenOreLabel.gameObject.SetActive(uOneSen > 0 ?true:false);
		mSenOreLabel.text = uOneSen.ToString();
	}
	
	/// <summary>
	/// Pays the refund using the same rules as UpdateCurrency, plus type 0 paid as TOKEN. It adds
	/// each positive amount to the player and queues a gain tip listing all four amounts. A count
	/// of 0 returns at once.
	/// </summary>
	void AddCurrency(uint uCount) {
		if (uCount <= 0) {
			return ;
		}
		
		uint uOneMoney = 0;
		uint uOneOre   = 0;
		uint uOneSen   = 0;
		uint uOneToken = 0;
		
		ChildShipField csf = Table<ChildShipField>.GetField(mnTabIndex);
		foreach (OperNeedRes need in csf.mMakeNeedMoney) {
			if (need.mType == 1) {
				if (need.mCount > 0) {
					uOneMoney = need.mCount*uCount;
				}
			} else if (need.mType == 2) {
				if (need.mCount > 0) {
					uOneOre = need.mCount*uCount;
				}
			} else if (need.mType == 3) {
				if (need.mCount > 0) {
					uOneSen = need.mCount*uCount;
				}
			} else if (need.mType == 0) {
				if (need.mCount > 0) {
					uOneToken = need.mCount*uCount;
				}
			}
		}
		
		//奖惩提示数据
		CostAndGetTipDataList mCostAndGetTipData = new CostAndGetTipDataList();
		mCostAndGetTipData.Clear ();
		
		if (uOneMoney > 0) {
			Player.PlayerBase.AddCurrency(CurrencyType.MONEY, uOneMoney);
		}
		if (uOneOre > 0) {
			Player.PlayerBase.AddCurrency(CurrencyType.ORE, uOneOre);
		}
		if (uOneSen > 0) {
			Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, uOneSen);
		}
		if (uOneToken > 0) {
			Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, uOneToken);
		}
		
		//奖惩提示数据
		mCostAndGetTipData.AddMoney(CurrencyType.MONEY, uOneMoney);
		mCostAndGetTipData.AddMoney(CurrencyType.ORE, uOneOre);
		mCostAndGetTipData.AddMoney(CurrencyType.SENIORORE, uOneSen);
		mCostAndGetTipData.AddMoney(CurrencyType.TOKEN, uOneToken);
		//飘奖惩 flyer
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_DismissTroop , mCostAndGetTipData);
		// After the currencies change, the HomeUIBase panel keyed by HomeUIType.ERROR is asked to
		// update.
		HomeUIBase.Update(HomeUIType.ERROR);
		
	}
	
	void UpdateMainCount() {
		// Refreshes the troop count on the StarHingeFunUI screen, only if that screen is currently
		// loaded.
		GameObject homeUI = UIMgr.GetInstence().GetUIObject(PathConfig.StarHingeFunUI);
		if (null != homeUI) {
			StarHingeFunUI starHingeFunUI = homeUI.GetComponent<StarHingeFunUI>();
			starHingeFunUI.UpdateMainCount();
		}
	}
	
	/// <summary>
	/// A click on the dialog's own object also closes it, just like the close button.
	/// </summary>
	void OnClick() {
		gameObject.SetActive(false);
	}
}
