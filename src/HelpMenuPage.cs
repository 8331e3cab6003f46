/*
 * Secondary help page. ShowInfo clears earlier bars, shows this object and looks up the
 * HelpMenuField by ID. It then spawns one HelpMenuBar per detail info in a single-column table.
 * mBars tracks the bars, so CleanUI can destroy them when the background is clicked or the page is
 * shown again. The stored loadDone callback runs when the PanelLoader calls back.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpMenuPage : MonoBehaviour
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
        ListRoot.GetComponent<UITable>().columns = 1;
        int count = 0;
        foreach (HelpMenuInfo info in field.DetailInfos)
        {
            GameObject bar = NGUITools.AddChild(this.ListRoot, SecBarPrefab);
            mBars.Add(bar);
            bar.SetActive(true);
            // Built from the tens and ones digits of count: 7 gives "Secondary07" and 123 gives
            // "Secondary123".
            bar.name = "Secondary" + count / 10 + count % 10;
            if (bar.GetComponent<UIPanel>() != null)
            {
                Destroy(bar.GetComponent<UIPanel>());
            }
            HelpMenuBar menuBar = bar.GetComponent<HelpMenuBar>();
            // ID 0 with a null callback, so clicking these bars does nothing.
            menuBar.SetInfo(0, info, null);
            count++;
        }
        UITable ubt = ListRoot.GetComponent<UITable>();
        ubt.children.Clear();
        ubt.Reposition();
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            // Only the first ShowInfo adds the loader. PanelLoadDone reads mLoadDone when called,
            // so the most recently stored callback is the one invoked.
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
            // Destroy takes effect at the end of the frame. Unparenting first removes the bar from
            // ListRoot at once, before the table is cleared.
            bar.transform.parent = null;
            GameObject.Destroy(bar);
        }
        mBars.Clear();
        UITable ubt = ListRoot.GetComponent<UITable>();
        ubt.children.Clear();
    }
}
