	/// <summary>
	/// Declares the shared numeric codes for the game's messages and related game state. MsgDef
	/// gives each message kind an integer identifier, mostly in request/reply pairs. The smaller
	/// enums give codes for relations, player-data sections, random seed kinds, mail sends,
	/// platforms, skill property changes, presents, move resets and world cup sub-messages. A
	/// two-field resource struct and an int callback delegate sit beside them. Nothing here holds
	/// behaviour. Explicitly numbered members keep their values when lines are reordered, while
	/// implicitly numbered ones shift whenever a member is inserted above them.
	/// </summary>
	public enum MsgDef
	{
		/// <summary>
		/// Error is the only negative MsgDef value, so code that reads a raw int as a MsgDef has to
		/// allow -1 as well as the positive identifiers.
		/// </summary>
		Error = -1,
		///登陆
		CBReqAuth = 2,
        BCRetAuth =3,
        ReqEnter = 4, //发送个消息给协议服务器，通知我要挑战成就副本（其实就是进入我的副本服务器）
        /// <summary>
        /// Most pairs put the reply one above the request, such as CGCurrency 25 and GCCurrency 26.
        /// This pair runs the other way, with GCRetCreateRole at 5 before CGRequestCreateRole at 6,
        /// so the order of a pair cannot be inferred from its numbers.
        /// </summary>
        GCRetCreateRole =5,
        CGRequestCreateRole =6,
        RetEnter =7, //前往成就梦想副本的影子服务器
        ReqBattle =8,
        RetBattle =9,
        RetHome =10,
        ReqHome =11,
        CSNotifyEnterMapOK =12, //我加载完成报告给前往副本的影子服务器
        SCNPCInfo =13, //注册之后，通知我创建阵型并且让我对话
        CSExitFuben =14,
        SCFubenFinalResult =15,
        CSRequestChangeMap =16,
        SCRetEnterMap =17, //断线重连上到主城，通知我使用我最新的位置坐标点
        GCBattleAward =18,
        CSUpDateStoryID =19, //告诉服务器我的剧情完成
        /// <summary>
        /// Numbering skips 20 here, and later 23, 27, 28, 45, 47 and 53. C# does not need
        /// consecutive values, and because every member is numbered explicitly, these gaps do not
        /// move any later value.
        /// </summary>
        CSRqBuildingProduce = 21, 
        SCRetBuildingProduce =22,
        
        CGEnSure = 24,
        CGCurrency =25,
        GCCurrency =26,
        CGReqSail =29,
        GCRetSail =30,
        CSRqCheckBuildGain=31,
        SCRetCheckBuildGain=32,
        SCFubenInfo=33,
        CSRqUseItem=34,
        CSRqSellItem=35,
        CSRqWearEquip=36,
        SCRetAddItemList = 37,
        CSRqUnWearEquip = 38,
        SCRetItemOpResult = 39,
        CSStarResearch = 40,
        SCStarResearch = 41, 

        CGRelation = 42,
        GCRelation = 43,
        
        CSReqOperateCommander = 44,//名将界面操作

        CSReqRecuruitList = 46, //请求可招募名将列表 ——》服务器     
        CSEquipMagicAdd = 48,
        CSEquipMaigcLvUp = 49,
        CSReqCommanderPlay = 50,   //请求招募翻牌——》服务器
        SCRetCommanderInfo = 51,                //返回名将信息——》客户端
        CSReqRecruitCommander = 52,     //玩家选择名将-->服务器

        CGMail = 54,
        GCMail = 55,
        CGTeamData = 56,
        GCTeamData = 57,
        CGChat = 58,
        GCChat = 59,
        CSReqGuidance = 60,
        CGStarCapture = 61, // 选中战区，服务攻略；  或者 占领战区攻略
        GCStarCapture = 62,
        CGMission = 63,
        GCMisson = 64,
        CSFunbenRqOperate = 65,
        
        CGCheckDay = 66,
        GCCheckDay = 67,
        CGClientEvent = 68,
        GCClientEvent = 69,
        GCRandAward = 70,
        CSAskTopList=71,
        SCRetTopList =72,

        CSAskArenaReward = 73,
        CSAskDuelPlayerList = 74,
        SCRetDuelPlayerList = 75,
        CGMoneyShop = 76,
        GCMoneyShop = 77,
        CGPushToggles = 78,
        GCPushToggles =79,
        CGBlackMarket = 80,
        GCBlackMarket = 81,
        CGHeartbeat = 82,
        GCRetHeartbeat =83,
        CGInviteNum = 84,
        GCInviteNum = 85,
        CGPaySucceed = 86,
        GCSynchData = 87,
        CGUpdateState = 88,
        GCEmptyMsg =89,
        CGExchangeEquip = 90,
        CGDailySignin = 91,
        CGRecharge = 92,
        GCRecharge = 93,
        CGWorldBoss = 94,
        GCWorldBoss = 95,
        CGCRC = 96,
        GCCRC = 97,
        CGVitality = 98,
        CGAlliance = 99, //军团活动
        GCAlliance = 100,
        CGShareSucceed = 101,
        CGReqBattleShare = 102, 
        GCRetBattleShare = 103, 
        CGBattleReplay = 104,
        GCRetBattleReplay = 105,
        CGReqGiftPackage = 106,
        GCRetGiftPackage = 107,
        GCRetArenaReward = 108,
        CGReqArenaOldRank = 109,
        GCRetArenaOldRank = 110,
        CGStarRsPlayerInfo = 111,
        GCRetStarRsPlauerInfo = 112,
        CGLvUpPhysical =113,
        GCLvUpPhysical = 114,
        CGMagicAddLvDown =115,
        CGReqEquipPlay =116,
        CGStoragePhysical=117, 
        CGActivityAward = 118,
        GCActivityAward =119,
        CGReqBtRecord =120,
        GCRetBtRecord =121,
        CGAllianceBattle = 122,
        GCAllianceBattle = 123,
        CGEndlessMarch = 124,
        GCEndlessMarch = 125,
        CGLotter = 126,
        GCLotter = 127,
        CGGMCommand = 128,
        CGVipDayAward = 129,
        CGTalentLvUp = 130,
        CGSpacePVP = 131,
        GCSpacePVP = 132,
        CGGrowUpFund = 133,
        GCGrowUpFund =134,
        CGPvpFuben =135,
        GCPvpFuben = 136,
        CGEndlessShop = 137,
        GCEndlessShop = 138,
        CGLvUpAward = 139,
        CGNewServerAward = 140,
        CGTalentLvDown = 141,
        CGShipSkill = 142,
        CGReqPlayerData = 143,
        GCRetPlayerData = 144,
        CGAllianceFuben = 145,
        GCAllianceFuben = 146,
        CGGemCompose = 147,
        CGEquipInlay =148,
        CGHang = 149,
        CGPvpWorldCup = 150,
        GCPvpWorldCup = 151,
        CGAchievementAward =152,
        CGReqServerAchievement =153,
        GCAchievementList =154,
        GCFinishAchievement = 155,
        CGExpShop =156,
        CGTalentSwith = 157,
        CGReqGemReplace=158,
        CGReqVolumeDelEquip =159,
        CGTopUp =160,
        GCTopUp=161,
        CGTroopStrengthen = 162,
        CGTimeShop = 163,
        GCTimeShop = 164,
        CGTechQuikLvUp=165,
        CGDayEnergy=166,
        CGEveryDayLottery = 167,
        GCEveryDayLottery = 168,
        CGGambling =169,
        CGReqResetName=170,
        GCRetResetName =171,
        CGRqCommonTopList = 172,
        GCRetCommonTopList =173,

        /// <summary>
        /// GCRetPayInfo stands apart at 500, well above the 173 reached by the main run, so the
        /// main run can grow one by one for a long way before it meets this value.
        /// </summary>
        GCRetPayInfo = 500,

        //////////Account Service msgs
        CBReqAccountReg = 997,
        /// <summary>
        /// The account messages occupy 997 to 1000 and SCOpeateRet takes 1001, the highest MsgDef
        /// value. All of them fit easily in the default int underlying type.
        /// </summary>
        BCRetAccountReg = 998,

        CBReqAccountModify = 999,       // Request modification of account
        BCRetAccountModify = 1000,      // Return modification of account

        SCOpeateRet = 1001, //记忆点-探索栏次数刷新
	};

