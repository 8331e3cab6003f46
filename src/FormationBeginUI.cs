/*
 * Shows the panel for a chosen alliance-battle star: its name and buff tip, the owning alliance or
 * a not-occupied note, and which action buttons are open. Start takes the target from the space
 * scene or the navigation map, falls back to Player.TargetID in CheckTargetID, and registers three
 * events that OnDestroy unregisters. Star-info and target-set events rerun UpdateAllianceInfo or
 * UpdateButtons, and a transmit start closes the panel. Attack opens a confirmation dialog whose
 * callback sends SetTargetStar.
 */
using UnityEngine;

public class FormationBeginUI : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject GoBtn;
    public GameObject TransmitBtn;
    public GameObject AttackBtn;
    public UILabel    StarName;
    public UILabel mBMLabel;
    public UILabel    BuffInfo;
    public GameObject AllianceInfoRoot;
    public UILabel    AllianceName;
    public UILabel    AllianceLevel;
    public UILabel    AllianceLeaderName;
    public UILabel    AllianceTeamNum;
    public UILabel AllianceBattleForce;
    public GameObject NotOccupyInfo;

    public UILabel DinyReason;

    public GameObject WaitingTip;
    
    /// <summary>
    /// Star ID the panel acts on; it is unsigned, so the zero checks below mean no target.
    /// </summary>
    uint mTargetID;

    void  Start ()
    {
        // Blank the labels and show WaitingTip first; UpdateAllianceInfo at the end of Start hides
        // the tip again.
        CleanUI();
        if (SpaceFlight.IsSpaceScene)
        {
            mTargetID = SpaceFlight.ClickedID;
        }
        else
        {
            mTargetID = NavigateMap.ClickedID;
        }
        // CheckTargetID may hide this panel; when there is no target at all, Start stops here.
        CheckTargetID();
        if ( mTargetID <= 0 )
        {
            return;
        }
        SetStarInfo();

        UIEventListener.Get(CloseBtn).onClick = OnClose;      
		UIEventListener.Get (GoBtn).onClick = OnGo;
        UIEventListener.Get(AttackBtn).onClick = OnAttack;

        RegisterEvents();

        // Buttons start hidden; UpdateAllianceInfo then calls UpdateButtons, which decides each
        // button's visibility.
        DisableButtons();
        UpdateAllianceInfo();
    }

    void  OnDestroy ()
    {
        UnRegisterEvents();
    }

    void  RegisterEvents ()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_ALNStarInfoReadyEx,new EventMgr.Fun(OnStarInfoReady));
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_SetTargetSuccess,new EventMgr.Fun(OnTargetSucess));
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart,new EventMgr.Fun(OnTransmitStart));
    }

    void  UnRegisterEvents ()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_ALNStarInfoReadyEx,new EventMgr.Fun(OnStarInfoReady));
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_SetTargetSuccess,new EventMgr.Fun(OnTargetSucess));
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart,new EventMgr.Fun(OnTransmitStart));
    }

    void  CheckTargetID ()
    {
        // The fallback only runs when no clicked ID was found.
        if ( mTargetID <= 0 )
        {
            int tTempID = Player.TargetID;
            if ( tTempID <= 0 )
            {
                UIMgr.GetInstence().HideUI( PathConfig.FormationBeginUI );
                return;
            }
            else if ( mTargetID <= 0 )
            {
                mTargetID = (uint)tTempID;
            }

            MapDeployField tTargetField = Table<MapDeployField>.GetField(mTargetID);
            // The fallback target is kept only when its MapDeployField row has deploy type 10; any
            // other type hides the panel.
            if ( tTargetField.DeployType == 10 )
            {
                mTargetID = (uint)tTempID;
            }
            else
            {
                UIMgr.GetInstence().HideUI( PathConfig.FormationBeginUI );
                return;
            }
        }
    }

    void  SetStarInfo ()
    {
        MapDeployField targetField = Table<MapDeployField>.GetField(mTargetID);
        StarName.text = targetField.DeployName;

        int tBuffKey = targetField.mBuffID;
        // A negative buff ID leaves BuffInfo at the empty text CleanUI set.
        if ( tBuffKey < 0 )
        {
            return;
        }

        BuffField tBuffField = Table<BuffField>.GetField(tBuffKey);
        BuffInfo.text = tBuffField.mBuffTip;
    }

    void  OnStarInfoReady ( EventArgEx arg )
    {
        UpdateAllianceInfo();
    }

    void  OnTargetSucess ( EventArgEx arg )
    {
        // Recompute buttons once a target is set, because UpdateButtons reads the attack list and
        // AttackStarID.
        UpdateButtons();
        if ( mTargetID == Player.TargetID )
        {
        }
    }

    void  OnTransmitStart ( EventArgEx arg )
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationBeginUI);
    }

    void  UpdateAllianceInfo ()
    {
        // Hide the waiting tip on every call, including the first call from Start.
        WaitingTip.SetActive(false);

        AlnBatAllBaseMsg tInfo = AllianceBattleDataBase.Instance.GetAllianceInfoByStarID(mTargetID);

        // Owner details come from tInfo, looked up by star ID, but whether to show them is decided
        // by IsStarHasOwner alone; tInfo is read only in this branch.
        if ( AllianceBattleMgr.Instance.IsStarHasOwner() )
        {
            AllianceInfoRoot.SetActive(true);
            NotOccupyInfo.SetActive(false);

            AllianceName.text = tInfo.m_szDefAllName;
            AllianceLevel.text = tInfo.m_uDefAllLevel.ToString();

            AllianceLeaderName.text = tInfo.m_LeaderName.m_szName;
            AllianceBattleForce.text = tInfo.m_uDefBatEff.ToString();
            AllianceTeamNum.text = tInfo.m_uTeamCount.ToString();

        }
        else
        {
            AllianceInfoRoot.SetActive(false);
            NotOccupyInfo.SetActive(true);
        }
        UpdateButtons();
    }

    void  DisableButtons ()
    {
        GoBtn.SetActive(false);
        TransmitBtn.SetActive(false);
        AttackBtn.SetActive(false);
    }

    void  UpdateButtons ()
    {
        string tInfo = string.Empty;
        bool TransmitVisible = false;
        bool TransmitVisibleEx = false;

        // An alliance ID of 0 or uint.MaxValue counts as not being in an alliance.
        bool mIsInAlliance = Player.PlayerBase.muAllianceID > 0 && Player.PlayerBase.muAllianceID != uint.MaxValue;

        int mAlnLevel = 0;
        AlnBatAllBaseMsg AllBaseMsg = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        // With no alliance base info the level stays 0, so the level check fails whenever the
        // configured requirement is above 0.
        if(AllBaseMsg != null)
        {
            mAlnLevel = AllBaseMsg.m_uAllLv;
        }
        int mNeedLevel = (int)GameConfigField.GetValue(GameConfigKeys.AlnNeedAllLv);

        // Checks run in order and the first failing one supplies the reason text: no alliance,
        // alliance level too low, then the battle-phase cases. For example, with a required level
        // of 3 and an alliance at level 2, no button shows and the level message is formatted with
        // 3.
        if ( !mIsInAlliance )
        {
            TransmitVisible = false;
            TransmitVisibleEx = false;
            tInfo = StrDicField.GetStr(STRDIC_TYPE.AlnBat_NotInAnAlliance);
        }
        else if(mAlnLevel < mNeedLevel)
        {
            TransmitVisible = false;
            TransmitVisibleEx = false;

            string tNeedLv = mNeedLevel.ToString();
            tInfo = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllianceLevelNotEnough), tNeedLv);
        }
        else
        {
            // Outside a fight only a leader, on a star not yet in the attack list, gets the Attack
            // button; a non-leader gets the wait message and a listed star gets the not-open
            // message.
            if ( !AllianceBattleMgr.Instance.CheckIsFighting() )
            {
                if ( !AllianceBattleMgr.Instance.IsInAttackList((int)mTargetID) )
                {
                    if ( !AllianceBattleMgr.Instance.IsMySelfLeader() )
                    {
                        TransmitVisible = false;
                        TransmitVisibleEx = false;
                        tInfo = StrDicField.GetStr(STRDIC_TYPE.AlnBat_WaitForBatBegin);
                    }
                    else
                    {
                        TransmitVisible = false;
                        TransmitVisibleEx = true;
                        tInfo = string.Empty;
                    }
                }
                else
                {
                    TransmitVisible = false;
                    TransmitVisibleEx = false;
                    tInfo = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTOPEN);
                }
            }
            else if ( !AllianceBattleMgr.Instance.IsInAttackList((int)mTargetID) )
            {
                if ( AllianceBattleDataBase.Instance.AttackStarID > 0 )
                {
                    TransmitVisible = false;
                    TransmitVisibleEx = false;
                    tInfo = StrDicField.GetStr(STRDIC_TYPE.AlnBat_IsNotTarget);
                }
                else
                {
                    TransmitVisible = false;
                    TransmitVisibleEx = false;
                    tInfo = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTJOIN);
                }
            }
            else
            {
                // Only a star in the attack list during a fight shows Go and Transmit, and never
                // Attack.
                TransmitVisible = true;
                TransmitVisibleEx = false;
                tInfo = string.Empty;
            }
        }

        // Go and Transmit always share one flag, while Attack has its own.
        GoBtn.SetActive(TransmitVisible);
        TransmitBtn.SetActive(TransmitVisible);
        AttackBtn.SetActive(TransmitVisibleEx);

        string newstr = string.Empty;
        // The text in mBMLabel depends only on attack-list membership, not on the branch above.
        if(AllianceBattleMgr.Instance.IsInAttackList((int)mTargetID))
        {
            newstr = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceBatBM).mStrContent;
        }else
        {
            newstr = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceBatBMNot).mStrContent;
        }

        mBMLabel.text = newstr;
        // An empty reason clears DinyReason when a button is offered.
        SetLabelInfo(tInfo);
    }
    void  CleanUI ()
    {
        // The alliance labels and NotOccupyInfo are left alone here; UpdateAllianceInfo sets
        // those.
        WaitingTip.SetActive(true);
        AllianceInfoRoot.SetActive(false);
        StarName.text = string.Empty;
        BuffInfo.text = string.Empty;
        mBMLabel.text = string.Empty;
    }

    void  OnClose ( GameObject go )
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationBeginUI);
    }
    void  OnGo ( GameObject go )
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationBeginUI);
    }
    void  OnAttack ( GameObject go )
    {
	    string tVerifyString = string.Empty;

        // If AttackStarID is already set, the dialog names that star from MapDeployField;
        // otherwise it shows the plain attack confirmation.
        if ( AllianceBattleDataBase.Instance.AttackStarID > 0 )
        {
            MapDeployField tTargetField = Table<MapDeployField>.GetField(AllianceBattleDataBase.Instance.AttackStarID);
            tVerifyString = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_CannotAttackOthers),tTargetField.DeployName);
        }
        else
        {
            tVerifyString = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttackConfirm);
        }
        // AttackConfirm is handed to the verify dialog as its callback, so no request is sent from
        // here.
        AgainToVerify.ShowVerifyInfo(tVerifyString, AttackConfirm, SettingMgr.PlayFlag.Play_None);
    }
    void  AttackConfirm ( GameObject go )
    {
        // Sends the target request before closing the dialog; a later SetTargetSuccess event
        // reaches OnTargetSucess, which refreshes the buttons.
        AllianceBattleMgr.Instance.SetTargetStar((int)mTargetID);
        AgainToVerify.CloseVerifyUI();
    }

    void  SetLabelInfo ( string str )
    {
        // DinyReason shows why no action is available, or nothing when one is.
        DinyReason.text = str;
    }
}
