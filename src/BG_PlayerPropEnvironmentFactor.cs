/*
 * Player-side environment factor that adds property refixes. CalProyerty applies these steps in
 * order, all writing into the same dynamic property: the fixed lineup, a fuben buff gated by map
 * type, the buff of a stored star deploy, alliance buffs picked by experience level, and top-level
 * shop bonuses. Steps that use buffs find the buff logic through the battle manager singleton. The
 * setters fill the state these steps read.
 */
using System;

public class BG_PlayerPropEnvironmentFactor : BG_PropEnvironmentFactor
{
    private uint m_FubenBuff;

    private int[] m_nStarID = new int[1];

    /// <summary>
    /// One experience value per alliance type, at indices 0 to 2.
    /// </summary>
    private uint[] m_ExpList = new uint[3];

    private ushort[] m_TopLvList = new ushort[3];

    public BG_PlayerPropEnvironmentFactor()
    {
        this.Clear();
    }

    /// <summary>
    /// uint.MaxValue marks both the deploy ID and the fuben buff as unset, and CalcFubenBuff checks
    /// for it.
    /// </summary>
    public void Clear()
    {
        this.m_DeplpoyID = 4294967295u;
        this.m_FubenBuff = 4294967295u;
    }

    public override void CalProyerty(BG_BodyDynamicProperty rProperty)
    {
        this.CalcLinup(rProperty);
        this.CalcFubenBuff(rProperty);
        this.CalcAllBatBuff(rProperty);
        this.CalcAllianceProp(rProperty);
        this.CalcTopLvProp(rProperty);
    }

    /// <summary>
    /// Uses lineup row 1 of the deploy table instead of the deploy chain that the base class
    /// follows, so the deploy ID has no effect on the lineup here.
    /// </summary>
    public override void CalcLinup(BG_BodyDynamicProperty rProperty)
    {
        DeployField field = Table<DeployField>.GetField(1);
        if (field == null)
        {
            return;
        }
        this.CalcLinupProp(field, rProperty);
    }

