/*
 * Uses the deploy screen only to edit the formation from home. Ready sends the troop and main ship
 * as team data, records the formation event and unloads the screen. Cancel just unloads the
 * screen.
 */
using UnityEngine;

public class HomeUIDispose : BattleCommond
{
    public override void BattleShow()
    {
        BattleDispose.Show(true, true);
    }

    public override void OnBattleReady()
    {
        //发送队伍信息
        Player.SendMessage(new CGTeamData()
        {
            MainShipGUID = Player.MainShipGuid,
            MainShipPos = Player.MainShipIndex,
            Troops = Player.Team.Troop
        }, Player.GameSession);

        // 单纯记录下修改队员是否可以记录
        Player.PlayerEvent(PLAYER_EVENT.EVENT_SVAE_FORMATION, 14, 1, 1);

        BattleDispose.UnLoad();
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
    }
}
