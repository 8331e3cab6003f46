/*
 * Drives a story chapter stage-map screen. It picks a current fuben (chapter): the normal one, or
 * the elite one, whose ID is the normal ID plus 1000. It builds one node per stage from the config
 * table, joins the nodes with lines, and tracks the selected stage so the enter button can open
 * the buff screen for it. Every chapter or mode change goes through Curtain.ShowCurtain; this
 * covers the arrows, background swipes, the quick-position list and the normal/elite toggles. The
 * curtain's OnCurtainShow clears selection state and calls RefreshUI, which rebuilds the nodes,
 * award state, arrows, reward icons and background. miFubenID is kept as the normal ID, and
 * GetCurFubenID adds 1000 while mbEliteFlag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryStageUI : MonoBehaviour {

    /// <summary>
    /// Normal (non-elite) fuben ID of the shown chapter; the elite variant is this value plus 1000,
    /// see GetCurFubenID.
    /// </summary>
    private int miFubenID = -1;
    /// <summary>
    /// Stage and transfer of the selected node, set by CallbackStage and reset to -1 by
    /// OnCurtainShow; -1 means nothing is selected.
    /// </summary>
    private int miStageID = -1;
    /// <summary>
    /// Map ID given as the third UI argument; RefreshDynUI preselects the matching node once and
    /// then sets this back to -1.
    /// </summary>
    private int miMapID = -1;
    private int miTransferID = -1;
    /// <summary>
    /// Neighbouring normal story fubens in table order, or -1 when there is none; filled by
    /// GetFubenSelState.
    /// </summary>
    private int miPreFubenID = -1;
    private int miNextFubenID = -1;

    public GameObject objBtnExit;
    public GameObject objBtnEnter;
    public GameObject objBtnBuyBuff;
    public GameObject objBtnInfo;
    public GameObject objBtnAward;

    public GameObject objImgLightLine;
    public GameObject objImgDarkLine;
    public GameObject objImgVernierX;
    public GameObject objImgVernierY;

    /// <summary>
    /// Nodes and lines created by RefreshDynUI, all destroyed at the start of the next rebuild.
    /// </summary>
    private List<GameObject> mListDynObj = new List<GameObject>();
    public float mfRadius = 30.0f;
    public float mfEliteBossScalefactor = 1.2f;
    public GameObject objTemplateNormal;
    public GameObject objTemplateBoss;
    public GameObject objTemplateElite;
    public GameObject objTemplateEliteBoss;
    public UILabel labelStart;
    public UIImageButton imgBtnAward;
    public TweenScale mTweenScript;
    public TweenScale mTweenScriptElite;

    public GameObject objFubenNormal;
    public GameObject objFubenElite;

    TweenPosition mTweenX;
    TweenPosition mTweenY;
    GameObject mSelObj;

    /// <summary>
    /// Original tint of the enter button; a locked stage shows the button with the red channel set
    /// to 0, and an open stage restores this colour.
    /// </summary>
    Color mClrEnter;
    UIImageButton mImgBtnEnter;
    UIImageButton mImgBtnBuyBuff;
    
    /// <summary>
    /// True while the elite variant is shown; GetCurFubenID, the node templates and the award tween
    /// all depend on it.
    /// </summary>
    private bool mbEliteFlag = false;

    public UISprite[] objAwardMoneyImg;
    public UILabel[] objAwardMoneyNum;


    public UIPopupList poplistQuickPos;

    public GameObject objPreHasAward;
    public GameObject panelInfo;
	public UILabel labelFubenName;
    public UISprite uiBackground;
    UIMgr.LoadOkCallBack mCallBackInfo = null;

    public UIImageButton objBtnPreFuben;
    public UIImageButton objBtnNextFuben;
    /// <summary>
    /// Horizontal swipe state: deltas are summed while the background is pressed and compared with
    /// miDragIgnoreDic on release.
    /// </summary>
    private Vector2 mVec2BgDragDelta = Vector2.zero;
    private bool mbDragBgFlag = false;
    [SerializeField] private int miDragIgnoreDic = 30;

    /// <summary>
    /// Fuben IDs parallel to poplistQuickPos.items, so index i of one matches index i of the other.
    /// </summary>
    List<int> miFubenIDList = new List<int>();
    private bool mbPopEliteFlag = false;
    void Awake()
    {
        poplistQuickPos.items.Clear();
        mImgBtnEnter = objBtnEnter.GetComponent<UIImageButton>();
        mImgBtnBuyBuff = objBtnBuyBuff.GetComponent<UIImageButton>();
        mClrEnter = mImgBtnEnter.target.color;
        // The enter button starts in its locked tint until CallbackStage selects an open stage.
        mImgBtnEnter.target.color = new Color(0, mClrEnter.g, mClrEnter.b, mClrEnter.a);
        // First UI argument is a fuben ID, possibly elite; a negative value opens at the chapter
        // of the newest story map reached.
        miFubenID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StoryStageUI, 0);

        if (miFubenID < 0)
        {
            int iMapID = FubenMgr.GetNewestStoryFubenMapID();
            int iFubenID, iStageID;
            FubenMgr.GetFubenIDAndStageIDByMapID(iMapID, out iFubenID, out iStageID);
            miFubenID = iFubenID;
        }
        else
        {
            if (FubenMgr.IsEliteFuben(miFubenID))
            {
                mbEliteFlag = true;
                // Store the normal ID; GetCurFubenID adds the 1000 back while mbEliteFlag is true.
                miFubenID -= 1000;
            }
        }
		
		// An optional second argument is a callback fired once the panel finishes loading (see
		// OnUILoadOk); a third argument, read only when exactly three are given, is a map ID to
		// preselect.
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.StoryStageUI) >= 2)
        {
            mCallBackInfo = UIMgr.GetInstence().GetUIArg<UIMgr.LoadOkCallBack>(PathConfig.StoryStageUI, 1);
        }

        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.StoryStageUI) == 3)
        {
            miMapID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StoryStageUI, 2);
        }

        mTweenX = objImgVernierX.GetComponent<TweenPosition>();
        mTweenY = objImgVernierY.GetComponent<TweenPosition>();

        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
        UIEventListener.Get(objBtnEnter).onClick += OnClkBtnEnter;
        UIEventListener.Get(objBtnInfo).onClick += OnClkBtnInfo;
        UIEventListener.Get(objBtnAward).onClick += OnClkBtnAward;
        UIEventListener.Get(imgBtnAward.gameObject).onClick += OnClkAward;

        UIEventListener.Get(objBtnPreFuben.gameObject).onClick += OnClkPreBtn;
        UIEventListener.Get(objBtnNextFuben.gameObject).onClick += OnClkNextBtn;

        // Press and drag on the background together form a swipe gesture, see OnPressBg.
        UIEventListener.Get(uiBackground.gameObject).onDrag += OnDragBg;
        UIEventListener.Get(uiBackground.gameObject).onPress += OnPressBg;
        UIEventListener.Get(objFubenNormal).onClick += onClkNormal;
        UIEventListener.Get(objFubenElite).onClick += onClkElite;

        poplistQuickPos.onSelectionChange += OnPopListChange;
    }
    void Start()
    {
        GetFubenSelState(out miPreFubenID, out miNextFubenID);

        // If the requested chapter cannot be entered, fall back one chapter and recompute its
        // neighbours before the first RefreshUI; the call passes false where other callers pass
        // bShowTip.
        if (!FubenMgr.CheckCanEnterFuben(miFubenID, false) && miPreFubenID != -1)
        {
            miFubenID = miPreFubenID;
            GetFubenSelState(out miPreFubenID, out miNextFubenID);
        }

        RefreshUI();
    }

    void onClkElite(GameObject obj)
    {
        int iStar, iStarMax;
        bool bGetAward;
        // mbEliteFlag is still false here, so this reads the stars of the normal chapter, and
        // elite opens only once all of them are earned.
        FubenMgr.GetFubenStarInfo(GetCurFubenID(), out iStar, out iStarMax, out bGetAward);
        if (iStar < iStarMax)
        {
            CommonTip.PushMsg(STRDIC_TYPE.EliteFubenOpenCondition);
            return;
        }
        // Elite IDs are the normal ID plus 1000, e.g. chapter 5 becomes 1005.
        int iEliteFubenID = 1000 + miFubenID;
        if (!FubenMgr.CheckCanEnterFuben(iEliteFubenID, true))
        {
            return;
        }
        // The flag is set before the curtain so that RefreshUI rebuilds with the elite templates.
        mbEliteFlag = true;
        Curtain.ShowCurtain(OnCurtainShow);
    }

    void CheckEliteBtnState()
    {
        // Only in normal mode: grays the elite toggle while the chapter lacks full stars, the same
        // condition onClkElite checks.
        if (!mbEliteFlag)
        {
            bool bGray = false;
            int iStar, iStarMax;
            bool bGetAward;
            FubenMgr.GetFubenStarInfo(GetCurFubenID(), out iStar, out iStarMax, out bGetAward);
            if (iStar < iStarMax)
            {
                bGray = true;
            }

            GameTool.SetImgGray(objFubenElite.GetComponent<UIImageButton>().target, bGray);
        }
    }

    void OnPopListChange(string item)
    {
        // Maps the chosen label back to its index in miFubenIDList; a chapter that cannot be
        // entered puts the list back on the current chapter's entry, otherwise the chapter
        // switches behind the curtain.
        for(int i = 0; i < poplistQuickPos.items.Count; ++i)
        {
            if(GetSimpleTitile(poplistQuickPos.items[i]) == item)
            {
                int iFubenId = miFubenIDList[i];
                if(iFubenId != miFubenID)
                {
                    bool bShowTip = true;
                    if (!FubenMgr.CheckCanEnterFuben(iFubenId, bShowTip))
                    {
                        // Falls back to index 0 when the current chapter is not in the list.
                        int iIndex= 0;
                        for (int j = 0; j < miFubenIDList.Count; j++)
                        {
                            if (miFubenID == miFubenIDList[j])
                            {
                                iIndex = j;
                            }
                        }

                        poplistQuickPos.selection = poplistQuickPos.items[iIndex];
                        return;
                    }
                    miFubenID = iFubenId;
                    Curtain.ShowCurtain(OnCurtainShow);
                }
            }
        }
    }

    void onClkNormal(GameObject obj)
    {
        // Switches back to the normal variant of the same chapter.
        mbEliteFlag = false;
        Curtain.ShowCurtain(OnCurtainShow);
    }

    void OnDragBg(GameObject go, Vector2 delta)
    {
        if (mbDragBgFlag)
        {
            mVec2BgDragDelta += delta;
        }
    }
    void OnPressBg(GameObject go, bool state)
    {
        mbDragBgFlag = state;
        if (mbDragBgFlag)
        {
            mVec2BgDragDelta = Vector2.zero;
        }
        else
        {
            // On release, a net rightward drag beyond miDragIgnoreDic goes to the previous chapter
            // and a leftward one to the next; with the default 30, a total of +45 moves back,
            // while -20 gives -20+30 = 10, which is not below 0, so nothing happens.
            if (mVec2BgDragDelta.x > 0)
            {
                if (mVec2BgDragDelta.x - miDragIgnoreDic > 0)
                {
                    OnClkPreBtn(objBtnPreFuben.gameObject);
                }
            }
            else
            {
                if (mVec2BgDragDelta.x + miDragIgnoreDic < 0)
                {
                    OnClkNextBtn(objBtnNextFuben.gameObject);
                }
            }
        }
    }

    void OnEnable()
    {

    }

    private void LoadBgImg()
    {
        UIPanel uiPanel = GetComponent<UIPanel>();
        // The panel is disabled while its background loads; a value without an "atlas:sprite" pair
        // returns before any PanelLoader is attached.
        uiPanel.enabled = false;
		
		// Uses miFubenID, so the normal and elite variants share one background.
		StageEnterField stFubenField = Table<StageEnterField>.GetField(miFubenID);
		
        SpriteLoader sLoader =  uiBackground.gameObject.AddComponent<SpriteLoader>();
        // BackgroundSprite is split into atlas path and sprite name on the colon.
        string[] aBgImg = stFubenField.BackgroundSprite.Split(':');
        if (null == aBgImg || aBgImg.Length < 2)
        {
            return;
        }
        sLoader.atlasPath = aBgImg[0];
        sLoader.spriteName = aBgImg[1];
        // Each refresh attaches a new PanelLoader, destroying any earlier one first.
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        else
        {
            Destroy(GetComponent<PanelLoader>());
            gameObject.AddComponent<PanelLoader>();
        }

        // The open callback is wired only while it is still pending; OnUILoadOk clears it after
        // the first call.
        if (mCallBackInfo != null)
        {
            gameObject.GetComponent<PanelLoader>().onCallback = OnUILoadOk;
        }

    }
	
    /// <summary>
    /// Fires the caller's load callback once, with this panel's GameObject.
    /// </summary>
    private void OnUILoadOk()
    {
        if (mCallBackInfo != null)
        {
            mCallBackInfo(this.gameObject);
            mCallBackInfo = null;
        }
    }

    private void RefreshDynUI()
    {
        foreach (GameObject obj in mListDynObj)
        {
            Destroy(obj);
        }
        mListDynObj.Clear();

        // The current fuben's FubenConfigField rows are taken as one contiguous run in table
        // order. Collection starts at the first match and stops at the first non-match after it,
        // so rows of one fuben must be adjacent.
        bool bStartSearch = false;
        List<FubenConfigField> fieldList = new List<FubenConfigField>();
        foreach (FubenConfigField field in Table<FubenConfigField>.GetElemAt())
        {
            if (field.miFubenID == GetCurFubenID())
            {
                if (bStartSearch == false)
                {
                    bStartSearch = true;
                }
                fieldList.Add(field);
            }
            else
            {
                if (bStartSearch)
                {
                    break;
                }
            }
        }

        List<GameObject> listObj = new List<GameObject>();

        int iMapID = FubenMgr.GetNewestStoryFubenMapID();
        int iFubenID, iStageID;
        FubenMgr.GetFubenIDAndStageIDByMapID(iMapID, out iFubenID, out iStageID);

        int iOpenIndex = 0;
        int iToSelect = -1;
        for (int i = 0; i < fieldList.Count; i++)
        {
            if (miMapID != -1 && fieldList[i].ID == miMapID)
            {
                iToSelect = i;
            }

            // The last row of the run is the boss; elite mode swaps both templates for their elite
            // versions.
            GameObject objTemplate = objTemplateNormal;
            if (i == fieldList.Count - 1)
            {
                objTemplate = objTemplateBoss;
            }

            if (mbEliteFlag)
            {
                objTemplate = objTemplateElite;
                if (i == fieldList.Count - 1)
                {
                    objTemplate = objTemplateEliteBoss;
                }
            }

            GameObject obj = NGUITools.AddChild(gameObject, objTemplate);
            mListDynObj.Add(obj);

            // Node position comes straight from the row's miUIx/miUIy; z and scale come from the
            // template.
            obj.transform.localPosition = new Vector3(fieldList[i].miUIx * 1.0f, fieldList[i].miUIy * 1.0f, objTemplate.transform.localPosition.z);
            obj.transform.localScale = objTemplate.transform.localScale;
            // Selecting a node reports back through CallbackStage, and clicking it again reaches
            // OnClkBtnEnter.
            obj.GetComponent<StoryStageUI_Template>().SetInfo(fieldList[i].miFubenID, fieldList[i].miFubenStageID, CallbackStage, fieldList[i].miTransferID, OnClkBtnEnter);
            // iOpenIndex ends as the last open stage of the run, which is the default selection.
            if (FubenMgr.IsOpen(GetCurFubenID(), fieldList[i].miFubenStageID))
            {
                iOpenIndex = i;
            }
            obj.SetActive(true);
            listObj.Add(obj);

            // Each node after the first is joined to the previous one by a line, drawn light when
            // this node's stage is open.
            if (i > 0)
            {
                objTemplate = objImgDarkLine;
                if (FubenMgr.IsOpen(GetCurFubenID(), fieldList[i].miFubenStageID))
                {
                    objTemplate = objImgLightLine;
                }
                GameObject objLine = NGUITools.AddChild(gameObject, objTemplate);
                mListDynObj.Add(objLine);
                Vector3 vec3Left = listObj[i - 1].transform.localPosition;
                Vector3 vec3Right = listObj[i].transform.localPosition;

                Vector3 vec3Dif = vec3Right - vec3Left;
                Vector3 vec3Offset = new Vector3(0, 0, objTemplate.transform.localPosition.z);

                // The line sits at the midpoint, rotated to the segment angle in degrees; e.g.
                // from (0,0) to (100,100) it is placed at (50,50) and rotated 45°.
                objLine.transform.localPosition = vec3Left + (vec3Dif / 2.0f) + vec3Offset;
                objLine.transform.localRotation = Quaternion.Euler(0, 0,
                    Mathf.Atan2(vec3Dif.y, vec3Dif.x) * 180.0f / Mathf.PI);
                objLine.transform.localScale = objTemplate.transform.localScale;
            }
        }
        // The requested map ID applies only to the first build after opening; later rebuilds
        // select the furthest open stage.
        miMapID = -1;
        iOpenIndex = iToSelect == -1 ? iOpenIndex : iToSelect;
        // Selecting the node calls CallbackStage, which sets miStageID and moves the vernier
        // lines.
        listObj[iOpenIndex].GetComponent<StoryStageUI_Template>().OnSelectFubenStage();
    }

    void RefreshUI()
    {
        // The toggle of the mode being shown is disabled, leaving only the other mode to pick.
        if (mbEliteFlag)
        {
            UIImageButton imgBtn = objFubenNormal.GetComponent<UIImageButton>();
            imgBtn.Enable(true);

            imgBtn = objFubenElite.GetComponent<UIImageButton>();
            imgBtn.Enable(false);
        }
        else
        {
            UIImageButton imgBtn = objFubenNormal.GetComponent<UIImageButton>();
            imgBtn.Enable(false);

            imgBtn = objFubenElite.GetComponent<UIImageButton>();
            imgBtn.Enable(true);
        }

        // Enter and buy-buff stay disabled until RefreshDynUI selects a node and CallbackStage
        // re-enables them for an open stage.
        mImgBtnEnter.Enable(false);
        mImgBtnBuyBuff.Enable(false);

        CheckEliteBtnState();

        StageEnterField stStageField = Table<StageEnterField>.GetField(GetCurFubenID());
        labelFubenName.text = stStageField.mstrFubenName;
        // The next-chapter blink flag is consumed: it is copied to the button and then cleared.
        objBtnNextFuben.gameObject.GetComponent<SimpleBlinkBtn>().toggle = BlinkTipCollect.ToggleFubenNext;
        BlinkTipCollect.ToggleFubenNext = false;

        RefreshDynUI();
        RefreshAward();
        RefreshFubenSelBtn();
        RefreshFubenInfo();

        RefreshHasAwardTip();
        LoadBgImg();
    }

    private void RefreshHasAwardTip()
    {
        // Shows the tip when any chapter of the same mode listed before the current one has full
        // stars and an unclaimed award; the scan stops at the current chapter.
        bool bState = false;
        int iCurFubenID = GetCurFubenID();
        List<int> aListIDSet = FubenMgr.GetFubenIDSetByFubenType(FubenType.FB_STORY, mbEliteFlag);
        for (int i = 0; i < aListIDSet.Count; i++)
        {
            if (aListIDSet[i] == iCurFubenID)
            {
                break;
            }
            int iStar, iStarMax;
            bool bGetAward;
            FubenMgr.GetFubenStarInfo(aListIDSet[i], out iStar, out iStarMax, out bGetAward);
            bool b = iStar == iStarMax && !bGetAward;
            if (b)
            {
                bState = true;
                break;
            }
        }

        objPreHasAward.SetActive(bState);
    }

    void OnClkBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.StoryStageUI);
    }
    /// <summary>
    /// Also the node double-click callback, which passes null; the argument is not read. After
    /// FubenMgr allows entry, StageBuffUI opens with fuben, stage and transfer as its arguments.
    /// </summary>
    public void OnClkBtnEnter(GameObject obj)
    {
        if (!FubenMgr.CheckCanEnterFuben(GetCurFubenID(), miStageID, miTransferID))
        {
            return;
        }

        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, GetCurFubenID(), miStageID, miTransferID);
    }
    void OnClkBtnInfo(GameObject obj)
    {
        // Shows the info panel for the current fuben, elite or normal.
        panelInfo.SetActive(true);
        panelInfo.GetComponent<FubenInfo>().SetFubenID(GetCurFubenID());

        UIResHelper.LoadSpriteRes(this.gameObject);
    }
    void OnClkBtnAward(GameObject obj)
    {
    }

    void CallbackStage(GameObject obj, int aiStageID, int aiTransferID)
    {
        // A repeat for the already selected stage is ignored; otherwise the previous node is
        // deselected.
        if (aiStageID == miStageID)
        {
            return;
        }
        if (mSelObj != null)
        {
            mSelObj.GetComponent<StoryStageUI_Template>().CancelSel();
        }
        mSelObj = obj;

        miStageID = aiStageID;
        miTransferID = aiTransferID;

        // The vernier lines tween from where they are now to the node, X along x and Y along y.
        Vector3 vec3ObjPos = obj.transform.localPosition;
        mTweenX.from = objImgVernierX.transform.localPosition;
        mTweenY.from = objImgVernierY.transform.localPosition;
        mTweenX.to = new Vector3(vec3ObjPos.x, 0, 0);
        mTweenY.to = new Vector3(0, vec3ObjPos.y, 0);
        mTweenX.Reset();
        mTweenY.Reset();
        mTweenX.Play(true);
        mTweenY.Play(true);

        // Enter and buy-buff follow whether the stage is open; a locked stage also tints the enter
        // button with red set to 0.
        if (FubenMgr.IsOpen(miFubenID, miStageID))
        {
            mImgBtnEnter.target.color = mClrEnter;
            mImgBtnEnter.Enable(true);
            mImgBtnBuyBuff.Enable(true);
        }
        else
        {
            mImgBtnEnter.target.color = new Color(0, mClrEnter.g, mClrEnter.b, mClrEnter.a);
            mImgBtnEnter.Enable(false);
            mImgBtnBuyBuff.Enable(false);
        }

    }

    void OnClkAward(GameObject obj)
    {
        // Sends the claim request through FubenMgr, then redraws the award state at once.
        FubenMgr.SendGetAwardMsg(GetCurFubenID());

        RefreshAward();
    }

    void RefreshFubenInfo()
    {
        StageEnterField stFubenField = Table<StageEnterField>.GetField(GetCurFubenID());

        // Clears every reward slot, then fills slots in order with each currency whose type is not
        // negative and whose amount is positive. E.g. types {-1, 2, 5} with amounts {0, 100, 0}
        // fill only slot 0, with type 2 and text "100". objAwardMoneyNum must be at least as long
        // as objAwardMoneyImg.
        for (int i = 0; i < objAwardMoneyImg.Length; i++)
        {
            objAwardMoneyImg[i].gameObject.SetActive(false);
            objAwardMoneyNum[i].text = string.Empty;
        }

        int iIndex = 0;
        for (int i = 0; i < stFubenField.marrMoneyType.Length; i++)
        {
            if (stFubenField.marrMoneyType[i] >= 0 && stFubenField.marrMoney[i] > 0)
            {
                string assetPath = CurrencyField.GetMoneyIconAssetPath(true, stFubenField.marrMoneyType[i]);
                string spriteName = CurrencyField.GetMoneyIconImgName(true, stFubenField.marrMoneyType[i]);
                objAwardMoneyImg[iIndex].gameObject.SetActive(true);
                UIResHelper.SetSpriteImg(objAwardMoneyImg[iIndex], assetPath, spriteName, true);
                objAwardMoneyNum[iIndex].text = string.Empty + stFubenField.marrMoney[i];
                iIndex++;
            }
        }
    }

    void RefreshAward()
    {
        mTweenScriptElite.gameObject.SetActive(false);
        mTweenScript.gameObject.SetActive(false);

        TweenScale tween = mbEliteFlag ? mTweenScriptElite : mTweenScript;
        
        int iStar, iStarMax;
        bool bGetAward;
        FubenMgr.GetFubenStarInfo(GetCurFubenID(), out iStar, out iStarMax, out bGetAward);

        // Claimable means full stars and an award not yet taken.
        bool b = iStar == iStarMax && !bGetAward;

        labelStart.text = string.Empty + iStar + "/" + iStarMax;
        // Once the award is taken, both the star label and the chest tween are hidden.
        labelStart.gameObject.SetActive(!bGetAward);
        // Scale is reset from mTweenScript.from in both modes before the pulse restarts.
        tween.gameObject.transform.localScale = mTweenScript.from;
        tween.gameObject.SetActive(!bGetAward);
        // The pulse runs only while the award is claimable; otherwise the claim button is grayed
        // and disabled.
        tween.enabled = b;
        if (b)
        {
            tween.Play(true);
        }

        GameTool.SetImgGray(imgBtnAward.target, !b);
        imgBtnAward.Enable(b);
    }

    void RefreshFubenSelBtn()
    {
        // Hides an arrow when there is no neighbouring chapter; otherwise the arrow is enabled or
        // grayed by whether that neighbour is open in the current mode (plus 1000 for elite).
        GetFubenSelState(out miPreFubenID, out miNextFubenID);

        if (miPreFubenID == -1)
        {
            objBtnPreFuben.gameObject.SetActive(false);
        }
        else
        {
            objBtnPreFuben.gameObject.SetActive(true);
            int iCurID = miPreFubenID;
            if (mbEliteFlag)
            {
                iCurID += 1000;
            }
            bool b = FubenMgr.IsOpen(iCurID);
            objBtnPreFuben.Enable(b);
            GameTool.SetImgGray(objBtnPreFuben.target, !b);
        }

        if (miNextFubenID == -1)
        {
            objBtnNextFuben.gameObject.SetActive(false);
        }
        else
        {
            objBtnNextFuben.gameObject.SetActive(true);
            int iCurID = miNextFubenID;
            if (mbEliteFlag)
            {
                iCurID += 1000;
            }
            bool b = FubenMgr.IsOpen(iCurID);
            objBtnNextFuben.Enable(b);
            GameTool.SetImgGray(objBtnNextFuben.target, !b);
        }
    }
    
    void OnClkPreBtn(GameObject obj)
    {
        // Also reached from swipes, so it rechecks that the arrow is active and enabled; unlike
        // the next arrow it does not call CheckCanEnterFuben.
        if (!NGUITools.GetActive(obj) || !obj.GetComponent<UIImageButton>().isEnabled)
        {
            return;
        }
        miFubenID = miPreFubenID;
        Curtain.ShowCurtain(OnCurtainShow);
    }
    void OnClkNextBtn(GameObject obj)
    {
        if (!NGUITools.GetActive(obj) || !obj.GetComponent<UIImageButton>().isEnabled)
        {
            return;
        }

        bool bShowTip = true;

        // With bShowTip set, FubenMgr is asked to show its tip when the next chapter is blocked.
        if (!FubenMgr.CheckCanEnterFuben(miNextFubenID, bShowTip))
        {
            return;
        }
        miFubenID = miNextFubenID;
        Curtain.ShowCurtain(OnCurtainShow);
    }

    void OnCurtainShow()
    {
        // Runs once the curtain covers the screen: clears the stage selection and neighbour IDs,
        // rebuilds everything, then lifts the curtain.
        miStageID = -1;
        miTransferID = -1;
        // The old node is destroyed by RefreshDynUI, so mSelObj is nulled; otherwise CallbackStage
        // would call CancelSel on it.
        mSelObj = null;
        miPreFubenID = -1;
        miNextFubenID = -1;
        RefreshUI();
        Curtain.HideCurtain();
    }

    int GetCurFubenID()
    {
        // E.g. miFubenID 12 gives 1012 in elite mode.
        if (mbEliteFlag)
        {
            return 1000 + miFubenID;
        }

        return miFubenID;
    }

    void GetFubenSelState(out int aiPreFubenID, out int aiNextFubenID)
    {
        // Scans StageEnterField in table order over normal story fubens only. The previous chapter
        // is the last one seen before miFubenID, and the next is the first one after it. If
        // miFubenID is not found, the previous ends as the last story fuben and the next stays -1.
        aiPreFubenID = -1;
        aiNextFubenID = -1;

        bool bGetCurFlag = false;
        foreach (StageEnterField stStageField in Table<StageEnterField>.GetElemAt())
        {
            if (FubenMgr.GetFubenTypeByFubenID(stStageField.ID) != FubenType.FB_STORY)
            {
                continue;
            }
            if (FubenMgr.IsEliteFuben(stStageField.ID))
            {
                continue;
            }

            if (stStageField.ID == miFubenID)
            {
                bGetCurFlag = true;
                continue;
            }

            if (bGetCurFlag)
            {
                aiNextFubenID = stStageField.ID;
                break;
            }
            else
            {
                aiPreFubenID = stStageField.ID;
            }
        }
    }

    void RefreshPopListInfo()
    {
        // bIsNewPopList starts true, so each call rebuilds the list from scratch.
        bool bIsNewPopList = true; 
        if(miFubenIDList.Count > 0)
        {
            if(mbPopEliteFlag != mbEliteFlag)
            {
                bIsNewPopList = true;
            }
        }

        if (bIsNewPopList)
        {
            miFubenIDList.Clear();
            poplistQuickPos.items.Clear();

            foreach (StageEnterField stStageField in Table<StageEnterField>.GetElemAt())
            {
                if (FubenMgr.GetFubenTypeByFubenID(stStageField.ID) != FubenType.FB_STORY)
                {
                    continue;
                }
                if (FubenMgr.IsEliteFuben(stStageField.ID))
                {
                    continue;
                }
                bool bOpenFlag = false;
                // In elite mode a chapter is listed when its elite variant (+1000) is open, but
                // the stored ID is still the normal one.
                if (mbEliteFlag)
                {
                    bOpenFlag = FubenMgr.IsOpen(stStageField.ID + 1000);
                }
                else
                {
                    bOpenFlag = FubenMgr.IsOpen(stStageField.ID);
                }

                if (bOpenFlag)
                {
                    miFubenIDList.Add(stStageField.ID);
                    poplistQuickPos.items.Add(GetSimpleTitile(stStageField.mstrFubenName));
                }
            }
        }
        
        // Selects the current chapter's entry, or the first entry when it is not listed.
        int iSelIndex = 0;
        for(int i = 0; i < miFubenIDList.Count; ++i)
        {
            if(miFubenID == miFubenIDList[i])
            {
                iSelIndex = i;
            }
        }
        poplistQuickPos.selection = poplistQuickPos.items[iSelIndex];
    }
    string GetSimpleTitile(string strTitle)
    {
        // Returns the text before the first space; a title with no space is returned whole.
        string[] str = strTitle.Split(' ');
        return str[0];
    }
}
