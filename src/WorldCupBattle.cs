/*
 * Runs a world cup battle. BattleShow hides the home or space flight UI, closes the world cup
 * deploy, rent and verify dialogs, and raises the curtain. The curtain's callback, OnBattleReady,
 * sends the battle through PvpWorldCupMsg with the stage, enemy GUID and group. OnBattleEnd
 * restores the UI for the current state and reopens the rent UI on a tab chosen from mState.
 */
using UnityEngine;

public class WorldCupBattle : BattleCommond
{
    public WordlCupGameState mState;
    public uint mEnemyGUID;
    public WorldCupDisposeUI.ShowType mType;
    public int mnGropu;

    public override void BattleShow()
    {
        // In Home the home UI root is kept but the home UI and build-finish list are hidden; any
        // other state hides space flight.
        if (GameState.Current.GetName() == "Home")
        {
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);
            HomeUIBase.GetHomeUIBase( HomeUIType.ERROR ).gameObject.SetActive(false);
            BuildFinishUI_List.ShowOrHideUI(false);
        }
        else
        {
            SpaceFlight.Hide();
        }

        UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
        UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
        UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
        
        // No deploy screen is used, and the request is sent only once the curtain is up.
        Curtain.ShowCurtain( OnBattleReady );
    }

    public override void OnBattleReady()
    {
        PvpWorldCupMsg.SendBattle(mState, mEnemyGUID, mnGropu);
    }

    public override void OnBattleCancel()
    {
    }

    public override void OnBattleEnd()
    {
        // Mirrors BattleShow. Home re-shows what BattleShow hid, and any other state returns to
        // the space flight root and scene.
        if (GameState.Current.GetName() == "Home")
        {
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).gameObject.SetActive(true);
            BuildFinishUI_List.ShowOrHideUI(true);
        }
        else
        {
            UIMgr.GetInstence().SetStateUIRoot(SpaceFlightUI.Inst.gameObject); //space flight
            SpaceFlight.Show();
        }

        UIMgr.GetInstence().SetUIRootActive(true);
        WorldCupRentUI.TabType eType = WorldCupRentUI.TabType.eRent;
        // Knockout rounds from WORLDCUP_16 up to, but not including, WORLDCUP_GAMEEND reopen the final tab,
        // and the primary round reopens the group tab. Any other state falls back to the rent tab.
        if (mState >= WordlCupGameState.WORLDCUP_16 && mState < WordlCupGameState.WORLDCUP_GAMEEND)
        {
            eType = WorldCupRentUI.TabType.eFinal;
        }
        else if (mState == WordlCupGameState.WORLDCUP_PRIMARY)
        {
            eType = WorldCupRentUI.TabType.eGroup;
        }
        // The chosen tab is passed to ShowUI as its argument.
        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRentUI, eType);
    }
}
