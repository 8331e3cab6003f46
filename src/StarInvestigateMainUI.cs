/*
 * Builds the star investigation list once on start and slides between the list and the explanation
 * with tweens. Investigable stars (not yet opened, or with research count left) are listed first,
 * and the rest follow as not investigable. Each row is cloned from TempLate under the UITable, and
 * the counter shows the investigable count over the table's total.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarInvestigateMainUI : MonoBehaviour
{
    public GameObject explainBtn;
    public GameObject explainReBtn;
    public GameObject CloseBtn;

    public GameObject explainUI;
    public GameObject StarMainUI;

    private TweenPosition[] MainUIPos;
    private TweenPosition[] explainUIPos;

    public GameObject TempLate;     // 模板
    public GameObject StarListPanel;

    public UILabel InvestigateCount;

    void Start()
    {
        UIEventListener.Get(explainBtn).onClick = OnClickExplainBtn;
        UIEventListener.Get(explainReBtn).onClick = OnClickExplainReBtn;
        UIEventListener.Get(CloseBtn).onClick = OnClickCloseBtn;

        // Index 0 of each tween array plays when opening the explanation and index 1 when
        // returning, so each object needs at least two TweenPosition components in that order.
        this.MainUIPos = StarMainUI.GetComponentsInChildren<TweenPosition>();
        this.explainUIPos = explainUI.GetComponentsInChildren<TweenPosition>();

        FlushStarList();
    }

    private void OnClickExplainBtn(GameObject go)
    {
        MainUIPos[0].Reset();
        MainUIPos[0].Play(true);
        explainUIPos[0].Reset();
        explainUIPos[0].Play(true);

        explainReBtn.SetActive(true);
        explainBtn.SetActive(false);
    }

    private void OnClickExplainReBtn(GameObject go)
    {
        MainUIPos[1].Reset();
        MainUIPos[1].Play(true);
        explainUIPos[1].Reset();
        explainUIPos[1].Play(true);

        explainBtn.SetActive(true);
        explainReBtn.SetActive(false);
    }

    private void OnClickCloseBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.StarInvestigateListUI);
    }

    private void FlushStarList()
    {
        UITable table = StarListPanel.GetComponent<UITable>();
        table.repositionNow = true;

        // Called before the open and research count queries below.
        PlayerInterface.InitSearchStar();

        List<int> allowList = new List<int>();
        List<int> notAllowList = new List<int>();

        int totalCount = Table<StarReSearchField>.GetCount();
        foreach (StarReSearchField star in Table<StarReSearchField>.GetElemAt())
        {
            if (PlayerInterface.IsStarOpen((uint)star.mStarID) == false || PlayerInterface.GetStarResearchCount((uint)star.mStarID) > 0)
            {
                allowList.Add(star.mStarID);
            }
            else
            {
                notAllowList.Add(star.mStarID);
            }
        }

        foreach (int starID in allowList)
        {
            GameObject child = NGUITools.AddChild(StarListPanel, TempLate);
            child.SetActive(true);
            child.GetComponent<StarRsListTemplate>().Init(starID, false); // 可调查
        }

        foreach (int starID in notAllowList)    
        {
            GameObject child = NGUITools.AddChild(StarListPanel, TempLate);
            child.SetActive(true);
            child.GetComponent<StarRsListTemplate>().Init(starID, true); // 不可调查
        }

        table.Reposition();
        // For example, 3 investigable stars out of 8 table rows show as 3/8.
        InvestigateCount.text = "" + allowList.Count + "/" + totalCount;
    }
}
