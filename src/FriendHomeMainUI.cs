/*
 * Main panel while visiting another player's home: it shows that player's name, level, GUID, head
 * icon and ChangeFactory level, and gates the friend, mail and package buttons on relation state.
 * Build and relation change events, registered in OnEnable and removed in OnDisable, redraw the
 * friend button and intimacy badge. Event-driven intimacy updates wait for sprite loading:
 * RefreshIntimacyEx defers while a load from LoadSynRes is pending, and the load callback replays
 * it.
 */
using UnityEngine;

public class FriendHomeMainUI : TechUIEventDispatch
{
    public UILabel labelName;
    public UILabel labelLv;
    public UIImageButton imgBtnFriend;
    public FriendHomeLvPanel objLv;
    public UISprite mRoleSprite;
    public GameObject objBtnPackage;
    public UISprite imgChangeFlag;
    public UILabel labelInviteNum;
    public UILabel labelMagicAddlv;
    public UISprite imgIntimacy;     //好友界面亲密度标志
    /// <summary>
    /// Alpha of the friend button's colour at Awake; written back as the red channel whenever the
    /// button is enabled.
    /// </summary>
    float mRValue;
    /// <summary>
    /// Set when an intimacy refresh was deferred; mbLoadResOk is false while a sprite load is
    /// pending.
    /// </summary>
    bool mbWaitForLoadIntimacy = false;
    bool mbLoadResOk = true;
    protected override void RegisterUIEvent()
    {
        RegEvent("Return_OnClk", OnClkReturnBtn);
        RegEvent("Mail_OnClk", OnClkMailBtn);
        RegEvent("Friend_OnClk", OnClkFriendBtn);
        // The package button is wired directly on its object rather than through RegEvent.
        UIEventListener.Get(objBtnPackage).onClick += OnClkBtnPackage;
    }
    public void ShowBuildInfo(ulong auBuildGuid)
    {
        objLv.ShowInfo(auBuildGuid);
    }
    void Awake()
    {
        mRValue = imgBtnFriend.target.color.a;
        RegisterUIEvent();        
    }
    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnBuildChang, RefreshFriendBtn);
        EventMgr.RegisterEvent(EventEnum.OnRelationChange, RefreshFriendBtn);
    }
    void Start()
    {
        RefreshUI();
        LoadSynRes();
    }
    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBuildChang, RefreshFriendBtn);
        EventMgr.UnRegisterEvent(EventEnum.OnRelationChange, RefreshFriendBtn);
    }
    void OnClkReturnBtn(object[] arg)
    {
        HomeDataSource.LeaveOtherPlayerHome();
    }
    void OnClkMailBtn(object[] arg)
    {
        MailDelegate.WriteMail(new CommonMailWriteCmd() { mTargetGUID = OtherPlayer.PlayerGuid, mDefalutTitle = OtherPlayer.Name });
    }
    void OnClkFriendBtn(object[] arg)
    {
        // Clicks while the button is disabled do nothing.
        if (imgBtnFriend.isEnabled)
        {
            RelationMgr.ProcessAddFriendUIEvent(OtherPlayer.PlayerGuid);
        }
    }
    void RefreshUI()
    {
        RefreshBaseInfo();
        // A null argument makes RefreshFriendBtn use the direct RefreshIntimacy path, not the
        // deferred one.
        RefreshFriendBtn(null);
        bool bOpen = MagicAddLogic.IsCanUseMagicAddFun();//据点是否开启
        GameTool.SetImgGray(imgChangeFlag, !bOpen);
    }
    void RefreshIntimacyEx()
    {
        if (IsLoadResOk() == false)
        {
            mbWaitForLoadIntimacy = true;
            return;
        }
        RefreshIntimacy();
        mbWaitForLoadIntimacy = false;
        // Each completed refresh starts a new sprite load, which clears mbLoadResOk again until
        // its callback runs.
        LoadSynRes();
    }
    //刷新亲密度
    void RefreshIntimacy()
    {
        if (RelationMgr.IsFriend(OtherPlayer.PlayerGuid))
        {
            RelationArchive relData = RelationMgr.GetRelationData(OtherPlayer.PlayerGuid);
            IntimacyDegreeField tFiled = IntimacyDegreeField.GetTabByIntimacy((int)relData.muIntimacy);
            imgIntimacy.gameObject.SetActive(true);
            imgIntimacy.spriteName = tFiled.mstrImg;         
        }
        else
        {
            imgIntimacy.gameObject.SetActive(false);
        }
    }
    public void LoadSynRes()
    {
        // Cleared before the load call so that a callback arriving during it still sets the flag
        // back to true.
        mbLoadResOk = false;
        UIResHelper.LoadSpriteRes(gameObject, OnLoadResOkCallBack);
    }
    void OnLoadResOkCallBack()
    {
        mbLoadResOk = true;
        // Replays only a refresh that was deferred while loading.
        if (mbWaitForLoadIntimacy)
        {
            RefreshIntimacyEx();
        }
    }
    bool IsLoadResOk()
    {
        return mbLoadResOk;
    }
    void RefreshBaseInfo()
    {
        labelName.text = OtherPlayer.Name;
        labelLv.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + OtherPlayer.Lv;
        labelInviteNum.text = "" + OtherPlayer.PlayerGuid;
        // Level 0 is treated as having no ChangeFactory building.
        int nLv = HomeData.GetBuildHighestLvByType((int)BuildType.ChangeFactory);
        if (nLv == 0)
        {
            labelMagicAddlv.text = StrDicField.GetStr(STRDIC_TYPE.HaveNoBuild);
        }
        else
        {
            labelMagicAddlv.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelTips), nLv);
        }
        

        HeadIconField iconData = Table<HeadIconField>.GetField((int)OtherPlayer.HeadIcon);
        UIResHelper.SetSpriteImg(mRoleSprite, iconData.mstrSmallImgSet, iconData.mstrSmallImg);
    }
    void RefreshFriendBtn(EventArgEx arg)
    {
        bool bEnable = true;
        // The button is enabled only when the relation function is open and the visited player is
        // not already a friend.
        if (RelationMgr.IsFunOpen(false))
        {
            if (RelationMgr.IsFriend(OtherPlayer.PlayerGuid))
            {
                bEnable = false;
            }
        }
        else
        {
            bEnable = false;
        }
        imgBtnFriend.Enable(bEnable);
        Color col = imgBtnFriend.target.color;
        if (bEnable)
        {
            imgBtnFriend.target.color = new Color(mRValue, col.g, col.b, col.a);
        }
        else
        {
            // When disabled, the red channel is set to 0 instead of the stored value.
            imgBtnFriend.target.color = new Color(0, col.g, col.b, col.a);
        }

        // Event calls pass a non-null argument and go through the load-aware path.
        if (arg != null)
        {
            RefreshIntimacyEx();
        }
        else
        {
            RefreshIntimacy();
        }
    }
    void OnClkBtnPackage(GameObject obj) 
    {
        // Non-friends may still open the package when they are in an alliance member's home.
        if (!RelationMgr.IsFriend(OtherPlayer.PlayerGuid))
        {
            if(HomeDataSource.InAllianceMemberHome() == false)
            {
                CommonTip.PushMsg(STRDIC_TYPE.NotFriendCantOpFun);
                return;
            }
            
        }
        // EquipGradeUI is opened with a single argument of -1.
        UIMgr.GetInstence().ShowUI(PathConfig.EquipGradeUI, new object[] { -1 });
    }
}
