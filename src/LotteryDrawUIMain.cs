/*
 * Root of the draw screen. On each enable it loads both LotterTypeField rows into one interface
 * per type and passes that shared interface to the look, buy and open panels of that type, so all
 * panels read the same state. It resets the layout to the two look cards with the open panels
 * hidden, fills the cards at once, and shows four currency counts that stay current through
 * OnMoneyChange. Enabling and disabling pair the money-event registration and the GameInputEx hold
 * and recover calls.
 */
using UnityEngine;

/// <summary>
/// 抽奖机器人主界面
/// </summary>
public class LotteryDrawUIMain : MonoBehaviour
{
    public UILabel uiMoneyCount;
    public UILabel uiOreCount;
    public UILabel uiSinOreCount;
    public UILabel uiTokenCount;

    public GameObject uiClose;

    public GameObject uiCenterLookUI;

    public LotteryDrawUILookPoorUgly uiPoorLook;
    public LotteryDrawUILookRichHandsome uiRichLook;
    
    public LotteryDrawUIBuyPoorUgly uiPoorBuy;
    public LotteryDrawUIBuyRichHandsome uiRichBuy;

    public LotteryDrawUIOpenPoorUgly uiPoorOpen;
    public LotteryDrawUIOpenRichHandsome uiRichOpen;

    LotteryDrawPoorUglyInterface mPoorInterface = new LotteryDrawPoorUglyInterface();
    LotteryDrawRichHandsomeInterface mRichInterface = new LotteryDrawRichHandsomeInterface();

    void OnEnable()
    {
        // The type rows are reloaded on every enable, so the panels see the current table data.
        LotterTypeField outFd = Table<LotterTypeField>.GetField((int)LotterType.ELT_POOR_UGLY);
        mPoorInterface.SetLotterField(outFd);
        outFd = Table<LotterTypeField>.GetField((int)LotterType.ELT_RICH_HANDSOME);
        mRichInterface.SetLotterField(outFd);
        // The Init calls must come before ShowUIFirst, because the look cards read the interface's
        // type row while refreshing.
        uiPoorLook.Init(mPoorInterface);
        uiPoorOpen.Init(mPoorInterface);
        uiPoorBuy.Init(mPoorInterface);
        
        uiRichLook.Init(mRichInterface);
        uiRichBuy.Init(mRichInterface);
        uiRichOpen.Init(mRichInterface);

        uiCenterLookUI.SetActive(true);
        uiPoorLook.gameObject.SetActive(true);
        uiRichLook.gameObject.SetActive(true);
        uiPoorOpen.gameObject.SetActive(false);
        uiRichOpen.gameObject.SetActive(false);
        uiPoorLook.ShowUIFirst();
        uiRichLook.ShowUIFirst();

        ShowMoney();
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);

        // Adds PanelLoader only when it is missing, so enabling again does not add a duplicate.
        if (transform.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

        // Paired with RecoverListener in OnDisable.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
        GameInputEx.RecoverListener();
    }

    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
    }
    
    void Start()
    {
        UIEventListener.Get(uiClose).onClick = CloseUI;
    }

    void CloseUI(GameObject go)
    {
        // Firing OnFreeLotterOpen makes LotterBoxUI recount its badge after any draws made on this
        // screen, before the screen is hidden.
        EventMgr.FireEvent(EventEnum.OnFreeLotterOpen);
        UIMgr.GetInstence().HideUI(PathConfig.LotteryDrawUI);
    }

    void ShowMoney()
    {
        uiMoneyCount.text = PlayerBaseInfoInterface.GetCurrency(CurrencyType.MONEY).ToString();
        uiOreCount.text = PlayerBaseInfoInterface.GetCurrency(CurrencyType.ORE).ToString();
        uiSinOreCount.text = PlayerBaseInfoInterface.GetCurrency(CurrencyType.SENIORORE).ToString();
        uiTokenCount.text = PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN).ToString();
    }

    void OnMoneyChange(EventArgEx arg)
    {
        ShowMoney();
    }
}
