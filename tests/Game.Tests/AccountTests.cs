using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The account jobs, played through the start against the stand-in servers.
public class AccountTests
{
    readonly ITestOutputHelper mOut;
    public AccountTests(ITestOutputHelper output) { mOut = output; }

    string Run(string line)
    {
        string o = Host.Execute(line);
        mOut.WriteLine("> " + line + "\n" + o);
        return o;
    }

    string Tip() { return Run("show PublicinfoUI"); }

    /// <summary>Boots a new device (data folder) and waits for the login screen.</summary>
    void Start(StandInServer.Servers servers, string folder)
    {
        Host.Speed = 4;   // replies come over the loopback in real time
        Host.Reset();
        Host.Boot(servers.Url, folder);
        Run("waitstate Update 300");
        Run("waitstate Login 900");
        Run("wait LoginMainUI/StartGameBtn 600");
        Run("run 30");   // the platform sign-in answers once the login screen has loaded
        Play.WaitServerList();
    }

    static string NewFolder() { return Path.Combine(Path.GetTempPath(), "account_" + Guid.NewGuid().ToString("N")); }

    void Register(string name, string password)
    {
        Run("click AccountEnterBtn");
        Run("click RegisterUIBtn");
        Run("type RegisterAccountInput " + name);
        Run("type RegisterPasswordInput " + password);
        Run("type RegisterConfirmPasswordInput " + password);
        Run("click RegisterOkBtn");
        ToHome();
    }

    /// <summary>A new player's opening story, skipped, then Home.</summary>
    void ToHome()
    {
        Assert.Contains("state Story", Run("waitstate Story 300"));
        Run("wait SkipButtonUI 300");
        Run("click SkipButtonUI");
        Assert.Contains("state Home", Run("waitstate Home 300"));
        Run("wait HomeMainUI 300");
        Run("run 30");
    }

