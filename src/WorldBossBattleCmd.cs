/*
 * World boss battle through the deploy screen. Ready hides space flight, sends the troop and main
 * ship against Player.TargetID with mine op 1, and unloads the screen. Cancel unloads the screen
 * and shows space flight; battle end shows space flight.
 */
using UnityEngine;
using System;

public class WorldBossBattleCmd : BattleCommond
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
            LogicType = BattleLogicType.BT_WORLDBOSS,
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
    }
}	
