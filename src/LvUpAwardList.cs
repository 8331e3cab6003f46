/*
 * Builds a list of level-up award bars, one per row of the LvUpAwardField table, and works out a
 * default scroll position near the award levels the player has already reached. InitList creates
 * the bars, re-lays out the UITable and stores that position in mDefaultPos. SetPos later applies
 * it to the UIDraggablePanel, so InitList must run first. Show, Hide and UpdateList are empty.
 */
using UnityEngine;

public class LvUpAwardList : MonoBehaviour
{
    public GameObject LvUpPrefab;
    private float mDefaultPos = 0f;
    public int SlideCount = 5;

    public void InitList()
    {
        int iCurLevel = Player.PlayerBase.muLevel;
        int iTempLevel = int.MaxValue;
        int iTempPos   = 0;
        int iTotal     = 0;
        foreach (LvUpAwardField info in Table<LvUpAwardField>.GetElemAt())
        {
            // Only rows at or below the player's level can move the target. With level 25 and rows
            // 10, 20, 30 in that order, 10 and then 20 pass, leaving iTempLevel 20 and iTempPos 1,
            // and 30 is skipped.
            if (Mathf.Abs(iCurLevel - info.mID) < Mathf.Abs(iTempLevel - info.mID) && Player.PlayerBase.muLevel >= info.mID)
            {
                iTempPos   = iTotal;
                iTempLevel = info.mID;
            }

            GameObject go = NGUITools.AddChild(gameObject, LvUpPrefab);
            go.SetActive(true);
            // The id is split into tens and units and concatenated, so id 7 becomes
            // "LvUpAwardBar_07" and id 25 becomes "LvUpAwardBar_25".
            go.name = "LvUpAwardBar_" + info.mID / 10 + info.mID % 10;

            //!  列表页面本身已有panel，需要将里面的panel删除，否则UIDrag无法正确处理碰撞问题
            if (go.GetComponent<UIPanel>() != null)
            {
                Destroy(go.GetComponent<UIPanel>());
            }
            
            LvUpAwardBar bar = go.GetComponent<LvUpAwardBar>();
            bar.SetInfo(info.mID);

            ++iTotal;
        }

        UITable table = gameObject.GetComponent<UITable>();
        // Clearing the cached children before setting repositionNow makes the table lay out the
        // bars just added.
        table.children.Clear();
        table.repositionNow = true;

        UIDraggablePanel drag = gameObject.GetComponent<UIDraggablePanel>();
        // Steps back one row, then scrolls by fraction. Index 4 of 10 gives 0.3; index 6 gives 5,
        // and 10-5 ≤ 5 forces 1. An empty table gives NaN, replaced by 1.
        iTempPos = iTempPos > 0 ? iTempPos - 1 : iTempPos;
        mDefaultPos = (float)iTempPos/iTotal;
        if (iTotal - iTempPos <= SlideCount)
        {
            mDefaultPos = 1f;
        }

        //!  禁用拖动
        if (Table<LvUpAwardField>.GetCount() < SlideCount)
        {
            drag.enabled = false;
        }
        else
        {
            drag.enabled = true;
        }
    }

    public void SetPos()
    {
        UIDraggablePanel drag = gameObject.GetComponent<UIDraggablePanel>();
        drag.SetDragAmount(0f, mDefaultPos, false);
    }

    public void Show()
    {

    }

    public void Hide()
    {

    }

    public void UpdateList()
    {
        
    }
}
