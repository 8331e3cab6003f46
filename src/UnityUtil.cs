/*
 * Reads the device model and device ID through an Android Java plugin class, returning "unknown"
 * and "0" in the macOS and Windows editors.
 */
using UnityEngine;

public class UnityUtil {

	public static string GetModel()
	{
		// Every platform other than these two editors takes the Java path, so the Android plugin
		// class has to be present there.
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) 
		{			
			AndroidJavaClass jc = new AndroidJavaClass("com.torrilin.unity.UnityUtil");
			return 	jc.CallStatic<string>("GetModel");			
		}
		else 
		{
			return "unknown";
		}
	}

	public static string GetDeviceID()
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) 
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.torrilin.unity.UnityUtil");
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			//将U3D获得的activity 传递到插件
			AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			return 	jc.CallStatic<string>("GetDeviceID", currentActivity);			
		}
		else 
			return "0";
	}


}
