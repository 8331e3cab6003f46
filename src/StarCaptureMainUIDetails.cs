/*
 * Closes the main screen's details tip when this object is clicked.
 */
using UnityEngine;

public class StarCaptureMainUIDetails : MonoBehaviour
{
    public StarCaptureMainUI uiMain;
    void OnClick()
    {
        uiMain.CloseDetails();
    }
}
