/// <summary>
/// Holds a probability and a min/max range for one random equipment attribute; Clear sets all three
/// to zero.
/// </summary>
public class EquipRandAttr
{
    /// 生成概率
    public int mProbability;

    public int mMaxValue;
    public int mMinValue;

    public EquipRandAttr()
    {
    }

    public void Clear()
    {
        mProbability = 0;
        mMinValue = 0;
        mMaxValue = 0;
    }
}
