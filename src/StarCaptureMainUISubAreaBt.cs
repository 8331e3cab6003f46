/*
 * Opens or closes the main screen's sub-area list on click.
 */
using UnityEngine;

public class StarCaptureMainUISubAreaBt : MonoBehaviour
{
    public StarCaptureMainUI uiMain;
    void OnClick()
    {
        uiMain.SubAreaChange();
    }
}
