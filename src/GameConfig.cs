/*
 * Holds app-wide constants and static settings: version code, app name, data path, remote file
 * names and base addresses, platform tags, service keys and error-upload settings.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;


public class GameConfig
{
    //游戏主模块版本
	public const UInt32 VersionCode = 10001;
    public const string AppName = "Stars";
    public static string ApplicationDataPath = Application.persistentDataPath;
    public static string URL = "http://203.0.113.10/Stars/Android/Publisher/";
	/// <summary>
	/// Built once from URL and VersionCode when the class is first used, so later changes to URL
	/// are not reflected here; VersionCode 10001 yields URL followed by "10001/".
	/// </summary>
	public static string VersionURL = URL + VersionCode +"/";
    // resource check
    public const string CheckVersion = "CheckVersion.txt";
    // iniService server list url

    public const string URLServerList = "ServerList.txt";

    public const string URLServerNoticeList = "ServerNoticeList.txt";
    public const string URLServerCloseNotice = "ServerCloseNotice.txt";
	// platform
	public const string Platform = "xhcqru";
    public const string TalkingDataKey = "<TALKINGDATA_APP_KEY>";
	
	public const string WChatID = "<WECHAT_APP_ID>";
    public const string DownloadURL = "";

    #region 错误上传
    public const string ErrUploadUri = "ftp://203.0.113.20/";
    public const string ErrUpUsrID = "<ERR_UPLOAD_USER>";
    public const string ErrUpPsw = "<ERR_UPLOAD_PASSWORD>";
    #endregion
}