    // The list shows both servers; choosing one keeps it and points the sessions at it.
    [Fact]
    public void ChooseServer()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click ServerListBtn");
            string list = Run("show ServerListUI");
            Assert.Contains("\"Local\"", list);
            Assert.Contains("\"Local2\"", list);
            Run("click ServerInfosPlane/ServerInfoUI[0]");
            Assert.Contains("ServerLabel \"Local\"", Run("show LoginMainUI"));
            Assert.Equal(1, PlayerPrefs.GetInt("SelectServer"));
            Assert.Equal(servers.GamePort, Player.GameSession.Port);
            Assert.Equal(servers.BillingPort, Player.BillingSession.Port);
            Host.Reset();
        }
    }

    // Register (a mismatched confirmation refused), then on a later start a wrong password is refused,
    // the password is changed (a wrong old one refused) and the new one signs in.
    [Fact]
    public void RegisterLoginAndChangePassword()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            string folder = NewFolder();
            Start(servers, folder);
            Run("click AccountEnterBtn");
            Run("click RegisterUIBtn");
            Run("type RegisterAccountInput alice");
            Run("type RegisterPasswordInput secret1");
            Run("type RegisterConfirmPasswordInput secret2");
            Run("click RegisterOkBtn");
            Assert.Contains("The two passwords differ.", Tip());
            Run("type RegisterConfirmPasswordInput secret1");
            Run("click RegisterOkBtn");
            ToHome();
            Assert.Equal("alice", PlayerPrefs.GetString("Account"));

            Start(servers, folder);
            Assert.Contains("AccountLabel \"alice\"", Run("show UserInfoUI"));
            Run("click SwitchAccountBtn");
            Run("type EnterAccountInput alice");
            Run("type EnterPasswordInput wrongpw");
            Run("click EnterOkBtn");
            Run("run 30");
            Assert.Contains("Wrong password.", Tip());
            Run("click ModifyPasswordUIBtn");
            Run("type ModifyAccountInput alice");
            Run("type ModifyOldPasswordInput wrongpw");
            Run("type ModifyNewPasswordInput secret9");
            Run("type ModifyConfirmPasswordInput secret9");
            Run("click ModifyPasswordOkBtn");
            Run("run 30");
            Assert.Contains("the old password is wrong", Tip());
            Run("type ModifyOldPasswordInput secret1");
            Run("click ModifyPasswordOkBtn");
            Run("run 30");
            Assert.Contains("The password has been changed.", Tip());
            Run("click ModifyPasswordCloseBtn");
            Run("click SwitchAccountBtn");
            Run("type EnterAccountInput alice");
            Run("type EnterPasswordInput secret9");
            Run("click EnterOkBtn");
            Assert.Contains("state Home", Run("waitstate Home 300"));
            Host.Reset();
        }
    }

    // An account name of 130 characters is more than the string's 1-byte prefix counts: the password after it
    // is still read, so a wrong one is refused and the right one signs in.
    [Fact]
    public void LongAccountNameKeepsItsPassword()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            string folder = NewFolder(), name = new string('a', 130);
            Start(servers, folder);
            Register(name, "secret1");
            Start(servers, folder);
            Run("click SwitchAccountBtn");
            Run("type EnterAccountInput " + name);
            Run("type EnterPasswordInput wrongpw");
            Run("click EnterOkBtn");
            Run("run 30");
            Assert.Contains("Wrong password.", Tip());
            Run("type EnterPasswordInput secret1");
            Run("click EnterOkBtn");
            Assert.Contains("state Home", Run("waitstate Home 300"));
            Host.Reset();
        }
    }

    // With nothing saved the clear is refused; with a saved account, cancel keeps it and OK clears it.
    [Fact]
    public void ClearSavedAccount()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            string folder = NewFolder();
            Start(servers, folder);
            Run("click ClearAccountBtn");
            Assert.Contains("There is no saved account to clear.", Tip());
            Register("carol", "secret1");

            Start(servers, folder);
            Run("click ClearAccountBtn");
            Run("wait GameTimeOutUI 30");
            Run("click GameTimeOutUI/CancelBtn");
            Assert.Contains("AccountLabel \"carol\"", Run("show UserInfoUI"));
            Run("click ClearAccountBtn");
            Run("wait GameTimeOutUI 30");
            Run("click GameTimeOutUI/OKBtn");
            Assert.Contains("no active object", Run("show UserInfoUI"));
            Assert.Contains("AccountEnterBtn", Run("show LoginMainUI"));
            Assert.False(PlayerPrefs.HasKey("Account"));
            Host.Reset();
        }
    }

    // On Home the heartbeat goes every 10 s; once the server's day has turned, its reply brings
    // GCCheckDay and both sides reset the daily counters (the rob items used today here).
    [Fact]
    public void HeartbeatTurnsTheDay()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click StartGameBtn");
            ToHome();
            StandInServer.PlayerRecord p = servers.Store.PlayerByGuid(Player.PlayerBase.muGUID);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 3);
            lock (servers.Sync)
            {
                RobItemsUsed(p, 3);
                p.CheckDay -= 1;
            }
            Run("run 330");
            Assert.Equal(0, Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT));
            lock (servers.Sync) Assert.Equal(0, RobItemsUsed(p, -1));
            Host.Reset();
        }
    }

    // One player says something in the world channel (a second line within 5 s is refused); another
    // player, with the chat open, gets it from the server with the next 3 s poll.
    [Fact]
    public void WorldChatReachesAnotherPlayer()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            foreach (string device in new[] { "A", "B" })
            {
                Start(servers, NewFolder());
                Run("click StartGameBtn");
                ToHome();
                Run("wait ChatBtn 300");
                Run("click ChatBtn");
                Run("wait ChatUI 30");
                if (device == "A")
                {
                    Run("type inputContent Hello from A");
                    Run("click objBtnSend");
                    Run("type inputContent Hello again");
                    Run("click objBtnSend");
                    Assert.Contains("You are sending too fast", Tip());
                    Run("run 30");   // the line goes out before this device is put away
                }
            }
            Run("run 120");
            string chat = Run("show panelFather");
            Assert.Contains("Hello from A", chat);
            Assert.DoesNotContain("Hello again", chat);
            Host.Reset();
        }
    }

    // The gift code from the present screen: a short code and an unknown one are refused, a good one
    // puts its item (the Supply Chest, 1001) in the bag, and the same code again is refused.
    [Fact]
    public void GiftCodeGivesItsItemOnce()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click StartGameBtn");
            ToHome();
            Run("wait WonderfulAward 300");
            int chests = ItemOperate.GetItemNumByItemId(1001);
            Run("click WonderfulAward");
            Run("wait uiCDK 30");
            Run("click uiCDK");
            Run("wait CdkUI 30");
            string[] codes = { "123", "100000000000009", "100000000000001", "100000000000001" };
            string[] tips = { "not a valid gift code", "not a valid gift code", "Supply Chest is in your bag", "already used" };
            for (int i = 0; i < codes.Length; i++)
            {
                Run("type objCDKInput " + codes[i]);
                Run("click objBtnCDK");
                Run("run 30");
                Assert.Contains(tips[i], Tip());
            }
            Assert.Equal(chests + 1, ItemOperate.GetItemNumByItemId(1001));
            lock (servers.Sync) Assert.Equal((uint)chests + 1, servers.Store.PlayerByGuid(Player.PlayerBase.muGUID).Items.Find(x => x.Id == 1001).Num);
            Host.Reset();
        }
    }

    // The profile from the commander's head shows the player; a new signature is kept by the server, a
    // second change within the cooldown is refused; the invitation code is the player's id.
    [Fact]
    public void ProfileSignatureAndInvitationCode()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click StartGameBtn");
            ToHome();
            Run("wait mRoleBtn 300");
            Run("click mRoleBtn");
            Run("run 2");
            Assert.Contains("mNameLabel \"" + Player.PlayerBase.mszName + "\"", Run("show UserinfoUI"));
            Run("click mInputBtn");
            Run("type mInputBtn Ready for the Outer Reach");
            Run("click mChangeTipsBtn");
            Assert.Contains("Signature saved.", Tip());
            Run("click mInputBtn");
            Run("type mInputBtn Again");
            Run("click mChangeTipsBtn");
            Assert.Contains(Table<StrDicField>.GetField(261).mStrContent, Tip());
            Run("run 30");
            lock (servers.Sync) Assert.Equal("Ready for the Outer Reach", servers.Store.PlayerByGuid(Player.PlayerBase.muGUID).InfoTips);
            Run("click mNumObj");
            Assert.Contains("Your invitation code: " + Player.PlayerBase.muGUID, Run("show mChildUIObj"));
            Host.Reset();
        }
    }

    // Settings keep the music switch; the invitation screen refuses the
    // player's own code and takes another player's, which the server keeps; "sign in again" goes back to login.
    [Fact]
    public void SettingsInvitationAndRelogin()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            uint inviter = 0;
            foreach (string device in new[] { "A", "B" })
            {
                Start(servers, NewFolder());
                Run("click StartGameBtn");
                ToHome();
                if (inviter == 0) inviter = Player.PlayerBase.muGUID;
            }
            Run("wait SettingBtn 300");
            Run("click SettingBtn");
            Run("wait 360SetUI 30");
            Run("click chkbtnBgSoundClose");
            Assert.False(SettingMgr.IsPlayBackGroudSound);
            Assert.True(PlayerPrefs.HasKey("SettingToggles"));
            Run("click mInviteBtn");
            Run("wait InvitationUI 30");
            Run("type mNumInput " + Player.PlayerBase.muGUID);
            Run("click mOKBtn");
            Assert.Contains("That invitation code is not valid.", Tip());
            Run("type mNumInput " + inviter);
            Run("click mOKBtn");
            Run("run 30");
            Assert.Contains("Invitation code accepted.", Tip());
            MDInfo md = GameMD.MD_INVITE_NUM;
            Assert.Equal((int)inviter, Player.PlayerBase.GetPlayerParam(md.mIndex, md.mStart, md.mLen));
            Run("click objBtnReturn");
            Run("wait 360SetUI 30");
            Run("click objBtnRelogin");
            Assert.Contains("state Login", Run("waitstate Login 300"));
            Run("wait LoginMainUI/StartGameBtn 300");   // the login screen has loaded before the next start
            Run("run 30");
            Host.Reset();
        }
    }

    // System mails come with the player data; one is read, one deleted, deleting one that holds
    // attachments asks first (cancelled), then its items are taken; the changes reach the server.
    [Fact]
    public void Mail()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
            for (uint i = 1; i <= 3; i++)
            {
                var m = new StandInServer.MailRecord { Index = i, Type = (byte)eMailType.SysPlayer, Title = "Notice",
                    Content = "System notice " + i, State = (byte)eMailState.UnRead, Time = i };
                if (i == 3) m.Items.Add(new StandInServer.CountRecord { Id = 1001, Num = 2 });
                Play.Record.Mail.Add(m);
            }
        Play.SignInAgain();
        Assert.Contains("uiMailCount \"3/50\"", Play.Do("click MailBtn", "wait MailListUI", "show uiMailCount"));
        Play.Do("click uiSysMailListTemplete(Clone)[2]");   // newest first
        Assert.Contains("uiContent \"System notice 1\"", Play.Do("show uiSysMailRead"));
        Play.Do("click CloseBtn", "click uiSysMailListTemplete(Clone)[0]/DelBtn", "wait AgainToVerifyUI", "click CancelButton",
            "click uiSysMailListTemplete(Clone)[1]/DelBtn");
        Assert.Contains("uiMailCount \"2/50\"", Play.Do("show MailListUI"));
        uint had;
        lock (Play.Servers.Sync) had = Play.Record.Items.Find(r => r.Id == 1001)?.Num ?? 0;
        Play.Do("click uiSysMailListTemplete(Clone)[0]", "click uiTakeAttach", "click CloseBtn", "click CloseBtn", "run 60");
        Assert.Empty(Player.Mail.mSysPlayerMail);   // read and taken, it leaves the mailbox
        lock (Play.Servers.Sync)
        {
            Assert.Empty(Play.Record.Mail);
            Assert.Equal(had + 2, Play.Record.Items.Find(r => r.Id == 1001).Num);
        }
    }

    // "Receive all" takes every attachment at once: the received screen sums them (4 Supply Chests), the taken
    // mails leave the mailbox and the server; with nothing left to take, a second press is refused.
    [Fact]
    public void ReceiveAllMail()
    {
        Play.NewPlayerAtHome();
        uint had;
        lock (Play.Servers.Sync)
        {
            had = Play.Record.Items.Find(r => r.Id == 1001)?.Num ?? 0;
            for (uint i = 1; i <= 3; i++)
            {
                var m = new StandInServer.MailRecord { Index = i, Type = (byte)eMailType.SysPlayer, Title = "Notice",
                    Content = "Supplies " + i, State = (byte)eMailState.UnRead, Time = i };
                if (i != 2) m.Items.Add(new StandInServer.CountRecord { Id = 1001, Num = i });
                Play.Record.Mail.Add(m);
            }
        }
        Play.SignInAgain();
        Play.Do("click MailBtn", "wait MailListUI", "click AutoReciveMail", "wait MailallreciveUI");
        Assert.Contains("Num \"4\"\n      NameTxt \"Supply Chest\"", Play.Do("show MailallreciveUI"));
        MailAutoReciveUI.AddItem(1001, 1);   // a further pickup while the screen is open shows each reward once
        MailAutoReciveUI.Show();
        string again = Play.Do("run 5", "show MailallreciveUI");
        Assert.Contains("Num \"5\"", again);
        Assert.DoesNotContain("Num \"4\"", again);
        Play.Do("click MailallreciveUI/OkBtn", "waitgone MailallreciveUI", "click AutoReciveMail");
        Assert.Contains("No mail holds anything to take.", Tip());
        Assert.Contains("uiMailCount \"1/50\"", Play.Do("run 30", "show uiMailCount"));
        lock (Play.Servers.Sync)
        {
            Assert.Equal(new uint[] { 2 }, Play.Record.Mail.ConvertAll(m => m.Index).ToArray());
            Assert.Equal(had + 4, Play.Record.Items.Find(r => r.Id == 1001).Num);
        }
    }

    // The settings' notifications list the server's switches and the push tags; a switch turned on is kept by the
    // server (MD_PUSH_TOGGLE, sent on the way back to the main panel) and is on again at the next sign-in.
    [Fact]
    public void NotificationSwitchesAreKept()
    {
        string[] open = { "click SettingBtn", "wait 360SetUI", "click objBtnPush", "run 5" };
        string troops = "objPanelPush/panel/template(Clone)[1]/open";
        Play.NewPlayerAtHome();
        Play.Do(open);
        string shown = Play.Do("show objPanelPush");
        Assert.Contains("des \"Troops are ready\"", shown);
        Assert.Contains("des \"Alliance battle\"", shown);
        Assert.False(Host.Find(troops)[0].GetComponent<UICheckbox>().isChecked);
        Play.Do("click " + troops, "click objBtnRetMainPanel1", "click 360SetUI/objBtnExit", "run 30");
        var a = new PlayerBaseArchive();
        lock (Play.Servers.Sync) Play.Record.MD.CopyTo(a.mMD, 0);
        MDInfo md = GameMD.MD_PUSH_TOGGLE;
        Assert.Equal(1, a.GetPlayerParam(md.mIndex, md.mStart + (int)SettingMgr.SvrToggleType.eTroopsFinish, 1));
        Play.SignInAgain();
        Play.Do(open);
        Assert.True(Host.Find(troops)[0].GetComponent<UICheckbox>().isChecked);
    }

    // A player's mail is answered from the mailbox: an empty one is refused, a written one reaches its sender.
    [Fact]
    public void WriteMail()
    {
        Play.NewPlayerAtHome();
        uint other = Player.PlayerBase.muGUID;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
            Play.Record.Mail.Add(new StandInServer.MailRecord { Index = 1, Type = (byte)eMailType.Player, Title = "Hi",
                Content = "Hello there", State = (byte)eMailState.UnRead, Time = 1, SenderGuid = other, SenderName = "Other" });
        Play.SignInAgain();
        Play.Do("click MailBtn", "wait MailListUI", "click uiPlayerMailListTempete(Clone)", "click ReplyBtn", "wait MailWriteUI",
            "click MailWriteUI/SendBtn");
        Assert.Contains("Write something before sending.", Play.Do("show PublicinfoUI"));
        Play.Do("type MailWriteUI/uiContent Thanks", "click MailWriteUI/SendBtn", "run 60");
        lock (Play.Servers.Sync)
            Assert.Contains(Play.Servers.Store.PlayerByGuid(other).Mail, m => m.Content == "Thanks" && m.SenderGuid == Player.PlayerBase.muGUID);
    }

    // The web files' server-close notice shows at login; on Home the events button opens the notices (the
    // local server's welcome), the help tip opens the help pages (a topic above the player's level greyed out), and
    // the friends' block list and the gem lab explain themselves.
    [Fact]
    public void NoticesHelpAndExplanation()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings { CloseNotice = "Maintenance tonight.\\nBack by two." }))
        {
            servers.Start();
            string folder = NewFolder();
            Start(servers, folder);
            Run("wait NoticeUI 300");
            Assert.Equal("Maintenance tonight.\nBack by two.", Host.Find("NoticeUI/labelContent")[0].GetComponent<UILabel>().text);
            Run("click objExit");
            Run("click StartGameBtn");
            ToHome();
            Run("click ActivityBtn");
            Run("wait ActivityUI 60");
            Run("run 10");
            Run("click imgbtnTabNotice");
            Run("run 10");
            Assert.Contains("Welcome, commander.", Run("show objNoticePanel"));
            Run("click objBtnExit");
            Run("click helpobj");
            Run("wait HelpUI 60");
            Run("run 10");
            Run("click HelpMenuContent001/ClickBtn");   // the first topic: its page lists the help topics by level
            Run("run 10");
            Assert.Equal(Color.gray, Host.Find("PageOne/ListRoot/FirstPageItem01/TitleLb")[0].GetComponent<UILabel>().color);
            Assert.NotEqual(Color.gray, Host.Find("PageOne/ListRoot/FirstPageItem00/TitleLb")[0].GetComponent<UILabel>().color);
            Run("click PageOne/backGround");
            Run("click HelpMenuContent10002/ClickBtn");
            Run("run 10");
            Assert.Contains("Build mines and factories", Run("show MenuPage"));
            Assert.NotNull(Host.Find("MenuPage/ListRoot/Secondary00/Icon")[0].GetComponent<UISprite>().atlas);   // UI/Atlas/Help, a blank placeholder

            lock (servers.Sync) servers.Store.PlayerByGuid(Player.PlayerBase.muGUID).Level = 10;
            Start(servers, folder);
            Run("click StartGameBtn");
            Assert.Contains("state Home", Run("waitstate Home 300"));
            Run("wait HomeMainUI 300");
            Run("click FriendBtn");
            Run("wait FriendUI 30");
            Run("run 10");
            Run("click mainTabBlack");
            Run("click BlackListInfoBtn");
            Run("wait ExplainUI 30");
            Assert.Contains("You can block up to 50 players.", Run("show ExplainUI"));
            Run("click ExplainUI");
            Run("click FriendUI/CloseBtn");
            Run("click Gem1");   // the gem lab's info button reads Explain row 1
            Run("run 10");
            Run("click FunctionBtn");
            Run("wait GemMainUI 60");
            Run("click GemMainUI/ExplainBtn");
            Run("wait ExplainUI 30");
            Assert.Contains("help pages", Run("show ExplainUI"));
            Host.Reset();
        }
    }

    // Guidance starts once the story has reached GameConfigInfo StartGuidance (1000), so a new player gets none;
    // past it, the mail button is shown (mask, arrow and the guide's line on the left), then the mailbox's close button
    // (its line on the right); the server keeps each step.
    [Fact]
    public void GuidanceAfterTheStory()
    {
        Play.NewPlayerAtHome();
        Play.Do("run 30");
        Assert.Contains("no active object", Host.Execute("show GuidanceMask"));
        lock (Play.Servers.Sync) Play.Record.StoryId = 1000;
        Play.SignInAgain();
        Play.Do("wait GuidanceMask", "wait MailBtn/GuidanceHelperUI(Clone)", "wait LeftDialog", "run 30");
        Assert.Contains("Open the mailbox.", Play.Do("show NewGuidanceHelpDialogUI"));
        Play.Do("click MailBtn", "wait MailListUI", "wait MailListUI(Clone)/CloseBtn/GuidanceHelperUI(Clone)", "wait RightDialog", "run 30");
        Assert.Contains("Close the mailbox and carry on.", Play.Do("show NewGuidanceHelpDialogUI"));
        lock (Play.Servers.Sync) Assert.Equal(1, Play.Record.GuidanceId);
        Play.Do("click MailListUI(Clone)/CloseBtn", "waitgone GuidanceMask", "waitgone NewGuidanceHelpDialogUI", "run 30");
        lock (Play.Servers.Sync) Assert.Equal(2, Play.Record.GuidanceId);
    }

    // A level that opens a function (NewFuncOpen: level 5, the lottery) announces it once the congratulation is
    // closed; a level that opens none (13, above the first ten) announces nothing.
    [Fact]
    public void NewFunctionOpens()
    {
        string[] handIn = { "click mObjMission", "wait QuestUI 300", "run 10", "click mObjChild(Clone)[0]/mObjComplete/mObjRewardBtn",
            "wait GratulationLvUpUI 60", "run 5", "click GratulationLvUpUI/CloseBtn", "run 30" };
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 12; Play.Record.Exp = 1100; }
        Play.SignInAgain();
        Play.Do(handIn);
        Assert.Contains("no active object", Host.Execute("show FunctionOpenUI"));
        Assert.Equal(13, Play.Record.Level);
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 4; Play.Record.Exp = 300; }
        Play.SignInAgain();
        Play.Do(handIn);
        Assert.Contains("The lottery is open", Play.Do("wait FunctionOpenUI", "show FunctionOpenUI"));
        Assert.Equal(5, Player.PlayerBase.muLevel);
    }

    // The commander is named when the story GameConfigInfo 211 SetName ends (1001, a Home story after the
    // guidance): an empty name, a filtered word and another player's name are refused, the dice draws a name, and a
    // free name is kept by the server with the story.
    [Fact]
    public void NameTheCommander()
    {
        Play.NewPlayerAtHome();
        string taken = Player.PlayerBase.mszName;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.StoryId = 1000;
            Play.Record.GuidanceId = 2;
        }
        Play.SignInAgain();
        Play.Do("wait StoryDescUI", "run 60");
        Assert.Contains("what name shall the fleet call you by?", Play.Do("show StoryDescUI"));
        Play.Do("click StoryDescUI", "wait NewRoleNameUI", "run 5", "click NewRoleNameUI(Clone)/OKBtn");
        Assert.Contains(Table<StrDicField>.GetField(140).mStrContent, Tip());
        Play.Do("type NameInput badword", "click NewRoleNameUI(Clone)/OKBtn");
        Assert.Contains(Table<StrDicField>.GetField(209).mStrContent, Tip());
        Play.Do("type NameInput " + taken, "click NewRoleNameUI(Clone)/OKBtn", "run 30");
        Assert.Contains(Table<StrDicField>.GetField(141).mStrContent, Tip());
        Play.Do("type NameInput", "click RandNameBtn");
        Assert.NotEqual("", Host.Find("NameInput")[0].GetComponent<UIInput>().text);
        Play.Do("type NameInput Nova", "click NewRoleNameUI(Clone)/OKBtn", "waitgone NewRoleNameUI", "run 30");
        Assert.Equal("Nova", Player.PlayerBase.mszName);
        lock (Play.Servers.Sync)
        {
            Assert.Equal("Nova", Play.Record.Name);
            Assert.Equal(1001, Play.Record.StoryId);
        }
    }

    /// <summary>The server record's MD_ROB_ITEM_USE_COUNT, set first unless value is -1.</summary>
    static int RobItemsUsed(StandInServer.PlayerRecord p, int value)
    {
        var a = new PlayerBaseArchive();
        p.MD.CopyTo(a.mMD, 0);
        if (value >= 0) a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, value);
        a.mMD.CopyTo(p.MD, 0);
        return a.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
    }
}
