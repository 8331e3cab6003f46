/*
 * Window that lists growth tips from the StrongerField table. Flush builds one tile per titled tip
 * of the nearest table level at or below the player's level and arranges the tiles in a grid. It
 * then fills the next-level labels from the first table level above that. Four tab buttons switch
 * among the strong, help, commander-help and equip-help pages, and the active tab's button is
 * disabled. Until the PanelLoader on Strongpage calls back, mbLoadSucc stays false and every tab
 * and close click is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrongerMainUI : MonoBehaviour
{
    public UnityEngine.GameObject parentObj;
    public UnityEngine.GameObject Template;
    public UnityEngine.GameObject ExitBtn;                          //退出按钮
    public UnityEngine.GameObject ClostBtn;
    /// <summary>
    /// Cell width and height of the tile grid in local units. Columns sets the number of tiles per
    /// row.
    /// </summary>
    public int With = 100;
    public int Hight = 100;
    public int Columns = 2;
    public int MaxCount = 4;                            //max cout
    public UILabel[] NextTips;
    public UnityEngine.GameObject NextTipRoot;
    public UnityEngine.GameObject NotTipsObj;
    public UnityEngine.GameObject NextNotTipObj;
    public UILabel NextTipTitle;
    public int padding;

    public UnityEngine.GameObject DetailHelpBtn;
    public UnityEngine.GameObject StrongpageBtn;                    //变强       
    public UnityEngine.GameObject Strongpage;
    public UnityEngine.GameObject Helppage;                         //帮助信息

    public UnityEngine.GameObject CommaderHlepBtn;
    public UnityEngine.GameObject CommanderHlepObj;

    public UnityEngine.GameObject EquipHelpBtn;
    public UnityEngine.GameObject EquipHelpObj;

    private List<GameObject> mObjList = new List<GameObject>();

    /// <summary>
    /// Starts true so Start can select the strong page. Flush sets it false until LoadSucc runs.
    /// </summary>
    private bool mbLoadSucc = true;

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(ClostBtn).onClick = this.ExitBtnOnClick;
        UIEventListener.Get(ExitBtn).onClick = this.ExitBtnOnClick;
        UIEventListener.Get(DetailHelpBtn).onClick = this.DetailBtnOnClick;

        UIEventListener.Get(StrongpageBtn).onClick = this.OnClickStrongpageBtn;
        UIEventListener.Get(CommaderHlepBtn).onClick = this.OnClicCommaderHlepBtn;
        UIEventListener.Get(EquipHelpBtn).onClick = this.OnClicEquipHelpBtn;

        // Runs before Flush, while mbLoadSucc is still true, so the default tab is selected.
        OnClickStrongpageBtn(StrongpageBtn);


        Flush();
	}

    void Flush()
    {
        int nLv = (int)Player.PlayerBase.muLevel;

        //生成资质主模块
        int nCountOfFirst = 0;
        int nCOuntofnext = 0;
        bool bHaveFirst = false;
        bool bHaveNext = false;

        // Walks down from the player's level to the first level that has a row and stops there.
        // For example, level 12 with rows at 10 and 15 shows level 10.
        for (int i = nLv; i > 0; i--)
        {
            if (Table<StrongerField>.IsHaveField(i))
            {
                StrongerField field = Table<StrongerField>.GetField(i);
                foreach (StrongerField.StrongerInfo Info in field.InfoList)
                {
                    // Any entry counts as present, even one with an empty title that gets no tile.
                    bHaveFirst = true;
                    //每个等级有可能有几个不同的模块  相应的资质未满足
                    if (Info.mTitle == string.Empty)
                        continue;

                    GameObject obj = NGUITools.AddChild(parentObj, Template);
                    obj.SetActive(true);
                    obj.GetComponent<StrongerTemplate>().Init(nCountOfFirst,Info);
                    mObjList.Add(obj);
                    nCountOfFirst++;
                }
                break;
            }
        }

       
        // Looks upward for the next level with a row, stopping before 60. At most NextTips.Length
        // titles are shown, and the heading is formatted with that level.
        for (int i = nLv + 1; i < 60; i++)
        {
            if (Table<StrongerField>.IsHaveField(i))
            {
                bHaveNext = true;
                StrongerField field = Table<StrongerField>.GetField(i);
                foreach (StrongerField.StrongerInfo Info in field.InfoList)
                {
                    if (Info.mTitle == string.Empty)
                        continue;

                    if (nCOuntofnext >= NextTips.Length)
                        break;
                    NextTips[nCOuntofnext].gameObject.SetActive(true);
                    NextTips[nCOuntofnext].text = Info.mTitle;
                    nCOuntofnext++;
                }
                string strlable = StrDicField.GetStr(STRDIC_TYPE.StrongerNextTip);
                strlable = string.Format(strlable, i);
                NextTipTitle.text = strlable;
                break;
            }
        }

        ResetPostion();

        // With no entries, the empty-state object replaces the list. The next-level area works the
        // same way.
        if (!bHaveFirst)
        {
            NotTipsObj.SetActive(true);
            parentObj.SetActive(false);
        }

        if (!bHaveNext)
        {
            NextNotTipObj.SetActive(true);
            NextTipRoot.SetActive(false);
        }

        // Reuses or adds the PanelLoader, then waits for its callback before clicks are accepted.
        PanelLoader pl = Strongpage.GetComponent<PanelLoader>();
        if (null == pl)
        {
            pl = Strongpage.AddComponent<PanelLoader>();
        }

        pl.onCallback = LoadSucc;
        mbLoadSucc = false;
        
    }

    private void ExitBtnOnClick(GameObject to)
    {
        if (!mbLoadSucc)
        {
            return;
        }

        UIMgr.GetInstence().HideUI(PathConfig.StrongerUIPath);
    }
    private void DetailBtnOnClick(GameObject go)
    {
        if (!mbLoadSucc)
        {
            return;
        }

        DetailHelpBtn.GetComponent<UIImageButton>().Enable(false);
        StrongpageBtn.GetComponent<UIImageButton>().Enable(true);
        CommaderHlepBtn.GetComponent<UIImageButton>().Enable(true);
        EquipHelpBtn.GetComponent<UIImageButton>().Enable(true);

        Helppage.SetActive(true);
        Strongpage.SetActive(false);
        CommanderHlepObj.SetActive(false);
        EquipHelpObj.SetActive(false);
    }

    void OnEnable()
    {
        // Input is held while the window is open and restored when it closes.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    private void ResetPostion()
    {
        int nCount = mObjList.Count;

        for (int i = 0; i < nCount; ++i)
        {
            Transform t = mObjList[i].transform;
            // Places tiles row by row from the top-left, each centred in its cell. For example,
            // with Columns 2, With and Hight 100 and padding 10, tile 3 lands at (160, -160).
            t.localPosition = new Vector3(padding + (i % Columns + 0.5f) * With , -padding - (i / Columns + 0.5f) * Hight, 0.0f);         
        }
    }

    void OnClickStrongpageBtn(GameObject go)
    {
        if (!mbLoadSucc)
        {
            return;
        }

        DetailHelpBtn.GetComponent<UIImageButton>().Enable(true);
        StrongpageBtn.GetComponent<UIImageButton>().Enable(false);
        CommaderHlepBtn.GetComponent<UIImageButton>().Enable(true);
        EquipHelpBtn.GetComponent<UIImageButton>().Enable(true);

        Helppage.SetActive(false);
        Strongpage.SetActive(true);
        CommanderHlepObj.SetActive(false);
        EquipHelpObj.SetActive(false);
    }

    void OnClicCommaderHlepBtn(GameObject obj)
    {
        if (!mbLoadSucc)
        {
            return;
        }

        DetailHelpBtn.GetComponent<UIImageButton>().Enable(true);
        StrongpageBtn.GetComponent<UIImageButton>().Enable(true);
        CommaderHlepBtn.GetComponent<UIImageButton>().Enable(false);
        EquipHelpBtn.GetComponent<UIImageButton>().Enable(true);

        Helppage.SetActive(false);
        Strongpage.SetActive(false);
        CommanderHlepObj.SetActive(true);
        EquipHelpObj.SetActive(false);
    }

    void OnClicEquipHelpBtn(GameObject obj)
    {
        if (!mbLoadSucc)
        {
            return;
        }

        DetailHelpBtn.GetComponent<UIImageButton>().Enable(true);
        StrongpageBtn.GetComponent<UIImageButton>().Enable(true);
        CommaderHlepBtn.GetComponent<UIImageButton>().Enable(true);
        EquipHelpBtn.GetComponent<UIImageButton>().Enable(false);

        Helppage.SetActive(false);
        Strongpage.SetActive(false);
        CommanderHlepObj.SetActive(false);
        EquipHelpObj.SetActive(true);
    }

    /// <summary>
    /// PanelLoader callback that opens the click gate.
    /// </summary>
    void LoadSucc()
    {
        SetLoadSucc(true);
    }
    public void SetLoadSucc(bool bLoad)
    {
        mbLoadSucc = bLoad;
    }
}
