// Part of the plain stand-in for the game's servers: the game server's handlers for the home base and its buildings.
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// The Build rows (Index = type * 100 + level) a new base starts with, finished at level 1: the factories,
        /// technology center and star hinge, the mines and depots, and one building of each function the Home
        /// screen opens (exchange, missions, arena, command post, black market, alliance, equipment, energy,
        /// talents, gems, world cup).
        /// </summary>
        static readonly uint[] StartBuildings = { 1, 101, 201, 301, 401, 501, 601, 701, 1001, 1101, 1201, 1301, 1401, 3201, 3301, 3401, 3501, 3601, 3701 };

        /// <summary>
        /// CGHomeMsg.ToBuffer: the type (CGHomeType) and the building's guid, then the fields of that type. The client
        /// applies each change itself (costs, states, timers) and tells the server; the record is kept in step with
        /// the same Build rows, and the reply is the GCHomeMsg result the client's Home.RetMsg handles.
        /// </summary>
        void HomeMsg(Wire w, PlayerRecord p)
        {
            var type = (CGHomeType)w.PopByte();
            ulong guid = w.PopULong();
            BuildingRecord b = p.Buildings.Find(x => x.Guid == guid);
            HomeRetType ret = HomeRetType.GC_ERROR;
            switch (type)
            {
                case CGHomeType.CG_Build:
                    {
                        int tab; short pos;
                        w.PopRecvBuffer(out tab);
                        uint time = w.PopUInt();
                        w.PopRecvBuffer(out pos);
                        string[] row = BuildRow(tab);
                        if (row == null || b != null || !CanSpend(p, BuildCost(row)))
                        {
                            ret = HomeRetType.GC_BuildFail;
                            break;
                        }
                        p.Buildings.Add(new BuildingRecord { Guid = guid, Type = (uint)tab, State = 2, FinishTime = time + uint.Parse(row[5]), Pos = pos });
                        p.GuidSerial = Math.Max(p.GuidSerial, (uint)guid);
                        Pay(p, row, -1);
                        Store.Save();
                        w.Msg(MsgDef.RetHome);
                        w.PushSendBuffer((byte)HomeRetType.GC_BuildSuccess);
                        w.PushSendBuffer(tab);
                        w.PushSendBuffer(pos);
                        w.PushSendBuffer(guid);
                        w.PushSendBuffer((ushort)1);
                        return;
                    }
                case CGHomeType.CG_BuildFinish:
                    if (b == null || b.State != 2) { ret = HomeRetType.GC_BuildFinishFail; break; }
                    BeginResAdd(p, b, Servers.Now());           // the request carries no time: the client's is its server clock
                    b.State = 0; b.FinishTime = 0;
                    Store.Save();
                    w.Msg(MsgDef.RetHome);
                    w.PushSendBuffer((byte)HomeRetType.GC_BuildFinish);
                    w.PushSendBuffer((int)b.Type);
                    w.PushSendBuffer(b.Guid);
                    return;
                case CGHomeType.CG_LevelUpFinish:
                    {
                        uint time = w.PopUInt();
                        string[] row = b == null ? null : BuildRow((int)b.Type);
                        if (row == null || b.State != 1 || int.Parse(row[16]) <= 0) { ret = HomeRetType.GC_LevelUpFinishFail; break; }
                        b.Type = uint.Parse(row[16]);
                        BeginResAdd(p, b, time);
                        b.State = 0; b.FinishTime = 0;
                        ret = HomeRetType.GC_LevelUpFinish;
                        break;
                    }
                case CGHomeType.CG_LevelUp:
                    {
                        uint time = w.PopUInt();
                        string[] row = b == null ? null : BuildRow((int)b.Type);
                        string[] next = row == null ? null : BuildRow(int.Parse(row[16]));
                        if (next == null || b.State != 0 || !CanSpend(p, BuildCost(next))) { ret = HomeRetType.GC_LevelUpFail; break; }
                        b.State = 1; b.FinishTime = time + Gained(uint.Parse(next[5]), b.BuildGain);
                        // HomeData.StopResAdd: a mine banks the whole ticks made at the old level, and its clock stops.
                        ProduceRecord mine = p.Produce.Find(x => x.BuildGuid == guid && x.Type == (ushort)BuildFunCtrlEnum.GatherRes);
                        if (mine != null) { ProduceGainChange(p, b, mine, time, b.ResGain, b.ProduceGain); mine.FinishTime = 0; }
                        Pay(p, next, -1);
                        ret = HomeRetType.GC_LevelUpSuccess;
                        break;
                    }
                case CGHomeType.CG_Speed:
                    {
                        uint time = w.PopUInt();
                        if (b == null || (b.State != 1 && b.State != 2)) { ret = HomeRetType.GC_SpeedFail; break; }
                        // As HomeLogic.DealBuildSpeed: the work is done now (an upgrade reaches its next level), paid
                        // with a token a started minute (Currency row TIME) of what was left, where the record holds them.
                        if (b.FinishTime > time && !Pay(p, CurrencyType.TOKEN, (b.FinishTime - time + 59) / 60)) { ret = HomeRetType.GC_SpeedFail; break; }
                        if (b.State == 1) b.Type = uint.Parse(BuildRow((int)b.Type)[16]);
                        BeginResAdd(p, b, time);
                        b.State = 0; b.FinishTime = 0;
                        ret = HomeRetType.GC_SpeedSuccess;
                        break;
                    }
                case CGHomeType.CG_CancelLevelUp:
                    {
                        uint time = w.PopUInt();
                        string[] row = b == null ? null : BuildRow((int)b.Type);
                        if (row == null || (b.State != 1 && b.State != 2)) { ret = HomeRetType.GC_CancelLevelUpFail; break; }
                        // The client refunds the cost of what was under way: the building itself, or its next level.
                        Pay(p, b.State == 1 ? BuildRow(int.Parse(row[16])) : row, 1);
                        if (b.State == 2) p.Buildings.Remove(b);
                        else { b.State = 0; b.FinishTime = 0; BeginResAdd(p, b, time); }
                        ret = HomeRetType.GC_CancelLevelUpSuc;
                        break;
                    }
                case CGHomeType.CG_Destroy:
                    {
                        w.PopUInt();
                        string[] row = b == null ? null : BuildRow((int)b.Type);
                        if (row == null || row[13] == "0") { ret = HomeRetType.GC_DestroyFail; break; }
                        // DesBuildReturnRes: every level's cost back, and the next level's when an upgrade was under way.
                        if (b.State == 1) Pay(p, BuildRow(int.Parse(row[16])), 1);
                        for (string[] r = row; r != null; r = int.Parse(r[17]) > 0 ? BuildRow(int.Parse(r[17])) : null)
                            Pay(p, r, 1);
                        p.Buildings.Remove(b);
                        ret = HomeRetType.GC_DestroySuccess;
                        break;
                    }
                case CGHomeType.CG_Move:
                    {
                        byte count = w.PopByte();
                        for (int i = 0; i < count; i++)
                        {
                            ulong g = w.PopULong();
                            short pos, cur;
                            w.PopRecvBuffer(out pos);
                            w.PopRecvBuffer(out cur);
                            BuildingRecord m = p.Buildings.Find(x => x.Guid == g);
                            if (m != null) m.Pos = pos;
                        }
                        ret = HomeRetType.GC_MoveSuccess;
                        break;
                    }
                case CGHomeType.CG_ClickEvent:
                    {
                        // HomeLogic.ClickEventMsg: a flying craft or supply adds its currency (as the client does), a
                        // chest the item the player picked (GiftBoxUI.TweenRot); the FlyBuild row says which.
                        byte kind = w.PopByte();
                        uint wave = w.PopUInt();
                        int tab;
                        w.PopRecvBuffer(out tab);
                        byte slot = w.PopByte();
                        w.PopByte(); w.PopUInt();                       // home type, time
                        int item = 0;
                        if (kind == (byte)CLICKEVENT_TYPE.LONGTRECHEST) w.PopRecvBuffer(out item);
                        string[] row = null;
                        foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "FlyBuild"))
                            if (r[0] == tab.ToString()) row = r;
                        if (row == null) { ret = HomeRetType.GC_ClickEventFail; break; }
                        if (row[1] != "2") AddCurrency(p, (CurrencyType)int.Parse(row[5]), int.Parse(row[6]));
                        else if (item > 0) AddCount(p.Items, (uint)item, 1);
                        // Taken supplies and chests do not come back at the next sign-in (HomeRefresh.AddClick).
                        if (kind == (byte)CLICKEVENT_TYPE.TRECHEST) p.SupplyClicks.SetEventByte(wave, slot);
                        else if (kind == (byte)CLICKEVENT_TYPE.LONGTRECHEST) p.ChestClicks.SetEventByte(wave, slot);
                        ret = HomeRetType.GC_ClickEventSucc;
                        break;
                    }
                case CGHomeType.CG_DismissTroops:
                    {
                        uint troop = w.PopUInt();
                        ushort count = w.PopUShort();
                        AddCount(p.Troops, troop, -count);
                        PayTroops(p, new[] { new CountRecord { Id = troop, Num = count } }, 1);      // DismissTroopsUI.AddCurrency: their make cost back
                        ret = HomeRetType.GC_DismissTroopsSucc;
                        break;
                    }
            }
            Store.Save();
            // The client's handlers of these refusals put back the building Home.Building holds, which only a HOME_DATA
            // fills: the record's building goes ahead of the refusal in the same reply. With none on the record there is
            // nothing to put back, and the client is left as it is (GC_ERROR, no reply to handle).
            if (ret == HomeRetType.GC_SpeedFail || ret == HomeRetType.GC_LevelUpFail || ret == HomeRetType.GC_LevelUpFinishFail
                || ret == HomeRetType.GC_CancelLevelUpFail || ret == HomeRetType.GC_DestroyFail)
            {
                if (b == null) ret = HomeRetType.GC_ERROR;
                else { w.Msg(MsgDef.RetHome).PushSendBuffer((byte)HomeRetType.HOME_DATA); WriteBuilding(w, b); }
            }
            w.Msg(MsgDef.RetHome);
            w.PushSendBuffer((byte)ret);
        }

        /// <summary>A building as GCHomeMsg's HOME_DATA and SimpleHomeDate read it: the world (1, as PlayerWriter writes it), then the record's fields.</summary>
        static void WriteBuilding(Wire w, BuildingRecord r)
        {
            w.PushSendBuffer((ushort)1);
            w.PushSendBuffer(r.Guid);
            w.PushSendBuffer(r.Type);
            w.PushSendBuffer(r.State);
            w.PushSendBuffer(r.FinishTime);
            w.PushSendBuffer(r.Pos);
            w.PushSendBuffer(r.ResGain);
            w.PushSendBuffer(r.BuildGain);
            w.PushSendBuffer(r.ProduceGain);
        }

        /// <summary>
        /// CSRqCheckBuildGain (HaloBuildHelper.SendGainDiffBuildToServer): the halo gains the client worked out for the
        /// buildings at these cells are kept, so that the next sign-in's archives carry them; 1 when a cell holds no
        /// building. Work under way is carried from the old gains to the new, as HaloBuildHelper.OnBuildGainChgDispath
        /// carries it at the message's time.
        /// </summary>
        void CheckBuildGain(Wire w, PlayerRecord p)
        {
            uint now = w.PopUInt();
            byte count = w.PopByte(), ret = 0;
            for (int i = 0; i < count; i++)
            {
                short pos, res, time, produce;
                w.PopRecvBuffer(out pos);
                w.PopRecvBuffer(out res);
                w.PopRecvBuffer(out time);
                w.PopRecvBuffer(out produce);
                for (byte halos = w.PopByte(); halos > 0; halos--) w.PopRecvBuffer(out short halo);
                BuildingRecord b = p.Buildings.Find(x => x.Pos == pos);
                if (b == null) { ret = 1; continue; }
                // OnBuildGainChg_Common: the time left back at the old build gain, then at the new.
                if (b.FinishTime > now) b.FinishTime = now + Gained(Ungained(b.FinishTime - now, b.BuildGain), time);
                ProduceRecord r = p.Produce.Find(x => x.BuildGuid == b.Guid);
                if (r != null) ProduceGainChange(p, b, r, now, res, produce);
                b.ResGain = res; b.BuildGain = time; b.ProduceGain = produce;
            }
            Store.Save();
            w.Msg(MsgDef.SCRetCheckBuildGain);
            w.PushSendBuffer(ret);
        }

        /// <summary>A time cut by a percent gain and rounded up, as HomeLogic.DealBuildUpGrade and TechCenterDelegate cut it.</summary>
        static uint Gained(long time, int gain)
        {
            return (uint)Math.Ceiling(time * (100 - gain) / 100f);
        }

        /// <summary>A time left under a percent gain back before it, rounded up (OnBuildGainChg_Common, TechCenterGainChg).</summary>
        static long Ungained(long left, int gain)
        {
            return (long)Math.Ceiling(100 * left * 1f / (100 - gain));
        }

        /// <summary>The Build row (columns as BulidField.Parse reads them) of this index, or null.</summary>
        string[] BuildRow(int index)
        {
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Build"))
                if (row[0] == index.ToString()) return row;
            return null;
        }

        /// <summary>The costs of a Build row: money, ore, senior ore, token.</summary>
        static Dictionary<CurrencyType, int> BuildCost(string[] row)
        {
            return new Dictionary<CurrencyType, int> { { CurrencyType.MONEY, int.Parse(row[6]) }, { CurrencyType.ORE, int.Parse(row[7]) },
                { CurrencyType.SENIORORE, int.Parse(row[8]) }, { CurrencyType.TOKEN, int.Parse(row[9]) } };
        }

        /// <summary>Adds (sign 1) or takes (sign -1, PayCosts) the costs of a Build row.</summary>
        void Pay(PlayerRecord p, string[] row, int sign)
        {
            if (row != null) PayCosts(p, BuildCost(row), sign);
        }

        /// <summary>
        /// Gives a new player the starting buildings that have a Build row, each 2x2 on its own cell of the 20x20
        /// home map (a building's position is its top-left cell, row * 20 + column), three cells apart.
        /// </summary>
        public static void StartBase(string resources, PlayerRecord p)
        {
            var rows = new HashSet<string>();
            foreach (string[] row in NewPlayer.Rows(resources, "Build")) rows.Add(row[0]);
            int slot = 0;
            foreach (uint index in StartBuildings)
            {
                if (!rows.Contains(index.ToString())) continue;
                short pos = (short)(slot / 6 * 3 * 20 + slot % 6 * 3);
                slot++;
                p.Buildings.Add(new BuildingRecord { Guid = ((ulong)p.Guid << 32) | ++p.GuidSerial, Type = index, Pos = pos });
            }
            // The mines produce from the start (as HomeData.BeginResAdd starts a built one): ResMine's rate, nothing banked.
            foreach (string[] row in NewPlayer.Rows(resources, "ResMine"))
            {
                BuildingRecord mine = p.Buildings.Find(x => x.Type.ToString() == row[1]);
                if (mine != null)
                    p.Produce.Add(new ProduceRecord { BuildGuid = mine.Guid, Type = (ushort)BuildFunCtrlEnum.GatherRes, FinishTime = Servers.Now(), Time = uint.Parse(row[2]) });
            }
        }

        /// <summary>
        /// HomeData.BeginResAdd at time for a mine (a building type with a ResMine row): its produce record, made if it
        /// has none, counts from time, or from the end of its work where that has passed; then ReCalcResTime (as
        /// ProduceGainChange) banks what it made at the old rate and makes at its type's rate from time.
        /// </summary>
        void BeginResAdd(PlayerRecord p, BuildingRecord b, uint time)
        {
            foreach (string[] mine in NewPlayer.Rows(mServers.Settings.ResourcesPath, "ResMine"))
            {
                if (mine[1] != b.Type.ToString()) continue;
                ProduceRecord r = p.Produce.Find(x => x.BuildGuid == b.Guid);
                if (r == null) p.Produce.Add(r = new ProduceRecord { BuildGuid = b.Guid, Type = (ushort)BuildFunCtrlEnum.GatherRes });
                r.FinishTime = b.State != 0 && time > b.FinishTime ? b.FinishTime : time;
                ProduceGainChange(p, b, r, time, b.ResGain, b.ProduceGain);
            }
        }

        /// <summary>
        /// BP(GatherRes), as HomeData.SendBuildMsg sends it: count of what the store takes, and all the mine held. The
        /// currency of the mine's type (AddCurrencyCountByBuildGUID) grows by count; the rest stays banked and the
        /// mine's clock starts again now (ClearRes).
        /// </summary>
        void GatherRes(PlayerRecord p, ProduceRecord r, ulong guid, int count, int held, uint time)
        {
            BuildingRecord b = p.Buildings.Find(x => x.Guid == guid);
            string[] row = b == null ? null : BuildRow((int)b.Type);
            if (r == null || row == null || count <= 0) return;
            AddCurrency(p, row[2] == "4" ? CurrencyType.MONEY : row[2] == "5" ? CurrencyType.ORE : CurrencyType.SENIORORE, count);
            r.Data = (uint)Math.Max(0, held - count);
            r.FinishTime = time;
        }
    }
}
