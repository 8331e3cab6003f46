/// <summary>
/// Two wait-update kinds: Normal (0) and State (1).
/// </summary>
public enum WaitUpdateType
{
    Normal,
    State,
}
