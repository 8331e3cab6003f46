/*
 * Keeps a static registry of named game states and a single current state. ChangeState only looks
 * up the target, runs its Load and then the after-change callbacks; it does not replace the
 * current state itself. SetState does that: it unloads the old state, releases unused assets and
 * memory, tracks the page entry and runs the before-change callbacks.
 */
using System;
using System.Collections;

/// <summary>
/// 游戏状态组件
/// </summary>
public class GameState
{
    static Hashtable mStates = new Hashtable();//状态Hash表
    static GameState mState = null;                    //当前状态

    /// <summary>
    /// 获取游戏状态
    /// </summary>
    public static GameState Current
    {
        get { return mState; }
    }
	
    public virtual string GetName() { return null; }
	
    /// <summary>
    /// 是否设为活跃
    /// </summary>
    /// <param name="active">是为false</param>
    public virtual void SetActive(bool active) { }

    /// <summary>
    /// 添加状态
    /// </summary>
    public virtual void Load() { }

    /// <summary>
    /// 解除状态
    /// </summary>
    public virtual void UnLoad() { }

    /// <summary>
    /// 注册状态
    /// </summary>
    /// <param name="state">游戏状态</param>
    public static void Register(GameState state)
    {
        // Names are unique: registering a second state under an existing name is logged and
        // ignored.
        if (mStates[state.GetName()] != null)
        {
            UnityEngine.Debug.LogError("{GameState.Register}重复注册游戏状态:" + state.GetName());
            return;
        }

        mStates.Add(state.GetName(), state);
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="name">状态名</param>
    public static void ChangeState(string name)
    {
        // Requesting the state that is already current does nothing, so Load is not run twice.
        if (mState != null && mState.GetName() == name)
        {
            return;
        }

        GameState state = (GameState)mStates[name];
        if (mStates[name] == null)
        {
            UnityEngine.Debug.LogError("{GameState.ChangeState}改变状态失败, 无此类型的游戏状态注册:" + name);
            return;
        }

        state.Load();

        if (ChangeStateFun != null)
        {
            ChangeStateFun(name);
        }
    }

    // 状态改变之前
    public delegate void OnSetState(GameState state);
    public static OnSetState SetStateFun;
    public static void SetState(GameState state)
    {
        if (mState != null)
        {
            mState.UnLoad();
        }
        // Cleanup runs after UnLoad so assets the old state let go of can be freed before the new
        // state becomes current.
        UnityEngine.Resources.UnloadUnusedAssets();
        //清除没有被引用的内存
        GC.Collect();
        mState = state;

        // MTA
        PlatformUtil.TrackEventWithLabel("EnterPage", mState.GetName());

        if (SetStateFun != null)
        {
            SetStateFun(state);
        }
    }

    /// <summary>
    /// 清除游戏状态信息
    /// </summary>
    public static void Clear()
    {
        // Unloads the current state and empties the registry; both callback lists are kept.
        if (mState != null)
        {
            mState.UnLoad();
            GameState.mState = null;
        }

        mStates.Clear();

    }

    // 状态改变之后
    public delegate void OnChangeState(string name);
    public static OnChangeState ChangeStateFun;

    /// <summary>
    /// The callbacks are multicast, so adding the same function twice makes it run twice.
    /// </summary>
    public static void RegisterSetStateFun(OnSetState func)
    {
        SetStateFun += func;
    }

    public static void UnRegiterSetStateFun(OnSetState func)
    {
        SetStateFun -= func;
    }

    public static void RegisterChangeStateFun(OnChangeState func)
    {
        ChangeStateFun += func;
    }

    public static void UnRegisterChangeStateFun(OnChangeState func)
    {
        ChangeStateFun -= func;
    }
}
