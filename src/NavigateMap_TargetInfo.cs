/*
 * Shows the current target's name and coordinates in a panel that slides in with a TweenPosition
 * when a sail or transmit starts, and slides back out when either ends. Start shows the name if a
 * target is set and slides the panel in only when sailing. Events are registered only while
 * enabled.
 */
using UnityEngine;

public class NavigateMap_TargetInfo : MonoBehaviour {

    public UILabel targetNameLabel;
    public TweenPosition posAnim;
    /// <summary>
    /// True from a slide-in until the next slide-out; it keeps the reverse animation from playing
    /// when the panel was never shown.
    /// </summary>
    private bool bInfoShowing;

    void Start()
    {
        if (Player.TargetID > 0)
        {
            UpdateTargetName();
            if (SpaceFlight.IsSailing)
                FlyInAnimation();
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
        FlyInAnimation();
        UpdateTargetName();
    }

    void OnSailEnd(EventArgEx arg)
    {
        FlyOutAnimation();
    }

    void OnTransmitStart(EventArgEx arg)
    {
        FlyInAnimation();
        UpdateTargetName();
    }

    void OnTransmitEnd(EventArgEx arg)
    {
        FlyOutAnimation();
    }

    void UpdateTargetName()
    {
        if (Player.TargetID > 0)
        {
            MapDeployField tTarget = Table<MapDeployField>.GetField(Player.TargetID);
            // Shows the name plus world X and Z, e.g. "Name(120,-40)" for a target at x 120, z
            // -40.
            targetNameLabel.text = string.Format("{0}({1},{2})", tTarget.DeployName, tTarget.pos.x, tTarget.pos.z);
        }
        else
        {
            targetNameLabel.text = string.Empty;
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


    /// <summary>
    /// Reset rewinds the tween so it plays forward from its start, even if it was midway.
    /// </summary>
    void FlyInAnimation()
    {
        bInfoShowing = true;
        posAnim.Reset();
        posAnim.Play(true);
    }

    void FlyOutAnimation()
    {
        if (!bInfoShowing)
            return;

        bInfoShowing = false;
        posAnim.Play(false);
    }
}
