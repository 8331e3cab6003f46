/// <summary>
/// Adds lineup bonuses for a body's formation slot. CalcLinup follows the deploy ID through the map
/// deploy, monster team and lineup tables, and stops silently at uint.MaxValue or at any missing
/// row. CalcLinupProp then reads slot m_Pos % 8 of the lineup and adds up to three property
/// refixes, skipping entries whose type or value is zero; for example, m_Pos 10 uses slot 2. A
/// position of 255 adds nothing. SetDeployID supplies the ID, and SetBodyInfo must be called before
/// the calculation.
/// </summary>
public class BG_PropEnvironmentFactor : BG_PropertyFactor
{
    protected uint m_DeplpoyID;

    public BG_PropEnvironmentFactor()
    {
    }

    public override void CalProyerty(BG_BodyDynamicProperty rProperty)
    {
        this.CalcLinup(rProperty);
    }

    public void SetDeployID(uint nDeployID)
    {
        this.m_DeplpoyID = nDeployID;
    }

    protected void CalcLinupProp(DeployField pLineup, BG_BodyDynamicProperty rProperty)
    {
        Validatable.Assert(pLineup != null);
        if (this.m_BodyInfo.m_Pos == 255)
        {
            return;
        }
        int slot = (int)(this.m_BodyInfo.m_Pos % 8);
        for (int i = 0; i < 3; i++)
        {
            int propType = pLineup.m_LinePair[slot].m_AttPair[i].m_PropType;
            if (propType != 0)
            {
                int propValue = pLineup.m_LinePair[slot].m_AttPair[i].m_PropValue;
                if (propValue != 0)
                {
                    rProperty.SetPropertyRefix((uint)propType, propValue);
                }
            }
        }
    }

    public virtual void CalcLinup(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_DeplpoyID == 4294967295u)
        {
            return;
        }
        MapDeployField mapDeploy = Table<MapDeployField>.GetField(this.m_DeplpoyID);
        if (mapDeploy == null)
        {
            return;
        }
        MonsterTeamField monsterTeam = Table<MonsterTeamField>.GetField(mapDeploy.MonsterTeamID);
        if (monsterTeam == null)
        {
            return;
        }
        DeployField lineup = Table<DeployField>.GetField(monsterTeam.LineUpID);
        if (lineup == null)
        {
            return;
        }
        this.CalcLinupProp(lineup, rProperty);
    }
}
