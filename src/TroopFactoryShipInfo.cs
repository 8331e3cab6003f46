/*
 * Opens or refreshes the ship tip for this ship's table ID and index when clicked.
 */
using UnityEngine;

public class TroopFactoryShipInfo : MonoBehaviour 
{
    public int mShipTabID = -1;

    public int mShipTabIndex = -1;

    public bool mIsClick = false;

	
    void OnClick()
    {
        GameObject	go = UIMgr.GetInstence().GetUIObject(PathConfig.ShipTips);

        if (null != go)
        {
            // An already loaded tip is reused with false; otherwise the tip opens with mIsClick.
            go.GetComponent<FormationTip>().ShowTip(mShipTabID, false, mShipTabIndex);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, mShipTabID, mIsClick, mShipTabIndex);			
        }
    }
}
