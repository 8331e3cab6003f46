/*
 * Main help menu. Start builds one HelpMenuBar per HelpMenuField row in a two-row table and wires
 * the arrows to the scroll bar. Start also holds the input listener, which OnDestroy recovers.
 * Clicking a bar opens PageOne for ID 1 and MenuPage for any other ID. mPageClickLock blocks
 * further opens until that page's load callback fires.
 */
using UnityEngine;

///<summary>设置介绍界面主界面
public class HelpMenuUI : MonoBehaviour
{
    public GameObject ListRoot;
    public GameObject MenuPrefab;
    public HelpMenuPage MenuPage;
    public HelpMenuPageOne PageOne;
    public GameObject LeftArr; // 左箭头
    public GameObject RightArr;// 右箭头
    private bool mPageClickLock = false;

    // 滑动第11个关卡进度解锁
    public int SlideCount = 10;

    private void Start()
    {
        InitMenu();
        GameInputEx.HoldListener();
    }

    public void InitMenu()
    {
        foreach (HelpMenuField elem in Table<HelpMenuField>.GetElemAt())
        {
            GameObject bar = NGUITools.AddChild(this.ListRoot, MenuPrefab);
            bar.SetActive(true);
            // Odd IDs get prefix 0 and even IDs 100, then the tens and ones digits: ID 3 gives
            // "HelpMenuContent003" and ID 4 "HelpMenuContent10004".
            bar.name = "HelpMenuContent" + (elem.ID - 1) % 2 * 100 + elem.ID / 10 + elem.ID % 10;
            if (bar.GetComponent<UIPanel>() != null)
            {
                Destroy(bar.GetComponent<UIPanel>());
            }
            HelpMenuBar menu = bar.GetComponent<HelpMenuBar>();
            menu.SetInfo(elem.ID, elem.MenuTitle, elem.MenuDesc, string.Empty, string.Empty, OnMenuBarClick);
        }
        UITable uit = ListRoot.GetComponent<UITable>();
        uit.children.Clear();
        // Column count is half the rows, rounded up: 7 entries give 4 columns, so the table fills
        // two rows.
        uit.columns = (Table<HelpMenuField>.GetCount() + 1) / 2;
        uit.repositionNow = true;
        UIDraggablePanel uid = ListRoot.GetComponent<UIDraggablePanel>();

        // Dragging is enabled only when LvUpAwardField has at least SlideCount rows, 10 by
        // default.
        if (Table<LvUpAwardField>.GetCount() < SlideCount)
        {
            uid.enabled = false;
        }
        else
        {
            uid.enabled = true;
        }
        uid.horizontalScrollBar.onChange = OnScroll;

        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    private void OnMenuBarClick(int param)
    {
        ShowMenuPage(param);
    }

    private void OnClose(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.HelpUI);
    }

    private void OnDestroy()
    {
        GameInputEx.RecoverListener();
    }

    private void ShowMenuPage(int param)
    {
        if (mPageClickLock)
        {
            return;
        }
        // Set before ShowInfo; only PageLoadDone, passed as the page's callback, releases it.
        mPageClickLock = true;
        if (param == 1)
        {
            this.PageOne.ShowInfo(param, PageLoadDone);
        }
        else
        {
            this.MenuPage.ShowInfo(param, PageLoadDone);
        }
    }

    private void PageLoadDone()
    {
        mPageClickLock = false;
    }

    ///<summary>滑动页面
    private void OnScroll(UIScrollBar sb)
    {
        // Arrows hide near the ends: at 0.1 or below the left one hides, at 0.9 or above the right
        // one hides, and at 0.5 both show.
        if (sb.scrollValue <= 0.1f)
        {
            LeftArr.SetActive(false);
        }
        else
        {
            LeftArr.SetActive(true);
        }
        if (sb.scrollValue >= 0.9f)
        {
            RightArr.SetActive(false);
        }
        else
        {
            RightArr.SetActive(true);
        }
    }
}
