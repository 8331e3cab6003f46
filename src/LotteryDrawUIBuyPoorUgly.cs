/*
 * A purchase panel for the LotteryDrawPoorUglyInterface lottery. It slides in and out with a
 * TweenPosition and sends its buttons to the open panel or back to the look panel. Update does
 * nothing until Init sets mbInit, then redraws the free-draw state about once a second.
 * FreshFreeUI shows one of three states: a countdown with the single-draw price, a free label with
 * the remaining count, or the remaining count with the price. It also shows how many draws remain
 * until the guaranteed award.
 */
using UnityEngine;
/// <summary>
/// 穷丑购买抽奖界面
/// </summary>
public class LotteryDrawUIBuyPoorUgly : MonoBehaviour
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

    public LotteryDrawUILookPoorUgly uiLookUI;
    public LotteryDrawUIOpenPoorUgly uiOpenUI;

    public UILabel uiLeaveGetAward;

    LotteryDrawPoorUglyInterface mDataInterFace;

    float mLastUpdateTime;
    bool mbInit;

    /// <summary>
    /// LotteryDrawUIMain passes in the same interface it gives to the look and open panels of this
    /// type.
    /// </summary>
    public void Init(LotteryDrawPoorUglyInterface inface)
    {
        mbInit = true;
        mDataInterFace = inface;
    }

    /// <summary>
    /// The object is activated before refreshing so the labels are filled before the tween plays it
    /// in.
    /// </summary>
    public void ShowUI()
    {
        gameObject.SetActive(true);
        FreshFreeUI();
        ShowMutiUI();
        uiTweenPath.Play(true);
        uiTweenPath.onFinished = OnTweenShow;
    }

    /// <summary>
    /// Playing backward ends in OnTweenHide, which deactivates the panel.
    /// </summary>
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

    /// <summary>
    /// GetTodayCount may clear the stored daily counter as a side effect.
    /// </summary>
    void FreshFreeUI()
    {
        uint nCurTime = Player.GetCurServerTime();

        int todyCount = mDataInterFace.GetTodayCount();
        int leaveCount = mDataInterFace.GetLotterField().mMaxDayFreeCount - todyCount;

        FreeLotter freeLter = mDataInterFace.GetFreeLotterRound();
        int leaveTime = mDataInterFace.GetNextLeaveTime(nCurTime,freeLter);
        // Example: mMaxDayFreeCount 5 and todyCount 2 give leaveCount 3. With the cooldown over,
        // the tip shows 3 of 5 and the price label shows the free text. With time left, a
        // countdown and mCostNum are shown instead.
        if (leaveCount > 0)
        {
            if (leaveTime > 0)
            {
                string strTime = StrDicField.GetStr(STRDIC_TYPE.LotterFreeTimer);
                string timeShow = GameTool.GetStrTimeBySecond(leaveTime);
                uiFreeTip.text = string.Format(strTime,timeShow);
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

        int leaveMustTime = mDataInterFace.GetNextMustOutTimes();
        uiLeaveGetAward.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LotterPoorLeaveTip), leaveMustTime);
    }

    void ShowMutiUI()
    {
        if (!uiNeedMoneuMutiIcon.gameObject.activeSelf)
        {
            uiNeedMoneuMutiIcon.gameObject.SetActive(true);
        }
        // The multi-draw price and tip come from the type row and do not change while open, so
        // they are set once in ShowUI and not on every refresh.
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
    /// The look panel is shown at the same moment this panel starts sliding out.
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
