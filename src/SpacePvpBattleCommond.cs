/*
 * Space PVP battle started from the reached-player dialog. Ready hides space flight, sends the
 * troop and main ship against Player.TargetID, and unloads the deploy screen. Cancel unloads the
 * screen and restores space flight; battle end restores space flight.
 */
using UnityEngine;
using System;

public class SpacePvpBattleCommond : BattleCommond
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
            LogicType = BattleLogicType.BT_SPACE_PVP,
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
    }
}	
