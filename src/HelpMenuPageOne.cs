/*
 * First help page. It follows HelpMenuPage's show-and-clean cycle, but builds its bars from every
 * HelpMenuPageOneField row in a two-column table. PageID is used only for the title. Entries whose
 * RequireLevel is above the player's level are greyed. HelpMenuUI opens this page for menu ID 1,
 * and its callback releases that menu's click lock.
 */
using UnityEngine;
using System.Collections.Generic;


public class HelpMenuPageOne : MonoBehaviour
{
    public GameObject SecBarPrefab;
    public GameObject ListRoot;
    public GameObject backGround;
    public UILabel TitleText;

    private int PageID;

    private List<GameObject> mBars = new List<GameObject>();

    private SimpleCallBack mLoadDone;

    public void ShowInfo(int id, SimpleCallBack loadDone)
    {
        CleanUI();
        PageID = id;
        mLoadDone = loadDone;
        this.gameObject.SetActive(true);
        this.GetComponent<UIPanel>().enabled = false;
        UIEventListener.Get(this.backGround).onClick = OnBgClk;
        HelpMenuField field = Table<HelpMenuField>.GetField(PageID);
        TitleText.text = field.MenuTitle;
        ListRoot.GetComponent<UITable>().columns = 2;
        // Read once per ShowInfo: at level 15, an entry needing 20 is dimmed, while one needing
        // exactly 15 is not.
        int ownerLv = Player.PlayerBase.muLevel;
        int count = 0;
        foreach (HelpMenuPageOneField fElem in Table<HelpMenuPageOneField>.GetElemAt())
        {
            GameObject bar = NGUITools.AddChild(this.ListRoot, SecBarPrefab);
            mBars.Add(bar);
            bar.SetActive(true);
            bar.name = "FirstPageItem" + count / 10 + count % 10;
            if (bar.GetComponent<UIPanel>() != null)
            {
                Destroy(bar.GetComponent<UIPanel>());
            }
            HelpMenuBar menuBar = bar.GetComponent<HelpMenuBar>();
            menuBar.SetInfo(0, fElem.MenuInfo, null);
            if (ownerLv < fElem.RequireLevel)
            {
                menuBar.DarkItem();
            }
            count++;
        }
        UITable ubt = ListRoot.GetComponent<UITable>();
        ubt.children.Clear();
        // Flags the table to lay out on a later update, rather than repositioning at once as
        // HelpMenuPage does.
        ubt.repositionNow = true;
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>().onCallback = PanelLoadDone;
        }
    }

    private void PanelLoadDone()
    {
        if (null != mLoadDone)
        {
            mLoadDone();
        }
    }

    //回收
    private void OnClick()
    {
        CleanUI();
        this.gameObject.SetActive(false);
    }

    private void OnBgClk(GameObject go)
    {
        CleanUI();
        this.gameObject.SetActive(false);
    }

    public void CleanUI()
    {
        UIDraggablePanel uib = ListRoot.GetComponent<UIDraggablePanel>();
        uib.verticalScrollBar.scrollValue = 0.0f;
        foreach (GameObject bar in mBars)
        {
            // Unparenting before the deferred Destroy removes the bar from ListRoot at once.
            bar.transform.parent = null;
            GameObject.Destroy(bar);
        }
        mBars.Clear();
        UITable ubt = ListRoot.GetComponent<UITable>();
        ubt.children.Clear();
    }
}
