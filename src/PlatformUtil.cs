/*
 * Bridges game code to a native platform layer through static delegates. Start initialises
 * Platform with this object and binds each delegate to the matching Platform method. The static
 * wrappers call a delegate only when it is bound, so calls made before Start do nothing. The
 * private callbacks parse space-separated result strings whose first word is 0 on success.
 */
using UnityEngine;
using System.Text;

public class PlatformUtil : MonoBehaviour 
{
    public delegate void OnLogin();
    public delegate void OnPay(string serverId, string serverName, string roleId, string roleName, string feePointId,string title, string callBackInfo);
    public delegate void OnShare(string title, string content, string description, string url, string image);
    public delegate void OnTrack(string id,string msg);
    public delegate void OnSetPush(string alias, string tags);
    public delegate void OnOpen(bool isExistUsr);
    public delegate void OnShow(int x, int y);
    public delegate void OnHide();
    public delegate void OnTrackEvent(string eventID, string eventValue);
    public delegate void OnTrackRevenue(string eventID, float payValue, string refID);

    public delegate void OnPause(bool mode);
    public delegate void OnQuit();
    public static OnLogin onLogin;
    public static OnPay onPay;
    public static OnShare onShare;
    public static OnTrack onTrack;
    public static OnSetPush onSetPush;
    public static OnPause onPause;
    public static OnQuit onQuit;
    public static OnShow onShow;
    public static OnHide onHide;
    public static OnOpen onOpen;
	
	public static OnTrackEvent onTrackEvent;
	public static OnTrackRevenue onTrackRevenue;

    void Start()
    {
        // Platform receives this game object before the delegates are bound, and the wrappers stay
        // no-ops until this Start has run.
        Platform.Init(gameObject);

        onLogin = new OnLogin(Platform.Login);
        onPay = new OnPay(Platform.Pay);
        onShare = new OnShare(Platform.Share);
        onTrack = new OnTrack(Platform.TrackEventWithLabel);
        onSetPush = new OnSetPush(Platform.SetAliasAndTags);
        onPause = new OnPause(Platform.OnApplicationPause);
        onQuit = new OnQuit(Platform.OnApplicationQuit);
        onShow = new OnShow(Platform.Show);
        onHide = new OnHide(Platform.Hide);
        onOpen = new OnOpen(Platform.Open);
		
		onTrackEvent = new OnTrackEvent(Platform.TrackEvent);
		onTrackRevenue = new OnTrackRevenue(Platform.TrackRevenue);
    }

    /// <summary>
    /// Unity's pause and quit events are forwarded to the platform through onPause and onQuit.
    /// </summary>
    void OnApplicationPause(bool mode)
    {
        if (onPause != null)
        {
            onPause(mode);
        }
    }

    void OnApplicationQuit()
    {
        if (onQuit != null)
        {
            onQuit();
        }
    }

    static public void Login()
    {
        if (onLogin != null)
        {
            onLogin();
        }
    }
    static public void Pay(string serverId, string serverName, string roleId, string roleName, string feePointId, string title, string callBackInfo)
    {
        if (onPay != null)
        {
            onPay(serverId, serverName, roleId, roleName, feePointId, title, callBackInfo);
        }
    }
    static public void Share(string title, string content, string description, string url, string image)
    {
        if (onShare != null)
        {
            onShare(title, content, description, url, image);
        }
    }

    /// <summary>
    /// GameState and Log use this for page entries and log events.
    /// </summary>
    static public void TrackEventWithLabel(string id,string msg)
    {
        if (onTrack != null)
        {
            onTrack(id, msg);
        }
    }
	
	static public void TrackEvent(string eventID, string eventValue)
	{
        if (onTrackEvent != null)
        {
            onTrackEvent(eventID, eventValue);
        }
	}
	
	static public void TrackRevenue(string eventID, float payValue, string refID)
	{
        if (onTrackRevenue != null)
        {
            onTrackRevenue(eventID, payValue, refID);
        }
	}

    static public void SetAliasAndTags(string alias, string tags)
    {
        if (onSetPush != null)
        {
            onSetPush(alias, tags);
        }
    }

    static public void Open(bool isExistUsr)
    {
        if (onOpen != null)
        {
            onOpen(isExistUsr);
        }
    }

    private void LoginCallback(string data)
    {
        // Expects "code uid". A word count other than two is logged but parsing continues, and
        // code 0 stores the second word as Player.UID.
        string[] words = data.Split(' ');
        if (words.Length != 2)
        {
            Debug.LogError("LoginCallback " + words.Length);
        }
        if (words[0] == "0")
        {
            Debug.Log("LoginCallback " + words[1]);
            Player.UID = words[1];
            if (onShow != null)
            {
                // onShow gets x 0 and y at 70 percent of screen height; on a 1280-pixel-high
                // screen, y is 896.
                onShow(0, (int)(Screen.height * 0.7));
            }
        }
    }

    private void PayCallback(string data)
    {
        // Everything after the first space is the purchase data. For "0 abc def" the payload is
        // "abc def", sent as UTF-8 in a Type 1 message; the three-word count is logged as an error
        // but the payment still goes through.
        string[] words = data.Split(' ');
        if (words.Length != 2)
        {
            Debug.LogError("PayCallback " + words.Length);
        }
        if (words[0] == "0")
        {
            // 内购成功
            Debug.Log("PayCallback " + data.Substring(data.IndexOf(" ") + 1));

            Player.SendMessage(new CGPaySucceed() { Type = 1, IAPData = Encoding.UTF8.GetBytes(data.Substring(data.IndexOf(" ") + 1)) });
            EventMgr.FireEvent(EventEnum.OnCashPaySucess, true);
        }
        else
        {
            // 内购失败
            Debug.Log("PayCallback Error " + data);
            // Any code other than 0 sends Type 0 with no data and fires the pay event with false.
            Player.SendMessage(new CGPaySucceed() { Type = 0 });
            EventMgr.FireEvent(EventEnum.OnCashPaySucess, false);
        }
    }

    private void ShareCallback(string data)
    {
        string[] words = data.Split(' ');
        if (words.Length != 2)
        {
            Debug.LogError("ShareCallback");
        }
        // Code 0 grants the share reward; any other code shows the share-failure string from the
        // string table.
        if (words[0] == "0")
        {
            FightShareMainUI.RewardToPlayer();
        }
        else
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ShareFaile).mStrContent);
        }
    }
	
	private void takeConversionData( string json )
	{
		// Only logs the received JSON.
		Debug.Log( "AppsFlyer conversion data: " + json );
	}
}
