/*
 * Popup of actions a viewer can take on one alliance member. Set stores the target GUID and name,
 * then Init saves each button's position and shows or hides buttons and backgrounds by comparing
 * the viewer's rank with the target's. Init also registers a relation-update listener; OnDisable
 * removes it and restores the saved positions. Most actions hide the popup and pass the GUID to
 * AllianceMsg, RelationMgr or the mail writer. Kicking first needs a confirmation and counts
 * successful kicks in the static mDelCount, which AllianceMemberMainUI reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceMemberGLUI : MonoBehaviour
{
    public GameObject mLookOnBtnObj;
    public GameObject mLeaveWordBtnObj;
    public GameObject mAddFriendBtnObj;
    public GameObject mAppointBtnObj;
    public GameObject mRecallBtnObj;
    public GameObject mClearBtnObj;
    public GameObject mAbdicateBtnObj;
    public UILabel mNameLabel;
    /// <summary>
    /// Shared by all instances. It goes up by one for each kick that DelAllianceMemberMsg accepts.
    /// AllianceMemberMainUI.DelCreateMemberUI resets it to zero once it reaches five in an alliance
    /// of more than ten members.
    /// </summary>
    public static byte mDelCount = 0;

    public AllianceSelfUI mAllSelf;
    public GameObject mMailUI;

    public GameObject mBackground1;
    public GameObject mBackground2;
    public GameObject mBackground3;

    uint muGUID;

    /// <summary>
    /// Positions saved in a fixed order: look, leave word, add friend, appoint, recall, clear,
    /// abdicate. Init and OnDisable both index these seven slots, so the order must match in both
    /// places.
    /// </summary>
    List<Vector3> mBtnPosList = new List<Vector3>();

    void Start()
    {
        UIEventListener.Get(mLookOnBtnObj).onClick = OnClickLookOn;
        UIEventListener.Get(mLeaveWordBtnObj).onClick = OnClickLeaveWord;
        UIEventListener.Get(mAppointBtnObj).onClick = OnClickAppoint;
        UIEventListener.Get(mRecallBtnObj).onClick = OnClickRecall;
        UIEventListener.Get(mClearBtnObj).onClick = OnClickClear;
        // Clicking the popup's own root object closes it.
        UIEventListener.Get(gameObject).onClick = OnClickClose;
        UIEventListener.Get(mAbdicateBtnObj).onClick = OnClickAbdicate;
    }

    void OnDisable()
    {
        // The list stays empty only if Init never ran. Restoring matters because Init moves the
        // clear button into the appoint slot when the viewer is a vice leader.
        if (mBtnPosList.Count > 0)
        {
            mLookOnBtnObj.transform.localPosition = mBtnPosList[0];
            mLeaveWordBtnObj.transform.localPosition = mBtnPosList[1];
            mAddFriendBtnObj.transform.localPosition = mBtnPosList[2];
            mAppointBtnObj.transform.localPosition = mBtnPosList[3];
            mRecallBtnObj.transform.localPosition = mBtnPosList[4];
            mClearBtnObj.transform.localPosition = mBtnPosList[5];
            mAbdicateBtnObj.transform.localPosition = mBtnPosList[6];
        }

        // Pairs with the registration made in Init each time Set is called.
        EventMgr.UnRegisterEvent(EventEnum.OnOnRelationUpdateEx, OnClicAddFriend);
    }

    void OnClickClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    void OnClickLookOn(GameObject obj)
    {
        /// 在无间马拉松里面的就不允许进行操作
        /// 目前只有查看这个操作
        /// 查看的那个按钮被访问之后 弹窗直接把拷贝副本也全部退出
        if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
        {
            // Viewing is put off until the player confirms; CallBackExitEndless then performs the
            // view.
            AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.MarchForceExit), CallBackExitEndless, SettingMgr.PlayFlag.Play_None);
            return;
        }

        gameObject.SetActive(false);
        RelationMgr.ProcessViewUIEvent(muGUID);
    }

    void CallBackExitEndless(GameObject obj)
    {
        // A null argument skips closing the confirmation, so the method can also run without the
        // dialog being open.
        if (obj != null)
        {
            AgainToVerify.CloseVerifyUI();
        }

        // 确认退出无间马拉松
        Player.PlayerBase.muFubenBuffID = uint.MaxValue;
        // Pauses sailing and leaves the stage, sets the friend-home flag, then opens the view in
        // the same way as OnClickLookOn.
        EventMgr.FireEvent(EventEnum.OnSailPause);
        EventMgr.FireEvent(EventEnum.OnLeaveStage);
        Singleton<EndlessMarchMgr>.Instance().SetGoFriendHomeFlag(true);

        gameObject.SetActive(false);
        RelationMgr.ProcessViewUIEvent(muGUID);
    }

    void OnClickLeaveWord(GameObject obj)
    {
        // Hides the alliance UI before the mail writer opens. The title defaults to the target's
        // name, so the target must still be in the local alliance data.
        UIMgr.GetInstence().HideUI(PathConfig.AllianceUIPath);
        AllianceMemberBaseData rData = AllianceManager.GetAllianceData().GetAllianceByPlayer(muGUID);
        CommonMailWriteCmd cmd = new CommonMailWriteCmd();
        cmd.mTargetGUID = muGUID;
        cmd.mDefalutTitle = rData.m_szName;
        MailDelegate.WriteMail(cmd);
    }

    /// <summary>
    /// Fires on every relation update, not only for this target, and simply closes the popup.
    /// </summary>
    void OnClicAddFriend(EventArgEx arg)
    {
        gameObject.SetActive(false);
    }

    void OnClickAppoint(GameObject obj)
    {
        gameObject.SetActive(false);
        AllianceMsg.AppointAllianceMemberMsg(muGUID);
    }

    void OnClickRecall(GameObject obj)
    {
        gameObject.SetActive(false);
        AllianceMsg.LeaderRecall(muGUID);
    }

    void OnClickClear(GameObject obj)
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.AllianceKickPlayerEnsure);
        AgainToVerify.ShowVerifyInfo(str, ClickClearCallBack,SettingMgr.PlayFlag.PLay_AllianceKickPlayer);
    }

    void ClickClearCallBack(GameObject go)
    {
        // The confirmation closes before the popup. mDelCount changes only when
        // DelAllianceMemberMsg returns true.
        AgainToVerify.CloseVerifyUI();
        gameObject.SetActive(false);
        if (AllianceMsg.DelAllianceMemberMsg(muGUID)) mDelCount++;
    }

    void OnClickAbdicate(GameObject obj)
    {
        gameObject.SetActive(false);
        // Abdication is handed to AllianceSelfUI with the target GUID.
        mAllSelf.UpdateFunUIAdb(muGUID);
    }

    void OnClickMail(GameObject obj)
    {
        gameObject.SetActive(false);
        mMailUI.SetActive(true);
    }

    void Init()
    {
        // Registered on every Set and removed in OnDisable.
        EventMgr.RegisterEvent(EventEnum.OnOnRelationUpdateEx, OnClicAddFriend);

        // Positions are captured before any button is moved below, so slot 3 always holds the
        // appoint button's layout spot.
        mBtnPosList.Clear();
        mBtnPosList.Add(mLookOnBtnObj.transform.localPosition);
        mBtnPosList.Add(mLeaveWordBtnObj.transform.localPosition);
        mBtnPosList.Add(mAddFriendBtnObj.transform.localPosition);
        mBtnPosList.Add(mAppointBtnObj.transform.localPosition);
        mBtnPosList.Add(mRecallBtnObj.transform.localPosition);
        mBtnPosList.Add(mClearBtnObj.transform.localPosition);
        mBtnPosList.Add(mAbdicateBtnObj.transform.localPosition);
         
        // The popup is reused for different targets, so visibility is reset each time. Recall and
        // abdicate start hidden and are turned on only for a leader viewer.
        mLookOnBtnObj.SetActive(true);
        mLeaveWordBtnObj.SetActive(true);
        mAddFriendBtnObj.SetActive(true);
        mAppointBtnObj.SetActive(true);
        mClearBtnObj.SetActive(true);

        mRecallBtnObj.SetActive(false);
        mAbdicateBtnObj.SetActive(false);

        bool bShowBG1 = false, bShowBG2 = false, bShowBG3 = false;
        // The viewer's rank comes from mSelfMember and the target's from GetAllianceAppoint.
        AllianceMemberType nSelfType = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        AllianceMemberType nAppoint = AllianceManager.GetAllianceData().GetAllianceAppoint(muGUID);

        // Vice leader viewer: appoint is removed and kick moves into the appoint slot (index 3),
        // so no gap is left. Background 2 is used.
        if (nSelfType == AllianceMemberType.ALLIANCE_LEADER_F)
        {
            mAppointBtnObj.SetActive(false);

            mClearBtnObj.transform.localPosition = mBtnPosList[3];
            bShowBG1 = false;
            bShowBG2 = true;
            bShowBG3 = false;
        }
        else if (nSelfType == AllianceMemberType.ALLIANCE_MEMBER)
        {
            // Plain member viewer: only look, leave word and add friend stay visible, with
            // background 3.
            mAppointBtnObj.SetActive(false);
            mClearBtnObj.SetActive(false);

            bShowBG1 = false;
            bShowBG2 = false;
            bShowBG3 = true;
        }
        else if (nSelfType == AllianceMemberType.ALLIANCE_LEADER)
        {
            // Leader viewing a vice leader: appoint is swapped for recall. A leader viewer always
            // gets abdicate and background 1.
            if (nAppoint == AllianceMemberType.ALLIANCE_LEADER_F)
            {
                mAppointBtnObj.SetActive(false);
                mRecallBtnObj.SetActive(true);
                mClearBtnObj.SetActive(true);
            }

            mAbdicateBtnObj.SetActive(true);
            bShowBG1 = true;
            bShowBG2 = false;
            bShowBG3 = false;
        }

        // A target of the viewer's own rank cannot be kicked, for example one vice leader looking
        // at another.
        if (nSelfType == nAppoint)
        {
            mClearBtnObj.SetActive(false);
        }
        // Targets of type ALLIANCE_LEADER can never be appointed, recalled or kicked,
        // whatever the viewer's rank.
        if (nAppoint == AllianceMemberType.ALLIANCE_LEADER)
        {
            mAppointBtnObj.SetActive(false);
            mRecallBtnObj.SetActive(false);
            mClearBtnObj.SetActive(false);
        }

        // If the viewer's rank matches none of the three branches, all three backgrounds stay
        // hidden.
        mBackground1.SetActive(bShowBG1);
        mBackground2.SetActive(bShowBG2);
        mBackground3.SetActive(bShowBG3);

        // The add-friend button gets the target id directly.
        mAddFriendBtnObj.GetComponent<AddFriendBtnScript>().PlayerID = muGUID;
    }

    public void Set(uint uGUID, string szName)
    {
        muGUID = uGUID;
        mNameLabel.text = szName;

        // Init reads muGUID, so the GUID must be stored first.
        Init();
    }
}
