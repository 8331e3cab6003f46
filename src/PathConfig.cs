#if UNITY_NEW
using UnityEngine;
#elif UNITY_4_3
using GameObject    = UnityEngine.GameObject;
using MonoBehaviour = UnityEngine.MonoBehaviour;
#endif
using System;

public class PathConfig
{
    public static string HaloEffectInfoPanel = Game.LanguageText + "/UI/Component/HaloEffectInfoUI";
    /// <summary>
    /// 好友ui
    /// </summary>
    public static string FriendUI = Game.LanguageText + "/UI/Component/FriendUI";
    public static string FriendTSUI = Game.LanguageText + "/UI/Component/FriendTSUI";

    /// <summary>
    /// 飘字ui
    /// </summary>
    public static string PublicinfoUI = Game.LanguageText + "/UI/Atlas/PublicinfoUI/PublicinfoUI";
    /// <summary>
    /// 关卡结束ui
    /// </summary>
    public static string StageEndUI = Game.LanguageText + "/UI/Component/StageEndUI";
    /// <summary>
    /// 关卡ui
    /// </summary>
    public static string StoryStageUI = Game.LanguageText + "/UI/Component/StoryStageUI/StoryStageUI";
    /// <summary>
    /// 关卡进入ui
    /// </summary>
    public static string StoryStageEnterUI = Game.LanguageText + "/UI/Component/StoryStageEnterUI";
    /// <summary>
    /// 世界boss界面ui
    /// </summary>
    public static string BossStageUI = Game.LanguageText + "/UI/Component/BossStageUI";
    /// <summary>
    /// 爬塔
    /// </summary>
    public static string TowerStageUI = Game.LanguageText + "/UI/Component/TowerStageUI";
    /// <summary>
    /// 关卡buff
    /// </summary>
    public static string StageBuffUI = Game.LanguageText + "/UI/Component/StageBuffUI";
    /// <summary>
    /// 体力ui
    /// </summary>
    public static string VitalityUI = Game.LanguageText + "/UI/Component/VitalityUI";

    /// <summary>
    /// 设置ui
    /// </summary>
    public static string SetUI = Game.LanguageText + "/UI/Component/SettingUI/360SetUI";
    /// <summary>
    /// 聊天ui
    /// </summary>
    public static string ChatUI = Game.LanguageText + "/UI/Component/ChatUI";
    /// <summary>
    /// 跑马灯
    /// </summary>
    public static string PublicChatUI = Game.LanguageText + "/UI/Component/PublicChatUI";

    /// <summary>
    /// 活动ui
    /// </summary>
    public static string ActivityUI = Game.LanguageText + "/UI/Component/ActivityUI";

    /// <summary>
    /// 世界boss开始界面
    /// </summary>
    public static string WorldBossBeginUI = Game.LanguageText + "/UI/Component/WorldBoss/WorldBossBeginUI";
    /// <summary>
    /// 世界boss顶部
    /// </summary>
    public static string WorldBossTopUI = Game.LanguageText + "/UI/Component/WorldBoss/WorldBossTopUI";
    /// <summary>
    /// 世界boss关卡界面
    /// </summary>
    public static string WorldBossUI = Game.LanguageText + "/UI/Component/WorldBoss/WorldBossUI";
    /// <summary>
    /// 世界boss结束界面
    /// </summary>
    public static string WorldBossEndUI = Game.LanguageText + "/UI/Component/WorldBoss/WorldBossEndUI";
    /// <summary>
    /// 采矿战斗结束
    /// </summary>
    public static string MineFightEndUI = Game.LanguageText + "/UI/Component/MineFightEndUI";
    /// <summary>
    /// 玩家战斗结束
    /// </summary>
    public static string PlayerFightEndUI = Game.LanguageText + "/UI/Component/PlayerFightEndUI";
    /// <summary>
    /// 魔法消耗
    /// </summary>
    public static string MagicUppUI = Game.LanguageText + "/UI/Component/HomeUI/MagicUppUI";
    /// <summary>
    /// 魔法回复
    /// </summary>
    public static string MagicAddUI = Game.LanguageText + "/UI/Component/HomeUI/MagicAddUI";
    /// <summary>
    /// 关卡扫荡界面
    /// </summary>
    public static string StageSweepUI = Game.LanguageText + "/UI/Component/StageSweepUI";
    /// <summary>
    /// 无尽关卡ui
    /// </summary>
    public static string EndlessStageUI = Game.LanguageText + "/UI/Component/Endless/EndlessStageUI";
    /// <summary>
    /// 无尽关卡奖励界面
    /// </summary>
    public static string EndlessRewardUI = Game.LanguageText + "/UI/Component/Endless/EndlessRewardUI";
    /// <summary>
    /// 无尽关卡结束界面
    /// </summary>
    public static string EndlessEndUI = Game.LanguageText + "/UI/Component/Endless/EndlessEndUI";