    /// <summary>
    /// Adds the fuben buff only when a buff is set (not 0 or uint.MaxValue), a deploy ID is set,
    /// the deploy's map exists, and the map's deploy type is one of the four accepted values. Every
    /// effect of the buff is then added as a refix.
    /// </summary>
    public void CalcFubenBuff(BG_BodyDynamicProperty rProperty)
    {
        if (this.m_FubenBuff == 4294967295u || this.m_FubenBuff == 0u)
        {
            return;
        }
        if (this.m_DeplpoyID == 4294967295u)
        {
            return;
        }
        MapDeployField deployField = Table<MapDeployField>.GetField(this.m_DeplpoyID);
        if (deployField == null)
        {
            return;
        }
        MapConfigField mapConfig = Table<MapConfigField>.GetField(deployField.MapID);
        if (mapConfig == null)
        {
            return;
        }
        if (mapConfig.DeployType != 1 && mapConfig.DeployType != (int)MapType.MT_ENDLESS && mapConfig.DeployType != 4 && mapConfig.DeployType != 5)
        {
            return;
        }
        BuffField buff = Table<BuffField>.GetField(this.m_FubenBuff);
        if (buff == null)
        {
            return;
        }
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        BG_BuffLogic buffLogic = skillLogicManager.GetBuffLogicByID(buff.mBuffLogic);
        Validatable.Assert(buffLogic != null);
        for (int i = 0; i < buff.mEffectCount; i++)
        {
            rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buff, i), buffLogic.GetPropValue(buff, i));
        }
    }

    /// <summary>
    /// There is only one star slot. A positive entry is used as a map deploy ID, and all effects of
    /// that deploy's buff are added.
    /// </summary>
    public void CalcAllBatBuff(BG_BodyDynamicProperty rProperty)
    {
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        for (int i = 0; i < 1; i++)
        {
            if (this.m_nStarID[i] > 0)
            {
                MapDeployField starDeploy = Table<MapDeployField>.GetField(this.m_nStarID[i]);
                if (starDeploy != null)
                {
                    BuffField buff = Table<BuffField>.GetField(starDeploy.mBuffID);
                    if (buff != null)
                    {
                        BG_BuffLogic buffLogic = skillLogicManager.GetBuffLogicByID(buff.mBuffLogic);
                        Validatable.Assert(buffLogic != null);
                        for (int j = 0; j < buff.mEffectCount; j++)
                        {
                            rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buff, j), buffLogic.GetPropValue(buff, j));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each alliance type, the stored experience is turned into a level, the alliance row for
    /// that level is read, and the buff at that type's index in the row is applied when it is
    /// positive.
    /// </summary>
    public void CalcAllianceProp(BG_BodyDynamicProperty rProperty)
    {
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        for (int i = 0; i < 3; i++)
        {
            if (this.m_ExpList[i] >= 0u)
            {
                int id = Singleton<AlliancePropManager>.Ins.ConvertCurLevel(this.m_ExpList[i]);
                AlliancePropField allianceProp = Table<AlliancePropField>.GetField(id);
                if (allianceProp != null)
                {
                    if (allianceProp.mBuffID[i] > 0)
                    {
                        BuffField buff = Table<BuffField>.GetField(allianceProp.mBuffID[i]);
                        if (buff != null)
                        {
                            BG_BuffLogic buffLogic = skillLogicManager.GetBuffLogicByID(buff.mBuffLogic);
                            Validatable.Assert(buffLogic != null);
                            for (int j = 0; j < buff.mEffectCount; j++)
                            {
                                rProperty.SetPropertyRefix((uint)buffLogic.GetPropType(buff, j), buffLogic.GetPropValue(buff, j));
                            }
                        }
                    }
                }
            }
        }
    }

    public void CalcTopLvProp(BG_BodyDynamicProperty rProperty)
    {
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(battleManager != null);
        BG_SkillLogicManager skillLogicManager = battleManager.GetSkillLogicManager();
        Validatable.Assert(skillLogicManager != null);
        for (int i = 0; i < 3; i++)
        {
            // The row ID encodes type and level: type index 1 with level 37 gives 2 * 100000 + 37
            // = 200037. Missing rows are skipped.
            uint id = (uint)((i + 1) * 100000 + (int)this.m_TopLvList[i]);
            ExpShopField field = Table<ExpShopField>.GetField(id);
            if (field != null)
            {
                rProperty.SetPropertyRefix((uint)field.AddPropType, field.AddPropValue);
            }
        }
    }

    public void SetFubenBuff(uint nBuffID)
    {
        this.m_FubenBuff = nBuffID;
    }

    /// <summary>
    /// Out-of-range indices are ignored; only index 0 is valid.
    /// </summary>
    public void SetAllBatStar(int nIndex, int nStar)
    {
        if (nIndex < 0 || nIndex >= 1)
        {
            return;
        }
        this.m_nStarID[nIndex] = nStar;
    }

    /// <summary>
    /// Array.CopyTo throws if starIDs is null or longer than the one-slot array.
    /// </summary>
    public void SetAllBatStar(int[] starIDs)
    {
        starIDs.CopyTo(this.m_nStarID, 0);
    }

    public void SetAlliancePropExp(byte uType, uint uExp)
    {
        if (uType < 0 || uType >= 3)
        {
            return;
        }
        this.m_ExpList[(int)uType] = uExp;
    }

    /// <summary>
    /// Array.CopyTo needs at most three entries; a shorter array leaves the later slots unchanged.
    /// </summary>
    public void SetAlliancePropExp(uint[] uExp)
    {
        uExp.CopyTo(this.m_ExpList, 0);
    }

    /// <summary>
    /// Array.CopyTo needs at most three entries; a shorter array leaves the later slots unchanged.
    /// </summary>
    public void SetTopLvList(ushort[] uTopLvList)
    {
        uTopLvList.CopyTo(this.m_TopLvList, 0);
    }
}
