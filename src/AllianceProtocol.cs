using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alliance message codes. Requests start at 1, replies at 100, pushed events at 150 and
/// create-failure reasons at 180.
/// </summary>
public enum AllianceMsgType
{
    CG_Alliance_Create = 1,		//创建联盟
    CG_Alliance_Apply,  //申请加入联盟
    CG_Alliance_DelMem,//踢出联盟
    CG_Alliance_Appoint, //任命职位
    CG_Alliance_Del,//解散联盟
    CG_Alliance_Exit,//退出联盟
    CG_Alliance_AddMem,//给予联盟成员
    CG_Alliance_CRC,//请求联盟数据
    CG_Alliance_Update, //发送联盟信息修改
    CG_AllianceBase_Update, //联盟空间状态
    CG_Alliance_Recall, //撤回联盟申请
    CG_Alliance_Donation,//联盟捐献
    CG_Alliance_Cancel_Apply,//取消申请联盟
    CG_Alliance_Reject_Add,//拒绝入盟
    CG_Alliance_LevelUp,//联盟升级
    CG_Alliance_GiftBox,//开启联盟礼包
    CG_Alliance_Tips,   //发送联盟内部search tips
    CG_Alliance_Base_CRC,	//打开联盟空间时发送
    CG_Alliacne_Search,//搜索联盟
    CG_Alliance_ApplyByChat,//分享联盟跳转至联盟中
    CG_AllianceAbdicate,//盟主禅让
    CG_Alliance_AddPropExp,//联盟科技经验
    CG_Alliance_ReqPropData,//请求联盟科技
    CG_Alliance_GroupMail,//联盟邮件
    CG_Alliance_DailyGift,//领取联盟每日礼包
    CG_Alliance_ApplyHigh,

    /// <summary>
    /// Replies start at 100, so requests must stay below 100.
    /// </summary>
    GC_Alliance_ERROR = 100,			//通用错误信息
    GC_Alliance_Create_Succ,            //创建联盟成功
    GC_Alliance_Create_Fail,            //创建联盟失败
    GC_Alliance_Apply_Succ,             //发送联盟申请成功
    GC_Alliance_Apply_Fail,             //发送联盟申请失败
    GC_Alliance_DelMem_Succ,            //踢出联盟成功
    GC_Alliance_DelMem_Fail,            //踢出联盟失败
    GC_Alliance_Appoint_Succ,           //任命职位成功
    GC_Alliance_Appoint_Fail,           //任命职位失败
    GC_Alliance_Del_Succ,               //解散联盟成功
    GC_Alliance_Del_Fail,               //解散联盟失败
    GC_Alliance_Exit_Succ,              //退出联盟成功
    GC_Alliance_Exit_Fail,              //退出联盟失败
    GC_Alliance_AddMem_Succ,                //添加联盟成功
    GC_Alliance_AddMem_Fail,                //添加联盟失败
    GC_Alliance_CRC_Succ,                   //请求联盟数据成功
    GC_Alliance_CRC_Fail,                   //请求联盟数据失败
    GC_Alliance_Update_Succ,                //修改联盟数据成功
    GC_Alliance_Update_Fail,                //修改联盟数据失败
    GC_AllianceBase_Update_Succ,            //修改空间状态成功
    GC_AllianceBase_Update_Fail,            //修改空间状态失败
    GC_Alliance_Recall_Succ,                //撤回联盟申请成功
    GC_Alliance_Recall_Fail,                //撤回联盟申请失败
    GC_Alliance_Donation_Succ,              //联盟捐献成功
    GC_Alliance_Donation_Fail,              //联盟捐献失败
    GC_Alliance_Cancel_Apply_Succ,          //取消联盟申请成功
    GC_Alliance_Cancel_Apply_Fail,          //取消联盟申请失败
    GC_Alliance_Reject_Add_Succ,            //拒绝入盟成功
    GC_Alliance_Reject_Add_Fail,            //拒绝入盟失败
    GC_Alliance_LevelUp_Succ,               //联盟升级成功
    GC_Alliance_LevelUp_Fail,               //联盟升级失败
    GC_Alliance_GiftBox_Succ,               //开启联盟礼包成功
    GC_Alliance_GiftBox_Fail,               //开启联盟礼包失败
    GC_Alliance_Tips_Succ,                  //发送联盟内部search tips 成功
    GC_Alliance_Tips_Fail,

    GC_Alliance_Base_CRC_Succ,          //打开联盟空间消息

    GC_Alliacne_Search_Succ,//搜索联盟成功
    GC_Alliacne_Search_Fail,//搜索联盟时没有搜寻到联盟

    GC_Alliacne_Bating,	//当前联盟战中
    GC_AllianceMem_Full,    //已达最大成员数量
    GC_AllianceMemNot, //该玩家现在不在你的城市之内无法添加
    GC_AllianceLeaderOper,  //禅让操作原战队长会转换为副战队长
    GC_AllianceAbdicate_Succ,   //禅让成功

