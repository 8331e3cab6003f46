using System.Linq;
using StandInServer;
using Xunit;

/// <summary>
/// The bag, played from Home by a new player, whose starting bag holds Supply Chest x3, Repair Kit x5,
/// Fleet Beacon x1 (use level 10), Rename Card x1, Alloy Plate x10 and the equipment Pulse Cannon, Rail Cannon, Plasma Lance (use
/// level 20), Deflector.
/// </summary>
public class BagTests
{
    static void OpenBag()
    {
        Play.NewPlayerAtHome();
        Play.Do("click PackageBtn", "wait PackageMainUI", "run 60");
    }

    static EquipRecord[] Equips()
    {
        lock (Play.Servers.Sync) return Play.Record.Equips.ToArray();
    }

    // The equipment page with the four pieces and an equipment tip, the items page and an item tip; the left
    // button at the first ship only says so.
    [Fact]
    public void BagAndTips()
    {
        OpenBag();
        Assert.Contains("PackageItemCountText \"4/48\"", Play.Do("show PackageItemCountText"));
        Assert.Contains("\"[00FF00]Pulse Cannon\"", Play.Do("click EquipSlotPanel/template(Clone)[0]", "run 30", "show EquipTipsUI"));
        Assert.Contains("This is the first ship.", Play.Do("click LetfBtn", "run 5", "show PublicinfoUI"));
        string items = Play.Do("click CommonItemButton", "run 30", "show PackageCommon");
        Assert.Contains("[item_chest]", items);
        Assert.Contains("label \"5\"", items);
        Assert.Contains("ItemPrice \"100\"", Play.Do("click ItemSlotPanel/template(Clone)[0]", "run 30", "show ItemTipsUI"));
    }

    // With the equipment tip or the item tip open, two more tapped one after the other show the last one's icon.
    [Fact]
    public void QuickTapsShowTheLastOnesIcon()
    {
        OpenBag();
        Play.Do("click EquipSlotPanel/template(Clone)[0]", "run 30");
        Assert.Contains("ItemIcon [equip_lance]", Play.Do("click EquipSlotPanel/template(Clone)[1]", "click EquipSlotPanel/template(Clone)[2]", "run 30", "show EquipTipsUI"));
        Play.Do("click CommonItemButton", "run 30", "click ItemSlotPanel/template(Clone)[0]", "run 30");
        Assert.Contains("ItemIcon [item_beacon]", Play.Do("click ItemSlotPanel/template(Clone)[1]", "click ItemSlotPanel/template(Clone)[2]", "run 30", "show ItemTipsUI"));
    }

    // The Plasma Lance is refused at level 1, from its tip and dragged onto the ship; the Pulse Cannon is worn,
    // taken off, and the Rail Cannon dragged onto the ship.
    [Fact]
    public void WearAndTakeOff()
    {
        OpenBag();
        Play.Do("click EquipSlotPanel/template(Clone)[2]", "run 30", "click WearEquip", "run 5", "drop EquipSlotPanel/template(Clone)[2] ShipRTTObj 60 0");
        Assert.Equal(2, Play.Do("show PublicinfoUI").Split("Your level is too low to wear this.").Length - 1);
        Play.Do("click EquipSlotPanel/template(Clone)[0]", "run 30", "click WearEquip", "run 30");
        Assert.Contains("[equip_pulse]", Play.Do("show ShipEquipSoltFire"));
        Play.Do("click ShipEquipSoltFire", "run 30", "click UnWearEquip", "run 30");
        Play.Do("drop EquipSlotPanel/template(Clone)[1] ShipRTTObj 60 0", "run 30");
        Assert.Contains("[equip_rail]", Play.Do("show ShipEquipSoltFire"));
        long ship = Player.MainShipGuid.Value;
        Assert.Equal(new[] { 0L, ship, 0L, 0L }, Equips().Select(e => e.Ship));
    }