    /// <summary>
    /// 挑战界面
    /// </summary>
    public static string ChallengeUI = Game.LanguageText + "/UI/Component/ChallengeUI";
    /// <summary>
    /// vip界面
    /// </summary>
    public static string VIPUI = Game.LanguageText + "/UI/Component/VIPUI";

    /// <summary>
    /// 限时关卡界面
    /// </summary>
    public static string TimeStageUI = Game.LanguageText + "/UI/Component/TimeStage/TimeStageUI";
    /// <summary>
    /// 限时关卡购买界面
    /// </summary>
    public static string TimeStageBuyTimeUI = Game.LanguageText + "/UI/Component/TimeStageBuyTimeUI";
    /// <summary>
    /// 限时关卡
    /// </summary>
    public static string TimeStageEndUI = Game.LanguageText + "/UI/Component/TimeStageEndUI";
    /// <summary>
    /// 联盟界面
    /// </summary>
    public static string AllianceStageUI = Game.LanguageText + "/UI/Component/AillianceStageUI";
    /// <summary>
    /// 联盟副本奖励ui
    /// </summary>
    public static string AillianceStageRewardUI = Game.LanguageText + "/UI/Component/AillianceStageRewardUI";
    /// <summary>
    /// 联盟伤害统计界面
    /// </summary>
    public static string AllianceKillUI = Game.LanguageText + "/UI/Component/AllianceKillUI";
    /// <summary>
    /// 通知
    /// </summary>
    public static string NoticeUI = Game.LanguageText + "/UI/Component/NoticeUI";
    /// <summary>
    /// 试炼关卡
    /// </summary>
    public static string TrialStageUI = Game.LanguageText + "/UI/Component/TrialStageUI";
    /// <summary>
    /// 大封印界面
    /// </summary>
    public static string SealStageUI = Game.LanguageText + "/UI/Component/SealStageUI";
    /// <summary>
    /// 大封印结束
    /// </summary>
    public static string SealFailUI = Game.LanguageText + "/UI/Component/SealFailUI";

    /// <summary>
    /// 世界杯出租ui
    /// </summary>
    public static string WorldCupRentUI = Game.LanguageText + "/UI/Component/WorldCup/WorldCupRentUI";
    /// <summary>
    /// 世界杯驻扎界面
    /// </summary>
    public static string WorldCupDisposeUI = Game.LanguageText + "/UI/Component/WorldCup/WorldCupDisposeUI";
    /// <summary>
    /// 世界杯奖励界面
    /// </summary>
    public static string WorldCupRewardUI = Game.LanguageText + "/UI/Component/WorldCup/WorldCupRewardUI";

    /*
     * prefab
    */
    public static string HaloLightPrefab = "Environment/LightRing";
    public static string HomeMapPrefab = "Module/Home/HomeMap";
    public static string HomeUIPrefab = Game.LanguageText + "/Module/Home/HomeUI";

    /// <summary>
    /// 货币ui
    /// </summary>
    public static string CurrencyExPrefab = Game.LanguageText + "/UI/Component/MoneyUI";
    /// <summary>
    /// 邮件编写ui
    /// </summary>
    public static string MailWritePrefab = Game.LanguageText + "/UI/Component/MailListUI/MailWriteUI";
    public static string MailListPrefab = Game.LanguageText + "/UI/Component/MailListUI/MailListUI";

    public static string WaitUpdateUIDir = Game.LanguageText + "/UI/Component/LoadingUI/LoadingUI";
    public static string StateWaitUpdateUIDir = Game.LanguageText + "/UI/Atlas/WaitUpdateUI/WaitUpdateUI";

