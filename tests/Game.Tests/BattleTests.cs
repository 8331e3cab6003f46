/*
 * Tests the battle formulas, buffs and area effects directly on bodies built in memory, without
 * booting the game. Each test loads small tables from text, builds bodies with Body and hand-made
 * buffs with Buff, and seeds the shared BG_BattleRand before any roll so the results are fixed.
 * Buff logics come from the one static skill logic manager, which every test shares.
 */
using Logic;
using Xunit;

public class BattleTests
{
    static readonly BG_SkillLogicManager Logics = NewLogics();

    /// <summary>
    /// Init runs here before any GetBuffLogicByID lookup; Buff depends on the manager being
    /// initialised.
    /// </summary>
    static BG_SkillLogicManager NewLogics()
    {
        BG_SkillLogicManager logics = new BG_SkillLogicManager();
        logics.Init();
        return logics;
    }

    // A main ship as the battle builds it from the ship memory the server sends.
    static BG_PlayerBody Body(params (BasePropertyType type, int value)[] props)
    {
        ShipMemory memory = new ShipMemory();
        foreach (var p in props)
            memory.m_Prop.SetAttr((int)p.type, p.value);
        BG_PlayerBody body = new BG_PlayerBody();
        // The test fails at once if Init rejects the ship memory, rather than later in an
        // assertion.
        Assert.True(body.Init(new BG_PlayerBodyInit { m_pShipMemory = memory, m_Pos = 0, mBuffCache = new BG_BuffCache() }));
        body.FlushEffect();
        return body;
    }

    /// <summary>
    /// Gives every buff ID 7 and an effect count equal to the number of attrs. The logic object is
    /// chosen by the logic type, so the attrs are read however that logic reads them.
    /// </summary>
    static BG_BuffDescribe Buff(BG_CharacterBody from, BG_CharacterBody to, uint time, BuffLogicType logic, int liveTime, params int[] attrs)
    {
        BuffField info = new BuffField { ID = 7, mBuffLogic = (int)logic, mLiveTime = liveTime, mEffectCount = attrs.Length };
        // The attrs go into mAttrList from index 0; passing more attrs than the list holds throws.
        attrs.CopyTo(info.mAttrList, 0);
        return new BG_BuffDescribe { m_BuffID = 7, m_pAttacker = from, m_pTarget = to, m_Time = time, m_pBuffInfo = info,
            m_pLogic = Logics.GetBuffLogicByID(info.mBuffLogic), m_pBuffLogicManager = Logics };
    }

    [Fact]
    public void HurtScalesAttackByFirstScaleRowCoveringDefenceWithSeededSpread()
    {
        // Two scale rows are loaded: step 100 with scale 800 and no float, and step 200 with scale
        // 500 and a float of 5.
        Table<SkillScaleField>.LoadFormContent("ID\tStep\tScale\tFloat\r\n1\t100\t800\t0\r\n2\t200\t500\t5", "SkillScale");
        BG_Calformula formula = new BG_PvpNormalCalformula();
        BG_BattleRand.Instance.SetRandSeed(1);    // the first roll of seed 1 is the bottom of the spread: -5%

        // A defence of 150 is over the step-100 row, so the step-200 row applies: 500*500/1000 =
        // 250, then 250*95/100 = 237 at the -5% roll.
        Assert.Equal(500 * 500 / 1000 * 95 / 100, formula.Hurt(null, 150, 500));
        // A defence of 50 falls under the first row: 500*800/1000 = 400, with no spread because
        // that row's float is 0.
        Assert.Equal(500 * 800 / 1000, formula.Hurt(null, 50, 500));
        Assert.Equal(1, formula.Hurt(null, 300, 500));    // no row covers it: the least damage
    }

    [Theory]
    [InlineData(700, 50, 600, uint.MaxValue, 0, 3496, true)]    // rate 700 - 600 * 50% = 400 beats roll 350
    [InlineData(700, 50, 600, uint.MaxValue, 0, 4499, false)]   // but not roll 450
    [InlineData(700, 50, 600, 200, 0, 4499, true)]             // miss capped at 200: rate 500
    [InlineData(100, 0, 600, uint.MaxValue, 400, 3496, true)]   // rate below the floor is raised to 400
    public void HitLandsWhenRollIsBelowHitLessUnignoredMissCappedAndFloored(int hit, int ignore, int miss, uint maxMiss, uint minRate, uint seed, bool hits)
    {
        // Loads the PvP miss cap and the minimum hit rate from the case data; a cap of
        // uint.MaxValue leaves the miss uncapped.
        Table<GameConfigField>.LoadFormContent("ID\tValue\r\n" + (int)GameConfigKeys.MaxMissPVP + "\t" + maxMiss
            + "\r\n" + (int)GameConfigKeys.BattleMinHitRate + "\t" + minRate, "GameConfigInfo");
        BG_PlayerBody attacker = Body((BasePropertyType.ePROYERTY_HIT, hit), (BasePropertyType.ePROYERTY_IGNORE_MISS, ignore));
        BG_PlayerBody target = Body((BasePropertyType.ePROYERTY_MISS, miss));
        BG_BattleRand.Instance.SetRandSeed(seed);

        Assert.Equal(hits, new BG_PvpNormalCalformula().IsHit(attacker, target));
    }

