/*
 * One slot of a dynamic shop that sells an equipment piece, an item or a currency amount for a
 * price paid in one currency. ShowUI fills the slot from a DynamicShopField and stores the field,
 * shop type and index that every click handler reads, so it must run first. OnClick checks the
 * slot's bought flag and the player's funds, shows the selection marker and asks for confirmation
 * through AgainToVerify. ProcBuy then charges the price through a CommonCurrencyCmd. On success,
 * OnMoneyUsed grants the goods locally, shows tips, notifies the server, marks the slot bought and
 * asks uiMain to refresh. Cancelling the confirmation or a failed charge only clears the selection
 * marker.
 */
using UnityEngine;

public class DynamicShopUISellTemplete : MonoBehaviour 
{
    public UISprite uiPic;
    public UILabel uiTips;
    public UILabel uiNeedMoney;
    public UILabel uiBindNum;
    public DynamicShopUIMain uiMain;
    public UISprite uiBackGround;
    public UISprite uiMoneyIcon;
    public GameObject uiSelectState;
    /// <summary>
    /// Null until ShowUI has run.
    /// </summary>
    DynamicShopField mShopField = null;
    /// <summary>
    /// The slot position is the key for the per-shop bought flag, and it is also sent to the server
    /// as the buy index, cast to byte.
    /// </summary>
    int mShowIndex;
    ShopType mShopType;

    public void ShowUI(DynamicShopField shopField,ShopType etype ,int nIndex)
    {
        mShopField = shopField;
        mShowIndex = nIndex;
        mShopType = etype;
        uiTips.text = shopField.mTips;

        uint dwCurMoney = Player.PlayerBase.GetCurrencyCount(shopField.mNeedMoneyType);
        uiNeedMoney.text = shopField.mNeedMoneyCount.ToString();

        // A red tint marks a price the player cannot afford; otherwise the price is white.
        if(dwCurMoney< shopField.mNeedMoneyCount)
        {
            uiNeedMoney.color = GameTool.StringToColor("FF4C4C");
        }
        else
        {
            uiNeedMoney.color = Color.white;
        }

        int bindNum = shopField.mBindNum;
        int sellID = shopField.mSellID;
  
        string atlasPath = string.Empty;
        string spriteName = string.Empty;
    
     
        if(shopField.mSellType==DynamicShopField.SellType.Equip)
        {
            EquipField equipField = Table<EquipField>.GetField(sellID);
            
            atlasPath = equipField.mEquipAltasName;
            spriteName = equipField.mImageName;                                                     

	        // Equipment and items show a stack count only when it is above 1, so a bindNum of 1
	        // leaves the label empty.
	        if(bindNum>1)
	        {
            	uiBindNum.text = bindNum.ToString();
	        }
	        else
	        {
            	uiBindNum.text = string.Empty;
	        }
	        
        }
        else if(shopField.mSellType == DynamicShopField.SellType.Item)
        {           
            ItemField itemField = Table<ItemField>.GetField(sellID);

            atlasPath = itemField.mItemAltasName;
            spriteName = itemField.mImageName;

	        if ( bindNum > 1)
	        {
            	uiBindNum.text = bindNum.ToString();
	        }
	        else
	        {
            	uiBindNum.text = string.Empty;
	        }
        }
        else if(shopField.mSellType==DynamicShopField.SellType.Money)
        {
            CurrencyField mField = Table<CurrencyField>.GetField(sellID);
            atlasPath = mField.mStrBigAtlasDir;
            spriteName = mField.mStrBigSpriteName;
            // Currency rewards always show their amount, even 1, and use the large atlas and
            // sprite from the currency table.
            uiBindNum.text = bindNum.ToString();
        }
       
        
        // A positive value means this index has already been bought in this shop type, so the
        // background is greyed.
        int nSellFlag = PlayerInterface.GetShopBuyMD(mShopType, mShowIndex);
        if (nSellFlag > 0)
        {
            SetInvalidBuy(true);
        }
        else
        {
            SetInvalidBuy(false);
        }

        uiPic.gameObject.AddComponent<SpriteLoader>();
        uiPic.gameObject.GetComponent<SpriteLoader>().atlasPath = atlasPath;
        uiPic.gameObject.GetComponent<SpriteLoader>().spriteName = spriteName;
       

        uiPic.gameObject.SetActive(true);

        // The price icon comes from the currency table, looked up by the price's currency type
        // cast to int.
        CurrencyField currencyField = Table<CurrencyField>.GetField((int)mShopField.mNeedMoneyType);
        uiMoneyIcon.gameObject.AddComponent<SpriteLoader>();
        uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = currencyField.mStrAtlas;
        uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().spriteName = currencyField.mStrSpriteName;
        uiMoneyIcon.gameObject.GetComponent<SpriteLoader>().makePixel = true;
    }

