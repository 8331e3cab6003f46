/*
 * Switches the daily lottery window between its lottery, point-reward and rank tabs. Each switch
 * goes through SetGameObjState, which shows one panel, disables that panel's tab button and
 * initializes it. It then blocks all button clicks until the PanelLoader callback reports that
 * loading is done. The rank panel is not shown on click: clicking its tab sends the rank request,
 * and the panel appears when an OnEDLMsg event reports rank data or rank reward success.
 */
using UnityEngine;

public class EveryDayLotteryMainUI : MonoBehaviour
{
    private enum BtnType
    {
        BTN1 = 0,
        BTN2 = 1,
        RANKBTN = 2,
    }

    public GameObject mBtn1;
    public GameObject mBtn2;
    public GameObject mRankBtn;
    public GameObject mCloseBtn;

    public GameObject mLotteryUI;
    public GameObject mPointUI;
    public GameObject mRankUI;


    private BtnType mBtnType = BtnType.BTN1;

    private bool mbLoadSucc = true;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(mBtn1).onClick = OnClickBtn1;
        UIEventListener.Get(mBtn2).onClick = OnClickBtn2;
        UIEventListener.Get(mRankBtn).onClick = OnClickRank;
        UIEventListener.Get(mCloseBtn).onClick = OnClickClose;

        BtnType eType = BtnType.BTN1;
        // A single UI argument opens the window on the rank tab; otherwise it opens on the lottery
        // tab.
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.EveryDayLotteryUI) == 1)
        {
            eType = BtnType.RANKBTN;
        }
        Init(eType);
    }

    void OnEnable()
    {
        // The handler is registered while the window is enabled and removed on disable, so rank
        // replies refresh only an active window.
        EventMgr.RegisterEvent(EventEnum.OnEDLMsg, OnEDLMsg);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnEDLMsg, OnEDLMsg);
    }

    void OnEDLMsg(EventArgEx arg)
    {
        byte nType = arg.Get<byte>(0);

        // Other message types are ignored here.
        if (nType == (byte)CGEveryDayLottery.CGType.GC_EDL_RANK_DATA_SUCC || nType == (byte)CGEveryDayLottery.CGType.GC_EDL_RANK_REWARD_SUCC)
        {
            SetGameObjState();
        }
    }

    void OnClickBtn1(GameObject obj)
    {
        if (mBtnType == BtnType.BTN1)
            return;
        if (!mbLoadSucc)
            return;

        // The lottery and point tabs both require the lottery period to be open; the rank tab has
        // no date check.
        if (!EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLottery, Player.GetCurServerTime()))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;
        }
        mBtnType = BtnType.BTN1;
        SetGameObjState();
    }

    void OnClickBtn2(GameObject obj)
    {
        if (mBtnType == BtnType.BTN2)
            return;
        if (!mbLoadSucc)
            return;

        if (!EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLottery, Player.GetCurServerTime()))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;
        }
        mBtnType = BtnType.BTN2;
        SetGameObjState();
    }

    void OnClickRank(GameObject obj)
    {
        if (mBtnType == BtnType.RANKBTN)
            return;
        if (!mbLoadSucc)
            return;

        // The type is set before the request so that the reply's SetGameObjState shows the rank
        // panel; the panel currently shown stays up until then.
        mBtnType = BtnType.RANKBTN;
        EDLMananger.SendRankMsg(); 
    }

    void OnClickClose(GameObject obj)
    {
        if (!mbLoadSucc)
            return;

        UIMgr.GetInstence().HideUI(PathConfig.EveryDayLotteryUI);
    }

    void Init(BtnType type)
    {
        mBtnType = type;
        SetGameObjState();
        return;
    }

    void SetGameObjState()
    {
        // All buttons are re-enabled and all panels hidden first, so that only the selected tab
        // ends up active.
        mBtn1.GetComponent<UIImageButton>().Enable(true);
        mBtn2.GetComponent<UIImageButton>().Enable(true);
        mRankBtn.GetComponent<UIImageButton>().Enable(true);

        mPointUI.SetActive(false);
        mLotteryUI.SetActive(false);
        mRankUI.SetActive(false);

        mLotteryUI.SetActive(false);

        if (mBtnType == BtnType.BTN1)
        {
            mBtn1.GetComponent<UIImageButton>().Enable(false);
            mLotteryUI.SetActive(true);
            mLotteryUI.GetComponent<EveryDayLottery_LotteryUI>().Init();
        }
        else if (mBtnType == BtnType.BTN2)
        {
            mBtn2.GetComponent<UIImageButton>().Enable(false);
            mPointUI.SetActive(true);
            mPointUI.GetComponent<EveryDayLottery_PointRewardUI>().Init();
        }
        else if (mBtnType == BtnType.RANKBTN)
        {
            mRankBtn.GetComponent<UIImageButton>().Enable(false);
            mRankUI.SetActive(true);
            mRankUI.GetComponent<EveryDayLottery_RankUI>().Init();
        }

        AddPanelLoader();
    }

    public void AddPanelLoader()
    {
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        // The callback is reassigned and mbLoadSucc is cleared on every state change, so clicks
        // stay ignored until LoadSucc runs.
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mbLoadSucc = false;
    }

    private void LoadSucc()
    {
        mbLoadSucc = true;
    }
}
