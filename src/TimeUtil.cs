/*
 * Keeps a millisecond clock read from Android's SystemClock.elapsedRealtime, plus the time elapsed
 * between successive updates.
 */
using UnityEngine;

public class TimeUtil
{
	private static long tickCount = 0;
	//安卓机子上开机流逝的毫秒数，断线重连后需要手动调用Init()
	public static long TickCount
	{
		get
		{
			return tickCount;
		}
	}

	private static long lastTickCount;

	private static long deltaTime;
	public static long DeltaTime
	{
		get
		{
			return deltaTime;
		}
	}
	
	//开机/重连后需要调用
	public static void Init()
	{
		AndroidJavaClass SystemClass = new AndroidJavaClass ("android.os.SystemClock");
		tickCount = SystemClass.CallStatic<long> ("elapsedRealtime");
		lastTickCount = tickCount;
	}
	
	//Update需要每帧同步调用，可更新两个全局时间变量：安卓机子上开机流逝的毫秒数&&上一帧流逝的毫秒数，在游戏运行中，任何时间获取TickCount的值来用
	public static void Update()
	{
		AndroidJavaClass SystemClass = new AndroidJavaClass ("android.os.SystemClock");
		tickCount = SystemClass.CallStatic<long> ("elapsedRealtime");
		
		// Delta is measured from the last Init or Update: Init at 5000 then Update at 5016 gives
		// 16. Without Init, the first delta is the whole reading, because lastTickCount starts at
		// 0.
		deltaTime = tickCount - lastTickCount;
		lastTickCount = tickCount;
	}
}
