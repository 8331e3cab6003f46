/// <summary>
/// Base battle scene: an eight-bit flag set that Clean clears and subclasses extend.
/// </summary>
public class BG_BattleScene
{
    public enum BattleSceneFlag
    {
        eFLAG_JUMP = 0,
    }

    public BitFlag m_Flag = new BitFlag(8);

    public BG_BattleScene()
    {
        Clean();
    }

    public virtual void Clean()
    {
        m_Flag.Clear();
    }
}