public     enum RelationType
{
        /// <summary>
        /// PushData at -1 is kept apart from the non-negative relation kinds, so a range check from
        /// Ask to BlackList (0 to 2) leaves it out.
        /// </summary>
        PushData        = -1,
        Ask             = 0,    //请求 
        Friend          = 1,    //好友 
        BlackList       = 2,     //黑名单
};
    
public enum ReqPlayerDataType
{
        /// <summary>
        /// Each member is a distinct power of two, so sections combine with bitwise OR and are
        /// tested with AND. For example, Type_Commander | Type_Equip gives 0x5, and 0x5 &amp;
        /// Type_Equip is non-zero while 0x5 &amp; Type_Ship is 0. Without a [Flags] attribute,
        /// ToString on 0x5 prints "5" rather than member names.
        /// </summary>
        Type_Commander  =     0x1,
        Type_Ship       =     0x2,
        Type_Equip      =     0x4,
        Type_Troop      =     0x8,
        Type_Technology =     0x10,
        Type_Building   =     0x20,
        Type_Item       =     0x40,
        Type_Relation   =     0x80,
        Type_Mail       =     0x100,
        Type_Mission    =     0x200,
        Type_PvpFuben =     0x400,
        Type_Finish =     0x800,
        /// <summary>
        /// Type_TroopTopLvData is the highest bit at 0x1000. OR-ing all thirteen members gives
        /// 0x1FFF, so a new section would take 0x2000.
        /// </summary>
        Type_TroopTopLvData =     0x1000,
};



    public enum RandomSeedType
    {
        /// <summary>
        /// Members are numbered implicitly from 0, which makes eRST_COMMEN 0 and
        /// eRST_EVERYDAYLOTTERY 10.
        /// </summary>
        eRST_COMMEN,            //普通
        eRST_REFRSH_COMMANDER,  //刷新名将
        eRST_REFRSH_BATTLE_EYE,
        eRST_MONEY_LOTTER_ONCE, //抽奖(单次-金币)
        eRST_MONEY_LOTTER_MUTI, //抽奖(多次-金币)
        eRST_TOKEN_LOTTER_ONCE,    //抽奖(单次-钻石)
        eRST_TOKEN_LOTTER_MUTI,    //抽奖(多次-钻石)
        eRST_USEITEM,			//使用道具
        eRST_EQUIP_PLAY,        //兑换兑换(钻石)
        eRST_GEM_PLAY,          //宝石兑换(钻石)
        eRST_EVERYDAYLOTTERY,// 每日活动抽奖

        /// <summary>
        /// eRST_MAX_RANDOM_SEED_NUM comes out as 11, the count of kinds above it, which suits the
        /// length of an array indexed by kind. A kind inserted above it raises the count to 12
        /// automatically.
        /// </summary>
        eRST_MAX_RANDOM_SEED_NUM,

        /// <summary>
        /// eRST_ALL_RANDOM_DEFINE is pinned at 99, outside the 0 to 11 run, so it stays clear of
        /// kinds added before the count member.
        /// </summary>
        eRST_ALL_RANDOM_DEFINE = 99,          //新添加种类
       
    };
