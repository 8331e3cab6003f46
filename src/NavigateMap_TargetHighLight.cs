/*
 * Shows a highlight sprite on the navigation map at the current target's position. The sprite
 * stays invisible until a sail start or transmit event, or until Start finds a sail in progress.
 * Each of these makes it fully visible and moves it, while sail end leaves it where it is. Events
 * are registered only while enabled.
 */
using UnityEngine;

public class NavigateMap_TargetHighLight : MonoBehaviour {
    private UISprite highLight;


    void Start()
    {
        highLight = GetComponent<UISprite>();
        highLight.alpha = 0;

        if (SpaceFlight.IsSailing) //已经开始航行
        {
            OnSailStart(null);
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
        UpdateTarget();
    }

    void OnSailEnd(EventArgEx arg)
    {
    }

    void OnTransmitStart(EventArgEx arg)
    {
        UpdateTarget();
    }

    void OnTransmitEnd(EventArgEx arg)
    {
        UpdateTarget();
    }


    /// <summary>
    /// With no target set, the highlight goes to the map position of ID 1; both cases use Z -10.
    /// </summary>
    void UpdateTarget()
    {
        highLight.alpha = 1f;
        int targetID = Player.TargetID;
        if (targetID > 0)
        {
            Vector2 mapPos = NavigateMap.TargetMapPos(targetID);
            highLight.transform.localPosition = new Vector3(mapPos.x, mapPos.y, -10f);
        }
        else
        {
            Vector2 mapPos = NavigateMap.TargetMapPos(1);
            highLight.transform.localPosition = new Vector3(mapPos.x, mapPos.y, -10f);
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
