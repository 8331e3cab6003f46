/// <summary>
/// Server activity identifiers, implicitly numbered 0 to 11; SERVER_ACTOPEN_MAX is set explicitly
/// to 32 rather than following on at 12.
/// </summary>
public enum ServerActOpenType
{
    SERVER_ACTOPEN_CDK,
    SERVER_ACTOPEN_WORLCCUP,
    SERVER_ACTOPEN_ALNBAT,
    SERVER_ACTOPEN_TIMEFB,
    SERVER_ACTOPEN_SLSSFB,
    SERVER_ACTOPEN_FYZMFB,
    SERVER_ACTOPEN_LVMAXFUN,
    SERVER_ACTOPEN_JJCSHOP40,
    SERVER_ACTOPEN_JJCSHOP50,
    SERVER_ACTOPEN_JJCSHOP60,
    SERVER_ACTOPEN_CASH,
    SERVER_ACTOPEN_EDLOTTERY,
    SERVER_ACTOPEN_MAX = 32
}
