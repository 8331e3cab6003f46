/*
 * Draws one shop good as a bar from its MoneyShopField row and forwards clicks to MoneyShopUI.
 * SetUp fills in the name, price, caption, sale badge, icon loader and remaining-count labels.
 * Cash-priced goods are passed to SetUpCashBar, which shows prices in hundredths and uses its own
 * discount format. A click must pass the cash-activity check, the static bBuyingLock and the
 * per-good cash trading lock before ItemBarOnClick runs, and the lock background is refreshed
 * afterwards.
 */
using System;
using UnityEngine;

public class MoneyShop_ItemBar : MonoBehaviour {
    /// <summary>
    /// Set by SetUp. OnClick and CheckAddCASH read it.
    /// </summary>
    public int goodID;
    public int mItemID;
    public MoneyShopUI moneyShopMain;
    public UISprite icon;
    public UILabel goodName;
    public UILabel costMoney;
    public UILabel cutOff;
    public UISprite moneyIcon;

    public UILabel oriPrice;
    public GameObject oriPriceLine;
    public UISprite newSign;
    public GameObject ItemIcon;

    public UILabel countLmName;
    public UILabel countLmCount;
    public UISprite mBackground;
    public UISprite mLockBackground;

    /// <summary>
    /// Badge sprite names that SetSaleFlag chooses from according to the good's SaleFlag.
    /// </summary>
    public string saleFlag_Recommand;
    public string saleFlag_Sales;
    public string saleFlag_New;
    public string saleFlag_Hot;
    
    void Start()
    {
        UIEventListener.Get(ItemIcon).onClick = OnClickItem;
    }

    public void SetUp(int gID)
    {
        goodID = gID;
        MoneyShopField msf = Table<MoneyShopField>.GetField(goodID);
        mItemID = msf.ItemID;
        // Goods with no item disable the icon's collider, so clicking the icon cannot open a
        // tooltip.
        if (mItemID <= 0)
        {
            ItemIcon.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            ItemIcon.GetComponent<BoxCollider>().enabled = true;
        }
        // Cash-priced goods are set up entirely by SetUpCashBar, and nothing below runs for them.
        if (msf.ConsumeMoneyType == (int)CurrencyType.CASH)
        {
            SetUpCashBar(goodID);
            return;
        }
        goodName.text = msf.GoodName;
        // check has add Cash
        if (msf.LongPayDays > 0)
        {
            // The parameter is compared with the configured day limit. A value from 1 up to the
            // limit appends the buy-again text, a value above the limit appends the already-bought
            // text, and 0 or less appends nothing.
            int dayDiff = Player.PlayerBase.GetPlayerParam(msf.MoneyShopMD[2].mIndex, msf.MoneyShopMD[2].mStart,
                msf.MoneyShopMD[2].mLen);
            int cfg = (int)GameConfigField.GetValue(GameConfigKeys.MONTHCARD_BUY_LIMIT_DAY);
            if (dayDiff > 0 && dayDiff <= cfg)
            {
                goodName.text += StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyAgain);
            }
            else if (dayDiff > cfg)
            {
                goodName.text += StrDicField.GetStr(STRDIC_TYPE.MoneyShop_AlreadyBuy);
            }
        }

        CurrencyField cf = Table<CurrencyField>.GetField(msf.ConsumeMoneyType);
        costMoney.text = string.Empty + msf.ConsumeMoneyNum;

