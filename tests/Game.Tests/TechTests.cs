using System.Linq;
using StandInServer;
using Xunit;

/// <summary>
/// Technology and troop strengthening, played from Home by a new player (Alloy 2000, Crystal 1000,
/// Fuel 0, Tokens 100, level 1, 10 Alloy Plates; Fighter and Frigate researched at level 1, Cruiser not).
/// </summary>
public class TechTests
{
    /// <summary>Opens the tech center (its first click opens it at once while research waits; later the function button).</summary>
    static void OpenTechCenter()
    {
        Play.Do("click TechCenter1", "run 10");
        if (Host.Find("TechnologyUI").Count == 0) Play.Do("click FunctionBtn");
        Play.Do("wait TechnologyUI", "run 30");
    }

    /// <summary>
    /// The record's Alloy, Crystal, Fuel, Tokens, Alloy Plates, technology levels ("id:level"; from 11 on the Exchange
    /// Workshop's magic), research under way ("id>level") and strengthen levels ("troop:levels").
    /// </summary>
    static string Record()
    {
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            return p.Money + " " + p.Ore + " " + p.SeniorOre + " " + p.Token + " plates " + p.Items.Find(x => x.Id == 2001)?.Num
                + " tech " + string.Join(",", p.Technologies.Where(t => t.Id < 11).Select(t => t.Id + ":" + t.Num))
                + " research " + string.Join(",", p.Produce.Where(r => r.Type <= 2).Select(r => r.DataType + ">" + r.Data))
                + " strengthened " + string.Join(" ", p.TroopStrengthen.Select(t => t.Troop + ":" + string.Join(",", t.Levels)));
        }
    }

    /// <summary>Runs frames until the server's record reads want (its requests are on their way).</summary>
    static void ServerHolds(string want)
    {
        string got = Record();
        for (int i = 0; i < 100 && got != want; i++, got = Record()) Play.Do("run 3");
        Assert.Equal(want, got);
    }

    // With no Fuel the research of Cruisers (200 Alloy, 100 Crystal, 50 Fuel) brings the exchange dialog,
    // cancelled it spends and sends nothing; with 100 Fuel the research starts.
    [Fact]
    public void OpenTechnology()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Assert.Contains("Ready to research.", Play.Do("show panelOpenObj/TechCenterDynUIElem0/openConditionLabel"));
        Assert.Contains("Research Cruiser?", Play.Do("click panelOpenObj/TechCenterDynUIElem0", "wait TechOpenConfirmUI", "show infoLabel"));
        Assert.Contains("Not enough resources", Play.Do("click ConfirmBtn", "wait MoneyUI", "show MoneyUI"));
        Play.Do("click MoneyUI/CancelButton", "run 30");
        ServerHolds("2000 1000 0 100 plates 10 tech 1:1,2:1 research  strengthened ");

        lock (Play.Servers.Sync) Play.Record.SeniorOre = 100;
        Play.SignInAgain();
        OpenTechCenter();
        Play.Do("click panelOpenObj/TechCenterDynUIElem0", "wait TechOpenConfirmUI", "click ConfirmBtn", "run 30");
        Assert.Contains("Researching...", Play.Do("show panelOpenObj/TechCenterDynUIElem0/openConditionLabel"));
        Assert.Contains("moneyLabel3 \"50\"", Play.Do("show TechnologyUI/moneyLabel3"));
        ServerHolds("1800 900 50 100 plates 10 tech 1:1,2:1 research 3>1 strengthened ");
    }

    // Frigates need a higher tech center (the panel says so, a click opens nothing); Fighters level 1 -> 2
    // (100 Alloy, 50 Crystal, 2 Alloy Plates, 10 s): cancelled for the cost back, started again and sped up (1 token);
    // then 2 -> 3 (150, 80, 3, 20 s) waited out and finished with a click on the tech center.
    [Fact]
    public void LevelUpFinishSpeedUpCancel()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10");
        Assert.Contains("Upgrade the Tech Center to go past level 1.", Play.Do("show panelLvupObj/TechCenterDynUIElem2/conditionLabel"));
        Play.Do("click panelLvupObj/TechCenterDynUIElem2", "run 5");
        Assert.Empty(Host.Find("TechLvUpConfirmUI"));

        Play.Do("click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "run 5");
        Assert.Contains("Upgrade Fighter to level 2", Play.Do("show TechLvUpConfirmUI/titleLabel"));
        Play.Do("click objBtnConfirm", "run 30");
        ServerHolds("1900 950 0 100 plates 8 tech 1:1,2:1 research 1>2 strengthened ");
        Play.Do("click TechnologyUI/CloseBtn", "run 10", "click TechCenter1", "run 10", "click CancelBtn", "wait BuildCancelLevel", "click mBtnOk", "run 30");
        Assert.Contains("mMoneyLabel \"2000\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("2000 1000 0 100 plates 10 tech 1:1,2:1 research  strengthened ");

        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "click objBtnConfirm", "run 30");
        Play.Do("click TechnologyUI/CloseBtn", "run 10", "click TechCenter1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "click mBtnOk", "run 30");
        ServerHolds("1900 950 0 99 plates 8 tech 1:2,2:1 research  strengthened ");

        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "click objBtnConfirm", "run 30");
        Play.Do("click TechnologyUI/CloseBtn", "run 700", "click TechCenter1", "run 30");
        ServerHolds("1750 870 0 99 plates 5 tech 1:3,2:1 research  strengthened ");
        OpenTechCenter();
        Assert.Contains("\"Lv:3\"", Play.Do("click tabBtnLv", "run 10", "show panelLvupObj/TechCenterDynUIElem0/conditionLabel"));
    }

    // The state panel's tech bar lists the Fighter's research (level 1 to 2, 10 s) and finishes all research
    // at once for its token, on both sides.
    [Fact]
    public void StatePanelFinishesAllResearch()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "click objBtnConfirm", "run 30", "click TechnologyUI/CloseBtn", "run 10");
        Assert.Contains("\"Fighter to level 2: 00:00:0", Play.Do("click mTriBtn", "run 60", "show infoBars[2]"));
        Assert.Contains("Finish all research now for 1 tokens?", Play.Do("click infoBars[2]/SpeedUpBtn", "wait MoneyUI 30", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 30");
        ServerHolds("1900 950 0 99 plates 8 tech 1:2,2:1 research  strengthened ");
    }

    // The quick level-up wants VIP level 10 (100 tokens topped up, put on the record); then Fighters go from
    // level 1 up both levels open at once (250 Alloy, 130 Crystal, 5 Alloy Plates and 2 tokens for the 30 s of research).
    [Fact]
    public void QuickLevelUp()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "run 5");
        Assert.Contains("Reach VIP level 10 to use this.", Play.Do("click objVipLvUp", "run 5", "show PublicinfoUI"));
        Assert.Empty(Host.Find("QuickUPUI"));

        lock (Play.Servers.Sync) Play.Record.RechargeToken = 100;
        Play.SignInAgain();
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "run 5");
        string dialog = Play.Do("click objVipLvUp", "wait QuickUPUI", "run 5", "show QuickUPUI");
        Assert.Contains("labelCur \"2\"", dialog);
        Assert.Contains("labelTitleUpLv \"To level 3\"", dialog);
        Play.Do("click QuickUPUI/objBtnConfirm", "run 30");
        Assert.Contains("Fighter reached level 3.", Play.Do("show PublicinfoUI"));
        Assert.Contains("mMoneyLabel \"1750\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("1750 870 0 98 plates 5 tech 1:3,2:1 research  strengthened ");
    }

    // Strengthening opens at level 10; at level 10 Cruisers (not researched) cannot be strengthened, the
    // Fighters' attack is strengthened twice (100 then 200 Alloy, 2 Alloy Plates each), the second click after the
    // one-second wait the screen asks for; their defence, kept at 9, goes to the top level 10 (1000 Alloy, 2 Alloy
    // Plates), where the next click is refused.
    [Fact]
    public void StrengthenTroops()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Assert.Contains("Reach level 10 to open this.", Play.Do("click TroopTopLvBtn", "run 5", "show PublicinfoUI"));
        Assert.Empty(Host.Find("ToplvDataUI"));

        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 10;
            Play.Record.TroopStrengthen.Add(new StrengthenRecord { Troop = 1, Levels = new ushort[] { 0, 9, 0, 0 } });
        }
        Play.SignInAgain();
        OpenTechCenter();
        Play.Do("click TroopTopLvBtn", "wait ToplvDataUI", "run 10");
        Assert.Contains("Research this troop first.", Play.Do("click Template[1]/strengthenBtn", "run 5", "show PublicinfoUI"));
        Play.Do("click Template[0]/strengthenBtn", "wait StrengthenUpUI", "run 10");
        Play.Do("click Attr[0]/OkBtn", "run 60", "click Attr[0]/OkBtn", "run 60", "click Attr[1]/OkBtn", "run 60");
        Assert.Contains("This is at its top level.", Play.Do("click Attr[1]/OkBtn", "run 5", "show PublicinfoUI"));
        Assert.Contains("AttrLevel \"2\"", Play.Do("show Attr[0]/AttrLevel"));
        Assert.Contains("AttrValue \"2\"", Play.Do("show Template[0]/AttrValue"));
        Assert.Contains("mMoneyLabel \"700\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("700 1000 0 100 plates 4 tech 1:1,2:1 research  strengthened 1:2,10,0,0");
    }

    // Rules: what the server keeps comes back at the next sign-in: strengthen levels, and research under way with
    // the time it has left, which then finishes as before.
    [Fact]
    public void KeptOverSignIn()
    {
        Play.NewPlayerAtHome();
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "click objBtnConfirm", "run 30");
        ServerHolds("1900 950 0 100 plates 8 tech 1:1,2:1 research 1>2 strengthened ");
        lock (Play.Servers.Sync) Play.Record.TroopStrengthen.Add(new StrengthenRecord { Troop = 2, Levels = new ushort[] { 0, 3, 0, 1 } });
        Play.SignInAgain();
        Assert.Equal(new ushort[] { 0, 3, 0, 1 }, Player.TroopStrengthen[2].m_uStrengthenLv);
        ulong left = TechCenterDelegate.GetTechCenterProduceRemainTime(HomeData.GetBuildGuidByType((int)BuildType.TechCenter), Player.GetCurServerTime());
        Assert.InRange(left, 1ul, 20ul);   // 10 s, as the server's clock and the client's (frames) count them
        Play.Do("run 700", "click TechCenter1", "run 30");
        ServerHolds("1900 950 0 100 plates 8 tech 1:2,2:1 research  strengthened 2:0,3,0,1");
    }

    // The Info button of a building's list: the shipyard's opens the plain info panel (BuildLookOnUI, which has no script
    // in src/); the tech center's, while Fighters go to level 2, shows the research under way and its time left, closed
    // by its exit button.
    [Fact]
    public void LookOnResearch()
    {
        Play.NewPlayerAtHome();
        Play.Do("click ShipFactory1", "run 10", "click LookUpBtn", "wait BuildLookOnUI 100");
        OpenTechCenter();
        Play.Do("click tabBtnLv", "run 10", "click panelLvupObj/TechCenterDynUIElem0", "wait TechLvUpConfirmUI", "click objBtnConfirm", "run 30");
        string shown = Play.Do("click TechnologyUI/CloseBtn", "run 10", "click TechCenter1", "run 10", "click LookUpBtn", "wait TechlvupLookOnUI 100", "run 40", "show TechlvupLookOnUI");
        Assert.Contains("labelName \"Fighter\"", shown);
        Assert.Contains("labelTip \"Upgrading to level 2.\"", shown);
        Assert.Contains("labelTime \"00:00:", shown);
        Play.Do("click objBtnExit", "waitgone TechlvupLookOnUI 100");
    }
}
