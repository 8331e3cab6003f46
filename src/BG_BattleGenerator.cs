/// <summary>
/// Runs one battle from a BattleDataPacket and returns the balance data it produces, as a replay
/// BG_BattleBalance, a client BattleBalance, or both. Each method builds a new BG_BattleDelegate
/// and two new balance objects, then hands the packet and both objects to BattleDispose. No state
/// is shared between calls.
/// </summary>
public class BG_BattleGenerator
{
    /// <summary>
    /// All members are static, so an instance is never needed to use them.
    /// </summary>
    public BG_BattleGenerator ()
    {
    }

    //--------------------------------------------------------------------------------
    // <<< ファンクション >>>
    //--------------------------------------------------------------------------------
    // リプレイ用バランス調整データ作成
    public static BG_BattleBalance GenerateBalance ( BattleDataPacket pPacket )
    {
        // Fresh objects on every call keep results from separate packets apart.
        BG_BattleBalance balance = new BG_BattleBalance ();
        BG_BattleDelegate battleDelegate = new BG_BattleDelegate ();
        BattleBalance cBalance = new BattleBalance ();
        battleDelegate.BattleDispose ( pPacket, balance, cBalance );
        return balance;
    }
    //--------------------------------------------------------------------------------
    // クライアント用バランス調整データ
    public static BattleBalance GenerateClientBalance ( BattleDataPacket pPacket )
    {
        BG_BattleBalance balance = new BG_BattleBalance ();
        BG_BattleDelegate battleDelegate = new BG_BattleDelegate ();
        BattleBalance cBalance = new BattleBalance ();
        battleDelegate.BattleDispose ( pPacket, balance, cBalance );
        return cBalance;
    }
    //--------------------------------------------------------------------------------
    // 結果とクライアント用バランス調整データを同時に作成
    public static void GenerateBalance ( BattleDataPacket pPacket, out BG_BattleBalance bg_balance ,
                                    out BattleBalance          cBalance )
    {
        BG_BattleBalance balance = new BG_BattleBalance ();
        BG_BattleDelegate battleDelegate = new BG_BattleDelegate ();
        BattleBalance balance2 = new BattleBalance ();
        // One BattleDispose call gives both outputs, so callers that need both avoid running the
        // battle twice.
        battleDelegate.BattleDispose ( pPacket, balance, balance2 );
        bg_balance = balance;
        cBalance = balance2;
    }
}
