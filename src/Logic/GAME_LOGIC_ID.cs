using UnityEngine;


namespace Logic
{
    /// <summary>
    /// 游戏中逻辑的ID，用于批量处理
    /// </summary>
    public enum GAME_LOGIC_ID
    {
        /// <summary>
        /// LOGIC_HOME_BUILD is 0, and values 1 to 3 are left unused because the next member jumps
        /// to 4.
        /// </summary>
        LOGIC_HOME_BUILD,               // 家园建造
        /// <summary>
        /// Counting resumes from here: LOGIC_HOME_CURR is 5 and LOGIC_SELL_ITEM is 10.
        /// </summary>
        LOGIC_HOME_AIRPLANE = 4,		// 家园
        LOGIC_HOME_CURR,				// 家园
        LOGIC_HOME_BOX,					// 家园购宝箱
        LOGIC_HOME_BLACKMAR,			// 家园更换黑市
        LOGIC_HOME_BLACKMARREF,         // 家园刷新黑市
        LOGIC_HOME_GATHERRES,			// 家园领取资源
        LOGIC_SELL_ITEM,				// 家园出售物品

        LOGIC_HOME_MAKE_TROOP,          // 兵营造陆战队
        LOGIC_HOME_GATHER_TROOP,        // 兵营领取陆战队
        LOGIC_HOME_SPEEDUP_TROOP,       // 兵营加速陆战队建造
        LOGIC_HOME_MAKE_SHIP,           // 船坞造军舰
        LOGIC_HOME_GATHER_SHIP,         // 船坞领取军舰
        LOGIC_HOME_UPGRADE_SHIP,        // 船坞升级
        LOGIC_HOME_SPEEDUP_SHIP,        // 船坞加速军舰建造

        /// <summary>
        /// Still counting on from 4, so LOGIC_STARRS_INIT is 18 and LOGIC_TALENT_RESET ends the run
        /// at 37.
        /// </summary>
        LOGIC_STARRS_INIT,              // 太空探索初始化
        LOGIC_STARRS_RSING,				// 太空探索进行探索
        LOGIC_MAIL_TAKE,				// 邮箱领取
        LOGIC_SHARE,					// 分享朋友圈
        LOGIC_COMMANDEREEXP,			// 吃经验
        LOGIC_COMMANDERUPGRADE,			// 军官的升级
        LOGIC_FUBEN_BUFF,               // 副本中战斗获得Buff
        LOGIC_COMMANDER_LVUP,			// 军官升级
        LOGIC_DAILYSIGN,                //每日签到
        LOGIC_EQUIP_GRADE,              // 装备打造
        LOGIC_LOTTER,                   // 抽奖
        LOGIC_SHOP,                     // 商店购买
        LOGIC_GEM_COMPOSE,              // 宝石合成
        LOGIC_GEM_REMOVE,               // 宝石镶嵌
        LOGIC_ACHIEVEMENT,              // 成就
        LOGIC_EQUIP_SKILL_FRESH,        // 刷新装备技能
        LOGIC_EQUIP_SKILL_COPY,         // 抄录装备技能
        LOGIC_GEM_REPLACE,              // 宝石替换
        LOGIC_VOLUME_DESTORY_EQUIP,     // 批量分解装备
        LOGIC_TROOP_STRENGTHEN,         // 陆战队强化
        LOGIC_TALENT_RESET,				//军衔的重置/洗点

        /// <summary>
        /// The jump to 101 starts a new block; LOGIC_PHYSICAL_BUY follows as 105, below the next
        /// explicit value.
        /// </summary>
        LOGIC_MISSION=101,				//修改onGetMission后的任务
        LOGIC_RECHARGE,					// 充值相关
        LOGIC_BATTLE_CREATEITEM,		// 战斗生成物品

        LOGIC_MONEYSHOP_TOKEN,			// 钻石商店

