/// <summary>
/// Activity ids (ActivityOpenField keys) that the award logic looks up. The ids shared with
/// ActivityType keep its values; the three world cup phases before sign-up have no id elsewhere
/// and follow the last ActivityType id.
/// </summary>
public enum ActivityMenuTypeID
{
    eWorldBoss = 1,             //世界boss, ActivityType.ACTIVITY1
    eAllianceBattle = 3,        //联盟战, ActivityType.ACTIVITY_ALLBTA
    eWorldCupSign = 13,         //世界杯 报名阶段, ActivityType.ACTIVITY_WORLDCUPAPPLY
    eWorldCup = 19,             //世界杯 结束, ActivityType.ACTIVITY_WORLDCUP_CLEARDATA
    eWorldCupSignShow = 20,     //世界杯 报名展示
    eWorldCupSignCount,         //世界杯 报名统计
    eWorldCupSignPre,           //世界杯 报名预备
}
