using System.IO;
using StandInServer;
using Xunit;
using Xunit.Abstractions;

public class ShopTests
{
    readonly ITestOutputHelper mOut;
    public ShopTests(ITestOutputHelper output) { mOut = output; }

    string Run(string line)
    {
        string o = Host.Execute(line);
        mOut.WriteLine("> " + line + "\n" + o);
        return o;
    }

    /// <summary>A new player from the login screen to Home, against the given servers.</summary>
    void EnterHome(Servers servers, string name)
    {
        Host.Speed = 2;
        Host.Reset();
        Host.Boot(servers.Url, Path.Combine(Path.GetTempPath(), name + "_" + System.Guid.NewGuid().ToString("N")));
        Run("waitstate Login 600");
        Run("run 30");
        Run("click StartGameBtn");
        Run("wait SkipButtonUI 600");
        Run("click SkipButtonUI");
        Assert.Contains("state Home", Run("waitstate Home 900"));
        Run("wait HomeMainUI/moneyShopBtn 300");
    }

    static PlayerRecord Record(Servers servers)
    {
        lock (servers.Sync) return servers.Store.Players[0];
    }

    // Job 1: the money shop's resource page; 1000 Crystal (50 tokens) and 1000 Alloy (40) bought after the confirm
    // dialog, then 500 Fuel (60) with the tokens left short: the exchange dialog, its tip, and nothing changes.
    // Then a cash good (the month card), which the player cannot pay.
    [Fact]
    public void MoneyShopBuysWithTokensAndRefusesWhenShort()
    {
        using (var servers = new Servers(new Settings()))
        {
            servers.Start();
            EnterHome(servers, "shop_money");
            PlayerRecord p = Record(servers);
            lock (servers.Sync) p.Token = 100;
            uint ore = p.Ore, money = p.Money, fuel = p.SeniorOre;
            Player.PlayerBase.SetCurrency(CurrencyType.TOKEN, 100);

            Run("click moneyShopBtn");
            Run("wait MoneyShopUI 300");
            Run("run 30");
            foreach (int bar in new[] { 0, 1 })
            {
                Run("click itemBarTemplate[" + bar + "]");
                Run("run 10");
                Run("click AgainToVerifyUI/OKButton");
                Run("run 30");
            }
            Assert.Contains("mTokenLable \"10\"", Run("show TokenBtn"));
            Assert.Equal(new uint[] { 10, ore + 1000, money + 1000 }, new[] { p.Token, p.Ore, p.Money });

            Run("click itemBarTemplate[2]");
            Run("run 30");
            Assert.Contains("Spend 60 Tokens to buy 500 Fuel", Run("show MoneyUI"));
            Run("click MoneyUI/OKButton");
            Run("run 10");
            Assert.Contains("You do not have enough tokens.", Run("show PublicinfoUI"));
            Assert.Equal(new uint[] { 10, fuel }, new[] { p.Token, p.SeniorOre });
            Assert.Equal(10u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));

            // The month card on the tokens page costs cash, which is never paid here: refused, nothing comes.
            Run("click buttons[0]");
            Run("run 30");
            Run("click tokenBarTemplate[1]");
            Run("run 30");
            Run("click resBuy/buyButton");
            Run("run 10");
            Assert.Contains("You do not have enough to buy this.", Run("show PublicinfoUI"));
            Assert.Equal(10u, p.Token);
            Host.Reset();
        }
    }
}
