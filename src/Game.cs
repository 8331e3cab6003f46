/*
 * Boots and drives the client from one scene object. Awake stores the instance and picks the
 * language, then Start caches scene and UI transforms, computes the UI reference size and, once
 * per process, registers network messages, game states and cross-module callbacks. It then makes
 * sure a version file exists, runs the version check and enters the "Update" state. Update steps
 * time, network processing, the back-key exit prompt and several per-frame managers. Reset tears
 * down and rebuilds static module state, LoadTables reads data tables under a language folder, and
 * the pause and quit hooks forward to the event system and cleanup code.
 */
using UnityEngine;
using System;
using System.IO;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Chosen in the inspector; Awake copies its integer value into CurLaunage, which then indexes
    /// both languageText and fontList, so both arrays need an entry at that index.
    /// </summary>
    public Language language;
    public String[] languageText;
    public Transform SceneNode;
    public Transform SceneCameraNode;
    public Transform UINode;
    public Transform UICameraNode;
    public FontArray[] fontList;
    /// <summary>
    /// Logical UI size with the height fixed at 720 and the width scaled to the screen's aspect
    /// ratio; it is filled in Start.
    /// </summary>
    public static Vector2 UIScreen;

    /// <summary>
    /// These static fields hold the inspector transforms and are only assigned in Start, so they
    /// are unset for code that reads them before Start runs.
    /// </summary>
    public static Transform SceneTransform;
    public static Transform SceneCameraTransform;
    public static Transform UITransform;
    public static Transform UICameraTransform;
    public static Language sCurlanguage;

    /// <summary>
    /// Static, so it outlives any one Game instance: if Start runs again on another instance, the
    /// registrations guarded by this flag are not repeated.
    /// </summary>
    private static bool mInitFlag = false;

    /// <summary>
    /// Integer form of the chosen Language, set in Awake; LanguageText and the array lookups in
    /// Awake and Start all read it.
    /// </summary>
    public static int CurLaunage;

    /// <summary>
    /// Written as the only line of the version file when Start finds no such file.
    /// </summary>
    public string defaultVerStr = "0.0.0-1.0.0";

    /// <summary>
    /// Text shown on the first back-key press; it is read from localization key "1" in Start, after
    /// Awake has set the current language.
    /// </summary>
    private string retAppTip = string.Empty;

    /// <summary>
    /// Seconds left in which a second back-key press quits the app; zero means no prompt is
    /// pending.
    /// </summary>
    private float mAgainExitInterval = 0f;

    public static string DeviceModel = string.Empty;
    public static string DeviceID = string.Empty;

    /// <summary>
    /// Name of the current Language enum member, used as the leading folder of every table path in
    /// LoadTables, so it is only right after Awake has set CurLaunage.
    /// </summary>
    public static string LanguageText 
    { 
        get { return ((Language)CurLaunage).ToString(); }
    } 

    void Awake()
    {
		// Kept for GoDownloadURL, which needs an instance to schedule an Invoke on.
		msGameInstance = this;
		TimeUtil.Init();
        CurLaunage = (int)language;
        
        // The localization path repeats the language folder name around "/Language/"; for an entry
        // X in languageText it becomes "X/Language/X".
        Localization.instance.currentLanguage = languageText[CurLaunage] + "/Language/" + languageText[CurLaunage];
    }

    void Start()
    {
        retAppTip = Localization.instance.Get("1");
        // Caps rendering at 40 frames per second for the whole app.
        Application.targetFrameRate = 40;

        DeviceModel = UnityUtil.GetModel();
        DeviceID = UnityUtil.GetDeviceID();

        // An empty or missing device ID is replaced with a fixed non-empty value so later code
        // always gets a string to use.
        if (null == DeviceID || 0 == DeviceID.Length)
        {
            DeviceID = "00000000";
        }

        // Font set is picked with the same language index as the localization folder, so fontList
        // must line up with the Language enum order.
        UILabel.UIFonts = fontList[CurLaunage].fontArray;

		SceneTransform = SceneNode;
		SceneCameraTransform = SceneCameraNode;
		UITransform = UINode;
		UICameraTransform = UICameraNode;

        // Scales the width by the aspect ratio with the height held at 720: a 1280x720 screen
        // gives 720/720*1280 = 1280, and a 1920x1080 screen gives 720/1080*1920 = 1280 as well.
        UIScreen.x = 720.0f/Screen.height* Screen.width;
        UIScreen.y = 720.0f;

        if (!mInitFlag)
        {
            // Message types and game states must be registered before anything below can receive
            // messages or switch states, including the ChangeState call at the end of Start.
            RegisterMessage();
            RegisterGameState();

			NetworkListener.Init ();
            // Hooks let other modules react to game state changes, home build messages and battle
            // start and ship-ready moments without Game knowing their details.
            GameState.RegisterSetStateFun(GuidanceManager.SetGameState);
            GameState.RegisterChangeStateFun(UIMgr.ChangeGameState);
            GameState.RegisterSetStateFun(CSHeartBeatMgr.SetGameState);
            GameState.RegisterSetStateFun(SettingMgr.SetGameState);
            HomeData.RegisterBuildMsgFun(new HomeData.ProcBuildMsg(
                GuidanceManager.ProcBuildMessgae));

            BattlePlayer.RegisterBattleFun(new BattlePlayer.BattleBegin
                (StoryManager.BattleBegin), new BattlePlayer.BattleShipReady
                (StoryManager.BattleShipReady));

            SettingMgr.Init();
            CSHeartBeatMgr.Init();

            mInitFlag = true;
        }

        //解决用户通过清空应用菜单，版本号未同步的问题，在游戏启动后需要首先检查AssetBundle目录和Resources目录是否存在VersionNumber.txt
        if (!File.Exists(AssetBundleVersion.VersionPath))
        {

            // FileMode.Create makes the file, so the version check that follows always finds a
            // version file, holding the default string when none existed.
            FileStream _VersionFS = File.Open(AssetBundleVersion.VersionPath, FileMode.Create);
            if (_VersionFS != null)
            {
                StreamWriter _Writer = new StreamWriter(_VersionFS);
                if (_Writer == null)
                {
                    _Writer.Close();
                }
                else
                {
                    _Writer.WriteLine(defaultVerStr);
                    _Writer.Close();
                    _VersionFS.Close();
                }
            }
        }

        // Runs after the version file is guaranteed to exist.
        LocalSaveVersionCheck.PreVersionCheck();
        // Switches to the state registered under "Update"; this relies on RegisterGameState having
        // run, which happens only inside the guarded block above.
        GameState.ChangeState("Update");
    }

    void Update()
    {
        // Time must step first because NetworkLogic.Process reads TimeUtil.DeltaTime in the same
        // frame.
        TimeUtil.Update();
        Log.TalkingData();
        NetworkLogic.Process(TimeUtil.DeltaTime);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // First press shows the exit tip and opens a 3-second window; a press while the window
            // is still open quits the app.
            if (mAgainExitInterval == 0)
            {
                CommonTip.PushMsg(retAppTip);
                mAgainExitInterval = 3;
            }
            else
            {
                Application.Quit();
            }
        }

        // The countdown runs after the key check, so a press in the same frame sees the value from
        // before this frame's decrement; once it reaches zero or below it is held at zero, which
        // reopens the first-press path.
        if (mAgainExitInterval > 0)
        {
            mAgainExitInterval -= Time.deltaTime;
        }
        else
        {
            mAgainExitInterval = 0;
        }

        CSHeartBeatMgr.Update();
        ActivityMgr.Update();
        ChatMgr.Update();
        Singleton<PvpFubenMgr>.Instance().Update();
        AllianceBattleMgr.Update();

        Singleton<ActivityUI_AwardsLogic>.Instance().Update();
    }

    void OnGUI()
    {

    }

    /// <summary>
    /// Drops and rebuilds static game state across many modules. Clearing comes before
    /// reinitializing, and the event table is set to null and then recreated empty, so every event
    /// handler registered before Reset is lost and must be registered again. Between EventMgr.Clear
    /// and EventMgr.Init, registering or firing events does nothing.
    /// </summary>
    public static void Reset()
    {
        NetworkLogic.Clear();
        Player.Clear();

        // Battle player cleanup only runs when a battle player exists.
        if (BattlePlayer.BPlayer != null)
        {
            BattlePlayer.CleanUp();
        }

        BattleManager.Clear();
        EventMgr.Clear();
        MonsterManager.Clear();
		// Asset unload and garbage collection come after the clears so that the objects they
		// released are no longer referenced.
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();

        NetworkLogic.Init();
        Player.Init();
        EventMgr.Init();

        HaloBuildHelper.Clear_Halo();
        Home.ResetStaticData();
        HomeData.ResetData();
        RandAwardMgr.Clear();
        FubenMgr.Clear();
        RelationMgr.Clear();
        ChatMgr.Reset();
        CSHeartBeatMgr.Reset();
        ActivityMgr.Reset();
		WorldBossLogic.Init();
        AllianceManager.Clear();
        HomeDataSource.ForceClearAll();
        SpaceFlight.ClearSailingEndOpenFBUI();
        AllianceBattleMgr.Instance.Clear();
        MoneyShopCurrencyCmd.bBuyingLock = false;
        SpacePVPMgr.CleanUp();
        Singleton<PvpFubenMgr>.Instance().Clear();
        BlinkTipCollect.ClearToggle();
        BattleObjectCache.Inst.Clear();
        SettingMgr.ClearPlayFlagDic();
        Singleton<AllianceFubenMgr>.Instance().Clear();
        PvpWorldCupManager.Reset();
        TalentOperator.Clear();
        Singleton<ActivityUI_AwardsLogic>.Instance().Clear();
        PresentUIMain.CDKToweenToggle = true;
        EDLMananger.Reset();
        ShowActivityUIScript.mClick = false;
        Singleton<CommonTopListMgr>.Instance().Reset();
    }

    /// <summary>
    /// Registers one instance of each message type with the factory; it is called only once per
    /// process because of mInitFlag in Start.
    /// </summary>
    private void RegisterMessage()
    {
        MessageFactory.RegisterMsg(new CGHomeMsg());
        MessageFactory.RegisterMsg(new GCHomeMsg());
        MessageFactory.RegisterMsg(new CGCurrency());
        MessageFactory.RegisterMsg(new GCCurrency());
        MessageFactory.RegisterMsg(new BCRetAuth());
        MessageFactory.RegisterMsg(new CBReqAuth());
        MessageFactory.RegisterMsg(new CGRequestCreateRole());
        MessageFactory.RegisterMsg(new GCRetCreateRole());
        MessageFactory.RegisterMsg(new SCRetEnter());
        MessageFactory.RegisterMsg(new CSReqEnter());
        MessageFactory.RegisterMsg(new SCRetBattle());
        MessageFactory.RegisterMsg(new CSReqBattle());
        MessageFactory.RegisterMsg(new GCBattleAward());
        MessageFactory.RegisterMsg(new SCRetEnterMap());
        MessageFactory.RegisterMsg(new SCNpcInfo());
        MessageFactory.RegisterMsg(new SCFubenFinalResult());
        MessageFactory.RegisterMsg(new CSUpDateStory());
        MessageFactory.RegisterMsg(new GCRetBuildingProduce());
        MessageFactory.RegisterMsg(new CGReqSail());
        MessageFactory.RegisterMsg(new GCRetSail());
        MessageFactory.RegisterMsg(new SCRetCheckBuildGain());
        MessageFactory.RegisterMsg(new SCFubenInfo());
        MessageFactory.RegisterMsg(new SCRetItemOpResult());
        MessageFactory.RegisterMsg(new SCRetItemList());
        MessageFactory.RegisterMsg(new CGStarResearch());
        MessageFactory.RegisterMsg(new GCStarResearch());
        MessageFactory.RegisterMsg(new GCRelation());
        MessageFactory.RegisterMsg(new SCRetOperate());
        MessageFactory.RegisterMsg(new CGMail());
        MessageFactory.RegisterMsg(new GCMail());
        MessageFactory.RegisterMsg(new CGTeamData());
        MessageFactory.RegisterMsg(new GCTeamData());
        MessageFactory.RegisterMsg(new CGStarCapture());
        MessageFactory.RegisterMsg(new GCStarCapture());
        MessageFactory.RegisterMsg(new CBReqAccountModify());
        MessageFactory.RegisterMsg(new BCRetAccountModify());
        MessageFactory.RegisterMsg(new CGMission());
        MessageFactory.RegisterMsg(new GCMission());
        MessageFactory.RegisterMsg(new CGCheckDay());
        MessageFactory.RegisterMsg(new GCCheckDay());
        MessageFactory.RegisterMsg(new CGClientEvent());
        MessageFactory.RegisterMsg(new GCClientEvent());
        MessageFactory.RegisterMsg(new GCRandAward());
        MessageFactory.RegisterMsg(new SCRetTopList());
        MessageFactory.RegisterMsg(new SCDuelPlayerList());
        MessageFactory.RegisterMsg(new GCPushToggles());
        MessageFactory.RegisterMsg(new CGBlackMarket());
        MessageFactory.RegisterMsg(new GCBlackMarket());
        MessageFactory.RegisterMsg(new GCChat());
        MessageFactory.RegisterMsg(new GCRetHeartbeat());
        MessageFactory.RegisterMsg(new CGInviteNum());
        MessageFactory.RegisterMsg(new GCInviteNum());
        MessageFactory.RegisterMsg(new GCSynchData());
        MessageFactory.RegisterMsg(new GCRetPayInfo());
        MessageFactory.RegisterMsg(new CGRecharge());
        MessageFactory.RegisterMsg(new GCRecharge());
        MessageFactory.RegisterMsg(new GCEmptyMsg());
        MessageFactory.RegisterMsg(new GCWorldBoss());
        MessageFactory.RegisterMsg(new CGCRC());
        MessageFactory.RegisterMsg(new GCCRC());
        MessageFactory.RegisterMsg(new CBRetAccountReg());
        MessageFactory.RegisterMsg(new BCRetAccountReg());
        MessageFactory.RegisterMsg(new CGAlliance());
        MessageFactory.RegisterMsg(new GCAlliance());

        MessageFactory.RegisterMsg(new GCRetGiftPackage());
        MessageFactory.RegisterMsg(new GCRetArenaReward());
        MessageFactory.RegisterMsg(new GCRetArenaRank());
        MessageFactory.RegisterMsg(new GCRetStarRsPlauerInfo());
        MessageFactory.RegisterMsg(new CGLvUpPhysical());
        MessageFactory.RegisterMsg(new GCLvUpPhysical());
        MessageFactory.RegisterMsg(new CGStoragePhyiscal());
        MessageFactory.RegisterMsg(new CGActivityAward());
        MessageFactory.RegisterMsg(new GCActivityAward());

        MessageFactory.RegisterMsg(new GCRetBtRecord());
        MessageFactory.RegisterMsg(new CGAllianceBattle());
        MessageFactory.RegisterMsg(new GCAllianceBattle());
        MessageFactory.RegisterMsg(new GCEndlessMarch());
        MessageFactory.RegisterMsg(new CGLotter());
        MessageFactory.RegisterMsg(new GCLotter());

        MessageFactory.RegisterMsg(new CGSpacePVP());
        MessageFactory.RegisterMsg(new GCSpacePVP());
        MessageFactory.RegisterMsg(new CGEndlessShop());
        MessageFactory.RegisterMsg(new CGGrowUpFund());
        MessageFactory.RegisterMsg(new GCGrowUpFund());
        MessageFactory.RegisterMsg(new GCPvpFuben());
        MessageFactory.RegisterMsg(new CGLvUpAward());
        MessageFactory.RegisterMsg(new SCRetPlayerData());
        MessageFactory.RegisterMsg(new GCAllianceFuben());

        MessageFactory.RegisterMsg(new CGTalentSwitch());
        MessageFactory.RegisterMsg(new CGHang());
        MessageFactory.RegisterMsg(new CGPvpWorldCup());
        MessageFactory.RegisterMsg(new GCPvpWorldCup());
        MessageFactory.RegisterMsg(new GCAchievementList());
        MessageFactory.RegisterMsg(new GCFinishAchievement());
        MessageFactory.RegisterMsg(new CGExpShop());
        MessageFactory.RegisterMsg(new CGTopUp());
        MessageFactory.RegisterMsg(new GCTopUp());
        MessageFactory.RegisterMsg(new CGTimeShop());
        MessageFactory.RegisterMsg(new GCTimeShop());
        MessageFactory.RegisterMsg(new CGTechQuikLvUp());
        MessageFactory.RegisterMsg(new CGDayEnergy());
        MessageFactory.RegisterMsg(new CGEveryDayLottery());
        MessageFactory.RegisterMsg(new GCEveryDayLottery());
        MessageFactory.RegisterMsg(new GCRetResetName());
        MessageFactory.RegisterMsg(new GCRetCommonTopList());
    }

    /// <summary>
    /// Loads every data table from a folder named after the current language, split into Client and
    /// Share subfolders. It is static and not called in this file, so callers must run it after
    /// Awake has set CurLaunage or the paths point at the wrong language.
    /// </summary>
    public static void LoadTables()
    {
        Table<StrDicField>.Load(LanguageText + "/Table/Client/StrDic");
        Table<BuildFinishIconField>.Load(LanguageText + "/Table/Client/BuildFinishIcon");
        Table<UIConfigField>.Load(LanguageText + "/Table/Client/UIConfig");
        Table<BuildFunIconField>.Load(LanguageText + "/Table/Client/BuildFunIcon");
        Table<EyeGradeField>.Load(LanguageText + "/Table/Client/EyeGrade");
        Table<FemaleNameField>.Load(LanguageText + "/Table/Client/FemaleName");
        Table<FubenSetupField>.Load(LanguageText + "/Table/Client/FubenSetup");
        Table<GradeLevelField>.Load(LanguageText + "/Table/Client/GradeLevel");
        Table<GuidanceField>.Load(LanguageText + "/Table/Client/Guidance");
        Table<HeadIconField>.Load(LanguageText + "/Table/Client/HeadIcon");
        Table<MaleNameField>.Load(LanguageText + "/Table/Client/MaleName");
        Table<NewFuncOpenField>.Load(LanguageText + "/Table/Client/NewFuncOpen");
        Table<StoryField>.Load(LanguageText + "/Table/Client/Story");
        Table<StoryDescField>.Load(LanguageText + "/Table/Client/StoryDesc");
        Table<StrFilterField>.Load(LanguageText + "/Table/Client/StrFilter");

        Table<SpellField>.Load(LanguageText + "/Table/Share/Spell");
        Table<SkillEffectLogicField>.Load(LanguageText + "/Table/Share/SkillEffectLogic");
        Table<SkillAreaEffectField>.Load(LanguageText + "/Table/Share/SkillAreaEffect");
        Table<ChildShipField>.Load(LanguageText + "/Table/Share/Troops");
        Table<LeadShipField>.Load(LanguageText + "/Table/Share/Ship");
        Table<MonsterField>.Load(LanguageText + "/Table/Share/Monster");
        Table<MapTransferField>.Load(LanguageText + "/Table/Share/MapTransfer");
        Table<MapDeployField>.Load(LanguageText + "/Table/Share/MapDeploy");
        Table<MapConfigField>.Load(LanguageText + "/Table/Share/MapConfig");
        Table<FubenConfigField>.Load(LanguageText + "/Table/Share/FubenConfig");
        Table<BulidField>.Load(LanguageText + "/Table/Share/Build");
        Table<DeployField>.Load(LanguageText + "/Table/Share/Lineup");
        Table<MonsterTeamField>.Load(LanguageText + "/Table/Share/MonsterTeam");
        Table<CurrencyField>.Load(LanguageText + "/Table/Share/Currency");
        Table<TechLevelUpField>.Load(LanguageText + "/Table/Share/TechLevelUp");
        Table<TechOpenUpField>.Load(LanguageText + "/Table/Share/TechOpen");
        // Two different field types are loaded from the same TechTroopsMap table path.
        Table<TechTroopsMapField>.Load(LanguageText + "/Table/Share/TechTroopsMap");
        Table<TroopsTechMapField>.Load(LanguageText + "/Table/Share/TechTroopsMap");
        Table<BuildRestrictField>.Load(LanguageText + "/Table/Share/BuildRestrict");
        Table<ResMineField>.Load(LanguageText + "/Table/Share/ResMine");
        Table<ResStorageField>.Load(LanguageText + "/Table/Share/ResStorage");
        Table<PlusBuildingField>.Load(LanguageText + "/Table/Share/PlusBuilding");
        Table<WarShipFactoryField>.Load(LanguageText + "/Table/Share/WarShipFactory");
        Table<PlayerLevelUpField>.Load(LanguageText + "/Table/Share/PlayerLevelUp");
        Table<BattleCostField>.Load(LanguageText + "/Table/Share/BattleCost");        
        Table<ItemField>.Load(LanguageText + "/Table/Share/Item");
        Table<FlyBuildField>.Load(LanguageText + "/Table/Share/FlyBuild");
        Table<FlyBuildQueueField>.Load(LanguageText + "/Table/Share/FlyBuildQueue");
        Table<StarReSearchField>.Load(LanguageText + "/Table/Share/StarReSearch");
        Table<StarRsEventPoolField>.Load(LanguageText + "/Table/Share/StarReSearchEventPool");
        Table<StarRsEventField>.Load(LanguageText + "/Table/Share/StarReSearchEvent");
        Table<EquipField>.Load(LanguageText + "/Table/Share/Equip");
        Table<FeatureSkillField>.Load(LanguageText + "/Table/Share/FeatureSkill");
        Table<DropListField>.Load(LanguageText + "/Table/Share/DropList");
        Table<TroopsStorageField>.Load(LanguageText + "/Table/Share/TroopsStorage");
        Table<CommanderField>.Load(LanguageText + "/Table/Share/Commander");
        Table<CommanderLevelField>.Load(LanguageText + "/Table/Share/CommanderLevel");
        Table<CommanderSkillField>.Load(LanguageText + "/Table/Share/CommanderSkill");
        Table<MonsterAIField>.Load(LanguageText + "/Table/Share/MonsterAITable");
        Table<MagicAddField>.Load(LanguageText + "/Table/Share/MagicAdd");
        Table<MagicAddOpenField>.Load(LanguageText + "/Table/Share/MagicAddOpen");
        Table<BuffField>.Load(LanguageText + "/Table/Share/Buff");
        Table<BuffLotterField>.Load(LanguageText + "/Table/Share/BuffLotter");
        Table<AttrGradeField>.Load(LanguageText + "/Table/Share/AttrGrade");
        Table<MiningPointField>.Load(LanguageText + "/Table/Share/MiningPoint");
        Table<MissionField>.Load(LanguageText + "/Table/Share/Mission");
        Table<StageEnterField>.Load(LanguageText + "/Table/Share/StageEnter");
        Table<MonsterPoolField>.Load(LanguageText + "/Table/Share/MonsterPool");
        Table<ArenaRewardField>.Load(LanguageText + "/Table/Share/ArenaReward");
        Table<GameConfigField>.Load(LanguageText + "/Table/Share/GameConfigInfo");
        Table<AwardPoolField>.Load(LanguageText + "/Table/Share/AwardPool");
        Table<AwardInfoField>.Load(LanguageText + "/Table/Share/AwardInfo");
        Table<MoneyShopField>.Load(LanguageText + "/Table/Share/MoneyShop");
        Table<GiftPackField>.Load(LanguageText + "/Table/Share/GiftPack");
        Table<ArenaBuildField>.Load(LanguageText + "/Table/Share/ArenaBuild");
        Table<BlackMarketField>.Load(LanguageText + "/Table/Share/BlackMarket");
        Table<BlackMarketBuildField>.Load(LanguageText + "/Table/Share/BlackMarketBuild");
        Table<MissionPoinField>.Load(LanguageText + "/Table/Share/MissionPoin");
        Table<CommanderGroupField>.Load(LanguageText + "/Table/Share/CommanderGroup");
        Table<BattleEyeAttrField>.Load(LanguageText + "/Table/Share/BattleEyeAttr");
        Table<CommanderRecruitField>.Load(LanguageText + "/Table/Share/Commanderrecruit");
        Table<EyeCostField>.Load(LanguageText + "/Table/Share/EyeCost");
        Table<ArenaEquipExchangeField>.Load(LanguageText + "/Table/Share/ArenaEquipExchange");
        Table<DailySignField>.Load(LanguageText + "/Table/Share/DailySign");
        Table<RechargeField>.Load(LanguageText + "/Table/Share/Recharge");
        Table<ActivityOpenField>.Load(LanguageText + "/Table/Share/ActivityOpen");
        Table<WorldBossAwardField>.Load(LanguageText + "/Table/Share/WorldBossAward");
        Table<SkillScaleField>.Load(LanguageText + "/Table/Share/SkillScale");
        Table<VitalityField>.Load(LanguageText + "/Table/Share/Vitality");
        Table<VitalityAwardField>.Load(LanguageText + "/Table/Share/VitalityAward");
        Table<AllianceField>.Load(LanguageText + "/Table/Share/Alliance");
        Table<SkillActiveField>.Load(LanguageText + "/Table/Share/SkillActive");
        Table<ComSkillBuildField>.Load(LanguageText + "/Table/Share/CommanderSkillBuild");
        Table<ComUpGradeField>.Load(LanguageText + "/Table/Share/CommanderUpGrade");
        // This table is read from the Client folder while its neighbours come from Share.
        Table<ComUpGradeLvSpriteFleld>.Load(LanguageText + "/Table/Client/ComUpGradeLvSprite");
        Table<AllianceGiftBoxField>.Load(LanguageText + "/Table/Share/AllianceGiftBox");
        Table<ComUpGradeCostField>.Load(LanguageText + "/Table/Share/ComUpGradeCost");
        Table<StrongerField>.Load(LanguageText + "/Table/Client/Stronger");
        Table<VipInfoField>.Load(LanguageText + "/Table/Share/VipInfo");
        Table<EquipGradeField>.Load(LanguageText + "/Table/Share/EquipGrade");
        Table<LotterTypeField>.Load(LanguageText + "/Table/Share/LotterType");
        Table<LotterConfigField>.Load(LanguageText + "/Table/Share/LotterConfig");
        Table<StoragePhysicalField>.Load(LanguageText + "/Table/Share/StoragePhysical");
        Table<RandTipsField>.Load(LanguageText + "/Table/Client/RandTips");

        Table<EndlessField>.Load(LanguageText + "/Table/Share/Endless");
        Table<DynamicShopField>.Load(LanguageText + "/Table/Share/DynamicShop");
        Table<AllianceBattleField>.Load(LanguageText + "/Table/Share/AllianceBattle");
        Table<AllianceBattleRewardField>.Load(LanguageText + "/Table/Share/AllianceBattleReward");
        Table<TalentField>.Load(LanguageText + "/Table/Share/Talent");
        Table<GrowUpFundField>.Load(LanguageText + "/Table/Share/GrowUpFund");
        Table<PvpDefendField>.Load(LanguageText + "/Table/Share/PvpDefend");
        Table<SpacePvpAwardField>.Load(LanguageText + "/Table/Share/SpacePvpAwardInfo");
        Table<UseItemField>.Load(LanguageText + "/Table/Share/UseItem");
        Table<LvUpAwardField>.Load(LanguageText + "/Table/Share/LvUpAward");
        Table<HelpMenuField>.Load(LanguageText + "/Table/Client/HelpMenu");
        Table<HelpMenuPageOneField>.Load(LanguageText + "/Table/Client/HelpMenuPageOne");
        Table<EyeLvUpField>.Load(LanguageText + "/Table/Share/EyeLvUp");
        Table<EyeitemInfoField>.Load(LanguageText + "/Table/Share/EyeItem");
        Table<CommanderDelField>.Load(LanguageText + "/Table/Share/CommanderDel");
        Table<NewServerAwardField>.Load(LanguageText + "/Table/Share/NewServerAward");
        Table<IntimacyDegreeField>.Load(LanguageText + "/Table/Share/IntimacyDegree");
        Table<ShipSpellField>.Load(LanguageText + "/Table/Share/ShipSpell");
        Table<AlliancePropField>.Load(LanguageText + "/Table/Share/AlliancePropLv");
        Table<VipBuildField>.Load(LanguageText + "/Table/Share/VipBuild");
        Table<AllianceFubenField>.Load(LanguageText + "/Table/Share/AllianceFuben");
        Table<CmdComposeField>.Load(LanguageText + "/Table/Share/CmdCompose");
        Table<EquipSpellField>.Load(LanguageText + "/Table/Share/EquipSpell");
        Table<RandEquipSpellField>.Load(LanguageText + "/Table/Share/RandEquipSpell");
        Table<GemInfoField>.Load(LanguageText + "/Table/Share/GemInfo");
        Table<GemComposeField>.Load(LanguageText + "/Table/Share/GemCompose");
        Table<GemBagField>.Load(LanguageText + "/Table/Share/GemBag");
        Table<EnterFubenCostField>.Load(LanguageText + "/Table/Share/EnterFubenCost");

        Table<CommanderTalkField>.Load(LanguageText + "/Table/Client/CommanderTalk");

        Table<PvpWorldCupTroopsField>.Load(LanguageText + "/Table/Share/PvpWorldCupTroops");
        Table<HangField>.Load(LanguageText + "/Table/Share/HangInfo");
        Table<AchievementsField>.Load(LanguageText + "/Table/Share/Achievements");
        Table<ExpShopField>.Load(LanguageText + "/Table/Share/ExpShop");
        Table<GemRandomField>.Load(LanguageText + "/Table/Share/GemRandom");
        Table<WorldCupRewardField>.Load(LanguageText + "/Table/Share/WorldCupReward");
        Table<AllianceBatMonsterField>.Load(LanguageText + "/Table/Share/AllianceBatMonster");

        Table<EquipPotentialField>.Load(LanguageText + "/Table/Client/EquipPotential");
        Table<TopUpField>.Load(LanguageText + "/Table/Client/TopUpInfo");
        Table<CostTipField>.Load(LanguageText + "/Table/Client/CostTip");

        Table<TroopStrengthenField>.Load(LanguageText + "/Table/Share/TroopStrengthen");
        Table<TroopTypeField>.Load(LanguageText + "/Table/Client/TroopType");
        Table<TroopStrengthenCostField>.Load(LanguageText + "/Table/Share/TroopStrengthenCost");
        Table<GotoField>.Load(LanguageText + "/Table/Client/GoTo");
        Table<CmdGrowLvUpField>.Load(LanguageText + "/Table/Share/CommanderGrowLvUp");
        Table<ExplainField>.Load(LanguageText + "/Table/Client/Explain");
        Table<BattleFailField>.Load(LanguageText + "/Table/Client/BattleFail");

        Table<EveryDayLotteryField>.Load(LanguageText + "/Table/Share/EveryDayLottery");
        Table<EveryDayLotteryPointRewardField>.Load(LanguageText + "/Table/Share/EverydayLotteryPointReward");
        Table<EveryDayLotteryRankRewardField>.Load(LanguageText + "/Table/Share/EveryDayLotteryRankReward");
        Table<GamblingField>.Load(LanguageText + "/Table/Share/Gambling");
        Table<GamblingCombiningField>.Load(LanguageText + "/Table/Share/GamblingCombining");
        Table<FunOpenDateField>.Load(LanguageText + "/Table/Share/FunOpenDate");
        Table<TopListField>.Load(LanguageText + "/Table/Share/Toplist");
    }

    /// <summary>
    /// Registers eight game states; the state switch at the end of Start depends on these being in
    /// place.
    /// </summary>
    private void RegisterGameState()
    {
        GameState.Register(new UpdateGameState());
        GameState.Register(new LoginGameState());
        GameState.Register(new CreateRoleGameState());
        GameState.Register(new HomeGameState());
        GameState.Register(new NavigateGameState());
        GameState.Register(new StoryGameState());
        GameState.Register(new MiningGameState());
        GameState.Register(new BattleGameState());
    }

    void OnApplicationPause(bool pause)
    {
        // Time is stepped before the event fires so handlers see up-to-date time across the pause
        // or resume.
        TimeUtil.Update();
        // The params overload wraps the bool into an EventArgEx at index 0, so handlers read it
        // with arg.Get<bool>(0).
        EventMgr.FireEvent(EventEnum.OnApplicationPause, pause);
        UnityEngine.Debug.Log("OnApplicationPause ..." + pause);
    }

    void OnApplicationQuit()
    {
        Player.Clear();
        AllianceManager.Clear();
        NetworkLogic.Clear();
        // After this the event table is null, so any later RegisterEvent or FireEvent call returns
        // without doing anything.
        EventMgr.Clear();
        GameState.Clear();
        UnityEngine.Debug.Log("OnApplicationQuit ...");
    }

    #region 下载

    /// <summary>
    /// Set in Awake; it stays null until a Game has woken, and GoDownloadURL needs it.
    /// </summary>
    private static Game msGameInstance = null;

    /// <summary>
    /// Schedules OpenURL by its method name on the stored instance after the given delay in
    /// seconds, so renaming OpenURL breaks this call with no compile error.
    /// </summary>
    public static void GoDownloadURL(float p_delaytime)
    {
        msGameInstance.Invoke("OpenURL", p_delaytime);
    }

    void OpenURL()
    {
        Application.OpenURL("");
    }
    #endregion

}
