/*
 * Drives the gambling event screen and wires exit, single pull, ten pulls, the exchange recipes,
 * help and currency icons to GamblingLogic calls in Start. Start first runs CheckOverTime so
 * new-event and new-day resets happen before anything is shown. It then fills the static parts
 * once: dates, costs, currency names and icons. The dynamic parts (the free-pull label, balances
 * and progress bars) are filled at start, after each successful action and on every
 * OnGamblingInfoChg event.
 */
using UnityEngine;

public class GamblingUI : MonoBehaviour
{
    public UILabel labelOpenTime;       //开启时间
    public UILabel labelBtn;
    public UILabel[] labelItemNames;            //道具名称
    public UILabel[] labelItemNums;             //道具数量/需要的数量
    public UISlider[] sliderItems;              //道具数量进度条

    public UILabel labelMoney1;	//"抽奖"按钮下面的钱
    public UILabel labelMoney2;	//"十连抽"按钮下面的钱

    public GameObject	objExit;
    public GameObject[] objItemBtns;	//道具组合按钮 0 1
    public GameObject	objGambling1;	//单抽
    public GameObject	objGambling2;	//十连抽
    public GameObject    objExplain; //说明按钮
    public int           explainID;
    public UISprite[] imgMoneys = null;

    void Start()
    {
        UIEventListener.Get(objExit).onClick += OnClkExit;
        UIEventListener.Get(objGambling1).onClick += OnClkGamling1;
        UIEventListener.Get(objGambling2).onClick += OnClkGamling2;
        UIEventListener.Get(objExplain).onClick += OnClkExplain;
        for (int i = 0; i < objItemBtns.Length; ++i)
        {
            UIEventListener.Get(objItemBtns[i]).onClick += OnClkItem;
        }
        for (int i = 0; i < imgMoneys.Length; i++)
        {
            UIEventListener.Get(imgMoneys[i].gameObject).onClick += onClkMoneyImg;
        }
        // Runs before RefreshDymUI so the free-pull count shown has already been reset for a new
        // day or event.
        Singleton<GamblingLogic>.Instance().CheckOverTime(Player.GetCurServerTime());
        RefreshStaticUI();
        RefreshDymUI();
        // Unregistered in OnDestroy, so the handler lives exactly as long as this object.
        EventMgr.RegisterEvent(EventEnum.OnGamblingInfoChg, RefreshDymInfo);
    }