    public static string SpaceFlight_BaseDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/BaseDialog";
    public static string SpaceFlight_MonsterDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/MonsterDialog";
    public static string SpaceFlight_ResearchDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/ResearchDialog";
    public static string SpaceFlight_StageDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/StageArriveUI";
    public static string SpaceFlight_EntMiningDlg = Game.LanguageText + "/UI/Component/BeginMineUI";
    public static string SpaceFlight_ArriveMiningDlg = Game.LanguageText + "/UI/Component/MineUI";
    public static string SpaceFlight_MonArriveDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/ArriveMonsterDialog";
    public static string SpaceFlight_ResArriveDlg = Game.LanguageText + "/UI/Component/SpaceFlightUI/ArriveResDialog";
    public static string BattleDispose = Game.LanguageText + "/UI/Component/BattleDispose/BattleDispose";

    public static string AccountModifyUI = Game.LanguageText + "/UI/Component/SettingUI/AccountModifyUI";

    public static string GameTimeOutUI = Game.LanguageText + "/UI/Component/GameTimeOutUI";
    public static string MissionPrefab = Game.LanguageText + "/UI/Component/QuestUI";
    public static string SuperBigMapDir = Game.LanguageText + "/UI/Component/NavigateMap";

    public static string AgaigVerifyUIDir = Game.LanguageText + "/UI/Component/AgainToVerifyUI";
    public static string NetworkUI = Game.LanguageText + "/UI/Component/NetworkDialog";
    public static string PackageUIDir = Game.LanguageText + "/UI/Component/PackageUI/PackageMainUI";
    public static string ItemToolTipDir = Game.LanguageText + "/UI/Component/PackageUI/ItemTipsUI";
    public static string EquipToolTipDir = Game.LanguageText + "/UI/Component/PackageUI/EquipTipsUI";
    public static string CommanderUIdir = Game.LanguageText + "/UI/Component/CommanderUI/CommanderUI";
    //新手任务帮助界面
    public static string GuidanceDialogUIPath = Game.LanguageText + "/UI/Component/Guidance/NewGuidanceHelpDialogUI";
    public static string GuidanceTip = Game.LanguageText + "/UI/Component/Guidance/GuidanceHelperUI";
    public static string StarCaptureUIDir = Game.LanguageText + "/UI/Component/Capture/CaptureUI";
    public static string GratulationLvUpUI = Game.LanguageText + "/UI/Component/GratulationLvUpUI";
    public static string ArenaUIDir = Game.LanguageText + "/UI/Component/Arena/ArenaUI";
    public static string TopListUIDir = Game.LanguageText + "/UI/Component/TopUI";

    public static string RewardUIDir = Game.LanguageText + "/UI/Component/RewardUI";
    public static string MoneyShop = Game.LanguageText + "/UI/Component/MoneyShopUI";
    public static string MoneyShopTSUI = Game.LanguageText + "/UI/Component/MoneyShopTSUI";

    //基地内部各种界面
    public static string HomeMainUI = Game.LanguageText + "/UI/Component/HomeUI/HomeMainUI";
    public static string HomeShopUI = Game.LanguageText + "/UI/Component/HomeUI/HomeShopUI";
    public static string BuildFunListUI = Game.LanguageText + "/UI/Component/HomeUI/BuildFunListUI";
    public static string BuildMoveUI = Game.LanguageText + "/UI/Component/HomeUI/BuildMoveUI";
    public static string BuildLevelUpUI = Game.LanguageText + "/UI/Component/HomeUI/BuildLevelUpUI";
    public static string BuildDelUI = Game.LanguageText + "/UI/Component/HomeUI/BuildDelUI";
    public static string BuildLookOnUI = Game.LanguageText + "/UI/Component/HomeUI/BuildLookOnUI";
    public static string BuildCancelLevel = Game.LanguageText + "/UI/Component/HomeUI/BuildCancelLevel";
    public static string BuildSpeedUI = Game.LanguageText + "/UI/Component/HomeUI/BuildSpeedUI";
    public static string BuildCreateUI = Game.LanguageText + "/UI/Component/HomeUI/BuildCreateUI";
    public static string BackgroundUI = Game.LanguageText + "/UI/Component/HomeUI/BackgroundUI";
    public static string BuildFinishUI = Game.LanguageText + "/UI/Component/HomeUI/BuildFinishUI";
    public static string ResMineUII = Game.LanguageText + "/UI/Component/HomeUI/ResMineUI";
    public static string ResStorageUI = Game.LanguageText + "/UI/Component/HomeUI/ResStorageUI";
    public static string StarHingeFunUI = Game.LanguageText + "/UI/Component/HomeUI/StarHingeFunUI";
    public static string TechLvUpConfirmUI = Game.LanguageText + "/UI/Component/HomeUI/TechLvUpConfirmUI";
    public static string TechnologyUI = Game.LanguageText + "/UI/Component/HomeUI/TechnologyUI";
    public static string TechOpenConfirmUI = Game.LanguageText + "/UI/Component/HomeUI/TechOpenConfirmUI";
    public static string TroopFactoryUI = Game.LanguageText + "/UI/Component/HomeUI/TroopFactoryUI";
    public static string ShipFactoryUI = Game.LanguageText + "/UI/Component/HomeUI/ShipFactoryUI";
    public static string ArrowDlg = Game.LanguageText + "/UI/Component/HomeUI/ArrowDlg";
    public static string CommanderRecruitUI = Game.LanguageText + "/UI/Component/HomeUI/CommanderRecruitUI";
    public static string MagicUpUI = Game.LanguageText + "/UI/Component/HomeUI/MagicUpUI";
    public static string FriendMainUI = Game.LanguageText + "/UI/Component/HomeUI/FriendMainUI";
    public static string GiftBoxUI = Game.LanguageText + "/UI/Component/HomeUI/GiftBoxUI";