    GC_Alliance_AddPropExpSucess,   //奉献加属性成功

    GC_Alliance_AddPropExpFailed,   //奉献属性失败
    GC_Alliance_AppointCountFull,   //玩家职位已任命人数达到上限
    GC_Alliance_PropData,

    GC_Alliance_AddMem_InAll,
    GC_Alliance_AddMem_OtherAll,
    GC_Alliance_GroupMailSucess,

    /// <summary>
    /// Events are pinned at 150, so the reply block above must not grow past 149.
    /// </summary>
    GC_Event_Apply = 150, //有人申请加入联盟
    GC_Event_Appoint, //职位任命
    GC_Event_DelAlliance, //联盟解散
    GC_Event_AddSucc, //加入联盟
    GC_Event_Recall, //撤回联盟申请
    GC_Event_DelMember, //踢出联盟
    GC_Event_AddFail, //拒绝入盟
    GC_Event_Abdicate, //禅让
    GC_Event_AutoAbdicate,  //主动退位
    GC_Event_AutoAbdicateEX, //系统强制退位

    /// <summary>
    /// Pinned at 180, so the event block above must end before 180.
    /// </summary>
    GC_Alliance_Create_Fail_Name = 180,        //联盟地图上联盟名字的状态加入联盟,  联盟名字重复
    GC_Alliance_Create_Fail_Count,             //联盟名字重复
    GC_Alliance_DailyGift_S,                   //领取联盟每日礼包成功
    GC_Alliance_DailyGift_F,                   //领取联盟每日礼包失败
    GC_Alliance_World_Notice,
    GC_Alliance_AllListSucess,
    GC_Alliance_ApplyHighSucess,
    GC_Alliance_ApplyHighFail,
    GC_Alliance_RecAllList,
    GC_Alliance_SelfSearchSucess,
    GC_AllianceGift_RefreshSucess,
    GC_Alliance_NoMoreAllList,
    GC_Alliance_SearchSucess,
    GC_Event_CancelAppoint,
    GC_Event_AlliancePointNotEnoughForAppoint,
    GC_Event_AllianceToHighGrade,
    GC_Event_CancelAppointLower,
    GC_Event_AdvancedTimesLimit,
    GC_Event_CancelAppointLower_Server,
    GC_Event_CancelAppointUppper,
    GC_Event_Recall_Server,
    GC_Event_Appoint_Server,
    GC_Event_ReplaceLeaderErrForLevel,
    GC_Event_ReplaceLeaderErrForVip,
    GC_Event_ReplaceLeaderErr,
    GC_Event_ReplaceLeaderFail,
    GC_Event_SendMailSucess,
    GC_Event_SelfApplyRefuse,
    GC_Event_SelfApplyReject,
    GC_Alliance_SelfSearchFail,
    GC_Alliance_SelfSearchFailForNull,
}

public enum AlliancePropType
{
    Attack = 0,
    Defence = 1,
    HP = 2,
    Max = 3
}

/// <summary>
/// Alliance activity entries. Donations use 1, 2 and 10, and membership entries start at 11 and
/// count up.
/// </summary>
enum AllianceTrendsType
{
    ALLIANCE_DONATION_ERROR = -1,
    ALLIANCE_DONATION_TOKEN = 1,
    ALLIANCE_DONATION_MONEY = 2,
    ALLIANCE_DONATION_ITEM = 10,//无加成道具

    /// <summary>
    /// Pinned at 11 so it stays clear of the donation item code 10.
    /// </summary>
    ALLIANCE_ADD_MEMBER = 11,//工会添加 成员
    ALLIANCE_EXIT_MEMBER, //工会成员退出
    ALLIANCE_DEL_MEMBER, //工会成员被踢出
    ALLIANCE_RECALL,//工会成员撤销申请
    ALLIANCE_APPOINT,//职务变更

    ALLIANCE_ALNBAT,//联盟战结果
    ALLIANCE_ABDICATE,  //禅让
    ALLIANCE_AUTO_ABDICATE,  //主动退位
};

/// <summary>
/// Lower values mean higher rank, with -1 meaning not a member.
/// </summary>
public enum AllianceMemberType
{
    ALLIANCE_ERROR = -1,		//错误 	该成员不在该联盟中
    ALLIANCE_LEADER = 0,		//盟主
    ALLIANCE_LEADER_F = 1,	//副盟主
    ALLIANCE_MEMBER = 2,		//成员

};

public enum AlnResType
{
    TYPE_ATTSUCC = 0,		//攻星成功
    TYPE_ATTREWARD,			//攻星联盟奖励
    TYPE_FIGHTREWARD,
    TYPE_DEFREWARD,

};

//区域效果伤害类型
public enum AreaEffctDamageType
{
    AOE_INVALID = 0,
    AOE_EXPLODE,					//爆炸
    AOE_RANDOM_INFECT,				//随机感染
    AOE_RANDOM_INFECT_MUTI,			//多重随机感染
    AOE_LOGIC_NUM,		//AOE逻辑号
};

