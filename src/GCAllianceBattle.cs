//==========================================
//功能：联盟战 返回客户端消息
//==========================================

public class GCAllianceBattle : Message
{
    /// <summary>
    /// The one packet object this message owns. FromBuffer fills it and ProcessMessage reads it, so
    /// the read must happen first. CreateMessage hands out a new GCAllianceBattle each time, so
    /// each instance decodes into its own packet.
    /// </summary>
    GCAllianceBattleMsg mPacket = new GCAllianceBattleMsg();
    /// <summary>
    /// The message id is passed to the base constructor as a literal, while the other messages pass
    /// a MsgDef value.
    /// </summary>
    public GCAllianceBattle() : base(123) { }
    public override Message CreateMessage() { return new GCAllianceBattle(); }
    public override void FromBuffer(Session s)
    {
        // The packet's own Read does all the decoding: the sub-type in m_Type and whatever payload
        // fields ProcessMessage later uses.
        mPacket.Read(s);
    }

    public override void ProcessMessage(Session s)
    {
        // The sub-type is logged by enum name. An m_Type value with no matching enum member prints
        // as its number, since that is how enum ToString behaves.
        Log.Info("收取联盟战消息：" + ((AllianceBattleMsgType)mPacket.m_Type).ToString());
        // The wait indicator is closed before the switch. Every reply closes it, including error
        // codes and sub-types the switch does not handle.
        WaitUpdate.CloseWaitUpdate();
        // Many error sub-types below have empty bodies. Every case, including default, still falls
        // through to ShowAllianceBattleTip and UpdateMessageInfo after the switch, so user
        // feedback for those codes comes only from there.
        switch ((AllianceBattleMsgType)mPacket.m_Type)
        {
            // Team data is loaded into AllianceBattleDataBase before TeamsReady fires, so
            // listeners read data that is already filled in.
            case AllianceBattleMsgType.GC_ALLCAPTAINCRC_DATA:
                AllianceBattleDataBase.Instance.LoadAllTeamInfo(mPacket);
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TeamsReady);
                break;
            // These three sub-types share one path, so a failed position change reloads the member
            // list from the packet and reopens the troop UI just as a success does.
            case AllianceBattleMsgType.GC_ALLTEAM_DATA:
            case AllianceBattleMsgType.GC_ALLTEAMADD_SUCC:
            case AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_FAIL:
                AllianceBattleDataBase.Instance.LoadAllTeamMember(mPacket);
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TeamMatesReady);
                AllianceBattleMgr.Instance.ShowTroopUI();
                break;
            // AllianceEnemyResult records which sub-type produced the enemy data. This success
            // path and several GC_BAT_* outcomes fire the same EnemyTeamReady event, so listeners
            // use this value to tell them apart.
            case AllianceBattleMsgType.GC_ALLTEAMATT_SUCC:
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            // The own-team reply reloads members quietly, with no event and no UI call.
            case AllianceBattleMsgType.GC_ALLSELFTEAM_SUCC:
                AllianceBattleDataBase.Instance.LoadAllTeamMember(mPacket);
                break;

