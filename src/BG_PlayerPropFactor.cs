/// <summary>
/// Base for player property factors. CalProyerty runs the equipment, commander, passive skill and
/// talent steps in that order, and each step is an empty virtual hook for subclasses to override.
/// </summary>
public class BG_PlayerPropFactor : BG_PropertyFactor
{
    public BG_PlayerPropFactor()
    {
    }

    public override void CalProyerty(BG_BodyDynamicProperty rProperty)
    {
        this.CalcEquip(rProperty);
        this.CalcCommanerEffect(rProperty);
        this.CalcPassivitySkill(rProperty);
        this.CalcTalent(rProperty);
    }

    protected virtual void CalcEquip(BG_BodyDynamicProperty rProperty)
    {
    }

    protected virtual void CalcCommanerEffect(BG_BodyDynamicProperty rProperty)
    {
    }

    protected virtual void CalcPassivitySkill(BG_BodyDynamicProperty rProperty)
    {
    }

    protected virtual void CalcTalent(BG_BodyDynamicProperty rProperty)
    {
    }
}
