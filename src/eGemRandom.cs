/// <summary>
/// Columns of the GemRandom table: the pool id, then ten rate and gem id pairs from RATE_1 on.
/// </summary>
public enum eGemRandom
{
    POOL_ID = 0,
    RATE_1 = 1,
}
