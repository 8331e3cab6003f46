/*
 * Hides the attached UILabel while the ship RTT is enabled and shows it again when it is disabled.
 * The handlers are registered in Start and removed in OnDestroy, and both do nothing if the object
 * has no UILabel.
 */
using UnityEngine;

public class ShipRTTHideLabel : MonoBehaviour 
{
    UILabel mLabel;
	void Start () 
    {
        mLabel = GetComponent<UILabel>();

        EventMgr.RegisterEvent(EventEnum.OnShipRttEnable, OnShipRttEnable);
        EventMgr.RegisterEvent(EventEnum.OnShipRttDisable, OnShipRttDisable);
	}

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnShipRttEnable, OnShipRttEnable);
        EventMgr.UnRegisterEvent(EventEnum.OnShipRttDisable, OnShipRttDisable);
    }

    void OnShipRttEnable(EventArgEx arg)
    {
        if (mLabel != null)
        {
            mLabel.enabled = false;
        }
    }

    void OnShipRttDisable(EventArgEx arg)
    {
        if (mLabel != null)
        {
            mLabel.enabled = true;
        }
    }
}
