/*
 * Builds unique file names for error reports and sends report text with the given credentials,
 * fire-and-forget. Any exception raised while starting the upload is swallowed.
 */
using System;
using System.Net;

/// <summary>
/// 错误报告系统
/// </summary>
public class ErrorReport
{
    public static DataFunction mGetData = null;
    public delegate uint DataFunction();
    public static uint DataID = 0;

    static uint uSameTimeCounter = 0;
    static DateTime mLastTime;

    public static void Upload(string ftpPath, string usr, string pwd, string data)
    {
        try
        {
            WebClient wc = new WebClient();
            wc.Credentials = new NetworkCredential(usr, pwd);
            Uri fileUri = new Uri(ftpPath);
            wc.UploadStringAsync(fileUri, data);
        }
        catch(Exception)
        {
            
        }
    }

    public static string MakeFtpPath(string ftpPath, DateTime curTime)
    {
        // 记录下时间
        if ( TimeDuplicated(mLastTime, curTime) )
        {
            // 同一时间，自增！
            uSameTimeCounter += 1;
        }
        else
        {
            uSameTimeCounter = 0;
        }
        string dataID = string.Empty;

        if (mGetData != null)
        {
           dataID = mGetData().ToString();
        }
        // The name is the optional id, the millisecond, a counter that rises while calls share the
        // same timestamp to the millisecond, and DataID. For example, id 42 at 350 ms on the
        // second call in that millisecond with DataID 0 gives "42_350_1_0.txt".
        string path = ftpPath + dataID + "_" + curTime.Millisecond.ToString() + "_" + uSameTimeCounter + "_" + DataID + ".txt";
        mLastTime = curTime;
        return path;
    }

    static bool TimeDuplicated(DateTime t1, DateTime t2)
    {
        if (t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day &&
	        t1.Hour == t2.Hour && t1.Minute == t2.Minute && t1.Second == t2.Second &&
	        t1.Millisecond == t2.Millisecond)
        {
	        return true;
        }
        return false;
    }
}
