// Part of the plain stand-in for the game's servers: the game server's shop requests (time shop, currency use, CRC checks, pay, top up).
using System;
using System.IO;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// CGTimeShop.ToBuffer: request type (CGTimeShopMsgType), buy id, buy count, client time. No time-limited
        /// sale runs here: Base answers Base_OK with the shop closed, List answers List_Err with that base data,
        /// Buy answers Buy_Err.
        /// </summary>
        void TimeShop(Wire w, PlayerRecord p)
        {
            var type = (CGTimeShopMsgType)w.PopByte();
            w.Msg(MsgDef.GCTimeShop);
            if (type == CGTimeShopMsgType.Buy)
            {
                w.PushSendBuffer((byte)GCTimeShopOpTypeEnum.Buy_Err);
                return;
            }
            w.PushSendBuffer((byte)(type == CGTimeShopMsgType.Base ? GCTimeShopOpTypeEnum.Base_OK : GCTimeShopOpTypeEnum.List_Err));
            w.PushSendBuffer((byte)0);      // open state
            w.PushSendBuffer(0u);           // begin time
            w.PushSendBuffer(0u);           // end time
        }

        /// <summary>
        /// CGCurrency.ToBuffer: logic type (CurrencyLogicType), currency type, count, param, client time, param2.
        /// The client has already paid and granted; the record follows it. The cost comes off the record's
        /// currency (GCCurrency TYPE_NOENOUGH, and no change, where the record holds less). For the money
        /// shop (param = MoneyShop id, param2 = count bought) the good is added as the client adds it. A cash
        /// price is never paid here: nothing changes and no reply but GCCurrency TYPE_NOENOUGH comes.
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
        /// own unpaid path (OnCashPaySucess false) has already run.
        /// </summary>
        void PaySucceed(Wire w, PlayerRecord p)
        {
            Console.Error.WriteLine("game: pay result " + w.PopByte() + " for player " + p.Guid + ": unpaid, nothing granted");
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

        /// <summary>The record's count of a currency it keeps (TOKEN, MONEY, ORE, SENIORORE, PHYSICAL); 0 for the others.</summary>
        static uint CurrencyOf(PlayerRecord p, CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.TOKEN: return p.Token;
                case CurrencyType.MONEY: return p.Money;
                case CurrencyType.ORE: return p.Ore;
                case CurrencyType.SENIORORE: return p.SeniorOre;
                case CurrencyType.PHYSICAL: return p.Physical;
            }
            return 0;
        }

        static void AddCurrency(PlayerRecord p, CurrencyType type, int n)
        {
            switch (type)
            {
                case CurrencyType.TOKEN: p.Token = (uint)(p.Token + n); break;
                case CurrencyType.MONEY: p.Money = (uint)(p.Money + n); break;
                case CurrencyType.ORE: p.Ore = (uint)(p.Ore + n); break;
                case CurrencyType.SENIORORE: p.SeniorOre = (uint)(p.SeniorOre + n); break;
                case CurrencyType.PHYSICAL: p.Physical = (uint)(p.Physical + n); break;
            }
        }

        static void AddItem(PlayerRecord p, uint id, uint num)
        {
            CountRecord r = p.Items.Find(x => x.Id == id);
            if (r == null) p.Items.Add(new CountRecord { Id = id, Num = num });
            else r.Num += num;
        }

        /// <summary>The row of English/Table/Share/NAME.txt whose first column is id; null where none.</summary>
        string[] Row(string name, int id)
        {
            string path = Path.Combine(mServers.Settings.ResourcesPath, "English", "Table", "Share", name + ".txt");
            if (!File.Exists(path)) return null;
            string[] lines = File.ReadAllText(path).Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].StartsWith(id + "\t")) return lines[i].Split('\t');
            return null;
        }
    }
}
