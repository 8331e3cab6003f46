/*
 * Scene for PVE battles; Clean resets its deploy ID to UInt32.MaxValue, not zero, and cleans the
 * bodies.
 */
using System;

public class BG_PveBattleScene : BG_BattleScene
{
    public uint m_DeployID = UInt32.MaxValue;
    public BG_PveBattleBody m_Bodys = new BG_PveBattleBody();

    public BG_PveBattleScene()
    {
        Clean();
    }

    public override void Clean()
    {
        base.Clean();
        m_DeployID = UInt32.MaxValue;
        m_Bodys.Clean();
    }
}
