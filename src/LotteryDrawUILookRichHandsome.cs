/*
 * A summary card for the LotteryDrawRichHandsomeInterface lottery showing the multi-draw tip and
 * the cooldown-based free state, refreshed about once a second after Init. It has no daily count.
 * The details button hides the card by playing the tween forward and opens the purchase panel.
 * ShowUI plays the tween backward and refreshes when it arrives.
 */
using UnityEngine;

public class LotteryDrawUILookRichHandsome : MonoBehaviour
{
    public UILabel uiMutiTip;
    public UILabel uiFreeTip;
    public UILabel uiNeedMoney;
    public UISprite uiNeedMoneyIcon;
    public GameObject uiLookDetails;
    public LotteryDrawUIBuyRichHandsome uiBuyUI;
    public TweenPosition uiTweenPath;

    LotteryDrawRichHandsomeInterface mDataInterFace;
    float mLastUpdateTime;

    bool mbInit;

    public void Init(LotteryDrawRichHandsomeInterface inface)
    {
        mDataInterFace = inface;
        mbInit = true;
    }

    void Start()
    {
        UIEventListener.Get(uiLookDetails).onClick = LookDetails;
    }

    void Update()
    {
        if (!mbInit)
        {
            return;
        }
        float nowTime = Time.time;
        if (nowTime - mLastUpdateTime > 1)
        {
            FreshUI();
            mLastUpdateTime = Time.time;
        }
    }

    /// <summary>
    /// An immediate refresh used when the main screen enables, before any tween has run.
    /// </summary>
    public void ShowUIFirst()
    {
        FreshUI();
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
        uiTweenPath.Play(false);
        uiTweenPath.onFinished = OnShowActiveOver;
    }

    /// <summary>
    /// A countdown with the price while the cooldown runs, otherwise an empty tip and the free
    /// text.
    /// </summary>
    void FreshUI()
    {
        uint nCurTime = Player.GetCurServerTime();
        uiMutiTip.text = mDataInterFace.GetLotterField().mMutiTip;
        FreeLotter freeLter = mDataInterFace.GetFreeLotterRound();
        int leaveTime = mDataInterFace.GetNextLeaveTime(nCurTime, freeLter);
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
            uiFreeTip.text = string.Empty;
            if (uiNeedMoneyIcon.gameObject.activeSelf)
            {
            }
            uiNeedMoney.text = StrDicField.GetStr(STRDIC_TYPE.LotterFreeTip);
        }
    }

    /// <summary>
    /// The forward tween ends in OnHideActiveOver, which deactivates this card while the purchase
    /// panel takes its place.
    /// </summary>
    void LookDetails(GameObject go)
    {
        uiTweenPath.Play(true);
        uiTweenPath.onFinished = OnHideActiveOver;
        uiBuyUI.ShowUI();
    }

    void OnHideActiveOver(UITweener tweener)
    {
        gameObject.SetActive(false);
    }

    void OnShowActiveOver(UITweener tweener)
    {
        FreshUI();
    }
}