    public static string SuccesUI = Game.LanguageText + "/UI/Component/SuccesUI";
    public static string FailedUI = Game.LanguageText + "/UI/Component/FailedUI";
    public static string BlackMarketUI = Game.LanguageText + "/UI/Component/BlackStoreUI";
    public static string TroopLookUI = Game.LanguageText + "/UI/Component/HomeUI/TroopLookOnUI";
    public static string TechlvupLookOnUI = Game.LanguageText + "/UI/Component/HomeUI/TechlvupLookOnUI";
    public static string MiningFloatTipUI = Game.LanguageText + "/UI/Component/Capture/CaptureFloatTipUI";
    public static string BattleDisposeTeamInfo = Game.LanguageText + "/UI/Component/BattleDispose/BattleDisposeTeamInfo";
    public static string ShipTips = Game.LanguageText + "/UI/Component/ShipTips";
    public static string SkipButtonPath = Game.LanguageText + "/UI/Component/StoryUI/SkipButtonUI";
    public static string StoryDialogPath = Game.LanguageText + "/UI/Component/StoryUI/StoryDialogUI";
    public static string StoryUIPath = Game.LanguageText + "/UI/Component/StoryUI/StoryDescUI";
    public static string StoryBattleUIPath = Game.LanguageText + "/UI/Component/StoryUI/StoryBattleUI";
    public static string StoryAnimationPath = Game.LanguageText + "/UI/Component/StoryUI/StoryAnimationUI";
    public static string GuidanceMaskUIPath = Game.LanguageText + "/UI/Component/Guidance/GuidanceMask";
    public static string InviteNumPath = Game.LanguageText + "/UI/Component/UserinfoUI";
    public static string InviteNumExPath = Game.LanguageText + "/UI/Component/InvitationUI";

    public static string ArenaExchageEquipUI = Game.LanguageText + "/UI/Component/Arena/ArenaExchangeUI";

    /// <summary>
    /// 加速作战引导界面
    /// </summary>
    public static string TroopSpeedUpStoryUI = Game.LanguageText + "/UI/Component/MoneyGuidUI";
    /// <summary>
    ///任务推荐完成界面
    /// </summary>
    public static string QuestcompleteUI = Game.LanguageText + "/UI/Component/QuestcompleteUI";
    /// <summary>
    /// 签到
    /// </summary>
    public static string SigninUIPath = Game.LanguageText + "/UI/Component/SigninUI/SigninUI";
    /// <summary>
    /// 截图存储的相对路径
    /// </summary>
    public static string CapturePath = "/share.png";
    public static string ShareUIPath = Game.LanguageText + "/UI/Component/FightShareUI";
    public static string ShipRTTPath = Game.LanguageText + "/UI/Component/ShipRTT";
    public static string AllianceUIPath = Game.LanguageText + "/UI/Component/AllianceUI";
    public static string ArenaBattleEndUI = Game.LanguageText + "/UI/Component/Arena/ArenaEndUI";
    public static string StrongerUIPath = Game.LanguageText + "/UI/Component/StrongerUI";
    public static string StuffUIPath = Game.LanguageText + "/UI/Component/StuffUI";
    public static string RecruitComInfoPath = Game.LanguageText + "/UI/Component/HomeUI/CommanderInfoUI";
    public static string StarInvestigateListUI = Game.LanguageText + "/UI/Component/InvestigateAssistUI";
    public static string Moneytips = Game.LanguageText + "/UI/Component/Moneytips";
    public static string BattleLostList = Game.LanguageText + "/UI/Component/BattleLost";
    public static string CommanderTipsUI = Game.LanguageText + "/UI/Component/CommanderUI/CommanderTipsUI";
    public static string VersionUI = Game.LanguageText + "/UI/Component/LoginUI/VersionUI";
    public static string VIPTSUIPath = Game.LanguageText + "/UI/Component/VIPTSUI";
    public static string BattleStatisticUI = Game.LanguageText + "/UI/Component/DpsUI";
    public static string EquipGradeUI = Game.LanguageText + "/UI/Component/EquipUpUI";

