/// <summary>
/// Two cooldown-type values, and a struct pairing a warship ID with a count.
/// </summary>
public enum SkillCDType
{
    eCDTYPE_SING,
    eCDTYPE_RELEASE
}

public struct WarShipMakeInfo
{
	public int mWarShipID;
	public int mCount;
}
