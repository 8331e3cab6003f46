/// <summary>
/// Combines a body's property factors into a final property. CalProperty runs the self, environment
/// and player factors from the set, in that order, into one fresh dynamic property, and skips any
/// factor that is null. It then writes the result into the given base property through
/// GetFinalProperty. It always returns true.
/// </summary>
public class BG_PropertyCalculater
{
    private BG_BodyDynamicProperty m_Proerty;

    public BG_PropertyCalculater()
    {
        this.m_Proerty = new BG_BodyDynamicProperty();
        this.Clean();
    }

    public void Clean()
    {
        this.m_Proerty.Clean();
    }

    public bool CalProperty(BG_PropertyFactorSet rPropFactorSet, BodyProperty rBaseProperty)
    {
        this.Clean();
        BG_BodyDynamicProperty bG_BodyDynamicProperty = new BG_BodyDynamicProperty();
        bG_BodyDynamicProperty.Clean();
        BG_SelfPropFactor selfFactor = rPropFactorSet.GetSelfFactor();
        if (selfFactor != null)
        {
            selfFactor.CalProyerty(bG_BodyDynamicProperty);
        }
        BG_PropEnvironmentFactor evnFactor = rPropFactorSet.GetEvnFactor();
        if (evnFactor != null)
        {
            evnFactor.CalProyerty(bG_BodyDynamicProperty);
        }
        BG_PlayerPropFactor playerFactor = rPropFactorSet.GetPlayerFactor();
        if (playerFactor != null)
        {
            playerFactor.CalProyerty(bG_BodyDynamicProperty);
        }
        bG_BodyDynamicProperty.GetFinalProperty(rBaseProperty);
        return true;
    }
}
