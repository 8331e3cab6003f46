/*
 * Drives the alliance panel for a player who has no alliance yet: a create dialog, a name search,
 * a return button and buying the item that creating needs. Start wires the button clicks and saves
 * each label's first text as a placeholder. A create or search click is refused while its label
 * still equals that placeholder. OnClickCreate reads row 0 of the alliance table to check up to
 * two item and currency requirements and marks unmet ones in red. Buying goes through a confirm
 * prompt and then a currency command, whose success callback runs the shop purchase and reopens
 * the create dialog.
 */
using UnityEngine;
using System;

 public class AllianceOtherUI : MonoBehaviour 
{    
    public  AllianceUI mAllianceUI;  
    //  -----创建UI -----    
    public  GameObject    mCreateUIObj;
    public  GameObject    mCreateBtnObj;

    public  UISprite      mCreateItemSp;
    public  UILabel       mCreateItemLa;
    public  UISprite      mCreateMoneySp1;
    public  UILabel       mCreateMoneyLa1; 
    public  UISprite      mCreateMoneySp2;
    public  UILabel       mCreateMoneyLa2;
    public  GameObject    mBuyItem;
    public  UILabel       mCreateNameLa;
    public  GameObject    mCreateOkBtnObj;  
    public  UISprite      mCreateSp;       
    public  GameObject    mCloseCreateObj;
    /// <summary>
    /// Holds the name label's scene text. OnClickCreate resets the label to it, and
    /// OnClickSendCreate treats a label still equal to it as no name entered.
    /// </summary>
    private string        mCreateTempTips = string.Empty;
    //  -----搜索 -----
    public  GameObject    mSeekBtnObj;
    public  UILabel       mSeekLabel;
    /// <summary>
    /// Holds the search label's text from before Start replaces it with the dictionary prompt.
    /// OnClickSearch refuses to search while the label equals this value.
    /// </summary>
    private string        mszSeek=string.Empty;
    //  -----最外面反回 -----
    public  GameObject    mReturnAllBaseBtn;
    //  -----一键申请 -----
    public  GameObject    mRanApplyBtn;
    public  UILabel       mRanApplyLa;
    // -----Money-----
    private string        mszMoney1=string.Empty;
    private string        mszMoney2=string.Empty;
    
