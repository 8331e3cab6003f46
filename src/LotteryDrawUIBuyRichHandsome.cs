/*
 * A purchase panel for the LotteryDrawRichHandsomeInterface lottery, built like the other purchase
 * panel. It has no daily cap, so the free state depends only on the cooldown: a countdown and
 * single-draw price while waiting, then an empty tip and the free label once ready. Refreshing
 * starts only after Init and then runs about once a second. The buttons go to the open panel or
 * back to the look panel, and the tween plays forward to show and backward to hide.
 */
using UnityEngine;

public class LotteryDrawUIBuyRichHandsome : MonoBehaviour
{
    public UILabel uiMutiTip;
    public GameObject uiBuyOne;
    public GameObject uiBuyMuti;
    public GameObject uiShowLook;
    public TweenPosition uiTweenPath;

    public UILabel uiFreeTip;
    public UISprite uiNeedMoneyIcon;
    public UILabel uiNeedMoney;
    public UILabel uiNeedMoneyMuti;
    public UISprite uiNeedMoneuMutiIcon;

    public UILabel uiLeaveGetAward;

    public LotteryDrawUILookRichHandsome uiLookUI;
    public LotteryDrawUIOpenRichHandsome uiOpenUI;

    LotteryDrawRichHandsomeInterface mDataInterFace;
    private float mLastUpdateTime;

    bool mbInit;

    public void Init(LotteryDrawRichHandsomeInterface inface)
    {
        mDataInterFace = inface;
        mbInit = true;
    }

    /// <summary>
    /// Activating first lets FreshFreeUI fill the labels before the slide-in.
    /// </summary>
    public void ShowUI()
    {
        gameObject.SetActive(true);
        FreshFreeUI();
        ShowMutiUI();
        uiTweenPath.Play(true);
        uiTweenPath.onFinished = OnTweenShow;
    }

    public void HideUI()
    {
        uiTweenPath.Play(false);
        uiTweenPath.onFinished = OnTweenHide;
    }

    void Start()
    {
        UIEventListener.Get(uiBuyOne).onClick = BuyOne;
        UIEventListener.Get(uiBuyMuti).onClick = BuyMuti;
        UIEventListener.Get(uiShowLook).onClick = ShowLook;
    }

    /// <summary>
    /// mLastUpdateTime starts at 0, so the first Update after Init refreshes at once when Time.time
    /// is above 1.
    /// </summary>
    void Update()
    {
        if (!mbInit)
        {
            return;
        }
        float nowTime = Time.time;
        if (nowTime - mLastUpdateTime > 1)
        {
            FreshFreeUI();
            mLastUpdateTime = Time.time;
        }
    }

    void FreshFreeUI()
    {
        uint nCurTime = Player.GetCurServerTime();
        FreeLotter freeLter = mDataInterFace.GetFreeLotterRound();
        int leaveTime = mDataInterFace.GetNextLeaveTime(nCurTime,freeLter);
        // For example, leaveTime 125 shows a countdown built by GetStrTimeBySecond from 125
        // seconds, together with mCostNum as the price.
        if (leaveTime > 0)
        {
            string strTime = StrDicField.GetStr(STRDIC_TYPE.LotterFreeTimer);
            string timeShow = GameTool.GetStrTimeBySecond(leaveTime);
            uiFreeTip.text = string.Format(strTime, timeShow);
            if (!uiNeedMoneyIcon.gameObject.activeSelf)
            {
                uiNeedMoney.gameObject.SetActive(true);
            }
            uiNeedMoney.text = freeLter.mCostNum.ToString();
        }
        else
        {
            // The tip is blanked when the draw is free, because this type has no count to show.
            uiFreeTip.text = string.Empty;
            if (uiNeedMoneyIcon.gameObject.activeSelf)
            {
            }
            uiNeedMoney.text = StrDicField.GetStr(STRDIC_TYPE.LotterFreeTip);
        }

        int leaveMustTimes = mDataInterFace.GetNextMustOutTimes();
        uiLeaveGetAward.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LottterRichleaveTip), leaveMustTimes);
    }

    void ShowMutiUI()
    {
        if (!uiNeedMoneuMutiIcon.gameObject.activeSelf)
        {
            uiNeedMoneuMutiIcon.gameObject.SetActive(true);
        }
        uiNeedMoneyMuti.text = mDataInterFace.GetLotterField().mMutiCostNum.ToString();
        uiMutiTip.text = mDataInterFace.GetLotterField().mMutiTip;
    }

    void BuyOne(GameObject go)
    {
        uiOpenUI.ShowByeOneUI();
    }

    void BuyMuti(GameObject go)
    {
        uiOpenUI.ShowBuyMutiUI();
    }

    /// <summary>
    /// Opens the look panel while this one slides out and deactivates when its tween finishes.
    /// </summary>
    void ShowLook(GameObject go)
    {
        uiLookUI.ShowUI();
        uiTweenPath.Play(false);
        uiTweenPath.onFinished = OnTweenHide;
    }

    void OnTweenShow(UITweener tweener)
    {
    }

    void OnTweenHide(UITweener tweener)
    {
        gameObject.SetActive(false);
    }
}
