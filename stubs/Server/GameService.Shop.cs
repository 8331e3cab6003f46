// Part of the plain stand-in for the game's servers: the game server's shop requests (time shop, currency use, CRC checks, pay, top up, recharge rewards, black market, experience shop, commander shop).
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The time-limited sale this server runs (GCTimeShopInfo): shop id, item id, count, token price, old price.</summary>
        static readonly uint[][] TimeShopGoods = { new uint[] { 1, 1001, 1, 20, 40 }, new uint[] { 2, 1002, 1, 200, 400 } };

        /// <summary>
        /// CGTimeShop.ToBuffer: request type (CGTimeShopMsgType), buy id, buy count, client time. The sale runs from an
        /// hour ago to a day from now: Base answers Base_OK with it open, List answers List_OK with TimeShopGoods
        /// (items, priced in tokens), Buy answers Buy_OK with the good (shop logic 2, which TimeShopMgr.ProcBuyLogic
        /// grants) and the record pays and takes it as the client does; a good it cannot pay, or none of that id,
        /// answers Buy_Err.
        /// </summary>
        void TimeShop(Wire w, PlayerRecord p)
        {
            var type = (CGTimeShopMsgType)w.PopByte();
            uint id = w.PopUInt(), count = w.PopUInt();
            w.Msg(MsgDef.GCTimeShop);
            if (type == CGTimeShopMsgType.Buy)
            {
                uint[] good = Array.Find(TimeShopGoods, g => g[0] == id);
                if (good == null || count == 0 || p.Token < good[3] * count)
                {
                    w.PushSendBuffer((byte)GCTimeShopOpTypeEnum.Buy_Err);
                    return;
                }
                p.Token -= good[3] * count;
                AddItem(p, good[1], good[2] * count);
                Store.Save();
                w.PushSendBuffer((byte)GCTimeShopOpTypeEnum.Buy_OK);
                w.PushSendBuffer(count);
                w.PushSendBuffer((byte)2);
                w.PushSendBuffer(good[1]);
                w.PushSendBuffer(good[2]);
                w.PushSendBuffer((uint)CurrencyType.TOKEN);
                w.PushSendBuffer(good[3]);
                return;
            }
            if (type == CGTimeShopMsgType.List)
            {
                w.PushSendBuffer((byte)GCTimeShopOpTypeEnum.List_OK);
                w.PushSendBuffer((byte)TimeShopGoods.Length);
                foreach (uint[] g in TimeShopGoods)
                {
                    w.PushSendBuffer(g[0]);
                    w.PushSendBuffer((byte)ItemObjectType.ITEM_OBJECT_TYPE_ITEM_DATA);
                    w.PushSendBuffer(g[1]);
                    w.PushSendBuffer(g[2]);
                    w.PushSendBuffer((uint)CurrencyType.TOKEN);
                    w.PushSendBuffer(g[3]);
                    w.PushSendBuffer(g[4]);
                    w.PushSendBuffer((byte)0);
                }
                return;
            }
            w.PushSendBuffer((byte)GCTimeShopOpTypeEnum.Base_OK);
            w.PushSendBuffer((byte)1);              // open state
            w.PushSendBuffer(Servers.Now() - 3600); // begin time
            w.PushSendBuffer(Servers.Now() + 86400); // end time
        }

        /// <summary>
        /// CGCurrency.ToBuffer: logic type (CurrencyLogicType), currency type, count, param, client time, param2.
        /// The client has already paid and granted; the record follows it. The cost comes off the record's
        /// currency (GCCurrency TYPE_NOENOUGH, and no change, where the record holds less). For the money
        /// shop (param = MoneyShop id, param2 = count bought) the good is added as the client adds it. A cash
        /// price goes to PayInfo and nothing changes. Bought stamina (BattlePhCurrencyCmd) is the maximum on top of the
        /// refilled stamina, one more purchase of the day.
        /// </summary>
        void Currency(Wire w, PlayerRecord p)
        {
            var logic = (CurrencyLogicType)w.PopByte();
            var type = (CurrencyType)w.PopByte();
            int count = (int)w.PopUInt();
            int param = (int)w.PopUInt();
            w.PopUInt();
            uint param2 = w.PopUInt();
            if (type == CurrencyType.CASH)
            {
                PayInfo(w, p, param);
                return;
            }
            bool paid = count >= 0 && type != CurrencyType.CASH && CurrencyOf(p, type) >= (uint)count;
            w.Msg(MsgDef.GCCurrency);
            w.PushSendBuffer((byte)(paid ? GCCurrency.RetType.TYPE_OK : GCCurrency.RetType.TYPE_NOENOUGH));
            if (paid)
                AddCurrency(p, type, -count);
            if (paid && logic == CurrencyLogicType.CULOGIC_MONEYSHOP)
                MoneyShopGood(p, param, param2);
            if (paid && logic == CurrencyLogicType.CULOGIC_ARENACOUNT) ArenaCountBought(p);
            if (paid && logic == CurrencyLogicType.CULOGIC_BATTLECOST)
            {
                PhysicalDay(p);
                p.BuyPhysicalCount++;
                UpdatePhysical(p);
                p.Physical += p.PhysicalMax;
            }
            w.PushSendBuffer(CurrencyOf(p, type));
            Store.Save();
        }

        /// <summary>
        /// A cash price (MoneyShop id): GCRetPayInfo, product id and the order text the platform's pay call takes
        /// (PlatformUtil.Pay). The platform stand-in answers unpaid, so CGPaySucceed comes back undone.
        /// </summary>
        void PayInfo(Wire w, PlayerRecord p, int id)
        {
            w.Msg(MsgDef.GCRetPayInfo);
            w.PushSendBuffer((uint)id);
            w.PushSendBuffer(System.Text.Encoding.UTF8.GetBytes("order " + p.Guid + "-" + id));
        }

        /// <summary>
        /// CGPaySucceed.ToBuffer: result type (CG_PAY_*), then for CG_PAY_DONE the platform's receipt. No payment is
        /// ever made here and no receipt can be checked, so nothing is granted and no GCRecharge comes: the client's
        /// own unpaid path (OnCashPaySucess false) has already run. SCRetOperate OP_PAY_FINISH (11), OP_PAY_FAILED,
        /// releases the shop's buying lock.
        /// </summary>
        void PaySucceed(Wire w, PlayerRecord p)
        {
            Console.Error.WriteLine("game: pay result " + w.PopByte() + " for player " + p.Guid + ": unpaid, nothing granted");
            Operate(w, 11, 0, 0);
        }

        /// <summary>The shop requests beyond the money shop's (registered from the constructor).</summary>
        void RegisterShop()
        {
            mHandlers[MsgDef.CGBlackMarket] = BlackMarket;
            mHandlers[MsgDef.CGTopUp] = TopUp;
            mHandlers[MsgDef.CGExpShop] = ExpShop;
            mHandlers[MsgDef.CGEndlessShop] = EndlessShop;
            mHandlers[MsgDef.CGRecharge] = Recharge;
        }

        /// <summary>
        /// CGBlackMarket.ToBuffer: type (CGBlackMarketType), client time, then for a buy the slot index and the
        /// BlackMarket row, for a paid refresh the token price. The client has paid (TokenExCommand.UseMoney, no
        /// CGCurrency) and granted; the record follows it as BlackMarketUI does: a refresh (paid 0 or due 2)
        /// takes the time as the list's seed and clears the bought flags, a buy takes the row's price, grants
        /// its goods and marks the slot. A slot already bought, or a price the record cannot pay, changes nothing.
        /// GCBlackMarket answers (its body is not read).
        /// </summary>
        void BlackMarket(Wire w, PlayerRecord p)
        {
            var type = (CGBlackMarket.CGBlackMarketType)w.PopByte();
            uint time = w.PopUInt();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            if (type == CGBlackMarket.CGBlackMarketType.MarketMsg_Buy)
            {
                int index = w.PopByte(), id = (int)w.PopUInt();
                string[] row = Row("BlackMarket", id);
                if (row != null && a.GetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, index, 1) == 0 && BlackMarketPay(p, row))
                {
                    a.SetPlayerParam(GameMD.MD_BLACKMARKET_BUY.mIndex, index, 1, 1);
                    string[] get = row[5].Split('|'), count = row[6].Split('|');
                    for (int i = 0; i < get.Length; i++)
                    {
                        uint what = uint.Parse(get[i]), n = uint.Parse(count[i]);
                        if (what == 0 || (row[2] != "2" && n == 0)) continue;
                        if (row[2] == "0") AddCurrency(p, (CurrencyType)what, (int)n);
                        else if (row[2] == "1") AddItem(p, what, n);
                        else if (row[2] == "2")
                            NewEquip(p, Row("Equip", what));
                    }
                }
            }
            else
            {
                uint price = type == CGBlackMarket.CGBlackMarketType.MarketMsg_Refresh ? w.PopUShort() : 0u;
                BuildingRecord market = p.Buildings.Find(x => x.Type / 100 == 14);
                if (market != null && p.Token >= price)
                {
                    p.Token -= price;
                    a.SetPlayerMD(GameMD.MD_BLACKMARKET_TIME, time);
                    a.SetPlayerMD(GameMD.MD_BLACKMARKET_BUY, 0u);
                    a.SetPlayerMD(GameMD.MD_BLACKMARKET_BUILDLV, market.Type % 100);
                    string[] build = Row("BlackMarketBuild", (int)market.Type);
                    if (build != null) a.SetPlayerMD(GameMD.MD_BLACKMARKET_COUNT, uint.Parse(build[2]));
                }
            }
            a.mMD.CopyTo(p.MD, 0);
            w.Msg(MsgDef.GCBlackMarket);
            Store.Save();
        }

        /// <summary>
        /// Takes a BlackMarket row's price (columns 3 and 4: currency types and counts, summed by currency as the client's bill
        /// sums them) as Spend takes it; false where the record cannot pay it so (CanSpend).
        /// </summary>
        bool BlackMarketPay(PlayerRecord p, string[] row)
        {
            var cost = new Dictionary<CurrencyType, int>();
            AddCosts(cost, row[3], row[4], 1);
            return PayCosts(p, cost, -1);
        }

        /// <summary>The top-up pages open here (TopUpMgr.CheckFunOpen bits): the tokens page, the month card, the promotions (top-up total, single top-up, daily first top-up), the VIP page (RechargeUI).</summary>
        static readonly TopUpType[] TopUpOpen = { TopUpType.eAccountOnce, TopUpType.eMonthsCard, TopUpType.eAddUp, TopUpType.eOneSpend, TopUpType.eDailyFirst, TopUpType.eVIP };

        /// <summary>
        /// The top-up promotions this server runs, by TopUpInfo row: what the tier asks (for the top-up total the cash
        /// topped up during the event, MD_TOPUP_ADDON_COUNT's unit; for the single top-up the times it pays; nothing for
        /// the daily first top-up), then its awards (TopUpAwardType, currency or item id, count).
        /// </summary>
        static readonly uint[][] TopUpTiers =
        {
            new uint[] { 101, 600, 1, 0, 50, 2, 1001, 2 },
            new uint[] { 102, 3000, 1, 0, 200, 2, 1002, 5 },
            new uint[] { 201, 3, 1, 0, 30, 2, 1002, 1 },
            new uint[] { 300, 0, 1, 0, 20, 2, 1001, 1 },
        };

        /// <summary>
        /// CGTopUp (TopUpMsgCS.Write): request type, logic type (TopUpType), request index (TopUpInfo row), client
        /// time. eOpenState answers the open pages (the promotions from an hour ago to a week on, versions 0) and, as
        /// TopUpMgr waits for a data reply before it opens TopUpUI, the first page's data; eData answers the page of
        /// TopUpInfo rows of that type (TopUpAward). eAward grants a row of the type asked, marked on the row's MD as the
        /// client marks it (TopUpMgr.AwardDone), where the record holds what it asks: the month card's day (its MoneyShop
        /// pay) where the record holds a card (MoneyShopMD[0]) whose day is not yet taken; a top-up total tier not taken
        /// whose cash MD_TOPUP_ADDON_COUNT reaches; a single top-up with rewards left to take (the row's MD; the second
        /// counts those taken); the daily first top-up where the day's is ready (1; 2 once taken). No payment is ever
        /// made here, so only a state written on the record reaches them. Otherwise it fails (result 0).
        /// </summary>
        void TopUp(Wire w, PlayerRecord p)
        {
            var req = (TopUpRequestType)w.PopByte();
            var type = (TopUpType)w.PopByte();
            uint index = w.PopUInt();
            w.Msg(MsgDef.GCTopUp);
            w.PushSendBuffer((byte)req);
            if (req == TopUpRequestType.eOpenState)
            {
                byte flag = 0;
                foreach (TopUpType t in TopUpOpen) flag |= (byte)(1 << (int)t);
                w.PushSendBuffer(flag);
                for (int i = 0; i < 3; i++)
                {
                    w.PushSendBuffer(Servers.Now() - 3600);
                    w.PushSendBuffer(Servers.Now() + 7 * 86400);
                }
                for (int i = 0; i < TopUpOpenStateMsgBody.TOPUP_VERSION_PARAM_COUNT; i++) w.PushSendBuffer((byte)0);
                type = TopUpOpen[0];
                w.Msg(MsgDef.GCTopUp);
                w.PushSendBuffer((byte)TopUpRequestType.eData);
                req = TopUpRequestType.eData;
            }
            if (req == TopUpRequestType.eData)
            {
                w.PushSendBuffer((byte)type);
                var rows = new System.Collections.Generic.List<string[]>();
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "TopUpInfo", "Client"))
                    if (row[1] == ((int)type).ToString()) rows.Add(row);
                w.PushSendBuffer((byte)rows.Count);
                foreach (string[] row in rows) TopUpAward(w, row);
                return;
            }
            PlayerBaseArchive a = Archive(p);
            w.PushSendBuffer((byte)type);
            w.PushSendBuffer(index);
            string[] top = Row("TopUpInfo", (int)index, "Client");
            uint[] tier = Array.Find(TopUpTiers, t => t[0] == index);
            bool ok = top != null && top[1] == ((int)type).ToString();
            MDInfo md = ok ? CellMD(top[3]) : null;
            int have = ok ? a.GetPlayerParam(md) : 0;
            if (ok && type == TopUpType.eMonthsCard)
            {
                string[] shop = Row("MoneyShop", int.Parse(top[2]));
                ok = a.GetPlayerParam(CellMD(shop[15])) > 0 && have == 0;
                if (ok) AddCurrency(p, (CurrencyType)int.Parse(shop[10]), int.Parse(shop[11]));
                have = 1;
            }
            else if (ok && tier != null && type == TopUpType.eAddUp)
            {
                ok = have == 0 && a.GetPlayerParam(GameMD.MD_TOPUP_ADDON_COUNT) >= tier[1];
                have = 1;
            }
            else if (ok && tier != null && type == TopUpType.eOneSpend)
            {
                ok = have > 0;
                if (ok) a.SetPlayerParam(CellMD(top[4]), (uint)a.GetPlayerParam(CellMD(top[4])) + 1);
                have--;
            }
            else if (ok && tier != null && type == TopUpType.eDailyFirst)
            {
                ok = have == 1;
                have = 2;
            }
            else ok = false;
            if (ok)
            {
                a.SetPlayerParam(md, (uint)have);
                for (int i = 2; tier != null && i < tier.Length; i += 3)
                    if (tier[i] == (uint)TopUpAwardType.eMoney) AddCurrency(p, (CurrencyType)tier[i + 1], (int)tier[i + 2]);
                    else AddItem(p, tier[i + 1], tier[i + 2]);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
            w.PushSendBuffer((byte)(ok ? 1 : 0));
            if (ok) TopUpAward(w, top);
        }

        /// <summary>An MD of a table cell (TopUpInfo, MoneyShop, ActivityOpen: "index|start|length|..."), from its at-th value on.</summary>
        static MDInfo CellMD(string cell, int at = 0)
        {
            string[] v = cell.Split('|');
            return new MDInfo(int.Parse(v[at]), int.Parse(v[at + 1]), int.Parse(v[at + 2]));
        }

        /// <summary>
        /// TopUpAwardArray of a TopUpInfo row: a promotion's (TopUpTiers: what it asks, its awards), else the one award
        /// its MoneyShop good gives (a card: its day's pay).
        /// </summary>
        void TopUpAward(Wire w, string[] top)
        {
            uint[] tier = Array.Find(TopUpTiers, t => t[0].ToString() == top[0]);
            if (tier != null)
            {
                w.PushSendBuffer((byte)((tier.Length - 2) / 3));
                w.PushSendBuffer(tier[1]);
                w.PushSendBuffer(tier[0]);
                for (int i = 2; i < tier.Length; i += 3)
                {
                    w.PushSendBuffer((byte)tier[i]);
                    w.PushSendBuffer(tier[i + 1]);
                    w.PushSendBuffer(tier[i + 2]);
                }
                return;
            }
            string[] shop = Row("MoneyShop", int.Parse(top[2]));
            bool card = int.Parse(shop[9]) > 0;
            w.PushSendBuffer((byte)1);
            w.PushSendBuffer(uint.Parse(shop[7]));
            w.PushSendBuffer(uint.Parse(top[0]));
            w.PushSendBuffer((byte)TopUpAwardType.eMoney);
            w.PushSendBuffer(uint.Parse(card ? shop[10] : shop[2]));
            w.PushSendBuffer(uint.Parse(card ? shop[11] : shop[3]));
        }

        /// <summary>
        /// TopUpMgr.CheckDailyFlags on the record, as the client runs it on a new day (GCCheckDay): where the day kept
        /// (MD_TOPUP_UPDATETIME) is not today, the daily first top-up's and the month card's taken marks (TopUpInfo 300,
        /// 2) are cleared, and the month card's days left (MoneyShop 1002) count down by the days since they were last counted.
        /// </summary>
        void TopUpNewDay(PlayerBaseArchive a)
        {
            int today = DayCount();
            if (a.GetPlayerParam(GameMD.MD_TOPUP_UPDATETIME) == today) return;
            foreach (int id in new[] { GameDefine.TOPUP_DAILYRECHARGEID, GameDefine.TOPUP_MONTHSCARDID })
                a.SetPlayerParam(CellMD(Row("TopUpInfo", id, "Client")[3]), 0);
            a.SetPlayerParam(GameMD.MD_TOPUP_UPDATETIME, (uint)today);
            string cell = Row("MoneyShop", 1002)[15];
            MDInfo counted = CellMD(cell, 3), left = CellMD(cell, 6);
            int gap = today - a.GetPlayerMD(counted), days = a.GetPlayerMD(left);
            if (gap > days) a.SetPlayerMD(left, 0);
            else if (gap > 0)
            {
                a.SetPlayerMD(left, days - gap);
                a.SetPlayerMD(counted, today);
            }
        }

        /// <summary>
        /// CGExpShop.ToBuffer: client time, track (TopLevelTypeEnum), count. The client has levelled the track up
        /// (ExpShopMgr.DoLvUp); the record follows it: the ExpShop row of the track's level ((track+1)*100000+level)
        /// takes its experience, its items (what the bag lacks paid at ExchangeNum of ExchangeType each) and the
        /// level goes up. Where the record lacks the experience or that price, or the next level has no row, nothing changes.
        /// </summary>
        void ExpShop(Wire w, PlayerRecord p)
        {
            w.PopUInt();
            uint track = w.PopUInt();
            if (track >= 3) return;
            string[] row = Row("ExpShop", (int)((track + 1) * 100000 + p.TopLv[track]));
            if (row == null || Row("ExpShop", int.Parse(row[0]) + 1) == null || p.Exp < uint.Parse(row[1])) return;
            string[] item = row[2].Split('|'), count = row[3].Split('|');
            int lack = 0;
            for (int i = 0; i < item.Length; i++)
            {
                CountRecord r = p.Items.Find(x => x.Id == uint.Parse(item[i]));
                if (item[i] != "0") lack += Math.Max(0, int.Parse(count[i]) - (int)(r == null ? 0 : r.Num));
            }
            if (!Pay(p, (CurrencyType)int.Parse(row[7]), (uint)(lack * int.Parse(row[8])))) return;
            p.Exp -= uint.Parse(row[1]);
            for (int i = 0; i < item.Length; i++)
                if (item[i] != "0") AddCount(p.Items, uint.Parse(item[i]), -int.Parse(count[i]));
            p.TopLv[track]++;
            Store.Save();
        }

        /// <summary>
        /// CGEndlessShop.ToBuffer: operation (EndlessShopMsgType), shop (ShopType), client time, for a buy the slot. The
        /// client has refreshed or bought and granted (DynamicShopUIMain, DynamicShopUISellTemplete); the record
        /// follows it: a paid refresh (0) takes the shop's token price and seeds the list with the time, a free one
        /// (2) with the time rounded down to the refresh gap; both clear the bought marks. A buy finds the slot's
        /// good in the list the seed gives (as DynamicShopUIMain.GetRandomSell draws it), takes its price, grants it
        /// and marks the slot; a slot already bought, or a price the record cannot pay, changes nothing.
        /// </summary>
        void EndlessShop(Wire w, PlayerRecord p)
        {
            var op = (CGEndlessShop.EndlessShopMsgType)w.PopByte();
            var shop = (ShopType)w.PopByte();
            uint time = w.PopUInt();
            MDInfo seedMd = shop == ShopType.Endless ? GameMD.MD_ENDLESS_SHOP_FRESH_TIME : GameMD.MD_CMDEXP_SHOP_FRESH_TIME;
            MDInfo buyMd = shop == ShopType.Endless ? GameMD.MD_ENDLESS_SHOP_BUY_FLAG : GameMD.MD_CMDEXP_SHOP_BUY_FLAG;
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            if (op == CGEndlessShop.EndlessShopMsgType.Bye)
            {
                int index = w.PopByte();
                var goods = DynamicShopList(shop, (uint)a.GetPlayerMD(seedMd));
                if (index >= goods.Count || a.GetPlayerParam(buyMd.mIndex, index, 1) != 0) return;
                string[] g = goods[index];
                var money = (CurrencyType)int.Parse(g[2]);
                int price = int.Parse(g[3]), num = int.Parse(g[5]);
                uint id = uint.Parse(g[6]);
                if (CurrencyOf(p, money) < price) return;
                AddCurrency(p, money, -price);
                if (g[4] == "0") AddCurrency(p, (CurrencyType)id, num);
                else if (g[4] == "1") AddItem(p, id, (uint)num);
                else NewEquip(p, Row("Equip", id));
                a.SetPlayerParam(buyMd.mIndex, index, 1, 1);
            }
            else
            {
                int gap = (int)Config(shop == ShopType.Endless ? GameConfigKeys.EndlessShopTimeFreshGap : GameConfigKeys.CmdExpShopTimeFreshGap) * 60;
                uint cost = op == CGEndlessShop.EndlessShopMsgType.Refresh
                    ? Config(shop == ShopType.Endless ? GameConfigKeys.EndlessShopFreshCost : GameConfigKeys.CmdExpShopFreshCost) : 0;
                if (p.Token < cost) return;
                p.Token -= cost;
                a.SetPlayerMD(seedMd, op == CGEndlessShop.EndlessShopMsgType.Refresh || gap <= 0 ? time : time / (uint)gap * (uint)gap);
                a.SetPlayerMD(buyMd, 0u);
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>The goods (DynamicShop rows) a shop shows for a seed, drawn as DynamicShopUIMain.GetRandomSell draws them.</summary>
        System.Collections.Generic.List<string[]> DynamicShopList(ShopType shop, uint seed)
        {
            var rows = new System.Collections.Generic.List<string[]>();
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "DynamicShop"))
                if (r[1] == ((int)shop).ToString()) rows.Add(r);
            var rand = new GenRand();
            rand.SRand(seed);
            rand.GetRand(0, 100);
            var list = new System.Collections.Generic.List<string[]>();
            uint count = Config(GameConfigKeys.EndlessShopMaxSellCount);
            for (int i = 0; i < count; i++)
            {
                int sum = 0, at = 0;
                foreach (string[] r in rows)
                    if (!list.Contains(r)) sum += int.Parse(r[7]);
                int pick = rand.GetRand(0, sum);
                foreach (string[] r in rows)
                {
                    if (list.Contains(r)) continue;
                    at += int.Parse(r[7]);
                    if (at >= pick) { list.Add(r); break; }
                }
            }
            return list;
        }

        /// <summary>
        /// CGRecharge.ToBuffer: the Recharge row whose reward is taken. The client has granted it (RechargeUI.OnReward);
        /// the record follows where the row is the next after MD_RECHARGE_TABID and the tokens topped up reach the
        /// counts up to it: the row's currencies, items and equipment, and the row becomes the taken tier.
        /// GCRecharge RechargeReward answers (the client leaves it empty).
        /// </summary>
        void Recharge(Wire w, PlayerRecord p)
        {
            int tab = w.PopByte();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int taken = a.GetPlayerMD(GameMD.MD_RECHARGE_TABID), need = 0;
            string[] row = null, prev = null;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Recharge"))
            {
                need += int.Parse(r[2]);
                if (r[0] == tab.ToString()) { row = r; break; }
                prev = r;
            }
            if (row != null && p.RechargeToken >= need && (taken == 0 ? prev == null : prev != null && prev[0] == taken.ToString() && prev[1] == row[0]))
            {
                string[] money = row[3].Split('|');
                CurrencyType[] types = { CurrencyType.MONEY, CurrencyType.ORE, CurrencyType.SENIORORE, CurrencyType.TOKEN };
                for (int i = 0; i < 4; i++) AddCurrency(p, types[i], int.Parse(money[i]));
                for (int i = 4; i <= 8; i++)
                {
                    string[] item = row[i].Split('|');
                    if (int.Parse(item[0]) > 0 && int.Parse(item[1]) > 0) AddItem(p, uint.Parse(item[0]), uint.Parse(item[1]));
                }
                for (int i = 9; i <= 10; i++)
                    if (int.Parse(row[i]) > 0)
                        NewEquip(p, Row("Equip", uint.Parse(row[i])));
                a.SetPlayerMD(GameMD.MD_RECHARGE_TABID, tab);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
            w.Msg(MsgDef.GCRecharge);
            w.PushSendBuffer((byte)GCRecharge.GCRechargeType.RechargeReward);
        }

        /// <summary>What MoneyShopCurrencyCmd.MoneyShopTradeLogic grants for a good, and its bought count (SetMD).</summary>
        void MoneyShopGood(PlayerRecord p, int id, uint num)
        {
            string[] row = Row("MoneyShop", id);
            if (row == null) return;
            var shop = (MONEYSHOP_TYPE)int.Parse(row[1]);
            if (shop == MONEYSHOP_TYPE.RESOURCE)
                AddCurrency(p, (CurrencyType)int.Parse(row[2]), int.Parse(row[3]));
            else if (shop == MONEYSHOP_TYPE.GIFTPACK || shop == MONEYSHOP_TYPE.ITEM)
                AddItem(p, uint.Parse(row[4]), uint.Parse(row[5]) * (shop == MONEYSHOP_TYPE.ITEM ? num : 1));
            string[] md = row[15].Split('|');
            if (int.Parse(row[16]) > 0 && md.Length == 3)
            {
                var a = new PlayerBaseArchive();
                p.MD.CopyTo(a.mMD, 0);
                int index = int.Parse(md[0]), start = int.Parse(md[1]), len = int.Parse(md[2]);
                a.SetPlayerParam(index, start, len, (uint)(a.GetPlayerParam(index, start, len) + Math.Max(num, 1)));
                a.mMD.CopyTo(p.MD, 0);
            }
        }

        /// <summary>
        /// CGCRC.ToBuffer: logic id (GAME_LOGIC_ID), the client's CRC. Where the CRC is made of what the record
        /// holds (the currencies TOKEN..SENIORORE and MD_RANDOM_SEED_USE_TIME, CRCOperator.GetCRC), a
        /// difference is logged. GCCRC answers (its body is not read).
        /// </summary>
        void Crc(Wire w, PlayerRecord p)
        {
            var id = (GAME_LOGIC_ID)w.PopUShort();
            uint crc = w.PopUInt();
            if (id == GAME_LOGIC_ID.LOGIC_MONEYSHOP_TOKEN)
            {
                var a = new PlayerBaseArchive();
                p.MD.CopyTo(a.mMD, 0);
                uint mine = p.Token + p.Money + p.Ore + p.SeniorOre + (uint)a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME);
                if (mine != crc)
                    Console.Error.WriteLine("game: CRC of " + id + " differs for player " + p.Guid + ": client " + crc + ", server " + mine);
            }
            w.Msg(MsgDef.GCCRC);
        }

        /// <summary>The record's count of a currency it keeps (TOKEN, MONEY, ORE, SENIORORE, PHYSICAL, CMDEXP); 0 for the others.</summary>
        static uint CurrencyOf(PlayerRecord p, CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.TOKEN: return p.Token;
                case CurrencyType.MONEY: return p.Money;
                case CurrencyType.ORE: return p.Ore;
                case CurrencyType.SENIORORE: return p.SeniorOre;
                case CurrencyType.PHYSICAL: return p.Physical;
                case CurrencyType.CMDEXP: return p.CmdExp;
                case CurrencyType.ENDLESSMONEY: return p.EndlessMoney;
                case CurrencyType.GAMBLINGMONEY1: return p.GamblingMoney1;
                case CurrencyType.GAMBLINGMONEY2: return p.GamblingMoney2;
            }
            return 0;
        }

        static void AddCurrency(PlayerRecord p, CurrencyType type, int n)
        {
            switch (type)
            {
                case CurrencyType.TOKEN:
                    if (n < 0 && p.Token >= -n) p.EdlCostToken += (uint)-n; // tokens spent count towards the everyday lottery's spins (PlayerBaseArchive.ReduceCurrency)
                    p.Token = (uint)(p.Token + n); break;
                case CurrencyType.MONEY: p.Money = (uint)(p.Money + n); break;
                case CurrencyType.ORE: p.Ore = (uint)(p.Ore + n); break;
                case CurrencyType.SENIORORE: p.SeniorOre = (uint)(p.SeniorOre + n); break;
                case CurrencyType.PHYSICAL: p.Physical = (uint)(p.Physical + n); break;
                case CurrencyType.CMDEXP: p.CmdExp = (uint)(p.CmdExp + n); break;
                case CurrencyType.ENDLESSMONEY: p.EndlessMoney = (uint)(p.EndlessMoney + n); break;
                case CurrencyType.GAMBLINGMONEY1: p.GamblingMoney1 = (uint)(p.GamblingMoney1 + n); break;
                case CurrencyType.GAMBLINGMONEY2: p.GamblingMoney2 = (uint)(p.GamblingMoney2 + n); break;
            }
        }

        static void AddItem(PlayerRecord p, uint id, uint num)
        {
            CountRecord r = p.Items.Find(x => x.Id == id);
            if (r == null) p.Items.Add(new CountRecord { Id = id, Num = num });
            else r.Num += num;
        }

        /// <summary>The row of English/Table/FOLDER/NAME.txt whose first column is id; null where none.</summary>
        string[] Row(string name, long id, string folder = "Share")
        {
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, name, folder))
                if (row[0] == id.ToString()) return row;
            return null;
        }
    }
}
