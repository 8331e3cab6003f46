/// <summary>
/// 战斗重播命令
/// </summary>
public class BattleReplayCmd : BattleCommond
{
    public override void BattleShow()
    {
        // OnBattleReady is passed as the curtain callback, so playback and hiding the UI root
        // start only once the curtain is up.
        Curtain.ShowCurtain(OnBattleReady);
    }

    public override void OnBattleReady()
    {
        BattlePlayer.Play();
        UIMgr.GetInstence().SetUIRootActive(false);
    }

    public override void OnBattleCancel()
    {

    }

    public override void OnBattleEnd()
    {
        UIMgr.GetInstence().SetUIRootActive(true);
    }
}
