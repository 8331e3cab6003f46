/*
 * Shows the condition panel for one star and runs either its first exploration or a resource
 * investigation. Show caches the star ID, whether the star is opened, and the tools it needs in
 * mNeedTool; EnsureResearch then acts on that cached state. The close and ensure components
 * forward clicks on their own objects to the main panel. An investigation is sent only when
 * research count remains and every needed tool is held in full, and the tools are deducted before
 * the message goes out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StarRsConditionUIClose : MonoBehaviour
{
    public GameObject mMainUI;

    /// <summary>
    /// Forwards a click on this object to Close on the linked main panel; does nothing if no panel
    /// is linked.
    /// </summary>
    private void OnClick()
    {
        if (null == mMainUI)
        {
            return;
        }

        StarRsConditionUIMain main = mMainUI.GetComponent<StarRsConditionUIMain>();
        main.Close();
    }
}

public class StarRsConditionUIEnsure : MonoBehaviour
{
    public GameObject mMainUI;

    /// <summary>
    /// Forwards a click on this object to EnsureResearch on the linked main panel.
    /// </summary>
    private void OnClick()
    {
        if (null == this.mMainUI)
        {
            return;
        }

        StarRsConditionUIMain main = this.mMainUI.GetComponent<StarRsConditionUIMain>();
        main.EnsureResearch();
    }
}

public class StarRsConditionUIMain : MonoBehaviour
{
    public UILabel uiStarName;
    public UILabel uiStarInfo;
    public UISprite uiStarPic;
    public UIModelLoader modelScript;
    public GameObject uiEnsure;
    public GameObject uiResearchIngMain;

    /// <summary>
    /// 首次探索
    /// </summary>
    public GameObject uiFirstTimeExplore;
    /// <summary>
    /// 探索UI
    /// </summary>
    public GameObject uiResearch;

    public GameObject uiCanRsState;
    public GameObject uiCanotRsState;
    
    public int ExplainID;

    public GameObject uiExplainBtn;

    public List<GameObject> uiConditionTool = new List<GameObject>();
    public List<GameObject> uiConditionCount = new List<GameObject>();

    //---------------------------
    private uint mStarID;
    /// <summary>
    /// Cached by Show and read by EnsureResearch to choose between first exploration and
    /// investigation.
    /// </summary>
    private bool mbStarOpen;
    /// <summary>
    /// Model loaded for the star preview; destroyed in OnDisable.
    /// </summary>
    private GameObject mShipRtt;

    /// <summary>
    /// Maps tool ID to total needed count; rebuilt by each Show for opened stars.
    /// </summary>
    private Dictionary<uint , uint> mNeedTool = new Dictionary<uint , uint>();

    void Start()
    {
        // Uses += so any click handlers already on the button are kept.
        UIEventListener.Get(uiExplainBtn).onClick += OnClkExplain;
    }

    private void OnClkExplain(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, new object[] { this.ExplainID });
    }

    public void Show(uint nStarID)
    {
        // All tool slots are hidden and mNeedTool cleared before filling, so a star needing fewer
        // tools shows no slots left over from the previous star.
        this.gameObject.SetActive(true);

        this.mStarID = nStarID;
        PlayerInterface.InitSearchStar();

        // 需要的道具
        foreach (GameObject g in uiConditionTool)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in uiConditionCount)
        {
            g.SetActive(false);
        }
        this.mNeedTool.Clear();

        // 当前星系的需要道具数量
        StarReSearchField starReser = Table<StarReSearchField>.GetField(nStarID);

        // 星系信息
        MapDeployField mapStar = Table<MapDeployField>.GetField(nStarID);
        uiStarName.text = mapStar.DeployName;
        uiStarInfo.text = GameTool.CharFeedLine(mapStar.DeployDes, 20); 

        // 星系模型
        GameObject star = SpaceFlight.GetDeployObject(nStarID);
        // The model is shown only when the star's deploy object exists and has a non-empty
        // bundleDir.
        if (star)
        {
            SpaceObj starObj = star.GetComponent<SpaceObj>();
            if (starObj && false == string.IsNullOrEmpty(starObj.bundleDir))
            {
                modelScript.gameObject.SetActive(true);
                modelScript.SetUIModelPath(starObj.bundleDir);
                modelScript.LoadFinish = LoadFinish;
            }
        }

        // 是否已探明的排序
        mbStarOpen = PlayerInterface.IsStarOpen(nStarID);
        // Unopened stars return here, so no tool slots are filled and mNeedTool stays empty.
        if (!mbStarOpen)
        {
            uiCanRsState.SetActive(false);
            uiCanotRsState.SetActive(false);

            uiFirstTimeExplore.SetActive(true);
            uiResearch.SetActive(false);
            return;
        }

        uiFirstTimeExplore.SetActive(false);
        uiResearch.SetActive(true);

        // 能否调查
        if (0 >= PlayerInterface.GetStarResearchCount(this.mStarID))
        {
            uiCanRsState.SetActive(false);
            uiCanotRsState.SetActive(true);
        }
        else
        {
            uiCanRsState.SetActive(true);
            uiCanotRsState.SetActive(false);
        }

        // 调查需要道具
        int index = 0;
        // index counts only filled slots, so skipped entries leave no gaps. For example, entries
        // (MaxValue, 1), (7, 2), (9, 1) fill slot 0 with tool 7 showing X2, and slot 1 with tool 9
        // and no count label.
        foreach (KeyValuePair<uint, uint> pair in starReser.mResearchTool)
        {
            if (index >= uiConditionTool.Count || index >= uiConditionCount.Count)
            {
                break; // 超出了容量
            }

            uint nToolID = pair.Key;
            uint nNeedCount = pair.Value;

            if (uint.MaxValue == nToolID || 0 == nNeedCount) // 无格子
            {
                continue;
            }

            ItemField itemFiled = Table<ItemField>.GetField(nToolID);
            if (null == itemFiled)
            {
                Debug.LogError("Star Research Need Tool, No Exist In Item Table, ID=" + nToolID);
                continue;
            }

            uiConditionTool[index].SetActive(true);
            UISprite uiSprite = uiConditionTool[index].GetComponent<UISprite>();

            uiSprite.gameObject.AddComponent<SpriteLoader>();
            uiSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = itemFiled.mItemAltasName;
            uiSprite.gameObject.GetComponent<SpriteLoader>().spriteName = itemFiled.mImageName;
            uiSprite.gameObject.SetActive(true);

            if (nNeedCount > 1)
            {
                uiConditionCount[index].SetActive(true);
                UILabel uiLabel = uiConditionCount[index].GetComponent<UILabel>();
                uiLabel.text = "X" + nNeedCount;
            }

            // record
            if (this.mNeedTool.ContainsKey(nToolID))
            {
                this.mNeedTool[nToolID] += nNeedCount;
            }
            else
            {
                this.mNeedTool.Add(nToolID, nNeedCount);
            }

            index++;
        }

        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    // 关闭
    public void Close()
    {
        // Hides the dialog registered under SpaceFlight_ResArriveDlg; used both by the close
        // button and by the refusal paths of StarResearch.
        UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_ResArriveDlg);
    }

    public void EnsureResearch()
    {
        // uint.MaxValue is treated as no star chosen.
        if (mStarID == uint.MaxValue)
        {
            return;
        }

        // The panel is hidden before either path runs, so it also stays hidden when StarResearch
        // refuses the investigation.
        this.gameObject.SetActive(false);

        if (!mbStarOpen) // 首次探索
        {
            StarOpen();
        }
        else // 资源调查
        {
            PlayerInterface.InitSearchStar();
            StarResearch();
        }
    }

    private void StarOpen()
    {
        // Shows the progress panel, sends the open request, marks the star opened locally right
        // away and raises the explore event; no tools are checked or spent.
        StarRsIngUIMain ingUI = uiResearchIngMain.GetComponent<StarRsIngUIMain>();
        ingUI.Show(this.mStarID, true);

        CGStarResearch research = new CGStarResearch(); // 首次探索
        research.ClientTime = Player.GetCurServerTime();
        research.StarID = this.mStarID;
        research.OpType = research.mTypeOpen;
        Player.SendMessage(research, Player.GameSession);

        PlayerInterface.SetStarOpen(this.mStarID);

        Player.PlayerEvent(PLAYER_EVENT.EVENT_STAR_EXPLORE,(int)this.mStarID,1,1);
    }

    private void StarResearch()
    {
        // Research count and tools are both checked before anything is sent; on either failure a
        // tip is pushed and the dialog is closed.
        if (0 >= PlayerInterface.GetStarResearchCount(this.mStarID))  // 需要判断不然会发送
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRsTimesLimit).mStrContent;  //今天此地无法进行调查了
            CommonTip.PushMsg(str);
            this.Close();
            return;
        }

        bool bDisCount = DisCountTool();
        if (!bDisCount)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRsToolLimit).mStrContent;  //无足够扫描道具
            CommonTip.PushMsg(str);
            this.Close();
            return;
        }

        StarRsIngUIMain ingUI = uiResearchIngMain.GetComponent<StarRsIngUIMain>();
        ingUI.Show(this.mStarID, false);

        CGStarResearch research = new CGStarResearch();  // 资源调查
        research.ClientTime = Player.GetCurServerTime();
        research.StarID = this.mStarID;
        research.OpType = research.mTypeResearch;
        Player.SendMessage(research, Player.GameSession);

        PlayerInterface.ClearStarResearchCount(this.mStarID);

        Player.PlayerEvent(PLAYER_EVENT.EVENT_STAR_SURVEY, 11, 1, 1);

        // 声音
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sstar_Research;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    /// <summary>
    /// Checks every tool first and deducts only if all are held, so a shortage of any one tool
    /// leaves every count untouched; an empty mNeedTool returns true without changing anything.
    /// </summary>
    private bool DisCountTool() // 返回false道具不够
    {
        Dictionary<uint, uint> notEnoughTool = new Dictionary<uint, uint>(); // key<toolid> value<count>
        foreach (KeyValuePair<uint, uint> pair in this.mNeedTool)
        {
            uint nToolID = pair.Key;
            uint nNeedCount = pair.Value;

            int haveCount = ItemOperate.GetItemNumByItemId(nToolID);
            if (haveCount < nNeedCount)
            {
                notEnoughTool.Add(nToolID, nNeedCount);
            }
        }
        if (notEnoughTool.Count > 0)
        {
            return false;
        }

        foreach (KeyValuePair<uint, uint> pair in this.mNeedTool)
        {
            uint nToolID = pair.Key;
            uint nNeedCount = pair.Value;

            ItemOperate.ModifyItemNum(nToolID, nNeedCount); // 减少道具
        }
        return true;
    }

    void LoadFinish(GameObject go)
    {
        // Stored so OnDisable can destroy the loaded model.
        mShipRtt = go;
    }

    void OnDisable()
    {
        if (null != mShipRtt)
        {
            GameObject.Destroy(mShipRtt);
        }
    }
}
