/*
 * Keeps one TopListData per ranking table row, keyed by row ID and built on the first lookup, and
 * remembers which list sent the latest page request. Reset wipes every list's cached data, while
 * OnUIClose only resets page counters and self entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonTopListMgr : Singleton<CommonTopListMgr>
{
    private Dictionary<int, TopListData> mTopList = new Dictionary<int, TopListData>();
    private TopListData mSendMsgTop = null;
    private bool mbInit = false;
    public void OnUIClose()
    {
        foreach (KeyValuePair<int, TopListData> tmpPair in mTopList)
        {
            tmpPair.Value.OnUIClose();
        }
    }
    public void Reset()
    {
        foreach (KeyValuePair<int, TopListData> tmpPair in mTopList)
        {
            tmpPair.Value.Clear();
        }
    }
    public TopListData GetTopListByType(int liType)
    {
        if(!this.mbInit)
        {
            Init();
        }
        if (!mTopList.ContainsKey(liType))
        {
            // An ID with no table row yields null.
            return null;
        }
        return mTopList[liType];
    }

    public TopListData GetRqTopList()
    {
        return mSendMsgTop;
    }
    void Init()
    {
        mTopList.Clear();
        foreach (TopListField tmpField in Table<TopListField>.GetElemAt())
        {
            mTopList.Add(tmpField.ID, new TopListData(tmpField.ID, OnRqMsg));
        }
        mbInit = true;
    }
    void OnRqMsg(TopListData aRqItem)
    {
        // Every list reports here from RqPageData, so GetRqTopList returns the one that sent the
        // most recent request.
        this.mSendMsgTop = aRqItem;
    }

}
