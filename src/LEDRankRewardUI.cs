/*
 * Builds the rank reward list, with one cloned row per reward table entry in a single-column
 * table, and blocks the close button until the panel finishes loading.
 */
using UnityEngine;

public class LEDRankRewardUI : MonoBehaviour
{
    public GameObject mItem;
    public GameObject mParent;
    public GameObject mCloseBtn;
    bool bLoadSucc = true;
    void Start()
    {
        UIEventListener.Get(mCloseBtn).onClick = OnClickHide;
        Init();
    }
    void OnClickHide(GameObject obj)
    {
        if (bLoadSucc == false)
        {
            return;
        }
        UIMgr.GetInstence().HideUI(PathConfig.EveryDayLotteryRankUI);
    }
    void Init()
    {
        foreach (EveryDayLotteryRankRewardField tab in Table<EveryDayLotteryRankRewardField>.GetElemAt())
        {
            GameObject obj = NGUITools.AddChild(mParent, mItem);
            obj.SetActive(true);
            obj.GetComponent<LEDRankRewardItemUI>().Init(tab);
        }
        mParent.GetComponent<UITable>().repositionNow = true;
        // One column stacks the rows vertically, and repositionNow makes the table lay them out.
        mParent.GetComponent<UITable>().columns=1;
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        // Closing is refused from here until the PanelLoader callback sets bLoadSucc back to true.
        bLoadSucc = false;
        gameObject.GetComponent<PanelLoader>().onCallback = LoadCallBack;
    }
    void LoadCallBack()
    {
        bLoadSucc = true;
    }
}