    // With the Pulse Cannon on the main ship and the Rail Cannon on a Dreadnought (written onto the record), a
    // switch to the Dreadnought and straight back, before the icons are loaded, shows the Pulse Cannon again.
    [Fact]
    public void AQuickShipSwitchShowsThisShipsPiece()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            long ship = ((long)p.Guid << 31) | p.GuidSerial++;
            p.Ships.Add(new ShipRecord { Guid = ship, Type = 10301 });
            p.Equips[0].Ship = p.MainShip;
            p.Equips[1].Ship = ship;
        }
        Play.SignInAgain();
        Play.Do("click PackageBtn", "wait PackageMainUI", "run 60");
        Assert.Contains("[equip_rail]", Play.Do("click RightBtn", "run 60", "show ShipEquipSoltFire"));
        Assert.Contains("[equip_pulse]", Play.Do("click LetfBtn", "run 60", "click RightBtn", "click LetfBtn", "run 60", "show ShipEquipSoltFire"));
    }

    // Two Supply Chests sold through the count dialog (its plus button stops at the three held), then the Pulse
    // Cannon after its confirm dialog, for wafers.
    [Fact]
    public void SellItemsAndEquipment()
    {
        OpenBag();
        uint money;
        lock (Play.Servers.Sync) money = Play.Record.Money;
        Play.Do("click CommonItemButton", "run 30", "click ItemSlotPanel/template(Clone)[0]", "run 30", "click SellButton", "run 30");
        Assert.Contains("ItemNum \"3\"", Play.Do("click AddButton", "click AddButton", "click AddButton", "show AdjustUI"));
        Play.Do("click DecButton", "click OKButton", "run 30");
        Play.Do("click EquipButton", "run 30", "click EquipSlotPanel/template(Clone)[0]", "run 30", "click SellButton", "run 30");
        Play.Do("click AgainToVerifyUI/OKButton", "run 30");
        Assert.Contains("WaferText \"10\"", Play.Do("show WaferText"));
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            Assert.Equal(money + 200, p.Money);
            Assert.Equal(1u, p.Items.Find(x => x.Id == 1001).Num);
            Assert.Equal(10u, p.Wafer);
            Assert.DoesNotContain(p.Equips, e => e.TabId == 50001);
        }
    }

    // Two Supply Chests opened on the loot screen (GainItemUI: 500 Alloy and two Alloy Plates each, one a second,
    // then OK), the server drawing the boxes' pools again; the Fleet Beacon is refused at level 1; the Rename Card asks
    // for a name (refused empty) and renames the commander.
    [Fact]
    public void UseItems()
    {
        OpenBag();
        uint money;
        lock (Play.Servers.Sync) money = Play.Record.Money;
        Play.Do("click CommonItemButton", "run 30", "click ItemSlotPanel/template(Clone)[0]", "run 30", "click UseButton", "run 30");
        Play.Do("click AddButton", "click OKButton", "waittext GainItemUI/CountText \"All boxes opened.\" 150");
        Assert.Equal(2, Play.Do("show GainItemUI/DragPenel/Root").Split("Num \"500\"\n    NameTxt \"Alloy\"").Length - 1);
        Play.Do("click GainItemUI/OkBtn", "waitgone GainItemUI 5");
        Play.Do("click ItemSlotPanel/template(Clone)[2]", "run 30", "click UseButton", "run 5");
        Assert.Contains("Your level is too low to use this.", Play.Do("show PublicinfoUI"));
        Play.Do("click ItemSlotPanel/template(Clone)[3]", "run 30", "click UseButton", "run 30", "click ConfirmBtn", "run 5");
        Assert.Contains("Please enter a name.", Play.Do("show PublicinfoUI"));
        Assert.Contains("mNameLabel \"Nova\"", Play.Do("type InputArea Nova", "click ConfirmBtn", "run 30", "show mNameLabel"));
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            Assert.Equal("Nova", p.Name);
            Assert.Null(p.Items.Find(x => x.Id == 1004));
            Assert.Equal(money + 1000, p.Money);
            Assert.Equal(new uint[] { 1, 1, 14 }, new[] { 1001u, 1003u, 2001u }.Select(id => p.Items.Find(x => x.Id == id).Num));
        }
    }

    // Destroying with nothing chosen only says so; the two cannons chosen are destroyed for their wafers.
    [Fact]
    public void DestroyEquipmentInBulk()
    {
        OpenBag();
        Play.Do("click VolumeDestory", "click DestoryOKBtn", "run 5");
        Assert.Contains("Choose the equipment to destroy first.", Play.Do("show PublicinfoUI"));
        Play.Do("click EquipSlotPanel/template(Clone)[0]", "click EquipSlotPanel/template(Clone)[1]", "click DestoryOKBtn", "run 30");
        Assert.Contains("Wafer x 25", Play.Do("show EquipResolveTipsUI"));
        Assert.Contains("PackageItemCountText \"2/48\"", Play.Do("click EquipResolveTipsUI/OKButton", "run 30", "show PackageItemCountText"));
        lock (Play.Servers.Sync) Assert.Equal(25u, Play.Record.Wafer);
        Assert.Equal(new uint[] { 50003, 50101 }, Equips().Select(e => e.TabId));
    }

    // At the workshop, upgrading with nothing chosen, changing skills below level 10 and upgrading without the
    // 10 wafers only say so; after the Rail Cannon is sold for 15 wafers, the Pulse Cannon becomes the Pulse Cannon II
    // for 10 wafers and two Alloy Plates. Signing in again shows the equipment handbook as left: the four starting
    // pieces and the Pulse Cannon II (handbook ids 0 to 4) marked, the Sun Lance and Cup Ensign (5, 6) not.
    [Fact]
    public void GradeEquipment()
    {
        Play.NewPlayerAtHome();
        Play.Do("click EquipBtn", "wait EquipUpUI", "run 30", "click EquipGrade", "run 5");
        Assert.Contains("Choose the equipment to upgrade first.", Play.Do("show PublicinfoUI"));
        Assert.Contains("level 10", Play.Do("click uiEquipSkillChangeBtn", "run 5", "show PublicinfoUI"));
        Play.Do("click PackageRoot/ItemTemplate(Clone)[0]", "run 30", "click EquipGrade", "run 5");
        Assert.Contains("Not enough wafers.", Play.Do("show PublicinfoUI"));
        Play.Do("click ExitBtn", "run 10", "click PackageBtn", "wait PackageMainUI", "run 60", "click EquipSlotPanel/template(Clone)[1]", "run 30");
        Play.Do("click SellButton", "run 30", "click AgainToVerifyUI/OKButton", "run 30", "click ExitButton", "run 10");
        Play.Do("click EquipBtn", "wait EquipUpUI", "run 30", "click PackageRoot/ItemTemplate(Clone)[0]", "run 30");
        Assert.Contains("\"[00FF00]Pulse Cannon II\"", Play.Do("show NewEquip"));
        Assert.Contains("CurWafer \"5\"", Play.Do("click EquipGrade", "run 30", "show CurWafer"));
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            Assert.Equal(5u, p.Wafer);
            Assert.Equal(8u, p.Items.Find(x => x.Id == 2001).Num);
        }
        Assert.Equal(new uint[] { 50011, 50003, 50101 }, Equips().Select(e => e.TabId));
        byte[] handbook = (byte[])Player.PlayerBase.m_EquipHandBook.Clone();
        Play.SignInAgain();
        Assert.Equal(handbook, Player.PlayerBase.m_EquipHandBook);
        Assert.Equal(new byte[] { 1, 1, 1, 1, 1, 0, 0 }, handbook.Take(7));
    }

    /// <summary>A new player at level 10 with 30 wafers whose bag also holds a Sun Lance (orange) with the skill Hull Patch, at the workshop.</summary>
    static void OpenWorkshopWithSkills()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            p.Level = 10;
            p.Wafer = 30;
            p.Equips.Add(new EquipRecord { Guid = ((long)p.Guid << 32) | ++p.GuidSerial, TabId = 50901, OldTabId = 50901, Attack = 300, SkillId = 2 });
        }
        Play.SignInAgain();
        Play.Do("click EquipBtn", "wait EquipUpUI", "run 30");
    }

    // Equipment skills: at the workshop's skill tab, the Pulse Cannon is refused; the Hull Patch lance cannot
    // change before a refresh; a second refresh click at once is too fast; the refresh (5 Crystal) draws Salvo Link,
    // which the lance takes.
    [Fact]
    public void RefreshAndChangeSkill()
    {
        OpenWorkshopWithSkills();
        Play.Do("click uiEquipSkillChangeBtn", "run 30", "click PackageRoot/ItemTemplate(Clone)[0]", "run 5");
        Assert.Contains("Only orange equipment with a skill can change it.", Play.Do("show PublicinfoUI"));
        Play.Do("click PackageRoot/ItemTemplate(Clone)[4]", "run 30", "click uiEnsureExchangeBtn", "run 5");
        Assert.Contains("Refresh a new skill first.", Play.Do("show PublicinfoUI"));
        Play.Do("click uiSkillChangeOreFreshBtn", "click uiSkillChangeOreFreshBtn", "run 30");
        Assert.Contains("Too fast. Please wait a moment.", Play.Do("show PublicinfoUI"));
        Assert.Contains("uiNextSkillInfo \"Salvo Link\"", Play.Do("show uiNextSkillInfo"));
        Play.Do("click uiEnsureExchangeBtn", "run 10", "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Contains("uiCurSkillInfo \"Salvo Link\"", Play.Do("show uiCurSkillInfo"));
        lock (Play.Servers.Sync)
        {
            Assert.Equal(995u, Play.Record.Ore);
            Assert.Equal(1, Play.Record.Equips[4].SkillId);
        }
    }

    // Equipment skills: the Pulse Cannon II is forged into a Sun Lance (20 wafers, four Alloy Plates), which
    // draws Salvo Link from its skill pool (RandEquipSpell 1) as the server does; at the copy tab the Rail Cannon is
    // refused; the forged lance passes its skill to the Hull Patch lance for 10 Crystal.
    [Fact]
    public void CopySkill()
    {
        OpenWorkshopWithSkills();
        Play.Do("click PackageRoot/ItemTemplate(Clone)[0]", "run 30", "click EquipGrade", "run 30", "click EquipGrade", "run 30");
        Play.Do("click uiEquipSkillCopyBtn", "run 30", "click PackageRoot/ItemTemplate(Clone)[1]", "run 5");
        Assert.Contains("Only orange equipment with a skill can pass it on.", Play.Do("show PublicinfoUI"));
        Play.Do("click PackageRoot/ItemTemplate(Clone)[0]", "run 30", "click PackageRoot/ItemTemplate(Clone)[4]", "run 30", "click uiSkillCopyEnsureBtn", "run 10");
        Assert.Contains("Pay 10 Crystal to copy the skill of Sun Lance onto Sun Lance?", Play.Do("show AgainToVerifyUI"));
        Assert.Contains("uiSkillCopyNewInfo \"Salvo Link\"", Play.Do("click AgainToVerifyUI/OKButton", "run 30", "show uiSkillCopyNewInfo"));
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            Assert.Equal(new uint[] { 990, 0, 4 }, new[] { p.Ore, p.Wafer, p.Items.Find(x => x.Id == 2001).Num });
            Assert.Equal(new[] { 50901u, 50901u }, new[] { p.Equips[0].TabId, p.Equips[4].TabId });
            Assert.Equal(new[] { 1, 1 }, new[] { p.Equips[0].SkillId, p.Equips[4].SkillId });
        }
    }

    // The potential shown on each piece: each rolled attribute as a share of its table maximum (capped at 100), the
    // shares averaged, then the first EquipPotential row whose threshold reaches it.
    [Fact]
    public void PotentialIsTheRolledShareOfTheMaximum()
    {
        Table<EquipField>.Load("English/Table/Share/Equip");
        Table<EquipPotentialField>.Load("English/Table/Client/EquipPotential");
        var cannon = new EquipArchive { mEquipTabID = 50001, mAttack = 15 };
        Assert.Equal(50, ItemOperate.GetEquipLvUpCapable(cannon));
        cannon.mAttack = 45;
        Assert.Equal(100, ItemOperate.GetEquipLvUpCapable(cannon));
        string atlas, sprite, text;
        ItemOperate.GetEquipCapableAtlas(50, out atlas, out sprite, out text);
        Assert.Equal(new[] { "potential_mid", "Good" }, new[] { sprite, text });
    }

    // A piece the full bag cannot hold comes by mail. With 48 pieces in the bag (the test puts them on the
    // record), the commander shop's Pulse Cannon goes by mail: the server keeps it as a system mail with the piece,
    // which comes at once. Taken while the bag is still full, it is refused and kept, also after signing in again. With
    // a place free, taking it adds the piece as the client rolls it on the common seed; signing in again shows the same.
    [Fact]
    public void APieceAFullBagCannotHoldComesByMail()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync)
        {
            p.Level = 10;
            p.CmdExp = 900;
            while (p.Equips.Count < 48)
                p.Equips.Add(new EquipRecord { Guid = ((long)p.Guid << 31) | p.GuidSerial++, TabId = 50101, OldTabId = 50101, Slot = 3 });
        }
        Play.SignInAgain();
        string shown = Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click uiCmdShop",
            "wait EndlessShopUI 300", "run 30", "show uiSellPanel");
        int cannon = System.Array.FindIndex(shown.Split("uiSellTemplete(Clone)"), x => x.Contains("A pulse cannon")) - 1;
        Play.Do("click uiSellTemplete[" + cannon + "]", "run 10", "click AgainToVerifyUI/OKButton", "run 30", "click uiClose", "click mExitBtn",
            "run 10", "click MailBtn", "wait MailListUI", "run 10", "click uiSysMailListTemplete(Clone)[0]", "run 10");
        Assert.Contains("uiContent \"The bag is full; the rest comes by mail.\"", Play.Do("show uiSysMailRead"));
        Play.Do("click uiTakeAttach", "run 10");
        Play.SignInAgain();
        Assert.Equal(48, Equips().Length);
        Assert.Equal(50001u, Player.Mail.mSysPlayerMail.Values.Single().mEquips.Single().mItemId);
        lock (Play.Servers.Sync) p.Equips.RemoveAt(47);
        Play.SignInAgain();
        Play.Do("click MailBtn", "wait MailListUI", "run 10", "click uiSysMailListTemplete(Clone)[0]", "run 10", "click uiTakeAttach", "run 30");
        EquipRecord kept = Equips()[47];
        Assert.Equal(50001u, kept.TabId);
        Assert.Empty(p.Mail);
        Assert.Equal(Player.PlayerBase.mRandSeeds, p.RandSeeds);
        Assert.Equal(kept.Attack, ItemOperate.GetEquipArchiveByGUID(kept.Guid).mAttack);
        Play.SignInAgain();
        Assert.Equal(kept.Attack, ItemOperate.GetEquipArchiveByGUID(kept.Guid).mAttack);
    }

    // With 48 pieces on the record the Champion's Case cannot give its Cup Ensign: the bag is full, and the case is
    // kept, on the server too (no use is sent).
    [Fact]
    public void AFullBagKeepsTheItemItCannotOpen()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync)
        {
            while (p.Equips.Count < 48)
                p.Equips.Add(new EquipRecord { Guid = ((long)p.Guid << 31) | p.GuidSerial++, TabId = 50101, OldTabId = 50101, Slot = 3 });
            p.Items.Add(new CountRecord { Id = 1005, Num = 1 });
        }
        Play.SignInAgain();
        Play.Do("click PackageBtn", "wait PackageMainUI", "run 60", "click CommonItemButton", "run 30", "click ItemSlotPanel/template(Clone)[4]", "run 30");
        Assert.Contains("Your bag is full.", Play.Do("click UseButton", "run 30", "show PublicinfoUI"));
        lock (Play.Servers.Sync) Assert.Contains(p.Items, x => x.Id == 1005 && x.Num == 1);
    }

    // The bag shows all its 48 places. With 48 pieces (the last a Cup Ensign) and 13 items on the record, the
    // 48th piece and the 13th item (Marcus Hale Card) can be tapped and show their tips.
    [Fact]
    public void TheBagShowsAllItsPlaces()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            while (p.Equips.Count < 48)
            {
                uint tab = p.Equips.Count < 47 ? 50101u : 50902u;
                p.Equips.Add(new EquipRecord { Guid = ((long)p.Guid << 31) | ++p.GuidSerial, TabId = tab, OldTabId = tab, Slot = tab == 50101 ? 3 : 4 });
            }
            foreach (uint id in new uint[] { 600, 2101, 1101, 1102, 1201, 1005, 1301, 1302, 2102 })
                p.Items.Add(new CountRecord { Id = id, Num = 2 });
        }
        Play.SignInAgain();
        Play.Do("click PackageBtn", "wait PackageMainUI", "run 60");
        Assert.Contains("\"[FFC400]Cup Ensign\"", Play.Do("click EquipSlotPanel/template(Clone)[47]", "run 30", "show EquipTipsUI"));
        Play.Do("click CommonItemButton", "run 30");
        Assert.Contains("ItemName \"Marcus Hale Card\"", Play.Do("click ItemSlotPanel/template(Clone)[12]", "run 30", "show ItemTipsUI"));
    }
}
