/*
 * Draws one reward row of the one-time top-up list and handles its claim button. Set records the
 * row's tab id and cost, fills the reward items through the base class, then draws labels and
 * button state. Every bar listens for award success and failure from Start until it is destroyed,
 * so any award result redraws all living bars from manager counts. Claim clicks go through a
 * one-second throttle before the request is sent.
 */
using UnityEngine;
using ProtoBuf;

public class TopUpUI_Once_Bar : TopUpUI_ItemArray_Bar
{
	public UILabel LeftCountLb;
	public UILabel DoneCountLb;
	
	
	public UILabel NeedRechargeLb;
	public UILabel MaxCountLb;
	
	public UnityEngine.GameObject[] LeftCountLbs;
	
	public GameObject AddonAwardBtn;
	public GameObject AwardDoneSprite;
	
	/// <summary>
	/// Tab id used for every count lookup and for the award request.
	/// </summary>
	uint mRequestID;
	uint mNeedCost;
	/// <summary>
	/// Time of the last accepted click; rejected clicks do not update it.
	/// </summary>
	float mLastMuitiClickTime = 0f;
	
	
	void Start()
	{
		UIEventListener.Get(AddonAwardBtn).onClick = OnAwardBtn;
		RegEvents();
	}
	
	void OnDestroy()
	{
		UnRegEvents();
	}
	
	void RegEvents()
	{
		EventMgr.RegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
		EventMgr.RegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
	}
	
	void UnRegEvents()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
		EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
	}
	
	void OnTopUpAwardDone(EventArgEx arg)
	{
		UpdateLabels();
		UpdateBtnState();
	}	
	
	void UpdateLabels()
	{
		// update left label
		int leftCount = Singleton<TopUpMgr>.Ins.GetOnceLeftCountNum( (int)mRequestID );
		// Both counts are read again on each call, so the labels always follow the manager after
		// an award event.
		int doneCount = Singleton<TopUpMgr>.Ins.GetOnceDoneCountNum((int)mRequestID);
		
		if(LeftCountLb != null){
			// With nothing left, the companion objects and the count label itself are hidden.
			if( leftCount > 0 )
			{
				foreach( GameObject item in LeftCountLbs ){
					item.SetActive(true);
				}
				LeftCountLb.text = leftCount.ToString();
			}
			else
			{
				foreach( GameObject item in LeftCountLbs ){
					item.SetActive(false);
				}
				LeftCountLb.gameObject.SetActive(false);
			}
		}

		if (DoneCountLb != null)
		{
			DoneCountLb.text = doneCount.ToString();
		}
			
		if (MaxCountLb != null)
		{
			// uint minus int widens to long, so no wraparound: a cost of 5 with 2 done shows 3.
			MaxCountLb.text = string.Empty + (mNeedCost - doneCount);
		}
		
	
	}
	
	void OnAwardBtn(GameObject go)
	{
		if (!CheckClickTime ())
			return;
		Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eOneSpend, mRequestID);
	}
	
	
	public void Set(TopUpAwardArray tData, int iTopUpIndex)
	{	
		// update left label
		
		mRequestID = (uint)iTopUpIndex;
		
		int leftCount = Singleton<TopUpMgr>.Ins.GetOnceLeftCountNum(iTopUpIndex);
		if(LeftCountLb != null){
			LeftCountLb.text = leftCount.ToString();
		}
		
		int doneCount = Singleton<TopUpMgr>.Ins.GetOnceDoneCountNum(iTopUpIndex);
		if (DoneCountLb != null)
		{
			DoneCountLb.text = doneCount.ToString();	
		}	
		
		if (NeedRechargeLb != null)
		{
			
			
			if ( Table<TopUpField>.IsHaveField((int)mRequestID) )
			{
				TopUpField topField = Table<TopUpField>.GetField(mRequestID);
				
				MoneyShopField msshopField = Table<MoneyShopField>.GetField(topField.MoneyShopID);
				
				// ConsumeMoneyNum is divided by 100 before display, and the cash currency name is
				// appended.
				NeedRechargeLb.text = (msshopField.ConsumeMoneyNum /100).ToString()+RMBSTR;
			}else {
				NeedRechargeLb.text = string.Empty;					
			}
		}
		
		if (MaxCountLb != null)
		{
			// The cost is stored only when the max-count label exists; otherwise it stays at its
			// default of zero.
			mNeedCost =  tData.mNeedCost;
		}
		
		
		Set(tData);
		
		// update award button state
		UpdateBtnState();
		// Runs after the labels above are written, so its values replace theirs.
		UpdateLabels();
	}
	
	void UpdateBtnState()
	{
		bool bEnable = false;
		
		// Three states: claims left, so shown and clickable; none left and done reached the cost,
		// so hidden with the done sprite shown; otherwise shown but greyed and unclickable.
		if (Singleton<TopUpMgr>.Ins.GetOnceLeftCountNum((int)mRequestID)>0)
		{
			bEnable = true;
			
			AddonAwardBtn.SetActive(true);
			AwardDoneSprite.SetActive(false);
		}
		else
		{
			if (Singleton<TopUpMgr>.Ins.GetOnceDoneCountNum((int)mRequestID) >= (int)mNeedCost)
			{	
				AddonAwardBtn.SetActive(false);
				AwardDoneSprite.SetActive(true);
			}
			else
			{
				AddonAwardBtn.SetActive(true);
				AwardDoneSprite.SetActive(false);
			}				
			
			bEnable = false;
		}
		
		
		
		AddonAwardBtn.collider.enabled = bEnable;
		UISprite target = AddonAwardBtn.GetComponent<UIImageButton>().target;
		GameTool.SetImgGray(target, !bEnable);
		
	}
	
	string RMBSTR{
		get{return Table<CurrencyField>.GetField((int)CurrencyType.CASH).mMoneyName;}
	}
	
	bool CheckClickTime()
	{	
		float time = Time.time;
		// Accepts a click only if more than one second has passed since the last accepted one.
		// With the last click at 10.0, a click at 10.6 is refused with a tip, and one at 11.2
		// passes.
		if (time - mLastMuitiClickTime > 1.0f)
		{	
			mLastMuitiClickTime = time;
			return true;	
		}
		CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));	
		return false;       
	}
	
}
