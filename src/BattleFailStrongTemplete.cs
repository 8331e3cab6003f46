/*
 * Fills one suggestion entry on the battle-failure screen from a BattleFailField row and sends
 * clicks on it to that row's target, while BattleFailStarLevel shows a number of star icons. Show
 * has to run first, since OnClick does nothing until a row is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleFailStarLevel : MonoBehaviour
{
    public List<UISprite> uiIconList = new List<UISprite>();

    public void ShowStar(int nStar)
    {
        // Larger values are clamped, so ShowStar(2) with four icons shows the first two and hides
        // the last two.
        if (nStar > uiIconList.Count)
        {
            nStar = uiIconList.Count;
        }
        for (int i = 0; i < nStar; i++)
        {
            uiIconList[i].gameObject.SetActive(true);
        }
        for (int j = nStar; j < uiIconList.Count; j++)
        {
            uiIconList[j].gameObject.SetActive(false);
        }
    }
}

public class BattleFailStrongTemplete : MonoBehaviour
{
    public UISprite uiIcon;

    public UILabel uiTitle;

    public UILabel uiDetail;

    public BattleFailStarLevel uiStar;

    public UILabel uiLvTips;

    public BattleFailUI uiMain;

    public GameObject objTween;

    private BattleFailField mTab;

    /// <summary>
    /// Returns objTween only when the player's level reaches the row's opening level, and null
    /// otherwise. The level tip text is chosen by the same test.
    /// </summary>
    public GameObject Show(BattleFailField tab)
    {
        mTab = tab;
        uiIcon.gameObject.AddComponent<SpriteLoader>();
        uiIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = tab.mAtlas;
        uiIcon.gameObject.GetComponent<SpriteLoader>().spriteName = tab.mImgName;
        uiIcon.gameObject.SetActive(true);
        uiTitle.text = tab.mTitle;
        uiDetail.text = tab.mDetail;
        if (Player.PlayerBase.muLevel < tab.mOpenLv)
        {
            uiLvTips.text = tab.mLvTips;
        }
        else
        {
            uiLvTips.text = tab.mOpenTips;
        }
        if (Player.PlayerBase.muLevel < tab.mOpenLv)
        {
            return null;
        }
        return objTween;
    }

    private void OnClick()
    {
        if (mTab != null)
        {
            // Below the opening level it shows a tip with the required level instead of
            // navigating.
            if (Player.PlayerBase.muLevel < mTab.mOpenLv)
            {
                CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.PlayerLvNoEnough), mTab.mOpenLv));
            }
            else
            {
                uiMain.Goto(mTab.mGotoID);
            }
        }
    }
}
