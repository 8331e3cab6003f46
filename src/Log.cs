/*
 * Writes every Unity log message to a Game.log file that is deleted at startup, adding the stack
 * trace for all but plain logs, and queues the non-plain messages for reporting. The callback is
 * registered as threaded, which is why the queue is synchronized. TalkingData takes one queued
 * message per call and reports each distinct text only once: as a tracked event and, outside the
 * editor, as an uploaded error report.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 日志系统
/// </summary>
public class Log : MonoBehaviour
{
    string mPath;

    public delegate void OnDebugLog(object message);
    /// <summary>
    /// Info starts as a no-op and becomes Debug.Log only in the editor, so Info calls print nothing
    /// on devices.
    /// </summary>
    public static OnDebugLog Info = new OnDebugLog(DebugLogEmpty);
	
    private static HashSet<string> mFilter = new HashSet<string>();
    private static Queue EventQueue = Queue.Synchronized(new Queue());

    /// <summary>
    /// Awake()
    /// </summary>
    void Awake()
    {
        if(Application.isEditor)
        {
            Info = Debug.Log;
        }

        mPath = GameConfig.ApplicationDataPath + "/Game.log";
        // 调试Mobile时\每次都删除log比较方便
        if (File.Exists(mPath))
        {
            File.Delete(mPath);
        }
        Application.RegisterLogCallbackThreaded(new Application.LogCallback(LogCallback));
    }
	
	private static void DebugLogEmpty(object message)
	{
	}

    /// <summary>
    /// 日志回调接口
    /// </summary>
    void LogCallback(string logString, string stackTrace, LogType type)
    {
        string log = "[Type]" + type.ToString() + " [Log]" + logString + (type == LogType.Log ? string.Empty : " [Stack]" + stackTrace);
        try
        {
            // The file is opened and closed for each message, and write failures are ignored so
            // the callback never throws.
            StreamWriter sw = File.AppendText(mPath);
            if (sw != null)
            {
                sw.WriteLine(System.DateTime.Now.TimeOfDay + " " + log);
                sw.Flush();
                sw.Close();
            }
        }
        catch
        {
        }

        if (type != LogType.Log)
        {
            EventQueue.Enqueue(log);
        }
    }
	
	public static void TalkingData()
	{
		if( EventQueue.Count > 0 )
		{
			string s = (string)EventQueue.Dequeue();
			if( !mFilter.Contains(s) )
			{
				mFilter.Add(s);
				PlatformUtil.TrackEventWithLabel("Log", s);
                if (!Application.isEditor)
                {
                    ErrorReport.Upload(ErrorReport.MakeFtpPath("ftp://203.0.113.10/", DateTime.Now), "<FTP_USER>", "<FTP_PASSWORD>", s);
                }
			}
		}
	}
}
