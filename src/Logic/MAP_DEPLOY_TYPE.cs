/*
 * Value 2 is skipped, so PvpFuben and PvpAllianceFuben follow ENDLESSMARCH as 4 and 5.
 */
namespace Logic
{
    public enum MAP_DEPLOY_TYPE : int
    {
        STATIC = 0,
        VOLATILE = 1,
        ENDLESSMARCH = 3,
        PvpFuben,
        PvpAllianceFuben,
    };
}
