/*
 * Tip tile filled by StrongerMainUI with the title, tips text and icon from a StrongerInfo. It
 * shows the done look when the tip's building exists in HomeData, and the purple background
 * otherwise.
 */
using UnityEngine;

public class StrongerTemplate : MonoBehaviour {

    public GameObject PurpleBg;
    public UILabel Title;
    public UILabel Tips;
    public UISprite icon;
    public GameObject DoneBg;
    public GameObject Doneicon;


    public void Init(int nSlot, StrongerField.StrongerInfo Info)
    {
        Title.text = Info.mTitle;

        //$转“\n”
        string str = Info.mTips.Replace('$', '\n');
        Tips.text = str;
        UIResHelper.SetSpriteImg(icon, Info.mAtlas, Info.mImageName);

        if (CheckDone(Info.mBuildID))
        {
            DoneBg.SetActive(true);
            Doneicon.SetActive(true);
        }
        else
        {
            PurpleBg.SetActive(true);
        }
    }

    bool CheckDone(int nTabID)
    {

        // Done only means a building with this ID exists; its level is not checked.
        BuildingArchive nMyBuild = HomeData.GetBuildByID(nTabID);
        if (nMyBuild == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
