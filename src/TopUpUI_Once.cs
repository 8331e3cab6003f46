/*
 * Lists the one-time top-up rewards, one bar per award page. It also shows a countdown for the
 * activity window. On enable it clears any old bars, clones a template bar for each page under a
 * table, hands each bar its page data, then repositions the table. The countdown label refreshes
 * itself once a second until the window closes. On disable the bars are destroyed and both panels
 * are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUpUI_Once : MonoBehaviour 
{
	public GameObject ListModel;
	public GameObject ListRoot;
	public GameObject MoneyShopBtn;
	public UILabel TimeLimitLB;
	
	/// <summary>
	/// Bars created by InitFrame, kept so they can be destroyed later.
	/// </summary>
	private List<GameObject> mListItems = new List<GameObject>();
	
	public UITable ListTable{
		get{return ListRoot.GetComponent<UITable>();}
	}
	public UIDraggablePanel LeftBtnDraggablePanel
	{
		get { return ListRoot.GetComponent<UIDraggablePanel>();}
	}
	
	void Start()
	{
		if ( MoneyShopBtn != null ){
			UIEventListener.Get(MoneyShopBtn).onClick = onMoneyShop;
		}
	}
	
	void onMoneyShop( GameObject go )
	{
		UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
		Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
	}
	
	void OnEnable()
	{
		InitFrame();
		ListTable.Reposition();
	}
	void OnDisable()
	{
		ClearList();
		ResetPanel();
	}
	
	
	void ResetPanel()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)       
		{
			panel.alpha = 0f;
			panel.enabled = false;
		}	
		
		UIPanel panelList = ListRoot.GetComponent<UIPanel>();
		if (panelList != null)       
		{
			panelList.alpha = 0f;
			panelList.enabled = false;

		}
	}
	
	void ClearList()
	{
		foreach(var item in mListItems)
		{
			// Destroy takes effect only at the end of the frame, so the bar is detached first to
			// keep a same-frame table reposition from still laying it out.
			item.transform.parent = null;
			GameObject.Destroy(item);
		}
		mListItems.Clear();
	}
	
	void InitFrame()
	{
		// Cleared first, so enabling the tab again does not duplicate bars.
		ClearList();
		TopUpDataMsgBody data = Singleton<TopUpMgr>.Ins.CurPageData;
		
		for( int i = 0; i < data.mListCount; i++ )
		{
			TopUpAwardArray oneArray = data.mAwardPage[i];
			
			GameObject awardItem = NGUITools.AddChild(ListRoot, ListModel);
			// The clone is activated explicitly, because it copies the template's active state.
			awardItem.SetActive(true);
			
			TopUpUI_Once_Bar script = awardItem.GetComponent<TopUpUI_Once_Bar>();
			// Each bar takes its page's tab id as its request id.
			script.Set(oneArray, (int)oneArray.mTabID);
			
			mListItems.Add(awardItem);	
		}
		ListTable.repositionNow = true;
		
		UpdateTimeLimit();
	}
	
	void UpdateTimeLimit()
	{
		if(TimeLimitLB == null) return;
			
		uint nCurTime = Player.GetCurServerTime();
		uint nBeginTime = Singleton<TopUpMgr>.Ins.OnceBeginTime;
		uint nEndTime = Singleton<TopUpMgr>.Ins.OnceEndTime;
		// Branch order keeps each uint subtraction non-negative. Before the start it counts down
		// to the beginning; inside the window it counts down to the end.
		if(nCurTime < nBeginTime)
		{			
			uint nTimeNeed = nBeginTime - nCurTime;
			TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_BeginTime) + GetTimeStr(nTimeNeed);
			// Invoke by method name reschedules this method after one second. Once the window has
			// passed, rescheduling stops and the ended text stays.
			Invoke( "UpdateTimeLimit", 1f);
		}
		else if(nCurTime >= nBeginTime && nCurTime < nEndTime)
		{
			uint nTimeNeed = nEndTime - nCurTime;
			TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_EndTime) + GetTimeStr(nTimeNeed);
			Invoke( "UpdateTimeLimit", 1f);
		}
		else
		{
			TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_ActivityEnd);		
		}
	}
	
	string GetTimeStr( uint timeDiff )
	{
		string timestr = string.Empty;
		// 90061 seconds gives day 1, hour 1, min 1, sec 1.
		uint day = timeDiff / 3600 / 24;
		uint hour = ( timeDiff % (3600 * 24)) / 3600;
		uint min = (timeDiff % 3600 ) / 60;
		uint sec = timeDiff % 60;
		
		// Once a larger unit is shown, every smaller unit follows even when it is zero: 3600 gives
		// "1h0m0s"-style output, 125 gives only minutes and seconds, and 0 gives an empty string.
		if( day > 0 )
			timestr = timestr + day + StrDicField.GetStr( STRDIC_TYPE.TIME_DAY );	
		
		if( day > 0 || hour > 0 )
		timestr = timestr + hour + StrDicField.GetStr( STRDIC_TYPE.TIME_HOUR );
		if( day > 0 || hour > 0 || min > 0 )
		timestr = timestr + min + StrDicField.GetStr( STRDIC_TYPE.TIME_MIN );
		if( day > 0 || hour > 0 || min > 0 || sec > 0 )
		timestr = timestr + sec + StrDicField.GetStr( STRDIC_TYPE.TIME_SEC );
		
		return timestr;
	}
	
}
