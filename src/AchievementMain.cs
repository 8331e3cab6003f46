/*
 * Shows a paged list of achievement rows for either the personal set (type 0) or the server set
 * (type 1), reusing a fixed pool of slot objects. Flush sorts the table entries of the chosen type
 * into three lists: finished but unclaimed, still open, and claimed or server-recorded.
 * DrawAchievementList then fills the pool from those lists joined in that order, offset by the
 * current page. The tab and paging buttons reset or move mCurPage and call Flush again. The tab
 * handlers are ignored while mIsLoadFinish is false, between adding a PanelLoader and its
 * callback, and the server tab sends a data request only on its first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementMain : MonoBehaviour
{
    /// <summary>
    /// Awake clones Template ShowCount times under Root, and each clone must carry an
    /// AchievementSlot component.
    /// </summary>
    public GameObject Template;
    public GameObject Root;

    /// <summary>
    /// MaxCount and CurCount are only advanced for type-0 entries, so they form the personal
    /// "finished/total" label.
    /// </summary>
    private int MaxCount = 0;
    private int CurCount = 0;

    public GameObject ServerAchievement;
    public GameObject PersionAchievement;
    public GameObject PlayerInfo;
    public UILabel PlayerName;
    public UILabel AchievementName;
    public UILabel FinishCount;
    public GameObject CountLabel;

    public GameObject LastPage;
    public GameObject NextPage;
    /// <summary>
    /// One-based page index; page n starts at item (n - 1) * ShowCount of the combined award,
    /// common and finish lists.
    /// </summary>
    private int mCurPage = 1;

    public int spacing = 65;
    public int padding = 10;

    /// <summary>
    /// True until the server tab first sends its data request; after that, that tab redraws from
    /// local data.
    /// </summary>
    private bool mIsAsk = true;

    public int ShowCount = 7;
    /// <summary>
    /// Filled once in Awake with ShowCount slots, which is also the largest number of rows any draw
    /// fills.
    /// </summary>
    List<AchievementSlot> mSlotList = new List<AchievementSlot>();
    /// <summary>
    /// mFinishList holds claimed or server-recorded entries, mAwardList finished but unclaimed ones
    /// and mCommonList the rest; Flush clears and refills all three on each call.
    /// </summary>
    List<int> mFinishList = new List<int>();
    List<int> mAwardList = new List<int>();
    List<int> mCommonList = new List<int>();


    /// <summary>
    /// Type passed to the last Flush; paging and the award callback redraw with it.
    /// </summary>
    int mShowType;


    /// <summary>
    /// Set false when a PanelLoader is added and back to true by its callback; both tab click
    /// handlers return early while it is false.
    /// </summary>
    private bool mIsLoadFinish = true;
    void Awake()
    {
        for (int i = 0; i < ShowCount; ++i)
        {
            GameObject Instance = NGUITools.AddChild(Root, Template);
            Transform mTransform1 = Instance.transform;
            // Stacks slots downward: with padding 10 and spacing 65, slot 0 sits at y = -10 and
            // slot 2 at y = -140.
            mTransform1.localPosition = new Vector3(0, -padding - i * spacing, mTransform1.localPosition.z);
            AchievementSlot pSlot = Instance.GetComponent<AchievementSlot>();
            mSlotList.Add(pSlot);
        }
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(ServerAchievement).onClick = OnServerAchievementClick;
        UIEventListener.Get(PersionAchievement).onClick = OnPersionAchievementClick;
        UIEventListener.Get(PlayerInfo).onClick = OnPlayerInfoClick;

        UIEventListener.Get(LastPage).onClick = OnLastPageClick;
        UIEventListener.Get(NextPage).onClick = OnNextPageClick;
    }

    /// <summary>
    /// Rebuilds the lists and counters for type nType and redraws the current page. mCurPage is not
    /// reset here, so the tab handlers set it to 1 before calling.
    /// </summary>
    public void Flush(int nType)
    {
        mShowType = nType;
        // Counters restart so repeated calls do not accumulate.
        MaxCount = 0;
        CurCount = 0;

        foreach (AchievementSlot pSlot in mSlotList)
        {
            // Hides every slot so rows from a fuller previous page do not stay visible; the draw
            // reactivates only the slots it fills.
            pSlot.gameObject.SetActive(false);
        }
        mFinishList.Clear();
        mAwardList.Clear();
        mCommonList.Clear();

        // Table iteration order decides the row order within each group.
        foreach (AchievementsField pFile in Table<AchievementsField>.GetElemAt())
        {
            if (pFile.mType != nType)
                continue;
            // This test comes first, so a finished, unclaimed entry lands in mAwardList even if it
            // also has a server record.
            if (AchievementMgr.IsFinish(pFile.mID) && AchievementMgr.IsAward(pFile.mID) == false)
            {
                mAwardList.Add(pFile.mID);
            }
            else if (AchievementMgr.IsAward(pFile.mID) ||
                IsServerAchievementFinish(pFile) == true)
            {
                // Reached when the entry is claimed, or when it is a type-1 entry with a matching
                // record in AchievementMgr's server list.
                mFinishList.Add(pFile.mID);
            }
            else
            {
                mCommonList.Add(pFile.mID);
            }

            //跟新统计数
            if (pFile.mType == 0)
            {
                // Example: ten type-0 entries with four finished give "4/10"; for type 1 both
                // counters stay 0.
                MaxCount++;
                if (AchievementMgr.IsFinish(pFile.mID))
                    CurCount++;
            }
        }

        FinishCount.text = "" + CurCount + "/" + MaxCount;
        DrawAchievementList();
    }

    /// <summary>
    /// Walks the three lists as one sequence (award, common, finish) from index (mCurPage - 1) *
    /// ShowCount. It stops when ShowCount slots are filled or the lists run out.
    /// </summary>
    void DrawAchievementList()
    {
        AchievementSlot pSlot = null;

        // 开始字段
        int StartAchievementID = (mCurPage - 1) * ShowCount;
        int listStart = StartAchievementID;

        int LocalStart = 0;
        if(listStart < mAwardList.Count)
        {
            for (int i = listStart; i < mAwardList.Count; ++i)
            {
                // LocalStart counts the slots filled so far and indexes the pool; returning when
                // it reaches ShowCount keeps it inside mSlotList.
                pSlot = mSlotList[LocalStart];
                pSlot.gameObject.SetActive(true);
                pSlot.Show(mAwardList[i], false);
                LocalStart++;
                if (LocalStart >= ShowCount)
                {
                    AddPanelLoader();
                    return;
                }
            }
        }

        // The offset moves into the next list. On page 2 with ShowCount 7 and 3 award entries, the
        // award loop is skipped (7 ≥ 3) and the common list starts at index 4. A negative result
        // means earlier lists already supplied rows, so the list starts at 0.
        listStart = StartAchievementID - mAwardList.Count;
        if (listStart < 0)
            listStart = 0;
        if (listStart < mCommonList.Count)
        {
            for (int i = listStart; i < mCommonList.Count; ++i)
            {
                pSlot = mSlotList[LocalStart];
                pSlot.gameObject.SetActive(true);
                pSlot.Show(mCommonList[i], false);
                LocalStart++;
                if (LocalStart >= ShowCount)
                {
                    AddPanelLoader();
                    return;
                }
            }
        }

        listStart = StartAchievementID - mAwardList.Count - mCommonList.Count;
        if (listStart < 0)
            listStart = 0;
        if (listStart < mFinishList.Count)
        {
            for (int i = listStart; i < mFinishList.Count; ++i)
            {
                pSlot = mSlotList[LocalStart];
                pSlot.gameObject.SetActive(true);
                pSlot.Show(mFinishList[i], false);
                LocalStart++;
                if (LocalStart >= ShowCount)
                {
                    AddPanelLoader();
                    return;
                }
            }
        }

        // Reached when the lists end before the page is full; the unused slots stay hidden from
        // Flush.
        AddPanelLoader();
    }

    /// <summary>
    /// Adds a PanelLoader only when the GameObject has none; in that case tab clicks are blocked
    /// until its onCallback reaches CallBackLoadFinish.
    /// </summary>
    void AddPanelLoader()
    {
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            mIsLoadFinish = false;
            PanelLoader pPL = gameObject.AddComponent<PanelLoader>();
            pPL.onCallback = CallBackLoadFinish;
        }
    }

    /// <summary>
    /// Re-stacks the active slots by group (award, then common, then finish) with the same y
    /// formula as Awake, so display order does not depend on pool order.
    /// </summary>
    void ResetPostion()
    {
        int LocalStart = 0;

        // request award 拍前面
        foreach (AchievementSlot pSlot in mSlotList)
        {
            if (pSlot.gameObject.activeSelf &&
                mAwardList.Contains(pSlot.AchievementID))
            {
                //调整位置 
                Transform mTransform1 = pSlot.gameObject.transform;
                mTransform1.localPosition = new Vector3(0, -padding - LocalStart * spacing, mTransform1.localPosition.z);
                LocalStart++;
            }
        }

        // common 排中间
        foreach (AchievementSlot pSlot in mSlotList)
        {
            if (pSlot.gameObject.activeSelf &&
                mCommonList.Contains(pSlot.AchievementID))
            {
                //调整位置 
                Transform mTransform1 = pSlot.gameObject.transform;
                mTransform1.localPosition = new Vector3(0, -padding - LocalStart * spacing, mTransform1.localPosition.z);
                LocalStart++;
            }
        }

        //finish 排后面
        foreach (AchievementSlot pSlot in mSlotList)
        {
            if (pSlot.gameObject.activeSelf &&
                mFinishList.Contains(pSlot.AchievementID))
            {
                //调整位置 
                Transform mTransform1 = pSlot.gameObject.transform;
                mTransform1.localPosition = new Vector3(0, -padding - LocalStart * spacing, mTransform1.localPosition.z);
                LocalStart++;
            }
        }
    }

    /// <summary>
    /// Switches to the server tab on page 1 and hides the personal counters. The first click sends
    /// a CGReqServerAchievement for page 0 and shows a waiting indicator instead of drawing; later
    /// clicks redraw type 1 directly.
    /// </summary>
    public void OnServerAchievementClick(GameObject go)
    {
        if (mIsLoadFinish == false)
            return;
        mCurPage = 1;
        CountLabel.SetActive(false);
        FinishCount.gameObject.SetActive(false);

        ServerAchievement.GetComponent<UIImageButton>().Enable(false);
        PersionAchievement.GetComponent<UIImageButton>().Enable(true);
        if (mIsAsk == true)
        {
            CGReqServerAchievement pMsg = new CGReqServerAchievement();
            pMsg.Page = 0;
            Player.SendMessage(pMsg);
            WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0f, false, WaitUpdateType.Normal);
            mIsAsk = false;
        }
        else
        {
            //刷新界面
            Flush(1);
        }
    }


    /// <summary>
    /// Switches to the personal tab on page 1, shows the counters and redraws type 0 without any
    /// request.
    /// </summary>
    public void OnPersionAchievementClick(GameObject go)
    {
        if (mIsLoadFinish == false)
            return;
        mCurPage = 1;
        CountLabel.SetActive(true);
        FinishCount.gameObject.SetActive(true);

        ServerAchievement.GetComponent<UIImageButton>().Enable(true);
        PersionAchievement.GetComponent<UIImageButton>().Enable(false);
        Flush(0);
    }

    /// <summary>
    /// Called after a reward is claimed. Flush clears and regroups all lists from AchievementMgr's
    /// state, so the row's final group follows the stored award bit.
    /// </summary>
    public void DrawAwardCallBack(int nID)
    {
        mAwardList.Remove(nID);
        mFinishList.Add(nID);

        Flush(mShowType);
    }

    /// <summary>
    /// Opens the info panel for a server achievement, listing each non-empty player name followed
    /// by a blank line.
    /// </summary>
    public void ShowTIp(int nAchievementID)
    {
        // The panel is shown before the lookup, so with no server record it opens with its
        // previous labels.
        PlayerInfo.SetActive(true);
        ServerAchievement pAchievement = AchievementMgr.GetServerAchievement(nAchievementID);
        if (pAchievement == null)
            return;
        AchievementsField pFile = Table<AchievementsField>.GetField(nAchievementID);
        AchievementName.text = pFile.strName;
        string StrShow = string.Empty;
        foreach (AchievementBase pBase in pAchievement.mBaseList)
        {
            if (pBase.PlayerName != string.Empty)
            {
                StrShow += pBase.PlayerName + "\n\n";
            }
        }
        PlayerName.text = StrShow;
    }

    void OnPlayerInfoClick(GameObject go)
    {
        PlayerInfo.SetActive(false);
    }

    /// <summary>
    /// True only for type-1 entries that have a record in AchievementMgr.ServerAchevementList; any
    /// other type gives false.
    /// </summary>
    bool IsServerAchievementFinish(AchievementsField pFile)
    {
        if (pFile.mType == 1)
        {
            ServerAchievement pAchievement = AchievementMgr.GetServerAchievement(pFile.mID);
            if (pAchievement == null)
                return false;
            return true;
        }
        return false;
    }

    void CallBackLoadFinish()
    {
        mIsLoadFinish = true;
    }

    /// <summary>
    /// Stops at page 1.
    /// </summary>
    void OnLastPageClick(GameObject go)
    {
        if (mCurPage <= 1)
            return;
        mCurPage--;
        Flush(mShowType);
    }

    void OnNextPageClick(GameObject go)
    {
        int nTotalCount = mAwardList.Count + mCommonList.Count + mFinishList.Count;
        int Value2 = nTotalCount % ShowCount;
        // Ceiling division: 15 items with ShowCount 7 give 15 / 7 = 2 plus 1 for the remainder, so
        // 3 pages; 14 items give exactly 2.
        int nPage = nTotalCount / ShowCount + (Value2 > 0 ? 1 : 0);
        if (mCurPage >= nPage)
            return;
        mCurPage++;
        Flush(mShowType);
    }
}
