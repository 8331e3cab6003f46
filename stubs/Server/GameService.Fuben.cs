// Part of the plain stand-in for the game's servers: the game server's stages (fuben): their monsters, results and exit.
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The monsters still alive in the stage each player is in (deploy ids, by player GUID).</summary>
        readonly Dictionary<ulong, List<int>> mFubenLive = new Dictionary<ulong, List<int>>();

        void RegisterFuben()
        {
            mHandlers[MsgDef.CSNotifyEnterMapOK] = FubenEnterOk;
            mHandlers[MsgDef.CSExitFuben] = ExitFuben;
            mHandlers[MsgDef.CSFunbenRqOperate] = FubenOperate;
        }

        /// <summary>
        /// CSNotifyEnterMapOK (no body): the stage has loaded. One monster of each monster pool of the stage's FubenConfig
        /// row comes alive: SCNpcInfo Create with the MonsterPool row id, as FubenMgr.OnAddFubenObj takes it.
        /// </summary>
        void FubenEnterOk(Wire w, PlayerRecord p)
        {
            LoadFubenTables();
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            if (stage == null) return;
            var live = new List<int>();
            foreach (int pool in stage.marrPools)
            {
                if (pool <= 0) continue;
                foreach (MonsterPoolField row in Table<MonsterPoolField>.GetElemAt())
                {
                    if (row.miPoolID != pool) continue;
                    live.Add(row.miDeployID);
                    w.Msg(MsgDef.SCNPCInfo);
                    w.PushSendBuffer((byte)SCNpcInfo.CtrlType.Create);
                    w.PushSendBuffer((ushort)row.ID);
                    break;
                }
            }
            mFubenLive[p.Guid] = live;
        }

        /// <summary>
        /// Called after a won fight: a monster of the player's stage dies (SCNpcInfo Delete with its deploy id); the
        /// last one ends the stage with SCFubenFinalResult: a win, its stars, the stage's currencies and experience, which
        /// the record keeps with the stars and the story's progress.
        /// </summary>
        void FubenBattleWon(Wire w, PlayerRecord p, uint deploy)
        {
            List<int> live;
            if (!mFubenLive.TryGetValue(p.Guid, out live) || !live.Remove((int)deploy)) return;
            w.Msg(MsgDef.SCNPCInfo);
            w.PushSendBuffer((byte)SCNpcInfo.CtrlType.Delete);
            w.PushSendBuffer((ushort)deploy);
            if (live.Count > 0) return;
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            // A star for the clear and one for each condition of the stage that a fight without losses meets in no time.
            int stars = 1 + (stage.miNormTime > 0 ? 1 : 0) + (stage.miTroopLost > 0 ? 1 : 0);
            w.Msg(MsgDef.SCFubenFinalResult);
            w.PushSendBuffer((byte)FubenMgr.FubenResult.RetCodeType.Win);
            w.PushSendBuffer((byte)0);                          // battle time
            for (int i = 0; i < stage.marrAwardMoneyType.Length; i++)
            {
                int type = stage.marrAwardMoneyType[i], n = stage.marrAwardMoney[i];
                w.PushSendBuffer((byte)type);
                w.PushSendBuffer(n);
                if (type >= 0 && n > 0) AddCurrency(p, (CurrencyType)type, n);
            }
            w.PushSendBuffer(stage.miExp);
            w.PushSendBuffer((byte)stars);
            w.PushSendBuffer((byte)0);                          // troops lost
            w.PushSendBuffer((byte)0);                          // active skills used
            w.PushSendBuffer((ushort)100);                      // system currency rate
            p.Exp += (uint)stage.miExp;
            // The stars are kept (the full-star award flag in bit 7 stays) and the story moves on to the next stage.
            int idx = stage.miSaveIdx;
            p.FubenStars[idx] = (byte)((p.FubenStars[idx] & 0x80) | Math.Max(p.FubenStars[idx] & 0x7F, stars));
            FubenType kind = FubenMgr.GetFubenTypeByMapID(stage.ID);
            if (kind == FubenType.FB_STORY && stage.ID >= p.FubenMapId)
                p.FubenMapId = (short)NextStage(stage.ID, kind, stage.ID);
            // The tower goes on to its next floor, and from the top floor back to the first (FubenMgr.CalcNextTowerFubenMapID).
            else if (kind == FubenType.FB_TOWER && stage.ID >= p.TowerMapId)
                p.TowerMapId = (short)NextStage(stage.ID, kind, 0);
            Store.Save();
        }

        /// <summary>
        /// Called after a lost fight: in a seal stage the loss is a death (SCFubenFinalResult with no win: FubenMgr.DealSealFail),
        /// which the player may buy back (CSFubenRqOperate eBuyDieCount).
        /// </summary>
        void FubenBattleLost(Wire w, PlayerRecord p)
        {
            if (!mFubenLive.ContainsKey(p.Guid) || FubenMgr.GetFubenTypeByMapID(p.MapId) != FubenType.FB_SEAL) return;
            w.Msg(MsgDef.SCFubenFinalResult);
            w.PushSendBuffer((byte)FubenMgr.FubenResult.RetCodeType.Fail);
        }

        /// <summary>The first stage of the type after the given map in table order, or the fallback.</summary>
        static int NextStage(int map, FubenType type, int fallback)
        {
            int first = 0;
            foreach (FubenConfigField next in Table<FubenConfigField>.GetElemAt())
            {
                if (FubenMgr.GetFubenTypeByMapID(next.ID) != type) continue;
                if (next.ID > map) return next.ID;
                if (first == 0) first = next.ID;
            }
            return fallback != 0 ? fallback : first;
        }

        /// <summary>
        /// CSExitFuben (no body): back to the map and place of the stage's transfer, aimed at the stage's entrance
        /// (StageEnter miDeployID): SCRetEnterMap OK.
        /// </summary>
        void ExitFuben(Wire w, PlayerRecord p)
        {
            LoadFubenTables();
            FubenConfigField stage = Table<FubenConfigField>.GetField(p.MapId);
            w.Msg(MsgDef.SCRetEnterMap);
            if (stage == null)
            {
                w.PushSendBuffer((byte)SCRetEnterMap.RetType.IDInvalid);
                return;
            }
            MapTransferField tf = Table<MapTransferField>.GetField(stage.miTransferID);
            StageEnterField entry = Table<StageEnterField>.GetField(stage.miFubenID);
            mFubenLive.Remove(p.Guid);
            p.MapId = (short)tf.SrcMapID;
            p.SailTargetId = (ushort)entry.miDeployID;
            Store.Save();
            w.PushSendBuffer((byte)SCRetEnterMap.RetType.OK);
            w.PushSendBuffer(p.MapId);
            w.PushSendBuffer(tf.SrcPosX);
            w.PushSendBuffer(tf.SrcPosY);
            w.PushSendBuffer(tf.SrcPosZ);
            w.PushSendBuffer((uint)entry.miDeployID);
        }

        /// <summary>
        /// CSFubenRqOperate.ToBuffer: the operation, then its tail (a buff index; a stage id; a stage id and the client
        /// time). The client applies each operation itself and no reply comes. The record keeps the full-star award, and
        /// of a sweep (FubenMgr.StartWipe) the sweep card (item 600) it takes, the stage's currencies (its drops and
        /// experience are rolled on the client) and the day's sweep count; a reset of the count (FubenMgr.ResetFubenWipe)
        /// its tokens.
        /// </summary>
        void FubenOperate(Wire w, PlayerRecord p)
        {
            var op = (CSFubenRqOperate.FubenOpType)w.PopByte();
            if (op == CSFubenRqOperate.FubenOpType.eResetTower) ResetTower(p);
            else if (op == CSFubenRqOperate.FubenOpType.eFubenBuff) w.PopByte();
            else if (op == CSFubenRqOperate.FubenOpType.eGetAward) FubenStarAward(p, (int)w.PopUInt());
            else if (op == CSFubenRqOperate.FubenOpType.eResetFubenStep) w.PopUInt();
            else if (op == CSFubenRqOperate.FubenOpType.eWipeFuben || op == CSFubenRqOperate.FubenOpType.eClearWipeCool
                || op == CSFubenRqOperate.FubenOpType.eResetWipeCount)
            {
                int map = (int)w.PopUInt();
                w.PopUInt();
                LoadFubenTables();
                FubenConfigField stage = Table<FubenConfigField>.GetField(map);
                if (stage == null) return;
                if (p.FubenWipeDay != DayCount())
                {
                    Array.Clear(p.FubenWipes, 0, p.FubenWipes.Length);
                    p.FubenWipeDay = (ushort)DayCount();
                }
                if (op == CSFubenRqOperate.FubenOpType.eResetWipeCount) ResetWipes(p, stage.miSaveIdx);
                CountRecord card = p.Items.Find(x => x.Id == 600);
                if (op != CSFubenRqOperate.FubenOpType.eWipeFuben || card == null) return;
                if (--card.Num == 0) p.Items.Remove(card);
                p.FubenWipes[stage.miSaveIdx]++;
                for (int i = 0; i < stage.marrAwardMoneyType.Length; i++)
                    if (stage.marrAwardMoneyType[i] >= 0 && stage.marrAwardMoney[i] > 0)
                        AddCurrency(p, (CurrencyType)stage.marrAwardMoneyType[i], stage.marrAwardMoney[i]);
                Store.Save();
            }
        }

        /// <summary>
        /// A reset of a stage's sweeps (FubenMgr.ResetFubenWipeCallback): the count (low 4 bits, as FubenSubData.mbyWipeCount
        /// packs it) back to 0, one more reset (high 4 bits), for GameConfigInfo ResetFubenWipeCost tokens times that reset.
        /// </summary>
        void ResetWipes(PlayerRecord p, int idx)
        {
            int resets = p.FubenWipes[idx] >> 4;
            uint cost = Config(GameConfigKeys.ResetFubenWipeCost) * (uint)(resets + 1);
            if (p.Token < cost) return;
            AddCurrency(p, CurrencyType.TOKEN, -(int)cost);
            p.FubenWipes[idx] = (byte)((resets + 1) << 4);
            Store.Save();
        }

        /// <summary>
        /// A tower reset (FubenMgr.ResetTowerFuben): back to the first floor, one more reset on the day, which is kept as
        /// the client keys it (Year * 10000 + (Month - 1) * 100 + Day).
        /// </summary>
        void ResetTower(PlayerRecord p)
        {
            DateTime now = DateTime.Now;
            uint day = (uint)(now.Year * 10000 + (now.Month - 1) * 100 + now.Day);
            if (p.TowerResetDay != day) { p.TowerResetDay = day; p.TowerResets = 0; }
            p.TowerResets++;
            p.TowerMapId = 0;
            Store.Save();
        }

        /// <summary>
        /// The full-star award of a chapter (FubenMgr.SendGetAwardMsg): its StageEnter currencies, and the award flag (bit 7)
        /// on the stars of its first stage, where FubenMgr.SetFubenStarFullAwardFlag keeps it.
        /// </summary>
        void FubenStarAward(PlayerRecord p, int fuben)
        {
            LoadFubenTables();
            StageEnterField entry = Table<StageEnterField>.GetField(fuben);
            if (entry == null) return;
            foreach (FubenConfigField stage in Table<FubenConfigField>.GetElemAt())
            {
                if (stage.miFubenID != fuben) continue;
                p.FubenStars[stage.miSaveIdx] |= 0x80;
                break;
            }
            for (int i = 0; i < entry.marrMoneyType.Length; i++)
                if (entry.marrMoneyType[i] >= 0 && entry.marrMoney[i] > 0)
                    AddCurrency(p, (CurrencyType)entry.marrMoneyType[i], entry.marrMoney[i]);
            Store.Save();
        }

        /// <summary>
        /// The stage tables. FubenConfig rows register themselves with the client's FubenMgr as they parse, so they
        /// are read only where no one has read them yet (the servers may share the process with the game).
        /// </summary>
        static void LoadFubenTables()
        {
            LoadSpaceTables();
            if (!Table<FubenConfigField>.IsHaveField(1001)) Table<FubenConfigField>.Load("English/Table/Share/FubenConfig");
            if (Table<MonsterPoolField>.IsHaveField(1)) return;
            Table<MonsterPoolField>.Load("English/Table/Share/MonsterPool");
            Table<StageEnterField>.Load("English/Table/Share/StageEnter");
        }
    }
}
