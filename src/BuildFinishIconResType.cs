/// <summary>
/// BuildFinishIconField.mBuildState of the row whose sprite marks a building that can be upgraded.
/// </summary>
public enum BuildFinishIconResType
{
    RES_ALL = 0,
}
