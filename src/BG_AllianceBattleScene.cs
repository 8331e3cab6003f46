/// <summary>
/// Scene for alliance battles; adds a deploy ID and a player body set, both reset by Clean.
/// </summary>
public class BG_AllianceBattleScene : BG_BattleScene
{
    public uint m_DeployID;
    public BG_AllianceBattleBody m_PlayerBodys = new BG_AllianceBattleBody();

    public BG_AllianceBattleScene()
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
