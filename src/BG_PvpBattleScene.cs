
/// <summary>
/// Scene for PVP battles; Clean zeroes the deploy ID and cleans the player body set.
/// </summary>
public class BG_PvpBattleScene : BG_BattleScene
{
    public uint m_DeployID;
    public BG_PvpBattleBody m_PlayerBodys = new BG_PvpBattleBody();

    public BG_PvpBattleScene()
    {
        Clean();
    }

    public override void Clean()
    {
        base.Clean();
        m_DeployID = 0;
        m_PlayerBodys.Clean();
    }
}
