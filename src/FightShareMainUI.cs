/*
 * Share dialog: two buttons capture and share through PlatformUtil.Share, using a description
 * passed in as the UI's first argument, and the other buttons close the dialog. RewardToPlayer is
 * a static hook that grants a one-time first-share token reward and a once-per-day money reward
 * scaled by player level. It then shows what was granted and reports the share to the server.
 */
using UnityEngine;

public class FightShareMainUI : MonoBehaviour {
    public GameObject WeiXinRoot;
    public GameObject GameShareRoot;
    public GameObject FriendsShareBtn;
    public GameObject OneFriendShareBtn;
    public GameObject WorldShareBtn;
    public GameObject GuildShareBtn;
    public GameObject ColseBtn;

    private string mStrDesc = string.Empty;

    void Start () 
    {
        UIEventListener.Get(FriendsShareBtn).onClick = FriendsShareBtnClick;
        UIEventListener.Get(OneFriendShareBtn).onClick = FriendsShareBtnClick;
        UIEventListener.Get(WorldShareBtn).onClick = GameFightShareClick;
        UIEventListener.Get(GuildShareBtn).onClick = GameFightShareClick;
        UIEventListener.Get(ColseBtn).onClick = OnColseBtnClick;

        mStrDesc = UIMgr.GetInstence().GetUIArg<string>(PathConfig.ShareUIPath, 0);

    }

    /// <summary>
    /// Both share buttons run the same capture-and-share and differ only in the label sent to event
    /// tracking.
    /// </summary>
    void FriendsShareBtnClick(GameObject go)
    {
        if(FriendsShareBtn == go)
        {
            PlatformUtil.TrackEventWithLabel("Weixin", "Friends");
            SendCaptureScreen();
        }else if(OneFriendShareBtn == go)
        {
            PlatformUtil.TrackEventWithLabel("Weixin", "Message");
            SendCaptureScreen();
        }
    }

    void GameFightShareClick(GameObject go)
    {
        if(WorldShareBtn == go)
        {
        }else if(GuildShareBtn == go)
        {
        }

        UIMgr.GetInstence().HideUI(PathConfig.ShareUIPath);
    }

    void OnColseBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ShareUIPath);
    }

    void SendCaptureScreen()
    {
        // Sends the description read in Start along with the captured screen image stored under
        // the application data path.
        PlatformUtil.Share("title", mStrDesc, "test description", "https://play.google.com/store/apps/details?id=com.example.game", GameConfig.ApplicationDataPath + PathConfig.CapturePath);
    }

    public static void RewardToPlayer()
    {
        CostAndGetTipDataList itemList = new CostAndGetTipDataList();
        itemList.Clear();
        uint iIronNum = 0;
        uint viprankNum = 0;
        // Reads a player parameter bit field; any value other than 1 means the first-share reward
        // has not been granted.
        int iFirst = Player.PlayerBase.GetPlayerParam(GameMD.MD_SHARE_FIRST_AWARD.mIndex, GameMD.MD_SHARE_FIRST_AWARD.mStart, GameMD.MD_SHARE_FIRST_AWARD.mLen);
        if (iFirst != 1)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_SHARE_FIRST_AWARD.mIndex, GameMD.MD_SHARE_FIRST_AWARD.mStart, GameMD.MD_SHARE_FIRST_AWARD.mLen, 1);
            viprankNum = GameConfigField.GetValue(GameConfigKeys.GameFirstShare);
            Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, viprankNum);
            itemList.AddMoney(CurrencyType.TOKEN, viprankNum);
        }

        // Holds the day number of the last daily reward, and a day number different from today's
        // grants it again.
        int iTime = Player.PlayerBase.GetPlayerParam(GameMD.MD_SHARE_EVERY_DAY_AEWRD.mIndex, GameMD.MD_SHARE_EVERY_DAY_AEWRD.mStart, GameMD.MD_SHARE_EVERY_DAY_AEWRD.mLen);
        int iCurTime = GameTool.GetDayCount(Player.GetCurServerTime());
        if (iTime != iCurTime)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_SHARE_EVERY_DAY_AEWRD.mIndex, GameMD.MD_SHARE_EVERY_DAY_AEWRD.mStart, GameMD.MD_SHARE_EVERY_DAY_AEWRD.mLen, (uint)iCurTime);
            iIronNum = GameConfigField.GetValue(GameConfigKeys.GameEyeryDayShare);
            // Daily money scales with level: level 30 with a configured 100 yields 3000.
            iIronNum = Player.PlayerBase.muLevel*iIronNum;
            Player.PlayerBase.AddCurrency(CurrencyType.MONEY, iIronNum);
            itemList.AddMoney(CurrencyType.MONEY, iIronNum);
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Share, itemList);

        // Only one message is shown; on a first share, even when the daily reward is also granted,
        // the first-share text wins.
        if (iFirst != 1) 
        {
            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.FirstShareAward).mStrContent;
            tip = string.Format(tip, viprankNum);
            CommonTip.PushMsg(tip);
        }
        else if (iTime != iCurTime)
        {
            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.EveryDayShareAward).mStrContent;
            tip = string.Format(tip, iIronNum);
            CommonTip.PushMsg(tip);
        }

        // The server message, logic notification and player event are sent even when neither
        // reward was granted.
        CGShareSucceed re = new CGShareSucceed();
        Player.SendMessage(re);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_SHARE);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_WEIXIN, 23, 1, 1);

    }
}
