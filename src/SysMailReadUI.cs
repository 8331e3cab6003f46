/*
 * Shows one system mail, of either the common or the player kind, with up to mAttachItem.Length
 * attachment slots and a button to take them. Each Show method clears the slots, stores the mail
 * and the list row it came from, and sets the body text. Unless the attachments are already taken,
 * it then fills slots in the order equips, items, money, and enables the take button when
 * attachments exist. TackAttach checks bag space, marks the mail taken, grants the rewards
 * locally, tells the server, plays the slot animations and updates the list. Update and
 * ResponseContent size the body's box collider the same way the player-mail reader does.
 */
using UnityEngine;

public class SysMailReadUI : MonoBehaviour {
    public MailListUI uiMainListUI;
    public UILabel    uiContent;
    public GameObject uiTakeAttach;
    public UISprite   uiTakeAttachBack;
    public GameObject uiAttachFlag;

    /// <summary>
    /// Slots are filled by index from mCurAttachIndex; each needs a MailItemTemplate and, for
    /// TackAttach, a child Animation.
    /// </summary>
    public GameObject ItemTemplate;
    public GameObject[] mAttachItem;
    /// <summary>
    /// Index of the next free slot; Clear resets it to zero and each Show helper advances it by
    /// one.
    /// </summary>
    int mCurAttachIndex = 0;

    SystemCommonMail mSysCommonMail;
    PlayerSystemMail mPlayerSysMail;

    eMailType mMailType;
    bool mbCalcContent = false;

    /// <summary>
    /// The list row this mail was opened from; TackAttach uses it to remove a player system row and
    /// resets it to null at the end.
    /// </summary>
    GameObject mListMailUI;

