using Xunit;

/// <summary>The world boss's job, played through the start against the stand-in servers.</summary>
public class WorldBossTests
{
    // The boss (deploy 109, DeployType WORLDBOSS) is in the Reach; its popup sails there and the arrival opens
    // WorldBossUI (open all day, one attack: ActivityOpen row 1). Attack fights it (WorldBossBattleCmd,
    // BT_WORLDBOSS); the won fight ends on WorldBossEndUI with the damage done, and the server counts the attack and
    // the score (GCWorldBoss eUpdateScore). Leaving reopens WorldBossUI: 1/1 attacks, the score, and the best score of
    // all as history (CGWorldBoss eHistory). A second attack is refused, as is the ranking while the boss is there.
    [Fact]
    public void StrikeTheWorldBoss()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star109 300", "run 90", "click Star109", "wait WorldBossBeginUI 60");
        Play.Do("click objBtnGo", "wait WorldBossUI 900", "run 30");
        Assert.Contains("labelCount \"0/1\"", Host.Execute("show WorldBossUI"));
        Play.Do("click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn", "wait WorldBossEndUI 3000", "run 30");
        string damage = Host.Find("labelAllHurt")[0].GetComponent<UILabel>().text;
        Assert.NotEqual("0", damage);
        Play.Do("click objBtnEnd", "wait WorldBossUI 600", "run 60");
        string again = Host.Execute("show WorldBossUI");
        Assert.Contains("labelCount \"1/1\"", again);
        Assert.Contains("labelAllScore \"" + damage + "\"", again);
        Assert.Contains("labelHistory \"" + Player.PlayerBase.mszName + " " + damage + "\"", again);
        Play.Do("click objBtnAttack", "run 5");
        Assert.Contains("You have no attacks left on the world boss.", Host.Execute("show"));
        Play.Do("click objBtnTopList", "run 5");
        Assert.Contains("The world boss fight is still on.", Host.Execute("show"));
    }
}
