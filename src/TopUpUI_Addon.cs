/*
 * Lists the accumulated top-up tiers. On enable it builds one bar per award page of the current
 * page data and starts a countdown label; on disable it stops the countdown, destroys the bars and
 * blanks both panels. The countdown reschedules itself once a second through Invoke until the
 * activity end time has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUpUI_Addon : MonoBehaviour
{
	public GameObject ListModel;

    public GameObject ListRoot;
    public UILabel TimeLimitLB;
	
	public UITable ListTable
	{
		get{ return ListRoot.GetComponent<UITable>(); }
	}
	public UIDraggablePanel LeftBtnDraggablePanel
	{
		get{ return ListRoot.GetComponent<UIDraggablePanel>(); }
	}
	
	/// <summary>
	/// The explicit Reposition lays the new bars out at once, in addition to the repositionNow
	/// request made in InitFrame.
	/// </summary>
	void OnEnable()
	{
		InitFrame();
        ListTable.Reposition();
	}
	void OnDisable()
	{
        // Cancels the pending UpdateTimeLimit call, so a later enable does not run a second
        // countdown chain beside the old one.
        CancelInvoke();

        ClearList();
		ResetPanel();
	}

    void ResetPanel()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 0;
            panel.enabled = false;
        }

        UIPanel panelList = ListRoot.GetComponent<UIPanel>();
        if (panelList != null)
        {
            panelList.alpha = 0;
            panelList.enabled = false;
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    List<GameObject> mListItems = new List<GameObject>();
    /// <summary>
    /// Bars are detached before Destroy because destruction happens only at the end of the frame,
    /// and the table must not lay them out again.
    /// </summary>
    void ClearList()
    {
        foreach (GameObject go in mListItems)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        mListItems.Clear();
    }

    /// <summary>
    /// Creates mListCount bars; each receives its page and the page's mTabID, which the bar later
    /// sends as the award request id.
    /// </summary>
    void InitFrame()
    {
        ClearList();
        TopUpDataMsgBody tMsg = Singleton<TopUpMgr>.Ins.CurPageData;

        for (int i = 0; i < tMsg.mListCount; ++i)
        {
            TopUpAwardArray tData = tMsg.mAwardPage[i];

            GameObject goItem = NGUITools.AddChild(ListRoot, ListModel);
            goItem.SetActive(true);

            TopUpUI_Addon_Bar itemBar = goItem.GetComponent<TopUpUI_Addon_Bar>();
            itemBar.Set(tData, (int)tData.mTabID);

            mListItems.Add(goItem);
        }

        ListTable.repositionNow = true;
        UpdateTimeLimit();
    }

    /// <summary>
    /// Has three states. Before the start it shows time to begin; during the activity it shows time
    /// to end; after the end it shows a final text and stops rescheduling. For example, a begin
    /// time of 1000 and a current time of 940 show 60 seconds to begin, and the method calls itself
    /// again one second later.
    /// </summary>
    private void UpdateTimeLimit()
    {
        if (TimeLimitLB == null)
            return;

        uint nowTime = Player.GetCurServerTime();

        uint beginTime = Singleton<TopUpMgr>.Ins.AddonBeginTime;
        uint endTime = Singleton<TopUpMgr>.Ins.AddonEndTime;
        if (nowTime < beginTime)
        {
            uint timeDiff = beginTime - nowTime;
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_BeginTime) + GetTimeStr(timeDiff);
            Invoke("UpdateTimeLimit", 1.0f);
        }
        else if (nowTime >= beginTime && nowTime < endTime)
        {
            uint timeDiff = endTime - nowTime;
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_EndTime) + GetTimeStr(timeDiff);
            Invoke("UpdateTimeLimit", 1.0f);
        }
        else
        {
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_ActivityEnd);
        }
    }

    /// <summary>
    /// A unit appears once it or any larger unit is non-zero, so zeros in the middle are kept. For
    /// example, 90061 gives 1 day 1 hour 1 min 1 sec, 3605 gives 1 hour 0 min 5 sec, and 0 gives no
    /// text.
    /// </summary>
    private string GetTimeStr(uint timeDiff)
    {
        string sResult = string.Empty;

        uint dayDiff = timeDiff / 3600 / 24;
        uint hourDiff = (timeDiff % 86400) / 3600;
        uint minDiff = (timeDiff % 3600) / 60;
        uint secDiff = (timeDiff % 60);

        if (dayDiff > 0)
            sResult += dayDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_DAY);
        if (dayDiff != 0 || hourDiff != 0)
            sResult += hourDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_HOUR);
        if (dayDiff != 0 || hourDiff != 0 || minDiff != 0)
            sResult += minDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_MIN);
        if (dayDiff != 0 || hourDiff != 0 || minDiff != 0 || secDiff != 0)
            sResult += secDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_SEC);

        return sResult;
    }
}