        LOGIC_PHYSICAL_BUY,			// 购买精力
        /// <summary>
        /// The blocks at 201, 220 and 301 keep groups apart; implicit members must not run into the
        /// next explicit value or two names share an id.
        /// </summary>
        LOGIC_COMMANDER = 201,			//军官招募的判断
        LOGIC_COMMANDER_FLUSH,		//军官的刷新判断
        /// <summary>
        /// Written out as 203, which equals what counting on from 201 gives, so it stays unique.
        /// </summary>
        LOGIC_COMMANDER_EYE = 203,		//军官扩编界面
        LOGIC_COMMANDER_SPELL,			//军官技能升级
        LOGIC_COMMANDER_COMPOSE,        // 指挥官碎片合成
        LOGIC_ARENACOUNT = 220,         // 竞技场增加次数
        LOGIC_EXCHANGEEQUIP,            // 竞技场-兑换装备
        LOGIC_ARENA_REWARD,             // 竞技场-领取奖励
        LOGIC_ARENA_RANK_REWARD,        // 竞技场-领取排名奖励
        LOGIC_EXCHANGE_ITEM,            // 飞船-兑换道具
        /// <summary>
        /// From 301 every later member counts on with no explicit value; LOGIC_EDL_POINTREWARD ends
        /// up as 375.
        /// </summary>
        LOGIC_TECH_OPEN_CONFIRM = 301,	//开启科技的确认信息
        LOGIC_TECH_LVUP_CONFIRM,	//科技升级/研究的确认信息
        LOGIC_MAGICADD_TECHLVUP,		//科技电池增加
        LOGIC_MAGICADD_EQUIPADD,		//设备电池增加
        LOGIC_WORLDBOSS_REAWRD,			//世界boss的宝箱
        LOGIC_TECH_SPEEDUP,				//科技加速
        LOGIC_TECH_CANCELPRODUCE,		//取消研究
        LOGIC_VITALITY_AWARD,			//活力值领取奖励
        LOGIC_FUBEN_STARFULL_AWARD,     //副本满星领取奖励
        LOGIC_CREATE_ALLIANCE,			//创建联盟	
        LOGIC_GET_FRIEND_PHYSICAL,		// 领取好友精力
        LOGIC_TRANSMIT,					// 星际穿梭
        LOGIC_DONATION_ALLIANCE,		// 联盟捐献
        LOGIC_DISMISS_TROOPS,           //解散队伍
        LOGIC_FUBENWIPE_START,          //开始扫荡
        LOGIC_FUBENWIPE_CLEARCOOL,      //买次数清除cd
        LOGIC_MAGICADD_TECH_LVDOWN,		//科技电池减少
        LOGIC_STORAGE_PHYSICAL,			// 领取存储精力
        LOGIC_ACTIVITY_AWARD,			// 领取活动奖励 
        LOGIC_ACTIVITY_AWARD_PHY,       // 领取精力药水活动奖励
        LOGIC_ENDLESSAWARD,	            // 领取无限试炼奖励
        LOGIC_ALLIANCEBATTLE,           // 领取联盟战
        LOGIC_FUBENWIPERESET,           // 扫荡重置
        LOGIC_VIPDAYAWARD,              //领取Vip每日奖励
        LOGIC_GROWUPFUND,               //领取增长基金奖励
        LOGIC_PVPDEFEND_BOXAWARD,       //领取防守战宝箱奖励
        LOGIC_PVPDEFEND_RANKAWARD,      //领取防守战排名奖励
        LOGIC_USEITEM,                  //使用物品
        LOGIC_LVUPAWARD,                //晋升奖励
        LOGIC_NEWSERVERAWARD,           //新服奖励
        LOGIC_BATTLE_CRC,				//战斗数据包
        LOGIC_ALLIANCEFUBEN_BOX,        //联盟副本宝箱
        LOGIC_ALLIANCE_PROP,            //联盟科技
        LOGIC_ALLIANCEFUBEN_TOP,        //联盟副本伤害排名
        LOGIC_ENTERSEALFUBEN,           //进入封印副本
        LOGIC_SEALFUBEN_BUYDIE,         //购买复活次数
        LOGIC_ALLIANCE_DAILYGIFT,       //每日联盟礼包
        LOGIC_PVPWORLDCUP_REFRESHSHOP,  //刷新世界杯商店
        LOGIC_HANG,						//挂机
        LOGIC_PVPWORLDCUP_BUYSHIP,      //购买世界世界杯军舰
        LOGIC_TOP_LEVEL,                //等级冲顶
        LOGIC_WORLDCUP_GROUP,           //分组赛
        LOGIC_WORLDCUP_AWARD,           // 领取排名奖章
        LOGIC_TOPUP_AWARD,              //充值返利领取
        LOGIC_TIMESHOP,					//限时商店
        LOGIC_WORLDCUP_BUYBATCOUNT,     //世界杯买次数
        LOGIC_ALLIANCE_GROUP_MAIL,      //联盟群发邮件
        LOGIC_TECH_QUICKUP,             //快速升级科技所需道具
        LOGIC_DAY_ENERGY,               //精力赛跑
        LOGIC_DES_BUILD,                //拆除新手村建筑
        LOGIC_BUILDLVUPANDSPEED,        //建筑升级和加速
        LOGIC_EVERYDAYLOGGERY,          //领取每日抽奖
        LOGIC_GAMBLING_CLEARALL,        //清空词条
        LOGIC_GAMBLING_COMBIN,          //重组军械
        LOGIC_GAMBLING_TAKE,            //领取奖励
        LOGIC_EDL_POINTREWARD,          //领取积分奖励
        LOGIC_EDL_RANKREWARD,           //领取排名奖励
    }

}
