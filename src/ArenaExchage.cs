/*
 * Runs the arena exchange shop. Awake binds five level-page buttons and the exit button. Start
 * makes MaxEquipCount slot copies once and opens the level-20 page. A page click re-enables the
 * previous page button, fills the slots with table rows whose level range covers the page level,
 * hides the unused slots, updates the score and disables the chosen button to mark it. The first
 * fill adds a PanelLoader, and page clicks are ignored until its callback sets mIsLoadFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaExchage : MonoBehaviour
{
    public GameObject Lv20Btn;
    public GameObject Lv30Btn;
    public GameObject Lv40Btn;
    public GameObject Lv50Btn;
    public GameObject Lv60Btn;
    public UILabel ScoreText;
    public GameObject ExitBtn;
    public GameObject EquipListObj;
    public GameObject EquipTemplate;
    /// <summary>
    /// Number of slot copies made in Start; FlshEquip fills one slot per matching row, so a page
    /// needs no more matching rows than this.
    /// </summary>
    public int MaxEquipCount = 6;
    public UITable uitable;

    private GameObject mLastClickBtn = null;
    /// <summary>
    /// Set false while the first PanelLoader runs and true again in onCallback; OnClickPageBtn
    /// returns at once while it is false.
    /// </summary>
    private bool mIsLoadFinish = true;
    private List<GameObject> mEquipObjList = new List<GameObject>();

    void Awake()
    {
        UIEventListener.Get(Lv20Btn).onClick = OnClickPageBtn;
        UIEventListener.Get(Lv30Btn).onClick = OnClickPageBtn;
        UIEventListener.Get(Lv40Btn).onClick = OnClickPageBtn;
        UIEventListener.Get(Lv50Btn).onClick = OnClickPageBtn;
        UIEventListener.Get(Lv60Btn).onClick = OnClickPageBtn;
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;        
    }

    void Start()
    {
        for (int i = 0; i < MaxEquipCount; i++)
        {
            GameObject obj = NGUITools.AddChild(EquipListObj, EquipTemplate);
            mEquipObjList.Add(obj);
        }
            

        OnClickPageBtn(Lv20Btn);
    }

    void OnClick()
    {
        EquipToolTip.HideToolTip();
    }

    private void OnClickPageBtn(GameObject go)
    {
        if(!mIsLoadFinish)
        {
            return;
        }

        // The previous page button is re-enabled first; the chosen one is disabled at the end to
        // mark the current page.
        if(null != mLastClickBtn)
        {
            mLastClickBtn.GetComponent<UIImageButton>().Enable(true);
        }

        if(go == Lv20Btn)
        {
            mLastClickBtn = Lv20Btn;
            FlshEquip(20);
        }
        else if(go == Lv30Btn)
        {
            mLastClickBtn = Lv30Btn;
            FlshEquip(30);
        }
        else if (go == Lv40Btn)
        {
            // When ActCloseTips returns false, the page is not switched, and mLastClickBtn and the
            // list stay as they were.
            if (!ServerActOpen.ActCloseTips(ServerActOpenType.SERVER_ACTOPEN_JJCSHOP40))
                return;
            mLastClickBtn = Lv40Btn;
            FlshEquip(40);
        }
        else if (go == Lv50Btn)
        {
            if (!ServerActOpen.ActCloseTips(ServerActOpenType.SERVER_ACTOPEN_JJCSHOP50))
                return;
            mLastClickBtn = Lv50Btn;
            FlshEquip(50);
        }
        else if (go == Lv60Btn)
        {
            if (!ServerActOpen.ActCloseTips(ServerActOpenType.SERVER_ACTOPEN_JJCSHOP60))
                return;
            mLastClickBtn = Lv60Btn;
            FlshEquip(60);
        }
        mLastClickBtn.GetComponent<UIImageButton>().Enable(false);
        EquipToolTip.HideToolTip();
    }

    private void OnClickExitBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ArenaExchageEquipUI);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    /**
     * 刷新装备列表
     */
    public void FlshEquip(int nLevel)
    {
        int nCount = 0;
        uitable.repositionNow = true;
        foreach (ArenaEquipExchangeField data in Table<ArenaEquipExchangeField>.GetElemAt())
        {
            // The range check is inclusive: page 30 shows a row spanning 25–35 and also one
            // spanning 30–40, but not one spanning 31–40.
            if (nLevel < data.mBeginLv || nLevel > data.mEndLv)
            {
                continue;
            }

            mEquipObjList[nCount].SetActive(true);

            // Rows of type 1 are shown as equipment by their id cast to uint; every other type is
            // shown as an item.
            if (data.mType == 1)
                mEquipObjList[nCount].GetComponent<ExchangeEquipSlot>().InitEquip((uint)data.mID);
            else
                mEquipObjList[nCount].GetComponent<ExchangeEquipSlot>().InitItem(data.mID);

            nCount++;
        }

        // Continues from the count of filled slots and hides every remaining slot, so a shorter
        // page leaves no stale entries.
        for (; nCount < mEquipObjList.Count; nCount++)
        {
            mEquipObjList[nCount].SetActive(false);
        }

        FlushScore();     
        uitable.Reposition();

        // Only the first fill adds a PanelLoader, so only that fill blocks page clicks until the
        // callback runs.
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            mIsLoadFinish = false;
            PanelLoader panelLoader = gameObject.AddComponent<PanelLoader>();
            panelLoader.onCallback = onCallback;
        }
    }

    public void FlushScore()
    {
        string strReport = StrDicField.GetStr(STRDIC_TYPE.CurArenaPoint);
        // The localized template receives the player's current arena score as its argument.
        ScoreText.text = string.Format(strReport, Player.PlayerBase.mArenaScore);
    }

    private void onCallback()
    {
        mIsLoadFinish = true;
    }
}
