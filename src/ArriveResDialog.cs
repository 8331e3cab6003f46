/*
 * On every enable, shows only the opening panel, hides the other two panels, and fills the opening
 * panel for the player's current target ID.
 */
using UnityEngine;

public class ArriveResDialog : MonoBehaviour
{
    public GameObject beginUI;
    public StarRsConditionUIMain beginUIScript;
    public GameObject ingUI;
    public GameObject monDlgUI;

    private void OnEnable()
    {
        beginUI.SetActive(true);
        ingUI.SetActive(false);
        monDlgUI.SetActive(false);
        beginUIScript.Show((uint)Player.TargetID);
    }

    private void OnDisable()
    {
    }

    private void Show()
	{
	}
}
