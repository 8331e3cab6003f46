/*
 * A summary card for the LotteryDrawPoorUglyInterface lottery showing the multi-draw tip, the
 * free-draw state and the price. It refreshes about once a second after Init. The details button
 * plays the tween forward, deactivates the card when it finishes, and opens the purchase panel.
 * ShowUI reactivates the card, plays the tween backward and refreshes when it arrives. The tween
 * directions are the reverse of the purchase panels: forward hides and backward shows.
 */
using UnityEngine;

public class LotteryDrawUILookPoorUgly : MonoBehaviour
{
    public UILabel uiMutiTip;
    public UILabel uiFreeTip;
    public UILabel uiNeedMoney;
    public UISprite uiNeedMoneyIcon;
    public GameObject uiLookDetails;
    public LotteryDrawUIBuyPoorUgly uiBuyUI;
    public TweenPosition uiTweenPath;

    float mLastUpdateTime;
    bool mbInit;

    /// <summary>
    /// Replaced by the shared interface in Init. FreshUI reads its type row, so Init must come
    /// first.
    /// </summary>
    LotteryDrawPoorUglyInterface mDataInterFace = new LotteryDrawPoorUglyInterface();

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

    public void Init(LotteryDrawPoorUglyInterface inface)
    {
        mDataInterFace = inface;
        mbInit = true;
    }

    /// <summary>
    /// Refreshes at once without a tween, so the card is filled when the main screen opens.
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
    /// Uses the same three-state choice as the purchase panel, without the guaranteed-award line.
    /// GetTodayCount may clear the stored daily counter.
    /// </summary>
    void FreshUI()
    {
        uint nCurTime = Player.GetCurServerTime();
        uiMutiTip.text = mDataInterFace.GetLotterField().mMutiTip;

        int todyCount = mDataInterFace.GetTodayCount();
        int leaveCount = mDataInterFace.GetLotterField().mMaxDayFreeCount - todyCount;

        FreeLotter freeLter = mDataInterFace.GetFreeLotterRound();
        int leaveTime = mDataInterFace.GetNextLeaveTime(nCurTime,freeLter);
        if (leaveCount > 0)
        {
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
                string showCont = StrDicField.GetStr(STRDIC_TYPE.LotterFreeCount);
                uiFreeTip.text = string.Format(showCont, leaveCount,
                                                        mDataInterFace.GetLotterField().mMaxDayFreeCount);
                if (uiNeedMoneyIcon.gameObject.activeSelf)
                {
                }
                uiNeedMoney.text = StrDicField.GetStr(STRDIC_TYPE.LotterFreeTip);
            }
        }
        else
        {
            string showCont = StrDicField.GetStr(STRDIC_TYPE.LotterFreeCount);
            uiFreeTip.text = string.Format(showCont, leaveCount,
                                                    mDataInterFace.GetLotterField().mMaxDayFreeCount);
            if (!uiNeedMoneyIcon.gameObject.activeSelf)
            {
                uiNeedMoney.gameObject.SetActive(true);
            }
            uiNeedMoney.text = freeLter.mCostNum.ToString();
        }
    }

    /// <summary>
    /// The forward tween here hides the card, ending in OnHideActiveOver.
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

    /// <summary>
    /// The card refreshes on arrival because the counters may have changed while it was hidden.
    /// </summary>
    void OnShowActiveOver(UITweener tweener)
    {
         FreshUI();
    }
}
