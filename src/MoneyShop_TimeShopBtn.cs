/*
 * Time-shop entry button. It hides itself when the time shop is not on sale. Otherwise it shows a
 * countdown to the sale's start, or to its end once started, refreshed every 2 seconds until the
 * end, then the ended text.
 */
using UnityEngine;

public class MoneyShop_TimeShopBtn : MonoBehaviour
{
    public UILabel TimeLimitLB;

	// Use this for initialization
	void Start () 
	{
		UpdateBtnState();
	}
	
	void UpdateBtnState()
	{
		if( Singleton<TimeShopMgr>.Ins.OnSale() )
		{
			UpdateTimeLimit();
		}
		else
		{
				gameObject.SetActive(false);
		}
	}

	void UpdateTimeLimit()
	{
		if(TimeLimitLB == null)
		{
			return;
		}
		// Times are unsigned seconds, so each difference is taken only in the branch where it is
		// positive.
		uint currenttime = Player.GetCurServerTime();
		uint begintime = Singleton<TimeShopMgr>.Ins.BeginTime;
		uint endtime =   Singleton<TimeShopMgr>.Ins.EndTime;
		if(currenttime < begintime)
		{
			uint timeDiff = begintime - currenttime;
			TimeLimitLB.text = GetTimeStr(timeDiff);
			Invoke("UpdateTimeLimit",2);
		}
		else if (currenttime >= begintime && currenttime < endtime)
		{
			uint timeDiff = endtime - currenttime;
			
			TimeLimitLB.text = GetTimeStr(timeDiff);
			Invoke("UpdateTimeLimit",2);
		}
		else
		{
			TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_ActivityEnd);
		}
	}
	
	string GetTimeStr(uint timeDiff)
	{
		string formatStr = string.Empty;
		// 90061 seconds gives 1 day (90061/86400), 1 hour (3661/3600) and 1 minute (61/60).
		// Leftover seconds are dropped.
		uint dayDiff = timeDiff/3600/24;
		uint hoursDiff = timeDiff%(24*3600)/3600;
		uint minuteDiff = timeDiff%(3600)/60;
		formatStr += dayDiff + StrDicField.GetStr(STRDIC_TYPE.Day);
		formatStr += hoursDiff + StrDicField.GetStr(STRDIC_TYPE.Hour);
		formatStr += minuteDiff + StrDicField.GetStr(STRDIC_TYPE.Minute);
		return formatStr;
	}
}
