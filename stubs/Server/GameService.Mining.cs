// Part of the plain stand-in for the game's servers: the game server's mining stars (CGStarCapture -> GCStarCapture).
using System;
using System.Collections.Generic;
using DataLogicDefine;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterMining()
        {
            mHandlers[MsgDef.CGStarCapture] = StarCapture;
        }

        /// <summary>
        /// CGStarCapture.ToBuffer: the type (MsgSendType), then ReqEnter/ReqSec: star id, page; ReqPoint: point id;
        /// Gather: point id, count. Gather takes (up to) the count of the stock of the pit the player holds into its purse
        /// (GCStarCapture Gathered). Enter and paging are answered with GCStarCapture EnterRet (enter type 0 for
        /// ReqEnter, 1 for a page): the pit the player holds first (MiningManager.JumpPoint draws only its second
        /// copy) with a page of the star's points of MiningPoint (nine a page); a point with ReqUpdatePoint. Once the day
        /// the player entered on is over, any other request of the mining screen (its hourly page among them) is answered
        /// with GCStarCapture TimeOver, which sends the screen back to space.
        /// </summary>
        void StarCapture(Wire w, PlayerRecord p)
        {
            var type = (CGStarCapture.MsgSendType)w.PopByte();
            if (type == CGStarCapture.MsgSendType.ReqEnter) p.MineDay = DayCount();
            else if (p.MineDay != DayCount())
            {
                w.Msg(MsgDef.GCStarCapture);
                w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.TimeOver);
                return;
            }
            if (type == CGStarCapture.MsgSendType.ReqEnter || type == CGStarCapture.MsgSendType.ReqSec)
            {
                int star = (int)w.PopUInt();
                ushort page = w.PopUShort();
                var points = new List<string[]>();
                string[] held = null;
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                {
                    if (row[19] == star.ToString()) points.Add(row);
                    if (row[0] == p.Mine.ToString()) held = row;
                }
                int first = Math.Min(page * 9, points.Count), n = Math.Min(9, points.Count - first);
                if (n == 0) held = null;                // a page past the last is empty (GCStarCapture: paging stops)
                w.Msg(MsgDef.GCStarCapture);
                w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.EnterRet);
                w.PushSendBuffer((byte)(type == CGStarCapture.MsgSendType.ReqEnter ? 0 : 1));
                w.PushSendBuffer(Servers.Now());        // balance time
                w.PushSendBuffer(0u);                   // double output until
                w.PushSendBuffer(held == null ? n : n + 1);
                if (held != null) WriteMiningPoint(w, held);
                for (int i = first; i < first + n; i++) WriteMiningPoint(w, points[i]);
            }
            else if (type == CGStarCapture.MsgSendType.Gather)
            {
                uint id = w.PopUInt(), count = w.PopUInt();
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                    if (row[0] == id.ToString() && p.Mine == id)
                    {
                        count = Math.Min(count, uint.Parse(row[5].Split('|')[0]) - p.MineGathered);
                        p.MineGathered += count;
                        AddCurrency(p, (CurrencyType)int.Parse(row[1].Split('|')[0]), count);
                        Store.Save();
                        w.Msg(MsgDef.GCStarCapture);
                        w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.Gathered);
                        w.PushSendBuffer(count);
                    }
            }
            else if (type == CGStarCapture.MsgSendType.ReqPoint)
            {
                uint id = w.PopUInt();
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                    if (row[0] == id.ToString())
                    {
                        w.Msg(MsgDef.GCStarCapture);
                        w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.ReqUpdatePoint);
                        WriteMiningPoint(w, row);
                    }
            }
        }

        /// <summary>
        /// CSReqBattle's star capture tail (op 0 capture / 1 raid, point id): the fight is against the point's
        /// EmptyMonster deploy (MiningPoint) while no player holds it.
        /// </summary>
        uint MiningDeploy(Wire w, out uint point, out byte op)
        {
            op = w.PopByte();
            point = w.PopUInt();
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                if (row[0] == point.ToString()) return uint.Parse(row[8]);
            return 0;
        }

        /// <summary>A point another player holds: its holder's team, from the records, is the enemy (a raid).</summary>
        PlayerRecord MineOwnerEnemy(PlayerRecord p, BattleDataPacket packet, uint point)
        {
            PlayerRecord owner = Store.Players.Find(q => q.Mine == point && q != p);
            if (owner != null) PvpEnemy(p, packet, owner);
            return owner;
        }

        /// <summary>
        /// After the fight: won, the player holds the point (GCStarCapture CaptureOk with it; a player holding it loses
        /// it); lost, CaptureFial. A raid (op 1) of a player's point instead takes a tenth of its stock (the stand-in's
        /// share) into the raider's purse (RobOk: currency, count, point) or fails (RobFail). Attacking ends the
        /// protection of the player's own pit (StarCaptureDlg.CaptureEnsure/RobEnsure). A captured pit is protected for
        /// StarCaptureProtectTime minutes (MineBattleCaptureUI's tip), and the capture's time starts the player's
        /// capture cooldown (MD_CAPTURE_MINIT_TIME, StarCaptureArchive.CaptureMining).
        /// </summary>
        void MiningResult(Wire w, PlayerRecord p, uint point, byte op, bool win)
        {
            w.Msg(MsgDef.GCStarCapture);
            p.MineProtect = 0;
            PlayerRecord owner = Store.Players.Find(q => q.Mine == point && q != p);
            if (owner != null && op == 1)
            {
                // A raid, won or lost, counts towards the day's raids (MiningManager.OnRobed).
                PlayerBaseArchive a = RobDay(p);
                a.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, a.GetPlayerMD(GameMD.MD_CAPTURE_ROBTIME) + 1);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
                if (!win)
                {
                    w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.RobFail);
                    return;
                }
                string[] pit = null;
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                    if (row[0] == point.ToString()) pit = row;
                uint count = (uint.Parse(pit[5].Split('|')[0]) - owner.MineGathered) / 10;
                byte money = byte.Parse(pit[1].Split('|')[0]);
                owner.MineGathered += count;
                AddCurrency(p, (CurrencyType)money, count);
                Store.Save();
                w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.RobOk);
                w.PushSendBuffer(money);
                w.PushSendBuffer(count);
                w.PushSendBuffer(point);
                return;
            }
            if (!win)
            {
                w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.CaptureFial);
                return;
            }
            if (owner != null) owner.Mine = 0;
            p.Mine = point;
            p.MineGathered = 0;
            p.MineProtect = Servers.Now() + Config(GameConfigKeys.StarCaptureProtectTime) * 60;
            PlayerBaseArchive cd = Archive(p);
            cd.SetPlayerMD(GameMD.MD_CAPTURE_MINIT_TIME, Servers.Now());
            cd.mMD.CopyTo(p.MD, 0);
            Store.Save();
            w.PushSendBuffer((byte)GCStarCapture.CaptureRetType.CaptureOk);
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "MiningPoint"))
                if (row[0] == point.ToString()) WriteMiningPoint(w, row);
        }

        /// <summary>The player's day counts of raids; a new day's counts start from 0 (StarCaptureArchive.GetRobLeaveTimesToday).</summary>
        static PlayerBaseArchive RobDay(PlayerRecord p)
        {
            PlayerBaseArchive a = Archive(p);
            if (a.GetPlayerMD(GameMD.MD_CAPTURE_LASTROB) != DayCount())
            {
                a.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, 0);
                a.SetPlayerMD(GameMD.MD_CAPTURE_LASTROB, DayCount());
                a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 0);
            }
            return a;
        }

        /// <summary>
        /// CSReqUseItem of a mining item (its Item LogicType, as UseItemOpearte.UseItem branches): the extra-raid item adds
        /// its count to the day's raids (MD_ROB_ITEM_USE_COUNT, PlayerInterface.AddDayRobItemUseCount); the protection item
        /// an hour each to the held pit's protection, from now or its later end, at most CapturemMaxProtectTime hours from
        /// now (StarCaptureDlg.UseAddProtectCallBack).
        /// </summary>
        void MiningItem(PlayerRecord p, uint id, uint count)
        {
            var type = (ItemLogicType)int.Parse(Row("Item", id)[13]);
            if (type == ItemLogicType.eAddRobe)
            {
                PlayerBaseArchive a = RobDay(p);
                a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, a.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT) + (int)count);
                a.mMD.CopyTo(p.MD, 0);
            }
            else if (type == ItemLogicType.eAddProtect)
                p.MineProtect = Math.Min(Math.Max(Servers.Now(), p.MineProtect) + count * 3600,
                    Servers.Now() + Config(GameConfigKeys.CapturemMaxProtectTime) * 3600);
        }

        /// <summary>
        /// A point as GCStarCapture reads it: id, owner state (0 monsters, 1 a player), stock, output %, times, raids,
        /// double, volume, restore; a player's point then its owner (guid, name, level, battle value) and team
        /// (BG_PvpBattleBody, main ship, talents).
        /// </summary>
        void WriteMiningPoint(Wire w, string[] row)
        {
            uint all = uint.Parse(row[5].Split('|')[0]);
            PlayerRecord owner = Store.Players.Find(q => q.Mine.ToString() == row[0]);
            w.PushSendBuffer(uint.Parse(row[0]));
            w.PushSendBuffer((byte)(owner == null ? MiningPoint.OwnerState.Monster : MiningPoint.OwnerState.Player));
            w.PushSendBuffer(owner == null ? all : all - owner.MineGathered);   // stock
            w.PushSendBuffer(100u);                     // output percent
            w.PushSendBuffer(0u);                       // invade time
            w.PushSendBuffer(owner == null ? 0u : owner.MineProtect);   // protect time
            w.PushSendBuffer(0u);                       // rob count
            w.PushSendBuffer((byte)0);                  // no double output
            w.PushSendBuffer(all);                      // volume
            w.PushSendBuffer(0u);                       // restore time
            if (owner == null) return;
            BattlePlayerData d = PvpPlayer(owner);
            w.PushSendBuffer(owner.Guid);
            w.PushSendBuffer(owner.Name);
            w.PushSendBuffer((uint)owner.Level);
            w.PushSendBuffer(0);                        // battle value: the server keeps none
            w.PushSendBuffer(d.mTeamData.mMainShipIndex);
            for (int i = 0; i < 8; i++)
                w.PushSendBuffer(i == d.mTeamData.mMainShipIndex ? d.mShipMemory.m_Type : d.mTeamData.Troop[i]);
            WriteFactor(w, d.mTroopFactor);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
            WriteShip(w, d.mShipMemory);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
        }
    }
}