        if(msf.CutOff > 0)
        {
            oriPrice.gameObject.SetActive(true);
            // CutOff is in tenths here. A price of 80 at CutOff 8 gives 80 / 0.8 = 100 as the
            // original price, rounded down.
            oriPrice.text = Mathf.FloorToInt(msf.ConsumeMoneyNum / ((float)msf.CutOff / 10)).ToString();
            oriPriceLine.SetActive(true);
        }
        else
        {
            oriPrice.gameObject.SetActive(false);
            oriPriceLine.SetActive(false);
        }
        // Caption priority: discount first, then long-pay info, then the sale window. Only the
        // first that applies is shown.
        if (msf.CutOff > 0)
        {
            cutOff.text = msf.CutOff.ToString() + "折";
        }
        else if (msf.LongPayDays > 0)
        {
            CurrencyField payTypeField = Table<CurrencyField>.GetField(msf.LongPayType);
            string cOff = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopPayBackInfo).mStrContent, 
                msf.LongPayDays.ToString(), msf.LongPayNum);
            cutOff.text = cOff + payTypeField.mMoneyName;
        }
        else if (msf.SellBeginTime != default(DateTime))
        {
            DateTime mCurTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
            if (msf.SellBeginTime > mCurTime)
            {
                cutOff.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShop_SellBegTime) + msf.SellBeginTime.ToShortDateString();
            }
            else if (msf.SellEndTime > mCurTime)
            {
                cutOff.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShop_SellEndTime) + msf.SellEndTime.ToShortDateString();
            }
            else if (mCurTime >= msf.SellEndTime)
            {
                //hide
                gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            cutOff.text = string.Empty;
        }
        moneyIcon.spriteName = cf.mStrSpriteName;
        SetSaleFlag(msf);
        //Image Sprite
        if (GetComponent<SpriteLoader>() == null)
        {
            SpriteLoader loader = icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = msf.AtlasDir;
            loader.spriteName = msf.SpriteName;
        }

        // Limited goods hide the name label and show the count labels: the remaining purchases, or
        // an empty message once none are left, chosen by BuyType 0 or 1. Any other BuyType leaves
        // the count text empty. All of this runs only when countLmName is assigned.
        if (msf.BuyCount > 0)
        {
            if (countLmName != null)
            {
                countLmName.gameObject.SetActive(true);
                countLmCount.gameObject.SetActive(true);
                goodName.gameObject.SetActive(false);
                int count = msf.CurBuyCount;
                int left = msf.MaxBuyCount - count;

                if (left > 0)
                {
                    string ss = string.Empty;
                    if (msf.BuyType == 0)
                    {
                        ss = string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyTimeLeft), 
                            (msf.MaxBuyCount - count));
                    }
                    else if (msf.BuyType == 1)
                    {
                        ss = string.Format(StrDicField.GetStr(STRDIC_TYPE.BuyCount), 
                            (msf.MaxBuyCount - count));
                    }
                    countLmCount.text = ss;
                }
                else
                {
                    string ss = string.Empty;
                    if (msf.BuyType == 0)
                    {
                        ss = StrDicField.GetStr(STRDIC_TYPE.MoneyShop_CountEmpty);
                    }
                    else if (msf.BuyType == 1)
                    {
                        ss = StrDicField.GetStr(STRDIC_TYPE.BuyCountNot);
                    }
                    countLmCount.text = ss;
                }

                countLmName.text = msf.GoodName;
            }
        }
        else
        {
            if (countLmName != null)
            {
                countLmName.gameObject.SetActive(false);
                countLmCount.gameObject.SetActive(false);
            }
            goodName.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cash prices are stored in hundredths, so ConsumeMoneyNum 3000 is shown as 30 followed by the
    /// currency name.
    /// </summary>
    void SetUpCashBar(int gID)
    {
        goodID = gID;
        MoneyShopField msf = Table<MoneyShopField>.GetField(goodID);
        goodName.text = msf.GoodName;
        // check has add Cash
        if (msf.LongPayDays > 0)
        {
            int dayDiff = Player.PlayerBase.GetPlayerParam(msf.MoneyShopMD[2].mIndex, msf.MoneyShopMD[2].mStart,
                msf.MoneyShopMD[2].mLen);
            int cfg = (int)GameConfigField.GetValue(GameConfigKeys.MONTHCARD_BUY_LIMIT_DAY);
            if (dayDiff > 0 && dayDiff <= cfg)
            {
                goodName.text += StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyAgain);
            }
            else if (dayDiff > cfg)
            {
                goodName.text += StrDicField.GetStr(STRDIC_TYPE.MoneyShop_AlreadyBuy);
            }
        }

        CurrencyField cf = Table<CurrencyField>.GetField(msf.ConsumeMoneyType);
        costMoney.text = (msf.ConsumeMoneyNum / 100.0f) + string.Empty + cf.mMoneyName;

        if (msf.CutOff > 0)
        {
            oriPrice.gameObject.SetActive(true);
            // CutOff is read in hundredths here. A price of 3000 with CutOff 75 gives 30 / 0.75 =
            // 40 as the original price, rounded up. The caption passes 75 / 10 = 7.5 to its
            // format.
            oriPrice.text = Mathf.CeilToInt(((float)msf.ConsumeMoneyNum / 100) / (msf.CutOff / 100f)).ToString();
            oriPriceLine.SetActive(true);
        }
        else
        {
            oriPrice.gameObject.SetActive(false);
            oriPriceLine.SetActive(false);
        }

        if (msf.CutOff > 0)
        {
            string cOff = string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShop_CutOff), (msf.CutOff / (float)10));
            cutOff.text = cOff;
        }
        else if (msf.LongPayDays > 0)
        {
            CurrencyField payTypeField = Table<CurrencyField>.GetField(msf.LongPayType);
            string cOff = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopPayBackInfo).mStrContent, 
                msf.LongPayDays.ToString(), msf.LongPayNum, payTypeField.mMoneyName);
            cutOff.text = cOff;
        }
        else if (msf.SellBeginTime != default(DateTime))
        {
            DateTime mCurTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
            if (msf.SellBeginTime > mCurTime)
            {
                cutOff.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShop_SellBegTime) + msf.SellBeginTime.ToShortDateString();
            }
            else if (msf.SellEndTime > mCurTime)
            {
                cutOff.text = StrDicField.GetStr(STRDIC_TYPE.MoneyShop_SellEndTime) + msf.SellEndTime.ToShortDateString();
            }
            else if (mCurTime >= msf.SellEndTime)
            {
                //hide
                gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            cutOff.text = string.Empty;
        }

        moneyIcon.spriteName = cf.mStrSpriteName;
        SetSaleFlag(msf);

        // When no caption applied, a first-purchase double description takes the slot, or else the
        // extra-amount text.
        if (string.IsNullOrEmpty(cutOff.text))
        {
            if (msf.IsDouble && msf.IsStillFirst)
            {
                cutOff.text = msf.FirstBuyDesc;
            }
            else if (msf.ExtraAddCount > 0)
            {
                cutOff.text = msf.ExtraAddString;
            }
            else
            {
                cutOff.text = string.Empty;
            }
        }

        //Image Sprite
        if (GetComponent<SpriteLoader>() == null)
        {
            SpriteLoader loader = icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = msf.AtlasDir;
            loader.spriteName = msf.SpriteName;
        }

        // Limited cash goods append the CantBuyAgain text, formatted with the remaining count, to
        // the name.
        if (msf.BuyCount > 0)
        {
            int count = msf.CurBuyCount;
            string leftStr = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShop_CantBuyAgain).mStrContent, (msf.MaxBuyCount - count));
            goodName.text += leftStr;

        }
    }

    /// <summary>
    /// Checks run in order: cash activity open, no global buying lock, then no pending cash trade
    /// for this good. Only then is the purchase started, after which the lock background is
    /// refreshed from the lock state the purchase left behind.
    /// </summary>
    void OnClick()
    {
        if (!CheckAddCASH())
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CASHNotOpen));
            return;
        }

        if (MoneyShopCurrencyCmd.bBuyingLock)
            return;
        if (MoneyShopCurrencyCmd.CheckCashTradingLock(goodID))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PayDoing));
            return;
        }
        moneyShopMain.ItemBarOnClick(goodID);
        ItemToolTip.HideToolTip();
        SetLockBackground();
    }
    private void OnClickItem(GameObject go)
    {
        if (mItemID > 0)
        {
            ItemToolTip.ShowToolTip(mItemID);
        }
    }

    private void ClearSailFlags()
    {
        newSign.spriteName = string.Empty;
    }

    private void SetSaleFlag(MoneyShopField msf)
    {
        // Clearing first means that eSales goods past their first purchase, and any unlisted flag,
        // keep an empty sprite together with whatever active state the badge already had.
        ClearSailFlags();
        MoneyShopSaleType e = msf.SaleFlag;

        switch (e)
        {
            case MoneyShopSaleType.eNormal:
                newSign.gameObject.SetActive(false);
                break;
            case MoneyShopSaleType.eRecommand:
                newSign.gameObject.SetActive(true);
                newSign.spriteName = saleFlag_Recommand;
                break;
            case MoneyShopSaleType.eHot:
                newSign.gameObject.SetActive(true);
                newSign.spriteName = saleFlag_Hot;
                break;
            case MoneyShopSaleType.eNew:
                newSign.gameObject.SetActive(true);
                newSign.spriteName = saleFlag_New;
                break;
            case MoneyShopSaleType.eSales:
                if (msf.IsStillFirst)
                {
                    newSign.gameObject.SetActive(true);
                    newSign.spriteName = saleFlag_Sales;
                }
                break;
        }
    }
    /// <summary>
    /// Shows the lock background in place of the normal one while the static buying lock is held.
    /// Does nothing if either sprite is unassigned.
    /// </summary>
    public void SetLockBackground()
    {
        if(mBackground==null||mLockBackground==null)
        {
            return;
        }
        mBackground.gameObject.SetActive(!MoneyShopCurrencyCmd.bBuyingLock);
        mLockBackground.gameObject.SetActive( MoneyShopCurrencyCmd.bBuyingLock);
    }
    /// <summary>
    /// Cash goods pass only while the server's cash activity is open. Every other good always
    /// passes.
    /// </summary>
    private bool CheckAddCASH()
    {
        MoneyShopField msf = Table<MoneyShopField>.GetField(goodID);
        if (msf.ConsumeMoneyType == (int)CurrencyType.CASH)
        {
            return ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_CASH);
        }
        return true;
    }
}
