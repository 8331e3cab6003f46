/*
 * Navigate battle from space flight. Ready hides space flight, sends the troop and main ship
 * against Player.TargetID with mine op 1, and unloads the deploy screen. Cancel restores space
 * flight. Battle end restores space flight and tries the time shop first-open request.
 */
using UnityEngine;
using System;

public class NavigateBattleCommand : BattleCommond
{
    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        SpaceFlight.Hide();
        Player.SendMessage(new CSReqBattle()  
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = (UInt32)Player.TargetID,
            LogicType = BattleLogicType.BT_NAVIGATE,        
            MineOpType = 1,
            TeamDirty = true,
            Team = Player.Team.Troop,
            ShipIndex = Player.Team.mMainShipIndex,
            GUID = Player.MainShipGuid.Value
        }, Player.GameSession);

        BattleDispose.UnLoad();
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
        SpaceFlight.Show();
    }

    public override void OnBattleEnd()
    {
        SpaceFlight.Show();

        Singleton<TimeShopMgr>.Ins.TryReqFirstOpen();
    }
}
