/*
 * Runs queued Sessions one at a time on a background thread, with retry and timeout control driven
 * from the caller's per-frame updates. Execute enqueues, and the worker thread dequeues into
 * mSession and calls Once, which repeats Connect, Send, Recv, Close up to Session.TryCount
 * attempts. Process, called with elapsed time, dispatches received messages once the session is
 * Complete. When attempts run out, it raises onReTry once and waits for ReTry. When
 * Session.TimeOuts is reached first, it closes the session and raises onTimeOut. Both threads
 * share mSession, mCurTry and mTryState. Init must run before Execute, and Clear ends the worker
 * loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class NetworkLogic
{
    /// <summary>
    /// 超时处理
    /// </summary>
    public delegate void OnTimeOut();
    /// <summary>
    /// Raised from Process, so handlers run on the thread that calls Process, not on the worker.
    /// </summary>
    public static OnTimeOut onTimeOut = null;
    /// <summary>
    /// 重试处理
    /// </summary>
    public delegate void OnReTry(int count, Session session);
    public static OnReTry onReTry = null;

    /// <summary>
    /// 重试计数
    /// </summary>
    static int mReTryCount = 0;
    /// <summary>
    /// 处理时间
    /// </summary>
    static long mProcessTime = 0;

    /// <summary>
    /// Makes the timeout branch fire only once; only Init sets it back to false.
    /// </summary>
    static bool mTimeOut = false;
    /// <summary>
    /// Volatile because the worker thread writes it in Once while Process reads it on the calling
    /// thread.
    /// </summary>
    static volatile int mCurTry = 0;
    static bool mReTry = false;
    /// <summary>
    /// Set by ReTry on the calling thread and consumed by the worker to rerun Once on the same
    /// session.
    /// </summary>
    static bool mTryState = false;

    static bool mIsInit = false;

    static Session mSession = null;
    static Queue mSessionQueue = null;
    static Thread mNetThread = null;
    //一次处理
    static void Once()
    {
        try
        {
            if (mSession != null)
            {
                // Each step below re-checks State because Connect, Send or Recv may move it away
                // from Processing on failure.
                mSession.State = SessionState.Processing;
                mCurTry = 0;
                while (mSession.State == SessionState.Processing && mCurTry < Session.TryCount)
                {
                    if (mSession.State == SessionState.Processing)
                    {
                        mSession.Connect();
                    }
                    if (mSession.State == SessionState.Processing)
                    {
                        mSession.Send();
                    }
                    if (mSession.State == SessionState.Processing)
                    {
                        mSession.Recv();
                    }
                    // The connection is closed after every attempt, whether or not it succeeded.
                    mSession.Close();
                    // A timeout ends the loop at once without counting the attempt.
                    if (mSession.State == SessionState.ProcessTimeOut)
                    {
                        break;
                    }
                    // Still Processing here means all three steps succeeded, so the queued send is
                    // dropped and the result handed to Process.
                    if (mSession.State == SessionState.Processing)
                    {
                        mSession.DequeueSendMessage();
                        mSession.State = SessionState.Complete;
                        break;
                    }
                    else
                    {
                        // With TryCount 3, failures leave mCurTry at 1 and 2, then 3, which ends
                        // the loop and lets Process see the attempts as exhausted.
                        mCurTry++;
                        if (mCurTry < Session.TryCount)
                        {
                            mSession.State = SessionState.Processing;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("{NetworkLogic.Once}" + ex);
        }
    }

    public static long ProcessTime
    {
        get { return mProcessTime; }
    }

    /// <summary>
    /// 初始化网络管理线程
    /// </summary>
    public static void Init()
    {
		// Repeated calls are ignored until Clear resets mIsInit.
		if(mIsInit == true)
			return;
		Debug.Log("网络逻辑初始化");
			
        mProcessTime = 0;
        mTimeOut = false;
        mCurTry = 0;
        mReTry = false;
        mIsInit = true;
        if (mNetThread != null)
        {
            // Waits for a previous worker, which only exits after Clear has nulled the queue.
            mNetThread.Join();
        }

        // Synchronized because Execute enqueues from the caller's thread while the worker
        // dequeues.
        mSessionQueue = Queue.Synchronized(new Queue());
        mNetThread = new Thread(NetWorkThread);
        mNetThread.Name = "NetWorkThread";
        mNetThread.Start();
    }

    /// <summary>
    /// 执行消息回话
    /// </summary>
    /// <param name="s"></param>
    public static void Execute(Session s)
    {
        // Sessions are silently dropped before Init or after Clear.
        if (mSessionQueue != null)
            mSessionQueue.Enqueue(s);
    }

    /// <summary>
    /// 网络线程
    /// </summary>
    static void NetWorkThread()
    {
		Debug.Log("网络线程启动");
        while (mSessionQueue != null)
        {
            // A new session is taken only after Process or Reset has set mSession back to null.
            if (mSession == null)
            {
                if (mSessionQueue.Count > 0)
                {
                    mSession = (Session)mSessionQueue.Dequeue();
                    Once();
                }
            }
            else
            {
                if (mTryState == true)
                {
                    mTryState = false;
                    Once();
                }
            }
            // Polls every 10 ms instead of blocking on the queue.
            Thread.Sleep(10);
        }
        mSession = null;
		Debug.Log("网络线程退出");
    }

    public static void Process(long deltaTime)
    {
        if (mSession != null)
        {
            if (mSession.State == SessionState.Complete)
            {
                Message msg = null;
                // Drains every received message before the slot is freed for the next queued
                // session.
                while ((msg = mSession.GetMessage()) != null)
                {
                    msg.ProcessMessage(mSession);
                }
                mSession.State = SessionState.Idle;
                mSession = null;
                mProcessTime = 0;
                mReTryCount = 0;
            }
            else
            {
                // The timeout clock stops advancing while waiting for ReTry, because this branch
                // is checked first.
                if (mCurTry >= Session.TryCount)
                {
                    if (mReTry == false)
                    {
                        mReTryCount++;
                        mProcessTime = 0;
                        mReTry = true;
                        if (onReTry != null)
                        {
                            onReTry(mReTryCount, mSession);
                        }
                    }
                }
                else if (mProcessTime >= Session.TimeOuts)
                {
                    if (mTimeOut == false)
                    {
                        mTimeOut = true;
                        // Closing from this thread can change the session's state while the worker
                        // is mid-attempt.
                        mSession.ActiveOff = true;
                        mSession.Close();
                        if (onTimeOut != null)
                        {
                            onTimeOut();
                        }
                    }
                }
                else
                {
                    mProcessTime += deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// 再次重试
    /// </summary>
    public static void ReTry()
    {
        if (mReTry == false)
            return;
        mTryState = true;
        mReTry = false;
        // Zeroing here makes Process leave the exhausted branch at once, before the worker reruns
        // Once.
        mCurTry = 0;
    }

    /// <summary>
    /// 清除
    /// </summary>
    public static void Clear()
    {
        if (mSessionQueue != null)
        {
            mSessionQueue.Clear();
            // A null queue ends the worker's while loop.
            mSessionQueue = null;
        }
        mIsInit = false;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public static void Reset()
    {
        // Freeing mSession lets the worker pick up the next queued session.
        if (mSession != null)
        {
            mSession.Reset();
            mSession.Close();
            mSession = null;
            mProcessTime = 0;
            mReTry = false;
            mReTryCount = 0;
        }
    }
}