    public void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnGamblingInfoChg, RefreshDymInfo);

		ItemToolTip.HideToolTip();
    }

    void RefreshDymInfo(EventArgEx arg)
    {
        RefreshDymUI();
    }

    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.GamblingUI);
    }

    /// <summary>
    /// Finds the clicked button's position and passes it as the recipe index; a button missing from
    /// the array falls back to 0. The labels refresh only when Combining succeeds.
    /// </summary>
    void OnClkItem(GameObject obj)
    {
        int iIdx = 0;
        for (int i = 0; i < objItemBtns.Length; ++i)
        {
            if (objItemBtns[i] == obj)
            {
                iIdx = i;
                break;
            }
        }
        if (!Singleton<GamblingLogic>.Instance().Combining(iIdx))
        {
            return;
        }
        RefreshDymUI();
    }

    /// <summary>
    /// Matches the clicked icon to its position and shows a tooltip for the currency of the recipe
    /// at that position, with the current balance. Nothing is shown if the position is past the end
    /// of miCombiningIDs.
    /// </summary>
    void onClkMoneyImg(GameObject obj)
    {
        int curIdx = 0;
        for (int i = 0; i < imgMoneys.Length; i++)
        {
            if (imgMoneys[i].gameObject == obj)
            {
                curIdx = i;
                break;
            }
        }
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingLogic.GamblingId);
        for (int i = 0; i < pCfg.miCombiningIDs.Length; i++)
        {
            if (i == curIdx)
            {
                GamblingCombiningField pCombingCfg = Table<GamblingCombiningField>.GetField(pCfg.miCombiningIDs[i]);
                int count= (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)pCombingCfg.miNeedMoneyType);
                ItemToolTip.ShowCurrencyTip(pCombingCfg.miNeedMoneyType, count);
                break;
            }
        }
    }

    void OnClkGamling1(GameObject obj)
    {
        if (!Singleton<GamblingLogic>.Instance().Gambling1())
        {
            return;
        }
        RefreshDymUI();
    }

    void OnClkGamling2(GameObject obj)
    {
        if (!Singleton<GamblingLogic>.Instance().Gambling10())
        {
            return;
        }
        RefreshDymUI();
    }

    void OnClkExplain(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, explainID);
    }

    /// <summary>
    /// The time format receives begin day, begin month, end day and end month, in that order; the
    /// years are read but not shown. The recipe loop expects labelItemNames and imgMoneys to have
    /// at least as many entries as miCombiningIDs. LoadSpriteRes then loads the sprites assigned in
    /// the loop.
    /// </summary>
    void RefreshStaticUI()
    {
        int iBeginYear, iBeginMonth, iBeginDay;
        Singleton<GamblingLogic>.Instance().GetBeginTime(out iBeginYear, out iBeginMonth, out iBeginDay);

        int iEndYear, iEndMonth, iEndDay;
        Singleton<GamblingLogic>.Instance().GetEndTime(out iEndYear, out iEndMonth, out iEndDay);
        string strTime = StrDicField.GetStr(STRDIC_TYPE.GamblingTime);
        strTime = string.Format(strTime, iBeginDay, iBeginMonth, iEndDay, iEndMonth);
        labelOpenTime.text = strTime;

        GamblingField pCfg = Table<GamblingField>.GetField(GamblingLogic.GamblingId);
        labelMoney1.text = pCfg.miCostMoney1.ToString();
        labelMoney2.text = pCfg.miCostMoney10.ToString();
        for (int i = 0; i < pCfg.miCombiningIDs.Length; i++)
        {
            GamblingCombiningField pCombingCfg = Table<GamblingCombiningField>.GetField(pCfg.miCombiningIDs[i]);
            labelItemNames[i].text = CurrencyField.GetMoneyNameByMoneyType(pCombingCfg.miNeedMoneyType);
            string assetPath = CurrencyField.GetMoneyIconAssetPath(false, pCombingCfg.miNeedMoneyType);
            string imgName = CurrencyField.GetMoneyIconImgName(false, pCombingCfg.miNeedMoneyType);
            UIResHelper.SetSpriteImg(imgMoneys[i], assetPath, imgName);
        }
        UIResHelper.LoadSpriteRes(this.gameObject);
    }

    /// <summary>
    /// Reads only the first two recipes, matching the two fixed labels and sliders. Each label
    /// shows balance/needed, such as "7/10", with the slider at 0.7. Balances above the requirement
    /// are capped at a full bar.
    /// </summary>
    void RefreshDymUI()
    {
        int iRemainCount = Singleton<GamblingLogic>.Instance().GetRemainFreeTime();
        string strOneTimeTip = StrDicField.GetStr(STRDIC_TYPE.GamblingOneTime);
        if (iRemainCount > 0)
        {
            strOneTimeTip = string.Format(StrDicField.GetStr(STRDIC_TYPE.GamblingFreeTime), iRemainCount);
        }
        labelBtn.text = strOneTimeTip;

        int iNeedNum1 = 0;
        int iNeedNum2 = 0;
        int iCount1 = 0;
        int iCount2 = 0;
        GamblingField pCfg = Table<GamblingField>.GetField(GamblingLogic.GamblingId);
        GamblingCombiningField pCombingCfg1 = Table<GamblingCombiningField>.GetField(pCfg.miCombiningIDs[0]);
        GamblingCombiningField pCombingCfg2 = Table<GamblingCombiningField>.GetField(pCfg.miCombiningIDs[1]);

        iNeedNum1 = pCombingCfg1.miNeedMoneyNum;
        iNeedNum2 = pCombingCfg2.miNeedMoneyNum;
        iCount1 = (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)pCombingCfg1.miNeedMoneyType);
        iCount2 = (int)Player.PlayerBase.GetCurrencyCount((CurrencyType)pCombingCfg2.miNeedMoneyType);

        labelItemNums[0].text = iCount1.ToString() + "/" + iNeedNum1.ToString();
        labelItemNums[1].text = iCount2.ToString() + "/" + iNeedNum2.ToString();

        sliderItems[0].sliderValue = Mathf.Min(iCount1 * 1f / iNeedNum1, 1f);
        sliderItems[1].sliderValue = Mathf.Min(iCount2 * 1f / iNeedNum2, 1f);
    }
}
