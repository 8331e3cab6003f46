/*
 * A list row that, when clicked, asks AllianceMsg for alliance base or member data. Which one
 * depends on mnType, and the request passes AllianceMsg.muNum + 1 cast to a byte.
 */
using UnityEngine;

public class AllianceLoadingDataUI : MonoBehaviour
{
    /// <summary>
    /// The default matches neither branch of OnClick, so clicking does nothing until the creator
    /// sets the type.
    /// </summary>
    public AllianceUI.ALLIANCE_CHILD_TYPE mnType = AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_ERROR;

    void OnClick()
    {
        if (mnType == AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_BASE)
        {
            AllianceMsg.AllianceBaseDataCRC((byte)(AllianceMsg.muNum + 1));
        }
        if (mnType == AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER)
        {
            AllianceMsg.AllianceSelfCRC((byte)(AllianceMsg.muNum + 1));
        }
    }
}
