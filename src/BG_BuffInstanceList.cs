///
/// @file	Assets/GameClient/Core/BattleLogic/BG_BuffInstanceList.cs
/// @brief	Buff列表
///

using System;
using System.Collections.Generic;

/// <summary>
/// Buff列表
/// </summary>
public class BG_BuffInstanceList
{
    public BG_BuffInstanceList()
    {

    }

    /// <summary>
    /// 添加一个Buff实例到列表中
    /// </summary>
    /// <param name="buffInstance">实例指针</param>
    /// <returns>无返回值</returns>
    public void Add(BG_BuffInstance buffInstance)
    {
        // Adding the same instance twice has no effect. BG_BuffInstance doesn't override Equals,
        // so Contains compares references.
        if (!mBuffList.Contains(buffInstance))
        {
            mBuffList.Add(buffInstance);
        }
    }

    /// <summary>
    /// 清除实例集合
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual void Clean()
    {
        mBuffList.Clear();
    }

    /// <summary>
    /// 移除一个BuffID指定的实例
    /// </summary>
    /// <param name="buffID">BuffID</param>
    /// <returns>无返回值</returns>
    public virtual void Remove(uint buffID)
    {
        for (int i = 0; i < mBuffList.Count; ++i)
        {
            // Only the first instance with this ID is removed. Any others with the same ID stay in
            // the list.
            if (mBuffList[i].GetBuffID() == buffID)
            {
                mBuffList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// This returns the live list, so callers can't remove from it while enumerating it.
    /// </summary>
    public List<BG_BuffInstance> BuffList { get { return mBuffList; } }

    // Buff实例集合
    private List<BG_BuffInstance> mBuffList = new List<BG_BuffInstance>();
}
