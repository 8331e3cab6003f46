/*
 * Clicking closes the ship tip panel through UIMgr.
 */
using UnityEngine;

public class ShipTipClose : MonoBehaviour{


    void OnClick()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ShipTips);
    }
}
