using System.Linq;
using Xunit;

public class BattleJobTests
{
    static void LoadBattleTables()
    {
        Table<SpellField>.Load("English/Table/Share/Spell");
        Table<SkillEffectLogicField>.Load("English/Table/Share/SkillEffectLogic");
        Table<SkillAreaEffectField>.Load("English/Table/Share/SkillAreaEffect");
        Table<LeadShipField>.Load("English/Table/Share/Ship");
        Table<MonsterField>.Load("English/Table/Share/Monster");
        Table<MonsterTeamField>.Load("English/Table/Share/MonsterTeam");
        Table<MapDeployField>.Load("English/Table/Share/MapDeploy");
        Table<DeployField>.Load("English/Table/Share/Lineup");
        Table<SkillScaleField>.Load("English/Table/Share/SkillScale");
        Table<GameConfigField>.Load("English/Table/Share/GameConfigInfo");
    }

    // A PvE fight as the server sends it: the main ship (Ship 10101, skill Cannon) against the raiders of deploy 901.
    static BattleDataPacket Packet(uint seed)
    {
        BattleDataPacket p = new BattleDataPacket { LogicType = BattleLogicType.BT_NAVIGATE, m_DeployID = 901, mRandSeed = seed };
        p.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVE;
        p.m_SelfData.m_BattleType = (byte)BattleSelfResult.BattleType.BTTYPE_PVE_PVP;
        BattlePlayerData self = p.m_SelfData.m_PlayerData;
        self.mShipMemory.m_Type = 10101;
        self.mShipMemory.m_Prop.SetAttr((int)BasePropertyType.ePROYERTY_ATTACK, 80);
        self.mShipMemory.m_Prop.SetAttr((int)BasePropertyType.ePROYERTY_MAX_HP, 1000);
        self.mShipMemory.m_Prop.SetAttr((int)BasePropertyType.ePROYERTY_HIT, 100);
        self.mShipMemory.m_Prop.SetAttr((int)BasePropertyType.ePROYERTY_SPEED, 100);
        self.mShipMemory.m_Skill[0] = 9001;
        for (int i = 0; i < 8; i++) self.mTeamData.Troop[i] = uint.MaxValue;
        self.mTeamData.Troop[0] = 10101;
        return p;
    }

    static string Fight(uint seed)
    {
        // As SCRetBattle does before each fight: the shared battle manager (internal to the game) is cleaned.
        System.Type modules = typeof(BG_BattleManager).Assembly.GetType("BG_GameLogicModuleManager");
        object instance = modules.GetMethod("GetInstance").Invoke(null, null);
        BG_BattleManager manager = (BG_BattleManager)modules.GetMethod("GetBattleManager").Invoke(instance, null);
        manager.Clean();
        BG_BattleBalance balance = BG_BattleGenerator.GenerateBalance(Packet(seed));
        return manager.Valuate.mbFriendWin + ":" + string.Join(",", balance.m_Record.Effects.Select(e =>
            e.m_SkillID + "/" + string.Join("/", Enumerable.Range(0, e.m_ResultCount).Select(i => e.m_Result[i].m_SelfIndex + "=" + e.m_Result[i].m_Damage))));
    }

    [Fact]
    public void SameSeedAndTeamsGiveTheSameFight()
    {
        LoadBattleTables();
        string first = Fight(7);
        Assert.Contains("9001/8=", first);
        Assert.Equal(first, Fight(7));
        Assert.NotEqual(first, Fight(8));
    }

    // The start places the battle emulator on request (GAME_BATTLE_EMULATOR = rounds); at the login screen (the
    // tables loaded) a click on its GUI button runs the fight of its inspector values that many times and shows the
    // averaged report: the main ship with its skill, and the raiders; a click beside the button runs nothing.
    [Fact]
    public void BattleEmulatorReport()
    {
        System.Environment.SetEnvironmentVariable("GAME_BATTLE_EMULATOR", "20");
        Play.Boot(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game_" + System.Guid.NewGuid().ToString("N")));
        Assert.Contains("[测试开始]", Host.Execute("gui"));
        Assert.DoesNotContain("Cannon", Host.Execute("gui 10 10"));
        string report = Host.Execute("gui 640 20");
        Assert.Contains("Main\t10101\tVanguard\n", report);
        Assert.Contains("9001\tCannon\t", report);
        Assert.Contains("Monster\t9001\tRaider\n", report);
    }
}
