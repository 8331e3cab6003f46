/// <summary>
/// Scene for alliance fuben battles; holds a deploy ID and PVE body set, reset by Clean.
/// </summary>
public class BG_AllianceFubenScene : BG_BattleScene
{
    public uint m_DeployID;
    public BG_PveBattleBody m_PlayerBodys = new BG_PveBattleBody();

    public BG_AllianceFubenScene()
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
