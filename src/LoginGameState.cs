/*
 * Runs the login game state. On load it resets the game, restores the server list cached in
 * PlayerPrefs, starts loading the login UI behind the curtain, and fetches a fresh server list
 * from a local ServerList.txt or over HTTP. The cached list lands in SaveServerInfos and the fresh
 * one in ServerInfos. isRefreshServer turns true once the fresh list is in, and the login panels
 * poll it to switch over. On unload the fresh list's raw lines are saved for the next load, the UI
 * is destroyed and the network retry handler is handed back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.IO;

/// <summary>
/// One server entry, filled by GetServerInfo from a line of eight space-separated fields.
/// </summary>
public class ServerInfo
{
    public enum ServerState
    {
        None = 0,
        Idle,
        Busy,
        Close,
    }

    public int id;
    public ServerState state;
    public string name;
    public string gameHost;
    public int gamePort;
    public string billingHost;
    public int billingPort;

    public int serverid;
}

public class LoginGameState : GameState
{
	/// <summary>
	/// Guards RefreshServerList, so a retry that arrives after UnLoad fetches nothing.
	/// </summary>
	bool isActive = false;
	string mName = "Login";
	static string mServerListPath = GameConfig.ApplicationDataPath + "/ServerList.txt";
	
	public static GameObject LoginUI = null;
	public static GameObject LoginMainUI = null;
	public static GameObject ServerListUI = null;
	public static GameObject LoginEnterUI = null;
	public static GameObject LoginScene = null;
	public static bool isRefreshServer = false;
	public static Dictionary<int, ServerInfo> ServerInfos = new Dictionary<int, ServerInfo>();
    public static Dictionary<int, ServerInfo> SaveServerInfos = new Dictionary<int, ServerInfo>();
	/// <summary>
	/// The raw server lines joined with '|', kept so that UnLoad can cache them in PlayerPrefs.
	/// </summary>
	static string ServerInfoLines = string.Empty;
	
	public override string GetName()
	{
		return mName;
	}

	public override void Load()
	{
        Game.Reset();
		ParseServerList();
		
        // Must be set before RefreshServerList below, which returns at once while the state is
        // inactive.
        isActive = true;
        if (Curtain.IsShow)
        {
            LoadCallback();
        }
        else
        {
            Curtain.ShowCurtain(LoadCallback);
        }
		
		isRefreshServer = false;
		RefreshServerList();
        ActivityMgr.RefreshInfo();
        if (PlatformUtil.onHide != null)
        {
            PlatformUtil.onHide();
        }

        // Replaced for as long as this state is loaded; UnLoad puts NetworkListener.OnReTry back.
        NetworkLogic.onReTry = OnReset;
	}

	public override void UnLoad()
	{
        NetworkLogic.onReTry = NetworkListener.OnReTry;
		if (LoginUI != null)
		{
			Object.DestroyObject(LoginUI);
			LoginUI = null;
		}
		if (LoginScene != null)
		{
			Object.DestroyObject(LoginScene);
			LoginScene = null;
		}
		isActive = false;
		// Only a freshly fetched list is cached and cleared, so the next Load fetches again.
		// Without one, the older cache in PlayerPrefs stays as it was.
		if (isRefreshServer)
		{
			PlayerPrefs.SetString("ServerInfoLines", WWW.EscapeURL(ServerInfoLines));
			ServerInfoLines = null;
			ServerInfos.Clear();
		} 
        SaveServerInfos.Clear();
	}

	void LoadCallback()
	{
		SetState(this);
		
		GameObject loader = new GameObject("LoginLoader");
		loader.AddComponent<LoginLoader>();
	}

	void ParseServerList()
	{
        // Rebuilds SaveServerInfos from the cached string: unescape it, split it on '|' and parse
        // each piece. The trailing '|' leaves an empty last piece, which GetServerInfo drops. A
        // repeated id makes Add throw.
        SaveServerInfos.Clear();
		if (PlayerPrefs.HasKey("ServerInfoLines"))
		{
			string[] serverInfoLines = WWW.UnEscapeURL(PlayerPrefs.GetString("ServerInfoLines")).Split(new char[] { '|' });
			foreach (var serverInfoLine in serverInfoLines)
			{
				ServerInfo newServerInfo = GetServerInfo(serverInfoLine);
				if (newServerInfo != null)
				{
					SaveServerInfos.Add(newServerInfo.id, newServerInfo);
				}
			}
		}
	}

    ServerInfo GetServerInfo(string serverInfoLine)
    {
        // Accepts a line only when splitting on single spaces gives exactly eight fields: id,
        // state, name, game host and port, billing host and port, and serverid. Example: "3 1
        // Alpha gh 9000 bh 9100 12" gives id 3 in state Idle. A name containing a space makes nine
        // fields, so that line is dropped. The numeric fields go through int.Parse, which throws
        // on non-numbers.
        string[] info = serverInfoLine.Split(new char[] { ' ' });
        if (info.Length == 8)
        {
            return new ServerInfo()
            {
                id = int.Parse(info[0]),
                state = (ServerInfo.ServerState)(int.Parse(info[1])),
                name = info[2],
                gameHost = info[3],
                gamePort = int.Parse(info[4]),
                billingHost = info[5],
                billingPort = int.Parse(info[6]),
                serverid = int.Parse(info[7])
            };
        }
        return null;
    }

	void RefreshServerList()
	{
		if (!isActive)
			return;
		
		// A local ServerList.txt is read synchronously and takes precedence over the download.
		if (File.Exists(mServerListPath))
		{
			StreamReader sr = new StreamReader(mServerListPath);
			while (!sr.EndOfStream)
			{
				string serverInfoLine = sr.ReadLine();
				ServerInfoLines += serverInfoLine + "|";
				ServerInfo newServerInfo = GetServerInfo(serverInfoLine);
				if (newServerInfo != null)
				{
					ServerInfos.Add(newServerInfo.id, newServerInfo);
				}
			}
			sr.Close();
			isRefreshServer = true;
		}
		else
		{
			HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(GameConfig.VersionURL + "ServerList.txt");
			// The request completes asynchronously, and ServerListCallback gets it back through
			// AsyncState.
			request.BeginGetResponse(ServerListCallback, request);
		}
	}
	
	/// <summary>
	/// Runs as the BeginGetResponse callback, off the main thread, so it only fills the static list
	/// and sets isRefreshServer for the panels' Update loops. A status other than 200 OK changes
	/// nothing. The old list is cleared only once a 200 response arrives.
	/// </summary>
	void ServerListCallback(System.IAsyncResult ar)
	{
		try
		{
			HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
			HttpWebResponse httpWebResponse = (HttpWebResponse)request.EndGetResponse(ar);
			if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
			{
				Stream ReceiveStream = httpWebResponse.GetResponseStream();
				StreamReader sr = new StreamReader(ReceiveStream);
				ServerInfos.Clear();
				ServerInfoLines = string.Empty;
				while (!sr.EndOfStream)
				{
					string serverInfoLine = sr.ReadLine();
					ServerInfoLines += serverInfoLine + "|";
					ServerInfo newServerInfo = GetServerInfo(serverInfoLine);
					if (newServerInfo != null)
					{
						ServerInfos.Add(newServerInfo.id, newServerInfo);
					}
				}
				sr.Close();
				ReceiveStream.Close();
				httpWebResponse.Close();
				isRefreshServer = true;
			}
		}
		catch (WebException ex)
		{
			// Only connection failures and timeouts retry, by calling RefreshServerList again.
			// Other web errors are logged and the list stays as it was.
			if (ex.Status != WebExceptionStatus.ConnectFailure && ex.Status != WebExceptionStatus.Timeout)
			{
                Debug.Log("ServerListCallback" + ex);
                return;
            }
			
			Debug.Log("{LoginGameState.ServerListCallback}连接失败");
			RefreshServerList();
		}
        catch (System.Exception e)
        {
            Debug.Log("ServerListCallback" + e);
        }
	}

    /// <summary>
    /// Installed as NetworkLogic.onReTry while this state is loaded. It picks the message by which
    /// session failed, makes the start button usable again, clears its status text, then resets the
    /// network logic.
    /// </summary>
    void OnReset(int count, Session session)
    {
        if (session == Player.BillingSession)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ServerStop).mStrContent);
        }
        else
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.GameServerTimeout).mStrContent);
        }
        LoginMainUI loginMainUI = LoginMainUI.GetComponent<LoginMainUI>();
        loginMainUI.StartGameBtn.collider.enabled = true;
        loginMainUI.stateLabel.text = string.Empty;
        NetworkLogic.Reset();
    }
}
