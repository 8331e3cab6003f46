/*
 * Event identifiers for the game's client-side events, such as level and map changes, battles,
 * alliance battles, world cup, shops, UI open and close, and item changes. No member has an
 * explicit value, so each takes its position from 0 in declaration order. Blank lines and comment
 * lines between groups do not change the numbering. Inserting or reordering a member shifts the
 * numeric value of every member after it. Appending at the end leaves existing values unchanged.
 */
using UnityEngine;


/// <summary>
/// Declared at global scope, outside any namespace, unlike the other enums in these files.
/// </summary>
public enum EventEnum
{
    /// <summary>
    /// Value 0; each later member is one more than the member before it.
    /// </summary>
    OnLevelUp,
    OnExpChg,
    OnMapChange,
    OnRecvFubenResult,
    OnBuildEff,
    OnRelationUpdate,
    OnShowAskFriend,
    OnHideAskFriend,
    OnMagicAdd,
    OnMagicAddTechUp,
    OnBuildChang,
    OnSailStart,
    OnSailPause,
    OnSailContinue,
    OnSailEnd,
    OnTransmitStart,
    OnTransmitEnd,
    OnEnterStage,
    OnLeaveStage,
    OnBattleStart,
    OnBattleEnd,
    OnMapChangeBegin,
    OnStageReady,
    OnMsg_RetEnterMap,
    OnMsg_RetEnterMapFailed,
    OnAttackMonsterCancel,
    OnStageFrameReady,
    OnCreateFubenMonster,
    OnDelFubenMonster,
    OnMapCheckResearch,
    OnMissionBtn,
    OnMonsterObjActiveChg,
    OnMissionBtnColl,
    OnTowerResetCountChg,
    OnMoneyChange,
    OnChatRecordUpdate,
    OnSysChatRecordUpdate,
    OnUIRootIsReady,
    OnActivityViewChg,
    OnUpdateRecharge,
    OnUpdateWorldBossHistory,
    OnUpdateWorldBossToplist,
    OnCreateBuildFinsh,
    OnCashPaySucess,
    OnBattlePause,
    OnBattleContinue,
    OnVitalityChg,
    OnRefreshVitality,
    OnUpdateMissionUICount,
    OnShowAllianceApplyBtn,
    OnPhysicalChange,
    OnBattlePlayerShow,
    OnBattlePlayerEnd,
    OnBattlePlayerClean,
    OnAllianceMemApply,
    OnChengAllMemberType,
    OnOnRelationUpdateEx,
    OnAllianceGiftSucc,
    OnUpdateAllianceSprite,
    OnStuffClose,
    OnMailNumChange,

    /// <summary>
    /// Follows OnMailNumChange, which is 60, so this member is 61.
    /// </summary>
    OnBlinkStateChg,
    OnStatesInfoWidgetsClick,
    OnUpdateEquip,
    OnInvestigateOver,
    OnDismissTroops,
    OnShipTipsOpen,
    OnCurrencyChange,
    OnCommanderExpChange,
    OnBattleDisposeOpen,
    OnBattleDisposeClose,
    OnFubenWipeDataChg,
    OnFubenMonsterClk,

    OnMoneyShopCurrencyCommandExit,

    OnEndlessMarchUIUpdate,
    OnEndlessMarchMonster_Create,
    OnEndlessMarchMonster_Del,
    OnEndlessMarchBox_Create,
    OnEndlessMarchBox_Del,
    OnEndlessMarchBox_NextDeployChg,