    public static string LotteryDrawUI = Game.LanguageText + "/UI/Component/LotteryDrawUI";



    public static string DynamicShopUI = Game.LanguageText + "/UI/Component/Endless/EndlessShopUI";

    public static string StoragePhyiscalUI = Game.LanguageText + "/UI/Component/HomeUI/EnergyUI";
    public static string WonderfulAwardUI = Game.LanguageText + "/UI/Component/WonderfulAwardUI";

    public static string PresentUI = Game.LanguageText + "/UI/Component/PresentUI";
    public static string BattleRecordUI = Game.LanguageText + "/UI/Component/HistoryUI";
    /// <summary>
    /// 戰隊
    /// </summary>
    public static string TroopsUI = Game.LanguageText + "/UI/Component/TroopsUI";
    /// <summary>
    /// 陣型
    /// </summary>
    public static string FormationUI = Game.LanguageText + "/UI/Component/FormationUI";

    /// <summary>
    /// 副本2
    /// </summary>
    public static string PvpTeamInfoUI = Game.LanguageText + "/UI/Component/Arena/PvpTeamInfoUI";
    public static string FormationFightUI = Game.LanguageText + "/UI/Component/FormationFightUI";
    public static string FormationavUI = Game.LanguageText + "/UI/Component/FormationavUI";
    public static string FormationFightEndUI = Game.LanguageText + "/UI/Component/FormationFightEndUI";
    public static string FormationBeginUI = Game.LanguageText + "/UI/Component/FormationBeginUI";
    public static string FormationFightAwardUI = Game.LanguageText + "/UI/Component/FormationFightAwardUI";
    public static string FormationFightInfoUI = Game.LanguageText + "/UI/Component/FormationFightInfoUI";
    public static string AdjustUIPatch = Game.LanguageText + "/UI/Component/AdjustUI";
    public static string TalentUIPath = Game.LanguageText + "/UI/Component/TalentUI";
    public static string PlayerDialog = Game.LanguageText + "/UI/Component/PlayerDialog";
    public static string ArrivePlayerDialog = Game.LanguageText + "/UI/Component/ArrivePlayerDialog";

    //帮助界面
    public static string HelpUI = Game.LanguageText + "/UI/Component/HelpUI";
    /// <summary>
    /// 飞船面板
    /// </summary>
    public static string MyShipTips = Game.LanguageText + "/UI/Component/MYShipTipsUI";
    /// <summary>
    /// 删除旗舰
    /// </summary>
    public static string CommanderDelUI = Game.LanguageText + "/UI/Component/CommanderDelUI";
    /// <summary>
    /// 旗舰改名
    /// </summary>
    public static string ChangeNameUI = Game.LanguageText + "/UI/Component/changenameUI";
    /// <summary>
    /// 展示道具
    /// </summary>
    public static string GainItemUIPath = Game.LanguageText + "/UI/Component/GainItemUI";
    /// <summary>
    /// 碎片英雄界面
    /// </summary>
    public static string CommanderPieceUI = Game.LanguageText + "/UI/Component/CommanderPieceUI";
    /// <summary>
    /// 技能说明
    /// </summary>
    public static string ShipSpellTipsUI = Game.LanguageText + "/UI/Component/ShipSpellTips";
    /// <summary>
    ///宝石界面
    /// </summary>
    public static string GemMainUI = Game.LanguageText + "/UI/Component/GemUI/GemMainUI";
    /// <summary>
    /// 宝石合成
    /// </summary>
    public static string GemComposeUI = Game.LanguageText + "/UI/Component/GemUI/GemComposeUI";
    /// <summary>
    /// 碎片说话的界面
    /// </summary>
    public static string CommanderTalkUI = Game.LanguageText + "/UI/Component/CommanderTalkUI";