    #region Mono
    /// <summary>
    /// Hides the item and equipment tooltips that a slot click may have opened, so they do not
    /// outlive this panel.
    /// </summary>
    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }
    // Update is called once per frame
    void Update()
    {
        if (false == mbCalcContent)
        {
            return;
        }

        mbCalcContent = false;

        Vector2 framVector2 = uiContent.relativeSize;
        BoxCollider boxCollider = uiContent.GetComponent<BoxCollider>();
        boxCollider.center = new Vector3(framVector2.x / 2f, -(framVector2.y / 2f), 0);
        boxCollider.size = new Vector3(framVector2.x , framVector2.y, 0);
    }
    #endregion
    void ResponseContent()
    {
        mbCalcContent = true;
        UIDragPanelContents contents =  uiContent.GetComponent<UIDragPanelContents>();
        if (contents != null && contents.draggablePanel != null)
        {
            contents.draggablePanel.ResetPosition();
        }
    }
    public void ShowSysPlayerMail(PlayerSystemMail mail, GameObject gameObj)
    {
        Clear();
        gameObject.SetActive(true);
        mMailType = eMailType.SysPlayer;
        mPlayerSysMail = mail;
        mListMailUI = gameObj;
        uiContent.text = mail.mContent;
        ResponseContent();
        // Mail whose attachments were already taken shows no slots and keeps the take button
        // grayed and disabled by Clear.
        if (mail.GetMailState() != eMailState.Takeed)
        {
            foreach (ItemArchive equip in mail.mEquips)
            {
                ShowAttachEquip(equip);
            }
            foreach (ItemArchive item in mail.mItems)
            {
                ShowAttachItem(item);
            }
            foreach(MailMoney money in mail.mMoney)
            {
                ShowAttachMoney(money);
            }
            if (mail.HaveAttach())
            {
                GameTool.SetImgGray(uiTakeAttachBack, false);
                uiTakeAttach.GetComponent<BoxCollider>().enabled = true;
                uiAttachFlag.SetActive(true);
            }
            // Adds a PanelLoader only once; later shows reuse the existing one.
            if (gameObject.GetComponent<PanelLoader>() == null)
            {
                gameObject.AddComponent<PanelLoader>();
            }
        }
    }

    public void ShowSysCommonMail(SystemCommonMail mail, GameObject gameObj)
    {
        Clear();
        gameObject.SetActive(true);
        mMailType = eMailType.SysCommon;
        mSysCommonMail = mail;
        mListMailUI = gameObj;
        uiContent.text = mail.mContent;
        ResponseContent();
        if (mail.GetMailState() != eMailState.Takeed)
        {
            foreach (ItemArchive equip in mail.mEquips)
            {
                ShowAttachEquip(equip);
            }
            foreach (ItemArchive item in mail.mItems)
            {
                ShowAttachItem(item);
            }
            foreach (MailMoney money in mail.mMoney)
            {
                ShowAttachMoney(money);
            }
            if (mail.HaveAttach())
            {
                GameTool.SetImgGray(uiTakeAttachBack, false);
                uiTakeAttach.GetComponent<BoxCollider>().enabled = true;
                uiAttachFlag.SetActive(true);
            }
            if (gameObject.GetComponent<PanelLoader>() == null)
            {
                gameObject.AddComponent<PanelLoader>();
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        uiMainListUI.ShowSysMailList();
    }
    /// <summary>
    /// Bag space is checked before any state changes, so a failed check returns with nothing
    /// granted and the button still enabled. The tip list records only the equips and items that
    /// were actually added, while every money entry is added to the currency and to the tip list.
    /// Only positive money amounts go into the reward popup.
    /// </summary>
    public void TackAttach()
    {
        CostAndGetTipDataList list = new CostAndGetTipDataList();
        list.Clear();
        if (mMailType == eMailType.SysPlayer)
        {
            // The item count is checked against the item, material and gem bags, and the equip
            // count against the equip bag; for example, 3 items must fit each of the first three
            // checks.
            if (!ConfigInterface.CheckItemPacket(mPlayerSysMail.mItems.Count) ||
                    !ConfigInterface.CheckEquipPacket(mPlayerSysMail.mEquips.Count)||
                    !ConfigInterface.CheckMaterialPackage(mPlayerSysMail.mItems.Count )||
                    !ConfigInterface.CheckGemPackage(mPlayerSysMail.mItems.Count))
            {
                return;
            }
            // The stored mail is found in the player's mail store by mMailIndex and marked taken
            // before any reward is granted.
            Player.Mail.mSysPlayerMail[mPlayerSysMail.mMailIndex].SetMailState(eMailState.Takeed);
            uiMainListUI.PlayerSysMailAttachTaked(mPlayerSysMail);

            // Rewards added between AddBegin and AddEnd are collected and then displayed together
            // by Show after the animations start.
            PublicReward.AddBegin();

            foreach (ItemArchive item in mPlayerSysMail.mEquips)
            {
                if (ItemOperate.AddNewEquip(item.mItemId) != null)
                {
                    list.AddEquip((int)item.mItemId);

                    PublicReward.AddItem(TopUpAwardType.eEquip, (int)item.mItemId, 1);
                }
            }
            foreach (ItemArchive item in mPlayerSysMail.mItems)
            {
                if (ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
                {
                    list.AddItem((int)item.mItemId, item.mItemNum);
                    PublicReward.AddItem(TopUpAwardType.eItem, (int)item.mItemId , (int)item.mItemNum);
                }
            }

            
            foreach (MailMoney money in mPlayerSysMail.mMoney)
            {
                Player.PlayerBase.AddCurrency(money.mCurrencyType, money.mCurrencyNum);
                list.AddMoney(money.mCurrencyType, money.mCurrencyNum);
                if (money.mCurrencyNum > 0)
                {
                    PublicReward.AddItem(TopUpAwardType.eMoney, (int)money.mCurrencyType, (int)money.mCurrencyNum);
                }
            }
            PublicReward.AddEnd();

            CGMail mailSend;
            mailSend = new CGMail();
            // The message carries one Take update keyed by this mail's index and kind.
            mailSend.mSendType = 1;
            MailStateDesc desc = new MailStateDesc();
            desc.mMailIndex = mPlayerSysMail.mMailIndex;
            desc.mMailType = eMailType.SysPlayer;
            desc.mMailUpdateType = eMailUpdateType.Take;

            mailSend.mMailDesc.Add(desc);

        
            Player.SendMessage(mailSend, Player.GameSession);

            // Every slot in mAttachItem plays its child animation, not only the filled ones.
            foreach (GameObject item in mAttachItem)
            {
                Animation ani = item.GetComponentInChildren<Animation>();
                ani.Play();
            }
            PublicReward.Show();


        }
        else if (mMailType == eMailType.SysCommon)
        {
            if (!ConfigInterface.CheckItemPacket(mSysCommonMail.mItems.Count) ||
                    !ConfigInterface.CheckEquipPacket(mSysCommonMail.mEquips.Count) ||
                    !ConfigInterface.CheckMaterialPackage(mSysCommonMail.mItems.Count) ||
                    !ConfigInterface.CheckGemPackage(mSysCommonMail.mItems.Count))
            {
                return;
            }
            // Common mail is keyed by mMailMark rather than mMailIndex, both for the store lookup
            // and for the server update.
            Player.Mail.mSysCommonMail[mSysCommonMail.mMailMark].SetMailState(eMailState.Takeed);
            uiMainListUI.SysCommonMailAttachTaked(mSysCommonMail);

            PublicReward.AddBegin();

            foreach (ItemArchive item in mSysCommonMail.mEquips)
            {
                if( ItemOperate.AddNewEquip(item.mItemId) != null)
                {
                    PublicReward.AddItem(TopUpAwardType.eEquip, (int)item.mItemId, 1);
                    list.AddEquip((int)item.mItemId);
                }
            }
            foreach (ItemArchive item in mSysCommonMail.mItems)
            {
                if (ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
                {
                    PublicReward.AddItem(TopUpAwardType.eItem, (int)item.mItemId, (int)item.mItemNum);
                    list.AddItem((int)item.mItemId, item.mItemNum);
                }
            }
            foreach (MailMoney money in mSysCommonMail.mMoney)
            {
                Player.PlayerBase.AddCurrency(money.mCurrencyType, money.mCurrencyNum);
                list.AddMoney(money.mCurrencyType, money.mCurrencyNum);
                if (money.mCurrencyNum > 0)
                {
                    PublicReward.AddItem(TopUpAwardType.eMoney, (int)money.mCurrencyType, (int)money.mCurrencyNum);
                }
            }

            foreach (GameObject item in mAttachItem)
            {
                Animation ani = item.GetComponentInChildren<Animation>();
                ani.Play();
            }

            CGMail mailSend;
            mailSend = new CGMail();
            mailSend.mSendType = 1;
            MailStateDesc desc = new MailStateDesc();
            desc.mMailIndex = mSysCommonMail.mMailMark;
            desc.mMailType = eMailType.SysCommon;
            desc.mMailUpdateType = eMailUpdateType.Take;
            mailSend.mMailDesc.Add(desc);

         
            Player.SendMessage(mailSend, Player.GameSession);

            // After the server update, the stored common mail's attachments are emptied and saved
            // locally, and then the mail is removed from the list.
            Player.Mail.mSysCommonMail[mSysCommonMail.mMailMark].mEquips.Clear();
            Player.Mail.mSysCommonMail[mSysCommonMail.mMailMark].mItems.Clear();
            Player.Mail.mSysCommonMail[mSysCommonMail.mMailMark].mMoney.Clear();
            MailCommon.SaveLocalSysCommMail(Player.Mail.mSysCommonMail[mSysCommonMail.mMailMark]);

            uiMainListUI.DelSysMail(mSysCommonMail);
            PublicReward.Show();
        }
        // Reached after a successful take of either kind, or directly when the kind is neither; in
        // both cases the take button is grayed and disabled.
        GameTool.SetImgGray(uiTakeAttachBack, true);
        uiTakeAttach.GetComponent<BoxCollider>().enabled = false;
        // The tip shows what was actually granted, so equip or item adds that failed are left out
        // of the list.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Mail, list);
        EventMgr.FireEvent(EventEnum.OnMoneyChange);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MAIL_TAKE);

        // Player system rows are removed here with index -1, while common mail was already removed
        // above by DelSysMail.
        if (mMailType == eMailType.SysPlayer)
        {
            uiMainListUI.DelPlayerSysMail(mListMailUI, mPlayerSysMail, -1);
        }

        uiMainListUI.CheckSendOperMsg();
        // Reset so that a row reference lasts only until its mail is taken.
        mListMailUI = null;

    }
    #region Show Mail
    
    /// <summary>
    /// Resets every slot, the slot cursor, the body text and the take button; the Show methods rely
    /// on this so that slots from a previous mail do not remain.
    /// </summary>
    void Clear()
    {
        uiContent.text = string.Empty;
        mCurAttachIndex = 0;
        foreach(GameObject attach in mAttachItem)
        {
            attach.GetComponent<MailItemTemplate>().Clear();

            
        }
        GameTool.SetImgGray(uiTakeAttachBack, true);
        uiTakeAttach.GetComponent<BoxCollider>().enabled = false;
        uiAttachFlag.SetActive(false);
    }
    void ShowAttachEquip(ItemArchive equip)
    {
        // Equipment past the last slot is logged and not shown.
        if (mCurAttachIndex >= mAttachItem.Length)
        {
            Debug.LogError("[SysMailReadUI][ShowAttachEquip] the count of attach equip is more than disploy. ");
            return;
        }
        
        GameObject item = mAttachItem[mCurAttachIndex++];
        item.GetComponent<MailItemTemplate>().ShowAttachEquip(equip,eSysMailAttachType.SysAttachEquip);
    }
    void ShowAttachItem(ItemArchive item)
    {
        if (mCurAttachIndex > mAttachItem.Length)
        {
            Debug.LogError("[SysMailReadUI][ShowAttachEquip] the count of attach item is more than disploy. ");
        }
        // The item is placed only while a free slot remains, and only if that slot has a
        // MailItemTemplate.
        if (mCurAttachIndex < mAttachItem.Length)
        {
            GameObject taitem = mAttachItem[mCurAttachIndex++];
            MailItemTemplate mt = taitem.GetComponent<MailItemTemplate>();
            if(null != mt)
            {
                mt.ShowAttachItem(item, eSysMailAttachType.SysAttachItem);
            }

        }
    }
    void ShowAttachMoney(MailMoney money)
    {
        // Money past the last slot is logged and dropped; because slots fill in the order equips,
        // items, money, money is the first to be dropped.
        if (mCurAttachIndex >= mAttachItem.Length)
        {
            Debug.LogError("[SysMailReadUI][ShowAttachMoney] the count of attach money is more than disploy. ");
            return;
        }
        GameObject item = mAttachItem[mCurAttachIndex++];
        item.GetComponent<MailItemTemplate>().ShowAttachMoney(money, eSysMailAttachType.SysAttachMoney);
    }
    #endregion
}
