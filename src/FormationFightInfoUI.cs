/*
 * Drives the alliance battle ranking window, which has three tabs: alliance points, team points
 * and paged alliance PvE points. Each tab button shows a wait message and asks AllianceBattleMgr
 * for data. The panel only changes when the matching EventMgr event arrives, which sets
 * mCurrentPanel and calls UpdatePanel. UpdatePanel clears old rows, refreshes the title and
 * own-point labels, then adds one prefab row per entry under InfoRoot and tracks the rows in
 * mObjList. On the PvE tab, dragging to the end requests the next page, which is appended, and
 * mPveUICount counts the pages drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationFightInfoUI : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject AllianceInfoBtn;
    public GameObject TeamInfoBtn;
    public GameObject AlbBatPvePointBtn;

    public GameObject AllianceInfoPrefab;
    public GameObject TeamInfoPrefab;

    public GameObject AllianceInfoHeadLine;
    public GameObject TeamInfoHeadLine;
    public GameObject InfoRoot;

    public UILabel AllianceBattleTitle;
    public UILabel MyAlliancePoint;

    public UIDraggablePanel mUIDraggablePanel;

    /// <summary>
    /// The tab now shown. It is serialized, so it starts from the inspector value (ALN_INFO if
    /// unset); after that, only the data-ready handlers change it.
    /// </summary>
    public InfoLabelType mCurrentPanel;

    public enum InfoLabelType : int
    {
        ALN_INFO = 0,
        TEAM_INFO = 1,
        ALN_PVE = 2,
    }

    /// <summary>
    /// Rows built for the current tab, destroyed by CleanUI.
    /// </summary>
    private List<GameObject> mObjList = new List<GameObject>();

    /// <summary>
    /// PvE pages drawn since the last CleanUI: sent with every PvE request, raised after each page,
    /// and reset to 0 by CleanUI.
    /// </summary>
    private byte mPveUICount;

    void Start()
    {
        RegisterEvents();

        UIEventListener.Get(CloseBtn).onClick = OnCloseBtn;
        UIEventListener.Get(AllianceInfoBtn).onClick = OnAlnBtn;
        UIEventListener.Get(TeamInfoBtn).onClick = OnTeamBtn;
        UIEventListener.Get(AlbBatPvePointBtn).onClick = OnAlnBatPve;

        // UpdatePanel runs on load only when this script adds the PanelLoader itself; a
        // PanelLoader already on the object gets no callback.
        if (null == GetComponent<PanelLoader>())
        {
            gameObject.AddComponent<PanelLoader>().onCallback = OnPanelLoadOk;
        }

        // Each finished drag checks whether to fetch the next PvE page.
        mUIDraggablePanel.onDragFinished = ScrollBarMove;
    }

    void OnPanelLoadOk()
    {
        UpdatePanel();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    void OnCloseBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightInfoUI);
    }

    void OnAlnBtn(GameObject go)
    {
        // Clicking the tab already shown sends nothing, and the tab switches only when
        // AlnPointReady fires.
        if (InfoLabelType.ALN_INFO == mCurrentPanel)
        {
            return;
        }

        string sWait = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(sWait, 0.0f, false);

        AllianceBattleMgr.Instance.ReqAlliancePointInfo();
    }

    void OnTeamBtn(GameObject go)
    {
        if (mCurrentPanel == FormationFightInfoUI.InfoLabelType.TEAM_INFO)
        {
            return;
        }

        string sWait = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(sWait, 0.0f, false);

        AllianceBattleMgr.Instance.RequestAwardList();
    }

    void OnAlnBatPve(GameObject go)
    {
        if (mCurrentPanel == FormationFightInfoUI.InfoLabelType.ALN_PVE)
        {
            return;
        }

        string sWait = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(sWait, 0.0f, false);

        // mPveUICount is always 0 here: it grows only while the PvE tab is shown, and leaving that
        // tab runs CleanUI, so this fetches the first page.
        AllianceBattleMgr.Instance.RequeseAlnPvePoint(mPveUICount);
    }

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamPointReady, TeamPointReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AllincePointReady, AlnPointReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AllincePvePointReady, AlnPvePointReady);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamPointReady, TeamPointReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AllincePointReady, AlnPointReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AllincePvePointReady, AlnPvePointReady);
    }

    void TeamPointReady(EventArgEx arg)
    {
        mCurrentPanel = FormationFightInfoUI.InfoLabelType.TEAM_INFO;
        UpdatePanel();
    }

    void AlnPointReady(EventArgEx arg)
    {
        mCurrentPanel = InfoLabelType.ALN_INFO;
        UpdatePanel();
    }

    void AlnPvePointReady(EventArgEx arg)
    {
        mCurrentPanel = InfoLabelType.ALN_PVE;
        UpdatePanel();

        // Raised after drawing, so ShowAlnBatPve sees 0 on the first page and resets the scroll
        // bar only then.
        mPveUICount++;
    }

    /// <summary>
    /// Fetches the next PvE page only if the PvE tab is shown, the scroll bar is at its end (1.0)
    /// and the last response had m_IsData equal to 1.
    /// </summary>
    void ScrollBarMove()
    {
        if (InfoLabelType.ALN_PVE != mCurrentPanel)
        {
            return;
        }

        if(1.0f != mUIDraggablePanel.verticalScrollBar.scrollValue)
        {
            return;
        }

        if (1 != AllianceBattleDataBase.Instance.GetAlnBatPveDataAll.m_IsData)
        {
            return;
        }

        string sWait = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestPointInfo);
        WaitUpdate.ShowWaitUpdate(sWait, 0.0f, false);

        AllianceBattleMgr.Instance.RequeseAlnPvePoint(mPveUICount);
    }

    /// <summary>
    /// PvE pages after the first keep the existing rows, so the new page is appended; other tabs
    /// and the first PvE page start empty.
    /// </summary>
    void UpdatePanel()
    {
        if (InfoLabelType.ALN_PVE == mCurrentPanel)
        {
            if (0 == mPveUICount)
            {
                CleanUI();
            }
        }
        else
        {
            CleanUI();
        }

        SetBaseInfo();
        switch (mCurrentPanel)
        {
            case InfoLabelType.ALN_INFO:
                {                    
                    ShowAllianceInfos();
                    break;
                }
            case InfoLabelType.TEAM_INFO:
                {
                    ShowTeamInfos();
                    break;
                }
            case InfoLabelType.ALN_PVE:
                {
                    ShowAlnBatPve();
                    break;
                }
        }
    }

    void ShowAllianceInfos()
    {
        AllianceInfoHeadLine.SetActive(true);

        AlnBatPointRankMsg rankMsg = AllianceBattleDataBase.Instance.GetAllPointRankInfo();
        for (int i = 0; i < rankMsg.m_uCount; i++ )
        {
            AlnBatPoint AlnBatPoint = rankMsg.m_AlnBatPoint[i];
            GameObject go = NGUITools.AddChild(InfoRoot, AllianceInfoPrefab);
            // The name is zero-padded to the width of the count so the name-sorted UITable keeps
            // rank order: with 12 rows, row 3 becomes 03_AlliancePointBar.
            go.name = i.ToString().PadLeft(rankMsg.m_uCount.ToString().Length, '0') + "_AlliancePointBar";
            mObjList.Add(go);

            go.SetActive(true);

            F_FightInfo_AlnInfoBar Script = go.GetComponent<F_FightInfo_AlnInfoBar>();
            Script.SetAlnInfo(AlnBatPoint.m_Naem.m_szName, AlnBatPoint.m_LeaderNaem.m_szName, AlnBatPoint.m_uPoint);
        }

        // Scrolls to the top and has the table lay out and sort the new rows again.
        InfoRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0.0f;
        InfoRoot.GetComponent<UITable>().repositionNow = true;
        InfoRoot.GetComponent<UITable>().sorted = true;
    }

    void SetBaseInfo()
    {
        AlnBatPointRankMsg rankMsg = AllianceBattleDataBase.Instance.GetAllPointRankInfo();

        // m_nStarID is used as a MapDeploy table ID; when it is 0 or less, the title is left
        // unchanged.
        int DeployID = rankMsg.m_nStarID;
        if (DeployID > 0)
        {
            MapDeployField field = Table<MapDeployField>.GetField(DeployID);
            AllianceBattleTitle.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_AllianceBattleString), field.DeployName);
        }

        MyAlliancePoint.text = rankMsg.m_SelfAlnBatPoint.m_uPoint.ToString();
    }

    void ShowTeamInfos()
    {
        TeamInfoHeadLine.SetActive(true);

        AlnBatBaseRankMsg TeamData = AllianceBattleDataBase.Instance.GetAllianceRankData();
        for (int i = 0; i < TeamData.m_uCount; i++ )
        {
            AlnBatBaseRank alnBatPoint = TeamData.m_AlnBatBaseRank[i];
            GameObject go = NGUITools.AddChild(InfoRoot, TeamInfoPrefab);
            go.name = i.ToString().PadLeft(TeamData.m_uCount.ToString().Length, '0') + "_TeamPointBar";
            mObjList.Add(go);

            go.SetActive(true);

            F_FightInfo_TeamInfoBar Script = go.GetComponent<F_FightInfo_TeamInfoBar>();
            // The rank shown is the 1-based row index, so the order of the data is the ranking.
            Script.SetPointInfo((i+1).ToString(), alnBatPoint.m_CaptainName.m_szName, alnBatPoint.m_uPoint);
        }

        InfoRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0.0f;
        InfoRoot.GetComponent<UITable>().repositionNow = true;
        InfoRoot.GetComponent<UITable>().sorted = true;
    }

    void ShowAlnBatPve()
    {
        // PvE rows reuse the team headline and the team row prefab.
        TeamInfoHeadLine.SetActive(true);

        AlnBatPveDataAll DataAll = AllianceBattleDataBase.Instance.GetAlnBatPveDataAll;
        for (int i = 0; i < DataAll.m_Count; i++)
        {
            AlnBatPveData DataPve = DataAll.m_AlnBatPveData[i];

            GameObject go = NGUITools.AddChild(InfoRoot, TeamInfoPrefab);
            go.SetActive(true);

            F_FightInfo_TeamInfoBar Script = go.GetComponent<F_FightInfo_TeamInfoBar>();
            // Numbering continues across pages because mObjList holds the rows of every page shown
            // so far.
            Script.SetPointInfo((mObjList.Count + 1).ToString(), DataPve.m_Name.m_szName, DataPve.m_Point);

            mObjList.Add(go);
        }

        // First
        if (0 == mPveUICount)
        {
            InfoRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0.0f;
        }

        InfoRoot.GetComponent<UITable>().repositionNow = true;
        // Left unsorted because these rows get no rank-prefixed names, so appended pages stay
        // after earlier ones.
        InfoRoot.GetComponent<UITable>().sorted = false;
    }

    void CleanUI()
    {
        // Destroyed rows compare equal to null in Unity and are skipped; Destroy acts at the end
        // of the frame, but the list is emptied at once.
        foreach (var a in mObjList)
        {
            if (null == a)
            {
                continue;
            }
            Destroy(a);
        }

        mObjList.Clear();

        AllianceInfoHeadLine.SetActive(false);
        TeamInfoHeadLine.SetActive(false);

        AllianceBattleTitle.text = string.Empty;
        MyAlliancePoint.text = string.Empty;

        // Resetting the counter makes the next PvE request ask for the first page again.
        mPveUICount = 0;
    }
}
