/*
 * Keeps a label showing the current target's table name from MapDeployField. It updates on sail
 * start and transmit start, and in Start when a target exists. End events are handled but leave
 * the text unchanged. Events are registered only while enabled.
 */
using UnityEngine;

public class NavigateMap_TargetName : MonoBehaviour {
    private UILabel title;

    void Start()
    {
        title = GetComponent<UILabel>();

        if (Player.TargetID > 0)
        {
            UpdateTargetName();
        }
    }

    void OnEnable()
    {
        RegisterEvents();
    }

    void OnDisable()
    {
        UnRegisterEvents();
    }

    void OnSailStart(EventArgEx arg)
    {
        UpdateTargetName();
    }

    void OnSailEnd(EventArgEx arg)
    {
    }

    void OnTransmitStart(EventArgEx arg)
    {
        UpdateTargetName();
    }

    void OnTransmitEnd(EventArgEx arg)
    {
    }


    /// <summary>
    /// A target ID of 0 or less clears the label.
    /// </summary>
    void UpdateTargetName()
    {
        if (Player.TargetID > 0)
        {
            MapDeployField tTarget = Table<MapDeployField>.GetField(Player.TargetID);
            title.text = tTarget.DeployName;
        }
        else
        {
            title.text = string.Empty;
        }
    }

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.RegisterEvent(EventEnum.OnTransmitEnd, OnTransmitEnd);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitEnd, OnTransmitEnd);
    }

}
