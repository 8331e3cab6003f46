using System.Linq;
using StandInServer;
using Xunit;

/// <summary>
/// The troop and ship factories and technology, played from Home by a new player (Money 2000, Ore 1000,
/// Token 100; technologies 1 Fighter and 2 Frigate known, 3 Cruiser not).
/// </summary>
public class FactoryTests
{
    static void OpenBarracks()
    {
        Play.NewPlayerAtHome();
        Play.Do("click TroopFactory1", "run 10", "click FunctionBtn", "wait TroopFactoryUI", "run 30");
    }

    /// <summary>Queues the most of the troop row at index (the dialog's max button), or count of them.</summary>
    static void Queue(int row, int count)
    {
        Play.Do("click uiTroopTemplete[" + row + "]", "wait uiProduceInfoDlg", "run 5");
        if (count == 0) Play.Do("click uiMaxMake");
        for (int i = 1; i < count; i++) Play.Do("click AddBtn");
        Play.Do("click uiEnsure", "run 30");
    }

    /// <summary>The record's Alloy, Crystal, Fighters and Frigates held, and the troops queued ("type x count").</summary>
    static string Record()
    {
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            return p.Money + " " + p.Ore + " troops " + string.Join(",", new uint[] { 1, 2 }.Select(t => p.Troops.Find(c => c.Id == t)?.Num ?? 0))
                + " queued " + string.Join(",", p.Produce.SelectMany(r => r.Produce).Select(c => c.Id + "x" + c.Num));
        }
    }

    /// <summary>Runs frames until the server's record reads want (its requests are on their way).</summary>
    static void ServerHolds(string want)
    {
        string got = Record();
        for (int i = 0; i < 100 && got != want; i++, got = Record()) Play.Do("run 3");
        Assert.Equal(want, got);
    }

    // 20 Fighters and 20 Frigates cost more Alloy than held: the exchange dialog, cancelled, spends nothing and
    // sends nothing; then 3 Fighters (50 Alloy, 20 Crystal each) and 1 Frigate (80, 40) are trained.
    [Fact]
    public void TrainTroops()
    {
        OpenBarracks();
        Assert.Contains("Research this troop in the tech center first", Play.Do("show uiTroopTemplete[1]"));
        Queue(0, 0);
        Queue(2, 0);
        Assert.Contains("Not enough resources", Play.Do("click uibtEnsure", "wait MoneyUI", "show MoneyUI"));
        Play.Do("click MoneyUI/CancelButton", "run 30");
        Assert.Equal(2000u, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        ServerHolds("2000 1000 troops 0,0 queued ");

        Play.Do("click TroopFactory1", "run 10", "click FunctionBtn", "wait TroopFactoryUI", "run 30");
        Queue(0, 3);
        Queue(2, 1);
        Assert.Contains("uiAllMakeTime \"00:00:50\"", Play.Do("show uiAllMakeTime"));
        Play.Do("click uibtEnsure", "run 30");
        Assert.Contains("mMoneyLabel \"1770\"", Play.Do("show mResourceInfoBar"));
        Assert.Contains(Player.BuildProduce, b => b.GetCtrlType() == BuildFunCtrlEnum.TroopMake);
        ServerHolds("1770 900 troops 0,0 queued 1x3,2x1");
    }

    // Of 3 Fighters and 1 Frigate the first Fighter is gathered (a click on the barracks) after its 10 s; with no
    // tokens (on the record) the speed-up is refused (the top-up offer declined); with them the rest is done at once for
    // the token of its time left (under a minute); 2 more Fighters are queued and cancelled, their cost back.
    [Fact]
    public void GatherSpeedUpAndCancel()
    {
        OpenBarracks();
        Queue(0, 3);
        Queue(2, 1);
        Play.Do("click uibtEnsure", "run 400", "click TroopFactory1", "run 10");
        ServerHolds("1770 900 troops 1,0 queued 1x2,2x1");

        lock (Play.Servers.Sync) Play.Record.Token = 0;
        Play.SignInAgain();
        Play.Do("click TroopFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "click mBtnOk", "run 5");
        Assert.Contains("You do not have enough tokens.", Play.Do("show PublicinfoUI"));
        Play.Do("wait MoneyShopTSUI", "click MoneyShopTSUI/uiCancel", "run 10");
        ServerHolds("1770 900 troops 1,0 queued 1x2,2x1");
        lock (Play.Servers.Sync) Play.Record.Token = 100;
        Play.SignInAgain();
        Assert.Contains("Finish now for 1 tokens?", Play.Do("click TroopFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "show BuildSpeedUI"));
        Play.Do("click mBtnOk", "run 30");
        ServerHolds("1770 900 troops 3,1 queued ");
        Assert.Equal(99u, Play.Record.Token);

        Play.Do("click TroopFactory1", "run 10", "click FunctionBtn", "wait TroopFactoryUI", "run 30");
        Assert.Contains("\"x3\"", Play.Do("show uiTroopTemplete[0]/uiCurrentCount"));
        Queue(0, 2);
        Assert.Contains("mMoneyLabel \"1670\"", Play.Do("click uibtEnsure", "run 30", "show mResourceInfoBar"));
        Play.Do("click TroopFactory1", "run 10", "click CancelBtn", "wait BuildCancelLevel", "click mBtnOk", "run 30");
        Assert.Contains("mMoneyLabel \"1770\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("1770 900 troops 3,1 queued ");
    }

    // The home screen's state panel. With no troops in training its troop bar shows the speed-up guide (the
    // guidance step StatesInfoPanel.EventStoryID, 0, is a new player's), which closes; with 3 Fighters queued it
    // finishes every troop order at once for the token of its time left, on both sides.
    [Fact]
    public void StatePanelFinishesAllTroopOrders()
    {
        Play.NewPlayerAtHome();
        Play.Do("click mTriBtn", "run 60", "click infoBars[1]/SpeedUpBtn", "wait MoneyGuidUI 30", "click MoneyGuidUI/OkBtn", "waitgone MoneyGuidUI 30");
        Play.Do("click TroopFactory1", "run 10", "click FunctionBtn", "wait TroopFactoryUI", "run 30");
        Queue(0, 3);
        Assert.Contains("\"Barracks training troops: 00:00:", Play.Do("click uibtEnsure", "run 30", "click mTriBtn", "run 60", "show infoBars[1]"));
        Assert.Contains("Finish all troop training now for 1 tokens?", Play.Do("click infoBars[1]/SpeedUpBtn", "wait MoneyUI 30", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 30");
        ServerHolds("1850 940 troops 3,0 queued ");
        Assert.Equal(99u, Play.Record.Token);
    }

    // 3 Fighters trained (and sped up); at the star hinge dismissing Frigates (none held) only says so, 2
    // Fighters are dismissed for their cost back, the plus button stopping at the 3 held.
    [Fact]
    public void DismissTroops()
    {
        OpenBarracks();
        Queue(0, 3);
        Play.Do("click uibtEnsure", "run 30", "click TroopFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "click mBtnOk", "run 30");
        Play.Do("click StarHinge1", "run 10", "click FunctionBtn", "wait StarHingeFunUI", "run 30");
        Assert.Contains("You have none of these troops", Play.Do("click mImagObj[1]/mDismissBtn", "run 5", "show PublicinfoUI"));
        Play.Do("click mImagObj[0]/mDismissBtn", "wait mDismissTroopsUI");
        Assert.Contains("You do not have more of these troops", Play.Do("click mDismissUIMaxBtn", "click mDismissUIAddBtn", "run 5", "show PublicinfoUI"));
        Assert.Contains("mMoneyLabel \"100\"", Play.Do("click mDismissUIDelBtn", "run 5", "show mDismissTroopsUI"));
        Play.Do("click mDismissOkBtn", "run 30");
        Assert.Contains("mCountLabel \"x1\"", Play.Do("show mImagObj[0]"));
        ServerHolds("1950 980 troops 1,0 queued ");
    }

    // The barracks' info: while troops train, Info lists the queue (TroopLookOnUI) in six slots, each troop with
    // its count and time (the Frigate waits behind the Fighters: its whole 20 s); its close button shuts it.
    [Fact]
    public void LookAtTraining()
    {
        OpenBarracks();
        Queue(0, 3);
        Queue(2, 1);
        Play.Do("click uibtEnsure", "run 30", "click TroopFactory1", "run 10", "click LookUpBtn", "wait TroopLookOnUI 60", "run 5");
        string shown = Play.Do("show uiMakePanel");
        Assert.Equal(6, shown.Split("uiMakeTemplete(Clone)").Length - 1);
        Assert.Contains("uiName \"Fighter\"\n    uiCount \"x3\"", shown);
        Assert.Contains("uiName \"Frigate\"\n    uiCount \"x1\"\n    uiTime \"00:00:20\"", shown);
        Play.Do("click TroopLookOnUI/CloseBtn", "waitgone TroopLookOnUI 30");
    }
}

