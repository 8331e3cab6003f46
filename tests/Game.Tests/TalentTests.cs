using System.Linq;
using Xunit;

/// <summary>Talents through the start, with the shared fixture Play.</summary>
public class TalentTests
{
    // At level 20 and VIP 1 (VipInfo 1: two layouts) with 2 talent points, the Talent Hall's screen spends them (the first talent twice: its tip
    // shows Gunnery II at 2/3), refuses a third level without points, gives one back on a level down (CGTalentLvDown),
    // and Use saves the layout (CGTalentLvUp op 0). Reset, refused while nothing is learned, asks for and pays 20 tokens and gives back the points
    // of the level ((20 - 20 + 1) * 10, op 1), on the server too.
    // Layout 2 (kept from the screen's opening: no talents, 2 points) is switched to (CGTalentSwitch: its talents, points
    // and index become the player's, "Talent layout switched."); layout 3, greyed, needs a VIP level. The chosen layout's tab
    // draws tab_layout_down and the others tab_layout, before the switch, after it and after signing in again.
    [Fact]
    public void LearnSaveResetAndSwitch()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 20; Play.Record.TalentPoint = 2; Play.Record.RechargeToken = 10; }
        Play.SignInAgain();
        string tab = "  uiTalentCinfigList\n    Sprite [tab_layout]\n", chosen = "  uiTalentCinfigList (not clickable)\n    Sprite [tab_layout_down]\n";
        Assert.Contains(chosen + tab + tab + tab, Play.Do("click Talent1", "click FunctionBtn", "wait TalentUI 300", "run 10", "show TalentUI"));
        Assert.Contains("No talents to reset.", Play.Do("click ResetBtn", "run 5", "show"));
        string shown = Play.Do("click Template(Clone)[0]/LvUpBtn", "click Template(Clone)[0]/LvUpBtn", "click Template(Clone)[1]/LvUpBtn", "run 5", "show");
        Assert.Contains("No talent points left.", shown);
        Assert.Contains("Level \"2/3\"", shown);
        Assert.Contains("Name \"Gunnery II\"\n    Level \"2/3\"", Play.Do("click Template(Clone)[0]", "run 5", "show SkillTip", "click SkillTip/panel/CloseBtn"));
        Play.Do("click Template(Clone)[0]/LvDownBtn", "click Template(Clone)[1]/LvUpBtn", "click UseBtn", "run 10");
        Assert.Equal(new ushort[] { 101, 201 }, Play.Record.Talents.Where(t => t > 0).OrderBy(t => t));
        Assert.Equal(0u, Play.Record.TalentPoint);

        Assert.Contains("mTipsInfo \"Spend 20 tokens to reset your talents?\"", Play.Do("click ResetBtn", "wait MoneyUI/OKButton 60", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 10");
        Assert.Equal(80u, Player.PlayerBase.muToken);
        Assert.Equal(10u, Player.PlayerBase.mTalentPoint);
        Assert.All(Play.Record.Talents, t => Assert.Equal(0, t));
        Assert.Equal(10u, Play.Record.TalentPoint);
        Assert.Equal(80u, Play.Record.Token);

        Assert.Contains("Talent layout switched.", Play.Do("run 40", "click uiTalentCinfigList[1]", "run 10", "show PublicinfoUI"));
        Assert.Equal(2u, Player.PlayerBase.mTalentPoint);
        Assert.Equal(2u, Play.Record.TalentPoint);
        Assert.Contains("VIP level 10 unlocks more talent layouts.", Play.Do("run 40", "click uiTalentCinfigList[2]", "run 5", "show"));
        Assert.Contains(tab + chosen + tab + tab, Play.Do("show TalentUI"));
        Play.SignInAgain();
        Assert.Equal(1, Player.PlayerBase.GetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX));
        Assert.Contains(tab + chosen + tab + tab, Play.Do("click Talent1", "click FunctionBtn", "wait TalentUI 300", "run 10", "show TalentUI"));
    }
}
