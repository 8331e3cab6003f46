/*
 * Internal guidance kinds numbered 1 through 7, so none equals the default 0.
 */
namespace Logic
{
    /// <summary>
    /// 引导的类型
    /// </summary>
    internal enum GuidanceType
    {
        Command = 1,
        item,
        Equip,
        Dialog,
        UIBuild,
        MainUI,
        GT_ARROW_CLICK_NFUNCTION,
    }
}
