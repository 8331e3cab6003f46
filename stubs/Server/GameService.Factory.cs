// Part of the plain stand-in for the game's servers: the game server's handlers for the troop and ship factories and technology.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
    /// <summary>What a building is producing (BuildingProduceArchive as SCRetEnter reads it): kept so a later enter brings it back.</summary>
    public class ProduceRecord
    {
        public ulong BuildGuid;
        public ushort Type;
        public uint FinishTime, Time;
        /// <summary>Technology id and level (TechLvUp, TechOpen); the ship type (ShipMake).</summary>
        public uint DataType, Data;
        public List<CountRecord> Produce = new List<CountRecord>();
        public List<CountRecord> Gain = new List<CountRecord>();
    }

    /// <summary>
    /// The client applies production itself (queue, timers, troops gathered, technologies learnt) and tells the
    /// server; these handlers keep the player's record in step and answer with the reply code its request has.
    /// </summary>
    partial class GameService
    {
        /// <summary>
        /// CGRqBuildingProduce.ToBuffer: building guid, control type, server time, then the tail of the type.
        /// Answered by GCRetBuildingProduce with no building block (the client keeps its own archive); a cost the record
        /// cannot pay (CanSpend) answers Err_Money and keeps nothing.
        /// </summary>
        void BuildingProduce(Wire w, PlayerRecord p)
        {
            ulong guid = w.PopULong();
            var ctrl = (BuildFunCtrlEnum)w.PopByte();
            uint time = w.PopUInt();
            ProduceRecord r = p.Produce.Find(x => x.BuildGuid == guid);
            var ret = GCRetBuildingProduce.RetType.Ok;
            switch (ctrl)
            {
                case BuildFunCtrlEnum.TechLvUp:
                case BuildFunCtrlEnum.TechOpen:
                    {
                        int tech;
                        w.PopRecvBuffer(out tech);
                        CountRecord t = p.Technologies.Find(x => x.Id == (uint)tech);
                        var research = new ProduceRecord { Type = (ushort)ctrl, DataType = (uint)tech, Data = t == null ? 1 : t.Num + 1 };
                        if (!CanSpend(p, TechCost(research))) { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        r = Produce(p, guid, ctrl, time);
                        r.DataType = (uint)tech;
                        r.Data = research.Data;
                        StartTech(p, r);
                        break;
                    }
                case BuildFunCtrlEnum.TroopMake:
                    {
                        int num;
                        w.PopRecvBuffer(out num);
                        var made = new List<CountRecord>();
                        for (int i = 0; i < num; i++)
                        {
                            uint type = w.PopUInt();
                            ushort count = w.PopUShort();
                            made.Add(new CountRecord { Id = type, Num = count });
                        }
                        if (!PayTroops(p, made, -1)) { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        r = Produce(p, guid, ctrl, time);
                        r.Produce.AddRange(made);
                        ret = GCRetBuildingProduce.RetType.MakeTroopOk;
                        break;
                    }
                case BuildFunCtrlEnum.ShipMake:
                    {
                        // ShipFactoryMain.MakeShip: the Ship row's make cost; ShipFactoryOperator.CalFinishTime: its make time
                        // less the shipyard's produce gain.
                        uint ship = w.PopUInt();
                        if (!CanSpend(p, ShipCost(ship, 16))) { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        r = Produce(p, guid, ctrl, time);
                        r.DataType = ship;
                        string[] row = PayShip(p, r.DataType, 16, -1);
                        if (row != null) r.FinishTime = time + (uint)Math.Ceiling(uint.Parse(row[20]) * 1.0F * ((100F - ProduceGain(p, r)) / 100F));
                        ret = GCRetBuildingProduce.RetType.MakeShipOk;
                        break;
                    }
                case BuildFunCtrlEnum.GatherRes:
                    GatherRes(p, r, guid, (int)w.PopUInt(), (int)w.PopUInt(), time);
                    break;
                case BuildFunCtrlEnum.GatherTroops:
                    {
                        if (r != null) BalanceTroops(p, r, time);
                        ushort num = w.PopUShort();
                        for (int i = 0; i < num; i++)
                        {
                            uint type = w.PopUInt(), count = w.PopUInt();
                            AddCount(p.Troops, type, (int)count);
                            if (r != null && !Take(r.Gain, type, count))
                                Take(r.Produce, type, count);
                        }
                        if (r != null && r.Produce.Count == 0 && r.Gain.Count == 0)
                            p.Produce.Remove(r);
                        ret = GCRetBuildingProduce.RetType.GatherTroopOk;
                        break;
                    }
                case BuildFunCtrlEnum.Confirm:
                case BuildFunCtrlEnum.SpeedUp:
                    // The research is done: the technology has its new level.
                    if (r != null && (r.Type == (ushort)BuildFunCtrlEnum.TechLvUp || r.Type == (ushort)BuildFunCtrlEnum.TechOpen))
                    {
                        if (ctrl == BuildFunCtrlEnum.SpeedUp && !SpeedUpTech(p, r, time)) { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        CountRecord t = p.Technologies.Find(x => x.Id == r.DataType);
                        if (t == null) p.Technologies.Add(new CountRecord { Id = r.DataType, Num = r.Data });
                        else t.Num = r.Data;
                        p.Produce.Remove(r);
                    }
                    break;
                case BuildFunCtrlEnum.Cancel:
                case BuildFunCtrlEnum.CancelTroopMake:
                case BuildFunCtrlEnum.CancelShipMake:
                    // TroopFactoryOperator.CancelMake: the trained troops are the player's, the queue's cost comes back.
                    if (r != null && ctrl == BuildFunCtrlEnum.CancelTroopMake)
                    {
                        BalanceTroops(p, r, time);
                        foreach (CountRecord c in r.Gain) AddCount(p.Troops, c.Id, (int)c.Num);
                        PayTroops(p, r.Produce, 1);
                    }
                    if (r != null && ctrl == BuildFunCtrlEnum.Cancel) PayTech(p, r, 1);
                    // ShipFactoryOperator.CancelMake: the make cost comes back.
                    if (r != null && ctrl == BuildFunCtrlEnum.CancelShipMake && r.Type == (ushort)BuildFunCtrlEnum.ShipMake)
                        PayShip(p, r.DataType, 16, 1);
                    if (r != null) p.Produce.Remove(r);
                    ret = ctrl == BuildFunCtrlEnum.CancelTroopMake ? GCRetBuildingProduce.RetType.CancelTroopOK
                        : ctrl == BuildFunCtrlEnum.CancelShipMake ? GCRetBuildingProduce.RetType.CancelShipOK : ret;
                    break;
                case BuildFunCtrlEnum.SpeedUpTroopMake:
                    // TroopFactoryOperator.OnTroopSpeedupUseMoney: everything queued or trained is the player's at once.
                    if (r != null)
                    {
                        // The skip's tokens (HomeLogic CG_Speed): the time to the queue's end (TroopFactoryOperator.CalFinishTime:
                        // the current unit's start and the make times of the queue less the produce gain) at the VIP level's
                        // troop factory rate.
                        float rate = (100f - ProduceGain(p, r)) / 100;
                        long left = r.Time + (long)Math.Ceiling(r.Produce.Aggregate(0f, (t, c) => t + float.Parse(TroopRow(p, c.Id)[12]) * rate * c.Num)) - (long)time;
                        if (left > 0 && !Pay(p, CurrencyType.TOKEN, (uint)Tokens((int)Math.Ceiling(left * int.Parse(Row("VipInfo", VipLevel(p))[29]) / 100.0))))
                        { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        foreach (CountRecord c in r.Produce.Concat(r.Gain)) AddCount(p.Troops, c.Id, (int)c.Num);
                        p.Produce.Remove(r);
                    }
                    ret = GCRetBuildingProduce.RetType.SpeedTroopOK;
                    break;
                case BuildFunCtrlEnum.SpeedUpShipMake:
                case BuildFunCtrlEnum.GatherShip:
                    // ShipFactoryOperator.OnSpeedUpMakeOk / GatherShip: the ship is the player's (ShipOperate.AddNewShip, its guid
                    // from PlayerBaseArchive.GetNextGUID, its values rolled on the common seed); the flagship stays as it is.
                    if (r != null && r.Type == (ushort)BuildFunCtrlEnum.ShipMake)
                    {
                        // The skip's tokens (BuildSpeedUI: the time left, paid as the Currency row of TIME says).
                        if (ctrl == BuildFunCtrlEnum.SpeedUpShipMake && r.FinishTime > time && !Pay(p, CurrencyType.TOKEN, (uint)Tokens((int)(r.FinishTime - time))))
                        { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        var ship = new ShipRecord { Guid = ((long)p.Guid << 31) | p.GuidSerial++, Type = r.DataType };
                        RollShip(ship, Roll(p, RandomSeedType.eRST_COMMEN));
                        p.Ships.Add(ship);
                        p.Produce.Remove(r);
                    }
                    ret = ctrl == BuildFunCtrlEnum.GatherShip ? GCRetBuildingProduce.RetType.GatherShipOk : GCRetBuildingProduce.RetType.SpeedShipOK;
                    break;
                case BuildFunCtrlEnum.ShipChange:
                    {
                        // PlayerBaseInfoInterface.SetTeamShip: the flagship, and its type in the team's flagship slot.
                        p.MainShip = (long)w.PopULong();
                        ShipRecord s = p.Ships.Find(x => x.Guid == p.MainShip);
                        if (s != null) p.Team[p.MainShipIndex] = s.Type;
                        ret = GCRetBuildingProduce.RetType.ChangeShipOK;
                        break;
                    }
                case BuildFunCtrlEnum.ShipUpgrade:
                    {
                        // ShipFactoryOperator.UpGradeShip / OnUpgreade: the row's upgrade cost, the next level's type and its
                        // values rolled again on the request's time; a stage row (IsStageLv, column 36) also takes its stage
                        // items (columns 37-41, "id|count").
                        long ship = (long)w.PopULong();
                        ShipRecord s = p.Ships.Find(x => x.Guid == ship);
                        if (s != null && !CanSpend(p, ShipCost(s.Type, 21))) { ret = GCRetBuildingProduce.RetType.Err_Money; break; }
                        string[] row = s == null ? null : PayShip(p, s.Type, 21, -1);
                        if (row != null && row[36] == "1")
                            for (int i = 37; i < 42; i++)
                            {
                                string[] item = row[i].Split('|');
                                if (int.Parse(item[0]) > 0 && int.Parse(item[1]) > 0) AddCount(p.Items, uint.Parse(item[0]), -int.Parse(item[1]));
                            }
                        if (row != null)
                        {
                            s.Type++;
                            var rand = new GenRand();
                            rand.SRand(time);
                            RollShip(s, rand.GetRand);
                        }
                        ret = GCRetBuildingProduce.RetType.UpGradeShipOK;
                        break;
                    }
            }
            Store.Save();
            w.Msg(MsgDef.SCRetBuildingProduce);
            w.PushSendBuffer((byte)ret);
            w.PushSendBuffer((byte)0);
        }

        /// <summary>
        /// The technologies a new player knows (NewPlayer.Make): those whose TechOpen row costs nothing and takes no
        /// time (the first troops), at level 1.
        /// </summary>
        internal static void StartTechnology(string resources, PlayerRecord p)
        {
            foreach (string[] row in NewPlayer.Rows(resources, "TechOpen"))
                if (row.Length > 11 && row[1] == "0" && row[2] == "0" && row[3] == "0" && row[4] == "0" && row[6] == "0" && row[11] == "0")
                    p.Technologies.Add(new CountRecord { Id = uint.Parse(row[0]), Num = 1 });
        }

        /// <summary>
        /// Takes (sign -1, PayCosts) or gives back (sign 1) the make cost of these troops (type, count), as
        /// TroopFactoryMain.Produce adds it up: the Troops row type * 100 + level of the troop's technology (TechTroopsMap:
        /// tech id, troop type), its currency types and counts (columns 8, 9) each times count, summed a currency.
        /// </summary>
        bool PayTroops(PlayerRecord p, IEnumerable<CountRecord> troops, int sign)
        {
            var cost = new Dictionary<CurrencyType, int>();
            foreach (CountRecord c in troops)
            {
                string[] row = TroopRow(p, c.Id);
                if (row != null) AddCosts(cost, row[8], row[9], (int)c.Num);
            }
            return PayCosts(p, cost, sign);
        }

        /// <summary>
        /// Takes (sign -1, PayCosts) or gives back (sign 1) a cost of a ship type's Ship row: the currency types and counts
        /// at column (16 make, 21 upgrade) and the next. Returns the row (null where there is none).
        /// </summary>
        string[] PayShip(PlayerRecord p, uint type, int column, int sign)
        {
            string[] row = Row("Ship", (int)type);
            if (row != null) PayCosts(p, ShipCost(type, column), sign);
            return row;
        }

        /// <summary>A cost of a ship type's Ship row: the currency types and counts at column and the next (none without a row).</summary>
        Dictionary<CurrencyType, int> ShipCost(uint type, int column)
        {
            string[] row = Row("Ship", (int)type);
            var cost = new Dictionary<CurrencyType, int>();
            if (row != null) AddCosts(cost, row[column], row[column + 1], 1);
            return cost;
        }

        /// <summary>
        /// A ship's values as ShipOperate.CreateShip and ShipFactoryOperator.OnUpgreade roll them: each from 0 to its Ship
        /// row's float (FloatHit, FloatMiss, FloatAttack, FloatDefence, FloatHp, FloatSpeed: columns 3 to 13).
        /// </summary>
        void RollShip(ShipRecord s, Func<int, int, int> roll)
        {
            string[] row = Row("Ship", (int)s.Type);
            for (int i = 0; i < s.Rolled.Length; i++) s.Rolled[i] = (uint)roll(0, int.Parse(row[3 + 2 * i]));
        }

        /// <summary>
        /// CGShipSkill.ToBuffer: type (0 set, 1 clear), skill id, ship guid. The client sets the ship's skill slots
        /// itself (ShipSpellChildUI.OnUseSpell: the first slot at 0 or below; ShipSpeelCurUI.OnClearSpell: -1); no reply.
        /// </summary>
        void ShipSkill(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            int skill;
            w.PopRecvBuffer(out skill);
            long guid = (long)w.PopULong();
            ShipRecord s = p.Ships.Find(x => x.Guid == guid);
            if (s == null) return;
            int slot = Array.FindIndex(s.Skills, x => type == 0 ? x <= 0 : x == skill);
            if (slot >= 0) s.Skills[slot] = type == 0 ? skill : -1;
            Store.Save();
        }

        /// <summary>The Troops row of a troop type (TroopInterface.GetTabIDByTroopType): type * 100 + the level of its technology.</summary>
        string[] TroopRow(PlayerRecord p, uint type)
        {
            CountRecord tech = null;
            foreach (string[] map in NewPlayer.Rows(mServers.Settings.ResourcesPath, "TechTroopsMap"))
                if (map[1] == type.ToString()) tech = p.Technologies.Find(x => x.Id == uint.Parse(map[0]));
            return Row("Troops", (int)(type * 100 + (tech == null ? 1 : tech.Num)));
        }

        /// <summary>
        /// Moves the troops trained by now from the queue to the trained list, one at a time from the head of the
        /// queue, each taking its make time (Troops column 12) less the building's produce gain, as
        /// TroopFactoryOperator.BalanceTroops does: the times summed as floats, the current unit's start moved to now less
        /// what it has already run.
        /// </summary>
        void BalanceTroops(PlayerRecord p, ProduceRecord r, uint now)
        {
            float rate = (100f - ProduceGain(p, r)) / 100, total = 0;
            uint passed = now - r.Time, remainder = 0;
            while (r.Produce.Count > 0)
            {
                CountRecord c = r.Produce[0];
                string[] row = TroopRow(p, c.Id);
                float need = (row == null ? 0 : float.Parse(row[12])) * rate;
                if (total + need > passed) { remainder = (uint)(passed - total); break; }
                total += need;
                AddCount(r.Gain, c.Id, 1);
                AddCount(r.Produce, c.Id, -1);
            }
            r.Time = now - remainder;
        }

        /// <summary>The produce gain (a percent off make times, CheckBuildGain) of the building making r.</summary>
        static short ProduceGain(PlayerRecord p, ProduceRecord r)
        {
            BuildingRecord b = p.Buildings.Find(x => x.Guid == r.BuildGuid);
            return b == null ? (short)0 : b.ProduceGain;
        }

        /// <summary>
        /// HaloBuildHelper.OnBuildGainChgDispath for produce r of building b, whose gains change to res and produce (b
        /// still holds the old): research left is carried to the new produce gain (TechCenterGainChg) and so is a ship's
        /// (BalanceShip, from its balance time r.Time), troops done by now are counted at the old (BalanceTroops), and what
        /// a mine made at its old rate is banked before it makes at the rate of the new resource gain (HomeData.ReCalcResTime).
        /// </summary>
        void ProduceGainChange(PlayerRecord p, BuildingRecord b, ProduceRecord r, uint now, short res, short produce)
        {
            var ctrl = (BuildFunCtrlEnum)r.Type;
            if ((ctrl == BuildFunCtrlEnum.TechLvUp || ctrl == BuildFunCtrlEnum.TechOpen) && r.FinishTime > now)
                r.FinishTime = now + Gained(Ungained(r.FinishTime - now, b.ProduceGain), produce);
            else if (ctrl == BuildFunCtrlEnum.TroopMake)
                BalanceTroops(p, r, now);
            else if (ctrl == BuildFunCtrlEnum.ShipMake && r.Time <= r.FinishTime)
            {
                long left = r.FinishTime - r.Time;
                if (b.ProduceGain > 0) left = (long)Math.Ceiling(1F * left * (100F / (100 - b.ProduceGain)));
                left -= now - r.Time;
                if (left >= 0) { r.FinishTime = now + Gained(left, produce); r.Time = now; }
            }
            else if (ctrl == BuildFunCtrlEnum.GatherRes)
                foreach (string[] mine in NewPlayer.Rows(mServers.Settings.ResourcesPath, "ResMine"))
                {
                    if (mine[1] != b.Type.ToString()) continue;
                    if (r.FinishTime != 0) r.Data += (now - r.FinishTime) / uint.Parse(mine[6]) * r.Time / 100;
                    r.Time = (uint)((int.Parse(mine[2]) * (100 + res) + 99) / 100);
                    r.FinishTime = now;
                }
        }

        /// <summary>A new produce record of the building, replacing the one it had.</summary>
        static ProduceRecord Produce(PlayerRecord p, ulong guid, BuildFunCtrlEnum ctrl, uint time)
        {
            p.Produce.RemoveAll(x => x.BuildGuid == guid);
            var r = new ProduceRecord { BuildGuid = guid, Type = (ushort)ctrl, Time = time, FinishTime = time };
            p.Produce.Add(r);
            return r;
        }

        static void AddCount(List<CountRecord> list, uint id, int num)
        {
            CountRecord c = list.Find(x => x.Id == id);
            if (c == null) list.Add(c = new CountRecord { Id = id });
            c.Num = (uint)Math.Max(0, (int)c.Num + num);
            if (c.Num == 0) list.Remove(c);
        }

        /// <summary>Takes count of type from the list; false where the list has none of it.</summary>
        static bool Take(List<CountRecord> list, uint id, uint count)
        {
            if (list.Find(x => x.Id == id) == null) return false;
            AddCount(list, id, -(int)count);
            return true;
        }

        /// <summary>The building produce entries of SCRetEnter, as SCRetEnter.FromBuffer reads them.</summary>
        internal static void WriteProduce(Wire s, PlayerRecord p)
        {
            s.PushSendBuffer((ushort)p.Produce.Count);
            foreach (ProduceRecord r in p.Produce)
            {
                s.PushSendBuffer(r.BuildGuid);
                s.PushSendBuffer(r.Type);
                s.PushSendBuffer(FinishOf(r));
                var ctrl = (BuildFunCtrlEnum)r.Type;
                if (ctrl == BuildFunCtrlEnum.TechLvUp || ctrl == BuildFunCtrlEnum.TechOpen)
                {
                    s.PushSendBuffer(r.DataType);
                    s.PushSendBuffer(r.Data);
                }
                else if (ctrl == BuildFunCtrlEnum.TroopMake)
                {
                    s.PushSendBuffer(r.Time);
                    foreach (List<CountRecord> list in new[] { r.Produce, r.Gain })
                    {
                        s.PushSendBuffer((byte)list.Count);
                        foreach (CountRecord c in list)
                        {
                            s.PushSendBuffer(c.Id);
                            s.PushSendBuffer(c.Num);
                        }
                    }
                }
                else if (ctrl == BuildFunCtrlEnum.ShipMake)
                {
                    s.PushSendBuffer(r.Time);
                    s.PushSendBuffer(r.DataType);
                    s.PushSendBuffer(r.Time);
                }
                else if (ctrl == BuildFunCtrlEnum.GatherRes)
                {
                    s.PushSendBuffer(r.Data);               // what the mine holds banked
                    s.PushSendBuffer((ushort)r.Time);       // its rate (ResMine ResValue)
                }
            }
        }
    }
}
