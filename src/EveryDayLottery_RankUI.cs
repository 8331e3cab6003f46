/*
 * Builds the lottery ranking list from EDLMananger.m_RankData every time Init runs. Rows are
 * destroyed on disable, so a reopened panel starts empty. The panel also shows the player's
 * all-time points and opens the rank-reward and explanation panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EveryDayLottery_RankUI : MonoBehaviour
{
    public GameObject           mItem       = null;
    public GameObject           mParent     = null;
    public GameObject           mLookRewardBtn = null;
    public UILabel              mTipsLabel  = null;
    public UILabel              mAllPointLable = null;
    public GameObject           mTipsBtn    = null;
    
    public int                  ExplainID   = 1;
    public Vector2              mWH         = Vector2.zero;
    
    private List<GameObject>    mObjList    = new List<GameObject>();

    void OnEnable()
    {
        // Listeners are set on every enable. Plain assignment to onClick replaces the previous
        // handler instead of adding a second one.
        UIEventListener.Get(mLookRewardBtn).onClick = OnClicReward;
        UIEventListener.Get(mTipsBtn).onClick       = OnClickTips;
    }

    void OnDisable()
    {
        foreach(GameObject obj in mObjList)
        {
            Destroy(obj);
        }
        mObjList.Clear();
    }

    void OnClicReward(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.EveryDayLotteryRankUI);
    }

    void OnClickTips(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    public void Init()
    {
        mAllPointLable.text = String.Format(StrDicField.GetStr(STRDIC_TYPE.AllPoint),
            Player.PlayerBase.m_EverydayLotteryArchive.GetAllPoint());

        mTipsLabel.text = StrDicField.GetStr(STRDIC_TYPE.EveryDayLotteryRankTips);
        // Null entries and entries with GUID 0 are skipped, but each row keeps its array index as
        // its rank, so a skipped entry leaves a gap in the numbering.
        for(int i=0;i<EDLMananger.m_RankData.Length;i++)
        {
            if(EDLMananger.m_RankData[i] == null)
            {
                continue;
            }
            if(EDLMananger.m_RankData[i].GetGUID() == 0)
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(mParent, mItem);
            obj.SetActive(true);
            obj.GetComponent<EveryDayLottery_RankItemUI>().Init( EDLMananger.m_RankData[i], i );
            mObjList.Add(obj);
        }
        GameTool.UITabReposition(mObjList, mWH, Vector2.zero, 1);
        // With fewer than six rows dragging is turned off; otherwise only vertical dragging is
        // allowed.
        if(mObjList.Count < 6)
        {
            mParent.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }else{
            mParent.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1, 0);
        }
    }
}
