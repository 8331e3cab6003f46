/// <summary>
/// Index of a value range in EyeAttr.mValue: the low range comes first.
/// </summary>
public enum LevelClass
{
    LevelLow = 0,
}
