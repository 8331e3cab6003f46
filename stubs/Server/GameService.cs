// Part of the plain stand-in for the game's servers: the game server, one handler per request message.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace StandInServer
{
    /// <summary>
    /// Each request message id has one handler, which reads the request (mirroring the client message's
    /// ToBuffer), updates the player it belongs to and writes the reply message(s) the client processes.
    /// A request without a handler is answered with GCEmptyMsg, so the client's network queue moves on.
    /// </summary>
    partial class GameService
    {
        public delegate void Handler(Wire w, PlayerRecord p);

        readonly Servers mServers;
        readonly Random mRandom = new Random();
        /// <summary>Handlers that need a signed-in player (the header's guid and session id).</summary>
        readonly Dictionary<MsgDef, Handler> mHandlers = new Dictionary<MsgDef, Handler>();
        Store Store { get { return mServers.Store; } }

        public GameService(Servers servers)
        {
            mServers = servers;
            mHandlers[MsgDef.CGReqPlayerData] = PlayerData;
            mHandlers[MsgDef.CSUpDateStoryID] = UpdateStory;
            mHandlers[MsgDef.CGUpdateState] = UpdateState;
            mHandlers[MsgDef.CGHeartbeat] = Heartbeat;
            mHandlers[MsgDef.CGAlliance] = Alliance;
            RegisterSpace();
            RegisterFuben();
            RegisterBag();
            RegisterGem();
            mHandlers[MsgDef.CGReqEquipPlay] = EquipPlay;
            RegisterAccount();
            RegisterRelation();
            RegisterTech();
            mHandlers[MsgDef.CGTimeShop] = TimeShop;
            mHandlers[MsgDef.CGCurrency] = Currency;
            mHandlers[MsgDef.CGCRC] = Crc;
            mHandlers[MsgDef.CGPaySucceed] = PaySucceed;
            RegisterShop();
            RegisterLottery();
            mHandlers[MsgDef.CSRqBuildingProduce] = BuildingProduce;
            mHandlers[MsgDef.CGShipSkill] = ShipSkill;
            mHandlers[MsgDef.CGStoragePhysical] = StoragePhysical;
            mHandlers[MsgDef.CGTeamData] = TeamData;
            mHandlers[MsgDef.CGTalentLvUp] = TalentLvUp;
            mHandlers[MsgDef.CGTalentSwith] = TalentSwitch;
            mHandlers[MsgDef.CSReqOperateCommander] = OperateCommander;
            mHandlers[MsgDef.CSReqRecruitCommander] = RecruitCommander;
            mHandlers[MsgDef.CSReqRecuruitList] = RecruitList;
            mHandlers[MsgDef.CGTalentLvDown] = TalentLvDown;
            mHandlers[MsgDef.CSReqCommanderPlay] = CommanderPlay;
            mHandlers[MsgDef.ReqHome] = HomeMsg;
            mHandlers[MsgDef.CSRqCheckBuildGain] = CheckBuildGain;
            mHandlers[MsgDef.ReqBattle] = Battle;
            RegisterArena();
            RegisterEndless();
            RegisterMining();
            RegisterResearch();
            RegisterRecords();
            RegisterEvent();
            RegisterPatrol();
            RegisterWorldBoss();
            RegisterPvpFuben();
            RegisterWorldCup();
            RegisterAllianceBattle();
            RegisterActivity();
            RegisterVip();
        }

        public byte[] Handle(Wire w)
        {
            var id = (MsgDef)w.Id;
            if (id == MsgDef.ReqEnter) Enter(w);
            else if (id == MsgDef.CGRequestCreateRole) CreateRole(w);
            else
            {
                PlayerRecord p = Store.PlayerByGuid(w.Guid);
                Handler h;
                if (p == null || p.SessionId != w.SessionId)
                    Operate(w, 3, 0, 0);   // SCRetOperate SESSION_ERROR
                else if (mHandlers.TryGetValue(id, out h))
                {
                    h(w, p);
                    MailNews(w, p);
                }
                else
                    Console.Error.WriteLine("game: no handler for message " + w.Id);
            }
            return w.Frame();
        }

        /// <summary>SCRetOperate: operation type, result, parameter.</summary>
        static void Operate(Wire w, byte type, byte result, uint param)
        {
            w.Msg(MsgDef.SCOpeateRet);
            w.PushSendBuffer(type);
            w.PushSendBuffer(result);
            w.PushSendBuffer(param);
        }

        /// <summary>
        /// CSReqEnter.ToBuffer: version, platform, account id, billing key, device name. An account with no
        /// player gets GCRetCreateRole (RET_CREATE); else SCRetEnter with its player.
        /// </summary>
        void Enter(Wire w)
        {
            uint version = w.PopUInt();
            byte platform = w.PopByte();
            ulong accountId = w.PopULong();
            uint key = w.PopUInt();
            Account a = Store.AccountById(accountId);
            if (version != GameConfig.VersionCode)
                EnterFailed(w, SCRetEnter.RetType.RET_VERSION_ERROR);
            else if (a == null || a.Key != key)
                EnterFailed(w, SCRetEnter.RetType.RET_AUTH_FAILED);
            else if (Store.PlayerOf(accountId) == null)
            {
                w.Msg(MsgDef.GCRetCreateRole);
                w.PushSendBuffer((byte)GCRetCreateRole.RetType.RET_CREATE);
                w.PushSendBuffer(platform);
            }
            else
                EnterOk(w, Store.PlayerOf(accountId));
        }

        static void EnterFailed(Wire w, SCRetEnter.RetType type)
        {
            w.Msg(MsgDef.RetEnter);
            w.PushSendBuffer((byte)type);
        }

        void EnterOk(Wire w, PlayerRecord p)
        {
            p.SessionId = (uint)mRandom.Next(1, int.MaxValue);
            if (p.CheckDay == 0) p.CheckDay = Today();
            PhysicalDay(p);
            Store.Save();
            PlayerWriter.Enter(w, p, Store.OpenTime);
            // The sections the client never asks for (its bag, commanders, troops, missions), sent with the enter as a server pushes them.
            PlayerWriter.Sections(w, p, (uint)(PlayerArchType.ARCH_EQUIP | PlayerArchType.ARCH_ITEM | PlayerArchType.ARCH_COMMANDER | PlayerArchType.ARCH_TROOPS | PlayerArchType.ARCH_MISSION_LIST));
        }

        /// <summary>CGRequestCreateRole.ToBuffer: platform, account id, role name, head id.</summary>
        void CreateRole(Wire w)
        {
            byte platform = w.PopByte();
            ulong accountId = w.PopULong();
            string name = w.PopString();
            byte head = w.PopByte();
            if (Store.AccountById(accountId) == null)
                EnterFailed(w, SCRetEnter.RetType.RET_AUTH_FAILED);
            else if (Store.PlayerOf(accountId) != null)
                EnterOk(w, Store.PlayerOf(accountId));
            else if (name.Length == 0 || Store.Players.Exists(x => x.Name == name))
            {
                w.Msg(MsgDef.GCRetCreateRole);
                w.PushSendBuffer((byte)(name.Length == 0 ? GCRetCreateRole.RetType.RET_NAME_INVALID : GCRetCreateRole.RetType.RET_NAME_EXIST));
                w.PushSendBuffer(platform);
            }
            else
            {
                PlayerRecord p = NewPlayer.Make(mServers.Settings.ResourcesPath, accountId, Store.NextPlayerGuid++, name, head);
                StartMissions(p);
                Store.Players.Add(p);
                EnterOk(w, p);
            }
        }

        /// <summary>CSReqPlayerData.ToBuffer: the flag of PlayerArchType sections wanted; SCRetPlayerData carries them.</summary>
        void PlayerData(Wire w, PlayerRecord p)
        {
            PlayerWriter.Sections(w, p, w.PopUInt(), Store);
        }

        /// <summary>CSUpDateStory: the story id finished; SCRetOperate OP_STORY / STORY_UPDATE_SUCCESS.</summary>
        void UpdateStory(Wire w, PlayerRecord p)
        {
            p.StoryId = w.PopUShort();
            Store.Save();
            Operate(w, 5, 8, p.StoryId);
        }

        /// <summary>CGUpdateSate: the start state (GameMD.MD_CUR_STATE: 1 Home, 0 Navigate) kept in the player's MD.</summary>
        void UpdateState(Wire w, PlayerRecord p)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_CUR_STATE, (uint)w.PopByte());
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>CGHeartbeat: GCRetHeartbeat, and GCCheckDay when the day has changed since the last check.</summary>
        void Heartbeat(Wire w, PlayerRecord p)
        {
            w.Msg(MsgDef.GCRetHeartbeat);
            UnseenChat(w, p);
            int today = Today();
            if (p.CheckDay == today) return;
            DateTime was = DateTime.UnixEpoch.AddDays(p.CheckDay), now = DateTime.UnixEpoch.AddDays(today);
            bool week = ISOWeek.GetWeekOfYear(was) != ISOWeek.GetWeekOfYear(now) || (now - was).TotalDays >= 7;
            bool month = was.Month != now.Month || was.Year != now.Year;
            CheckDayMsg type = week && month ? CheckDayMsg.Check_All : week ? CheckDayMsg.Check_DayAndWeek
                : month ? CheckDayMsg.Check_DayAndMon : CheckDayMsg.Check_Day;
            p.CheckDay = today;
            Store.Save();
            w.Msg(MsgDef.GCCheckDay);
            w.PushSendBuffer((byte)type);
        }

        /// <summary>Days since 1970 of the server's local date.</summary>
        static int Today() { return (int)(DateTime.Now.Date - DateTime.UnixEpoch).TotalDays; }
    }
}
