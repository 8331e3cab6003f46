/*
 * Pages through alliance battle records cached in AllianceBattleDataBase. Start maps each bar's
 * play button to its index, wires the buttons, hides everything and renders the cached current
 * page. When a page is not cached, a request is sent under a wait overlay, and the data-ready
 * event redraws the page the database reports as current. During playback the UI hides between the
 * record-begin and record-done events.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationavUI : MonoBehaviour 
{
    public FormationavBar[] Bars;
    public GameObject CloseBtn;
    public GameObject NextPage;
    public GameObject PrePage;

    /// <summary>
    /// Zero-based index of the page being shown.
    /// </summary>
    private int nPage = 0;

    /// <summary>
    /// Maps a play button to its bar index; Dictionary.Add throws if two bars share the same
    /// button.
    /// </summary>
    private Dictionary<GameObject, int> Btn2Idx = new Dictionary<GameObject, int>();

	void Start () 
    {
        for(int i = 0 ; i < Bars.Length ; ++i)
        {
            Btn2Idx.Add(Bars[i].PlayBtn, i);
        }

        for (int i = 0; i < Bars.Length; ++i )
        {
            UIEventListener.Get(Bars[i].PlayBtn).onClick = OnPlay;
        }
        UIEventListener.Get(NextPage).onClick = OnNext;
        UIEventListener.Get(PrePage).onClick = OnPre;
        UIEventListener.Get(CloseBtn).onClick = OnClose;
        if (this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>().onCallback = PanelLoadCallBack;
		}
        ClearBtns();
        RegisterEvent();
        // The first render has no event argument; if the page is not cached, FreshPage returns
        // early and the bars stay hidden.
        OnRecMsgReady(null);
	}

    private void PanelLoadCallBack()
    {
    }

    void OnDestroy()
    {
        UnRegisterEvent();
    }

    void RegisterEvent()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_RecBaseDataReady, OnRecMsgReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_RecordBegin, OnRecordBegin);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_RecordDone, OnRecordDone);
    }

    void UnRegisterEvent()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_RecBaseDataReady, OnRecMsgReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_RecordBegin, OnRecordBegin);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_RecordDone, OnRecordDone);
    }
    void OnRecordBegin(EventArgEx arg)
    {
        WaitUpdate.CloseWaitUpdate();
        gameObject.SetActive(false);
    }

    void OnRecordDone(EventArgEx arg)
    {
        gameObject.SetActive(true);
    }

	void OnRecMsgReady(EventArgEx arg)
	{
		WaitUpdate.CloseWaitUpdate();
        // The page number comes from the database rather than from the request, so nPage follows
        // whatever page the reply stored.
        nPage = AllianceBattleDataBase.Instance.GetCurPage();
        FreshPage();
        UpdatePageBtns();
	}

    /// <summary>
    /// Stops at page 0; UpdatePage either redraws a cached page or requests it.
    /// </summary>
    void OnPre(GameObject go)
    {
        if(nPage > 0)
        {
            nPage--;
        }
        UpdatePage();
        UpdatePageBtns();
    }

    void OnNext(GameObject go)
    {
        // nPage advances only when the next page is cached; otherwise the reply sets it through
        // OnRecMsgReady.
        ReqNextPage();
        UpdatePageBtns();
    }

    void OnClose(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationavUI);
    }

    void UpdatePage()
    {
        bool Self = true;
        if (AllianceBattleDataBase.Instance.GetRecordList(nPage) == null)
        {
            string mRequest = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestBattleInfo);
            WaitUpdate.ShowWaitUpdate(mRequest);
            AllianceBattleMgr.Instance.RequestRecList(nPage, Self);
        }
        else
        {
            FreshPage();
            UpdatePageBtns();
        }
    }

    void ReqNextPage()
    {
        bool Self = true;
        if(IsLastPage(nPage))
        {
            string tip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_VideoLastPage);
            CommonTip.PushMsg(tip);
            return;
        }
        if( AllianceBattleDataBase.Instance.GetRecordList(nPage + 1) == null)
        {
            string mRequest = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestBattleInfo);
            WaitUpdate.ShowWaitUpdate(mRequest);
            AllianceBattleMgr.Instance.RequestRecList(nPage + 1, Self);
        }
        else
        {
            nPage++;
            FreshPage();
            UpdatePageBtns();
        }
    }

    /// <summary>
    /// Counts ten records per page. Example: 25 records makes page 1 not last (25 &lt;= 20 is
    /// false) and page 2 last (25 &lt;= 30); with 0 records, page 0 is last.
    /// </summary>
    bool IsLastPage(int tarPage)
    {
        int totalSize = AllianceBattleDataBase.Instance.GetRecBaseInfoCount();
        return totalSize <= (tarPage + 1) * 10;
    }
    void FreshPage()
    {
        ALNRecInfoPage rec = AllianceBattleDataBase.Instance.GetRecordList(nPage);
        if (rec == null)
            return;
        // Bars beyond the page's record count are hidden.
        for(int i = 0 ; i < Bars.Length ; ++i)
        {
            if(i < rec.Count)
            {
                AlnBatVideoBaseData data = rec[i];
                Bars[i].gameObject.SetActive(true);
                string defAlnName = data.m_szDefAllName;
                string  defCapName = data.m_szDefCapName;
                Bars[i].SetBarInfo(data.m_szAttAllName, data.m_szAttCapName,
                                    defAlnName, defCapName, data.m_uWin > 0, data.m_uSelfAtt > 0);
            }
            else
            {
                Bars[i].gameObject.SetActive(false);
            }
        }
    }

    void ClearBtns()
    {
        foreach (var bar in Bars)
        {
            bar.gameObject.SetActive(false);
        }
        NextPage.SetActive(false);
        PrePage.SetActive(false);
    }

    void UpdatePageBtns()
    {
        if (nPage <= 0)
        {
            PrePage.SetActive(false);
        }
        else
        {
            PrePage.SetActive(true);
        }

        if(IsLastPage(nPage))
        {
            NextPage.SetActive(false);
        }
        else
        {
            NextPage.SetActive(true);
        }

    }

    void OnPlay(GameObject go)
    {
        string mRequest = StrDicField.GetStr(STRDIC_TYPE.AlnBat_RequestBattleInfo);
        WaitUpdate.ShowWaitUpdate(mRequest);
        int btnIdx = Btn2Idx[go];
        // Example: 10 bars, page 2 and button 3 give record index 23.
        int recIdx = nPage * Bars.Length + btnIdx;
        AllianceBattleMgr.Instance.RequestRecord(recIdx, true);
    }
}
