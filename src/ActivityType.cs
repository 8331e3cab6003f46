using UnityEngine;

/// <summary>
/// Values match server activity ids; 4 is skipped, and the holiday countdown spans 5 to 11.
/// </summary>
public enum ActivityType
{
    ACTIVITY1 = 1,
    ACTIVITY2 = 2,
    ACTIVITY_ALLBTA = 3,
    // 节日倒计时 GM 
    ACTIVITY_HolidayStart = 5, 
    ACTIVITY_Holiday2 = 6,
    ACTIVITY_Holiday3 = 7,
    ACTIVITY_Holiday4 = 8,
    ACTIVITY_Holiday5 = 9,
    ACTIVITY_Holiday6 = 10,
    ACTIVITY_HolidayEnd = 11,
    // 联盟副本活动
    ACTIVITY_AllianceFuben = 12,
    //世界杯 报名阶段
    ACTIVITY_WORLDCUPAPPLY = 13,
    //世界杯 小组赛阶段
    ACTIVITY_WORLDCUPPRIMARY = 14,
    //世界杯 淘汰赛16进8阶段
    ACTIVITY_WORLDCUP16E8 = 15,
    //世界杯 淘汰赛8进4阶段
    ACTIVITY_WORLDCUP8E4 = 16,
    //世界杯 淘汰赛4进2阶段
    ACTIVITY_WORLDCUP4E2 = 17,
    //世界杯 冠军赛
    ACTIVITY_WORLDCUPFINALS = 18,
    //世界杯 数据清除阶段
    ACTIVITY_WORLDCUP_CLEARDATA = 19
}
