using System;
using Xunit;

/// <summary>
/// Magic on equipment, played from Home by a new player (Alloy 2000, Crystal 1000), whose Exchange
/// Workshop opens the weapon technologies Overcharge and Focus Lens at level 0 (level-up 600 Crystal, one level; from
/// Overcharge level 1 an even chance).
/// </summary>
public class MagicTests
{
    static string Tech(uint id)
    {
        lock (Play.Servers.Sync) return Play.Record.Ore + " " + Play.Record.Technologies.Find(t => t.Id == id)?.Num;
    }

    /// <summary>Runs frames until the server's record reads want (the requests are on their way).</summary>
    static void ServerHolds(Func<string> read, string want)
    {
        for (int i = 0; i < 100 && read() != want; i++) Play.Do("run 3");
        Assert.Equal(want, read());
    }

    // At the Exchange Workshop, Overcharge at level 0 cannot go down; it goes up for 600 Crystal, the next
    // level-up lacks Crystal (the token exchange is offered and cancelled); going down returns the 600.
    [Fact]
    public void TechnologyUpAndDown()
    {
        Play.NewPlayerAtHome();
        Play.Do("click ChangeFactory1", "run 10", "click FunctionBtn", "wait MagicUppUI", "run 30", "click objLvDownBtn", "run 5");
        Assert.Contains("This technology is already at level 0.", Play.Do("show PublicinfoUI"));
        Assert.Contains("\"Fleet Attack +10\"", Play.Do("click objLvUpBtn", "run 30", "show labelAttrName"));
        ServerHolds(() => Tech(11), "400 1");
        Play.Do("run 60", "click objLvUpBtn", "run 30", "click MoneyUI/CancelButton", "run 10");
        Assert.Contains("Level down and get back 600 Crystal?", Play.Do("click objLvDownBtn", "run 10", "show AgainToVerifyUI"));
        Assert.Contains("\"Fleet Attack +5\"", Play.Do("click AgainToVerifyUI/OKButton", "run 30", "show labelAttrName"));
        ServerHolds(() => Tech(11), "1000 0");
    }

    // At the workshop's magic tab, the bag's Pulse Cannon takes Overcharge (listed as Attack+) for 200 Alloy;
    // adding the same magic again is refused.
    [Fact]
    public void MagicOnEquipment()
    {
        Play.NewPlayerAtHome();
        Play.Do("click EquipBtn", "wait EquipUpUI", "run 30", "click uiTabMaigcBtn", "run 30", "click objToUnWear", "run 30");
        Assert.Contains("labelEquipName \"[00FF00]Pulse Cannon\"", Play.Do("show objPanelEquip"));
        Assert.Contains("labelAttrName \"Attack+\"", Play.Do("show objPanelFather/objPanelTemplate(Clone)[0]"));
        Play.Do("click objPanelFather/objPanelTemplate(Clone)[0]", "run 30", "click objBtnComfirm", "run 30");
        Assert.Contains("labelEquipTechAttrValue \"5\"", Play.Do("show objPanelEquip"));
        Assert.Contains("This equipment already carries that magic.", Play.Do("click objBtnComfirm", "run 5", "show PublicinfoUI"));
        ServerHolds(() => { lock (Play.Servers.Sync) return Play.Record.Money + " " + Play.Record.Equips[0].MagicAdd; }, "1800 1100");
    }

    // Overcharge at level 1, on a common seed whose roll misses the even chance, fails its level-up: the 600
    // Crystal are gone, the level stays, and the failure screen (FailedUI) closes by itself.
    [Fact]
    public void TechnologyLevelUpFails()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Technologies.Find(t => t.Id == 11).Num = 1;
            Play.Record.RandSeeds[(int)RandomSeedType.eRST_COMMEN] = 100000;
        }
        Play.SignInAgain();
        Play.Do("click ChangeFactory1", "run 10", "click FunctionBtn", "wait MagicUppUI", "run 30", "click objLvUpBtn", "wait FailedUI 30");
        Play.Do("waitgone FailedUI 60");
        ServerHolds(() => Tech(11), "400 1");
    }

    // Going down to level 0 gives back the level-up price of each level below the current one, in the currency of the
    // technology's level-0 row.
    [Fact]
    public void LevelDownReturnsThePricesOfTheLevelsBelow()
    {
        Table<MagicAddField>.Load("English/Table/Share/MagicAdd");
        int type, money;
        MagicAddLogic.MagicAddTechLvDownInfo(1103, out type, out money);
        Assert.Equal(new[] { (int)CurrencyType.ORE, 1800 }, new[] { type, money });
        MagicAddLogic.MagicAddTechLvDownInfo(1199, out type, out money);
        Assert.Equal(new[] { -1, 0 }, new[] { type, money });
    }
}
