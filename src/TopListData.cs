/*
 * Caches one ranking's entries page by page, together with the player's own entry and the server
 * total count. RqPageData sends a request for the next page, carrying a checksum of any rows
 * already cached in that slot, and shows a wait overlay. AddPageData writes a page of rows into
 * the next slot, advances the page counter, closes the overlay and fires the data-changed event
 * the ranking screen listens to. The page counter, not the cache size, decides what GetTopList
 * exposes, so rows kept after OnUIClose stay hidden until their pages are received again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TopListData
{
    private int miAllCount = 0;
    private List<CommonTopListItem> mDataList = new List<CommonTopListItem>();
    private CommonTopListItem mSelfData = null;

    /// <summary>
    /// Pages received since the last Clear or OnUIClose; zero-based page n occupies indices
    /// pageSize*n to pageSize*(n+1)-1.
    /// </summary>
    private int miCurRqPageNum = 0;

    private int miTopListType = 0;
    public delegate void OnRqMsgCallBack(TopListData aRqItem);
    OnRqMsgCallBack mRqMsgCallBack = null;
    public TopListData(int liTopType,OnRqMsgCallBack aRqMsgCallBack)
    {
        miTopListType = liTopType;
        mRqMsgCallBack = aRqMsgCallBack;
        Clear();
    }

    public void Clear()
    {
        miAllCount = 0;
        mDataList.Clear();
        mSelfData = null;
        miCurRqPageNum = 0;
    }
    public void OnUIClose()
    {
        SetSelfData(null);
        // Keeps mDataList and miAllCount, so pages received again overwrite cached rows in place
        // and their checksum covers those rows.
        miCurRqPageNum = 0;
    }
    public void SetSelfData(CommonTopListItem aData)
    {
        this.mSelfData = aData;
    }
    public CommonTopListItem GetSelfData()
    {
        return this.mSelfData;
    }
    public void SetAllCount(int aiCount)
    {
        miAllCount = aiCount;
    }
    public List<CommonTopListItem> GetTopList()
    {
        int tmpMaxPageItemNum = GetMaxPageItemNum();
        //当前显示数
        int tmpCurShowItemNum = tmpMaxPageItemNum * miCurRqPageNum;

        // With a page size of 10 and 2 pages received, at most the first 20 cached rows are
        // returned.
        List<CommonTopListItem> tmpList = new List<CommonTopListItem>();
        for (int i = 0; i < tmpCurShowItemNum && i < mDataList.Count; i++ )
        {
            tmpList.Add(mDataList[i]);
        }
        return tmpList;
    }
    public void AddPageData(CommonTopListItem[] aList)
    {
        //第n个Page的ID是（miMaxPageItemNum * （n-1）+1）到（miMaxPageItemNum * n）

        int tmpMaxPageItemNum = GetMaxPageItemNum();
        // With a page size of 10 and 2 pages received, this page goes to indices 20 to 29,
        // appended where the cache is shorter and overwritten otherwise.
        int tmpStartIDNum = GetMaxPageItemNum() * miCurRqPageNum;

        for (int i = 0; i < aList.Length; i++)
        {
            if (mDataList.Count <= i + tmpStartIDNum)
            {
                mDataList.Add(aList[i]);
            }
            else
            {
                mDataList[i + tmpStartIDNum] = aList[i];
            }

            //修改自身的值
            if (this.mSelfData != null && aList[i].mGUID == this.mSelfData.mGUID)
            {
                // Keeps the separately held self entry in step when the player also appears in
                // this page.
                this.mSelfData.mRank = aList[i].mRank;
                this.mSelfData.mValue = aList[i].mValue;
            }
        }

        miCurRqPageNum++;
        WaitUpdate.CloseWaitUpdate();
        EventMgr.FireEvent(EventEnum.OnCommonTopListDataChg);
    }

    public bool IsHasPageToRq()
    {
        int tmpMaxPageItemNum = GetMaxPageItemNum();
        //最多Page数
        int tmpMaxPageNum = miAllCount / tmpMaxPageItemNum;
        if (miAllCount % tmpMaxPageItemNum > 0)
        {
            tmpMaxPageNum++;
        }
        //当前Page数
        if (miCurRqPageNum >= tmpMaxPageNum)
        {
            return false;
        }

        // The table's shown-row cap also limits paging: a cap of 30 with pages of 10 stops after 3
        // pages even if the server total is larger.
        if (miCurRqPageNum >= GetMaxPageNum() )
        {
            return false;
        }

        return true;
    }
    public bool IsEmpty()
    {
        return miCurRqPageNum == 0;
    }
    public bool RqPageData()
    {
        // The player's own entry is asked for only while none is held.
        bool tmpbIsRqSelfData = (GetSelfData() == null );
        CGRqCommonTopList tmpMsg = new CGRqCommonTopList();
        tmpMsg.Type = (byte)miTopListType;
        // The page counter doubles as the zero-based index of the requested page.
        tmpMsg.Page = (byte)(miCurRqPageNum);
        
        tmpMsg.SetRqSelfDate(tmpbIsRqSelfData);
        tmpMsg.CRC = GetNextPageCRC();
        Player.SendMessage(tmpMsg);

        if (mRqMsgCallBack != null)
        {
            mRqMsgCallBack(this);
        }

        // Closed again in AddPageData.
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0, false, WaitUpdateType.Normal);

        return true;
    }

    int GetMaxPageItemNum()
    {
        TopListField tmpField = Table<TopListField>.GetField(miTopListType);
        return tmpField.miPageItemNum;
    }
    int GetMaxPageNum()
    {
        TopListField tmpField = Table<TopListField>.GetField(miTopListType);
        int tmpShowNum = tmpField.miShowNum;
        int tmpPageNum = tmpField.miPageItemNum;
        int tmpPage = tmpShowNum / tmpPageNum;
        if (tmpShowNum % tmpPageNum > 0)
        {
            tmpPage++;
        }
        return tmpPage;
    }
    UInt32 GetNextPageCRC()
    {
        // Adds the per-item CRC values of the rows already cached in the slot being requested to
        // the total count; with nothing cached there the result is just the total count.
        UInt32 tmpCrc = (UInt32)miAllCount;

        int tmpMaxPageItemNum = GetMaxPageItemNum();
        int tmpStartIDNum = GetMaxPageItemNum() * miCurRqPageNum;

        for (int i = 0; i < tmpMaxPageItemNum; i++)
        {
            int liIndex = i + tmpStartIDNum;
            if (mDataList.Count <= liIndex)
            {
                break;
            }

            tmpCrc += mDataList[liIndex].GetCRC();
        }

        return tmpCrc;
    }

}
