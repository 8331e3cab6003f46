using Xunit;

/// <summary>The stronger guide and the handbooks through the start, with the shared fixture Play.</summary>
public class StrongerTests
{
    // The Stronger button lists the tips of the player's level (Stronger row 1), each marked done when its
    // building stands (the Command Post level 1 does, level 2 not), and names the tips of the next level that has any.
    [Fact]
    public void StrongerGuide()
    {
        Play.NewPlayerAtHome();
        string shown = Play.Do("click StrongerBtn", "wait StrongerUI 300", "run 10", "show StrongerUI");
        Assert.Contains("Title \"Appoint a commander\"\n        Tips \"Commanders lead your fleet.\\nRecruit them at the Command Post.\"\n        Doneicon", shown);
        Assert.Contains("PurpleBg [bg_purple]\n        icon [icon_stronger]\n        Title \"Upgrade the Command Post\"", shown);
        Assert.Contains("NextTipTitle \"At level 5:\"\n      NextTips \"Learn talents\"\n      NextTips \"Fight in the Arena\"", shown);
        Play.Do("click StrongerUI/ExitBtn", "waitgone StrongerUI 60");
    }

    // The Commanders tab lists the base commanders, best first; a card opens its handbook, whose Go link
    // (GoTo) needs the link's building: Lin Sora's (a Beacon, not built) only tips so. Aria Vance's portrait talks
    // (CommanderTalk), her lines in turn, and her link opens the Command Post's recruit page.
    [Fact]
    public void CommanderHandbook()
    {
        Play.NewPlayerAtHome();
        string shown = Play.Do(OpenHandbook(0));
        Assert.Contains("mNameLabel \"Lin Sora\"", shown);
        Assert.Contains("Build a Beacon first.", Play.Do("click mGotoBtn", "run 5", "show"));
        Play.Do("waitgone StrongerUI 60");
        Assert.Contains("mNameLabel \"Aria Vance\"", Play.Do(OpenHandbook(2)));
        Assert.Contains("TalkLb \"Hold the line!\"", Play.Do("click CommanderhandbookUI/mSprite", "wait CommanderTalkUI 60", "show CommanderTalkUI"));
        Assert.Contains("TalkLb \"Eyes on the horizon.\"", Play.Do("click CommanderTalkUI", "waitgone CommanderTalkUI 60",
            "click CommanderhandbookUI/mSprite", "wait CommanderTalkUI 60", "show CommanderTalkUI"));
        Play.Do("click CommanderTalkUI", "waitgone CommanderTalkUI 60", "click mGotoBtn", "wait CommanderRecruitUI 300", "waitgone StrongerUI 60");
    }

    // Equipment: the Equipment tab lists the orange handbook pieces of the weapon slot; the Sun Lance's handbook
    // names its slot and grades (Equip, EquipGrade), and its Go link opens the Equipment Workshop.
    [Fact]
    public void EquipHandbook()
    {
        Play.NewPlayerAtHome();
        string shown = Play.Do("click StrongerBtn", "wait StrongerUI 300", "run 10", "click EquipHelpBtn", "run 10",
            "click mChildUI(Clone)[0]", "wait EquiphandbookUI 300", "run 10", "show EquiphandbookUI");
        Assert.Contains("mNameLabel \"[FFC400]Sun Lance\"", shown);
        Assert.Contains("mBaseProList \"Fleet Attack: 600 - 750\"", shown);
        Assert.Contains("mPointLabel \"Weapon\"", shown);
        Play.Do("click mGotoBtn", "wait EquipUpUI 300", "waitgone StrongerUI 60");
    }

    static string[] OpenHandbook(int card)
    {
        return new[] { "click StrongerBtn", "wait StrongerUI 300", "run 10", "click CommaderHlepBtn", "run 10",
            "click mChildUI(Clone)[" + card + "]", "wait CommanderhandbookUI 300", "run 10", "show CommanderhandbookUI" };
    }
}