/// <summary>
/// 消息类型, 
/// Mail相关
/// </summary>
enum MsgMailSendType
{
    /// <summary>
    /// With no access modifier, this top-level enum is internal and visible only inside its own
    /// assembly.
    /// </summary>
    Write = 0,
    Update = 1,
}


    internal enum PlatformTypeDefine
    {
        ePTD_QIHOO,	       //360平台
        ePTD_XIAOMI,	   //小米平台
        ePTD_IOS,		   //IOS平台
        ePTD_GAMEBLADE,    // 游刃平台
        ePTD_XHCQRU_IOS,	   //星火研究 IOS平台
        ePTD_XHCQRU_ANDROID,	   //星火研究 ANDROID平台
        /// <summary>
        /// The platforms take 0 to 5 implicitly, but the count is fixed at 6 by hand. A platform
        /// added after the last one would also get 6 and share the count's value, so the count has
        /// to be raised along with it.
        /// </summary>
        ePTD_MAX_PLATFORM_NUM = 6
    }

    /// <summary>
    /// As a value type, assigning or passing OperNeedRes copies both fields, and a default instance
    /// has mType and mCount both 0. Being uint, neither field can hold a negative number.
    /// </summary>
    public struct OperNeedRes
    {
        public uint mType;
        public uint mCount;
    }