    void Start() 
    {
        // -----创建友-----
        UIEventListener.Get(mCreateBtnObj).onClick = OnClickCreate;
        UIEventListener.Get(mCreateOkBtnObj).onClick = OnClickSendCreate;
        UIEventListener.Get(mCloseCreateObj).onClick = OnClickCloseCreate;
        // -----搜索-----
        UIEventListener.Get(mSeekBtnObj).onClick = OnClickSearch;
        // -----返回-----
        UIEventListener.Get(mReturnAllBaseBtn).onClick = OnClickReturnAllBase;
        // Clicking the dialog's own background closes it, the same as the close button.
        UIEventListener.Get(mCreateUIObj).onClick = OnClickCloseCreate;

        UIEventListener.Get(mBuyItem).onClick = OnClickBuyItem;
        // -----------------
        mCreateTempTips = mCreateNameLa.text;
        mszSeek         = mSeekLabel.text;
        mszMoney1 = mCreateMoneyLa1.text;
        mszMoney2         = mCreateMoneyLa2.text;

        mSeekLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.InputAllName).mStrContent;
        mSeekLabel.color = Color.gray;
    }
    void OnEnable()
    {       
        // Every time the panel is re-enabled, the search label returns to the grey prompt and the
        // return button is hidden.
        mSeekLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.InputAllName).mStrContent;
        mSeekLabel.color = Color.gray;
        mReturnAllBaseBtn.SetActive(false);
    }

    /// <summary>
    /// Looks up the shop entry named by alliance row 0 and shows its price in a confirm prompt.
    /// BuyItem runs only if the player confirms.
    /// </summary>
    void OnClickBuyItem(GameObject obj)
    {
        AllianceField Field = Table<AllianceField>.GetField(0);
        MoneyShopField mShopField = Table<MoneyShopField>.GetField(Field.mMoneyShopID);
        // 显示提示内容
        string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.BuyAllianceItem), mShopField.ConsumeMoneyNum);
        AgainToVerify.ShowVerifyInfo(str, BuyItem, SettingMgr.PlayFlag.Play_None);
    }
    /*****************************工会按键响应**********************************/
    //-----显示创建------
    void OnClickCreate(GameObject obj)
    {
        // The buy button is hidden first and shows again only if the item check below fails. A
        // player already in an alliance gets a tip and no dialog.
        mBuyItem.SetActive(false);
        if (AllianceManager.CheckSelfInAlliance(false))
        {
            // 已有工会
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InAlliance).mStrContent);
            return;
        }
        mCreateNameLa.text  = mCreateTempTips;
        mCreateNameLa.color = Color.gray;

        bool bItemRq  = true; 
        bool bMoney1Rq = true;
        bool bMoney2Rq = true;

        // Row 0 holds the creation requirements. Slot i of each array is one requirement, and -1
        // marks a slot as unused. All item slots write to the same single label, so slot 1's text
        // replaces slot 0's, while bItemRq turns false if either slot is short.
        AllianceField afield = Table<AllianceField>.GetField(0);
        for(int i = 0; i < 2; ++i)
        {
            if(afield.mNeedItemID[i] != -1)
            {
                // 创建所需物品
                String str = StrDicField.GetStr(STRDIC_TYPE.CreateAllItem);
                mCreateItemLa.text = string.Format(str, afield.mNeedItemCount[i]);
                if (ItemOperate.GetItemNumByItemId((uint)afield.mNeedItemID[i]) < afield.mNeedItemCount[i])
                {
                    bItemRq = false;
                }
            }
            // 货币
            if (afield.mNeedMoneyType[i] != -1)
            {
                // Slot 0 fills the first money label and slot 1 the second. For example, a caption
                // "Gold" with a count of 500 shows "Gold: x 500".
                if(i == 0) {
                    mCreateMoneyLa1.text = mszMoney1 + ": x " + afield.mNeedMoneyCount[i].ToString();
                } else {
                    mCreateMoneyLa2.text = mszMoney2 + ": x " + afield.mNeedMoneyCount[i].ToString();
                }
                if (Player.PlayerBase.GetCurrencyCount((CurrencyType)afield.mNeedMoneyType[i]) < afield.mNeedMoneyCount[i])
                {
                    if (i == 0) {
                        bMoney1Rq = false;
                    } else {
                        bMoney2Rq = false;
                    }
                }
            }
        }
        // Colors are reset to white on each open so an earlier state does not carry over.
        // Shortfalls are marked by the red-text prefix instead.
        mCreateItemLa.color = Color.white;
        mCreateMoneyLa1.color = Color.white;
        mCreateMoneyLa2.color = Color.white;
        if (!bItemRq)
        {
            mCreateItemLa.text  = GameTool.GetRedText() + mCreateItemLa.text;
            mBuyItem.SetActive(true);
        }
        
        if (!bMoney1Rq) {
            mCreateMoneyLa1.text = GameTool.GetRedText() + mCreateMoneyLa1.text;
        }
        if (!bMoney2Rq) {
            mCreateMoneyLa2.text = GameTool.GetRedText() + mCreateMoneyLa2.text;
        }

        // Only the item check gates the confirm collider and the grey sprite. A currency shortfall
        // is shown in red but does not stop sending.
        mCreateOkBtnObj.GetComponent<BoxCollider>().enabled = bItemRq;
        mCreateOkBtnObj.SetActive(true);
        GameTool.SetImgGray(mCreateSp, !bItemRq);
        mCreateUIObj.SetActive(true);

        // -----锁定父界面避免点到后面的-----
        gameObject.transform.parent.gameObject.AddComponent<PanelLoader>();
    }
    // ----- 发送创建-----
    void OnClickSendCreate(GameObject obj)
    {
        // for 限制输文字
        if (mCreateTempTips == mCreateNameLa.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNameErrorEx).mStrContent);
            return;
        }

        // The dialog closes as soon as a name that differs from the placeholder is sent. Nothing
        // here waits for the result.
        mCreateUIObj.SetActive(false);
        //发送请求
        AllianceMsg.CheckCreateAlliance(mCreateNameLa.text);
    }
    //-----关闭创建------
    void OnClickCloseCreate(GameObject obj)
    {  
        mCreateUIObj.SetActive(false);
    }
    //-----搜索按键-----
    void OnClickSearch(GameObject obj)
    {
        // for 限制输文字
        if(mszSeek == mSeekLabel.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNameErrorEx).mStrContent);
            return;
        }
        AllianceMsg.AllianceSearch(mSeekLabel.text);
    }
    /// <summary>
    /// Resets the search prompt and hides the return button, then asks the parent AllianceUI to
    /// build the base child UI.
    /// </summary>
    void OnClickReturnAllBase(GameObject obj)
    {
        mReturnAllBaseBtn.SetActive(false);
        mSeekLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.InputAllName).mStrContent;
        mSeekLabel.color = Color.gray;
        // ------回到联盟基础UI------
        mAllianceUI.CreateChildUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_BASE);
    }

    /// <summary>
    /// Runs when the buy prompt is confirmed. It first checks the bag can hold slot 0's item count,
    /// then charges the shop price through a CULOGIC_CREATE_ALLIANCE currency command with
    /// BuyItemSucc as its callback. The prompt is closed straight after the command is submitted.
    /// </summary>
    void BuyItem(GameObject obj)
    {
        AllianceField Field = Table<AllianceField>.GetField(0);
        MoneyShopField mShopField = Table<MoneyShopField>.GetField(Field.mMoneyShopID);

        if (!ItemOperate.CanAddItem((UInt32)Field.mNeedItemID[0], (UInt32)Field.mNeedItemCount[0]))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        CommonCurrencyCmd cmdEx = new CommonCurrencyCmd();
        cmdEx.SetType(CurrencyLogicType.CULOGIC_CREATE_ALLIANCE);
        cmdEx.SetArgs(BuyItemSucc, null);
        cmdEx.AddCost((CurrencyType)mShopField.ConsumeMoneyType, (UInt32)mShopField.ConsumeMoneyNum);

        CurrencyExProxy.UseCurrency(cmdEx);
        AgainToVerify.CloseVerifyUI();
    }

    /// <summary>
    /// Builds a shop command for one unit of the alliance's shop good and calls OnExOk with slot
    /// 0's item count. It then reopens the create dialog with a null sender, so the requirement
    /// colors and the confirm button are worked out again.
    /// </summary>
    void BuyItemSucc(CommonCurrencyCmd cmdEx)
    {

        AllianceField Field = Table<AllianceField>.GetField(0);
        MoneyShopCurrencyCmd shopCmd = new MoneyShopCurrencyCmd()
        {
            mGoodID = Field.mMoneyShopID,
            mCostMoneyType = (CurrencyLogicType)Field.mNeedItemID[0],
            mCostMoneyCount = Field.mNeedItemCount[0],
            mBuyNum = 1

        };
        shopCmd.OnExOk((UInt32)Field.mNeedItemCount[0]);

        OnClickCreate(null);

    }
    // 读取精灵图片
    private void LoadSprite(UISprite sp, string atlas, string name, bool bMake)
    {
        sp.gameObject.AddComponent<SpriteLoader>();
        sp.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        sp.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        sp.gameObject.GetComponent<SpriteLoader>().makePixel = bMake;
        sp.gameObject.SetActive(true);
    }
}
