/*
 * Holds one area row cloned by StarCaptureMainUI.UpdateStar. Show stores the row's area ID and
 * name, and a click selects that area.
 */
using UnityEngine;

public class StarCaptureMainUISubAreaTemplete : MonoBehaviour
{
    public UILabel uiAreaName;
    public StarCaptureMainUI uiMain;
    uint mAreaID;

    public void Show(uint nAreaID, string areaName)
    {

        uiAreaName.text = string.Empty + areaName;
        mAreaID = nAreaID;
    }

    void OnClick()
    {
        uiMain.SelectSubArea(mAreaID);
    }
}
