/// <summary>
/// Buff logic that only reports its base type as property.
/// </summary>
public class BG_PropertyBuffLogic : BG_BuffLogic
{
    public BG_PropertyBuffLogic()
    {
    }

    public override BuffBaseType GetBaseType()
    {
        return BuffBaseType.BUFF_PROPERTY;
    }
}