/// <summary>
/// 切磋木桩副本玩法类型  赛场(切磋测试木桩) 副武器(4技能副武器)
/// </summary>
public enum PVP_FUBEN_WANFA_TYPE
{
    ePvpFuben_WanFa_Defend = 0,
    /// <summary>
    /// ePvpFuben_WanFa_Max is 1, the number of play types before it, which makes it usable as a
    /// loop bound or array length over this enum.
    /// </summary>
    ePvpFuben_WanFa_Max,
}

/// <summary>
/// sync client event
/// </summary>
public enum PLAYER_EVENT
{
    /// <summary>
    /// Events are numbered implicitly from 0 in declaration order, so EVENT_KILLMONSTER is 2 and
    /// the last, EVENT_ITEM, is 42. Inserting a member anywhere but the end changes the number of
    /// every event after it.
    /// </summary>
    EVENT_BUILDINT = 0, //建筑升级
    EVENT_BUILDLV,      //建筑生产
    EVENT_KILLMONSTER,  //战斗胜利
    EVENT_COLLECT,      //建筑领取
    EVENT_PLAYERLV,     //玩家等级变化
    EVENT_GATHER_TROOP,//布置阵型
    EVENT_GATHER_RES,   //收集资源
    EVENT_ENTER_FRIHOME,//拜访自己或好友主城
    EVENT_FB,            //成就副本
    EVENT_CONSUME_PHY,   //消耗点体力
    EVENT_ACC_NUM,      // 加速 计数
    EVENT_STAR_SURVEY, // 2 占领一个据点
    EVENT_CHALLENGE_CALL,   // 堕仙码头挑战次数
    EVENT_CHALLENGE_RES,    // 堕仙码头胜利次数
    EVENT_SVAE_FORMATION,   // 保存阵容
    EVENT_STAR_EXPLORE, // 每日活跃度
    EVENT_SHIP_STAGELV,     //潮玩变更    
    EVENT_MINING_CAPTURE,   //开采资源
    EVENT_SHIP_LEVELUP,     //升级双生武器
    EVENT_TECH_LVUP,        //升级科技  
    EVENT_COMMANDER_LVUP,   //升级名将
    EVENT_COMMANDER_STAGELV,    //名将培养    
    EVENT_FB_STAR,     // 3 副本三星玩法 (成就副本内,旧的副本没有)
    EVENT_WEIXIN,      //微信绑定   
    EVENT_FB_COUNT,    //玩成一次副本 4 
    EVENT_MINING_ROB,  //抢夺开采矿
    EVENT_INVITE_NUM,  // 成功分享的邀请人数
    EVENT_FB_TOWER_COUNT, // 完成爬塔副本的次数
    EVENT_FB_BOSS_COUNT,//完成暴君副本的次数
    EVENT_FB_STORY_COUNT,//完成阿斯达尔副本的次数
    EVENT_ENDLESS_COUNT,// 进入无尽之路的次数
    EVENT_WORLDBOSS_COUNT,// 参与攻击世界boss的次数
    EVENT_ALNBAT_COUNT, //进入征战雷佐尼克的次数
    EVENT_ALNBATWIN_COUNT,  //征战雷佐尼克t5波以后胜利的次数
    EVENT_GIVEPHYSICAL, //赠送体力

