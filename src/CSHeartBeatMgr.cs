/*
 * Sends CGHeartbeat messages to the server at an interval chosen by the current HeartTime
 * strategy, looked up by name in a registry that Init fills. Update is a static method the caller
 * must invoke repeatedly. It sends only while the session is Idle and the active interval is
 * positive, so the Null strategy (-1) turns heartbeats off. Reset subscribes to UI-root readiness,
 * which selects Normal in the Home, Navigate or Mining states, and SetGameState drops back to Null
 * for any state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSHeartBeatMgr : MonoBehaviour
{
    private static Dictionary<string, HeartTime> mTypeDic = new Dictionary<string, HeartTime>();
    private static HeartTime mCur = new NullHeartTime();
    /// <summary>
    /// TickCount at the last heartbeat; it starts at 0, so the first check compares TickCount
    /// against the scaled interval alone.
    /// </summary>
    private static ulong mStartTime = 0;

    public static void Init()
    {
        RegisterType(new NullHeartTime());
        RegisterType(new NormalHeartTime());
        RegisterType(new ChatHeartTime());
    }

    public static void Reset()
    {
        EventMgr.RegisterEvent(EventEnum.OnUIRootIsReady, OnRootIsReady);
    }

    public static void OnRootIsReady(EventArgEx arg)
    {
        string CurState = GameState.Current.GetName();
        if (CurState != "Home" && CurState != "Navigate" && CurState != "Mining")
        {
            return;
        }
        SetType("Normal");
    }

    public static void SetGameState(GameState state)
    {
        SetType("Null");
    }

    public static void Update()
    {
        if (mCur.GetHearInterval() <= 0)
        {
            return;
        }
        if (Player.GameSession.State != SessionState.Idle)
        {
            return;
        }
        // The interval is multiplied by 1000 and compared with TickCount; with Normal (10) a
        // heartbeat goes out once more than 10000 ticks have passed since mStartTime.
        if ((ulong)((long)mStartTime + mCur.GetHearInterval() * 1000L) < (ulong)TimeUtil.TickCount)
        {
            mStartTime = (ulong)TimeUtil.TickCount;
            if (Player.GameSession != null)
            {
                SendHeartToSvr();
            }
        }
    }

    public static void SetType(string strType)
    {
        // An unregistered name is only logged here; the indexer below then throws
        // KeyNotFoundException and mCur keeps its old value.
        if (!mTypeDic.ContainsKey(strType))
        {
            Debug.LogError("CSHeartBeatMgr : Type not register = " + strType);
        }
        mCur = mTypeDic[strType];
    }

    private static void RegisterType(HeartTime arg)
    {
        // Dictionary.Add throws on a duplicate name, so Init can succeed only once per run because
        // the registry is static.
        mTypeDic.Add(arg.GetName(), arg);
    }

    private static void SendHeartToSvr()
    {
        CGHeartbeat msg = new CGHeartbeat();
        Player.SendMessage(msg);
    }
}

public abstract class HeartTime
{
    public abstract int GetHearInterval();
    public abstract string GetName();
}

public class NullHeartTime : HeartTime
{
    public override int GetHearInterval()
    {
        return -1;
    }

    public override string GetName()
    {
        return "Null";
    }
}

public class NormalHeartTime : HeartTime
{
    public override int GetHearInterval()
    {
        return 10;
    }

    public override string GetName()
    {
        return "Normal";
    }
}

public class ChatHeartTime : HeartTime
{
    public override int GetHearInterval()
    {
        return 3;
    }

    public override string GetName()
    {
        return "Chat";
    }
}
