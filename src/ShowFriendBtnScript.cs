/*
 * Opens the friend UI on click once the feature is unlocked; with no physical to claim and a
 * pending ask, it passes the arguments 0 and 2 to ShowUI.
 */
using UnityEngine;

public class ShowFriendBtnScript : MonoBehaviour {

    private Color mClrFriendImgBtn;

    void OnClick()
    {
        if (!RelationMgr.IsFunOpen(true))
        {
            return;
        }

        if (RelationMgr.GetCanGetPhysicalCount() > 0)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FriendUI);
        }
        else if (RelationMgr.IsShowAskTip())
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FriendUI, 0, 2);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FriendUI);
        }
    }
}