public enum AwardPoolType
{
    AwardRandom = 0,
    AwardStatic,
    AwardPool,
};
public enum BATTLE_TYPE_CLIENT
{
    UNKONOW = 0,
    PVE = 1,				//副本战
    PVP = 2,				//竞技
    ALNC = 3,				//联盟pvp
    ALNPVE = 4,			//联盟pve
    ALLIANCE_FUBEN = 5,		//联盟副本npc
    BTERROR = 6,		//战斗类型错误

};


public enum BG_BattleEnvironmentType
{
    BT_PVE = 0,						//PVE
    BT_STAR_CAPTURE = 1,			//星球占领
    BT_PVP_ARENA = 2,				//PVP竞技场
    BT_ALLIANCE = 3,				//联盟战
    BT_ALLIANCEFUBEN = 4,		//联盟副本战斗
};


// 战斗中对象类型
public enum BG_BodyType
{
    eBODY_INVALID = -1,				//无效
    eBODY_MONSTER = 0,				//普通怪物
    eBODY_TROOP = 1,				//玩家小兵
    eBODY_PlAYER = 2,				//玩家本体
};


/// <summary>
/// Record values count up from 0, so inserting one shifts every later value.
/// </summary>
public enum BTRecordType
{
    /// <summary>
    /// Win and failure entries take consecutive values, with the matching "be" entry right after
    /// each pair.
    /// </summary>
    RD_TYPE_SELF_CHALLENGE_WIN = 0,//己方主动挑战副本：目前胜利条件为到5回合就胜利
    RD_TYPE_SELF_CHALLENGE_FAILE,//己方主动挑战副本：目前失败条件为到5回合战斗没有结束
    RD_TYPE_BE_OTHER_DEFEAT,//被动(被其他主体侵略，本地保存不上传，跳转至id为被侵略id的查找情报界面)
    RD_TYPE_INVADE_WIN,//侵略玩家胜利
    RD_TYPE_INVADE_FAILE,
    RD_TYPE_BE_INVADE_WIN,
    RD_TYPE_ROB_WIN,//掠夺玩家胜利
    RD_TYPE_ROB_FAILE,
    RD_TYPE_BE_ROB_WIN,

};

//属性类型
public enum BasePropertyType
{
    ePROYERTY_INVALID = 0,//无效
    ePROYERTY_ATTACK,//攻击
    ePROYERTY_DEFENCE,//防御
    ePROYERTY_CURE,//治疗
    ePROYERTY_BE_CURE,//被治疗
    ePROYERTY_HIT,//命中
    ePROYERTY_MISS,//闪避
    ePROYERTY_MAX_HP,//最大HP
    ePROYERTY_BEFUCK_RATE,//负面buff几率
    ePROYERTY_CRITICAL,//暴击几率
    ePROYERTY_ABSORB,//吸收
    ePROYERTY_IGNORE_MISS,//无视闪避
    ePROYERTY_SPEED,       //战斗速度
    ePROYERTY_CRITDAMAGE,  //暴击伤害
    ePROYERTY_DESCDAMAGE,  //削减敌人单次受到的伤害
    ePROYERTY_VAMPIRE,     //吸血
    /// <summary>
    /// Penetration ratio on a 0 to 10000 scale, so 5000 means 50 percent.
    /// </summary>
    ePROYERTY_DEEP_HURT,   //无视护甲穿透,穿透比例，0-10000 表示百分比
    ePROYERIY_HOLY_DAMAGE, //神圣伤害，无视护盾，吸血护盾按全额计算
    /// <summary>
    /// Count of property kinds: it equals the number of entries before it (the length of
    /// BodyProperty). The names after it are other names of kinds above, or kinds no body holds.
    /// </summary>
    ePROYERTY_NUMBER,
    ePROYERTY_CRIT = ePROYERTY_CRITICAL,
    ePROYERTY_EVADE = ePROYERTY_MISS,
    ePROYERTY_MULT_ATK = ePROYERTY_SPEED,
    ePROYERTY_SKILL_RECOVER = ePROYERTY_NUMBER + 1,
    ePROYERTY_SKILL_VAMPIRE,
    ePROYERTY_SKILL_HARM_INCREASE,
    ePROYERTY_SKILL_HARM_REDUCE,
    BASE_PROP_TYPE_DEFENCE_PARRY_HURT,
    BASE_PROP_TYPE_CRITICAL_HURT_REDUCE,
    BASE_PROP_TYPE_RELIVE_ATTR_PERCENT,
};

//状态
public enum BattleBodyState
{
    eBTBODYST_INVALID = 0,		//无效
    eBTBODYST_SHIELD,			//防护罩
    eBTBODYST_LOCK_SNIPE,		//锁定和狙击
    eBTBODYST_SINGING,			//吟唱
    EBTBODYST_IMMUNE_RADIATION,	//免疫辐射
    /// <summary>
    /// Number of states. It must stay last.
    /// </summary>
    eBTBODYST_MAX_INDEX,		//最大状态
};


