/*
 * Fills one star tile: the picture, name and buff text, plus marker icons. CleanUI runs first, so
 * markers never carry over from an earlier call. If an atlas path is given, the picture is loaded
 * and the placeholder hidden; otherwise the placeholder shows unless both bAtk and bDef are set.
 * Outside a fight the tile shows a selected mark or the occupy flag. During a fight the sword and
 * shield pairs follow bAtk and bDef.
 */
using UnityEngine;

public class FormationStarInfoWidget : MonoBehaviour {

    public UISprite uiStarPic;
    public UILabel lbStarName;
    public UILabel lbBuffInfo;
    public UISprite defaultPic;
    public GameObject attackPic;
    public GameObject SwordPic;
    public GameObject defencePic;
    public GameObject ShieldPic;
    public GameObject occupyingPic;
    public GameObject FlagPic;
    public GameObject SelectedPic;

    public void SetStarInfo(string atlasPath, string spriteName, string starName, string buffInfo, bool bAtk, bool bDef, bool oCpy)
    {
        CleanUI();
        bool bFight = AllianceBattleMgr.Instance.CheckIsFighting();
        int atkingStar = AllianceBattleMgr.Instance.GetAttackingStar();

        if (!string.IsNullOrEmpty(atlasPath))
        {
            SpriteLoader sLoader = uiStarPic.gameObject.AddComponent<SpriteLoader>();
            sLoader.atlasPath = atlasPath;
            sLoader.spriteName = spriteName;

            lbStarName.text = starName;
            lbBuffInfo.text = buffInfo;

            defaultPic.gameObject.SetActive(false);

            // The PanelLoader is added without a callback, and only once per tile.
            if (gameObject.GetComponent<PanelLoader>() == null)
            {
                gameObject.AddComponent<PanelLoader>();
            }
        }
        else if(bAtk && bDef)
        {
            defaultPic.gameObject.SetActive(false);
        }
        else
        {
            defaultPic.gameObject.SetActive(true);
        }

        if (!bFight)
        {
            // A positive attacking-star ID takes precedence over oCpy. In that case only
            // SelectedPic shows, even on an occupied star.
            if(atkingStar > 0)
            {
                SelectedPic.SetActive(true);
            }
            else if (oCpy)
            {
                occupyingPic.SetActive(true);
                FlagPic.SetActive(true);
            }
            else
            {
                occupyingPic.SetActive(false);
                FlagPic.SetActive(false);
            }
        }
        else
        {
            if (bAtk)
            {
                attackPic.SetActive(true);
                SwordPic.SetActive(true);
            }
            else
            {
                attackPic.SetActive(false);
                SwordPic.SetActive(false);
            }

            if (bDef)
            {
                defencePic.SetActive(true);
                ShieldPic.SetActive(true);
            }
            else
            {
                defencePic.SetActive(false);
                ShieldPic.SetActive(false);
            }
        }
    }



    public void CleanUI()
    {
        uiStarPic.atlas = null;
        uiStarPic.spriteName = string.Empty;
        lbStarName.text = string.Empty;
        lbBuffInfo.text = string.Empty;
        attackPic.SetActive(false);
        SwordPic.SetActive(false);
        defencePic.SetActive(false);
        ShieldPic.SetActive(false);
        occupyingPic.SetActive(false);
        FlagPic.SetActive(false);
        SelectedPic.SetActive(false);
    }

}
