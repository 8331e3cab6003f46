/*
 * Drives one entry of a friend list: SetInfo stores a RelationArchive record, the owning FriendUI
 * and a push flag, then fills the text labels (name, level, VIP, physical counts, tip) and the
 * portrait and intimacy display. While the entry is enabled it listens for three friend-update
 * events and refreshes only when an event's first argument matches this record's player ID.
 * Portrait loads are paced through FriendUI: UpdateImgInfo clears mbLoadOk and passes LoadResOk to
 * SetNeedLoadResFlag, and Update retries deferred loads, or destroys the entry once SetDirty was
 * called and no load is pending. Clicks select the record for the detail UI or send physical
 * get/give requests to RelationMgr.
 */
using UnityEngine;

public class Friend_TempleteUI : MonoBehaviour 
{
    public UILabel lvLabel;
	public UILabel nameLabel;
	public UILabel timeLabel;
    public UISprite imgSprite;   
    public GameObject objGetPhysical;
    public GameObject objGivePhysical;
    public GameObject objMenu;
    public UILabel physicalLabel;
    public UILabel labelLastRqTime;
    public GameObject[] objPhysicalFlagSend;
    public GameObject[] objPhysicalFlagRecv;
    public UILabel objPhysicalFlag;
    public UILabel labelVip;
    public UILabel labelIntimacy;
    public UILabel labelIntimacyDes;
    public UISprite intimacySprite;
    /// <summary>
    /// Format template taken from physicalLabel's authored text in Awake; UpdateSimpleInfo fills
    /// {0} with the physical base and {1} with the receive count.
    /// </summary>
    string mStrPhysical = string.Empty;
    RelationArchive mData;

    /// <summary>
    /// Passed to RelationMgr.SetCurSel together with the record when the entry is clicked.
    /// </summary>
    bool mbIsPushData = false;
    /// <summary>
    /// Set when an image refresh had to wait for FriendUI resources or for a previous load; Update
    /// retries it.
    /// </summary>
    bool mbNeedLoad = false;
    /// <summary>
    /// Set by SetDirty; Update destroys the entry once no image load is pending.
    /// </summary>
    bool mbDirty = false;
    FriendUI mFriendScript = null;
    /// <summary>
    /// False from the start of an image load until FriendUI calls LoadResOk, so only one load per
    /// entry is in flight.
    /// </summary>
    bool mbLoadOk = true;    

    /// <summary>
    /// The event handlers read mData.muPlayerID, so SetInfo has to run before any friend update
    /// event reaches this entry.
    /// </summary>
    public void SetInfo(RelationArchive aData, bool aIsPushData, FriendUI aScript)
    {
        mFriendScript = aScript;
        mData = aData;
        mbIsPushData = aIsPushData;
        UpdateSimpleInfo();
        UpdateImgInfo();        
    }

    public void SetSortID(int aiSortId)
    {
        // Zero padding keeps names the same width, so string order matches sort order for IDs up
        // to 999; for example 7 gives "Frined007".
        name = string.Format("Frined{0:000}", aiSortId);
    }

    public void SetDirty()
    {
        // Destruction is deferred to Update so that a load already handed to FriendUI reports back
        // first.
        mbDirty = true;
    }

    public void OnClickMenu(GameObject obj)
    {
        // The detail UI is hidden and shown again after this record is stored as the current
        // selection.
        RelationMgr.SetCurSel(mData, mbIsPushData);
        UIMgr.GetInstence().HideUI(PathConfig.FriendTSUI);
        UIMgr.GetInstence().ShowUI(PathConfig.FriendTSUI);
    }

    void OnClick()
    {
        // A click on the entry itself acts like the menu button.
        OnClickMenu(null);
    }

    void Awake()
    {
        // Read before UpdateSimpleInfo first runs, because that method overwrites physicalLabel's
        // text and the template would be lost.
        mStrPhysical = physicalLabel.text;
        UIEventListener.Get(objMenu).onClick += OnClickMenu;
        UIEventListener.Get(objGetPhysical).onClick += OnClickPhysical;
        UIEventListener.Get(objGivePhysical).onClick += OnClickGivePhysical;
    }

