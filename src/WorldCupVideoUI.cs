/*
 * Shows replays of the knockout rounds, with one tab per round listing that round's matches.
 * ShowTab rebuilds the list from PvpWorldCupManager.GetFnalsData. It keeps only matches where both
 * sides have a player, a battle flag and a ready flag. After each rebuild, mbLoad stays false
 * until the PanelLoader callback fires, and every button, exit included, is ignored until then.
 * The opening round comes from the screen's argument 0 and defaults to the round of 16.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldCupVideoUI : MonoBehaviour
{
    public GameObject       mItem;
    public Transform        mRoot;
    public GameObject       mExitBtn;

    public GameObject       m16_8_Btn;
    public GameObject       m8_4_Btn;
    public GameObject       m4_2_Btn;
    public GameObject       m2_1_Btn;

    public GameObject       m16_8_Tips;
    public GameObject       m8_4_Tips;
    public GameObject       m4_2_Tips;
    public GameObject       m2_1_Tips;

    public UIScrollBar      mBar;

    /// <summary>
    /// Number of matches that fit without scrolling; longer lists allow vertical dragging.
    /// </summary>
    public int              nChilCount = 4;

    /// <summary>
    /// False while a rebuilt list is loading, and set back to true by LoadCallBack.
    /// </summary>
    private bool            mbLoad = true;
    private List<GameObject> mList = new List<GameObject>();
    private WordlCupGameState mState = WordlCupGameState.WORLDCUP_16;

    void Start()
    {
        // Handlers are assigned, not added, so they replace any earlier listener on these objects.
        UIEventListener.Get(mExitBtn).onClick = OnClickExit;
        UIEventListener.Get(m16_8_Btn).onClick = OnClick16_8Btn;
        UIEventListener.Get(m8_4_Btn).onClick = OnClick8_4Btn;
        UIEventListener.Get(m4_2_Btn).onClick = OnClick4_2Btn;
        UIEventListener.Get(m2_1_Btn).onClick = OnClick2_1Btn;
        
        mState = WordlCupGameState.WORLDCUP_16;
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.WorldCupVideoUI) > 0)
        {
            mState = UIMgr.GetInstence().GetUIArg<WordlCupGameState>(PathConfig.WorldCupVideoUI, 0);
        }

        ShowTab(mState);
    }

    void OnClickExit(GameObject obj)
    {
        if (!mbLoad)
        {
            return;
        }
        UIMgr.GetInstence().HideUI(PathConfig.WorldCupVideoUI);
    }

    void OnClick16_8Btn(GameObject obj)
    {
        if (!mbLoad)
        {
            return;
        }
        ShowTab(WordlCupGameState.WORLDCUP_16);
    }

    void OnClick8_4Btn(GameObject obj)
    {
        if (!mbLoad)
        {
            return;
        }
        ShowTab(WordlCupGameState.WORLDCUP_8);
    }

    void OnClick4_2Btn(GameObject obj)
    {
        if (!mbLoad)
        {
            return;
        }
        ShowTab(WordlCupGameState.WORLDCUP_4);
    }

    void OnClick2_1Btn(GameObject obj)
    {
        if (!mbLoad)
        {
            return;
        }
        ShowTab(WordlCupGameState.WORLDCUP_FINALS);
    }

    void ShowTab(WordlCupGameState state)
    {
        if (!mbLoad)
        {
            return;
        }

        int iMaxCount = GetVideoMaxCount(state);
        // A state with no match count gives 0 and leaves the current list untouched.
        if (iMaxCount == 0)
        {
            return;
        }

        mState = state;
        Clear();

        ShowTips(state);
        for (int i = 0; i < iMaxCount; ++i )
        {
            PvpWorldCupEnemyDataMsg player1Msg = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupEnemyDataMsg player2Msg = new PvpWorldCupEnemyDataMsg();

            // Matches are numbered from 1, and the same number is passed to each row.
            PvpWorldCupManager.GetFnalsData(state, i+1, player1Msg, player2Msg);
            if (player1Msg.m_uPlayerGUID == 0 || player2Msg.m_uPlayerGUID == 0)
                continue;

            if (player1Msg.m_uBatFlag == 0 || player2Msg.m_uBatFlag == 0)
                continue;

            if (player1Msg.m_nReady == 0 || player2Msg.m_nReady == 0)
                continue;

            // Rows are cloned from mItem under mRoot at the origin with unit scale; the table
            // below positions them.
            GameObject go = Instantiate(mItem) as GameObject;
            Transform transfrom = go.transform;
            transfrom.parent = mRoot;
            transfrom.localPosition = new Vector3(0, 0, 0);
            transfrom.localScale = new Vector3(1, 1, 1);
            go.SetActive(true);
            
            go.GetComponent<WorldCupVideoUI_Child>().Init(player1Msg, player2Msg, i + 1, state);
            mList.Add(go);
        }

        // The scroll bar goes back to the start for each new round.
        mBar.scrollValue = 0;

        UITable table = mRoot.GetComponent<UITable>();
        table.repositionNow = true;
        table.keepWithinPanel = true;
        table.Reposition();

        // E.g. with nChilCount 4, a round of 16 showing 8 matches drags vertically, while a
        // semifinal with 2 cannot be dragged at all.
        if (mList.Count <= nChilCount)
        {
            mRoot.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mRoot.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1, 0);
        }

        // PanelLoader is added once and reused; its callback is reassigned on every rebuild.
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }

        this.gameObject.GetComponent<PanelLoader>().onCallback = LoadCallBack;
        mbLoad = false;
    }

    void ShowTips(WordlCupGameState state)
    {
        // All tips are hidden and all buttons enabled first; then the chosen round's tip is shown
        // and its button disabled to mark it as current.
        m16_8_Tips.gameObject.SetActive(false);
        m8_4_Tips.gameObject.SetActive(false);
        m4_2_Tips.gameObject.SetActive(false);
        m2_1_Tips.gameObject.SetActive(false);

        m16_8_Btn.GetComponent<UIImageButton>().Enable(true);
        m8_4_Btn.GetComponent<UIImageButton>().Enable(true);
        m4_2_Btn.GetComponent<UIImageButton>().Enable(true);
        m2_1_Btn.GetComponent<UIImageButton>().Enable(true);
        switch (state)
        {
            case WordlCupGameState.WORLDCUP_16:
                m16_8_Tips.gameObject.SetActive(true);
                m16_8_Btn.GetComponent<UIImageButton>().Enable(false);
                break;
            case WordlCupGameState.WORLDCUP_8:
                m8_4_Tips.gameObject.SetActive(true);
                m8_4_Btn.GetComponent<UIImageButton>().Enable(false);
                break;
            case WordlCupGameState.WORLDCUP_4:
                m4_2_Tips.gameObject.SetActive(true);
                m4_2_Btn.GetComponent<UIImageButton>().Enable(false);
                break;
            case WordlCupGameState.WORLDCUP_FINALS:
                m2_1_Tips.gameObject.SetActive(true);
                m2_1_Btn.GetComponent<UIImageButton>().Enable(false);
                break;
        }

    }

    private int GetVideoMaxCount(WordlCupGameState state)
    {
        // Match count per round: 8 for the round of 16, halving each round down to 1 for the
        // final.
        switch(state)
        {
            case WordlCupGameState.WORLDCUP_16:
                return 8;
            case WordlCupGameState.WORLDCUP_8:
                return 4;
            case WordlCupGameState.WORLDCUP_4:
                return 2;
            case WordlCupGameState.WORLDCUP_FINALS:
                return 1;
        }

        return 0;
    }

    private void LoadCallBack()
    {
        mbLoad = true;
    }

    private void Clear()
    {
        // Rows from the previous round are destroyed before the new ones are built.
        foreach (GameObject item in mList)
        {
            Destroy(item);
        }
        mList.Clear();
    }
}