//战斗逻辑类型
public enum BattleLogicType
{
    BT_COMMON = 0,//普通
    BT_STARRS,	//流浪星球
    BT_NAVIGATE,//导航
    BT_STAR_CAPTURE,//星球争夺
    /// <summary>
    /// Pinned at 5. Value 4 is left unused, and later entries count up from 5.
    /// </summary>
    BT_ARENA = 5,//竞技场
    BT_WORLDBOSS,//世界BOSS
    BT_ALLIANCE,//联盟战
    BT_REPLAY,//战斗回放
    BT_ENDLESS,//无尽
    BT_LEARNFROM,//切磋
    BT_PVPDEFEND,//PVP防守
    BT_SPACE_PVP,//太空战PVP
    BT_BAT_UPDATE_PHY,//增量式计算的战斗
    BT_ALLIANCE_FUBEN,	//联盟副本
    BT_LOGCI_WORLDCUP,
    BT_WORLDCUP_SIMULATE,//世界杯模拟
    BT_LOGIC_ALLIANCEPVE, //联盟怪物攻击逻辑
};

enum BattleShareType
{
    EBST_WORLD = 0,					//全服
    EBST_GUILD,						//联盟		
    /// <summary>
    /// Number of share scopes. It must stay last.
    /// </summary>
    EBST_MAX,						//最大
};


public enum BuffBaseType
{
    BUFF_PROPERTY = 0,
    BUFF_SKILL,
    BUFF_TIME,
    BUFF_ONCE,
};

//BUFF逻辑
public enum BuffLogicType
{
    eBUFFLGC_INVALID = -1,
    eBUFFLGC_PROPERTY_REFIX = 0,			//属性
    eBUFFLGC_SKILL_PROPERTY = 1,			//技能属性
    eBUFFLGC_SHIELD = 2,					//屏蔽
    eBUFFLGC_ATTRIBUTE = 3,					//攻防治疗可以加成的属性
    eBUFFLGC_RFIX_SKILL_ATTR = 4,			//技能增益属性
    eBUFFLGC_PROPERTY_REFIX_SHIP = 5,		//船只属性
    eBUFFLGC_RFIX_COMMAND = 6,				//指挥加成BUFF
    eBUFFLGC_LOCK_TARGET = 7,				//锁定目标
    eBUFFLGC_SKILL_SUCKBLOOD = 8,			//吸血技能
    eBUFFLGC_COMMON_STATE = 9,				//通用状态（改变部分行为状态，禁用吟唱等动态添加锁）
    /// <summary>
    /// Attacking once produces the skill X times.
    /// </summary>
    eBUFFLGC_ATTACK_REPEAT = 10,			//攻击1次生成X次技能
    eBUFFLGC_ONCE_AGAIN = 11,				//一次性触发，再次攻击
    /// <summary>
    /// Target selector: 0 is the caster itself, 1 is the initial target.
    /// </summary>
    eBUFFLGC_ONCE_TARGET = 12,				//一次性触发，强制攻击X目标 0自身 1起始目标
    eBUFFLGC_ONCE_TARGETPRO = 13,			//一次性触发，强制攻击目标对技能属性作用 （）
    eBUFFLGC_ONCE_ADDTARPROHURT = 14,		//一次性触发，1次或n次必定暴击，增益目标增加自身属性的对敌方伤害值
    eBUFFLGC_ONCE_PRO = 15,					//一次性触发，增加属性
    eBUFFLGC_ONCE_HIIELDHURT = 16,			//一次性触发，杀死单一目标(不包含子单位)
    eBUFFLGC_ONCE_SKILL_ATTR = 17,			//一次性触发，模拟技能伤害打击
    /// <summary>
    /// Pinned at 20. Values 18 and 19 are unused.
    /// </summary>
    eBUFFLGC_SUPER_REBOUND = 20,			//反弹buff
    /// <summary>
    /// Upper bound of the logic ids and kept above every real value. It is 21, one more than 20.
    /// </summary>
    eBUFFLGC_MAX_INDEX = 21,				//最大逻辑
};

public enum BuffRefixShipType
{
    eREFIXSHIPTYPE_ALL = 0,
    eREFIXSHIPTYPE_MAIN,
    eREFIXSHIPTYPE_TROOP,

};

enum BuffType
{
    BuffPropertyRefix = 0,
    BuffSkillRefix = 1,
    BuffNormal,
}

public enum BuildBigType
{
    Error = -1,
    BaseBuild = 0,
    MilitaryBuild,
    UsefulBuild,
    DecorateBuild,
    /// <summary>
    /// Number of big build types. It must stay last.
    /// </summary>
    MaxNum,
};

public enum BuildFunCtrlEnum
{
    UnKnow = 0,

    TechLvUp = 1,
    TechOpen = 2,

    TroopMake = 3,
    ShipMake = 4,

    Confirm = 5,
    Cancel = 6,

