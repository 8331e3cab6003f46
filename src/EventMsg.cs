using System;
using System.Collections.Generic;

/// <summary>
/// 事件参数包
/// </summary>
public class EventArgEx
{
    /// <summary>
    /// 对象列表 
    /// </summary>
    List<object> mArg;

    /// <summary>
    /// ctor 构建事件参数包对象
    /// </summary>
    public EventArgEx()
    {
        mArg = new List<object>();
    }

    /// <summary>
    /// 添加参数对象
    /// </summary>
    /// <param name="obj">要添加的对象</param>
    public void Add(object obj)
    {
        mArg.Add(obj);
    }

    /// <summary>
    /// 获取列表里对象数量
    /// </summary>
    /// <returns>对象数量</returns>
    public int GetCount()
    {
        return mArg.Count;
    }

    /// <summary>
    /// 获取指定序号的对象
    /// </summary>
    /// <param name="idx">序号</param>
    /// <returns>object</returns>
    public object Get(int idx)
    {
        // An index past the end yields null rather than throwing; a negative index is not caught
        // here.
        if (mArg.Count <= idx)
        {
            return null;
        }
        return mArg[idx];
    }

    /// <summary>
    /// 获取指定序号的对象
    /// </summary>
    /// <typeparam name="T">对象类型</typeparam>
    /// <param name="idx">序号</param>
    /// <returns>泛型对象</returns>
    public T Get<T>(int idx)
    {
        object obj = Get(idx);

        // For a value type T, a missing index gives null, so this unboxing cast throws.
        return (T)obj;
    }
}


/// <summary>
/// 事件管理器
/// </summary>
public class EventMgr
{
    /// <summary>
    /// 委托定义
    /// </summary>
    /// <param name="arg">参数包</param>
    public delegate void Fun(EventArgEx arg);

    private static Dictionary<int, HashSet<Fun>> mEventList = null;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        mEventList = new Dictionary<int, HashSet<Fun>>();
    }

    /// <summary>
    /// 清理
    /// </summary>
    public static void Clear()
    {
        // After Clear, every register and fire call does nothing until Init runs again.
        mEventList = null;
    }

    /// <summary>
    /// 注册事件
    /// </summary>
    /// <param name="aiType">事件类型</param>
    /// <param name="aFun">事件委托</param>
    public static void RegisterEvent(EventEnum aiType, EventMgr.Fun aFun)
    {
        // Before Init or after Clear, registration is silently dropped and does nothing.
        if (mEventList == null)
        {
            return;
        }

        if (false == mEventList.ContainsKey((int)aiType))
        {
            mEventList.Add((int)aiType, new HashSet<EventMgr.Fun>());
        }

        // HashSet ignores a second add of an equal delegate, so a handler runs at most once per
        // fire.
        mEventList[(int)aiType].Add(aFun);
    }

    /// <summary>
    /// 取消注册事件
    /// </summary>
    /// <param name="aiType">事件类型</param>
    /// <param name="aFun">事件委托</param>
    public static void UnRegisterEvent(EventEnum aiType, EventMgr.Fun aFun)
    {
        if (mEventList == null)
        {
            return;
        }

        if (false == mEventList.ContainsKey((int)aiType))
        {
            return;
        }

        if (mEventList[(int)aiType].Contains(aFun))
        {
            mEventList[(int)aiType].Remove(aFun);
        }
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    /// <param name="aiType">事件类型</param>
    public static void FireEvent(EventEnum aiType,params object[] param)
    {
        EventArgEx arg = null;
        // With no extra arguments the handlers receive a null package, not an empty one, so they
        // must check for null before reading it.
        if (param.Length > 0)
        {
            arg = new EventArgEx();
            for (int i = 0; i < param.Length; i++)
            {
                arg.Add(param[i]);
            }
        }
        FireEvent(aiType, arg);
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    /// <param name="aiType">事件类型</param>
    /// <param name="arg">事件参数</param>
    public static void FireEvent(EventEnum aiType, EventArgEx arg)
    {
        if (mEventList == null)
        {
            return;
        }

        if (mEventList.ContainsKey((int)aiType))
        {
            HashSet<Fun> fun = mEventList[(int)aiType];

            // Snapshot the handlers so a callback may register or unregister handlers without
            // breaking this loop.
            Fun[] tmp_hash = new Fun[fun.Count];
            fun.CopyTo(tmp_hash);

            foreach (Fun f in tmp_hash)
            {
                // Skips a handler that an earlier handler in this same dispatch has unregistered.
                if (fun.Contains(f))
                {
                    f(arg);
                }
            }
        }
    }
}
