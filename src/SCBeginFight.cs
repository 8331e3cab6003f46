/// <summary>
/// 开始战斗
/// </summary>
public class SCBeginFight
{
    public const int SHIP_MAX_EACH_TEAM = 8;    // 每队最多舰船数量, 敌方位置从此开始
}
