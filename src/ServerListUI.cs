/*
 * Shows the server list with one row per server and lets the player pick one. Each refresh
 * discards the previous rows by destroying their container, clones ServerInfosPlane anew, then
 * clones the ServerInfoUI template for each server. Like LoginMainUI, it shows the cached list on
 * enable and switches once to the fresh list when it arrives. Picking a row saves SelectServer,
 * points both sessions at that server and returns to the main panel.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ServerListUI : MonoBehaviour
{
    public GameObject BackBtn;
    public GameObject ServerInfosPlane;
    public GameObject ServerInfoUI;

    public UIScrollBar mBar;
    private GameObject ServerInfos;
    bool mRefreshServer = false;

    List<GameObject> mObjList = new List<GameObject>();
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(BackBtn).onClick = OnBack;
	}

    void OnEnable()
    {
        if (LoginGameState.isRefreshServer)
        {
            RefreshServer(LoginGameState.ServerInfos);
            mRefreshServer = true;
        }
        else
        {
            RefreshServer(LoginGameState.SaveServerInfos);
        }
    }

    void Update()
    {
        if (!mRefreshServer && LoginGameState.isRefreshServer)
        {
            RefreshServer(LoginGameState.ServerInfos);
            mRefreshServer = true;
        }
    }

    void OnBack(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.LoginMainUI.SetActive(true);
    }

    //列表中的每个大区
    void RefreshServer(Dictionary<int, ServerInfo> serverInfos)
    {
        // Rows are rebuilt from scratch, and destroying the old container removes all the old rows
        // with it.
        mObjList.Clear();
        if (ServerInfos != null)
        {
            Destroy(ServerInfos);
        }
        ServerInfos = NGUITools.AddChild(gameObject, ServerInfosPlane);
        ServerInfos.SetActive(true);
        ServerInfos.transform.localPosition = ServerInfosPlane.transform.localPosition;
        ServerInfos.transform.localRotation = ServerInfosPlane.transform.localRotation;
        ServerInfos.transform.localScale = ServerInfosPlane.transform.localScale;
        mBar = ServerInfos.GetComponent<UIScrollBar>();
        foreach (var item in serverInfos)
        {
            GameObject obj = NGUITools.AddChild(ServerInfos, this.ServerInfoUI);
            obj.SetActive(true);
            ServerInfoUI serverInfoUI = obj.GetComponent<ServerInfoUI>();
            serverInfoUI.ServerName.text = item.Value.name;
            // The state's number picks which indicator to show, so ServerStates needs an entry for
            // each state from None (0) to Close (3).
            serverInfoUI.ServerStates[(int)item.Value.state].SetActive(true);
            serverInfoUI.ServerID = item.Value.id;
            serverInfoUI.gameHost = item.Value.gameHost;
            serverInfoUI.gamePort = item.Value.gamePort;
            serverInfoUI.billingHost = item.Value.billingHost;
            serverInfoUI.billingPort = item.Value.billingPort;
            // Marks servers where the saved account has a role, using the same account-plus-id key
            // as LoginMainUI.
            if (PlayerPrefs.HasKey(PlayerPrefs.GetString("Account") + serverInfoUI.ServerID))
            {
                serverInfoUI.ServerRole.SetActive(true);
            }
            UIEventListener.Get(obj).onClick = OnSelectServer;

            mObjList.Add(obj);
        }
    }

    void OnSelectServer(GameObject obj)
    {
        ServerInfoUI serverInfoUI = obj.GetComponent<ServerInfoUI>();
        // This saved choice is what LoginMainUI.RefreshServer reads when the main panel is enabled
        // again just below.
        PlayerPrefs.SetInt("SelectServer", serverInfoUI.ServerID);
        Player.GameSession.Host = serverInfoUI.gameHost;
        Player.GameSession.Port = serverInfoUI.gamePort;
        Player.BillingSession.Host = serverInfoUI.billingHost;
        Player.BillingSession.Port = serverInfoUI.billingPort;

        gameObject.SetActive(false);
        LoginGameState.LoginMainUI.SetActive(true);
    }
}
