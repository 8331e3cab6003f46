/// <summary>
/// Two shop kinds, Endless (0) and CommanderExp (1).
/// </summary>
public enum ShopType
{
    Endless,
    CommanderExp
}
