/*
 * Three BattleCommond subclasses driven through BattleShow, OnBattleReady, OnBattleCancel and
 * OnBattleEnd. WorldCupVideoBattle hides the home or space-flight UI and the World Cup panels,
 * then plays either at once or, for replays, once the curtain is up. On end it restores the UI
 * root and reopens WorldCupRentUI on a tab chosen from mState. WorldCupSimulateBattleCmd sends a
 * battle request with the World Cup team when ready and hides the UI root until the battle ends.
 * AllianeBatPVEBattleCmd shows the dispose screen, sends an alliance PVE request from mnDeployID
 * and mnIndex, and brings space flight back on cancel or end.
 */
using UnityEngine;

public class WorldCupVideoBattle : BattleCommond
{
    public WordlCupGameState mState;
    public BattleLogicType mType;

    public override void BattleShow()
    {
        //为了安全歼灭显示出来的UI
        if (GameState.Current.GetName() == "Home")
        {
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).gameObject.SetActive(false);
            BuildFinishUI_List.ShowOrHideUI(false);
        }
        else
        {
            SpaceFlight.Hide();
        }

        UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
        UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
        UIMgr.GetInstence().HideUI(PathConfig.WorldCupVideoUI);
        UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);  //注意此处，不要关掉大地图导航
        if (mType == BattleLogicType.BT_REPLAY)
        {
            // Replays start only when the curtain's callback fires; other types start playing
            // immediately.
            Curtain.ShowCurtain(OnBattleReadyEx);
        }
        else
        {
            BattlePlayer.Play();
        }
    }

    /// <summary>
    /// Empty because BattleShow already starts playback itself.
    /// </summary>
    public override void OnBattleReady()
    {
    }

    private void OnBattleReadyEx()
    {
        BattlePlayer.Play();
    }

    public override void OnBattleCancel()
    {
    }

    public override void OnBattleEnd()
    {
        if (GameState.Current.GetName() == "Home")
        {
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).gameObject.SetActive(true);
            BuildFinishUI_List.ShowOrHideUI(true);
        }
        else
        {
            UIMgr.GetInstence().SetStateUIRoot(SpaceFlightUI.Inst.gameObject);
            SpaceFlight.Show();
        }
        UIMgr.GetInstence().SetUIRootActive(true);

        if (mType == BattleLogicType.BT_REPLAY)
        {
            // Replays reopen on the final tab, passing true and PvpWorldCupMsg.mState as extra
            // arguments.
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRentUI, new object[] { WorldCupRentUI.TabType.eFinal, true, PvpWorldCupMsg.mState });
        }
        else  //单人赛，好友邀请，排行榜挑战等
        {
            //打完单人赛，如果是小组赛显示小组赛界面，如果是决赛显示后边的，如果是筹备期显示租赁界面
            WorldCupRentUI.TabType tab = WorldCupRentUI.TabType.eRent;
            // This relies on the enum order: states from WORLDCUP_16 up to, but not including,
            // WORLDCUP_GAMEEND map to the final tab. Anything else except PRIMARY falls back to
            // the rent tab.
            if (mState >= WordlCupGameState.WORLDCUP_16 && mState < WordlCupGameState.WORLDCUP_GAMEEND)
            {
                tab = WorldCupRentUI.TabType.eFinal;
            }
            else if (mState == WordlCupGameState.WORLDCUP_PRIMARY)
            {
                tab = WorldCupRentUI.TabType.eGroup;
            }
            UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRentUI, new object[] { tab });
        }
    }
}

/// <summary>
/// 星际远征战斗命令
/// </summary>
public class WorldCupSimulateBattleCmd : BattleCommond
{
    public override void BattleShow()
    {
    }

    public override void OnBattleReady()
    {
        CSReqBattle ack = new CSReqBattle();

        // The team comes from PvpWorldCupManager rather than Player.Team, and the deploy comes
        // from game config.
        ack.ClientTime = Player.GetCurServerTime();
        ack.Deploy = GameConfigField.GetValue(GameConfigKeys.WorldCupSimulateMonsterDeployId);
        ack.LogicType = BattleLogicType.BT_WORLDCUP_SIMULATE;
        ack.TeamDirty = true;
        PlayerTeamData data = PvpWorldCupManager.GetTeamInfo();
        ack.Team = data.Troop;
        ack.ShipIndex = data.mMainShipIndex;
        ack.GUID = Player.MainShipGuid.Value;

        Player.SendMessage(ack, Player.GameSession);
        UIMgr.GetInstence().SetUIRootActive(false);  //在战斗内，隐藏主界面
    }

    public override void OnBattleCancel()
    {
    }

    /// <summary>
    /// Restores the same UI root as WorldCupVideoBattle but reopens no World Cup panel.
    /// </summary>
    public override void OnBattleEnd()
    {
        if (GameState.Current.GetName() == "Home")
        {
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).gameObject.SetActive(true);
            BuildFinishUI_List.ShowOrHideUI(true);
        }
        else
        {
            UIMgr.GetInstence().SetStateUIRoot(SpaceFlightUI.Inst.gameObject);
            SpaceFlight.Show();
        }
        UIMgr.GetInstence().SetUIRootActive(true);
    }
}

/// <summary>
/// 联盟PVE战斗命令
/// </summary>
public class AllianeBatPVEBattleCmd : BattleCommond
{
    public int mnIndex;
    public int mnDeployID;

    public override void BattleShow()
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightUI);
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        SpaceFlight.Hide();

        CSReqBattle req = new CSReqBattle();
        req.ClientTime = Player.GetCurServerTime();
        // Both fields default to 0 if never assigned. The index is cast to a byte, so 300 would be
        // sent as 44.
        req.Deploy = (uint)mnDeployID;
        req.LogicType = BattleLogicType.BT_LOGIC_ALLIANCEPVE;
        req.MineOpType = 1;
        req.TeamDirty = true;
        req.Team = Player.Team.Troop;
        req.ShipIndex = Player.Team.mMainShipIndex;
        req.GUID = Player.MainShipGuid.Value;
        req.Param = (byte)mnIndex;

        Player.SendMessage(req, Player.GameSession);
        // The dispose screen is unloaded right after sending. SpaceFlight stays hidden until
        // OnBattleEnd or OnBattleCancel shows it.
        BattleDispose.UnLoad();
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
        SpaceFlight.Show();
    }

    public override void OnBattleEnd()
    {
        Curtain.HideCurtain();
        SpaceFlight.Show();
        // Reopens FormationFightUI, the panel BattleShow hid, with the argument 1.
        UIMgr.GetInstence().ShowUI(PathConfig.FormationFightUI, new object[] { 1 });
    }
}
