/// <summary>
/// 程序常量
/// </summary>
public class appDefine
{
    public const float kDivideOne2Thousand = 1000.0f;   // 毫秒换算成秒
}
