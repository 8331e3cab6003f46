/*
 * Holds game-wide limits, sizes and colour strings as constants, plus three empty named collection
 * types and a session that frames outgoing messages. GameSession.FillSend writes the message body
 * after a 19-byte gap. It then goes back to offset zero to fill the header into that gap and
 * finally sets the offset to the end of the body. Several constants are computed from others, so
 * changing a base value also changes the values built on it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is a const, so its value is copied into any code that uses it when that code is
/// compiled. Code compiled separately keeps the old value until it is rebuilt.
/// </summary>
public class GameDefine : MonoBehaviour
{
    // 预定义常量
    public const uint INVALID_UID = uint.MaxValue;
    /// <summary>
    /// These four constants repeat the .NET int and uint limits. UINT_MAX and INVALID_UID above are
    /// both 4294967295, and UINT_MIN is 0.
    /// </summary>
    public const int INT_MAX = int.MaxValue;
    public const int INT_MIN = int.MinValue;
    public const uint UINT_MAX = uint.MaxValue;
    public const uint UINT_MIN = uint.MinValue;

    // 系统数据
    public const int MAX_PLAYER_COMMANDER_COUNT = 10;
    public const int MAX_PLAYER_SHIP_COUNT = 20;
    public const int MAX_PLAYER_EQUIP_COUNT = 10;
    public const int MAX_PLAYER_TROOPS_TYPE_COUNT = 50;
    public const int MAX_PLAYER_TECHNOLOGY_COUNT = 10;
    public const int MAX_PLAYER_BUILDING_COUNT = 100;
    public const int MAX_PLAYER_RESOURCE_TYPE_COUNT = 10;
    public const int MAX_PLAYER_BUILDING_PRODUCE_COUNT = 100;
    public const int MAX_LV_DIGIT = 100;    // 最高玩家等级3位数
    public const int MAX_PLAYER_LOW_RANDOMCOUNT = 100;              // 人物身上的暂时的内部随机计数 2位数最大值99
    public const int MAX_PLAYER_STAR_RESEARCH_FLAG = 128;           // 人物身上做星系探索打灯记录
    public const int MAX_PLAYER_STAR_RESEARCH_SECTION = 24;         // 一个任务完成时间段中总共的打灯段数
    public const int MAX_STAR_RESEARCH_TIME_SECTION = 3600;         // 一个探测小段的间隔

    // 角色数据
    public const int MAX_COMMANDER_BATTLEEYE_COUNT = 8;
    public const int MAX_COMMANDER_SKILL_COUNT = 10;
    public const uint MONSTER_MAX_DROP_LIST = 8;
    public const uint BATTLE_MAX_DROP_TYPE = 30;
    public const uint MAX_DROPLIST_ID_COUNT = 8;
    public const uint BATTLE_DROP_100_RATE_NUM = 6;    			// 如果掉落概率的值大于100%*10000，默认除去10000 表格填写时手动除去10000
    public const int MAX_RELATION_FRIEND = 150;
    public const int MAX_RELATION_BLACKLIST = 50;
    public const int MAX_RELATION_ASK = 50;
    /// <summary>
    /// ConfigInterface counts free item and equip slots as 48 minus the current list size. So a bag
    /// holding 40 entries can accept at most 8 more.
    /// </summary>
    public const int MAX_PACKAGE_COUNT = 48;
    public const int MAX_COMMANDER_LEVEL = 30;
    public const int MAX_RECRUIT_LIST_COUNT = 3;                        // 可招募武将的初始数量
    public const int MAX_PLAYER_SYSTEM_MAIL_COUNT = 50;                 // 个人系统邮件总数
    /// <summary>
    /// Two bits can hold four values, which is enough for the three mail states.
    /// </summary>
    public const int MAX_SYSMAIL_STATE_BIT_NUM = 2;                     // 系统邮件状态位,3种状态，占2个Bit
    public const int MAX_SAIL_TIME_FT = 30;                             // 飞艇出航时间，以分钟为单位

    public const int PROPERTY_TYPE_SPLIT_LINE = 100;    // 属性表分段常量
    public const float PLAYER_ATTR_SCALING = 10.0f;
    public const uint PLAYER_ATTR_PERCENT = 100;

    // 任务
    public const uint MAX_MISSION_INFO_COUNT = 3;                   // 每个主线标题下初始任务数量为3
    public const uint MAX_GETMISSION_COUNT = 3;                     // 每日任务领取最大个数为3
    public const uint MAX_PLAYER_MISSION_COUNT = 450;               // 玩家同时进行最大任务数量
    public const uint MAX_MISSIONUI_MAIN_COUNT = 20;                // 任务界面临时数组大小
    public const int MAX_PLAYER_MD_COUNT = 150;                     // 最大游戏MD数量

    // 副本
    public const float MAP_MEASURING_SCALE = 4.0f;                  // 副本地图测量参考
    public const int MAX_FUBEN_LIMITFUBEN_NUM = 20;                 // 单个副本难度下限制副本标示列表数量
    public const int MAX_FUBEN_SUBDATA_NUM = 300;                   // 副本子数据量数量
    public const byte MAX_TRANSMIT_COUNT = 2;                       // 传送门填数个数
    public const uint MAX_REWARDCURRENCYCOUNT = 3;                  // 奖励虚拟货币最大3个
    public const uint MAX_PLAYER_LV = 60;                           // 玩家等级上限

    public const uint ARENA_BATTLE_DEPLOYID = 99;                   // 竞技场部署ID
    public const uint MAX_PLAYER_DUELLIST_COUNT = 6;

    // 排行榜
    public const int TOPLIST_PAGE_ITEM = 20;

    // 聊天系统
    public const string CHAT_CHANEEL_NAME_WORLD_CLR = "D56A00";    // 世界
    public const string CHAT_CHANEEL_NAME_SYS_CLR = "FF8000";    // 系统
    public const string CHAT_CHANEEL_NAME_ALLIANCE_CLR = "00D64C";    // 军团

    /// <summary>
    /// Each chat colour is a six-character hex string. The world and alliance content colours are
    /// the same string.
    /// </summary>
    public const string CHAT_CHANEEL_CONTENT_WORLD_CLR = "00FFFF";    // 世界
    public const string CHAT_CHANEEL_CONTENT_SYS_CLR = "0000FF";    // 系统
    public const string CHAT_CHANEEL_CONTENT_ALLIANCE_CLR = "00FFFF";    // 军团

    /// <summary>
    /// Three of the four system chat colours are the same string; only CHAT_SYSMSG_CONTENT_CLR is
    /// different.
    /// </summary>
    public const string CHAT_SYS_NAME_CLR = "D0D0D0";
    public const string CHAT_SYSMSG_NAME_CLR = "D0D0D0";
    public const string CHAT_SYS_CONTENT_CLR = "D0D0D0";
    public const string CHAT_SYSMSG_CONTENT_CLR = "A9FFFD";

    /// <summary>
    /// VIP colours change every three levels. Levels 1–3, 4–6, 7–9, 10–12 and 13–15 each share one
    /// string, so fifteen levels have five colours.
    /// </summary>
    public const string VIP_CLR_LV1 = "00FF00";
    public const string VIP_CLR_LV2 = "00FF00";
    public const string VIP_CLR_LV3 = "00FF00";
    public const string VIP_CLR_LV4 = "0080FF";
    public const string VIP_CLR_LV5 = "0080FF";
    public const string VIP_CLR_LV6 = "0080FF";
    public const string VIP_CLR_LV7 = "FF00FF";
    public const string VIP_CLR_LV8 = "FF00FF";
    public const string VIP_CLR_LV9 = "FF00FF";
    public const string VIP_CLR_LV10 = "FF3C3C";
    public const string VIP_CLR_LV11 = "FF3C3C";
    public const string VIP_CLR_LV12 = "FF3C3C";
    public const string VIP_CLR_LV13 = "FFFF00";
    public const string VIP_CLR_LV14 = "FFFF00";
    public const string VIP_CLR_LV15 = "FFFF00";

    public const string ACTIVITY_DATA_CLR = "FF8000";
    public const string ACTIVITY_WEEK_CLR = "00FF00";
    public const string ACTIVITY_TIME_CLR = "FFFF00";

    public const int CHAT_SAMECONTENT_CHECK_TIME = 30;  // 相同聊天内容间隔检测时间、
    public const int CHAT_DIFFCONTENT_CHECK_TIME = 5;   // 不同聊天内容要求时间间隔检测时间

    // 武将抽卡的最大数目删除
    public const int MAX_COMMANDER_RAND_COUNT = 50;

    // 战船能装备的阶段等级的装备数量
    public const int MAX_SHIP_STAGELV_EQUIP_COUNT = 5;

    // 服务器配置相关
    public const int INIT_FUBENMAPID = 3500;            // 全局起始主城科技ID    

    // Global Message reference
    public const int ACTIVITY_DELAY_SHOWTIME = 1500;     // 活动延迟时间（非活动id中表示*1000，ms）    

    public const int MAX_PLAYER_STR_INFO = 100; // string

    public const int MAX_PLAYER_FIGHTING_NUM = 8;
    /// <summary>
    /// This is derived as 8 * 2 = 16. Changing MAX_PLAYER_FIGHTING_NUM also changes this value and
    /// MAX_BATTLE_SKILL_EFFECT, which is built on it.
    /// </summary>
    public const int MAX_BATTLE_GAMEBODY_NUM = MAX_PLAYER_FIGHTING_NUM * 2;

    // 充值
    public const int MAX_RECHARGE_ITEM_COUNT = 5;
    public const int MAX_RECHARGE_EQUIP_COUNT = 2;

    // 世界boss活动ID
    public const int ACTIVITY_WORLD_BOSS_ID = 1;


    // 随机
    public const ushort MAX_RANDOM_LIMIT = 10100;       // 随机系统取%最大值
    public const ushort BATTLE_AWARD_RANDOM_LIMIT = 100;       // 掉落随机

    //////////////////////////
    // 战斗相关
    //////////////////////////
    public const int MAX_PLAYER_BUFF_NUM = 64;  //角色可关联的buff数量
    public const int MAX_BATTLE_BUFF_NUM = 512;   //战场最大Buff实例数量(便于宏管理)
    public const int MAX_LINEUP_PAIR = 3;   // 阵形对数量
    public const int MAX_LINEUP_POS = 8;    // 阵形位置数量

    public const int MAX_BATTLE_PREPARE_EVENT_NUM = 16;
    public const int MAX_BATTLE_RELEASE_EVENT_NUM = 10000;    // 释放队列数量
    public const int MAX_BATTLE_FIRE_EVENT_NUM = 10000;    // 技能发射队列数量
    public const int MAX_BATTLE_AREA_EFFCT_EVENT_NUM = 10000;    // 技能预警队列数量
    public const int MAX_BATTLE_EFFECT_EVENT_NUM = 10000;    // 技能影响队列数量

    // 技能限制数据
    public const int MAX_SKILL_SELECT_PARAMS = 2;   // 技能选择限制参数数量
    public const int MAX_SKILL_SELECT_HAVE_STATE = 1;   // 技能选择限制-获得状态数量
    public const int MAX_SKILL_SELECT_REVERT_STATE = 1;   // 技能选择限制-回复状态数量

    public const int MAX_BATTLE_PUBLIC_CD = 500;    // 战斗公共CD
    /// <summary>
    /// This is 16 * 100 = 1600 effects. It follows MAX_BATTLE_GAMEBODY_NUM and
    /// MAX_PLAYER_FIGHTING_NUM.
    /// </summary>
    public const int MAX_BATTLE_SKILL_EFFECT = MAX_BATTLE_GAMEBODY_NUM * 100;    // 战斗效果总数量
    public const int MAX_BATTLE_EYE_COUNT = 8;  // 战场光环个数

    public const int MAX_SKILL_LOGIC_PARAMS = 3;   // 技能逻辑参数
    public const int MAX_CHARACTOR_SKILL_NUM = 10;   // 角色最多携带技能数量

    /// <summary>
    /// A 3 by 3 grid has 9 cells, which matches MAX_AREA_EFFCT_SELECT_CUNT below. If the grid size
    /// changes, the select count needs to change with it.
    /// </summary>
    public const int MAX_AREA_EFFCT_GRID = 3;   // x与y列数取值范围[0,2]
    public const int MAX_AREA_EFFCT_SELECT_CUNT = 9;   // 记录选择的格子数量
    public const int MAX_AREA_EFFCT_LAYER = 8;   // 选择通用属性数量

    public const int FUBEN_BUFF_LOTTER_ID = 1;       // 副本Buff抽签表ID
    public const int MAX_ALLIANCE_PLAYER_COUNT = 100;// 一个军团中最大的成员数量
    public const int MAX_ALLIANCE_COUNT = 256;// 军团最大数量
    public const int MAX_ALLIANCE_TAB_NEED_COUNT = 2;// 军团表格需要参考数据
    public const int MAX_ALLIANCE_NAME = 30;// 军团名字长度
    public const int MAX_ALLIANCE_TIPS = 128;// 军团宣传长度
    public const int MAX_TEAM_MEMBER_NUM = 8;// 队伍人数

    // 摇骰子概率的总概率
    public const int MAX_HP = 9999999;// 总生命概率
    /// <summary>
    /// Both totals are 9999999, the largest seven-digit number, well inside the int range.
    /// </summary>
    public const int MAX_BEFK_RATE = 9999999;// 总免伤概率

    // 玩家静态阵形ID
    public const int PLAYER_STATIC_LINEUP_ID = 1;

    // 军团申请数量
    public const int MAX_ALLIANCE_APPLY_COUNT = 20;

    // 军团可以申请的军团数量
    public const int MAX_ALLIANCE_COUNT_APPLY = 5;

    // 武将共享进阶的武将数量
    public const int MAX_COMMANDER_UPGRADE = 3;

    //战场伤害的范围值
    public const int MAX_BATTLE_RAND_NUM = 100;

    // 军团申请最大容纳的数据
    public const int MAX_ALLIANCE_DATA_COUNT = 15;
    public const int MAX_ALLIANCE_SHHOW_DATA_COUNT = 10;

    //精英副本编号的起始ID
    public const int ELITE_FUBEN_STARTID = 1000;

    // 退出精英副本等级限制值
    public const int EXIT_FUBEN_PLAYERLV_LIMIT = 5;

    //挖矿每页记录最大数量
    public const int MINING_MAX_PAGE = 10;
    //挖矿最大记录临时记录值
    public const int MINING_MAX_PAGEITEM = MINING_MAX_PAGE - 1;


    public const string COLOR_RED = "FF4C4C";
    public const string COLOR_GREEN = "00FF00";

    /// <summary>
    /// As a per-mille value, 1000 stands for the full rate, i.e. 100%.
    /// </summary>
    public const int BATTLE_LOST_RATE = 1000;       // 舰队战役衰减率千分值
    public const int MAX_PLAYER_MAIL_COUNT = 50;       // 通知信件邮件

    // 玩家好友统一模块
    public const int FRIEND_UPDATE_NUM_PER = 20;       // 计数器更新时每 20 次计数器 
    public const int FRIEND_UPDATE_ITNERVAL = 300;      // 每秒300帧，15秒 = 300*15
    public const int FRIEND_UPDATE_STR_NUM_PER = 20;        // 体力计数器更新时 20 次计数
    public const int FRIEND_UPDATE_STR_ITNERVAL = 2400;       // 体力每分钟更新一次 2400 = 30*80，80帧为1秒

    public const int MAX_PLAYER_BATTLE_RECORD = 20;        // 游戏内记录战报个数
    /// <summary>
    /// Arena records start at 0 and mining records start at 20 / 2 = 10, which is the middle of the
    /// 20 battle records. The division is integer division, so an odd total such as 21 would still
    /// put the mining start at 10.
    /// </summary>
    public const int ARENA_RECORD_START = 0;       
    public const int MINING_RECORD_START = (MAX_PLAYER_BATTLE_RECORD/2);



    // 人物身上的记录战报最大记录值
    public const int MAX_BATTLE_RECORD_COUNT = 10;

    // 服务器 和 军团 相关
    public const int MAX_ALNTEAMPLAYER_COUNT = 5;   // 军团每个团队最大玩家数
    public const int MAX_ALNENEMY_COUNT = 6;        // 军团最大敌对军团数
    public const int MAX_ALLIANCETEAM_COUNT = 18;   // 军团作战最大团队数
    public const int MAX_ATTACKALLIANCE_COUNT = 1;  // 军团采集时正在进攻的军团数组数量
    public const int MAX_ALLIANCEBAT_COUNT = 5;     // 军团当前服务器最大可战斗数量10个军团，双方5个对5个

    // 服务器 和 客户端 相关
    public const int MAX_ALLBATVIDEO_COUNT = 30;    // 军团战报保存数量
    public const int MAX_ALNBATMSGVIDEO_COUNT = 10;  // 军团水晶采集发起军团栏目的数量

    // 一条线探索无限行军 相关
    public const int ENDLESSMARCH_MAX_BIGSTEP = 3;        //引导步骤 界面不同带UoutlineNoGrid明雾部分添加

    public const int BUFF_INSTANCE_PARAM_NUM = 6;   // 参数个数

    public const string JPushWorldTag = "w";
    public const string JPushModuleTag = "f";

    // 战场效果记录结果
    public const int MAX_BATTLE_EFFECT_RESULT_NUM = 64;

    public const int ALLIANCE_RESULT_CHECK_REPEATTIME = 1;// 每秒一次
    public const int ALLIANCE_RESULT_CHECK_LASTTIME = 60;// 每分钟一次

    public const int ALLIANCE_ACTIVITY_TAB_ID = 3;  // 军团活动的id 

    public const int ALN_FIGHT_AWARD = 1;// 联军作战获得军功奖励    
    public const int ALN_SUCESS_AWARD = 2;// 联军作战胜利获得军功奖励

    public const int MAX_ALNBATRANK_COUNT = 10;// 联军排行奖

    public const int FUBEN_WIPE_ITEM_TABID = 600;                   // 副本扫荡奖励道具ID

    public const int MAX_PLAYER_TALENT_COUNT = 80;                  // 玩家天赋点总数
    public const int SPACE_PVP_MAX_PLAYER_COUNT = 32;               // 星际争霸玩家最大数量

    // 技能主动使用光环最大数量
    public const int MAX_SKILL_ACTIVE_EYE_COUNT = 8;
    public const int MAX_USEITEM_AWARD_COUNT = 5;                       // 使用道具获得最大数量

    public const int MAX_COM_COST_ITEM = 8;                         // 道具消耗表格大小

    public const ushort EYE_ATTR_SCAL = 10;                          // 系数

    public const float BATTLE_OBJ_CACHE_NUM_FIX = 1.6f;             // 战场角色数量缓存修正值

    public const int MAX_SHIPSKILL_COUNT = 2;                       // 主角战船技能数量，组队战斗主船舰船技能，一个阵法的移动技能，一个后排射程内的攻击技能

    public const int MAX_SKILLEVENT_NUM = 3;                        // 阵法附加的技能事件数量

    public const int MAX_ALLIANCE_PROP_EXP_TYPE = 3;                    // 军团泰能等级的经验值

    public const int MAX_RANDEQUIPSPELL_COUNT = 90;                 // 可随机附效果列表数量

    public const int MAX_EQUIP_HOLE_COUNT = 5;                      // 装备镶嵌孔洞最大个数
    public const int MAX_WORLDCUPID_COUNT = 30;                     // 世界杯角色下载ID
    public const int MAX_WORLDCUPENEMY_COUNT = 30;                  // 世界杯角色最大对手
    public const int MAX_PVPWORLDCUP_SHOPITEM_COUNT = 6;            // PVP世界杯，兑换商店最大道具数量
    /// <summary>
    /// 0xffffffff is uint.MaxValue (4294967295), the same value as UINT_MAX and INVALID_UID.
    /// </summary>
    public const uint PLAYER_MAX_EXP_LIMIT = 0xffffffff;            // 玩家本身拥有经验

    public const int MAX_WORLDCUPPHASES_COUNT = 4;                  // 世界杯的最大轮数；

    public const float MUTI_CLICK_GAP_TIME = 1f;                    // 缓冲单击时间

    public const int MAX_ACHIEVEMENSTS_COUNT = 10;                  // 玩家身上记录最大成就数量

    public const int MAX_WORLDCUP32_COUNT = 16;                     // 世界杯32强最大每个小组人数

    public const int MAX_SERVER_ACHIEVEMENT_FINISH_COUNT = 10;      // 服务器展示成就完成玩家的最大数量

    public const int COMMON_GEM_TYPE = 10;                          //通用宝石配型

    public const int MAX_GEM_LEVEL = 10;                            //宝石最大等级

    // 远征商店兑换属性分割符,兑换表中XXXXX YY代表装备XXXXX兑换YY个装备
    // 但兑换装备有十万，所以该变量作为分割符
    public const int EXPSHOP_PROP_SPLIT_LINE = 100000;              

    public const int TOPUP_DAILYRECHARGEID = 300;                   //每日充值物品通用ID
    public const int TOPUP_MONTHSCARDID = 2;                        //月卡1的ID
    public const int TOPUP_MONTHSCARDID2 = 202;                     //月卡2的ID
    public const int TOPUP_ACCOUNTONCEID = 1;                       //限时礼包ID

    //兵种强化参数个数
    public const int MAX_TROOP_STRENGTHEN_ATTR_COUNT = 4;

    public const int MONTHS_CARD_TRADE_ID = 1002;       // 购买月卡的productId

    public const int HOME_TO_NAVIGATE_NEED_PLAYERLV = 3;            //从Home界面到远航界面所需的玩家等级
    public const int MAX_COMMANDERHANDBOOK_ID = 100;                //武将图鉴ID限制，暂时定为100
    public const int MAX_EQUIPHANDBOOK_ID = 500;                    //装备图鉴ID限制，暂时定为500
    public const int MAX_EDYRANK_COUNT = 10;                        //每日成就榜单人数
    public const int MAX_EVERYDAY_TROOP_COUNT = 4;                  //每日成就兵营位置数量
    public const int MAX_EDLRANKREWARD_COUNT = 2;                   // 每日排名奖励物品数量
}

/// <summary>
/// These empty subclasses give List&lt;int&gt;, SortedDictionary&lt;int,int&gt; and
/// List&lt;string&gt; their own names. They add no members, so all behaviour comes from the base
/// collections.
/// </summary>
public class IntList : List<int>
{
};


/// <summary>
/// SortedDictionary keeps its int keys in ascending order, so enumerating it returns pairs sorted
/// by key.
/// </summary>
public class SortedIntDictionary : SortedDictionary<int, int>
{
};

public class StringList : List<string>
{
};


/// <summary>
/// Overrides Session.FillSend so each outgoing message gets a fixed header placed in front of its
/// body.
/// </summary>
public class GameSession : Session
{
    // 填充包头并发送
    // 请不要随意修改buffer
    public override void FillSend(Message msg)
    {
        // The header is 2 + 4 + 4 + 4 + 1 + 4 = 19 bytes. That matches the six fields pushed
        // below, in the same order: type, body length, then four session fields. If a header field
        // is added or resized, this sum must change with it.
        int MESSAGE_HEAD_LENGTH = sizeof(short) + sizeof(int) + sizeof(uint) + sizeof(uint) + sizeof(byte) + sizeof(uint);    // 19
        // 填入消息体
        mSendOffset = MESSAGE_HEAD_LENGTH;
        // The body is written starting at offset 19, leaving the header gap free.
        msg.ToBuffer(this);
        // After ToBuffer, the offset marks the end of the whole message. For example, a 30-byte
        // body gives 49.
        int msgLength = mSendOffset;
        // The offset goes back to 0 so the header fills the reserved gap. The body length pushed
        // next does not include the header (49 - 19 = 30). The offset is set back to msgLength at
        // the end, so it again points past the body and not just past the header.
        mSendOffset = 0;

        // 填入消息头
        PushSendBuffer(msg.GetMsgType());
        // Body长度，不包含消息头长度
        PushSendBuffer(msgLength - MESSAGE_HEAD_LENGTH);

        // 如果消息类型为Register和Login，gamesession为0
        if (msg.GetMsgType() == (short)MsgDef.CGRequestCreateRole || msg.GetMsgType() == (short)MsgDef.ReqEnter)
        {
            // Create-role and enter requests send zeros in place of the GUID, session id, message
            // number and server time. These zero fields are uint, uint, byte and uint, 13 bytes in
            // all, so the 19-byte header layout stays the same.
            PushSendBuffer((uint)0);
            PushSendBuffer((uint)0);
            PushSendBuffer((byte)0);
            PushSendBuffer((uint)0);
        }
        else
        {
            // All other messages carry the player's GUID and game session id, then the message's
            // number and server time, in the same slots the zero case fills.
            PushSendBuffer(Player.PlayerBase.muGUID);
            PushSendBuffer(Player.PlayerBase.muGameSessionID);
            PushSendBuffer(msg.MsgNum);
            PushSendBuffer(msg.MsgServerTime);
        }
        // 恢复偏移
        mSendOffset = msgLength;
    } // end FillSend
} // end GameSession