    void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so a disabled entry ignores friend
        // updates.
        EventMgr.RegisterEvent(EventEnum.OnUpdateFriendSimpleInfo, UpdateSimpleInfo);
        EventMgr.RegisterEvent(EventEnum.OnUpdateFriendImgInfo, UpdateImgInfo);
        EventMgr.RegisterEvent(EventEnum.OnUpdateFriendAllInfo, UpdateAllInfo);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateFriendSimpleInfo, UpdateSimpleInfo);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateFriendImgInfo, UpdateImgInfo);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateFriendAllInfo, UpdateAllInfo);
    }

    void Update()
    {
        // Destruction waits for mbLoadOk, so the entry is not destroyed while FriendUI still holds
        // its LoadResOk callback.
        if (mbLoadOk && mbDirty)
        {
            NGUITools.Destroy(gameObject);
            return;
        }        

        if (mbLoadOk && mbNeedLoad)
        {
            // Cleared before the retry, since UpdateImgInfo sets it again if resources are still
            // not ready.
            mbNeedLoad = false;
            UpdateImgInfo();
        }        
    }

    void UpdateAllInfo(EventArgEx arg)
    {
        // A null argument is ignored; otherwise the first argument is the player ID the event
        // refers to.
        if (arg == null) return;
        uint puId = arg.Get<uint>(0);
        if(puId == mData.muPlayerID)
        {
            UpdateSimpleInfo();
            UpdateImgInfo();
        }
    }

    void UpdateSimpleInfo(EventArgEx arg)
    {
        if(arg == null) return;
        uint puId = arg.Get<uint>(0);
        if(puId == mData.muPlayerID)
        {
            UpdateSimpleInfo();
        }
    }   

    void UpdateImgInfo(EventArgEx arg)
    {
        if(arg == null) return;
        uint puId = arg.Get<uint>(0);
        if(puId == mData.muPlayerID)
        {
            UpdateImgInfo();
        }
    }

    void OnClickPhysical(GameObject obj)
    {
        RelationMgr.ProcessGetFriendPhysical(mData.muPlayerID);
    }

    void OnClickGivePhysical(GameObject obj)
    {
        RelationMgr.AddPhysicalCountToFriend(mData.muPlayerID);        
    }

    void UpdateSimpleInfo()
    {
        nameLabel.text = mData.mstrPlayerName;
        lvLabel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + mData.muLv;        

        bool isFriend = RelationMgr.IsFriend(mData.muPlayerID);

        objGetPhysical.SetActive(isFriend);
        objGivePhysical.SetActive(isFriend);

        physicalLabel.text = string.Empty;
		
        if (isFriend)
        {
            int physical = RelationMgr.GetPhysicalBaseByFriendGuid(mData.muPlayerID);
            int count = RelationMgr.GetPhysicalRecvCountByFriendID(mData.muPlayerID);            
            // With nothing to receive the label stays empty, because it was cleared above.
            if (count > 0) physicalLabel.text = string.Format(mStrPhysical, physical, count);

            // The receive button is enabled and un-grayed only while count > 0; the give button
            // follows IsCanSendPhysical in the same way.
            objGetPhysical.GetComponent<UIImageButton>().Enable(count > 0);
            GameTool.SetImgGray(objGetPhysical.GetComponent<UIImageButton>().target, count <= 0);

            bool bIsSend = RelationMgr.IsCanSendPhysical(mData.muPlayerID);
            objGivePhysical.GetComponent<UIImageButton>().Enable(bIsSend);
            GameTool.SetImgGray(objGivePhysical.GetComponent<UIImageButton>().target, !bIsSend);
        }        

        // A non-empty tip from the record replaces the label text, and UILocalize is turned off so
        // it cannot overwrite that text.
        if (!string.IsNullOrEmpty(mData.mstrInfoTip))
        {
            timeLabel.text = mData.mstrInfoTip;
            UILocalize localize = timeLabel.GetComponent<UILocalize>();
            if (localize != null)
            {
                localize.enabled = false;
            }
        }
        else
        {
            UILocalize localize = timeLabel.GetComponent<UILocalize>();
            if (localize != null)
            {
                // The object is switched off and on so UILocalize's enable handling runs again on
                // the label.
                localize.enabled = true;
                localize.gameObject.SetActive(false);
                localize.gameObject.SetActive(true);
            }
        }

        RefreshPhysicalFlagInfo(mData.muPlayerID);
        RefreshFriendOnlineTime(mData.muFriendTime);

        int playerVipLv = GetVipLv(mData.muRechargeToken);
        // The square-bracket prefix is an NGUI color tag, giving the colored text "VIP" followed
        // by the level.
        labelVip.text = "[" + ChatMgr.GetVipClr(playerVipLv) + "]" + "VIP" + playerVipLv;
    }

    /// <summary>
    /// Treats each row's mnCount as a step on a running total and returns the mIndex of the last
    /// row whose running total the value reaches. For rows counting 10, 20, 30 with indexes 1, 2, 3
    /// the totals are 10, 30, 60, so 35 gives 2 and 5 gives 0. A value above int.MaxValue turns
    /// negative in the cast and gives 0.
    /// </summary>
    int GetVipLv(uint aiValue)
    {
        int iValue = (int)aiValue;
        byte lv = 0;
        int count = 0;

        foreach (RechargeField recharge in Table<RechargeField>.GetElemAt())
        {
            count += recharge.mnCount;
            if (iValue >= count)
            {
                lv = (byte)recharge.mIndex;
            }
        }
        return lv;
    }
	

    void UpdateImgInfo()
    {
        // Checks run in order: no FriendUI means no load; FriendUI not ready or a previous load
        // still pending defers the load through mbNeedLoad.
        if (mFriendScript == null) return;
        if (!mFriendScript.IsLoadResOk())
        {
            mbNeedLoad = true;
            return;
        }
        if (!mbLoadOk)
        {
            mbNeedLoad = true;
            return;
        }

        // A dirty entry is about to be destroyed, so no new load is started.
        if (mbDirty) return;
        mbLoadOk = false;

        // A commander ID of zero uses the small head icon chosen by mbyHeadId; any other ID uses
        // that commander's atlas image.
        if (mData.muCommanderTabID <= 0)
        {
            HeadIconField headIcon = Table<HeadIconField>.GetField((int)mData.mbyHeadId);
            UIResHelper.SetSpriteImg(imgSprite, headIcon.mstrSmallImgSet, headIcon.mstrSmallImg, true);
        }
        else
        {
            CommanderField cmd = Table<CommanderField>.GetField(mData.muCommanderTabID);
            UIResHelper.SetSpriteImg(imgSprite, cmd.mAltas, cmd.mImageName, false);
        }

        bool bIsFriend = RelationMgr.IsFriend(mData.muPlayerID);
        labelIntimacy.text = "" + mData.muIntimacy;
        labelIntimacy.gameObject.SetActive(bIsFriend);
        labelIntimacyDes.gameObject.SetActive(bIsFriend);
        intimacySprite.gameObject.SetActive(bIsFriend);
        // The intimacy icon is looked up from the intimacy value only for friends, because the
        // intimacy widgets are hidden for anyone else.
        if (bIsFriend)
        {
            IntimacyDegreeField intimacy = IntimacyDegreeField.GetTabByIntimacy((int)mData.muIntimacy);
            intimacySprite.spriteName = intimacy.mstrImg;
        }

        // The load counts as done only when FriendUI calls LoadResOk, which sets mbLoadOk again.
        mFriendScript.SetNeedLoadResFlag(LoadResOk);
    } 

    void LoadResOk()
    {
        mbLoadOk = true;
    }

    /// <summary>
    /// In each flag array, element 0 shows the not-yet state and element 1 the done state, so both
    /// arrays need at least two elements. For a non-friend every flag is hidden and the text is
    /// cleared.
    /// </summary>
    void RefreshPhysicalFlagInfo(uint auPlayerID)
    {
        if(!RelationMgr.IsFriend(mData.muPlayerID))
        {
            objPhysicalFlagSend[0].SetActive(false);
            objPhysicalFlagSend[1].SetActive(false);
            objPhysicalFlagRecv[0].SetActive(false);
            objPhysicalFlagRecv[1].SetActive(false);
            objPhysicalFlag.text = string.Empty;
            return;
        }
        int aiGiveTime = 0;
        aiGiveTime = RelationMgr.GetPhysicalGiveToPlayerCount(auPlayerID);

        bool isHaveGivePhysical = aiGiveTime > 0;
        bool isToGetPhysical = RelationMgr.IsGetPhysicalFromFriendID(auPlayerID);
        objPhysicalFlagSend[0].SetActive((!isHaveGivePhysical));
        objPhysicalFlagSend[1].SetActive((isHaveGivePhysical));
        objPhysicalFlagRecv[0].SetActive((!isToGetPhysical));
        objPhysicalFlagRecv[1].SetActive((isToGetPhysical));

        // Nothing given or to receive gives 00, receive only 01, given only 10, and both 11, which
        // the later check writes over the earlier choice.
        STRDIC_TYPE strType = STRDIC_TYPE.FriendPhysical00;

        if(isToGetPhysical)
        {
            strType = STRDIC_TYPE.FriendPhysical01;
        }
        else if(isHaveGivePhysical)
        {
            strType = STRDIC_TYPE.FriendPhysical10;
        }

        if(isToGetPhysical && isHaveGivePhysical)
        {
            strType = STRDIC_TYPE.FriendPhysical11;
        }
        objPhysicalFlag.text = StrDicField.GetStr(strType);
    }

    void RefreshFriendOnlineTime(uint auTime)
    {
        // The second argument of GetOnLineTipsByTime is always false here.
        labelLastRqTime.text = GameTool.GetOnLineTipsByTime(auTime, false);
    }    
}
