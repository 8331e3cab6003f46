/*
 * Opens the rank list screen through UIMgr when this object receives NGUI's click.
 */
using UnityEngine;

public class ShowCommonTopListUI : MonoBehaviour 
{
    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.RankList);
    }
}
