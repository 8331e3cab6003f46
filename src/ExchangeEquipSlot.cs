/*
 * One entry in the arena exchange list. It holds either an equipment table id or an item table id,
 * never both, because each Init clears the other first. Clicking the slot checks the bag for the
 * entry's type, asks for confirmation showing the name and score cost, and on confirm spends arena
 * score through CurrencyExProxy. When that succeeds, OnExChangeOk adds the equipment or item
 * locally, tells the server, refreshes the score in the parent ArenaExchage and shows a success
 * tip. Clicking the icon shows the matching tooltip.
 */
using UnityEngine;

public class ExchangeEquipSlot : MonoBehaviour 
{
    public UISprite EquipIcon;
    public UILabel NameText;
    public UILabel MoneyText;

    /// <summary>
    /// Zero means unset. With both at zero, the handlers below fall through to the item id or do
    /// nothing.
    /// </summary>
    uint mEquipTabID = 0;
    uint mItemTabID = 0;
    void Start()
    {
        UIEventListener.Get(EquipIcon.gameObject).onClick = EquipIconOnClick;
    }

    public void InitEquip(uint nEquipTabID)
    {
        Clear();
        mEquipTabID = nEquipTabID;

        EquipField tempField = Table<EquipField>.GetField(mEquipTabID);

        // The equipment icon is drawn through a SpriteLoader using the atlas and sprite names from
        // the equipment row.
        EquipIcon.gameObject.AddComponent<SpriteLoader>();
        EquipIcon.GetComponent<SpriteLoader>().atlasPath = tempField.mEquipAltasName;
        EquipIcon.GetComponent<SpriteLoader>().spriteName = tempField.mImageName;

        // The colour value is prefixed to the name, the same way the confirmation text builds it.
        NameText.text = tempField.mColor + tempField.mEquipName;

        // Both kinds are priced from the exchange table keyed by the same table id. mSorce is the
        // arena score cost.
        ArenaEquipExchangeField exchangeField = Table<ArenaEquipExchangeField>.GetField(mEquipTabID);
        MoneyText.text = exchangeField.mSorce.ToString();
    }

    public void InitItem(int nItemID)
    {
        Clear();
        mItemTabID = (uint)nItemID;

        ItemField tempField = Table<ItemField>.GetField(nItemID);

        UIResHelper .SetSpriteImg( EquipIcon ,tempField.mItemAltasName, tempField.mImageName);

        NameText.text = tempField.mItemName;

        ArenaEquipExchangeField exchangeField = Table<ArenaEquipExchangeField>.GetField(mItemTabID);
        MoneyText.text = exchangeField.mSorce.ToString();
    }