    GatherRes = 7,
    GatherTroops = 8,
    GatherShip = 9,

    ShipUpgrade = 10,
    ShipChange = 11,

    CancelTroopMake = 12,
    CancelShipMake = 13,

    SpeedUp = 14,
    SpeedUpTroopMake = 15,
    SpeedUpShipMake = 16,

    ClientOpenFriendUI = 17,
    ClientOpenChangeFactoryUI = 18,
    ClientOpenTechCenterUI = 19,
};

public enum BuildState
{
    BUILD_FINISH = 0,		//建筑以建成
    BUILD_LEVELUPING,		//正在升级
    BUILD_BUILDING,			//正在建造
    /// <summary>
    /// Values from 10 up are special states. 100 and 101 are timeout states and are not part of the
    /// finish, level-up, build sequence.
    /// </summary>
    BUILD_SPC = 10,			//特效状态
    BUILD_BUILDINGTIMEOUT = 100,   //建造超时客户端发的状态将其放置挑中座位
    BUILD_BUILD_LEVELUPINGIMEOUT = 101,//建筑升级超时
    BS_RESCOL,
};


public enum BuildType
{
    TroopFactory = 0,		//兵工厂
    ShipFactory,			//船舶工厂
    TechCenter,				//科技中心
    StarHinge,				//星际枢纽
    ResFactory,				//水晶工坊
    OreFactory,				//矿石工坊
    ResStorage,				//水晶仓库
    OreStorage,				//矿石仓库
    Halo1,
    Halo2,
    ChangeFactory,			//兑换工坊
    InfoCenter,				//信息中心
    Sports,					//竞技场
    Commond,				//指挥所
    BlackMarket,			//黑市
    Friend,					//交友
    Halo3,
    OrnamentBegin1,
    OrnamentBegin2,
    OrnamentBegin3,
    OrnamentBegin4,
    /// <summary>
    /// Pinned at 25, so the ornament range runs from OrnamentBegin1, which is 17, up to 25. Later
    /// building types count up from 26.
    /// </summary>
    OrnamentEnd = 25,
    TroopFactory1,//小兵厂
    TroopFactory2,
    TroopFactory3,
    Halo4,
    Halo5,
    Halo6,
    BUILD_ALLIANCE,				//联盟	 
    BUILD_Equip,			//装备工坊
    StoragePhyiscal,

    Build_Talent,   //天赋
    Build_Gem,      //宝石科技
    Build_PvpWorldCup,  // PVPWorldCup
    SeniorOreFactory,   // 高级矿厂
    TurretFactory,
    BUILD_CENTER,
    BUILD_BARRAGE,
    BUILD_WARSTORE,
    BUILD_TRADING,
    BUILD_ORGANIZATION,
    /// <summary>
    /// Number of building types. It must stay last.
    /// </summary>
    BuildTypeMaxNum,

};

/// <summary>
/// Negative values are UI states. The values from 0 up match BuildBigType.
/// </summary>
public enum BuildTypeBtn
{
    Idle = -1,
    Close = -2,
    BaseBuild = 0,
    MilitaryBuild,
    UsefulBuild,
    DecorateBuild,

}
public enum CGHomeType
{
    CG_Idle = -1,
    CG_Build = 0,		//可以建造
    CG_Speed,			//请求加速
    CG_Assart,			//可以拆除建筑
    CG_LevelUp,			//可以升级建筑
    CG_Destroy,			//可以销毁建筑
    CG_BuildFinish,		//建筑建造完成
    CG_LevelUpFinish,	//建筑升级完成
    CG_Move,			//可以移动建筑
    CG_AskBuild,		//请求建筑状态
    CG_AddQueueCount,//增加队列数
    /// <summary>
    /// Explicit values are not in order and leave gaps. 62, 65, 70 and 71 are pinned, so new
    /// entries need unused numbers.
    /// </summary>
    CG_CancelLevelUp = 40,//取消升级
    CG_ClickFlyBuild = 70,		//点击飞行物

    CG_ClickTreasureChes = 71,  //点击宝箱 
    CG_ClickEvent = 62, //点击事件列表

    CG_DismissTroops = 65,      //遣散兵

};

public enum CGTimeShopMsgType
{
    Base = 0,
    List,
    Buy,
}

public enum CLICKEVENT_BIGTYPE
{
    BIGTYPE_ERROR = -1,
    BIGTYPE_HOME,
    BIGTYPE_FRIEND,
    BIGTYPE_ALLIANCE,
}

public enum CLICKEVENT_TYPE
{
    ERROR = -1,
    FLY = 0,      //飞行物
    TRECHEST,     //宝箱
    LONGTRECHEST, //限时宝箱
}

public enum CharStateCommonType
{
    eSINGING = 1, //吟唱技能窗口,会被沉默
    eRELEASE_SKILLING = 2, //技能窗口,会被沉默
    eSTATE_SKILL_SILENT = 3, //吟唱/非吟唱技能窗口,会被沉默
};

