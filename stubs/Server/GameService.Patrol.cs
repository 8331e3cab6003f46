// Part of the plain stand-in for the game's servers: the game server's patrol (hang): its start and its end.
using System;
using System.Linq;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterPatrol()
        {
            mHandlers[MsgDef.CGHang] = Hang;
        }

        /// <summary>
        /// CGHang.ToBuffer: client time, time item, cost type (HangInfo column index), operation (HangLogicType). The
        /// client has already done what HangManager does (DoHangBegin: the items taken and the patrol kept in the player
        /// MD; HangEndAddAward: the experience of the whole minutes patrolled; at the patrol's end CalculateLastAward's two
        /// draws of the common seed, over the HangInfo row's equipment and item weights, whose picks give nothing); the
        /// record follows the same way.
        /// SCRetOperate OP_HANG: SUCCESS, or INVALID_FAILED where the record cannot (no such patrol, items missing).
        /// </summary>
        void Hang(Wire w, PlayerRecord p)
        {
            uint time = w.PopUInt(), item = w.PopUInt();
            byte type = w.PopByte(), op = w.PopByte();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int begin = a.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME), left = a.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME);
            bool ok = false;
            string[] done = null;
            if (op == (byte)HangLogicType.eHangLogic_Begin && begin <= 0)
            {
                if (item == 0)
                    ok = left > 0 && a.GetPlayerMD(GameMD.MD_HANG_ITEM_ID) > 0;
                else
                {
                    string[] row = Row("HangInfo", (int)item);
                    string[] costs = row == null ? new string[0] : row[2].Split('|');
                    uint cost = type < costs.Length ? uint.Parse(costs[type]) : 0;
                    uint num = cost > 0 ? uint.Parse(row[3].Split('|')[type]) : 0;
                    CountRecord log = p.Items.Find(x => x.Id == cost);
                    ok = type < costs.Length && p.Items.Exists(x => x.Id == item) && (num == 0 || (log != null && log.Num >= num));
                    if (ok)
                    {
                        TakeItem(p, item, 1);
                        TakeItem(p, cost, num);
                        a.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, int.Parse(row[1]));
                        a.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, (int)item);
                        a.SetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE, type);
                    }
                }
                if (ok) a.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, time);
            }
            else if (op == (byte)HangLogicType.eHangLogic_End && begin > 0 && left > 0 && time >= begin)
            {
                int kind = a.GetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE);
                string[] row = Row("HangInfo", a.GetPlayerMD(GameMD.MD_HANG_ITEM_ID));
                ok = row != null;
                if (ok)
                {
                    int spent = Math.Min((int)(time - begin), left);
                    int exp = (int)Math.Floor(spent / 60 * p.Level * p.Level * int.Parse(row[4].Split('|')[kind]) / 100f);
                    AddExp(p, (uint)exp);
                    p.MD.CopyTo(a.mMD, 0);   // with the level-up award flag AddExp sets
                    p.CmdExp += (uint)(exp / int.Parse(row[5].Split('|')[kind]));
                    a.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, left - spent);
                    a.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, 0);
                    if (spent == left)
                    {
                        done = row;
                        a.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, 0);
                        a.SetPlayerMD(GameMD.MD_HANG_TOKEN_TYPE, 0);
                    }
                }
            }
            if (ok)
            {
                a.mMD.CopyTo(p.MD, 0);
                if (done != null)
                    foreach (int weights in new[] { 10, 15 })   // HangInfo's equipment and item weights
                        Roll(p, RandomSeedType.eRST_COMMEN)(0, done[weights].Split('|').Sum(int.Parse));
                Store.Save();
            }
            Operate(w, 22, (byte)(ok ? 1 : 255), 0);   // OP_HANG, SUCCESS / INVALID_FAILED
        }
    }
}