    /// <summary>
    /// 巡逻界面
    /// </summary>
    public static string PatrolUI = Game.LanguageText + "/UI/Component/PatrolUI";

    /// <summary>
    /// 成就提示
    /// </summary>
    public static string AchievementTip = Game.LanguageText + "/UI/Component/AchievementUI";
    /// <summary>
    /// 投票ui
    /// </summary>
    public static string WorldCupVideoUI = Game.LanguageText + "/UI/Component/WorldCup/WorldCupVideoUI";
    /// <summary>
    /// 充值
    /// </summary>
    public static string TopUpUI = Game.LanguageText + "/UI/Component/TopUpUI";

    /// <summary>
    /// 分解装备界面
    /// </summary>
    public static string DestoryEquipTip = Game.LanguageText + "/UI/Component/PackageUI/EquipResolveTipsUI";


    /// <summary>
    /// 兵种图鉴界面
    /// </summary>
    public static string CommanderhandbookUI = Game.LanguageText + "/UI/Component/CommanderhandbookUI";
    public static string PublicRewardUI = Game.LanguageText + "/UI/Component/PublicRewardUI";

    /// <summary>
    /// 指挥官升级界面
    /// </summary>
    public static string CommanderGrowLvUpUI = Game.LanguageText + "/UI/Component/CommanderGroupUI";

    public static string EquiphandbookUI = Game.LanguageText + "/UI/Component/EquiphandbookUI";


    /// <summary>
    /// 玩法说明
    /// </summary>
    public static string ExplainUI = Game.LanguageText + "/UI/Component/ExplainUI";
    /// <summary>
    /// 战斗到此结束,快速提升界面
    /// </summary>
    public static string BattleFaileUI = Game.LanguageText + "/UI/Component/Failed_NewUI";


    public static string QuickUPUI = Game.LanguageText + "/UI/Component/QuickUPUI";

    /// <summary>
    /// 奖励宝箱
    /// </summary>
    public static string BoxInfo = Game.LanguageText + "/UI/Component/HomeUI/GiftBoxUI/BoxInfo";

    public static string CDKUI = Game.LanguageText + "/UI/Component/CdkUI";
    /// <summary>
    /// 自动领取邮件
    /// </summary>
    public static string MailAutoReceiveUI = Game.LanguageText + "/UI/Component/MailallreciveUI";
    /// <summary>
    /// 每日一赌
    /// </summary>
    public static string EveryDayLotteryUI = Game.LanguageText + "/UI/Component/Lottery_everyday";
    /// <summary>
    /// 每日一赌获得的积分、元宝排行
    /// </summary>
    public static string EveryDayLotteryRankUI = Game.LanguageText + "/UI/Component/LEDRankRewardUI";
    /// <summary>
    /// 新服一赌
    /// </summary>
    public static string GamblingUI = Game.LanguageText + "/UI/Component/GamblingUI";
    /// <summary>
    /// 重命名
    /// </summary>
    public static string NewResetNameUI = Game.LanguageText + "/UI/Component/CreateRoleUI/NewRoleNameUI";

    /// <summary>
    /// 限时活动倒计时（世界BOSS）
    /// </summary>
    public static string TimeLimitActUI = Game.LanguageText + "/UI/Component/Activity_Time";

    /// <summary>
    /// 副本tip
    /// </summary>
    public static string FubenTipUI = Game.LanguageText + "/UI/Component/FubenTipUI";

    public static string FunctionOpenUI = Game.LanguageText + "/UI/Component/FunctionOpenUI";



    public static string RankList = Game.LanguageText + "/UI/Component/Ranklist";

    public static string[] Battle_Eye_Path = 
    {
        "Background/zhandoubeijing_zhenyan1",
        "Background/zhandoubeijing_zhenyan2",
        "Background/zhandoubeijing_zhenyan3",
        "Background/zhandoubeijing_zhenyan4",
        "Background/zhandoubeijing_zhenyan5",
        "Background/zhandoubeijing_zhenyan6",
        "Background/zhandoubeijing_zhenyan7",
        "Background/zhandoubeijing_zhenyan8",
    };


}
