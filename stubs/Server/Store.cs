// Part of the plain stand-in for the game's servers: accounts and players, kept in memory and in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace StandInServer
{
    public class Account
    {
        public ulong Id;
        public string Name;
        /// <summary>MD5Password.Generate of the password, as text; null for a platform account.</summary>
        public string Password;
        public string Email;
        /// <summary>Set for an anonymous (guest) account: the device it belongs to.</summary>
        public string GuestDevice;
        /// <summary>The billing key handed out at the last sign-in; CSReqEnter must bring it back.</summary>
        public uint Key;
    }

    /// <summary>
    /// A ship: Skills are its skill slots as ShipArchive.mnSkill holds them (GameService.ShipSkill); Rolled its rolled
    /// values (muShoot, muMiss, muAttack, muDefence, muShield, muSpeed; GameService.RollShip).
    /// </summary>
    public class ShipRecord { public long Guid; public uint Type; public int[] Skills = new int[GameDefine.MAX_SHIPSKILL_COUNT]; public uint[] Rolled = new uint[6]; }
    public class BuildingRecord { public ulong Guid; public uint Type; public byte State; public uint FinishTime; public short Pos; public short ResGain, BuildGain, ProduceGain; }
    public class CountRecord { public uint Id; public uint Num; }
    /// <summary>A mail kept for a player: Type is eMailType (Player or SysPlayer), State eMailState; Items its attached items, Equips its attached pieces (Equip ids).</summary>
    public class MailRecord { public uint Index; public byte Type; public string Title, Content, SenderName; public uint Time, SenderGuid; public byte State; public List<CountRecord> Items = new List<CountRecord>(), Equips = new List<CountRecord>(); }
    /// <summary>A battle record: Kind 0 arena, 1 mining (CGReqBtRecord); its slot, the client's checksum of it and its bytes as GCRetBtRecord reads them.</summary>
    public class FightRecord { public byte Kind, Index; public uint Crc; public byte[] Body; }
    public class MissionRecord { public ushort Id; public sbyte Finish; public uint[] Params = new uint[MissionArchive.MISSION_PRAM_NUM]; }

    /// <summary>What the server keeps of a player; the replies are built from it (PlayerWriter).</summary>
    public class PlayerRecord
    {
        public ulong AccountId;
        public uint Guid;
        public string Name;
        public byte HeadId;
        public ushort Level = 1;
        public uint Exp, Physical, PhysicalMax, Token, Money, Ore, SeniorOre;
        public ushort StoryId, GuidanceId;
        public short MapId;
        /// <summary>The voyage under way (CGReqSail): target deploy id (0 none) and start time.</summary>
        public ushort SailTargetId;
        public uint SailStartTime;
        public uint CreateTime, GuidSerial;
        public byte ResetName;
        public long MainShip;
        public int[] MD = new int[GameDefine.MAX_PLAYER_MD_COUNT];
        /// <summary>Day number (local time) of the last day check; GCCheckDay is sent when it changes.</summary>
        public int CheckDay;
        public List<ShipRecord> Ships = new List<ShipRecord>();
        public List<BuildingRecord> Buildings = new List<BuildingRecord>();
        /// <summary>The base's supplies and chests already taken (HomeRefresh: the wave and a bit a slot).</summary>
        public ClickEvent SupplyClicks = new ClickEvent(), ChestClicks = new ClickEvent();
        public List<CountRecord> Items = new List<CountRecord>();
        public List<CountRecord> Troops = new List<CountRecord>();
        public List<CountRecord> Technologies = new List<CountRecord>();
        /// <summary>The troops' strengthen levels (GameService.Tech).</summary>
        public List<StrengthenRecord> TroopStrengthen = new List<StrengthenRecord>();
        public List<MissionRecord> Missions = new List<MissionRecord>();
        /// <summary>What the buildings produce (troops, the flagship, research): GameService.Factory.</summary>
        public List<ProduceRecord> Produce = new List<ProduceRecord>();
        public uint AllianceId;
        public uint[] AlliancePropExp = new uint[(int)AlliancePropType.Max];
        public List<EquipRecord> Equips = new List<EquipRecord>();
        public uint Wafer;
        public ushort StoragePhysical;
        /// <summary>Stamina's last change, from which it refills (mLastChangePhysicalTime), and the stamina bought on the day of BuyPhysicalTime (GameService.Battle).</summary>
        public uint PhysicalTime, BuyPhysicalTime;
        public byte BuyPhysicalCount;
        /// <summary>The free jumps left and the day count they were last refilled on (Player.CheckTransformCount; GameService.Space).</summary>
        public byte TransmitCount;
        public uint TransmitTime;
        public byte MainShipIndex;
        public uint[] Team = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];
        public uint TalentPoint;
        public ushort[] Talents = new ushort[80];
        /// <summary>The newest story stage (map id, 0: the first) and each stage's stars by save index (GameService.Fuben).</summary>
        public short FubenMapId;
        public byte[] FubenStars = new byte[300];
        /// <summary>Each stage's sweeps and sweep resets (FubenSubData.mbyWipeCount) on the day FubenWipeDay (GameTool.GetDayCount; GameService.Fuben).</summary>
        public byte[] FubenWipes = new byte[300];
        public ushort FubenWipeDay;
        /// <summary>Each stage's flags (FubenSubData.mbyData; bit 7: a boss, trial or seal stage entered and not ended) and sweep cooldown's end, the
        /// limited stages' entries by StageEnter save index (FubenLimitData), and a seal run's deaths and whether the last is unpaid (GameService.Fuben).</summary>
        public byte[] FubenFlags = new byte[300];
        public uint[] FubenWipeCool = new uint[300];
        public FubenLimitData[] FubenLimits = new FubenLimitData[20];
        public byte FubenDieFlag, FubenDieCount;
        /// <summary>The stage buff bought (a Buff id, PlayerBaseArchive.muFubenBuffID; GameService.Fuben), kept until the stage is left.</summary>
        public uint FubenBuff;
        /// <summary>The tower's newest floor (map id, 0: the first) and its resets on the day TowerResetDay (GameService.Fuben).</summary>
        public short TowerMapId;
        public byte TowerResets;
        public uint TowerResetDay;
        /// <summary>Tokens the player has ever bought (the VIP level); no payment is made here, so only a kept record has any.</summary>
        public uint RechargeToken;
        /// <summary>The gift codes the player has used (GameService.Account).</summary>
        public List<ulong> GiftCodes = new List<ulong>();
        /// <summary>The player's signature on its profile (CGInviteNum CG_TIPS).</summary>
        public string InfoTips;
        /// <summary>The player's commanders as the client reads them (CommanderArchive.Read); mParam 1 = the one in office.</summary>
        public List<CommanderArchive> Commanders = new List<CommanderArchive>();
        /// <summary>The Command Post's recruit offers (mIndex: the slot) and the time of their next due refresh (GameService.RecruitList).</summary>
        public List<CommanderArchive> Recruits = new List<CommanderArchive>();
        public uint RecruitTime;
        /// <summary>The commander handbook (SCRetEnter m_CommanderHandBook): 1 at the HandBookId of each commander type that has joined.</summary>
        public byte[] CommanderHandBook = new byte[PlayerHandBookData.maxHandBookLength];
        /// <summary>The equipment handbook (SCRetEnter m_EquipHandBook): 1 at the HandBookId of each piece added or upgraded into (GameService.AddEquip).</summary>
        public byte[] EquipHandBook = new byte[PlayerHandBookData.maxEquipLength];
        /// <summary>The levels of the three top-level tracks (experience shop, CGExpShop).</summary>
        public ushort[] TopLv = new ushort[3];
        /// <summary>Commander experience (CurrencyType.CMDEXP), the commander shop's money.</summary>
        public uint CmdExp;
        /// <summary>The random seeds by RandomSeedType (SCRetEnter mRandSeeds); the lottery's follow the client's draws (GameService.Lottery).</summary>
        public uint[] RandSeeds = new uint[11];
        /// <summary>The defend-in-time run (PvP fuben defend; GameService.PvpFuben): the params of PvpDefendDelegate.PVPDEFEND_PARAM_TYPE.</summary>
        public int[] PvpDefend = new int[PvpFubenCommonArgStruct.PVPFUBEN_COMMONARG_MAXNUM];
        /// <summary>Endless march points (CurrencyType.ENDLESSMONEY), the endless shop's money.</summary>
        public uint EndlessMoney;
        /// <summary>The lucky draw's chips (CurrencyType.GAMBLINGMONEY1/2; GameService.Activity), combined into goods.</summary>
        public uint GamblingMoney1, GamblingMoney2;
        /// <summary>The player's mail (GameService.Account): player mail and the player's system mail.</summary>
        public List<MailRecord> Mail = new List<MailRecord>();
        /// <summary>The arena defence team (CGTeamData OP_Arena; GameService.Arena): main ship index and the 8 slots, null = the team.</summary>
        public byte ArenaMainIndex;
        public uint[] ArenaTeam;
        /// <summary>Arena points (CurrencyType.ARENASCORE): won in arena fights, spent in the arena exchange.</summary>
        public uint ArenaScore;
        /// <summary>The world cup (GameService.WorldCup): the sign-up flag (WorldCupInfo.m_uFlag), the team (CGTeamData OP_WorldCup) main ship index and 8 slots, null = none yet.</summary>
        public byte WorldCupFlag, WorldCupMainIndex;
        public uint[] WorldCupTeam;
        /// <summary>The world cup's rented troops (CG_WORLDCUP_SELECTTROOP; WorldCupInfo.m_nTroops, 30 at most).</summary>
        public List<int> WorldCupTroops = new List<int>();
        /// <summary>The world cup's group results by rival guid (1 won, 2 lost), the 4 knockout rounds, the claimed awards (a bit a WorldCupReward row).</summary>
        public Dictionary<uint, byte> WorldCupGroup = new Dictionary<uint, byte>();
        public WorldCupRound[] WorldCupRounds = { new WorldCupRound(), new WorldCupRound(), new WorldCupRound(), new WorldCupRound() };
        public byte WorldCupAward;
        /// <summary>The player's battle records (GameService.Record): arena and mining fights with other players, ten slots a kind.</summary>
        public List<FightRecord> FightRecords = new List<FightRecord>();
        /// <summary>The mining pit the player holds (GameService.Mining), 0 none.</summary>
        public uint Mine;
        /// <summary>How much of the held pit's stock the player has gathered.</summary>
        public uint MineGathered;
        /// <summary>The server time the held pit's protection ends (its capture, the protection item; an attack of the player's ends it).</summary>
        public uint MineProtect;
        /// <summary>The day count the player last entered a mining star on (CGStarCapture ReqEnter; GameService.Mining).</summary>
        [System.Text.Json.Serialization.JsonIgnore] public int MineDay;
        /// <summary>The stars explored (GameService.Research): the four first-flag sections, bit MapDeploy FirstFlag.</summary>
        public int[] StarFlags = new int[4];
        /// <summary>The star research counts (StarResearchArchive; GameService.Research): the day, its slots handed out, the surveys left by star.</summary>
        public int StarResearchDay, StarTodayIndex;
        public Dictionary<uint, int> StarResearchTimes = new Dictionary<uint, int>();
        /// <summary>The achievements finished and awarded (GameService.Event: CGAchievementAward).</summary>
        public AchievementArchive Achievements = new AchievementArchive();
        /// <summary>The everyday lottery (EverydayLotteryArchive; GameService.Activity): day's first spin time, spins, points of the period and in all, tokens spent, point reward.</summary>
        public uint EdlTime, EdlCurPoint, EdlAllPoint, EdlCostToken;
        public ushort EdlCount;
        public byte EdlPointReward;
        /// <summary>The everyday lottery's ranking reward claimed (EDLRankData reward flag).</summary>
        public byte EdlRankReward;
        /// <summary>The player's relations to other players and today's stamina gifts between friends (GameService.Relation).</summary>
        public List<RelationRecord> Relations = new List<RelationRecord>();
        public FriendGiftRecord FriendGifts;

        /// <summary>Not kept: the game session id of the last enter, which later requests carry.</summary>
        [System.Text.Json.Serialization.JsonIgnore] public uint SessionId;
    }

    /// <summary>Everything the servers remember; saved as JSON in the data folder after each change.</summary>
    public class Store
    {
        public List<Account> Accounts = new List<Account>();
        public List<PlayerRecord> Players = new List<PlayerRecord>();
        public ulong NextAccountId = 10001;
        public uint NextPlayerGuid = 1001;
        public uint OpenTime;
        public List<AllianceRecord> Alliances = new List<AllianceRecord>();
        public uint NextAllianceId = 1;
        /// <summary>The arena's ranks (GameService.Arena): player guids, rank 0 first.</summary>
        public List<uint> ArenaRanks = new List<uint>();

        string mPath;
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static Store Load(string dataPath)
        {
            Store s = null;
            string path = dataPath == null ? null : Path.Combine(dataPath, "server.json");
            if (path != null && File.Exists(path))
                s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json);
            s = s ?? new Store { OpenTime = Servers.Now() };
            s.mPath = path;
            return s;
        }

        public void Save()
        {
            if (mPath == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(mPath));
            File.WriteAllText(mPath + ".tmp", JsonSerializer.Serialize(this, Json));
            File.Move(mPath + ".tmp", mPath, true);
        }

        public Account AccountByName(string name) { return Accounts.Find(a => a.Name == name); }
        public Account AccountById(ulong id) { return Accounts.Find(a => a.Id == id); }
        public PlayerRecord PlayerOf(ulong accountId) { return Players.Find(p => p.AccountId == accountId); }
        public PlayerRecord PlayerByGuid(uint guid) { return Players.Find(p => p.Guid == guid); }
    }
}
