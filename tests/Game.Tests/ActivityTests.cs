using StandInServer;
using Xunit;

public class ActivityTests
{
    // The lucky draw (Events on Home -> Lucky Draw). The day's free draw gives 10 chips of one kind (the row's
    // once-only pools, picked with the seeded random); combining the kind the player has none of is refused (not
    // enough chips), combining the 10 chips gives the kind's good; a paid draw costs the row's 30 tokens; the record
    // follows each step.
    [Fact]
    public void GamblingDrawsFreeAndCombines()
    {
        Play.NewPlayerAtHome();
        Play.Do("click TimeLimitBtn", "wait Activity_Time 300", "run 10");
        string shown = Play.Do("click Activity_Time/mItem(Clone)/mBtn", "wait GamblingUI 300", "run 10", "show GamblingUI");
        Assert.Contains("Open 1/1 to 31/12", shown);
        Assert.Contains("labelBtn \"Free draws: 1\"", shown);
        PlayerRecord p = Play.Record;
        uint chests = p.Items.Find(x => x.Id == 1001).Num;

        shown = Play.Do("click objGambling1", "run 60", "show PublicRewardUI", "click PublicRewardUI/CloseBtn", "run 10", "show GamblingUI");
        Assert.Contains("labelBtn \"Draw\"", shown);
        Assert.Contains("Num \"10\"\n      NameTxt \"Gold chips\"", shown);
        Assert.Contains("labelItemNums \"10/10\"", shown);
        lock (Play.Servers.Sync)
        {
            Assert.Equal(new uint[] { 10, 0 }, new[] { p.GamblingMoney1, p.GamblingMoney2 });
            Assert.Equal(Player.PlayerBase.mRandSeeds, p.RandSeeds);
        }

        Assert.Contains("Not enough chips to combine.", Play.Do("click Chips2/objItemBtns", "run 5", "show PublicinfoUI"));
        Assert.Contains("Combined: Supply Chest x1", Play.Do("click Chips1/objItemBtns", "run 5", "show PublicinfoUI"));
        Assert.Contains("labelItemNums \"0/10\"", Play.Do("run 10", "show GamblingUI/Chips1"));
        lock (Play.Servers.Sync)
            Assert.Equal(new uint[] { 0, chests + 1 }, new[] { p.GamblingMoney1, p.Items.Find(x => x.Id == 1001).Num });

        uint tokens = p.Token;
        Play.Do("click objGambling1", "wait PublicRewardUI", "click PublicRewardUI/CloseBtn", "run 30");
        lock (Play.Servers.Sync)
            Assert.Equal(new uint[] { tokens - 30, tokens - 30 }, new[] { p.Token, Player.PlayerBase.muToken });
    }

    // The events tab lists the web file's events (Activity.txt) with their days, times and levels; the world boss's Go is
    // refused below level 3 (navigation opens there), the lucky draw's Go, from its detail, opens the draw.
    [Fact]
    public void EventsTabListsAndLeads()
    {
        Play.NewPlayerAtHome();
        Play.Do("click ActivityBtn", "wait ActivityUI 60", "run 10");
        Host.Execute("click imgbtnTabActivity");   // off where the events came new at sign-in and the tab is open already
        string shown = Play.Do("run 10", "show objActivityPanel");
        Assert.Contains("labelName \"Lucky Draw\"\n      labelTime \"[00FF00](Every day)[FFFF00](All day)\"", shown);
        Assert.Contains("labelLv \"[FF4C4C]Opens at level 3\"", shown);
        Assert.Contains("Navigation opens at level 3.", Play.Do("click panelTemplate(Clone)[1]/objGo", "run 5", "show PublicinfoUI"));
        Assert.Contains("labelContent \"Draw chips every day", Play.Do("click panelTemplate(Clone)[0]", "run 5", "show panelDetail"));
        Play.Do("click panelDetail/objBtnGo", "wait GamblingUI 60", "waitgone ActivityUI");
    }

    // The everyday lottery (Events on Home -> Daily Lottery). The points reward is shut at 0 of 10 points; the
    // day's one spin stops on the prize rolled from the lottery seed (a new player's: 500 Alloy, 12 points) and grants
    // it; then no spin is left and the spin button takes no click; the points reward (4 items) is claimed once; the
    // ranking (rank data from the server) shows the player first with its 12 points; of the ranking rewards only the
    // first rank's can be claimed (the others take no click), once; the record follows.
    [Fact]
    public void EverydayLotterySpinsOncePerDay()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        uint money = p.Money;
        Play.Do("click TimeLimitBtn", "wait Activity_Time 300", "run 10");
        string shown = Play.Do("click Activity_Time/mItem(Clone)[1]/mBtn", "wait Lottery_everyday 300", "run 10", "show mLotteryUI");
        Assert.Contains("mRewardCoubtLabel \"Spins left today: 1\"", shown);
        Assert.Equal(12, shown.Split("mItem(Clone)\n").Length - 1);
        Assert.Contains("mRewardBtn [button_ok] (not clickable)\n    mBtnLable \"Claim\"", Play.Do("click mBtn2", "run 10", "show mPointUI"));
        Play.Do("click mBtn1", "run 10");