    void OnClick()
    {
        int nSellFlag = PlayerInterface.GetShopBuyMD(mShopType, mShowIndex);
        if (nSellFlag > 0)
        {
            return;
        }

        //检查货币
        uint dwCurMoney = Player.PlayerBase.GetCurrencyCount(mShopField.mNeedMoneyType);
        if (dwCurMoney < mShopField.mNeedMoneyCount)
        {

            CurrencyField currencyField = Table<CurrencyField>.GetField(
                (int)mShopField.mNeedMoneyType);
            string strTemp = StrDicField.GetStr(STRDIC_TYPE.EndlessMoneyLimit);
            strTemp = string.Format(strTemp, currencyField.mMoneyName);
            CommonTip.PushMsg(strTemp);

            return;    
        }

        // The marker stays on until OnMoneyUseCancel or OnMoneyUsed turns it off.
        uiSelectState.SetActive(true);

        //检查钱够不够
        uint money = Player.PlayerBase.GetCurrencyCount(mShopField.mNeedMoneyType);
        if (money < mShopField.mNeedMoneyCount)
        {
            ProcBuy(null);
        }
        else
        {
            // The confirmation text is filled with the price and the currency name. ProcBuy runs
            // on confirm, under the endless-shop play flag, and OnAgainCancel runs on cancel.
            string strContent = (Table<StrDicField>.GetField((int)STRDIC_TYPE.EndlessMoneyUse)).mStrContent;
            CurrencyField data = Table<CurrencyField>.GetField((int)mShopField.mNeedMoneyType);
            strContent = string.Format(strContent, mShopField.mNeedMoneyCount, data.mMoneyName);
            AgainToVerify.ShowVerifyInfo(strContent, ProcBuy,SettingMgr.PlayFlag.Play_EndlessShop_Buy);
            AgainToVerify.SetCancelCallBack(OnAgainCancel);
        }
    }

    void ProcBuy(GameObject go)
    {        
        // The bought flag is checked again because confirmation can arrive after the slot has
        // already been bought.
        int nSellFlag = PlayerInterface.GetShopBuyMD(mShopType, mShowIndex);
        if (nSellFlag > 0)
        {
            return;
        }

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();

        // Any shop type other than Endless or CommanderExp leaves the command type unset.
        if (mShopType == ShopType.Endless)
        {
            cmd.SetType(CurrencyLogicType.CULOGIC_ENDLESSSHOP);
        }
        else if (mShopType == ShopType.CommanderExp)
        {
            cmd.SetType(CurrencyLogicType.CULOGIC_COMMANDERSHOP);
        }

        // OnMoneyUsed runs after a successful charge and OnMoneyUseCancel after a failed one; both
        // clear the marker.
        cmd.SetArgs(OnMoneyUsed, null);
        cmd.SetFialCallBack(OnMoneyUseCancel);
        cmd.AddCost(mShopField.mNeedMoneyType, (uint)mShopField.mNeedMoneyCount);
        CurrencyExProxy.UseCurrency(cmd);

        // The confirmation dialog is closed right after the charge is submitted, before its result
        // is known.
        AgainToVerify.CloseVerifyUI();
    }