    void ExchangeBtnClick()
    {
        // An equipment id takes priority. Otherwise the item id is used, which is 0 if nothing was
        // initialised.
        uint tempShowTab = 0;
        if (mEquipTabID > 0)
        {
            tempShowTab = mEquipTabID;
        }
        else
        {
            tempShowTab = mItemTabID;
        }

        ArenaEquipExchangeField exchangeField = Table<ArenaEquipExchangeField>.GetField(tempShowTab);
        // mType picks the bag to check: 1 is equipment, 2 the item list, and anything else
        // materials. Each bag counts as full at 48 entries. For example, with 48 equips and type
        // 1, the bag-full tip shows and the exchange stops.
        if (exchangeField.mType == 1)
        {
            if (ItemOperate.Equips.Count >= 48)
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagFull);
                return;
            }
        }
        else if (exchangeField.mType == 2)
        {
            if (ItemOperate.ItemList.Count >= 48)
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagFull);
                return;
            }
        }
        else
        {
            if (ItemOperate.MaterialItems.Count >= 48)
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagFull);
                return;
            }
        }

        // The text is formatted with the name as argument 0 and the score cost as argument 1.
        string tmpstr = Table<StrDicField>.GetField((int)STRDIC_TYPE.ExchangeEquip).mStrContent;

        string name = string.Empty;
        // Only type 1 reads the equipment table for the name; any other type reads the item table.
        if (exchangeField.mType == 1)
        {
            EquipField tempField = Table<EquipField>.GetField(tempShowTab);
            name = tempField.mColor + tempField.mEquipName;
        }
        else
        {
            ItemField tempField = Table<ItemField>.GetField(tempShowTab);
            name = tempField.mItemName;
        }

       tmpstr = string.Format(tmpstr, name, exchangeField.mSorce);

        // ProcExChange runs when the player confirms; the play flag is passed through to the
        // verify dialog.
        AgainToVerify.ShowVerifyInfo(tmpstr, ProcExChange, SettingMgr.PlayFlag.Play_ArenaBuy);
    }

    void ProcExChange(GameObject go)
    {
        uint tempShowTab = 0;
        if (mEquipTabID > 0)
        {
            tempShowTab = mEquipTabID;
        }
        else
        {
            tempShowTab = mItemTabID;
        }

        ArenaEquipExchangeField exchangeField = Table<ArenaEquipExchangeField>.GetField(tempShowTab);

        CommonCurrencyCmd OLPurchase = new CommonCurrencyCmd();
        OLPurchase.SetType(CurrencyLogicType.CULOGIC_EXCHANGE_EQUIP);
        // The callback arguments are the table id, the type and the cost. Arena score of mSorce is
        // the single cost added.
        OLPurchase.SetArgs(new CommonCurrencyCmd.CallBack(OnExChangeOk), new object[] { (int)tempShowTab, exchangeField.mType, exchangeField.mSorce });
        OLPurchase.AddCost(CurrencyType.ARENASCORE, (uint)exchangeField.mSorce);
        CurrencyExProxy.UseCurrency(OLPurchase);

        AgainToVerify.CloseVerifyUI();
    }

    void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        // The equipment path takes priority, and the item path runs only when no equipment id is
        // set. Each path sends CGExchangeEquip with the table id and a CRC message for its logic
        // id, but only after the local add succeeds.
        if (mEquipTabID > 0)
        {
            EquipArchive equip = ItemOperate.AddNewEquip(mEquipTabID);
            if (equip != null)
            {
                CGExchangeEquip tmpMsg = new CGExchangeEquip();
                tmpMsg.EquipTabID = mEquipTabID;

                Player.SendMessage(tmpMsg, Player.GameSession);
                CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EXCHANGEEQUIP);

				// The slot's parent container has ArenaExchage on its own parent, two levels up;
				// that component refreshes the shown score.
				GameObject equipContainer = gameObject.transform.parent.gameObject;
				equipContainer.transform.parent.GetComponent<ArenaExchage>().FlushScore();

                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ExchangeEquipSuc).mStrContent);
            }
       }
       else if (mItemTabID > 0)
       {
           if (ItemOperate.AddNewItem(mItemTabID, 1))
           {
               CGExchangeEquip tmpMsg = new CGExchangeEquip();
               tmpMsg.EquipTabID = mItemTabID;

               Player.SendMessage(tmpMsg, Player.GameSession);
               CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EXCHANGE_ITEM);

               GameObject equipContainer = gameObject.transform.parent.gameObject;
               equipContainer.transform.parent.GetComponent<ArenaExchage>().FlushScore();

               CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ExchangeEquipSuc));
           }
       }
    }

    /// <summary>
    /// Clicking the slot object starts the exchange flow, while the icon's separate handler shows
    /// the tooltip.
    /// </summary>
    void OnClick()
    {
        ExchangeBtnClick();
    }

    void EquipIconOnClick(GameObject go)
    {
        if (mEquipTabID > 0)
        {
            EquipToolTip.ShowToolTip((int)mEquipTabID);
        }
        else if (mItemTabID > 0)
        {
            ItemToolTip.ShowToolTip((int)mItemTabID);
        }
      
    }
    void Clear()
    {
        mEquipTabID = 0;
        mItemTabID = 0;
    }
}
