//充值领奖类型
public enum TopUpAwardType
{
	/// <summary>
	/// Value 0 marks an invalid type, so an unset field reads as error.
	/// </summary>
	eErrorType,
	eMoney,
	eItem,
	eEquip,
	eGem,
	eCommander,
	eMat,
}

//充值个数
public enum TopUpType
{
	/// <summary>
	/// Only the first two are pinned; the rest continue from 2 by order.
	/// </summary>
	eAccountOnce = 0,	//普通充值
	eMonthsCard = 1,	//月卡
	eAddUp,				//累计充值
	eOneSpend,			//单笔
	eDailyFirst,		//每日单笔
	eVIP,				//献礼会员
	eFund,				//成长基金
	eTopUpNum,
}

public enum TopUpRequestType
{
	eOpenState = 0,//开服请求
	eData = 1,	//数据
	eAward = 2,	//领取
	eTrade = 3,	//充值
}
