/*
 * Confirm button on the research panel: closes the panel, then shows the achievement tip if a new
 * achievement is pending.
 */
using UnityEngine;

public class StarRsIngUIEnsure : MonoBehaviour
{
    public GameObject mMainUI;
    void OnClick()
    {
        if (null == mMainUI)
            return;
        StarRsIngUIMain MainUI = mMainUI.GetComponent<StarRsIngUIMain>();
        MainUI.Close();


        if (AchievementMgr.IsNewAchievement)
            AchievementMgr.ShowAchievementTip();
    }
}