        shown = Play.Do("click mLotteryUI/mRewardBtn", "run 600", "show mLotteryUI");
        Assert.Contains("mRewardCoubtLabel \"Spins left today: 0\"", shown);
        Assert.Contains("mTipsLabel \"Won Alloy x500\"", shown);
        Assert.StartsWith("not clickable", Host.Execute("click mLotteryUI/mRewardBtn"));
        uint kits = p.Items.Find(x => x.Id == 1002)?.Num ?? 0;
        Assert.Contains("mPointLable \"12/10\"", Play.Do("click mBtn2", "run 10", "show mPointUI"));
        Assert.Contains("mBtnLable \"Claimed\"", Play.Do("click mPointUI/mRewardBtn", "run 10", "show mPointUI"));
        shown = Play.Do("click mRankBtn", "run 30", "show mRankUI");
        Assert.Contains("mbackground2 [rank_bg_self]\n      mRankLable \"1\"", shown);
        Assert.Contains("mPointLable \"12\"", shown);
        uint tokens = p.Token;
        Play.Do("click mLookRewardBtn", "wait LEDRankRewardUI 300", "run 10");
        Assert.StartsWith("not clickable", Host.Execute("click LEDRankRewardUI/mParent/mItem(Clone)[1]/mBtn"));
        Assert.Contains("mFlag [claimed_flag]", Play.Do("click LEDRankRewardUI/mParent/mItem(Clone)[0]/mBtn", "run 30", "show LEDRankRewardUI/mParent/mItem(Clone)[0]"));
        lock (Play.Servers.Sync)
        {
            EverydayLotteryArchive a = Player.PlayerBase.m_EverydayLotteryArchive;
            Assert.Equal(new uint[] { money + 500, 1, a.GetAllPoint(), a.GetAllPoint() }, new uint[] { p.Money, p.EdlCount, p.EdlAllPoint, p.EdlCurPoint });
            Assert.Equal(Player.PlayerBase.mRandSeeds, p.RandSeeds);
            Assert.Equal(new uint[] { 1, kits + 2 }, new uint[] { p.EdlPointReward, p.Items.Find(x => x.Id == 1002).Num });
            Assert.Equal(new uint[] { 1, tokens + 100, Player.PlayerBase.muToken }, new uint[] { p.EdlRankReward, p.Token, p.Token });
        }
    }

    // A month-day row (ActivityOpen type 4, every weekday) is shut outside its months and days, and its next start is
    // the first of them: the world boss's row, made the 1st of next month for the test.
    [Fact]
    public void MonthDayActivityShutOutsideItsDays()
    {
        Play.NewPlayerAtHome();
        ActivityOpenField row = Table<ActivityOpenField>.GetField(1);
        int type = row.mActivityType;
        BitFlag months = row.mMonFlag, days = row.mDayFlag;
        uint now = Player.GetCurServerTime();
        System.DateTime today = GameTool.ConvertTime(now, Player.GetCurServerTimeZone());
        System.DateTime next = new System.DateTime(today.Year, today.Month, 1).AddMonths(1);
        try
        {
            row.mActivityType = (int)ActivityOpenField.ActivityType.ACT_MON_DAY;
            row.mMonFlag = new BitFlag(16);
            row.mMonFlag.SetBit(next.Month, true);
            row.mDayFlag = new BitFlag(32);
            row.mDayFlag.SetBit(1, true);
            Assert.False(ActivityOpenLogic.IsOpen(1));
            Assert.Equal(now - (uint)today.TimeOfDay.TotalSeconds + (uint)(next - today.Date).TotalSeconds, ActivityOpenLogic.GetRecentlyStartTime(1));
        }
        finally
        {
            row.mActivityType = type;
            row.mMonFlag = months;
            row.mDayFlag = days;
        }
    }

    // The notices' url list, like the notices and the events, comes over the web on a response thread while the screens
    // read the lists each frame; what came is loaded by the next frame (ActivityMgr.Update), not while no frame runs. A
    // new round, as on entering the login screen, reloads the url list.
    [Fact]
    public void DownloadedNoticesLoadInAFrame()
    {
        Play.NewPlayerAtHome();
        NoticeUrlListField row = Table<NoticeUrlListField>.GetField(1);
        ActivityMgr.RefreshInfo();
        System.Threading.Thread.Sleep(3000);
        Assert.Same(row, Table<NoticeUrlListField>.GetField(1));
        Play.Do("run 1");
        Assert.NotSame(row, Table<NoticeUrlListField>.GetField(1));
        Assert.Equal(row.mstrNoticeUrl, Table<NoticeUrlListField>.GetField(1).mstrNoticeUrl);
    }
}
