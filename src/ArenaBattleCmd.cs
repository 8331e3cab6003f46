/*
 * Drives an arena challenge. BattleShow opens the deploy screen with both flags false.
 * OnBattleReady sends the troop with the target's rank and GUID and unloads the screen. It then
 * lowers the locally stored challenge count by one, refreshes the arena menu, hides the UI root,
 * and records the challenge event and vitality count. OnBattleEnd restores the UI for the current
 * state and reopens the arena UI.
 */
using UnityEngine;
using System;

public class ArenaBattleCmd : BattleCommond
{
    public Int16 mRank;
    public Int64 mGUID;

    public override void BattleShow()
    {
        BattleDispose.Show(false, false);
    }

    public override void OnBattleReady()
    {
        Player.SendMessage(new CSReqBattle()
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = 99,    //竞技场字段废弃 状态用该字段上传
            LogicType = BattleLogicType.BT_ARENA,
            TeamDirty = true,
            Team = Player.Team.Troop,
            ShipIndex = Player.Team.mMainShipIndex,
            GUID = Player.MainShipGuid.Value,
	        mArenaBt = 
	        {
		        mRank = this.mRank,
		        mGuid = { Value = this.mGUID }
	        }
        }, Player.GameSession);

        BattleDispose.UnLoad();

        // 计算挑战次数
        Int32 mCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex, GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);
        // The count is clamped at zero before the unsigned write. A stored 1 or 0 becomes 0, and a
        // stored 3 becomes 2.
        if (mCount - 1 <= 0)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex, GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, 0);
        }
        else
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex, GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, (uint)(mCount - 1));
        }


        //flush menu
        ArenaMainUI.FlushTimes();

        // The UI root stays hidden for the whole battle; OnBattleEnd turns it back on.
        UIMgr.GetInstence().SetUIRootActive(false);

        
        //事件触发1.3.5
        Player.PlayerEvent(PLAYER_EVENT.EVENT_CHALLENGE_CALL, 12, 1, 1);

        //-----------------体力统计
        VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_Arena);
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
    }

    public override void OnBattleEnd()
    {
        // Home restores the home UI root, the home UI and the build-finish list. Any other state
        // goes back to the space flight UI root and scene.
        if (GameState.Current.GetName() == "Home")
        {
            //apply the UIROOT camera for show.
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);

            //And show Home UI.
            HomeUIBase tmpbase = null;
            tmpbase = HomeUIBase.GetHomeUIBase(HomeUIType.ERROR);
            tmpbase.gameObject.SetActive(true);
            BuildFinishUI_List.ShowOrHideUI(true);
        }
        else
        {
            UIMgr.GetInstence().SetStateUIRoot(SpaceFlightUI.Inst.gameObject); //space flight
            SpaceFlight.Show();
        }

        UIMgr.GetInstence().SetUIRootActive(true);

        UIMgr.GetInstence().ShowUI(PathConfig.ArenaUIDir);
    }
}
