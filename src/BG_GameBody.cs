/// <summary>
/// 游戏体基类(每个游戏体需要有一个身份ID，对于【玩家与伙伴】等有等级，职业，职业等级等属性(角色)的游戏体组成一个属性单元，对于【npc与障碍物】有模板怪物属性(单位))
/// </summary>
public class BG_GameBody
{
    public BG_GameBody()
    {
        Clear();
    }

    public virtual BG_BodyType GetBodyType() 
    {
        return BG_BodyType.eBODY_INVALID; 
    }

    /// <summary>
    /// 清除游戏体
    /// </summary>
    /// <returns>无返回值</returns>
    public void Clear()
    {
        // A cleared body is inactive and has the ID uint.MaxValue.
        m_bActive = false;
        m_BodyID = uint.MaxValue;
    }

    /// <summary>
    /// 判断游戏体是否存活
    /// </summary>
    /// <returns>成功返回true，失败返回false</returns>
    public bool IsActive()
    {
        return m_bActive;
    }

    /// <summary>
    /// 设置游戏体的活跃状态(默认为true)
    /// </summary>
    /// <returns>无返回值</returns>
    public void SetActive()
    {
        m_bActive = true;
    }

    /// <summary>
    /// 设置游戏体的活跃状态(bActive为true或false)
    /// </summary>
    /// <param name="bActive">true为存活，false为不存活</param>
    /// <returns>无返回值</returns>
    public void SetActive(bool bActive)
    {
        m_bActive = bActive;
    }

    /// <summary>
    /// 获得游戏体的BodyID
    /// </summary>
    /// <returns>成功返回游戏体的ID，失败返回小于0的值</returns>
    public uint GetBodyID()
    {
        return m_BodyID;
    }

    /// <summary>
    /// 设置游戏体的BodyID
    /// </summary>
    /// <param name="id">角色ID</param>
    /// <returns>无返回值</returns>
    public void SetBodyID(uint id)
    {
        m_BodyID = id;
    }

    /// <summary>
    /// 获取游戏体所在队伍的位置
    /// </summary>
    /// <returns>成功返回队伍中角色位置，失败返回小于0的值</returns>
    public uint GetPos()
    {
        // The low three bits of the body ID give a slot from 0 to 7, so ID 13 is slot 5. A cleared
        // body, with ID uint.MaxValue, reports slot 7.
        return m_BodyID % 8u;
    }

    protected bool m_bActive;
    protected uint m_BodyID;
}
