// Stand-in for the platform sign-in SDK (global class Platform): a guest account kept in the data folder; pay answers "not done", a share (posted nowhere) "done".
using System;
using System.IO;
using UnityEngine;

public static class Platform
{
    static GameObject mReceiver;

    /// <summary>The SDK answers by SendMessage to this object (PlatformUtil's LoginCallback, PayCallback, ShareCallback).</summary>
    public static void Init(GameObject receiver)
    {
        mReceiver = receiver;
    }

    /// <summary>Signs the device's account in: "0 &lt;user id&gt;". The id is made once and kept in the data folder, so the same account comes back.</summary>
    public static void Login()
    {
        string file = Path.Combine(Application.persistentDataPath, "PlatformAccount.txt");
        string uid = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
        if (uid.Length == 0)
        {
            uid = "guest" + Guid.NewGuid().ToString("N").Substring(0, 12);
            File.WriteAllText(file, uid);
        }
        Answer("LoginCallback", "0 " + uid);
    }

    /// <summary>No payment is made: the answer is "not paid".</summary>
    public static void Pay(string serverId, string serverName, string roleId, string roleName, string feePointId, string title, string callBackInfo)
    {
        Answer("PayCallback", "1 unpaid");
    }

    public static void Share(string title, string content, string description, string url, string image)
    {
        Answer("ShareCallback", "0 shared");
    }

    public static void TrackEventWithLabel(string id, string msg) { }
    public static void TrackEvent(string eventID, string eventValue) { }
    public static void TrackRevenue(string eventID, float payValue, string refID) { }
    public static void SetAliasAndTags(string alias, string tags) { }
    public static void OnApplicationPause(bool mode) { }
    public static void OnApplicationQuit() { }
    public static void Show(int x, int y) { }
    public static void Hide() { }
    public static void Open(bool isExistUsr) { }

    static void Answer(string method, string data)
    {
        if (mReceiver != null)
        {
            mReceiver.SendMessage(method, data, SendMessageOptions.DontRequireReceiver);
        }
    }
}