    EVENT_TALENT_LEVELlUP,  // 天赋升级 	

    EVENT_OUTDOOR_ATTPLAYER, //攻击他人资源据点

    EVENT_PVP_TIMEFB,   //进行一次竞技场挑战

    EVENT_ALLIANCE_FB,        // 进行一次残星战场副本
    EVENT_GEMCOMPOSE,   //合成宝石
    EVENT_TROOPS_ENHANCE,// 舰队强化
    EVENT_PLAYER_ENHANCE,// 舰长强化
    EVENT_ITEM,
};



public enum SKillPropertyRfixType
{
    /// <summary>
    /// Numbering starts at 1, so no member is 0 and default(SKillPropertyRfixType) matches none.
    /// ePROYERTY_MAX_INDEX comes out as 17, one past the last property at 16. An array indexed
    /// directly by these values therefore needs 17 slots, with slot 0 unused.
    /// </summary>
    ePROYERTY_RFIX_SKILL_CD = 1,
    ePROYERTY_RFIX_SKILL_COUNT,
    ePROYERTY_RFIX_SKILL_DAMAGE,
    ePROYERTY_RFIX_SKILL_CURE,
    ePROYERTY_RFIX_SKILL_SHIELD,
    ePROYERTY_RFIX_SKILL_DAMAGE_RATE,
    ePROYERTY_RFIX_SKILL_CURE_RATE,
    ePROYERTY_RFIX_SKILL_SHIELD_RATE,
    ePROYERTY_RFIX_SKILL_CD_RATE,
    ePROYERTY_RFIX_SKILL_AUTO_BLAST,
    ePROYERTY_RFIX_SKILL_ABSHP,
    ePROYERTY_RFIX_SKILL_DEF,
    ePROYERTY_RFIX_SKILL_TIME,
    ePROYERTY_RFIX_SKILL_DAMAGE_RATEEX,
    ePROYERTY_RFIX_SKILL_CURE_RATEEX,
    ePROYERTY_RFIX_SKILL_SHIELD_RATEEX,
    ePROYERTY_MAX_INDEX,
}

/// <summary>
/// ParamCallBack can wrap any method that takes one int and returns nothing, and several targets
/// can be chained with +=. Invoking a null instance throws NullReferenceException, so a caller
/// checks it or uses ?.Invoke.
/// </summary>
public delegate void ParamCallBack(int param);

public enum PresentType
{
    /// <summary>
    /// All six presents are numbered explicitly from 0 to 5, so reordering the lines keeps each
    /// value.
    /// </summary>
    LoginSing = 0,
    LevelRun = 1,
    NewServer = 2,
    Energy = 3,
    Vip = 4,
    CDK = 5,
}

public enum ResetAllMoveType
{
    /// <summary>
    /// Values are explicit, so a member added without a number would take the previous member's
    /// value plus one, here 6 after CLICK_BUILD.
    /// </summary>
    CLICL_OTHER = 0,
    OPEN_UI = 1,
    RESET = 2,
    CLICK_CRBULIDUI = 3,
    MOVE_CANCEL = 4,
    CLICK_BUILD = 5,
}


