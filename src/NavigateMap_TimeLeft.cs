/*
 * Shows the remaining sail time as hours, minutes and seconds, updated once a second while
 * sailing. Unlike the sibling map widgets, it registers events in Start and removes them in
 * OnDestroy, so they still arrive while it is disabled.
 */
using UnityEngine;

public class NavigateMap_TimeLeft : MonoBehaviour {
    public UILabel timeText;
    public GameObject[] timeWidgets;

    void Start()
    {
        // The inspector value is replaced by the label on this object.
        timeText = GetComponent<UILabel>();

        if (SpaceFlight.IsSailing) //已经开始航行
        {
            OnSailStart(null);
        }

        RegisterEvents();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    void OnSailStart(EventArgEx arg)
    {
        ShowWidgets();
        // The method is invoked by name, so renaming UpdateTimeLeft breaks the timer; CancelInvoke
        // in the other handlers stops it.
        InvokeRepeating("UpdateTimeLeft", 0f, 1f);
    }

    void OnSailEnd(EventArgEx arg)
    {
        CancelInvoke();
    }

    /// <summary>
    /// Formats seconds as h:m:s without zero padding, so 3725 becomes 1:2:5. Once the sail end time
    /// has passed, it shows 0:0:0 and stops repeating.
    /// </summary>
    void UpdateTimeLeft()
    {
        if (Player.SailEndTime < Player.GetCurServerTime())
        {
            //显示0
            long timeLong = 0;
            string timeStr = timeLong / 60 / 60 + ":" + (timeLong / 60) % 60 + ":" + (timeLong % 60); ;
            timeText.text = timeStr;
            CancelInvoke();
        }
        else
        {
            long timeLong = SpaceFlight.GetSailTime((uint)Player.TargetID);
            string timeStr = timeLong / 60 / 60 + ":" + (timeLong / 60) % 60 + ":" + (timeLong % 60); ;
            timeText.text = timeStr;
        }
    }


    void ShowWidgets()
    {
        foreach (GameObject var in timeWidgets)
        {
            var.SetActive(true);
        }
    }

    void HideWidgets()
    {
        foreach (GameObject var in timeWidgets)
        {
            var.SetActive(false);
        }
    }

    /// <summary>
    /// A transmit hides the time widgets, and the next sail start shows them again.
    /// </summary>
    void OnTransmitStart(EventArgEx arg)
    {
        HideWidgets();
    }

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
    }
}
