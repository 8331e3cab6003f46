/*
 * Shows the detailed reveal of a won commander for either the rich or the poor draw panel. A Show
 * call records the caller and what to show. PreLoadItem fills the archive view and hooks a
 * PanelLoader whose callback starts PlayOpen. After uiOpenTime the info block, parked aside while
 * loading, moves back. Confirming hides this view and calls OnAdvanceClose on the panel that
 * opened it, chosen by mbRichOpen.
 */
using UnityEngine;

public class LotteryDrawUIShowAdvance : MonoBehaviour
{
    public GameObject uiOpen;       //开箱子动画
    public GameObject uiEnsure;     //详细确定按钮
    public GameObject uiInfo;       //整体动画结束后才显示的ui
    public GameObject uiArchiveState;   //武将存档展示
    public GameObject uiCardState;  //道具卡牌展示
    public UILabel uiCardCmdName;
    public UISprite uiCardCmdIcon;
    public UISprite uiArchiveCmdBg;
    public UILabel uiArchiveCmdName;
    public UISprite uiArchiveCmdIcon;
    public UISlider uiAttackGrowth;
    public UISlider DefenceGrowth;
    public UISlider ShieldGrowth;
    public UISlider CommandGrowth;
    public TweenAlpha mExopreFlashTween;
    public Animation uiAnimation;

    //========================ui控制
    private CommanderArchive mCmdArchive;
    private uint mCmdID;
    /// <summary>
    /// True when mCmdArchive is to be shown; false means mCmdID holds an item id.
    /// </summary>
    private bool mbArchive;         //是否显示武将存档

    private LotteryDrawUIOpenRichHandsome mRichOpenUI;
    private LotteryDrawUIOpenPoorUgly mPoorOpenUI;
    /// <summary>
    /// Selects which owner Ensure notifies; only the reference set by the last Show call is meant
    /// to be used.
    /// </summary>
    private bool mbRichOpen;

    private float uiOpenTime = 0.6f;            //需要播开箱动画，这个动画长度时间

    //===================
    private Vector3 mLastPos;

    void Start()
    {
        UIEventListener.Get(uiEnsure).onClick = Ensure;
    }

    public void ShowRichUI(CommanderArchive cmd, LotteryDrawUIOpenRichHandsome openUI)
    {
        gameObject.SetActive(true);
        mCmdArchive = cmd;
        mRichOpenUI = openUI;
        mbArchive = true;
        mbRichOpen = true;

        NormalShow();
    }

    public void ShowRichUI(uint ItemID, LotteryDrawUIOpenRichHandsome openUI)
    {
        gameObject.SetActive(true);
        mCmdID = ItemID;
        mRichOpenUI = openUI;
        mbArchive = false;
        mbRichOpen = true;

        NormalShow();
    }

    public void ShowPoorUI(CommanderArchive cmd, LotteryDrawUIOpenPoorUgly openUI)
    {
        mCmdArchive = cmd;
        mPoorOpenUI = openUI;
        mbArchive = true;
        mbRichOpen = false;

        NormalShow();
    }

    public void ShowPoorUI(uint ItemID, LotteryDrawUIOpenPoorUgly openUI)
    {
        mCmdID = ItemID;
        mPoorOpenUI = openUI;
        mbArchive = false;
        mbRichOpen = false;

        NormalShow();
    }

    void NormalShow()
    {
        PreLoadItem();
    }

    void OnNormalLoadCallBack()
    {
        PlayOpen();
    }

    void PlayOpen()
    {
        uiOpen.SetActive(true);
        uiInfo.SetActive(false);
        // The flash tween is reset and forced to full alpha before playing. The commander sound
        // replaces whatever was playing, and OnOpenOver follows after 0.6 seconds.
        mExopreFlashTween.Reset();
        mExopreFlashTween.alpha = 1.0f;
        uiAnimation.Play();
        mExopreFlashTween.Play(true);   //播放动画
        PlayNormalSound.sui_AudioSource.audio.Stop();
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxcommander;
        PlayNormalSound.sui_AudioSource.audio.Play();
        Invoke("OnOpenOver", uiOpenTime);   //播放动画
    }

    void OnOpenOver()
    {
        uiInfo.SetActive(true);
        ShowAdvance();       //ui显示后开始显示出来具体东西
    }

    void Ensure(GameObject go)
    {
        gameObject.SetActive(false);
        if (mbRichOpen)
        {
            mRichOpenUI.OnAdvanceClose();
        }
        else
        {
            mPoorOpenUI.OnAdvanceClose();
        }
    }

    //预加载道具资料
    void PreLoadItem()
    {
        gameObject.SetActive(true);
        if (mbArchive)
        {
            // Only the archive path fills content here; the card view is hidden for it.
            uiCardState.SetActive(false);
            ShowStateArchive();
        }
        else
        {
        }
    }

    //显示存档武将信息
    void ShowStateArchive()
    {
        if (!mbArchive)
            return;
        if (mCmdArchive == null)
            return;

        HideAdvance();
        CommanderField fieldCmd = Table<CommanderField>.GetField(mCmdArchive.muCommanderType);

        uiArchiveCmdName.text = fieldCmd.mCommanderName;
        // Each slider is the archive's growth over the commander type's maximum; for example, 30
        // of 120 gives 0.25.
        uiAttackGrowth.sliderValue = mCmdArchive.mAttackGrowth / (float)fieldCmd.mMaxAttactGrowth;
        DefenceGrowth.sliderValue = mCmdArchive.mDefGrowth / (float)fieldCmd.mMaxDefenceGrowth;
        ShieldGrowth.sliderValue = mCmdArchive.mShieldGrowth / (float)fieldCmd.mMaxShieldGrowth;
        CommandGrowth.sliderValue = mCmdArchive.mCommandGrowth / (float)fieldCmd.mMaxCommandGrowth;
        UIResHelper.SetSpriteImg(uiArchiveCmdIcon, fieldCmd.mBigHeadAltas, fieldCmd.mBigHeadImageName);
        UIResHelper.SetSpriteImg(uiArchiveCmdBg, fieldCmd.mBigQualityAltas, fieldCmd.mBigQualityImageName);

        // The loader is added once and reused; its callback is reassigned on every show so the
        // opening sequence runs again.
        if (gameObject.GetComponent<PanelLoader>() == null)
            gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = OnNormalLoadCallBack;
    }

    //显示道具
    void ShowStateCard()
    {
        if (mbArchive)
            return;
        ItemField fieldItem = Table<ItemField>.GetField(mCmdID);
        // Only items that rely on a commander are shown; mRelyID picks the commander name, while
        // the icon comes from the item.
        if (fieldItem.mRelyType != ItemRelyType.RelyCommander)
        {
            return;
        }
        int nCmdID = fieldItem.mRelyID;
        CommanderField fieldCmd = Table<CommanderField>.GetField(nCmdID);

        uiCardCmdName.text = fieldCmd.mCommanderName;
        UIResHelper.SetSpriteImg(uiCardCmdIcon, fieldItem.mItemAltasName, fieldItem.mImageName);

        uiCardState.SetActive(true);
    }

    void HideAdvance()
    {
        uiArchiveState.SetActive(true);
        // uiInfo's position is saved before the 4096 offset and restored by ShowAdvance when the
        // opening finishes.
        mLastPos = uiInfo.transform.localPosition;
        uiInfo.transform.localPosition = new Vector3(mLastPos.x + 4096, mLastPos.y, mLastPos.z);
    }

    void ShowAdvance()
    {
        uiInfo.transform.localPosition = mLastPos;
    }
}
