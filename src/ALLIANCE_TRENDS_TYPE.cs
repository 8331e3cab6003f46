/// <summary>
/// Kinds of alliance activity entries, as AllianceTrends.m_uType carries them. The values are those
/// of AllianceTrendsType: donations 1, 2 and 10, member leaving 12, kick 13 and a rank appointment
/// 15, as GCAlliance and AllianceData log them; a rank change other than to deputy is logged as 14.
/// </summary>
public enum ALLIANCE_TRENDS_TYPE
{
    TYPE_DIAMOND = 1,           //晶石捐献
    TYPE_MONEY = 2,             //资源捐献
    TYPE_INTEGRAL = 10,         //道具捐献
    TYPE_QUIT = 12,             //退出联盟
    TYPE_KICK = 13,             //踢出联盟
    TYPE_CHANGELEADER = 14,     //职务变更
    TYPE_OFFICIAL = 15,         //授衔
    TYPE_BUILDING_BROKEN = 16,  //联盟战结果
    TYPE_ADD_SCORE = 17,        //禅让
    TYPE_MAP_SCORE = 18,        //主动退位
    TYPE_DISOFFICIAL = 19,      //撤衔
}
