/// <summary>
/// Two troop production kinds: Normal (0) and Frag (1).
/// </summary>
public enum TroopMakeType
{
    Normal,
    Frag,
}
