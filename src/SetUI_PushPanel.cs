/*
 * Scrollable list of push notification switches: one row per registered server toggle, then two
 * device push rows, each set up through SetUI_PushPanel_Item. Start builds the list once and shows
 * the scroll arrows when it holds more rows than maxItemCount.
 */
using UnityEngine;

public class SetUI_PushPanel : MonoBehaviour {

    public GameObject panel;
    public GameObject template;

    public GameObject objUpImg;
    public GameObject objDownImg;
    private int mCurColum;

    [SerializeField]
    private int maxItemCount = 7;

    //Jpush单推送：飘字，站内，体力，好友，战斗
    public STRDIC_TYPE[] JPushStrDic;

	// Use this for initialization
	void Start () {
        panel.GetComponent<UIDraggablePanel>().verticalScrollBar.onChange += RefreshScrollBtn;
        RefreshUI();
	}

    void RefreshUI() {
        mCurColum = 0;
        var regdic =  SettingMgr.GetRegisterSvrToggle();
        foreach (var item in regdic)
        {
            GameObject newgo = NGUITools.AddChild(panel, template);

            // All rows start at the template position, and UITable repositions them after the
            // loop.
            newgo.transform.localPosition = template.transform.localPosition;
            newgo.SetActive(true);
            newgo.GetComponent<SetUI_PushPanel_Item>().SetInfo(item.Key, item.Value);
            mCurColum++;
        }

        for (int i = 2; i < 4 ; i++) //屏蔽排行榜推送
        {
            GameObject newgo = NGUITools.AddChild(panel, template);

            newgo.transform.localPosition = template.transform.localPosition;
            newgo.SetActive(true);
            // Uses JPushStrDic entries 1 and 2 with push tags 2 and 3, so the array needs at least
            // three entries.
            newgo.GetComponent<SetUI_PushPanel_Item>().SetInfo((int)JPushStrDic[i-1], i, true);
            mCurColum++;
        }

        panel.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        panel.GetComponent<UITable>().repositionNow = true;

    }

    void RefreshScrollBtn(UIScrollBar sb){
        // With maxItemCount or fewer rows (7 by default) the arrows are left as they are.
        if (mCurColum <= maxItemCount)
        {
            return;
        }
        objDownImg.SetActive(true);
        objUpImg.SetActive(true);
        if (sb.scrollValue <= 0.0001f)
        {
        }
        if (sb.scrollValue >= 0.9999f)
        {
        }
    }
}
