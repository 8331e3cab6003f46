/*
 * Shows up and down indicator objects on a scrolling NGUI table only when its content is larger
 * than the panel's clip area, and hides each one when the scroll bar sits at that end. Start picks
 * the horizontal or vertical scroll bar from the drag panel's scale, then subscribes to scroll
 * changes and to table repositions. ForceRefresh recomputes overflow from the bounds of the active
 * children, and Refresh then sets the two flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragFlagUIScript : MonoBehaviour
{
    public GameObject objFlagUp;
    public GameObject objFlagDown;
    
	void Start()
    {
        objFlagUp.SetActive(mbNeedFlag);
        objFlagDown.SetActive(mbNeedFlag);
        mPanel = gameObject.GetComponent<UIPanel>();
        mTable = gameObject.GetComponent<UITable>();
        mTable.onReposition += OnReposition;

        mDragPanel = gameObject.GetComponent<UIDraggablePanel>();

        if (!Approximately(mDragPanel.scale.x, 0.0f))
        {
            mScrollBar = mDragPanel.horizontalScrollBar;
        }

        // If both axes have a nonzero scale, this check runs second, so the vertical scroll bar is
        // the one used.
        if (!Approximately(mDragPanel.scale.y, 0.0f))
        {
            mScrollBar = mDragPanel.verticalScrollBar;
        }
        mScrollBar.onChange += OnScrollBarChange;

        ForceRefresh();
    }

    public void ForceRefresh()
    {
        CalcFlagState();
        Refresh();
    }

    private void CalcFlagState()
    {
        Transform myTrans = this.transform;

        // Only active children are measured, so hidden rows don't count toward overflow.
        mChildren.Clear();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform ts = myTrans.GetChild(i);
            if (ts && ts.gameObject && NGUITools.GetActive(ts.gameObject)) mChildren.Add(ts);
        }

        Vector2 sumScale = new Vector2();
        sumScale.x = 0;
        sumScale.y = 0;

        int columnNum = mTable.columns;
        int number = 0;
        foreach (var item in mChildren)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(item);
            Vector3 localScale = item.localScale;
            // Each child's bounds are scaled by its own local scale. Example with columns 3 and 7
            // children: width adds children 0 to 2, and height adds children 0, 3 and 6, one per
            // row.
            b.min = Vector3.Scale(b.min, localScale);
            b.max = Vector3.Scale(b.max, localScale);

            // Width is summed only over the first row (the first columnNum children). Height is
            // summed once per row, using each row's first child. A columns value of 0 puts every
            // child on a single row.
            if (columnNum <= 0 || number < columnNum)
            {
                sumScale.x += b.size.x;
            }

            if (columnNum <= 0 ? number == 0 : number % columnNum == 0)
            {
                sumScale.y += b.size.y;
            }

            ++number;
        }

        // clipRange.z and w are the clip width and height, and the flag is set when the content is
        // larger. If neither scale is nonzero, mbNeedFlag keeps its previous value.
        if (!Approximately(mDragPanel.scale.x, 0.0f))
        {
            mbNeedFlag = (mPanel.clipRange.z < sumScale.x);            
            return;
        }

        if (!Approximately(mDragPanel.scale.y, 0.0f))
        {
            mbNeedFlag = (mPanel.clipRange.w < sumScale.y);
            return;
        }
    }

    private bool Approximately(float a, float b)
    {
        return Mathf.Abs(a - b) < 0.001;
    }

    private void Refresh()
    {
        if (!mbNeedFlag)
        {
            objFlagUp.SetActive(false);
            objFlagDown.SetActive(false);
            return;
        }
        // The up flag hides at scroll value 0 and the down flag at 1, the two ends of the range.
        objFlagUp.SetActive(!Approximately(mScrollBar.scrollValue, 0.0f));
        objFlagDown.SetActive(!Approximately(mScrollBar.scrollValue, 1.0f));
    }

    void OnScrollBarChange(UIScrollBar sb)
    {
        Refresh();
    }

    void OnReposition()
    {
        ForceRefresh();
    }

    private UIScrollBar                        mScrollBar;
    private UIDraggablePanel                   mDragPanel;
    private UITable                            mTable;
    private UIPanel                            mPanel;
    private bool                               mbNeedFlag = false;
    private List<Transform>                    mChildren = new List<Transform>();
}
