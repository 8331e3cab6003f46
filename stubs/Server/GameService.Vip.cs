// Part of the plain stand-in for the game's servers: the game server's VIP requests (the VIP day gift, the growth fund).
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The VIP requests (registered from the constructor). The client grants and marks them itself; no reply is read.</summary>
        void RegisterVip()
        {
            mHandlers[MsgDef.CGVipDayAward] = VipDayAward;
            mHandlers[MsgDef.CGGrowUpFund] = GrowUpFund;
        }

        /// <summary>The VIP level of the tokens topped up, as Player.GetVIPLevel counts it: the last Recharge row whose running count they reach.</summary>
        int VipLevel(PlayerRecord p)
        {
            int level = 0, need = 0;
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Recharge"))
            {
                need += int.Parse(r[2]);
                if (p.RechargeToken >= need) level = int.Parse(r[0]);
            }
            return level;
        }

        /// <summary>
        /// CGVipDayAward.ToBuffer: client time. The client has granted the VipInfo row of its VIP level (VipDayAwardLogic); the
        /// record follows where its VIP level is 1 or more and today's gift is not taken (MD_VIP_DAY_AWARD, the day count):
        /// the row's currencies, items and equipment, and today is kept. Anything else changes nothing (Synch).
        /// </summary>
        void VipDayAward(Wire w, PlayerRecord p)
        {
            w.PopUInt();
            PlayerBaseArchive a = Archive(p);
            int vip = VipLevel(p);
            string[] row = Row("VipInfo", vip);
            if (vip <= 0 || row == null || a.GetPlayerParam(GameMD.MD_VIP_DAY_AWARD) >= DayCount()) { Synch(w, p); return; }
            GrantRow(p, row, 13);
            foreach (string e in row[17].Split('|'))
                if (int.Parse(e) > 0)
                    NewEquip(p, Row("Equip", uint.Parse(e)));
            a.SetPlayerParam(GameMD.MD_VIP_DAY_AWARD, (uint)DayCount());
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// CGGrowUpFund.ToBuffer: type (CGFUNDTYPE), for GET_FUND the GrowUpFund row. The client has paid the fund's tokens
        /// (GrowUpFundCurrencyCmd, which sends no CGCurrency) or granted a row's tokens (WonderfulAwardUI_GrowUpFund/Child);
        /// the record follows: a buy takes GrowUpFundNeedToken tokens and marks the fund bought (MD_GROWUPFUND_FLAG) where
        /// the VIP level reaches GrowUpFundNeedVipLv; a take of a
        /// row whose level the player reached, of a bought fund, not taken before (MD_GROWUPFUND_n), gives its tokens and
        /// marks it. Anything else changes nothing (Synch). GCGrowUpFund is not read by the client: no reply.
        /// </summary>
        void GrowUpFund(Wire w, PlayerRecord p)
        {
            var type = (CGGrowUpFund.CGFUNDTYPE)w.PopByte();
            PlayerBaseArchive a = Archive(p);
            bool bought = a.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 1;
            if (type == CGGrowUpFund.CGFUNDTYPE.BUY_FUND)
            {
                int need = int.Parse(Row("GameConfigInfo", (int)GameConfigKeys.GrowUpFundNeedVipLv)[1]);
                int price = int.Parse(Row("GameConfigInfo", (int)GameConfigKeys.GrowUpFundNeedToken)[1]);
                if (bought || VipLevel(p) < need || p.Token < price) { Synch(w, p); return; }
                AddCurrency(p, CurrencyType.TOKEN, -price);
                a.SetPlayerParam(GameMD.MD_GROWUPFUND_FLAG, 1);
            }
            else
            {
                int tab = w.PopByte();
                string[] row = Row("GrowUpFund", tab);
                var md = typeof(GameMD).GetField("MD_GROWUPFUND_" + tab)?.GetValue(null) as MDInfo;
                if (!bought || row == null || md == null || p.Level < int.Parse(row[2]) || a.GetPlayerParam(md) != 0) { Synch(w, p); return; }
                AddCurrency(p, CurrencyType.TOKEN, int.Parse(row[1]));
                a.SetPlayerParam(md, 1);
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }
    }
}