    [Fact]
    public void AttributeBuffHoldsUntilItsLiveTimeHasPassedAndAddingItAgainRefreshesInsteadOfStacking()
    {
        int attack = (int)BasePropertyType.ePROYERTY_ATTACK;
        BG_PlayerBody body = Body((BasePropertyType.ePROYERTY_ATTACK, 300));
        // The attrs give attack +50 and a second entry, offset by PROPERTY_TYPE_SPLIT_LINE, of 30
        // that the assertion applies as +30%: (300+50)*130/100 = 455.
        BG_BuffDescribe buff = Buff(body, body, 1000, BuffLogicType.eBUFFLGC_ATTRIBUTE, 3000, attack, 50, GameDefine.PROPERTY_TYPE_SPLIT_LINE + attack, 30);

        body.AddBuff(buff);
        Assert.Equal((300 + 50) * 130 / 100, body.GetPropertyAttack());
        buff.m_Time = 2000;
        body.AddBuff(buff);
        Assert.Equal((300 + 50) * 130 / 100, body.GetPropertyAttack());
        // After the refresh at 2000, the 3000 live time ends at 5000, not 4000, so the buff still
        // holds at 5000 and goes at 5001.
        body.CheckClearOverTimeBuff(5000);
        Assert.Equal((300 + 50) * 130 / 100, body.GetPropertyAttack());
        body.CheckClearOverTimeBuff(5001);
        Assert.Equal(300, body.GetPropertyAttack());
    }

    [Fact]
    public void ShieldAbsorbsDamageUntilItsHpIsSpentAndThenFallsOff()
    {
        BG_PlayerBody attacker = Body(), target = Body();
        target.AddBuff(Buff(attacker, target, 1000, BuffLogicType.eBUFFLGC_SHIELD, 10000, 250, 100, 0, 0, 0));
        BG_SkillDescribe hit = new BG_SkillDescribe { m_pAttacker = attacker, m_pTarget = target, m_Time = 1500, m_pBuffLogicManager = Logics,
            m_pBuffCache = new BG_BuffCache(), m_pSkillInfo = new SpellField(), m_pEffectEvent = new BG_SkillEffectEvent() };
        BG_Calformula formula = new BG_PvpNormalCalformula();

        // The shield's 250 absorbs the whole first 200. The second call absorbs only the 50 left,
        // and then the buff is removed.
        Assert.Equal(200, formula.ProtectShieldOffset(hit, new BG_EffectResult(), 200));
        Assert.Equal(50, formula.ProtectShieldOffset(hit, new BG_EffectResult(), 200));
        Assert.Empty(target.GetBuffList().BuffList);
    }

    [Fact]
    public void ReboundBuffWithOneTimeReboundsOneHitBelowTheBreakDamageAndDropsTheNext()
    {
        BG_PlayerBody attacker = Body(), target = Body();
        target.AddBuff(Buff(attacker, target, 1000, BuffLogicType.eBUFFLGC_SUPER_REBOUND, 10000, 1, 1, 0, 0, 1000));
        BG_SkillDescribe hit = new BG_SkillDescribe { m_pAttacker = attacker, m_pTarget = target, m_Time = 1500 };

        // The first 100-damage hit comes through whole and rebounds 100. The second hit is cut to
        // 0, and the buff is then gone.
        Assert.Equal(100, target.OnAttack(hit, new BG_EffectResult(), 100));
        Assert.Equal(100, target.GetReboundDamage(100));
        Assert.Equal(0, target.OnAttack(hit, new BG_EffectResult(), 100));
        Assert.Empty(target.GetBuffList().BuffList);
    }

    [Fact]
    public void HealingAreaEffectShrinksTowardZeroEachLayerAndStopsPastIt()
    {
        BG_PlayerBody body = Body();
        body.SetActive();
        // Each of the 8 layers holds the same active body in its first slot.
        BG_CharacterBody[,] layers = new BG_CharacterBody[8, 9];
        for (int i = 0; i < 8; i++)
            layers[i, 0] = body;
        BG_SkillAreaEffectEvent aoe = new BG_SkillAreaEffectEvent();
        aoe.ResetFirstAoe(-100, new SkillAreaEffectField(), layers);

        // The value moves -100 + 60 = -40, which still heals. The next step gives -40 + 60 = 20,
        // which is past zero, so it returns false.
        Assert.True(aoe.FreshNextAoeOccer(60));     // heals 40 on the next layer
        Assert.False(aoe.FreshNextAoeOccer(60));    // past zero: the spread stops
    }
}