    void OnAgainCancel()
    {
        OnMoneyUseCancel(null);
    }

    void OnMoneyUseCancel(CurrencyCommand cmd)
    {
        // A missing reference, or a Unity object that has been destroyed, compares equal to null
        // here, so the callback does nothing.
        if (null == uiSelectState)
        {
            return;
        }

        uiSelectState.SetActive(false);
    }

    void OnMoneyUsed(CurrencyCommand cmd)
    {
        if (null == uiSelectState)
        {
            return;
        }

        uiSelectState.SetActive(false);

        int sellID = mShopField.mSellID;
        int bindNum = mShopField.mBindNum;

        CostAndGetTipDataList info = new CostAndGetTipDataList();

        info.Clear();

        // Each sell type is granted locally and recorded for the cost-and-get tip. Currency is
        // always recorded, while items and equipment are recorded only if the grant succeeds,
        // although the purchase message is pushed either way.
        switch (mShopField.mSellType)
        {
            case DynamicShopField.SellType.Money:
                {
                    Player.PlayerBase.AddCurrency((CurrencyType)sellID, (uint)bindNum);
                    info.AddMoney((CurrencyType)sellID, (uint)bindNum);
                }
                break;
            case DynamicShopField.SellType.Item:
                {
                    if (ItemOperate.AddNewItem((uint)sellID, (uint)bindNum))
                    {
                        info.AddItem(sellID, (uint)bindNum);
                    }

                    string strShowInfo = StrDicField.GetStr(STRDIC_TYPE.BuyItemSucc);
                    ItemField item = Table<ItemField>.GetField(sellID);
                    CommonTip.PushMsg(string.Format(strShowInfo, item.mItemName));
                }
                break;
            case DynamicShopField.SellType.Equip:
                {
                    // One piece of equipment is added, whatever the bindNum is.
                    if (null != ItemOperate.AddNewEquip((uint)sellID))
                    {
                        info.AddEquip(sellID);
                    }

                    string strShowInfo = StrDicField.GetStr(STRDIC_TYPE.BuyItemSucc);
                    EquipField equip = Table<EquipField>.GetField(sellID);
                    CommonTip.PushMsg(string.Format(strShowInfo, equip.mEquipName));
                }
                break;
        }

        // Only the Endless and CommanderExp shop types push a cost-and-get tip.
        if (mShopType == ShopType.Endless)
        {
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_EndlessShop, info);
        }
        else if (mShopType == ShopType.CommanderExp)
        {
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CommanderShop, info);
        }

        // The server receives the client time, the slot index and shop type (each cast to byte)
        // and the Bye operation.
        CGEndlessShop operData = new CGEndlessShop();
        operData.ClientTime= Player.GetCurServerTime();
        operData.SetBuyIndex((byte)mShowIndex);
        operData.ShopType = (byte)mShopType;
        operData.SetOperType((int)CGEndlessShop.EndlessShopMsgType.Bye);
        Player.SendMessage(operData);

        // Marking the slot bought makes later OnClick and ProcBuy calls on it return early.
        PlayerInterface.SetShopBuyMD(mShopType, mShowIndex);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_SHOP);

        SetInvalidBuy(true);
        uiMain.OnSellFresh();
    }

    void SetInvalidBuy(bool bGray)
    {
        GameTool.SetImgGray(uiBackGround, bGray);
    }

    uint GetCurMoney()
    {
        uint dwCount = 0;
        // Shop types other than the two listed return 0.
        switch (mShopType)
        {
            case ShopType.Endless:
                dwCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.ENDLESSMONEY);                
                break;
            case ShopType.CommanderExp:
                dwCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.CMDEXP);
                break;
        }
        return dwCount;
    }
}