public enum ChararStateType
{
    CHARSTATE_INVALID = -1,
    CHARSTATE_PREPARE = 0,			//准备阶段
    CHARSTATE_SING,					//吟唱
    CHARSTATE_RELEASEING,			//释放技能阶段
    CHARSTATE_IDLECD,				//CD阶段
    CHARSTATE_DIE,					//死亡阶段
    CHARSTATE_MAXINDEX,				//最大状态值
};

/// <summary>
/// Channel values are sparse. 127 marks client-side tips and 128 means all channels.
/// </summary>
public enum ChatChannelType
{
    eWORLD = 0,//世界
    eSYSTEM = 1,
    eALLIACNE = 7,//联盟
    eClientTip = 127,//客户端提示
    eAll = 128,
}

public enum CheckDayMsg
{
    Check_End = 0,
    Check_Day = 1 ,		 //天检测
    Check_Week = 2,		 //周检测
    Check_Mon = 3,		 //月检测
    /// <summary>
    /// Combined checks take their own values and are not bit flags. For example, day and week is 4,
    /// not 1|2.
    /// </summary>
    Check_DayAndWeek =4, //天周检测  
    Check_DayAndMon = 5, //天月检测
    Check_All = 6,		 //全检测
};

public enum ChestUseRet
{
    ChestUseError,
    ChestUseSucc,
    UseKeyNorFinChests,
    OpenChestsVipLvError,
    OpenChestVipAndItemErr,
    OpenChestsItemError,
    ChestUseBagSpaceLess,
};

//指挥官属性
public enum CommanderAttrID
{
    ATTRID_ATTACK = 0,
    ATTRID_DEFENCE,
    ATTRID_SHIELD,
    ATTRID_COMMAND,
};

// 指挥官技能类型
public enum CommanderSkillLogicID
{
    CSL_EXP = 1,  //经验
    CSL_DROP, //掉落
    CSL_FIND, //情报
    CSL_NAVIGATE,//导航
    CSL_ROB, //掠夺
    CSL_ENDLESS,         //无尽
    CSL_ALLIANCE,    //联盟
};

public enum CommanderSkillType
{
    SKILL_TYPE_BATTLE = 1,//战斗技能
    SKILL_TYPE_COMMANDER, //指挥官技能
    SKILL_TYPE_ACTIVE, //主动技能
};

public enum CommanderState
{
    Commander_State_None = 0,	//空闲
    Commander_State_Working,	//在任
};

/// <summary>
/// Reward sources start at 5000 and count up, so new sources go at the end.
/// </summary>
public enum CostAndGetTipCommonType
{
    eGet_Daily = 5000,  //每日奖励
    eGet_Holiday,			//节日奖励
    eGet_Battle,			//副本
    eGet_Arena,				//竞技场
    eGet_CapturRob,			//星球争夺
    eGet_Fuben,				//副本
    eGet_AllianceBattle,	//联盟战
    eGet_Achievement,		//成就
    eGet_AllianceDailyGift,	//联盟每日礼包
    eGet_GetAllianceBattle,	//打盟战获取
    eGet_FubenStar,			//副本4星
    eGet_FubenWipe,			//扫荡副本
    eGet_DisposeEquip,		//分解装备获取byproduct
    eGet_AllianceFuben,		//联盟副本
    eGet_AllianceFubenBox,	//联盟副本宝箱
    eGet_AllianceFubenTop,	//联盟副本排行
    eGet_StarRs,			//打流浪星获得
    eGet_DelCommander,		//解雇将领
    eGet_ShopItem,			//出售道具获得
    eGet_Physical,			//体力获得
    eGet_NewServerAward,	//新手礼包
    eGet_Signin,				//签到
    eGet_EndlessShop,			//无尽兑换
    eGet_CommanderShop,			//将领商城兑换
    eGet_EndlessBox,				//无尽宝箱
    eGet_EndlessEnd,				//无尽最终
    eGet_Share,						//分享奖励
    eGet_FubenFullStarAward,		//副本全星奖励
    eGet_BlackShop,					//黑市兑换
    eGet_SpeedFail,					//加速失败返回
    eGet_GatherRes,					//采集资源
    eGet_BuildFail,					//创建建筑失败
    eGet_LongTreChest,				//限时宝箱
    eGet_CannelShipMake,			//取消造船
    eGet_CannelTechLvUp,			//取消科技升级
    eGet_CannelTechOpen,			//取消开启科技
    eGet_CannelTroopMake,			//取消造兵
    eGet_DismissTroop,				//解散军队
    eGet_LvAward,					//玩家等级奖励
    eGet_MagicTechLvDown,			//金字塔科技降级
    eGet_Mail,						//邮件奖励
    eGet_Mission,					//新手任务
    eGet_MissionPoint,				//新手任务积分
    eGet_SellItem,					//出售装备
    eGet_PvpDefendFubenTop,			//防守副本排名
    eGet_PvpDefendFubenBox,			//防守副本累积奖励
    eGet_eWorldCupAward,			//世界杯战斗奖励
    eGet_eWorldCupGrop,				//世界杯组别奖励
    eGet_RechargeAward,				//充值返还
    eGet_ArenaRank,					//竞技场排名奖励
    eGet_PvpSpaceAward,				//挑战裂空剩余时间奖励
    eGet_MiningGather,				//采矿资源获得
    eGet_Vitality,					//任务活跃度奖励
    eGet_GrowUpFund,				//成长基金奖励
    eGet_WorldBoss,					//世界BOSS掉落
    eGet_VipDayAward,				//VipDayAward
    eGet_LotterNormal,				//普通抽卡
    eGet_LotterNormal10,			//普通抽卡10次
    eGet_LottlerRich,				//高级抽卡
    eGet_LottlerRich10,				//高级抽卡10次
    eGet_UseCommonItem,				//使用通用道具获得
    eGet_OpenBoxItem,				//开启道具宝箱
    eGet_OpenGemBoxItem,			//开启宝石宝箱
    eGet_DestroyBuild,				//销毁建筑
    eGet_CannelBuildLvUp,			//取消建筑升级
    eGet_Recharge,					//充值获得
    eGet_Hang,						//挂机
	eGet_FriendPhy,					//好友赠送
    eGet_Gambling,					//赌场

};

