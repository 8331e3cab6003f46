/// <summary>
/// Gem kinds (GemInfoField.mGemType). Kind 10 is the special kind that takes no common
/// substitutes in composing and is left out of the gem exchange (GemRandomComp).
/// </summary>
public enum GemType
{
    GemType_Grade5 = 10,
}
