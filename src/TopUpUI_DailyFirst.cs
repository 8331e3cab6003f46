/*
 * Shows the daily first top-up rewards from the first award page of TopUpMgr's current page data
 * and a claim button enabled by IsDailyCanReq. It also runs a countdown between DailyBeginTime and
 * DailyEndTime. Award result events and trade-ready events are handled only while the panel is
 * enabled, and each of them refreshes the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUpUI_DailyFirst : MonoBehaviour
{
    public GameObject BuyBtn;
    public GameObject AwardBtn;
    public ItemSlot[] Items;

    public UILabel TimeLimitLB;
    public GameObject MoneyShopBtn;
    /// <summary>
    /// The id sent with RequestAward; it is public, so the serialized value on the object replaces
    /// this default.
    /// </summary>
    public uint mRequestID = 300;

    void Start()
    {
        UIEventListener.Get(AwardBtn).onClick = OnAwardBtn;
        if (MoneyShopBtn != null)
        {
            UIEventListener.Get(MoneyShopBtn).onClick = onMoneyShop;
        }
    }

    /// <summary>
    /// Hides the top-up window before opening the money shop.
    /// </summary>
    void onMoneyShop(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }
    /// <summary>
    /// The slots and button are set from current data before the events are registered; later
    /// changes arrive through the handlers.
    /// </summary>
    void OnEnable()
    {
        InitFrame();
        RegEvents();
    }

    void OnDisable()
    {
        UnRegEvents();
        ResetPanel();
    }

    void ResetPanel()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 0;
            panel.enabled = false;
        }
    }

    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
        EventMgr.RegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
        EventMgr.RegisterEvent(EventEnum.OnTopUpTradeReady, OnTopUpTradeReady);
    }
    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpTradeReady, OnTopUpTradeReady);
    }
    void OnTopUpTradeReady(EventArgEx arg)
    {
        UpdateBtnState();
    }
    void OnTopUpAwardDone(EventArgEx arg)
    {
        UpdateBtnState();
    }

    //======================================================================================
    // UI Events
    void OnAwardBtn(GameObject go)
    {
        Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eDailyFirst, mRequestID);
    }

    /// <summary>
    /// Rewards with a type of 0 or less are skipped, the rest are packed into the slots until the
    /// slots run out, and leftover slots are hidden. The button state and the countdown are set
    /// afterwards.
    /// </summary>
    void InitFrame()
    {
        int uiIndex = 0;
        List<TopUpOpenAward> tList = Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardList;
        for (int i = 0; i < Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardCount; ++i)
        {
            TopUpOpenAward tData = tList[i];
            if (tData.mAwardType <= 0) continue;

            if (uiIndex >= Items.Length) break;

            switch ((TopUpAwardType)tData.mAwardType)
            {
                case TopUpAwardType.eItem:
                case TopUpAwardType.eGem:
                    Items[uiIndex].ShowItem((int)tData.mItemType, (int)tData.mItemNum, ItemSlot.ItemShowType.Type_Item);
                    break;
                case TopUpAwardType.eMoney:
                    Items[uiIndex].ShowMoney((CurrencyType)(int)tData.mItemType, tData.mItemNum, ItemSlot.ItemShowType.Type_Currency);
                    break;
                case TopUpAwardType.eEquip:
                    Items[uiIndex].ShowEquip((int)tData.mItemType, ItemSlot.ItemShowType.Type_Equip);
                    break;
            }
            uiIndex++;
        }
        if (uiIndex < Items.Length)
        {
            for (int i = uiIndex; i < Items.Length; i++)
            {
                Items[i].gameObject.SetActive(false);
            }
        }

        UpdateBtnState();
        UpdateTimeLimit();
    }

    /// <summary>
    /// Both the collider and the grey look follow IsDailyCanReq alone.
    /// </summary>
    void UpdateBtnState()
    {
        bool bCanClick = false;
        if (Singleton<TopUpMgr>.Ins.IsDailyCanReq)
        {
            bCanClick = true;
        }
        AwardBtn.GetComponent<Collider>().enabled = bCanClick;
        UISprite imgTarget = AwardBtn.GetComponent<UIImageButton>().target;
        GameTool.SetImgGray(imgTarget, !bCanClick);
    }

    /// <summary>
    /// Uses the same three-state countdown as the accumulated panel, keyed on the daily times. For
    /// example, a current time of 5000 and an end time of 8600 show 1 hour 0 min 0 sec until the
    /// end, refreshed every second.
    /// </summary>
    private void UpdateTimeLimit()
    {
        if (TimeLimitLB == null)
            return;

        uint nowTime = Player.GetCurServerTime();

        uint beginTime = Singleton<TopUpMgr>.Ins.DailyBeginTime;
        uint endTime = Singleton<TopUpMgr>.Ins.DailyEndTime;
        if (nowTime < beginTime)
        {
            uint timeDiff = beginTime - nowTime;
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_BeginTime) + GetTimeStr(timeDiff);
            Invoke("UpdateTimeLimit", 1.0f);
        }
        else if (nowTime >= beginTime && nowTime < endTime)
        {
            uint timeDiff = endTime - nowTime;
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_EndTime) + GetTimeStr(timeDiff);
            Invoke("UpdateTimeLimit", 1.0f);
        }
        else
        {
            TimeLimitLB.text = StrDicField.GetStr(STRDIC_TYPE.TopUp_ActivityEnd);
        }
    }

    /// <summary>
    /// Dividing by 3600 and then by 24 equals dividing by 86400. For example, 59 gives only 59 sec.
    /// </summary>
    private string GetTimeStr(uint timeDiff)
    {
        string sResult = string.Empty;

        uint dayDiff = timeDiff / 3600 / 24;
        uint hourDiff = (timeDiff % 86400) / 3600;
        uint minDiff = (timeDiff % 3600) / 60;
        uint secDiff = (timeDiff % 60);

        if (dayDiff > 0)
            sResult += dayDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_DAY);
        if (dayDiff != 0 || hourDiff != 0)
            sResult += hourDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_HOUR);
        if (dayDiff != 0 || hourDiff != 0 || minDiff != 0)
            sResult += minDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_MIN);
        if (dayDiff != 0 || hourDiff != 0 || minDiff != 0 || secDiff != 0)
            sResult += secDiff + StrDicField.GetStr(STRDIC_TYPE.TIME_SEC);

        return sResult;
    }
}
