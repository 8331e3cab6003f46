/// <summary>
/// 战斗模拟数据
/// </summary>
public class BG_ShipMemory
{
    /// <summary>
    /// 战船类型
    /// </summary>
    public uint m_Type;

    /// <summary>
    /// 命中
    /// </summary>
    public uint m_Hit;

    /// <summary>
    /// 闪避
    /// </summary>
    public uint m_Miss;

    /// <summary>
    /// 攻击力
    /// </summary>
    public uint m_Attack;

    /// <summary>
    /// 护盾值
    /// </summary>
    public uint m_Defence;

    /// <summary>
    /// 生命值
    /// </summary>
    public uint m_Hp;

    public BG_ShipMemory()
    {
        Clear();
    }

    public void Clear()
    {
        // uint.MaxValue marks a cleared memory with no ship type.
        m_Type = uint.MaxValue;
        m_Hit = 0;
        m_Miss = 0;
        m_Attack = 0;
        m_Defence = 0;
        m_Hp = 0;
    }
}
