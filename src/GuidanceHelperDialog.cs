/*
 * Shows a guidance character dialog on the left or right side, chosen by the current guidance row.
 * Init picks the side, positions the dialog relative to a parent object, and fills the dialog
 * list. When the head animation finishes, mIsFinish is set and the first line is drawn. Each
 * accepted click moves on one line; past the last line the dialog tweens out, and OnFinish hides
 * the UI. While enabled it holds GameInputEx's listener, and on disable it releases it only if no
 * listed UI is open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Relays an animation event named OnAnimationFinished to onFinished with this object. DrawHead
/// points it at OnDialogMoveFinish.
/// </summary>
public class GuidanceAnimationListener : MonoBehaviour
{
    public UIEventListener.VoidDelegate onFinished;
    private void OnAnimationFinished()
    {
        if (onFinished != null)
        {
            onFinished(gameObject);
        }
    }
}

[System.Serializable]
public class GuidanceDialogData
{
    public UILabel DialogText;
    public UISprite HeadImage;
    public GameObject BackGround;
    public GameObject HeadObj;
    public GameObject ArrowsObj;
    public TweenAlpha TextAlpha;
    public GameObject AnimationRoot;
    /// <summary>
    /// Seconds after a line starts before Update shows the continue arrow by itself.
    /// </summary>
    public float AutoDialogTime = 1.0f;

}

public class GuidanceHelperDialog : MonoBehaviour
{
    public GuidanceDialogData left;

    public GuidanceDialogData right;

    private GuidanceDialogData currentDialog;

    public int WidthProportion = 16;

    public int HeightProportion = 9;

    public int ScreenLimit = 200;

    /// <summary>
    /// Extra UI paths from the inspector. While any of them, or of the fixed paths added in Start,
    /// is open, disabling this dialog keeps input held.
    /// </summary>
    public string[] holdListenerUIs;

    /// <summary>
    /// Lets OnClick move on even when canClick returns false.
    /// </summary>
    public bool forceClose = false;

    private List<int> mDialogList = new List<int>();
    private int mCurIndex;
    /// <summary>
    /// Set once the last line is clicked. It blocks further clicks and lets OnFinish hide the UI.
    /// </summary>
    private bool mIsDestory = false;
    private TweenAlpha mTweenAlpha;
    /// <summary>
    /// Stays false until the head animation ends, so clicks before then are ignored.
    /// </summary>
    private bool mIsFinish = false;
    /// <summary>
    /// False only for the arrow-click guidance type, which is the one case where OnFinish calls
    /// OnDialogFinish.
    /// </summary>
    private bool mIsHelper = true;
    private float mCurTime;

    private List<string> mLHUIList = new List<string>();

    public delegate void OnPlayFinish();
    /// <summary>
    /// Static, so the callback set by the latest Init is shared by every instance.
    /// </summary>
    private static OnPlayFinish OnDialogFinish;

    private GameObject mCurrentParent;

    void Start()
    {
        // Null or empty inspector entries are skipped, and TryAddHoldList drops duplicates of the
        // fixed paths below.
        foreach (string htUI in holdListenerUIs)
        {
            if (string.IsNullOrEmpty(htUI))
            {
                continue;
            }
            TryAddHoldList(htUI);
        }

        TryAddHoldList(PathConfig.MissionPrefab);
        TryAddHoldList(PathConfig.TroopFactoryUI);
        TryAddHoldList(PathConfig.PackageUIDir);
        TryAddHoldList(PathConfig.ChatUI);
        TryAddHoldList(PathConfig.StarHingeFunUI);
        TryAddHoldList(PathConfig.AllianceUIPath);
        TryAddHoldList(PathConfig.TopUpUI);
        TryAddHoldList(PathConfig.InviteNumPath);
        TryAddHoldList(PathConfig.Moneytips);
        TryAddHoldList(PathConfig.LotteryDrawUI);
        TryAddHoldList(PathConfig.MoneyShop);
        TryAddHoldList(PathConfig.ShipFactoryUI);
        TryAddHoldList(PathConfig.BattleDispose);
        TryAddHoldList(PathConfig.CommanderRecruitUI);
        TryAddHoldList(PathConfig.TalentUIPath);
        TryAddHoldList(PathConfig.FriendUI);
        TryAddHoldList(PathConfig.HomeShopUI);
        TryAddHoldList(PathConfig.StrongerUIPath);
        TryAddHoldList(PathConfig.MailListPrefab);
        TryAddHoldList(PathConfig.VitalityUI);
        TryAddHoldList(PathConfig.ActivityUI);
        TryAddHoldList(PathConfig.SuperBigMapDir);
        TryAddHoldList(PathConfig.MagicUppUI);
        TryAddHoldList(PathConfig.TechnologyUI);
        TryAddHoldList(PathConfig.GemMainUI);
        TryAddHoldList(PathConfig.ArenaUIDir);
        TryAddHoldList(PathConfig.EquipGradeUI);
        TryAddHoldList(PathConfig.BlackMarketUI);
        TryAddHoldList(PathConfig.StoryStageUI);

        // Init runs only after the hold list is built.
        Init();
	}

    void TryAddHoldList(string szUIDir)
    {
        if (!mLHUIList.Contains(szUIDir))
        {
            mLHUIList.Add(szUIDir);
        }
    }

    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        if (NeedReleaseUI())
        {
            GameInputEx.RecoverListener();
        }
    }

    /// <summary>
    /// Counts time only while the arrow is hidden. DrawText resets mCurTime to 0, so with
    /// AutoDialogTime 1.0 the arrow appears about one second after each line starts.
    /// </summary>
    void Update()
    {
        if (!currentDialog.ArrowsObj.activeSelf)
        {
            mCurTime += Time.deltaTime;
            if (mCurTime >= currentDialog.AutoDialogTime)
            {
                currentDialog.ArrowsObj.SetActive(true);
            }
        }
    }

    private bool NeedReleaseUI()
    {
        foreach (string item in mLHUIList)
        {
            if (UIMgr.GetInstence().GetUIObject(item) != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each click does only one thing. First it shows a hidden arrow. Otherwise, if a
    /// TypewriterEffect is still on the text, it sets bOver on it. Only a click with the arrow
    /// shown and no typewriter returns true.
    /// </summary>
    public bool canClick()
    {
        if (mIsDestory || !mIsFinish)
        {
            return false;
        }

        if (!currentDialog.ArrowsObj.activeSelf)
        {
            currentDialog.ArrowsObj.SetActive(true);
            return false;
        }

        TypewriterEffect txtEffect = currentDialog.DialogText.gameObject.GetComponent<TypewriterEffect>();

        if (null != txtEffect)
        {
            txtEffect.bOver = true;
            return false;
        }

        return true; 
    }

    public void OnClick()
    {
        if (!canClick() && !forceClose)
        {
            return;
        }
        // With 3 lines, clicks at index 0 and 1 move on. A click at index 2 starts closing: the
        // background scale and the panel alpha play backward and the text is emptied.
        if (mCurIndex >= mDialogList.Count - 1)
        {
            mCurIndex = 0;
            mIsDestory = true;
            currentDialog.BackGround.GetComponent<TweenScale>().Reset();
            currentDialog.BackGround.GetComponent<TweenScale>().Play(false);
            currentDialog.DialogText.text = string.Empty;
            mTweenAlpha.Play(false);
        }
        else
        {
            ++mCurIndex;
            DrawText(mDialogList[mCurIndex]);
        }
    }
    
    public void PlayDialog(int nGuidanceID)
    {
        // Only dialog ids above 0 are kept. At least one must remain, because the entry at
        // mCurIndex is read right away; mCurIndex is 0 at the start and after closing.
        mDialogList.Clear();
        GuidanceField field = Table<GuidanceField>.GetField(nGuidanceID);

        foreach (int item in field.DialogList)
        {
            if (item > 0)
            {
                mDialogList.Add(item);
            }
        }
        DrawHead(mDialogList[mCurIndex]);
        // DrawHead's animation only sets the finish callback; the first line is drawn when the
        // animation ends.
        gameObject.AddComponent<PanelLoader>();
    }

    /// <summary>
    /// If no StoryDescField row exists, the arrow stays hidden and the earlier text stays.
    /// Otherwise the text starts transparent, TextAlpha fades it in, and Update's timer restarts.
    /// </summary>
    public void DrawText(int nDialogID)
    {
        currentDialog.ArrowsObj.SetActive(false);
        StoryDescField tableLine = Table<StoryDescField>.GetField(nDialogID);

        if (tableLine == null)
        {
            return;
        }

        currentDialog.DialogText.alpha = 0;
        currentDialog.DialogText.text = tableLine.strTextDesc;
        currentDialog.TextAlpha.Reset();
        currentDialog.TextAlpha.Play(true);
        currentDialog.ArrowsObj.SetActive(false);
        mCurTime = 0;
    }

    public void DrawHead(int nDialogID)
    {
        StoryDescField tableLine = Table<StoryDescField>.GetField(nDialogID);
        currentDialog.HeadImage.gameObject.SetActive(true);
        currentDialog.AnimationRoot.SetActive(true);
        currentDialog.AnimationRoot.GetComponent<GuidanceAnimationListener>().onFinished = OnDialogMoveFinish;
    }

    public void LoadDialogHead(string strdir, string imageName)
    {
        SpriteLoader loader = currentDialog.HeadImage.gameObject.AddComponent<SpriteLoader>();
        loader.atlasPath = strdir;
        loader.spriteName = imageName;
        loader.makePixel = true;
    }

    /// <summary>
    /// Acts only after closing has started. For non-helper guidance it calls the static
    /// OnDialogFinish before hiding the dialog UI.
    /// </summary>
    public void OnFinish()
    {
        if (mIsDestory)
        {
            if (!mIsHelper)
            {
                OnDialogFinish();
            }


            UIMgr.GetInstence().HideUI(PathConfig.GuidanceDialogUIPath);
        }
    }

    private void PlayTextFinish()
    {
        currentDialog.ArrowsObj.SetActive(true);
    }

    private void OnHeadMoveFinish(UITweener tween)
    {
        mIsFinish = true;
        DrawText(mDialogList[mCurIndex]);
    }

    private void OnDialogMoveFinish(GameObject go)
    {
        mIsFinish = true;
        DrawText(mDialogList[mCurIndex]);
    }

    #region demo
    /// <summary>
    /// Makes the intro quick: every animation state plays at speed 20 and each tween takes a fifth
    /// of its time, so a 0.5 second tween becomes 0.1.
    /// </summary>
    private void SpeedUp()
    {

        Animation[] animationComponents = currentDialog.AnimationRoot.GetComponentsInChildren<Animation>(true);

        foreach (Animation aniComponent in animationComponents)
        {
            foreach (AnimationState item in aniComponent)
            {
                item.speed = 20;
            }
        }

        UITweener[] uiTweens = currentDialog.AnimationRoot.GetComponentsInChildren<UITweener>(true);

        foreach (UITweener item in uiTweens)
        {
            item.duration = item.duration / 5;
        }
    }

    #endregion
    private void Init()
    {
        int guidanceID = GuidanceManager.mGuidanceID;

        GuidanceField field = Table<GuidanceField>.GetField(guidanceID);

        mIsHelper = true;
        if (field.mGuidanceType == (int)GuidanceType.GT_ARROW_CLICK_NFUNCTION)
        {
            mIsHelper = false;
            OnDialogFinish = GuidanceManager.OnDialogFinish;
        }

        if (field.bLeft)
        {
            currentDialog = left;
        }    
        else
        {
            currentDialog = right;
        }

        currentDialog.AnimationRoot.SetActive(true);
        currentDialog.HeadObj.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;

        if (field.ShowImmediatly)
        {
            SpeedUp();
        }

        // An index above 10000 anchors the dialog to the state UI root, and any other index to
        // GuidanceManager.GetCurObj. A null parent leaves the position unchanged.
        if (field.mGuidanceIndex > 10000)
        {
            mCurrentParent = UIMgr.GetInstence().mStateUIRoot;
        }
        else
        {
            mCurrentParent = GuidanceManager.GetCurObj();
        }

        if (mCurrentParent != null)
        {
            FitScreenProportionPos(field.basePos, mCurrentParent.transform);
        }
     

        currentDialog.ArrowsObj.SetActive(false);
        PlayDialog(guidanceID);

        mTweenAlpha = GetComponent<TweenAlpha>();
        mTweenAlpha.Play(true);

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sguider_Appear;
        PlayNormalSound.sui_AudioSource.audio.Play();

        if (field.bNeedDialog)
        {
            this.collider.enabled = false;
        }
        else
        {
            this.collider.enabled = true;
        }

    }

    /// <summary>
    /// Clears the closing state, hides both sides and runs Init again for the current guidance id.
    /// It then replays the head and background scale tweens forward with empty text.
    /// </summary>
    public void Reset()
    {
        mIsDestory = false;
        left.AnimationRoot.SetActive(false);
        right.AnimationRoot.SetActive(false);

        Init();

        SetTweenersEnable(currentDialog);
    }

    private void SetTweenersEnable(GuidanceDialogData targetDialog)
    {
        targetDialog.HeadImage.GetComponent<TweenScale>().enabled = true;
        targetDialog.HeadImage.GetComponent<TweenScale>().Play(true);

        targetDialog.BackGround.GetComponent<TweenScale>().enabled = true;
        targetDialog.BackGround.GetComponent<TweenScale>().Play(true);
        targetDialog.DialogText.text = string.Empty;

        mTweenAlpha.Play(true);
    }

    /// <summary>
    /// The target's background tween plays from the current dialog's end scale to the target's old
    /// start scale, while the panel fades out.
    /// </summary>
    public void Revesal(GuidanceDialogData targetDialog)
    {
        targetDialog.BackGround.GetComponent<TweenScale>().Reset();

        Vector3 pos = new Vector3();

        pos = targetDialog.BackGround.GetComponent<TweenScale>().from;
        targetDialog.BackGround.GetComponent<TweenScale>().from = currentDialog.BackGround.GetComponent<TweenScale>().to;
        targetDialog.BackGround.GetComponent<TweenScale>().to = pos;
        targetDialog.BackGround.GetComponent<TweenScale>().Play(true);
        targetDialog.DialogText.text = string.Empty;

        mTweenAlpha.Play(false);
    }

    /// <summary>
    /// relatedPos is applied as a local position under targetTransform. The object then goes back
    /// to its own parent, which keeps the world position this produced, and only the original local
    /// z is restored.
    /// </summary>
    private void FitScreenProportionPos(Vector3 relatedPos, Transform targetTransform)
    {
        Transform tempParent =  transform.parent;
        float localZ = transform.localPosition.z;

        transform.parent = targetTransform;
        transform.localPosition = relatedPos;

        transform.parent = tempParent;
        var pos = transform.localPosition;
        pos.z = localZ;
        transform.localPosition = pos;
    }


    /// <summary>
    /// When the row's bFollowParent is set, the dialog is placed again every physics step so it
    /// follows a moving parent. The row is read again each time, so it follows the current guidance
    /// id.
    /// </summary>
    void FixedUpdate()
    {
        if (mCurrentParent != null)
        {
            int guidanceID = GuidanceManager.mGuidanceID;
            GuidanceField field = Table<GuidanceField>.GetField(guidanceID);
            if (field.bFollowParent)
            {
                FitScreenProportionPos(field.basePos, mCurrentParent.transform);
            }
        }
    }


}
