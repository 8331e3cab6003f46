/// <summary>
/// Holds one preallocated scene per battle kind plus a battle record, and m_BattleType, set through
/// CurrentBattleType, decides which scene GetScene returns. PVE maps to the PVE scene, and
/// PVP_STAR_CAPTURE and PVP share the single PVP scene. Alliance and AllianceFuben each map to
/// their own scene. Any other enum value returns null. The scenes and the record are created once
/// with this object and handed out by reference.
/// </summary>
public class BG_BattleBalance
{
    public enum BalanceType
    {
        PVE,//0
        PVP_STAR_CAPTURE,
        PVP,
        Alliance,
        AllianceFuben,
    }

    public BG_PveBattleScene m_PveScene = new BG_PveBattleScene();
    public BG_PvpBattleScene m_PvpScene = new BG_PvpBattleScene();
    public BG_AllianceBattleScene m_AllianceScene = new BG_AllianceBattleScene();

    public BG_AllianceFubenScene m_AllianceFuben = new BG_AllianceFubenScene();

    public BG_BattleRecord m_Record = new BG_BattleRecord();

    public BalanceType m_BattleType;

    public BalanceType CurrentBattleType
    {
        set
        {
            m_BattleType = value;
        }
        get
        {
            return m_BattleType;
        }
    }

    public BG_BattleScene GetScene()
    {
        BG_BattleScene pBattleScene = null;

        switch (m_BattleType)
        {
            case BalanceType.PVE:
                pBattleScene = m_PveScene;
                break;
            case BalanceType.PVP_STAR_CAPTURE:
                pBattleScene = m_PvpScene;
                break;
            case BalanceType.PVP:
                pBattleScene = m_PvpScene;
                break;
            case BalanceType.Alliance:
                pBattleScene = m_AllianceScene;
                break;
            case BalanceType.AllianceFuben:
                pBattleScene = m_AllianceFuben;
                break;
            default:
                break;
        }

        return pBattleScene;
    }

    public BG_BattleRecord GetRecord()
    {
        return m_Record;
    }
}