/// <summary>
/// The group comments mark three bands: requests from 1 to 16, replies from 100 to 128 and errors
/// from 200 to 210. A value's band alone therefore shows which group it belongs to.
/// </summary>
public enum PvpWorldCupMsgType
{
    //CS
    CG_WORLDCUP_SELECTTROOP = 1,     //提交阵型[1]  发送阵型
    CG_WORLDCUP_REFRESHTROPP = 2,    //刷新阵型[1]  不发数据
    CG_WORLDCUP_DATA = 3,            //请求世界杯数据  [2] 只发送标记  
    CG_WORLDCUPTARGET_DATA = 4,        //请求世界杯积分排行数据  0不发送数据
    CG_WORLDCUPALLENEMY_DATA = 5,      //请求世界杯对手数据（16强，8强AB）  [3]  只发送标记  
    CG_WORLDCUP32ENEMY_DATA = 6,       //请求世界杯数据（32强）   [3]  只发送标记  
    CG_WORLDCUP32ENEMYONT_DATA = 7,    //请求世界杯对手数据（32强）  [3]  只发送标记  
    CG_WORLDCUPBAT_READY = 8,        //世界杯准备战斗（点击Ready及BatDetailUI界面出来前UPDATEA时发送）[0] 不发送数据
    CG_WORLDCUPBAT_ENEMYREADY = 9,   //请求刷新对手阵型标记（点击刷新） [1] 发送世界杯阵营数据
    CG_WORLDCUPBAT_CANCELREADY = 10,  //取消战斗标记[0] 不发送数据
    CG_WORLDCUPBAT_VIDEO = 11,        //请求战斗回放[4]  发送RSID
    CG_WORLDCUP32ENEMY_UPDATEA = 12,     //请求世界杯并发送战斗数据 (请求参战阵型成功后提交并发送战斗数据)  [5]  发送世界杯战斗数据
    CG_WORLDCUP_SIGNUP = 13,         //世界杯报名[1]  
    CG_WORLDCUP_GETAWARD = 14,       //领取世界杯奖励[6]     发送选中的ID
    CG_WORLDCUP_BUYBATCOUN = 15,        //购买世界杯战斗次数[7]
    CG_WORLDCUP_AWARADINFO = 16,  //请求奖励数据