            case AllianceBattleMsgType.GC_ALLTEAMSTAR_SUCC:
                AllianceBattleDataBase.Instance.UpdateStarID(mPacket);
                break;
            // After a kick the manager updates first, then TeamMatesReady fires. No member data is
            // reloaded from this packet.
            case AllianceBattleMsgType.GC_ALLTEAMKICK_SUCC:
                AllianceBattleMgr.Instance.KickOffOk();
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TeamMatesReady);
                break;
            // Records are stored before the list is shown, so ShowRecordList sees the new entries.
            case AllianceBattleMsgType.GC_ALLBASEVIDEO_SUCC:
                AllianceBattleDataBase.Instance.LoadAllianceBaseRecord(mPacket);
                AllianceBattleMgr.Instance.ShowRecordList();
                break;
            case AllianceBattleMsgType.GC_ALLVIDEODATA_SUCC:
                // This case hands the video sub-message straight to the manager and stores nothing
                // in AllianceBattleDataBase.
                AllianceBattleMgr.Instance.PlayRecord(mPacket.m_AlnBatVideoDataMsg);
                break;
            case AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCC://目标星星数据
                AllianceBattleDataBase.Instance.SetAllianceInfoData(mPacket);
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_ALNStarInfoReady);
                break;
			// The extended star reply runs SetAllianceInfoData and then AddAllianceInfoData on the
			// same packet. After that the manager is notified, and only then does the Ex event
			// fire.
			case AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCCEX://目标星星数据
				AllianceBattleDataBase.Instance.SetAllianceInfoData(mPacket);			
				AllianceBattleDataBase.Instance.AddAllianceInfoData(mPacket);
                AllianceBattleMgr.Instance.TargetStarAllianceInfoReady();
				EventMgr.FireEvent(EventEnum.OnAllianceBattle_ALNStarInfoReadyEx);
				break;
            // NPC attack success changes no state here but still reaches the tip and
            // UpdateMessageInfo calls after the switch.
            case AllianceBattleMsgType.GC_ALLTEAMATTNPC_SUCC:
                break;
            case AllianceBattleMsgType.GC_ALLBATBASERES_SUCC://联盟战结束
                // IsChecked is set before the result is stored and before
                // AllianceBattleResultReady runs.
                AllianceBattleMgr.Instance.IsChecked = true;
                AllianceBattleDataBase.Instance.SetAllianceBattleResult(mPacket.m_AlnBatBaseResMsg);
                AllianceBattleMgr.Instance.AllianceBattleResultReady();
                break;
            case AllianceBattleMsgType.GC_ALLRANKING_SUCC://战力排名 联盟星级接受
                // Rank data is stored first; TeamPointInfoReady and then HandleRankResult both
                // read it, in that order.
                AllianceBattleDataBase.Instance.SetAllianceRankData(mPacket.m_AlnBatBaseRankMsg);
                AllianceBattleMgr.Instance.TeamPointInfoReady();
                AllianceBattleMgr.Instance.HandleRankResult();
                break;
            case AllianceBattleMsgType.GC_ALLTEAMEXIT_SUCC:
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_ExitTeamSucess);
                break;
            case AllianceBattleMsgType.GC_ALLCAPTAINCRC_SUCC:
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TeamsReady);
                break;
            case AllianceBattleMsgType.GC_ALLTEAMCRC_SUCC:
                AllianceBattleMgr.Instance.TeamNotChangeOpen();
                break;

            // A successful position change has no handling of its own. Only the failure sub-type
            // above reloads the team.
            case AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_SUCC:
                break;
            case AllianceBattleMsgType.GC_ALLSELECTSTAR_SUCC:
                // The manager records the target before the event fires. A success tip taken from
                // the string table follows.
                AllianceBattleMgr.Instance.SetTargetSucess();
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_SetTargetSuccess);
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceBatAttStarSucc).mStrContent);
                break;
            case AllianceBattleMsgType.GC_ALLUPDATESHIP_SUCC:
                AllianceBattleMgr.Instance.UpdateShipDataDone(true);
                break;
            // These error sub-types do nothing in the switch and rely on ShowAllianceBattleTip
            // after it.
            case AllianceBattleMsgType.GC_BAT_ERROR:
            case AllianceBattleMsgType.GC_BAT_TEAMING:
            case AllianceBattleMsgType.GC_BAT_NOTALLIANCE:
                break;
            case AllianceBattleMsgType.GC_BAT_NOTALLTEAM:
                //非联盟战阶段恶意发生操作 预留
                break;
            case AllianceBattleMsgType.GC_BAT_DATAERROR://数据已经过时
                // Outdated data and GC_BAT_THISNOTTEAM below both raise the same general
                // OnAllianceImportantEvent.
                EventMgr.FireEvent(EventEnum.OnAllianceImportantEvent);
                break;
            case AllianceBattleMsgType.GC_BAT_THISNOTTEAM:
                EventMgr.FireEvent(EventEnum.OnAllianceImportantEvent);
                break;
            case AllianceBattleMsgType.GC_BAT_TEAMBATCOUNT:
                // When the battle count runs out, the end flag is set and the attack count is
                // zeroed before the sub-type is recorded and the event fires.
                AllianceBattleDataBase.Instance.TeamBatCountEnd = true;
                AllianceBattleDataBase.Instance.ZeroAttackCount();
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TEAMBATCOUNT);
                break;
            // This sub-type and ENEMYDIE, NOTTEAM, OCCUPY and NOTATTTEAM all run the same four
            // steps. EnemyTeamReady is cleared after the load, so it stays false whatever
            // LoadAllEnemyTeamMember did; the success path GC_ALLTEAMATT_SUCC does not clear it.
            case AllianceBattleMsgType.GC_BAT_SELFTEAMING:
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleDataBase.Instance.EnemyTeamReady = false;
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            case AllianceBattleMsgType.GC_BAT_ENEMYDIE:
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleDataBase.Instance.EnemyTeamReady = false;
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            case AllianceBattleMsgType.GC_BAT_NOTTEAM://恭维对方 为空的时候收到这个消息
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleDataBase.Instance.EnemyTeamReady = false;
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            case AllianceBattleMsgType.GC_BAT_NOTENEMYTEAM://恭维对方 为空的时候收到这个消息
                break;
            case AllianceBattleMsgType.GC_BAT_OCCUPY:
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleDataBase.Instance.EnemyTeamReady = false;
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            // Team join, exit and kick failures have no handling here beyond the tip after the
            // switch.
            case AllianceBattleMsgType.GC_BAT_TEAMFULL:
            case AllianceBattleMsgType.GC_BAT_ADDTEAFAIL:
            case AllianceBattleMsgType.GC_BAT_ADDTYPEERROR:
            case AllianceBattleMsgType.GC_BAT_CAPCANTEXIT:
            case AllianceBattleMsgType.GC_BAT_KICKMEM:
                break;
            case AllianceBattleMsgType.GC_BAT_NOTATTTEAM:
                AllianceBattleDataBase.Instance.LoadAllEnemyTeamMember(mPacket);
                AllianceBattleDataBase.Instance.EnemyTeamReady = false;
                AllianceBattleMgr.Instance.AllianceEnemyResult = (AllianceBattleMsgType)mPacket.m_Type;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_EnemyTeamReady);
                break;
            case AllianceBattleMsgType.GC_BAT_MEMNOTTEAM:
            case AllianceBattleMsgType.GC_BAT_NOTCAP:
                break;
            case AllianceBattleMsgType.GC_BAT_NOTOPER:
            case AllianceBattleMsgType.GC_BAT_INTEAM:
                break;
            case AllianceBattleMsgType.GC_BAT_NOTTARGET:
                break;
            case AllianceBattleMsgType.GC_BAT_TARGETNOTTEAM:
                // The flag is set before the event fires, so handlers of TARGETNOTTEAM can read
                // it.
                AllianceBattleDataBase.Instance.TargetNoTeam = true;
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_TARGETNOTTEAM);
                break;

            case AllianceBattleMsgType.GC_BAT_STARNOTALL:
                break;

            case AllianceBattleMsgType.GC_BAT_SELECTSTARFULL:
                break;
            case AllianceBattleMsgType.GC_BAT_NOTOPEN:

                // tipStr is declared directly in a case section. Locals declared in a C# switch
                // section are in scope for the whole switch, so no other case can declare a
                // variable named tipStr.
                string tipStr = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTOPEN);// "报名已结束";
                CommonTip.PushMsg(tipStr);
                break;
            // GC_BAT_CAPOPRE has no body, so it falls into the next section. All four sub-types
            // here call VideoListEmpty.
            case AllianceBattleMsgType.GC_BAT_CAPOPRE:

            case AllianceBattleMsgType.GC_BAT_STARINATT:
            case AllianceBattleMsgType.GC_BAT_CANTSELFSTAR:
            case AllianceBattleMsgType.GC_BAT_NOTVIDEO:
                AllianceBattleMgr.Instance.VideoListEmpty();
                break;
            case AllianceBattleMsgType.GC_ALLUPDATESHIP_FAIL:
                break;

            case AllianceBattleMsgType.GC_BAT_NOTOCCUPY:
                // Occupation is refused: only the manager is notified.
                AllianceBattleMgr.Instance.NotOccupy();
                break;

            case AllianceBattleMsgType.GC_BAT_NOTJOIN:
                AllianceBattleMgr.Instance.NotJoinBattle();
                break;
            case AllianceBattleMsgType.GC_ALLRANKREWARD_SUCC:
                // The manager records the reward first. Then the activity view and the award
                // listeners are each signalled.
                AllianceBattleMgr.Instance.RankRewardSucc();
                EventMgr.FireEvent(EventEnum.OnActivityViewChg);
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_AwardSucess);
                break;

            case AllianceBattleMsgType.GC_ALLPOINTRANK_SUCC:
                // Point rank data is stored before the manager is told it is ready.
                AllianceBattleDataBase.Instance.SetAllPointRankInfo(mPacket);
                AllianceBattleMgr.Instance.AlliancePointInfoReady();
                break;
            case AllianceBattleMsgType.GC_BAT_REWARDERROR:
                // A reward error clears m_uCanReward on the cached team info. The awards logic
                // then rechecks against that cleared value.
                AllianceBattleDataBase.Instance.GetAllTeamInfo().m_uCanReward = 0;
                Singleton<ActivityUI_AwardsLogic>.Instance().CheckAllianceBattleAwardData();
                break;
            case AllianceBattleMsgType.GC_ALLBATPOINT_SUCC:
                // The alliance's own points are stored before AlliancePointReady runs.
                AllianceBattleDataBase.Instance.SetMyAlliancePoint(mPacket);
                AllianceBattleMgr.Instance.AlliancePointReady();
                break;
            case AllianceBattleMsgType.GC_BAT_ALLLV:
                break;
            case AllianceBattleMsgType.GC_ALLBATBASERES_FAIL:
                break;
            case AllianceBattleMsgType.GC_ALL_PVESORT_SUCC:
                // The whole PvE sub-message is stored. The event carries an empty EventArgEx, so
                // listeners read the data from AllianceBattleDataBase.
                AllianceBattleDataBase.Instance.GetAlnBatPveDataAll = mPacket.m_AlnBatPveDataAll;
                EventArgEx poa = new EventArgEx();
                EventMgr.FireEvent(EventEnum.OnAllianceBattle_AllincePvePointReady, poa);
                break;
            case AllianceBattleMsgType.GC_ALL_PVEDATA_SUCC:
                // The alliance's self member is replaced with the packet's member. If the
                // formation fight UI already exists, an event refreshes it; otherwise the fight UI
                // is opened.
                AllianceManager.GetAllianceData().mSelfMember = mPacket.m_Member;
                if (null != UIMgr.GetInstence().GetUIObject(PathConfig.FormationFightUI))
                {
                    EventArgEx eaa = new EventArgEx();
                    EventMgr.FireEvent(EventEnum.OnAllianceBattle_PveData, eaa);
                }
                else
                {
                    AllianceBattleMgr.Instance.ShowFightUI();
                }
                break;
            case AllianceBattleMsgType.GC_ALL_PVEDATA_CRCSUCC:
                //各色数据
                if (null != UIMgr.GetInstence().GetUIObject(PathConfig.FormationFightUI))
                {
                    EventArgEx eaa = new EventArgEx();
                    EventMgr.FireEvent(EventEnum.OnAllianceBattle_PveData, eaa);
                }
                else
                {
                    AllianceBattleMgr.Instance.ShowFightUI();
                }
                break;

            // Unknown sub-types are ignored in the switch but still reach the two calls below.
            default:
                break;
        }

        // This runs for every sub-type; the manager chooses the tip from the sub-type alone.
        AllianceBattleMgr.Instance.ShowAllianceBattleTip((AllianceBattleMsgType)mPacket.m_Type);
        AllianceBattleMgr.Instance.UpdateMessageInfo();
    }
}
