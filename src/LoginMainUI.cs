/*
 * Shows the main login panel: the chosen server, the saved account and its role, and buttons to
 * start the game, pick a server, and sign in, switch or clear the account. On enable it shows the
 * cached server list, or the fresh one if it is already in, and Update switches to the fresh list
 * once, when LoginGameState raises isRefreshServer. Choosing a server also points
 * Player.GameSession and Player.BillingSession at that server's hosts and ports.
 */
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using UnityEngine;

public class LoginMainUI : MonoBehaviour
{
    public GameObject UserInfoUI;
    public UILabel AccountLabel;
    public UILabel RoleLabel;
    public GameObject AccountEnterBtn;
    public GameObject StartGameBtn;
    public GameObject ServerListBtn;
    public UILabel ServerLabel;
    public GameObject SwitchAccountBtn;
    public GameObject ClearAccountBtn;
    public UILabel stateLabel;
    public UILabel EnterLabel;
    public UILabel VersionLabel;

    /// <summary>
    /// The server chosen by RefreshServer, where 0 means none. It is also part of the role key read
    /// in RefreshAccount.
    /// </summary>
    int mServerID;
    /// <summary>
    /// Set once the fresh list has been shown, so that Update shows it only once.
    /// </summary>
    bool mRefreshServer = false;

    void Start()
    {
        if (StartGameBtn != null)
        {
            UIEventListener.Get(StartGameBtn).onClick = OnStartGame;
        }
        if (ServerListBtn != null)
        {
            UIEventListener.Get(ServerListBtn).onClick = OnServerList;
        }
        if (AccountEnterBtn != null)
        {
            UIEventListener.Get(AccountEnterBtn).onClick = OnAccountEnter;
        }
        if (ClearAccountBtn != null)
        {
            UIEventListener.Get(ClearAccountBtn).onClick = OnClearAccount;
        }
        if (SwitchAccountBtn != null)
        {
            UIEventListener.Get(SwitchAccountBtn).onClick = OnSwitchAccount;
        }

        if (VersionLabel != null)
        {
            uint mainVersion = 1;
            uint minVersion = 0;
            uint resetVersion = 1;
            // Appends to the label's existing text, giving its prefix followed by 1.0.1.
            VersionLabel.text += mainVersion + "." + minVersion + "." + resetVersion;
        }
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

    public void RefreshAccount()
    {
        // A saved account shows its name and its role on the chosen server; else the account button shows.
        bool hasAccount = PlayerPrefs.HasKey("Account");
        if (UserInfoUI != null)
        {
            UserInfoUI.SetActive(hasAccount);
        }
        if (AccountEnterBtn != null)
        {
            AccountEnterBtn.SetActive(!hasAccount);
        }
        if (hasAccount)
        {
            string account = PlayerPrefs.GetString("Account");
            AccountLabel.text = account;
            // The role is keyed by the account name and server id joined together. For example,
            // account "bob" on server 7 reads key "bob7". The stored value is URL-escaped.
            RoleLabel.text = PlayerPrefs.HasKey(account + mServerID) ? WWW.UnEscapeURL(PlayerPrefs.GetString(account + mServerID)) : string.Empty;
        }
    }

    void RefreshServer(Dictionary<int, ServerInfo> serverInfos)
    {
        // Uses the saved SelectServer when the given list contains it; otherwise it takes the
        // highest id and saves that. Example: ids 3 and 7 with no saved choice give 7, and a saved
        // 5 that is missing from the list also falls back to 7. An empty list leaves 0 and shows
        // the ServerNone text.
        mServerID = 0;
        if (PlayerPrefs.HasKey("SelectServer"))
        {
            mServerID = PlayerPrefs.GetInt("SelectServer");
            if (!serverInfos.ContainsKey(mServerID))
            {
                mServerID = 0;
            }
        }
        if (mServerID <= 0)
        {
            foreach (var item in serverInfos)
            {
                if (item.Key > mServerID)
                    mServerID = item.Key;
            }
            if (mServerID > 0)
            {
                PlayerPrefs.SetInt("SelectServer", mServerID);
            }
        }
        if (serverInfos.ContainsKey(mServerID))
        {
            ServerInfo serverInfo = serverInfos[mServerID];
            Player.GameSession.Host = serverInfo.gameHost;
            Player.GameSession.Port = serverInfo.gamePort;
            Player.BillingSession.Host = serverInfo.billingHost;
            Player.BillingSession.Port = serverInfo.billingPort;
            ServerLabel.text = serverInfo.name;
        }
        else
        {
            ServerLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.ServerNone).mStrContent;
        }
        RefreshAccount();
    }
    
    void OnStartGame(GameObject obj)
    {
        // Only the fresh ServerInfos count here, so the button does nothing while only the cached
        // list is shown. Without a platform UID, it starts the platform login instead of sending.
        if (!LoginGameState.ServerInfos.ContainsKey(mServerID))
        {
            Debug.Log("服务器列表信息错误");
            return;
        }
        if (string.IsNullOrEmpty(Player.UID))
        {
            PlatformUtil.Login();
            return;
        }
        Player.SendMessage(new CBReqAuth()
        {
            LoginType = CBReqAuth.ReqType.XHCQRU_LOGIN,
            UID = System.Text.Encoding.UTF8.GetBytes(Player.UID),
            DeviceID = System.Text.Encoding.UTF8.GetBytes(Game.DeviceID)
        }, Player.BillingSession);

        // Stays disabled until LoginGameState.OnReset enables it again after a network retry.
        obj.collider.enabled = false;
        stateLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.NowEnterGame).mStrContent;

        //记录玩家选择服务器
        ActivityMgr.OnSelectServerId(LoginGameState.ServerInfos[mServerID].serverid);
    }
    
    void OnServerList(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.ServerListUI.SetActive(true);
    }
    
    void OnAccountEnter(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.LoginEnterUI.SetActive(true);
    }

    void OnClearAccount(GameObject obj)
    {
        // Asks for confirmation through GameTimeOutUI; the clearing itself happens in
        // OnClearAccountCallBack.
        if (PlayerPrefs.HasKey("Account"))
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GameTimeOutUI , OnTipUILoadCallBack , new object[] {3u});
        }
        else
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.DelPlayerDataEmpty));
        }
    }

    /// <summary>
    /// 清除玩家数据
    /// </summary>
    private void OnTipUILoadCallBack(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        GameTimeOutUI tipui = obj.GetComponent<GameTimeOutUI>();
        if (null == tipui)
        {
            return;
        }

        tipui.SetCallBack(OnClearAccountCallBack);
    }
    /// <summary>
    /// 清除玩家数据回调
    /// </summary>
    private void OnClearAccountCallBack()
    {
        // Deletes every PlayerPrefs key, including the cached server lines and SelectServer, then
        // reruns OnEnable so the server choice and the account view are rebuilt.
        PlayerPrefs.DeleteAll();
        OnEnable();
    }
    
    void OnSwitchAccount(GameObject obj)
    {
        OnAccountEnter(obj);
    }
}
