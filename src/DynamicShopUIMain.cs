/*
 * Runs a rotating shop screen for the Endless and CommanderExp shops. It draws a weighted random
 * set of goods from the shop table, shows them as slots, and refreshes them either for free when a
 * timed interval passes or for tokens when the player asks. Update polls once a second and
 * compares the server clock with the stored last-refresh time to start a free refresh when one is
 * due. A paid refresh goes through a confirm dialog and a currency command, and that command's
 * callback finishes it. Every refresh seeds the generator with a time, stores that time, clears
 * purchase records, messages the server and rebuilds the slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicShopUIMain : MonoBehaviour
{
    public GameObject uiRefresh;

    public GameObject uiClose;

    public UILabel uiFreshTime;

    public GameObject uiSellTemplete;

    public UIPanel uiSellPanel;

    public UILabel labelEndlessMoney;

    public UISprite uiMoneyIcon;

    public UILabel uiShopName;

    /// <summary>
    /// Server time of the last refresh started by CheckRefTime; another automatic refresh within 5
    /// seconds of it is suppressed.
    /// </summary>
    private uint mCurFreshTime;

    /// <summary>
    /// Read from the UI argument in OnEnable. Every cost, gap, currency and table filter switches
    /// on it, and other shop types get zero from the cost and gap lookups.
    /// </summary>
    private ShopType mShopType;

    /// <summary>
    /// Time.time of the last once-per-second tick in Update.
    /// </summary>
    private float mFreshTickTime;

    /// <summary>
    /// Time.time of the last accepted refresh click, used by the one-second click throttle.
    /// </summary>
    private float mLastMuitiClickTime;

    /// <summary>
    /// Pool of instantiated slot objects. It only grows, and slot i shows item i of mShowList.
    /// </summary>
    private List<GameObject> uiSellList = new List<GameObject>();

    /// <summary>
    /// Reseeded from a refresh time before each draw, so the goods drawn depend on that stored
    /// time.
    /// </summary>
    private GenRand mRand = new GenRand();

    private List<DynamicShopField> mShowList = new List<DynamicShopField>();

    /// <summary>
    /// Cleared by DoFresh and set again by LoadSucc; while it is false, refresh clicks are ignored.
    /// </summary>
    private bool mBLoadSucc = true;

    private void Start()
    {
        UIEventListener.Get(this.uiRefresh).onClick = new UIEventListener.VoidDelegate(this.SellRefresh);
        UIEventListener.Get(this.uiClose).onClick = new UIEventListener.VoidDelegate(this.CloseUI);
    }

    private void Update()
    {
        float time = Time.time;
        // Throttles the check to once per second of game time; ticks at 10.0 and 10.6 run the body
        // only at 10.0.
        if (time - this.mFreshTickTime < 1f)
        {
            return;
        }
        this.mFreshTickTime = time;
        uint curServerTime = Player.GetCurServerTime();
        sbyte curServerTimeZone = Player.GetCurServerTimeZone();
        // CheckRefTime runs first so that UpdateTime counts down from the stored time after any
        // free refresh it made.
        this.CheckRefTime(curServerTime, curServerTimeZone);
        this.UpdateTime(curServerTime, curServerTimeZone);
    }

    private void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, new EventMgr.Fun(this.RefreshMoney));
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, new EventMgr.Fun(this.RefreshMoney));
        // The shop type must be read before ShowDefault and Init, because both switch on it.
        this.mShopType = UIMgr.GetInstence().GetUIArg<ShopType>(PathConfig.DynamicShopUI, 0);
        this.ShowDefault();
        // Init either makes a due free refresh or redraws the saved list from the stored refresh
        // time.
        this.Init();
        this.RefreshMoney(null);
    }

    public void OnSellFresh()
    {
        this.Init();
    }

    private bool CheckClickTime()
    {
        float time = Time.time;
        // A click is accepted only when more than one second has passed since the last accepted
        // one. A rejected click shows a tip and leaves the timestamp alone.
        if (time - this.mLastMuitiClickTime > 1f)
        {
            this.mLastMuitiClickTime = time;
            return true;
        }
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
        return false;
    }

    private void RefreshMoney(EventArgEx arg)
    {
        // Other shop types leave the label unchanged.
        switch (this.mShopType)
        {
            case ShopType.Endless:
                this.labelEndlessMoney.text = string.Empty + Player.PlayerBase.GetCurrencyCount(CurrencyType.ENDLESSMONEY);
                break;
            case ShopType.CommanderExp:
                this.labelEndlessMoney.text = string.Empty + Player.PlayerBase.GetCurrencyCount(CurrencyType.CMDEXP);
                break;
        }
    }

    private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, new EventMgr.Fun(this.RefreshMoney));
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, new EventMgr.Fun(this.RefreshMoney));
    }

    public void DoSell(DynamicShopField shopField)
    {
    }

    private void SellRefresh(GameObject go)
    {
        if (!this.mBLoadSucc)
        {
            return;
        }
        if (!this.CheckClickTime())
        {
            return;
        }
        // The cost is cast to uint, so the test below only catches a zero cost.
        uint cost = (uint)this.GetFreshCost(this.mShopType);
        if (cost <= 0u)
        {
            uint curServerTime = Player.GetCurServerTime();
            // A free refresh stores the current time floored to a gap boundary. For example, with
            // a 7200 s gap at time 100000 it stores 93600.
            this.OnFresh((uint)this.GetShopRecentyFreeFreshTime(curServerTime, Player.GetCurServerTimeZone(), this.mShopType), curServerTime, true);
        }
        else
        {
            uint count = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
            // With too few tokens the confirm dialog is skipped and the currency command is sent
            // at once.
            if (count < cost)
            {
                this.ProcRefresh(null);
            }
            else
            {
                string msg = string.Format(StrDicField.GetStr(STRDIC_TYPE.FlushTips), cost);
                // Otherwise the player is asked to confirm, and ProcRefresh runs as the confirm
                // callback.
                AgainToVerify.ShowVerifyInfo(msg, new UIEventListener.VoidDelegate(this.ProcRefresh), SettingMgr.PlayFlag.Play_EndlessShop_Refresh);
            }
        }
    }

    private void ProcRefresh(GameObject go)
    {
        // The cost is read again because ProcRefresh is also called directly. Only the two known
        // shop types set a logic type on the command.
        uint cost = (uint)this.GetFreshCost(this.mShopType);
        CommonCurrencyCmd commonCurrencyCmd = new CommonCurrencyCmd();
        if (this.mShopType == ShopType.Endless)
        {
            commonCurrencyCmd.SetType(CurrencyLogicType.CULOGIC_ENDLESSSHOPFRESH);
        }
        else if (this.mShopType == ShopType.CommanderExp)
        {
            commonCurrencyCmd.SetType(CurrencyLogicType.CULOGIC_COMMANDERSHOPFRESH);
        }
        commonCurrencyCmd.SetArgs(new CommonCurrencyCmd.CallBack(this.OnMoneyUse), null);
        commonCurrencyCmd.AddCost(CurrencyType.TOKEN, cost);
        // OnMoneyUse finishes the refresh once the spend has been handled.
        CurrencyExProxy.UseCurrency(commonCurrencyCmd);
        AgainToVerify.CloseVerifyUI();
    }

    private void OnMoneyUse(CurrencyCommand cmd)
    {
        uint curServerTime = Player.GetCurServerTime();
        sbyte curServerTimeZone = Player.GetCurServerTimeZone();
        // If the free interval ran out in the meantime, CheckRefTime has already made a free
        // refresh, so the token spend is cancelled instead.
        if (this.CheckRefTime(curServerTime, curServerTimeZone))
        {
            CurrencyExProxy.CancelUseCurrency();
            return;
        }
        // A paid refresh stores the exact current time, not a boundary. Because that time is
        // floored later, the next free refresh is unchanged: a paid refresh at 100900 with a 7200
        // s gap still leaves the next free one at 108000.
        this.OnFresh(curServerTime, curServerTime, false);
    }

    private void DoFresh()
    {
        this.mShowList.Clear();
        this.mShowList = this.GetRandomSell();
        // Only the missing slots are instantiated; existing ones are reused.
        for (int i = this.uiSellList.Count; i < this.mShowList.Count; i++)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(this.uiSellTemplete) as GameObject;
            gameObject.transform.parent = this.uiSellPanel.transform;
            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject.transform.localScale = this.uiSellTemplete.transform.localScale;
            gameObject.SetActive(true);
            this.uiSellList.Add(gameObject);
        }
        int rowIndex = 0;
        using (List<DynamicShopField>.Enumerator enumerator = this.mShowList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DynamicShopField current = enumerator.Current;
                // Each slot receives its item, the shop type and its row index.
                this.uiSellList[rowIndex].GetComponent<DynamicShopUISellTemplete>().ShowUI(current, this.mShopType, rowIndex);
                rowIndex++;
            }
        }
        UITable table = this.uiSellPanel.GetComponent<UITable>();
        table.columns = 2;
        table.repositionNow = true;
        table.Reposition();
        // A PanelLoader is added once. Its callback is then pointed at LoadSucc, and refresh
        // clicks stay blocked until it fires.
        if (base.GetComponent<PanelLoader>() == null)
        {
            base.gameObject.AddComponent<PanelLoader>();
        }
        base.gameObject.GetComponent<PanelLoader>().onCallback = new PanelLoader.OnCallback(this.LoadSucc);
        this.mBLoadSucc = false;
    }

    private void LoadSucc()
    {
        this.mBLoadSucc = true;
    }

    private void CloseUI(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.DynamicShopUI);
    }

    /// <summary>
    /// Draws up to EndlessShopMaxSellCount goods for either shop type without repeats, each round
    /// weighted by mRandom among rows whose mShopIndex is not yet picked.
    /// </summary>
    private List<DynamicShopField> GetRandomSell()
    {
        this.mRand.GetRand(0, 100);
        List<DynamicShopField> list = new List<DynamicShopField>();
        uint maxSellCount = GameConfigField.GetValue(GameConfigKeys.EndlessShopMaxSellCount);
        for (int i = 0; i < maxSellCount; i++)
        {
            int totalWeight = 0;
            // The first pass sums the weights of this shop's unpicked rows. It stops at the first
            // other-type row after weight is found, so this shop's rows must sit together in table
            // order.
            foreach (DynamicShopField current in Table<DynamicShopField>.GetElemAt())
            {
                if (current == null)
                {
                    continue;
                }
                if (current.mShopType != this.mShopType)
                {
                    if (totalWeight > 0)
                    {
                        break;
                    }
                    continue;
                }
                bool alreadyPicked = false;
                foreach (DynamicShopField picked in list)
                {
                    if (picked.mShopIndex == current.mShopIndex)
                    {
                        alreadyPicked = true;
                        break;
                    }
                }
                if (alreadyPicked)
                {
                    continue;
                }
                totalWeight += current.mRandom;
            }
            int weightSum = 0;
            int rand = this.mRand.GetRand(0, totalWeight);
            // The second pass walks the same rows, adding weight, and picks the first row whose
            // running sum reaches rand. With weights 10, 30, 60 and rand 35, the sums go 10, 40,
            // so the second row is picked.
            foreach (DynamicShopField candidate in Table<DynamicShopField>.GetElemAt())
            {
                if (candidate == null)
                {
                    continue;
                }
                if (candidate.mShopType != this.mShopType)
                {
                    if (weightSum > 0)
                    {
                        break;
                    }
                    continue;
                }
                bool alreadyPicked = false;
                foreach (DynamicShopField picked in list)
                {
                    if (picked.mShopIndex == candidate.mShopIndex)
                    {
                        alreadyPicked = true;
                        break;
                    }
                }
                if (alreadyPicked)
                {
                    continue;
                }
                weightSum += candidate.mRandom;
                if (weightSum >= rand)
                {
                    list.Add(candidate);
                    break;
                }
            }
        }
        return list;
    }

    private void UpdateTime(uint nCurTime, sbyte nTimeZone)
    {
        int shopLastFreeFreshTime = this.GetShopLastFreeFreshTime(nCurTime, nTimeZone, this.mShopType);
        // Remaining time is the gap minus the time since the floored last refresh, clamped at 0.
        // With a 7200 s gap, last 100800 and now 104400, it shows 3600 s.
        int elapsed = (int)nCurTime - shopLastFreeFreshTime;
        int freshGapsTime = this.GetFreshGapsTime(this.mShopType);
        int remaining = freshGapsTime - elapsed;
        if (remaining < 0)
        {
            remaining = 0;
        }
        this.uiFreshTime.text = GameTool.GetStrTimeBySecond(remaining);
    }

    private bool CheckRefTime(uint nCurTime, sbyte nTimeZome)
    {
        int freshGapsTime = this.GetFreshGapsTime(this.mShopType);
        int shopLastFreeFreshTime = this.GetShopLastFreeFreshTime(nCurTime, nTimeZome, this.mShopType);
        // A refresh is due when now reaches the floored last refresh plus the gap and more than 5
        // seconds have passed since the last automatic refresh. Widening to long keeps the
        // uint/int comparison exact.
        if ((long)((ulong)nCurTime) >= (long)shopLastFreeFreshTime + (long)freshGapsTime && nCurTime - this.mCurFreshTime > 5u)
        {
            int shopRecentyFreeFreshTime = this.GetShopRecentyFreeFreshTime(nCurTime, nTimeZome, this.mShopType);
            // The refresh is recorded at now floored to the gap boundary.
            this.OnFresh((uint)shopRecentyFreeFreshTime, nCurTime, true);
            this.mCurFreshTime = nCurTime;
            return true;
        }
        return false;
    }

    private void ShowDefault()
    {
        CurrencyType id = CurrencyType.ENDLESSMONEY;
        string shopName = string.Empty;
        switch (this.mShopType)
        {
            case ShopType.Endless:
                id = CurrencyType.ENDLESSMONEY;
                shopName = StrDicField.GetStr(STRDIC_TYPE.EndlessShopName);
                break;
            case ShopType.CommanderExp:
                id = CurrencyType.CMDEXP;
                shopName = StrDicField.GetStr(STRDIC_TYPE.CmdExpShopName);
                break;
        }
        this.uiShopName.text = shopName;
        CurrencyField field = Table<CurrencyField>.GetField((int)id);
        this.uiMoneyIcon.gameObject.AddComponent<SpriteLoader>();
        this.uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = field.mStrAtlas;
        this.uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().spriteName = field.mStrSpriteName;
        this.uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().makePixel = true;
    }

    private void Init()
    {
        uint curServerTime = Player.GetCurServerTime();
        sbyte curServerTimeZone = Player.GetCurServerTimeZone();
        if (!this.CheckRefTime(curServerTime, curServerTimeZone))
        {
            // When nothing is due, reseeding from the stored time redraws the list shown before.
            uint shopLastFreshTime = PlayerInterface.GetShopLastFreshTime(this.mShopType);
            this.mRand.SRand(shopLastFreshTime);
            this.DoFresh();
        }
    }

    private void OnFresh(uint nLastFreshTime, uint nCurTime, bool bFree)
    {
        // The seed is set before DoFresh draws, and the same time is stored for later due checks.
        this.mRand.SRand(nLastFreshTime);
        PlayerInterface.SetShopLastFreshTime(this.mShopType, nLastFreshTime);
        PlayerInterface.ClearShopBuyMD(this.mShopType);
        if (bFree)
        {
            this.SendFreeFreshMsg(this.mShopType, nCurTime);
        }
        else
        {
            this.SendFreshMsg(this.mShopType, nCurTime);
        }
        this.DoFresh();
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_SHOP);
    }

    /// <summary>
    /// SendFreshMsg and SendFreeFreshMsg differ only in the operation type they send.
    /// </summary>
    private void SendFreshMsg(ShopType etype, uint nCurTime)
    {
        CGEndlessShop shopMsg = new CGEndlessShop();
        shopMsg.ClientTime = nCurTime;
        shopMsg.ShopType = (byte)this.mShopType;
        shopMsg.SetOperType((byte)CGEndlessShop.EndlessShopMsgType.Refresh);
        Player.SendMessage(shopMsg);
    }

    private void SendFreeFreshMsg(ShopType etype, uint nCurTime)
    {
        CGEndlessShop shopMsg = new CGEndlessShop();
        shopMsg.ClientTime = nCurTime;
        shopMsg.ShopType = (byte)this.mShopType;
        shopMsg.SetOperType((byte)CGEndlessShop.EndlessShopMsgType.FreeFresh);
        Player.SendMessage(shopMsg);
    }

    private int GetFreshGapsTime(ShopType etype)
    {
        int gapSeconds = 0;
        switch (etype)
        {
            case ShopType.Endless:
                // The configured gap is in minutes and is converted to seconds; 120 gives 7200.
                gapSeconds = (int)GameConfigField.GetValue(GameConfigKeys.EndlessShopTimeFreshGap) * 60;
                break;
            case ShopType.CommanderExp:
                gapSeconds = (int)GameConfigField.GetValue(GameConfigKeys.CmdExpShopTimeFreshGap) * 60;
                break;
        }
        return gapSeconds;
    }

    private int GetFreshCost(ShopType etype)
    {
        int cost = 0;
        switch (etype)
        {
            case ShopType.Endless:
                cost = (int)GameConfigField.GetValue(GameConfigKeys.EndlessShopFreshCost);
                break;
            case ShopType.CommanderExp:
                cost = (int)GameConfigField.GetValue(GameConfigKeys.CmdExpShopFreshCost);
                break;
        }
        return cost;
    }

    private int GetShopLastFreeFreshTime(uint nCurTime, sbyte nTimeZone, ShopType etype)
    {
        int freshGapsTime = this.GetFreshGapsTime(etype);
        uint shopLastFreshTime = PlayerInterface.GetShopLastFreshTime(this.mShopType);
        // Floors the stored refresh time to a multiple of the gap, so the configured gap must be
        // nonzero. For example, 100900 with a 7200 s gap gives 100800.
        int intervalCount = (int)shopLastFreshTime / freshGapsTime;
        return intervalCount * freshGapsTime;
    }

    private int GetShopRecentyFreeFreshTime(uint nCurTime, sbyte nTimeZone, ShopType etype)
    {
        int freshGapsTime = this.GetFreshGapsTime(etype);
        // Floors the current time to the start of its interval in the same way.
        int intervalCount = (int)nCurTime / freshGapsTime;
        return intervalCount * freshGapsTime;
    }
}
