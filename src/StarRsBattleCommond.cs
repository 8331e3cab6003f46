/// <summary>
/// Sends a star resource battle. On ready it hides space flight and builds the request field by
/// field, putting mStarID both in Deploy and in the mStarRs block alongside mTargetGUID.
/// mTargetGUID is 0xFFFFFFFF unless the caller sets it. The deploy screen is unloaded after
/// sending, and cancel and end show space flight again.
/// </summary>
public class StarRsBattleCommond : BattleCommond
{
    public uint mStarID;
    public uint mTargetGUID = 0xFFFFFFFF;

    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        SpaceFlight.Hide();

        CSReqBattle tmpBattle = new CSReqBattle();
        tmpBattle.ClientTime = Player.GetCurServerTime();
        tmpBattle.Deploy = mStarID;
        tmpBattle.LogicType = BattleLogicType.BT_STARRS;
        tmpBattle.MineOpType = 1;
        tmpBattle.TeamDirty = true;
        tmpBattle.Team = Player.Team.Troop;
        tmpBattle.ShipIndex = Player.Team.mMainShipIndex;
        tmpBattle.GUID = Player.MainShipGuid.Value;		
        tmpBattle.ClientTime = Player.GetCurServerTime();
        tmpBattle.mStarRs.mStarID = mStarID;
        tmpBattle.mStarRs.mTargetGUID = mTargetGUID;

        Player.SendMessage(tmpBattle, Player.GameSession);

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
