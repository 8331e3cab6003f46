public enum TopLevelTypeEnum
{
    eTopLevelTypeEnum_1,
    eTopLevelTypeEnum_2,
    eTopLevelTypeEnum_3,
    /// <summary>
    /// Count sentinel for the three levels; keep it last.
    /// </summary>
    eTopLevel_NUM
}

/// <summary>
/// Requests start at 0, replies at 80, errors at 160; members without values count up from the one
/// before.
/// </summary>
public enum SpacePVPMsgType
{
	CG_REQ_ALL_SIMPLE_DATA 	= 0,	//客户端 请求 所有对手的简单数据
	CG_REQ_DETAIL_DATA,				
	
	GC_RET_ALL_SIMPLE_DATA 	= 80,	//服务器 返回 所有对手的简单数据
	GC_RET_DETAIL_DATA,
	
	GC_PLAYER_NOT_EXIST = 160,		//玩家不存在
	GC_DEPLOY_NO_PLAYER,			//未配置上阵英雄
}

public enum StarRsEventType
{
	STAR_RSEVT_MONEY,				//获得金钱
	STAR_RSEVT_ITEM,				//特定设备
	STAR_RSEVT_MONSTER,				//敌人为NPC
	STAR_RSEVT_EQUIP,				//特定装备
	STAR_RSEVT_PLAYER,				//敌人为玩家
}

public enum StarRsEnemyType
{
	/// <summary>
	/// Explicit values keep the enemy kinds fixed if members are reordered.
	/// </summary>
	Monster = 0,
	Player  = 1,
}
internal enum TouchType
{
	Level,		//主角等级变化
	CommanderLv,//主战将等级变化
	MainShipLv,	//母舰变化
	MakeBiuld,	//造船完毕
	FuBen,		//通过的最高关卡
}