    OnAllianceBattle_TeamsReady,
    OnAllianceBattle_TeamMatesReady,
    OnAllianceBattle_NpcMsgReady,
    OnAllianceBattle_EnemyTeamReady,
    OnAllianceBattle_BattleMsg,
    OnAllianceBattle_ALNStarInfoReady,
    OnAllianceBattle_ALNStarInfoReadyEx,
    OnAllianceBattle_RecBaseDataReady,
    OnAllianceBattle_RecDataReady,
    OnAllianceBattle_RecordBegin,
    OnAllianceBattle_RecordDone,
    OnAllianceBattle_SetTargetSuccess,
    OnAllianceBattle_UpdateMainShipData,
    OnAllianceBattle_TARGETNOTTEAM,
    OnAllianceBattle_TEAMBATCOUNT,
    OnAllianceBattle_AlnBatEnd,
    OnAllianceBattle_ExitTeamSucess,
    OnAllianceBattle_AwardSucess,
    OnAllianceBattle_FightFinished,
    OnAllianceBattle_TeamPointReady,
    OnAllianceBattle_AllincePointReady,
    OnAllianceBattle_MyAlnPointReady,
    OnAllianceBattle_AllincePvePointReady,
    OnFreeLotterOpen,
    OnMainShipLevelUp,
    UpdateWonderfulAward,
    OnBuyGrowUpFund,

    /// <summary>
    /// Value 107, one after UpdateWonderfulAward's neighbour OnBuyGrowUpFund at 106.
    /// </summary>
    OnApplicationPause,
    OnSpacePvp_CreateAllPlayer,
    OnSpacePvp_Create,
    OnSpacePvp_Del,
    OnAlliance_GC_Event_Appoint,
    OnAlliance_GC_Event_Recall,
    OnAlliance_GC_Alliance_Appoint_Succ,
    OnAlliance_GC_Alliance_Recall_Succ,
    OnAllianceImportantEvent,

    OnPvpDefendTimeChg,
    MainShipChange,
    UpatePvpDefendRankInfo,
    OnSpacePvpUpdateLabel,
    
    HomeBuildLoadFinish,
    OnLvUpAwardSucc,
    BuildStateChange,
    ChangeNameSucess,

    OnAlliancePropExpChange,
    AlliancePropDataReady,

    OnCommanderUpGradeSuc,
    OnRecvAllianceFubenData,
    OnUpdateShipSpellChildUI,
    OnUpdateFriendSimpleInfo,
    OnUpdateFriendImgInfo,
    OnUpdateFriendAllInfo,
    OnResortFriend,
    
    OnRelationChange,

    AllianceChildUILoadSucc,
    OnDonationReady,
    OnAllianceDailyGiftSucc,
    OnAllianceDailyGiftFail,
    OnAllWorldCupEnemyData,
    RefreshWorldCupShop,
    WorldCupShopBuyItem,
    OnAchievementFinish,

    OnWorldCupReadySucc,
    OnWorldCupEnemyReadyState,
    OnWorldCupCancelReadSucc,
    OnWorldCup32DataUpdateSucc,

    OnFubenAutoExecStateChg,
    
    OnWorldCupSignUp,
    OnTopLvChange,

    OnShipRttEnable,
    OnShipRttDisable,

    OnWorldBossAllCount,

    OnAllianceBattle_PveData,

    OnPresentUpdate,
    OnAwardtUpdate,
    OnTopUpDataReady,
    OnTopUpAwardSucess,
    OnTopUpAwardFailed,
    OnTopUpTradeReady,
    OnTroopStrengthen,

    OnTimeShopDataReady,
    OnBuyWorldCupBatCountSucc,

    OnUIOpen,
    OnCommanderInfo,

    //Lead
    TryHideUIForFuben,
    /// <summary>
    /// Follows TryHideUIForFuben at 165, so this member is 166.
    /// </summary>
    OnBattleEndCurtainEnd,

    OnActivityAwardInfoChg,
    OnBuildStateChg,
    OnTechChg,

    OnCreateBuildSucc,
    OnMoneyShopLockChange,
    OnGiftRet,
    OnUIClose,
    OnItemChange,
    OnCheckDay,
    OnEDLMsg,

    OnGamblingInfoChg,
    OnHelpTips,
    OnNoticeNewFlagChg,
    LeadLogic_ExitFuben,
    OnChangeUI,
    OnClickMainAnimUI,
    /// <summary>
    /// Last member, value 183, which makes 184 members in all.
    /// </summary>
    OnCommonTopListDataChg
}
