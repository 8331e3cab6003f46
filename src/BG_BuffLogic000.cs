/// <summary>
/// Property buff logic reporting eBUFFLGC_PROPERTY_REFIX; its behaviour comes from
/// BG_PropertyBuffLogic.
/// </summary>
public class BG_BuffLogic000 : BG_PropertyBuffLogic
{
    public BG_BuffLogic000() { }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_PROPERTY_REFIX;
    }

}