/// <summary>
/// Cost reasons count up from 0. Their values depend on order.
/// </summary>
public enum CurrencyLogicType
{
    CULOGIC_Unknow = -1,
    CULOGIC_TROOPMAKE = 0,  //建立兵
    CULOGIC_TROOPSPEEDUP,    //兵种加速队列
    CULOGIC_SHIPMAKE,       //兵舰生产
    CULOGIC_SHIPUPGRADE,    //兵舰维修
    CULOGIC_SHIPSPEEDUP,    //兵舰船加速
    CULOGIC_BUILDING,        //建造建筑
    CULOGIC_BUILDLEVELUP,    //升级建筑
    CULOGIC_BATTLECOST,         //战斗花费
    CULOGIC_RECRUIT,        //招募
    CULOGIC_COMMANDERSKILL, //指挥官技能
    CULOGIC_BATTLEEYE,      //战斗眼
    CULOGIC_TRANSMIT,       //传送
    CULOGIC_MAGICTECHLVUP,  //魔法科技升级
    CULOGIC_MAGICADDEQUIP,  //魔法科技装备安装
    CULOGIC_TECHOPEN,       //科技开启
    CULOGIC_TECHLVUP,       //科技升级
    CULOGIC_ARENACOUNT,     //竞技场增加次数
    CULOGIC_MONEYSHOP,      //金钱兑换
    CULOGIC_RECEUIR_FLUSH,  //招募刷新消耗
    eCULOGIC_BLCAKMARKET_BUY,//黑市购买
    eCULOGIC_BLCAKMARKET_Ref,//黑市刷新
    CULOGIC_MASSIVE_SPEED_UP,//一键加速
    CULOGIC_EXCHANGE_EQUIP,	//装备兑换
    CULOGIC_FUBEN_BUFF_BUY,	//开启副本防御buff
    CULOGIC_CREATE_ALLIANCE,//建立联盟
    CULOGIC_DONTOKNE_ALLIANCE, //联盟捐献兑换资源
    CULOGIC_DONMONEY_ALLIANCE, //联盟捐献兑换联盟貢献點
    CULOGIC_COMMANDER_UPGRADE, //指挥官升级
    CULOGIC_FUBEN_WIPE,		//	副本扫荡
    CULOGIC_FUBEN_WIPE_CLEARCOOL, //副本扫荡	清除CD
    CULOGIC_EQUIP_GRADE,	//装备升级
    CULOGIC_LOTTER,	//抽卡
    CULOGIC_FUBENWIPE_RESET,		//扫荡重置
    CULOGIC_GROWUPFUND,//成长基金
    CULOGIC_FUBENDEFND_BUYTIME,		//购买副本防守次数
    CULOGIC_ENDLESSSHOP,			//无尽商店商品购买消耗
    CULOGIC_ENDLESSSHOPFRESH,		//商店刷新
    CULOGIC_EYELVUP,				//望远镜升级
    CULOGIC_ALLIANCE_PROP,			//联盟科技奉献经验
    CULOGIC_GEM_COMPOSE,			//宝石合成
    CULOGIC_SEAL_FUBEN_BUYDIE,		//购买封印副本散兵
    CULOGIC_GEM_REMOVE,				//取出宝石
    CULOGIC_ALLIANCE_GROUP_MAIL,	//联盟群发邮件消耗
    CULOGIC_REFRESHWORLDCUPSHOP,	//刷新世界杯战队战力争夺赛商店
    CULOGIC_HANG,					//挂机消耗
    CULOGIC_EQUIPSKILL_FRESH,		//装备技能刷新消耗
    CULOGIC_EQUIPSKILL_COPY,		//复制装备技能
    CULOGIC_PVPWORLDCUP_BUYSHIP,	//pvp世界杯赛购买战舰
    CULOGIC_GEM_REPLACE,			//替换宝石
    CULOGIC_COMMANDERSHOP,			//兑换将领
    CULOGIC_COMMANDERSHOPFRESH,		//将领商店刷新
    CULOGIC_TROOP_STRENGTHEN,		//兵种强化
    CULOGIC_WORLDCUP_BUYBATCOUNT,	//世界杯购买次数
    CULOGIC_COMMANDER_GROW_LVUP,	//成长值兑换经验
    CULOGIC_RESET_TALENT,	//洗天赋
    CULOGIC_TECH_QUCKUP,	//快速科技升级
	CULOGIC_BUILD_LVUPANDSPEEDUP,	//立即升级建筑
	CULOGIC_GAMBLING_1,			//赌场1次
	CULOGIC_GAMBLING_10,			//赌场10次



};
public enum CurrencyType
{
    TOKEN = 0,		//晶石
    MONEY = 1,		//资源
    ORE = 2,		//矿石
    SENIORORE = 3,	//高级矿石
    TIME = 4,		//时间
    PHYSICAL = 5,	//体力
    TRANSMITCOUNT = 6,		//传送
    CASH = 7,			//RMB通过其他方式获取的所有形式的钻
    ARENASCORE = 8,		//竞技场竞技点
    BUILDQUEUE = 9,		//建筑队列
    WAFER = 10,			//量产核心
    ENDLESSMONEY = 11,	//无尽积分
    CMDEXP = 12,	//指挥官经验
    FRIENDMONEY = 13,// 友情点
    RMBTOKEN = 14,	//人民币兑换的晶石
    GAMBLINGMONEY1 = 15,//赌场代币1
    GAMBLINGMONEY2 = 16,//赌场代币2
    /// <summary>
    /// Number of currency kinds. It must equal the highest currency value plus 1, which is 16 + 1.
    /// </summary>
    TYPENUM = 17		//货币类型数量
};


