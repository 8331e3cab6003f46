/*
 * Numbers the alliance battle messages in three blocks with fixed starts. The CG_ codes run from 1
 * to 23 after the zero error entry, the GC_ replies restart at 51, and the GC_BAT_ notices restart
 * at 150. Every other value is the previous one plus one, so inserting an entry shifts every later
 * value in its block.
 */
using UnityEngine;
public enum AllianceBattleMsgType
{
	/// <summary>
	/// Has the value 0, which is also the default of an unset field of this type.
	/// </summary>
	ALLBATTLEMSG_ERROR,
	CG_ALLCAPTAINC_CRC,
	CG_ALLTEAM_CRC,
	CG_ALLTEAM_ADD,
	CG_ALLTEAM_EXIT,
	CG_ALLTEAM_KICK,
	CG_ALLTEM_CHANGEPOS,
	CG_ALLTEAM_STAR,
	CG_ALLTEAM_ATTTEAM,
	CG_ALLSELECT_STAR,
	CG_ALL_BASEVIDEO,
	CG_ALL_VIDEODATA,
	CG_ALL_UPDATESHIP,
	CG_ALL_ALNBASEDATA,
	CG_ALL_SELFTEAM,
	CG_ALL_ALNBASEDATAEX,
	CG_ALL_BATBASERES,
	CG_ALL_RANKING,
	CG_ALL_RANKREWARD,
	CG_ALL_DEFREWARD,
	CG_ALL_POINTRANK,
	CG_ALL_BATPOINT,
	CG_ALL_PVEDATA,
	CG_ALL_PVESORT,
	/// <summary>
	/// Pinned at 51 so that these replies keep their values however many CG_ codes come before
	/// them. The block ends at 80, so it can take 69 more entries before reaching 150.
	/// </summary>
	GC_ALLCAPTAINCRC_SUCC=51,
	GC_ALLCAPTAINCRC_DATA,
	GC_ALLTEAMCRC_SUCC,
	GC_ALLTEAM_DATA,
	GC_ALLTEAMADD_SUCC,
	GC_ALLTEAMEXIT_SUCC,
	GC_ALLTEAMKICK_SUCC,
	GC_ALLTEMCHANGEPOS_SUCC,
	GC_ALLTEMCHANGEPOS_FAIL,
	GC_ALLTEAMSTAR_SUCC,
	GC_ALLTEAMATT_SUCC,
	GC_ALLSELECTSTAR_SUCC,
	GC_ALLBASEVIDEO_SUCC,
	GC_ALLVIDEODATA_SUCC,
	GC_ALLUPDATESHIP_SUCC,
	GC_ALLALNBASEDATA_SUCC,
	GC_ALLSELFTEAM_SUCC,
	GC_ALLTEAMATTNPC_SUCC,
	GC_ALLALNBASEDATA_SUCCEX,
	GC_ALLBATBASERES_SUCC,
	GC_ALLRANKING_SUCC,
	GC_ALLRANKREWARD_SUCC,
	GC_ALLDEFREWARD_SUCC,
	GC_ALLPOINTRANK_SUCC,
	GC_ALLBATPOINT_SUCC,
	GC_BATATTTEAMCRC_SUCC,
	GC_ALLBATBASERES_FAIL,
	GC_ALL_PVEDATA_SUCC,
	GC_ALL_PVEDATA_CRCSUCC,
	GC_ALL_PVESORT_SUCC,
	GC_BAT_ERROR=150,				//战斗出错,提示消息
	GC_BAT_TEAMING,					//我已开启编队
	GC_BAT_NOTALLIANCE,				//你不在联盟, 不能打该战斗类型
	GC_BAT_NOTALLTEAM,				//无该战队编队信息,需要重新拉取
	GC_BAT_DATAERROR,				//打开战队的包带一致
	GC_BAT_THISNOTTEAM,				//操作的战队不存在,可能已经被玩家删掉了
	GC_BAT_TEAMBATCOUNT,			//战队打斗次数刷新
	GC_BAT_SELFTEAMING,				//这个玩家已经在编队中了
	GC_BAT_NOTENEMYTEAM,			//这件玩家的战队不是敌对战队无法攻击该玩家
	GC_BAT_ENEMYDIE,				//你已经消灭了该玩家
	GC_BAT_NOTTEAM,					//还没有加入战队无法操作
	GC_BAT_TEAMFULL,				//加入的战队已经满了
	GC_BAT_ADDTEAFAIL,				//加入战队失败，需要重新选择
	GC_BAT_ADDTYPEERROR,			//加入战队类型出错，需要刷新windows界面
	GC_BAT_CAPCANTEXIT,				//无法退出战队，因为你是队长
	GC_BAT_KICKMEM,					//踢出该成员成功
	GC_BAT_MEMNOTTEAM,				//踢出的玩家已经不存在
	GC_BAT_NOTCAP,					//你不是队长不能进行这个操作
	GC_BAT_NOTOPER,					//操作的战队或玩家不存在
	GC_BAT_INTEAM,					//该玩家已在战队中
	/// <summary>
	/// Has the same message text as GC_BAT_NOTOPER but a value of its own, 170 against 168.
	/// </summary>
	GC_BAT_NOTTARGET,				//操作的战队或玩家不存在
	GC_BAT_TARGETNOTTEAM,			//目标战队未加入
	GC_BAT_STARNOTALL,				//你与这颗星星不在一个联盟内
	GC_BAT_SELECTSTARFULL,			//已设置了最大可选星数量
	GC_BAT_NOTOPEN,					//该轮战斗未开放
	GC_BAT_CAPOPRE,					//您是队长请操作编队
	GC_BAT_STARINATT,				//目标星已开始战斗
	GC_BAT_CANTSELFSTAR,			//不能进攻自己星球
	GC_BAT_OCCUPY,					//打下的联盟战星球
	GC_BAT_NOTATTTEAM,				//攻打的目标战队又变化
	GC_BAT_NOTVIDEO,				//这场战斗没有相应录像存在
	/// <summary>
	/// Lies in the 150 block despite its prefix, with value 181, apart from GC_ALLUPDATESHIP_SUCC
	/// at 65.
	/// </summary>
	GC_ALLUPDATESHIP_FAIL,			//刷新目标失败
	GC_BAT_NOTOCCUPY,				//星球不在占领
	GC_BAT_NOTDEF,					//该战队不能领取联盟防守奖励
	GC_BAT_REWARDERROR,				//没有该进度的奖励
	GC_BAT_NOTJOIN,					//您尚未参加联盟战斗
	GC_BAT_NOTATTSTAR,				//你无法攻击该战星
	GC_BAT_NOTWIN,					//当前轮次还没结束
	GC_BAT_ALLLV,					//联盟等级不够，不能够攻打这个评级的星球
};
