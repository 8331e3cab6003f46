/*
 * Shows a popup for one player entry taken from the relation lists, with their name and the
 * actions that fit that entry. Start gets the current selection from RelationMgr.GetCurSel and
 * snapshots the objPos slot positions. SetInfo then stores the entry and the push flag, and
 * UpdateShowInfo picks which add, delete and cancel buttons appear. Button clicks reach
 * RelationMgr handlers and then hide the popup through OnClkExit. Deleting a friend first goes
 * through a confirmation dialog, whose static callback reads the player guid from a static field
 * because the popup is already hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendTSUI : TechUIEventDispatch
{
    public GameObject objBtnVisite = null;
    public GameObject objBtnMail = null;

    public GameObject group1AddBtn;
    public GameObject group1DelBtn;

    public GameObject group2CancelBtn;
    public GameObject group2DelBtn;

    public UIImageButton imgbtnVisite = null;

    public Transform[] objPos;

    public Transform[] objTops;
    public Transform[] objBottoms;
    public Transform objBg;
    public float topMove;
    public float bottomMove;

    public UILabel labelName;
    private RelationArchive mData = null;
    private bool mbIsPushData = false;
    private bool mbInit = false;
    private List<Vector3> mListPos = new List<Vector3>();

    /// <summary>
    /// Holds the guid of the friend waiting for delete confirmation. Because it is static, only one
    /// pending deletion is kept; a second request before confirming overwrites the first.
    /// </summary>
    static private uint mReadyToDelPlayerGuid = 0;

    protected override void RegisterUIEvent()
    {
        RegEvent("view_OnClk", OnClkView);
        RegEvent("mail_OnClk", OnClkMail);
        RegEvent("add_OnClk", OnClkAdd);
        RegEvent("del_OnClk", OnClkDel);
        RegEvent("exit_OnClk", OnClkExit);
    }

    void Start()
    {
        Init();
        RelationArchive data = null;
        bool bPushData = false;
        RelationMgr.GetCurSel(out data, out bPushData);
        // The slot positions are copied before SetInfo runs, so DealBlackListSpe places buttons at
        // the original slots and not at positions it has already changed.
        for (int i = 0; i < objPos.Length; i++)
        {
            mListPos.Add(new Vector3(objPos[i].localPosition.x, objPos[i].localPosition.y, objPos[i].localPosition.z));
        }

        SetInfo(data, bPushData);
    }

    public void SetInfo(RelationArchive aData, bool aIsPushData)
    {
        mData = aData;
        mbIsPushData = aIsPushData;
        UpdateShowInfo();
    }

    /// <summary>
    /// The mbInit guard makes sure the click handlers are registered only once, however many times
    /// Init is called.
    /// </summary>
    private void Init()
    {
        if (mbInit)
            return;
        mbInit = true;

        RegisterUIEvent();
    }

    private void UpdateShowInfo()
    {
        // When the player is already inside this same player's home, the visit button's collider
        // is enabled and SetImgGray is applied to its image. OnClkView returns early in the same
        // case, so a click there does nothing.
        if (HomeDataSource.IsInFriendHome() && OtherPlayer.PlayerGuid == mData.muPlayerID)
        {
            imgbtnVisite.GetComponent<BoxCollider>().enabled = true;
            GameTool.SetImgGray(imgbtnVisite.target, true);
        }

        // All four buttons are switched off first, so each SetInfo call starts from a clean state
        // and only the branch below turns some on.
        labelName.text = mData.mstrPlayerName;
        group1AddBtn.SetActive(false);
        group1DelBtn.SetActive(false);

        group2CancelBtn.SetActive(false);
        group2DelBtn.SetActive(false);

        // Push entries always get add plus cancel, whatever their relation type is.
        if (mbIsPushData)
        {
            group1AddBtn.SetActive(true);
            group2CancelBtn.SetActive(true);
        }
        else
        {
            switch ((RelationType)(mData.mRelationType))
            {
                case RelationType.Ask:
                    group1AddBtn.SetActive(true);
                    group2DelBtn.SetActive(true);
                    break;

                // Blacklist entries show add and delete only. DealBlackListSpe also hides mail and
                // visit and shrinks the frame to fit.
                case RelationType.BlackList:
                    group1DelBtn.SetActive(true);
                    group1AddBtn.SetActive(true);

                    DealBlackListSpe();
                    break;

                case RelationType.Friend:
                    group1DelBtn.SetActive(true);
                    group2CancelBtn.SetActive(true);
                    break;

                default:
                    break;
            }
        }
    }

    private void DealBlackListSpe()
    {
        objBtnMail.SetActive(false);
        objBtnVisite.SetActive(false);

        // This reads slots 2 and 1 of the snapshot, so objPos needs at least three entries.
        group1DelBtn.transform.localPosition = mListPos[2];
        group1AddBtn.transform.localPosition = mListPos[1];

        // The offsets are added to the current values. For example, a background scale y of 300
        // with topMove 40 and bottomMove 30 becomes 230, and its y position drops by 40. Top items
        // move down by topMove and bottom items move up by bottomMove.
        objBg.localScale = new Vector3(objBg.localScale.x, objBg.localScale.y - topMove - bottomMove, objBg.localScale.z);
        objBg.localPosition = new Vector3(objBg.localPosition.x, objBg.localPosition.y - topMove, objBg.localPosition.z);

        for (int i = 0; i < objTops.Length; i++)
        {
            objTops[i].localPosition = new Vector3(objTops[i].localPosition.x, objTops[i].localPosition.y - topMove, objTops[i].localPosition.z);
        }

        for (int i = 0; i < objBottoms.Length; i++)
        {
            objBottoms[i].localPosition = new Vector3(objBottoms[i].localPosition.x, objBottoms[i].localPosition.y + bottomMove, objBottoms[i].localPosition.z);
        }

    }

    /// <summary>
    /// Confirmation callback for leaving an endless march. The verify UI is closed only when a
    /// button object is passed. The march state is then reset and the leave events are fired before
    /// the visit request and the popup close.
    /// </summary>
    private void CallBackExitEndless(GameObject obj)
    {
        if (obj != null)
        {
            AgainToVerify.CloseVerifyUI();
        }

        Player.PlayerBase.muFubenBuffID = uint.MaxValue;
        EventMgr.FireEvent(EventEnum.OnSailPause);
        EventMgr.FireEvent(EventEnum.OnLeaveStage);
        Singleton<EndlessMarchMgr>.Instance().SetGoFriendHomeFlag(true);

        RelationMgr.ProcessViewUIEvent(mData.muPlayerID);
        OnClkExit(null);
    }

    /// <summary>
    /// During an endless march the visit is deferred behind a force-exit confirmation, and
    /// CallBackExitEndless carries out the visit. Outside a march, visiting the home the player is
    /// already in is ignored.
    /// </summary>
    private void OnClkView(object[] arg)
    {
        if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
        {
            AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.MarchForceExit), CallBackExitEndless, SettingMgr.PlayFlag.Play_None);
            return;
        }
        if (HomeDataSource.IsInFriendHome() && OtherPlayer.PlayerGuid == mData.muPlayerID)
            return;
        RelationMgr.ProcessViewUIEvent(mData.muPlayerID);
        OnClkExit(arg);
    }

    /// <summary>
    /// Hides both this popup and the friend list, then opens the mail writer with this player as
    /// the target and their name as the default title.
    /// </summary>
    private void OnClkMail(object[] arg)
    {
        OnClkExit(arg);
        UIMgr.GetInstence().HideUI(PathConfig.FriendUI);
        MailDelegate.WriteMail(
            new CommonMailWriteCmd()
            {
                mTargetGUID = mData.muPlayerID,
                mDefalutTitle = mData.mstrPlayerName
            });
    }

    private void OnClkAdd(object[] arg)
    {
        // Tells RelationMgr whether this player is already in the ask list, so the add can be
        // handled as accepting a request.
        bool lbInSDKFriendsListFock = RelationMgr.IsAsk(mData.muPlayerID);
        RelationMgr.ProcessAddFriendUIEvent(mData.muPlayerID, lbInSDKFriendsListFock);
        OnClkExit(arg);
    }

    /// <summary>
    /// Push entries go through their own delete path. Friends need confirmation. Other relation
    /// types, such as ask or blacklist, are deleted at once.
    /// </summary>
    private void OnClkDel(object[] arg)
    {
        if (mbIsPushData)
        {
            RelationMgr.ProcessDelPushUIEvent(mData.muPlayerID);
        }
        else
        {
            if (RelationMgr.IsFriend(mData.muPlayerID))
            {
                // The guid is stored statically because DelFriendCallBack is static and runs after
                // this popup has been hidden.
                mReadyToDelPlayerGuid = mData.muPlayerID;
                string str = StrDicField.GetStr(STRDIC_TYPE.DelFriendConfirm);
                str = string.Format(str, mData.mstrPlayerName);
                AgainToVerify.ShowVerifyInfo(str, DelFriendCallBack, SettingMgr.PlayFlag.Play_DelFriend);
                OnClkExit(arg);
                return;
            }
            else
            {
                RelationMgr.ProcessDelRelationUIEvent(mData.muPlayerID);
            }

        }
        OnClkExit(arg);
    }

    /// <summary>
    /// Runs when the delete confirmation is accepted: it closes the dialog and deletes the stored
    /// guid.
    /// </summary>
    static private void DelFriendCallBack(GameObject obj)
    {
        AgainToVerify.CloseVerifyUI();
        RelationMgr.ProcessDelRelationUIEvent(mReadyToDelPlayerGuid);
    }

    void OnClkExit(object[] arg)
    {
        UIMgr.GetInstence().HideUI(PathConfig.FriendTSUI);
    }

    /// <summary>
    /// A click delivered to this object itself closes the popup, the same as the exit button.
    /// </summary>
    void OnClick()
    {
        OnClkExit(null);
    }
}
