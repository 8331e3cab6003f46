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
}
