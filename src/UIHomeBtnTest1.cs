/*
 * On click, and only when a home main UI is assigned, sets it to its out state and then calls
 * OnIn.
 */
using UnityEngine;

public class UIHomeBtnTest1 : MonoBehaviour {

    public HomeMainUI homeMainUI;

    void OnClick()
    {
        if (homeMainUI)
        {
            homeMainUI.SetOutState();
            homeMainUI.OnIn();
        }
    }
}
