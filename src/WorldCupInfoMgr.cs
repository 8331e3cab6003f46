/// <summary>
/// Explicit values follow round progression, so later rounds compare greater.
/// </summary>
public enum WordlCupGameState
{
	WORLDCUP_UNKNOWN		= 0,//未知
	WORLDCUP_PRIMARY		= 1,//小组
	WORLDCUP_16				= 2,//16强
	WORLDCUP_8				= 3,//8强
	WORLDCUP_4				= 4,//半决赛
	WORLDCUP_FINALS			= 5,//决赛
	WORLDCUP_GAMEEND		= 6,//期间结束
}

/// <summary>
/// Explicit values keep the two states fixed if members are reordered.
/// </summary>
public enum WordlCupLogicState
{
	WordlCupLogic_FREE=0,	//准备中
	WordlCupLogic_HOLD=1,	//正在播放
}
