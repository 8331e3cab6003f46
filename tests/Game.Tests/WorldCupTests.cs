using System;
using Xunit;

/// <summary>The world cup (issue 11, job 7) through the start, with the shared fixture Play.</summary>
public class WorldCupTests
{
    // Job 7, the entry, renting and the sign-up: the Cup Ensign's handbook (Stronger guide, Equipment, Technology) links
    // to the world cup (GoTo 3); the server's data opens WorldCupRentUI, whose shop lists the PvpWorldCupTroops rows. Sign
    // up opens WorldCupDisposeUI against the sparring fleet (GameConfig 170, MapDeploy 951). While the cup runs
    // (ActivityOpen row 13, 23:00-24:00 on the server's clock, which the test moves) its Sign up is refused. At noon the
    // Frigate is rented for 1500 alloy (the Fighter then costs more than is left); the sign-up places it in the team
    // (CGTeamData op 3), which the server keeps with the sign-up, and the screens offer Save and Arrange instead. Practice
    // fights the sparring fleet with that team (BT_WORLDCUP_SIMULATE, won by the server's win byte).
    [Fact]
    public void SignUp()
    {
        try
        {
            MoveServerClockTo(23 * 3600 + 1800);
            Play.NewPlayerAtHome();
            string shown = Play.Do(Open());
            Assert.Contains("labelName \"Frigate\"", shown);
            Assert.Contains("labelMoney \"800\"", shown);
            shown = Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "show WorldCupDisposeUI");
            Assert.Contains("OtherLabelName \"Sparring Fleet\"", shown);
            Play.Do("click WorldCupDisposeUI/objSignUp", "run 30");
            Assert.Contains("txtLabel \"Sign-up for the World Cup is closed.\"", Play.Do("show PublicinfoUI"));
            Assert.Equal(0, Play.Record.WorldCupFlag);

            MoveServerClockTo(12 * 3600);
            Play.SignInAgain();
            Play.Do(Open());
            shown = Play.Do("click objShopItem(Clone)[1]/objSelBtn", "wait AgainToVerifyUI 60", "run 5", "click OKButton", "run 30", "show WorldCupRentUI");
            Assert.Contains("mCurMoneyLabel \"500\"", shown);
            Assert.Contains("objDisposeItem(Clone)", shown);
            shown = Play.Do("click objShopItem(Clone)[0]/objSelBtn", "wait AgainToVerifyUI 60", "run 5", "click OKButton", "wait MoneyUI 60", "run 5", "show MoneyUI");
            Assert.Contains("mLakeRes \"Not enough resources\"", shown);
            Play.Do("click MoneyUI/CancelButton", "waitgone MoneyUI 60");
            Assert.Equal(new[] { 201 }, Play.Record.WorldCupTroops);
            Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "click WorldCupDisposeUI/objSignUp", "run 30");
            Assert.Contains("txtLabel \"Signed up for the World Cup.\"", Play.Do("show PublicinfoUI"));
            Assert.Contains("objSave []", Play.Do("show WorldCupDisposeUI"));
            Assert.Contains("objDisposeBtn []", Play.Do("show WorldCupRentUI"));
            Assert.Equal(1, Play.Record.WorldCupFlag);
            Assert.Contains(201u, Play.Record.WorldCupTeam);
            shown = Play.Do("click objSimulateBattle", "wait BattleCalculate 6000", "run 10", "show BattleCalculate");
            Assert.Contains("mEnemyName \"Sparring Fleet\"", shown);
            Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "wait HomeMainUI 300");
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    static string[] Open()
    {
        return new[] { "click StrongerBtn", "wait StrongerUI 300", "run 10", "click EquipHelpBtn", "run 10", "click mTechnologyBtn", "run 10",
            "click mChildUI(Clone)[0]", "wait EquiphandbookUI 300", "run 10", "click mGotoBtn", "wait WorldCupRentUI 300", "run 10", "show WorldCupRentUI" };
    }

    /// <summary>Moves the stand-in server's clock on to the next time of day second (in the server's time zone).</summary>
    static void MoveServerClockTo(int second)
    {
        DateTime now = DateTime.UtcNow.AddSeconds(StandInServer.Servers.ClockOffset).AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
        DateTime at = now.Date.AddSeconds(second);
        if (at <= now) at = at.AddDays(1);
        StandInServer.Servers.ClockOffset += (long)(at - now).TotalSeconds;
    }
}
