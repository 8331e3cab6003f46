/*
 * Slides a sign in when a transmit starts and out when it ends, using a TweenPosition. Handlers
 * are registered in Start and removed in OnDestroy.
 */
using UnityEngine;

public class NavigateMap_TransmitSign : MonoBehaviour 
{
    public TweenPosition tp;

	// Use this for initialization
	void Start () 
    {
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, this.OnTransmitStart);
        EventMgr.RegisterEvent(EventEnum.OnTransmitEnd, this.OnTransmitEnd);
	}

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, this.OnTransmitStart);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitEnd, this.OnTransmitEnd);
    }

    void OnTransmitStart(EventArgEx arg)
    {
        FlyIn();
    }

    void OnTransmitEnd(EventArgEx arg)
    {
        FlyOut();
    }

    public void FlyIn()
    {
        gameObject.SetActive(true);
        // The tween calls the named method on this object when it finishes, so the strings must
        // match FlyInEnd and FlyOutEnd.
        tp.eventReceiver = gameObject;
        tp.callWhenFinished = "FlyInEnd";
        tp.Reset();
        tp.Play(true);
    }

    void FlyInEnd()
    {
    }

    public void FlyOut()
    {
        tp.eventReceiver = gameObject;
        tp.callWhenFinished = "FlyOutEnd";
        tp.Play(false);
    }

    /// <summary>
    /// The object is deactivated only after the reverse slide completes.
    /// </summary>
    void FlyOutEnd()
    {
        gameObject.SetActive(false);
    }
}
