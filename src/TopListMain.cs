/*
 * Shows the arena ranking list in pages of 20 rows, backed by 100 pooled slots made in Start. The
 * rows come from ArenaOpeate.TopList: this view requests a page, and FlushTopList, through the
 * static instance set in Awake, redraws the rows. Dragging to the bottom requests the next page,
 * up to page 4.
 */
using UnityEngine;

public class TopListMain: MonoBehaviour
{
	public GameObject ExitBtn;

	public GameObject TempListObj;
	public GameObject Template;

	private byte mPage;

	private static TopListMain mInstance = null;

	public UIScrollBar Scroll;

    public int spacing = 100;
	public int MaxLine = 9;

	System.Collections.Generic.List<GameObject> mObjList = new System.Collections.Generic.List<GameObject>();

	void Awake()
	{
		mInstance = this;
		mObjList.Clear();
	}

	// Use this for initialization
	void Start()
	{
		UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;

		InitListObj();

		FlushTopUI();

		Player.SendMessage(new CSReqTopList(){CRC=ArenaOpeate.GetCRC(0),Page =mPage}, Player.GameSession);
	}


	public void InitListObj()
	{
		// The 100 slots match the page cap in OnDragFinished: pages 0 to 4 with 20 rows each.
		for (int nIndex = 0; nIndex < 100; nIndex++ )
		{
			GameObject NewObj = NGUITools.AddChild(TempListObj, Template);
			mObjList.Add(NewObj);
		}
		TempListObj.GetComponent<UIDraggablePanel>().ResetPosition();
		TempListObj.GetComponent<UIDraggablePanel>().onDragFinished = OnDragFinished;
	}

	void OnClickExitBtn(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.TopListUIDir);
	}

    /// <summary>
    /// 刷榜列表界面
    /// </summary>
	void FlushTopUI()
	{
		for (int nIndex = 0; nIndex < mObjList.Count; nIndex++)
		{
            // The rows shown are the first min(TopList.Count, (mPage+1)*20), each one spacing
            // lower; with spacing 100, index 3 sits at y -290.
            int tempMaxLine = (mPage + 1) * 20;

            if (nIndex < ArenaOpeate.TopList.Count && nIndex < tempMaxLine)
            {
                GameObject FirstObj = mObjList[nIndex];

                FirstObj.SetActive(true);
                Transform Pos = FirstObj.transform;
                Pos.localPosition = new Vector3(0f, 10 + nIndex * -spacing, Template.transform.localPosition.z);

                FirstObj.GetComponent<TopListSlot>().Init(nIndex);
            }
            else
            {
			    mObjList[nIndex].SetActive(false);
            }
		}

		// With fewer than MaxLine entries, a zero vertical scale keeps the panel from being
		// dragged vertically.
		if (ArenaOpeate.TopList.Count < MaxLine)
		{
			TempListObj.GetComponent<UIDraggablePanel>().scale.y = 0;
		}
		else
		{
			TempListObj.GetComponent<UIDraggablePanel>().scale.y = 1;
		}
	}

	void OnDragFinished()
	{
		if (Scroll.scrollValue != 1.0f)
		{
			return;
		}

		// A page that is not full means there is no more data: page 0 with 15 entries stops here,
		// while page 0 with 20 entries asks for page 1.
		if ( (mPage + 1)*20 > ArenaOpeate.TopList.Count)//已经是最后一页了
		{
			return;
		}
		if (mPage >= 4 )
		{
            return;
		}
		mPage ++;
		Player.SendMessage(new CSReqTopList(){CRC=ArenaOpeate.GetCRC(mPage),Page =mPage}, Player.GameSession);
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0, false, WaitUpdateType.Normal);
	}

	public static void FlushTopList()
	{
		if (null != mInstance)
		{
			mInstance.FlushTopUI();
		}
	}

	/// <summary>
	/// Returns 0 when no list view exists.
	/// </summary>
	public static int GetCurPage()
	{
		if (null != mInstance)
		{
			return mInstance.mPage;
		}
		else
		{
			return 0;
		}
	}
}
