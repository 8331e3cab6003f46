using System.Linq;
using StandInServer;
using Xunit;

/// <summary>
/// Gems, played from the Gem Lab by a new player, whose bag holds Ruby x4 (attack), Sapphire x3
/// (defence) and the Pulse Cannon with two holes (Alloy 2000).
/// </summary>
public class GemTests
{
    static void OpenGemLab()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Gem1", "run 10", "click FunctionBtn", "wait GemMainUI", "run 30");
    }

    static string Record()
    {
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            return p.Money + " " + string.Join(",", p.Items.Where(x => x.Id > 3000).Select(x => x.Id + "x" + x.Num)) + " " + string.Join(",", p.Equips[0].Gems);
        }
    }

    /// <summary>Runs frames until the server's record reads want (the requests are on their way).</summary>
    static void ServerHolds(string want)
    {
        for (int i = 0; i < 100 && Record() != want; i++) Play.Do("run 3");
        Assert.Equal(want, Record());
    }

    // Inlaying before a piece is chosen only says so; the Ruby and the Sapphire go into the Pulse Cannon's two
    // holes. Removing with no gem chosen only says so; the Ruby comes out for 50 Alloy.
    [Fact]
    public void InlayAndRemoveGems()
    {
        OpenGemLab();
        Play.Do("click EquipInlayBtn", "run 30", "click InlayBtn", "run 5");
        Assert.Contains("Choose the equipment first.", Play.Do("show PublicinfoUI"));
        Play.Do("click PackageEquipBtn", "run 30", "click EquipListRoot/EquipTemplate(Clone)[0]", "run 30");
        Play.Do("click GemListRoot/GemTemplate(Clone)[1]", "click GemListRoot/GemTemplate(Clone)[0]", "click InlayBtn", "run 30");
        Assert.Contains("The gems are set.", Play.Do("show PublicinfoUI"));
        ServerHolds("2000 3001x3,3101x2 3001,3101,0,0,0");
        Play.Do("click Tabs/GemRemoveBtn", "run 30", "click PackageEquipBtn", "run 30", "click EquipListRoot/EquipTemplate(Clone)[0]", "run 30");
        Assert.Contains("Choose the gems to take out first.", Play.Do("click GemRemoveObj/GemRemoveBtn", "run 5", "show PublicinfoUI"));
        Assert.Contains("CurrencyText \"50\"", Play.Do("click InlayGemList[0]", "run 5", "show CostCurrency"));
        Assert.Contains("The gems are out.", Play.Do("click GemRemoveObj/GemRemoveBtn", "run 30", "show PublicinfoUI"));
        ServerHolds("1950 3001x4,3101x2 0,3101,0,0,0");
    }

    // A Ruby II is pressed from three Rubies for 100 Alloy, a second one lacks Rubies; replacing with two
    // Sapphires chosen only says so, three Sapphires become an Emerald for 100 Alloy.
    [Fact]
    public void ComposeAndReplaceGems()
    {
        OpenGemLab();
        Assert.Contains("CurGemCount \"4\"", Play.Do("click SlotList[0]", "wait GemComposeUI", "run 30", "show CurGemCount"));
        Assert.Contains("Composed: Ruby IIx1", Play.Do("click composeBtn", "run 30", "show PublicinfoUI"));
        Assert.Contains("Not enough gems to compose.", Play.Do("click composeBtn", "run 5", "show PublicinfoUI"));
        ServerHolds("1900 3001x1,3101x3,3002x1 0,0,0,0,0");
        Play.Do("click GemComposeUI/ExitBtn", "run 10", "click GemRandomCompBtn", "run 30");
        Play.Do("click ParentObj/SlotTemplate(Clone)[0]", "click ParentObj/SlotTemplate(Clone)[0]", "click ReplaceBtn", "run 5");
        Assert.Contains("Choose three gems first.", Play.Do("show PublicinfoUI"));
        Assert.Contains("Replaced: Emerald", Play.Do("click ParentObj/SlotTemplate(Clone)[0]", "click ReplaceBtn", "run 30", "show PublicinfoUI"));
        ServerHolds("1800 3001x1,3002x1,3201x1 0,0,0,0,0");
    }

    // Composing: whole batches of lower gems, then one more batch where the leftover lower gems and the common gems
    // (at most the recipe's mCommonGemNum, here 1 Prism) make it up.
    [Fact]
    public void ALeftoverBatchIsMadeUpWithCommonGemsUpToTheCap()
    {
        Table<ItemField>.Load("English/Table/Share/Item");
        Table<GemInfoField>.Load("English/Table/Share/GemInfo");
        Table<GemComposeField>.Load("English/Table/Share/GemCompose");
        var held = Player.GemItems.Values.ToList();
        try
        {
            int[] Count(uint rubies, uint prisms)
            {
                Player.GemItems.Clear();
                Player.GemItems[3001] = new ItemArchive { mItemId = 3001, mItemNum = rubies };
                Player.GemItems[3901] = new ItemArchive { mItemId = 3901, mItemNum = prisms };
                int n, common, left;
                ItemOperate.GetComposeCount(3002, out n, out common, out left);
                return new[] { n, common, left };
            }
            Assert.Equal(new[] { 2, 1, 2 }, Count(5, 3));
            Assert.Equal(new[] { 1, 0, 0 }, Count(4, 3));
        }
        finally
        {
            Player.GemItems.Clear();
            foreach (ItemArchive a in held) Player.GemItems[a.mItemId] = a;
        }
    }
}
