/// <summary>
/// Skill enumerations for formula kinds, logic kinds, target-selection modes and a display flag;
/// logic and target enums start at -1 for invalid, and each trailing MAX member equals its count of
/// valid entries, e.g. SP_TARGET_SELECT_MAXNUMBER is 7.
/// </summary>
public enum SkillFormulaType
{
	eCALFORMULA_PVE_MP, //PVE的士兵源数值
	eCALFORMULA_PVE_PM, //PVE的对方属性值
	eCALFORMULA_NORMAL_PVP,  //一般的PVP的计算公式
	eCALFORMULA_MAX_NUM
}

public enum SkillLogicType
{
	LGID_INVALID = -1,
	LGID_NORMAL_DAMANGE,
	LGID_NORMAL_CURE,
	LGID_NORMAL_BUFF,
	LGID_BASE_SELF_PERISH,//掩护自己单位死亡
	LGID_BASE_ZERO_TO_ONE,//物理减伤（每层不受影响），法术减伤（每层不受影响）
	LGID_MAXNUMBER
};

public enum SkillTargetMode
{
	SP_TARGET_INVALID = -1,
	SP_TARGET_SELECT_FUCKRATE_RANDOM,	//以杀伤率为目标(wightted random)
	SP_TARGET_SELECT_FUCKRATE_ORDER,	//以杀伤率为目标(oder)
	SP_TARGET_SELECT_RANDOM,	//随机选择目标(1单位)
	SP_TARGET_SELECT_ALL,		//全体目标
	SP_TARGET_SELECT_LOWHP,		//血量最少的
	SP_TARGET_SELECT_SELF,		//自己
	SP_TARGET_SELECT_HIGH_ATTACK, // 最高攻击力

	SP_TARGET_SELECT_MAXNUMBER
};

public enum SpellShowFlag
{
	UnShowCD = 0x1,
}