public enum DEPLOY_TYPE
{
    INVALID = 0,
    STATIC_MONSTER,
    STAR,
    HOME,
    ENTRANCE,
    MINING,	//采矿
    WORLDBOSS,	//世界boss
    /// <summary>
    /// Pinned at 7 to keep the earlier sequence, 0 to 6, fixed.
    /// </summary>
    EndlessMarch = 7,	//无尽关卡
    Pvp_Monster = 8,	//pvp监听怪
    AwardBox,			//收集宝箱
    AllianceStar,
    SPACE_PVP, //裂缝PVP
    PvpFuben,			//竞技副本
    AllianceFuben,			//联盟副本
    AllianceFuben_Monster,			//联盟副本怪物、
};

public enum DROP_TYPE
{
    NO_DROP = 0,
    DROP_ITEM,
    DROP_EQUIP,
};

public enum DebugType
{
    DEBUG_TROOP
}

public enum EQUIP_POINT
{
    EQUIP_POINT_FIRE = 0,//武器位
    EQUIP_POINT_SKILL,	//技能位
    EQUIP_POINT_ENGINE,	//引擎位	
    EQUIP_POINT_DEFEND,	//防护罩位置
    EQUIP_POINT_TECHNOLOGY,	//科技位
    /// <summary>
    /// Number of slots. It must stay last and match EquipPoint.EquipPointMax, which is 5.
    /// </summary>
    EQUIP_POINT_MAX,	
};

// 作用于自身的技能效果 一个技能可能同时存在多种效果
public enum EffectResultType
{
    EFFRES_INVALID = 0,				//无效
    EFFRES_NORMAL = 1,				//攻击，治疗等效果的一次效果发生
    EFFRES_DIE = 2,				//死亡
    EFFRES_MISS = 4,				//miss
    EFFRES_NOTARGET = 8,			//转火
    EFFRES_SHIELDFADE = 16,			//护盾失效
    EFFRES_CRITICAL = 32,			//暴击
    EFFRES_ABSORB = 64,				//伤害吸收
    EFFRES_SHIELD_PROTECT = 128,	//护盾护穴不作用
    EFFRES_LOST = 256,				//丢失攻击目标
    EFFRES_REBOUND = 512,				//反弹伤害
};
public enum EmulatorShipType
{
    Main = 0,
    Troop = 1,
    Monster = 2,
};
//装备颜色等级
public enum EquipColorLevel
{
    White = 1,	//白色
    Green = 2,	//绿色
    Blue = 3,	//蓝色
    Purple = 4,//紫色
    Orange=5//橙色
};

/// <summary>
/// Same slot numbering as EQUIP_POINT, so the two enums must change together.
/// </summary>
public enum EquipPoint
{
    Weapon = 0,//武器位
    Skill = 1,	//技能位
    Engine = 2,	//引擎位	
    Shield = 3,	//防护罩位置
    Technology = 4,	//科技位
    EquipPointMax = 5,
};