    //SC
    GC_WORLDCUP_SELECTTROOP_SUCC = 100,        //世界杯提交阵型成功 [100]
    GC_WORLDCUP_REFRESHTROPP_SUCC = 101,    //世界杯刷新阵型成功 [101]
    GC_WORLDCUP_DATA_SUCC = 102,            //世界杯请求数据成功 [102 发送世界杯阵营数据]
    /// <summary>
    /// Several replies come in pairs one apart, such as 102 and 103, where the higher CRC variant,
    /// per its comment, arrives without the camp data. Both members of a pair answer the same
    /// request.
    /// </summary>
    GC_WORLDCUP_DATA_CRCSUCC = 103,         //世界杯请求数据成功 [103 不发送阵营数据]        
    GC_WORLDCUPTARGET_DATA_SUCC = 104,        //世界杯积分排行成功 [104]  
    GC_WORLDCUPTARGET_DATA_CRCSUCC = 105,    //世界杯积分排行成功 [105]   
    GC_WORLDCUPALLENEMY_DATA_SUCC = 106,      //世界杯对手数据  [106]  
    GC_WORLDCUPALLENEMY_DATA_CRCSUCC = 107,   //世界杯对手数据  [107]  
    GC_WORLDCUP_OPENUI_PLAYERFULL = 108,    //世界杯打开ui    没有世界杯对手数据 （阵营玩家满员了）[108 发送世界杯阵营数据]
    GC_WORLDCUPSELECTTROOP_CLOSE = 109,       //世界杯打开ui    没有世界杯对手数据 （阵营玩家满员了）[109 关闭UI]
    GC_WORLDCUP32ENEMY_DATA_SUCC = 110,       //世界杯数据（32强）请求成功[110]
    GC_WORLDCUP32ENEMY_DATA_CRCSUCC = 111,    //世界杯数据（32强）请求成功[111]
    GC_WORLDCUP32ENEMYONT_DATA_SUCC = 112,    //世界杯对手数据（32强）请求成功[112]
    GC_WORLDCUP32ENEMYONT_DATA_CRCSUCC = 113, //世界杯对手数据（32强）请求成功[113]
    GC_WORLDCUP_BATTLE_ERR_DATAERR = 114,     //服务器保存的世界杯对手阵型数据已被改变  [114  不关闭战斗界面]
    GC_WORLDCUP_BATTLE_ERR_OVERTIME = 115,    //[115  关闭战斗界面]
    GC_WORLDCUPBAT_READY_SUCC = 116,         //[116]
    GC_WORLDCUPBAT_ENEMYREADY_SUCC = 117,    //[117]发送世界杯阵营数据  
    GC_WORLDCUPBAT_ENEMYREADY_FAILE = 118,   //请求刷新敌人剩余刷新次数 [118] 
    GC_WORLDCUPBAT_CANCELREADY_SUCC = 119,   //[119]
    GC_WORLDCUPBAT_CANCELREADY_FAIL = 120,   //取消战斗失败（状态错误）  [120] 有等待状态
    GC_WORLDCUPBAT_BATVIDEO = 121,            //发送世界杯战斗状态[121]   （服务器直接发送了战斗视频数据）
    GC_WORLDCUPBAT_VIDEO_SUCC = 122,          //世界杯战斗回放请求成功[122]  （服务器直接发送了战斗视频数据）
    CG_WORLDCUP32ENEMY_UPDATEA_SUCC=123,      //[123]（服务器收到上面两包整合处理后给回复）
    GG_WORLDCUP_SIGNUP_SUCC =124,            //世界杯报名成功 [124]  刷新信息
    GC_WORLDCUP_GETAWARD_SUCC = 125,        //世界杯领取成功[125]   刷新信息
    GC_WORLDCUPBAT_ENEMYREADY_CRCSUCC = 126, //世界杯刷新敌人阵型 crc相等[126]  不发世界杯阵营数据
    GC_WORLDCUP_BUYBATCOUN_SUCC = 127,    //购买战斗成功 [127]
    /// <summary>
    /// GC_WORLDCUP_AWARDINFO at 128 is the top of the reply band. The next reply would take 129,
    /// still well below the error band at 200.
    /// </summary>
    GC_WORLDCUP_AWARDINFO = 128,     //世界杯 奖励数据

    //ERR
    GC_WORLDCUP_NOTOPEN = 200,              //活动还未开启(意外情况:第一次请求活动数据时活动还没开启,但是UI有显示活动，点报名按钮)[200] 
    GC_WORLDCUPBAT_NOTREADYTIME = 201,      //不是准备时间[201] 
    GC_WORLDCUPBAT_BATCANCEL = 202,         //[202]
    GC_WORLDCUPBAT_VIDEO_FAIL = 203,             //请求世界杯战斗回放失败[203] （服务器随机出的一段战斗回放 （提示等待玩家备战））
    GC_WORLDCUPALLENEMY_DATA_NULL = 204,     //不是活动的进行时间[204] 
    GG_WORLDCUP_ACTOPEN = 205,                 //世界杯未报名成功 [205]
    GG_WORLDCUP_NOTJOIN_GROUP = 206,         //世界杯未报名成功 [206] 未参赛（我们不用管）
    GC_WORLDCUPBAT_CANCELREADYBAT_FAIL = 207,     //取消战斗失败（状态错误）  [207] 无等待状态 
    GC_WORLDCUPBAT_READYBAT_FAIL = 208,         //状态错误导致战斗失败  [208] 提示玩家战斗状态开启出问题
    GC_WORLDCUPBAT_GAMETIMEOUT_FAUL = 209,        //活动超时 [209]
    /// <summary>
    /// GC_WORLDCUP_CLOSE at 210 ends the error band, and a new error code would continue from 211.
    /// </summary>
    GC_WORLDCUP_CLOSE = 210,                //世界杯未报名成功 [210]
    
}
