using System.Linq;
using Xunit;

/// <summary>Commanders (issue 7) through the start, with the shared fixture Play.</summary>
public class CommanderTests
{
    // A new player comes to Home with the server's commander in office: the one Player.CurCommanderGUID takes.
    [Fact]
    public void NewPlayerHasCommanderInOffice()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Assert.Equal(c.muCommanderGUID.Value, Player.CurCommanderGUID);
        Assert.Equal(1, Play.Record.Commanders.Single().mParam);
    }

    // Job 1: the Command Post's recruit page lists the rolled pool; recruiting one pays its price and adds it.
    [Fact]
    public void RecruitCommander()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30");
        CommanderArchive offer = CommanderOpeater.GetRecruitPoolCommander(2);
        int price = Table<CommanderRecruitField>.GetField(offer.muCommanderType).mCostMoney;
        Play.Do("click CommanderTemplate(Clone)[2]/RecruitButton", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30", "click SelfPageBtn", "run 30");
        Assert.Equal(2, Player.Commander.Count);
        Assert.Contains(Player.Commander.Values, x => x.muCommanderType == offer.muCommanderType && x.mParam == 0);
        Assert.Equal(2000u - (uint)price, Player.PlayerBase.muMoney);
        Assert.Contains("Appoint", Play.Do("show CommanderList"));
    }

    // Job 1, the refresh: each paid refresh costs RefurbishCostMoney tokens (after the confirmation); with too few
    // tokens left the spend opens the currency dialog, which says so, and nothing is paid.
    [Fact]
    public void RefreshUntilTokensRunOut()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30");
        uint cost = GameConfigField.GetValue(Logic.GameConfigKeys.RefurbishCostMoney);
        uint tokens = Player.PlayerBase.muToken;
        for (; Player.PlayerBase.muToken >= cost; tokens -= cost)
        {
            System.Threading.Thread.Sleep(1100);
            Play.Do("click RefurbishBtn", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 30");
            Assert.Equal(tokens - cost, Player.PlayerBase.muToken);
        }
        System.Threading.Thread.Sleep(1100);
        string shown = Play.Do("click RefurbishBtn", "wait MoneyUI/OKButton 60", "show MoneyUI");
        Assert.Contains("Not enough resources", shown);
        Assert.Equal(tokens, Player.PlayerBase.muToken);
    }

    // Job 2: a commander's page opens from its card under My commanders; with too little commander experience in
    // the pool, levelling up only tips so and changes nothing.
    [Fact]
    public void LevelUpNeedsExperience()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10");
        string shown = Play.Do("click LevelUpBtn", "run 5", "show");
        Assert.Contains(Table<StrDicField>.GetField(124).mStrContent, shown);
        Assert.Equal(1, c.muLevel);
    }

    // Jobs 6 and 2: dismissing a recruit returns commander experience (CommanderDel), which levels the commander in
    // office up on its page.
    [Fact]
    public void DismissRecruitThenLevelUp()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30",
            "click CommanderTemplate(Clone)[2]/RecruitButton", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30", "click SelfPageBtn", "run 30");
        Play.Do("click CommanderTemplate(Clone)[1]/DismissalBtn", "wait CommanderDelUI/OKBtn 60", "click CommanderDelUI/OKBtn", "run 30");
        Assert.Single(Player.Commander);
        uint exp = Player.PlayerBase.mCommanderExp;
        Play.Do("click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10", "click LevelUpBtn", "run 30");
        Assert.Equal(2, c.muLevel);
        Assert.Equal(exp - 100, Player.PlayerBase.mCommanderExp);
    }
}
