/*
 * Opens the money tips UI through UIMgr when this object is clicked.
 */
using UnityEngine;

public class ShowMoneyTipButton : MonoBehaviour
{
    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.Moneytips);
    }
}
