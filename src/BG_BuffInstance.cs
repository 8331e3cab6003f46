///
/// @file	Assets/GameClient/Core/BattleLogic/BG_BuffInstance.cs
/// @brief	Buff实例类
///


/// <summary>
/// Buff类
/// </summary>
public class BG_BuffInstance
{
    public BG_BuffInstance()
    {
        Clean();
    }

    /// <summary>
    /// 初始化Buff
    /// </summary>
    /// <param name="rDesc">Buff描述</param>
    public void Init(BG_BuffDescribe rDesc)
    {
        // Clean runs first so that parameters and flags left from an earlier use are zeroed before
        // the description is copied in.
        Clean();
        
        m_BeginTime = rDesc.m_Time;
        m_BuffID = rDesc.m_BuffID;
        m_pBuffInfo = rDesc.m_pBuffInfo;
        m_pReleaser = rDesc.m_pAttacker;
        m_pLogic = rDesc.m_pLogic;
        mUseFlag = 0;
        m_uEventKey = rDesc.m_uEventKey;
        // The refix time lengthens the buff. GetEndTime and GetContinueTime both add it to the
        // live time.
        m_uAddTime = rDesc.m_uRefixTime;
    }

    /// <summary>
    /// 清除Buff Instance
    /// </summary>
    public void Clean()
    {
        m_BuffID = uint.MaxValue;
        m_BeginTime = 0;
        m_pReleaser = null;
        m_pLogic = null;
        m_pBuffInfo = null;
        mUseFlag = 0;

        // m_pBuffInfo was just set to null, so every Clean allocates a fresh six-slot array. Valid
        // parameter indexes are 0 to 5.
        if (m_pBuffInfo == null)
        {
            m_BuffParam = new int[6];
        }
        for (int i = 0; i < 6; ++i)
        {
            m_BuffParam[i] = 0;
        }

        m_uEventKey = 0;
        m_uAddTime = 0;
    }

    /// <summary>
    /// 获取Buff实例的开始时间
    /// </summary>
    /// <returns>成功返回实例开始时间，失败返回小于等于0的值</returns>
    public uint GetBeginTime()
    {
        return m_BeginTime;
    }

    /// <summary>
    /// 获取Buff实例的结束时间
    /// </summary>
    /// <returns>成功返回实例结束时间，失败返回小于等于0的值</returns>
    public uint GetEndTime()
    {
        // This needs Init first, because m_pBuffInfo is null after Clean. For example, a begin
        // time of 1000, a live time of 3000 and 500 added time end at 4500.
        return (uint)(m_BeginTime + m_pBuffInfo.mLiveTime + m_uAddTime);
    }

    /// <summary>
    /// 获取Buff实例的持续时间
    /// </summary>
    /// <returns>成功返回实例的持续时间，失败返回小于等于0的值</returns>
    public int GetContinueTime()
    {
        return (int)(m_pBuffInfo.mLiveTime + m_uAddTime);
    }

    /// <summary>
    /// 获取Buff实例的传递方
    /// </summary>
    /// <returns>成功返回实例传递方，失败返回小于等于0的值</returns>
    public BG_CharacterBody GetAttachBOdy()
    {
        return m_pReleaser;
    }

    /// <summary>
    /// 获取Buff实例的BuffID
    /// </summary>
    /// <returns>成功返回BuffID，失败返回小于等于0的值</returns>
    public uint GetBuffID()
    {
        return m_BuffID;
    }

    /// <summary>
    /// 刷新Buff实例的时间(通常用来刷新Buff开始时间)
    /// </summary>
    /// <param name="nTime">需要刷新的时间</param>
    public void UpdateTime(uint nTime)
    {
        // Moving the begin time moves the end time with it, so the full duration counts again from
        // nTime.
        m_BeginTime = nTime;
    }

    /// <summary>
    /// 获取Buff实例的逻辑类型
    /// </summary>
    /// <returns>成功返回逻辑指针，失败返回空</returns>
    public BG_BuffLogic GetBuffLogic()
    {
        return m_pLogic;
    }

    /// <summary>
    /// 设置Buff实例的使用标记
    /// </summary>
    /// <param name="flag">-1为已经被使用过了，0位未被使用，进行初始化的时候将使用该值</param>
    /// <returns>无返回值</returns>
    public void SetUseFlag(int flag)
    {
        mUseFlag = flag;
    }

    /// <summary>
    /// 获取Buff实例的使用标记
    /// </summary>
    /// <returns>成功返回使用标记，失败返回小于等于0的值</returns>
    public int GetUseFlag()
    {
        return mUseFlag;
    }

    /// <summary>
    /// 设置Buff参数
    /// </summary>
    /// <param name="nIndex">需要设置的参数索引</param>
    /// <param name="nParam">需要设置的参数值</param>
    /// <returns>无返回值</returns>
    public void SetParam(int nIndex, int nParam)
    {
        // An index outside 0 to 5 throws IndexOutOfRangeException.
        m_BuffParam[nIndex] = nParam;
    }

    /// <summary>
    /// 获取Buff参数
    /// </summary>
    /// <param name="nIndex">需要获取的参数索引</param>
    /// <returns>成功返回需要的参数，失败返回小于等于0的值</returns>
    public int GetParam(int nIndex)
    {
        return m_BuffParam[nIndex];
    }

    /// <summary>
    /// 获取Buff属性定义
    /// </summary>
    /// <returns>成功返回Buff属性定义，失败返回空</returns>
    public BuffField GetBuffField()
    {
        return m_pBuffInfo;
    }

    /// <summary>
    /// 获取Buff的全局ID（触发产生的Buff拥有关联的ID）
    /// </summary>
    /// <returns>返回Buff的全局ID</returns>
    public uint GetEventKey()
    {
        return m_uEventKey;
    }

    // Buff存放的数据
    protected uint m_BuffID;
    protected uint m_BeginTime;

    protected int[] m_BuffParam;
    protected BG_CharacterBody m_pReleaser;
    protected BG_BuffLogic m_pLogic;
    protected BuffField m_pBuffInfo;

    protected int mUseFlag;

	protected uint m_uEventKey;

    protected uint m_uAddTime;
}
