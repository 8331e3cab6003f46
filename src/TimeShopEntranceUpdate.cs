/*
 * Shows or hides a time-shop entry button by polling TimeShopMgr.OnSale every two seconds, fading
 * its panel and toggling its collider; a click asks the manager for fresh base data and marks the
 * time-shop page to be shown.
 */
using UnityEngine;

public class TimeShopEntranceUpdate : MonoBehaviour
{
    public UIPanel targetPanel;

    // Use this for initialization
    void Start()
    {
        HideSelf();
        // A zero delay runs the first check right away, so a shop already on sale shows at once.
        InvokeRepeating("UpdateBtnState", 0f, 2f);
    }

    void UpdateBtnState()
    {
        if (Singleton<TimeShopMgr>.Ins.OnSale())
        {
            ShowSelf();
        }
        else
        {
            HideSelf();
        }
    }

    void HideSelf()
    {
        targetPanel.alpha = 0f;
        this.collider.enabled = false;
    }

    void ShowSelf()
    {
        targetPanel.alpha = 1f;
        this.collider.enabled = true;
    }

    void OnClick()
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
        Singleton<TimeShopMgr>.Ins.ShowTimeShopPage = true;
    }
}
