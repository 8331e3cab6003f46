/*
 * Popup that shows one achievement's name, reads its ID from the UI argument when it opens, and
 * hides at once if that ID is zero or negative. ShowEx lets a caller switch the shown achievement
 * while it is open. OK closes it and opens the vitality UI with 1 and the achievement's type as
 * arguments.
 */
using UnityEngine;

public class AchievementTip : MonoBehaviour
{       
    public UILabel Name;
    public GameObject OKBtn, ExitBtn;
    int AchievementID;
    int mCurShowIndex;
   
    void Start()
    {
        mCurShowIndex = 0;
        UIEventListener.Get(OKBtn).onClick = OnOKBtnClick;
        UIEventListener.Get(ExitBtn).onClick = OnExitBtnClick;
        AchievementID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.AchievementTip,0);
        if (0 >= AchievementID)
        {
            UIMgr.GetInstence().HideUI(PathConfig.AchievementTip);
            return;
        }          
        Show();
        // The open sound plays only after a valid ID, because an invalid one returns above.
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sselect_Sex;
        PlayNormalSound.sui_AudioSource.GetComponent<AudioSource>().Play();
    }

    void Show()
    {
        if (AchievementID <= 0)
        { UIMgr.GetInstence().HideUI(PathConfig.AchievementTip); return; }
        
        AchievementsField field = Table<AchievementsField>.GetField(AchievementID);
        Name.text = field.strName;
        mCurShowIndex++;
    }

    public void ShowEx(int achievementID)
    {
        AchievementID = achievementID;
        Show();
    }

    void OnOKBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.AchievementTip);
        AchievementsField field = Table<AchievementsField>.GetField(AchievementID);
        UIMgr.GetInstence().ShowUI(PathConfig.VitalityUI, 1, field.mType);
    }
    void OnExitBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.AchievementTip);
    }
    /// <summary>
    /// Clicking the popup's own collider closes it the same way as the exit button.
    /// </summary>
    void OnClick()
    {
        OnExitBtnClick(null);
    }
}
