/// <summary>
/// Plays a prepared battle with no server request. Once the curtain is up it plays with mBECB. At
/// the end it shows the space flight UI, but only in the Navigate state.
/// </summary>
public class CleanBattle : BattleCommond
{
    public BattlePlayer.BattleEndCallBack mBECB;

    public override void BattleShow()
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    void CurtainReady()
    {
        BattlePlayer.Play(mBECB, false);
    }

    public override void OnBattleEnd()
    {
        string stateName = GameState.Current.GetName();
        if (stateName == "Navigate")
        {
            SpaceFlightUI.Show();
        }
    }
}
