// Part of the plain stand-in for the game's servers: the game server's star research (first exploration, survey, the fights of its events).
namespace StandInServer
{
    partial class GameService
    {
        void RegisterResearch()
        {
            mHandlers[MsgDef.CSStarResearch] = StarResearch;
            mHandlers[MsgDef.CGStarRsPlayerInfo] = StarRsPlayerInfo;
        }

        /// <summary>
        /// CGStarResearch: op (0 first exploration, 1 survey, 2 the day's init), client time, star. The events are
        /// rolled and paid on the client (StarRsIngUIMain); the server keeps the star's first-exploration flag
        /// (MapDeploy FirstFlag, in the record's four flag sections). SCStarResearch TYPE_OPEN / TYPE_RESEARCH.
        /// </summary>
        void StarResearch(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            w.PopUInt();
            uint star = w.PopUInt();
            if (op == 2) return;
            string[] deploy = Row("MapDeploy", (int)star);
            int flag = deploy == null ? -1 : int.Parse(deploy[10]);
            if (op == 0 && flag >= 0 && flag < 128)
            {
                p.StarFlags[flag / 32] |= 1 << (flag % 32);
                Store.Save();
            }
            w.Msg(MsgDef.SCStarResearch);
            w.PushSendBuffer(op == 0 ? (byte)GCStarResearch.RetType.TYPE_OPEN : (byte)GCStarResearch.RetType.TYPE_RESEARCH);
        }

        /// <summary>
        /// CGStarRsPlayerInfo (no fields), a player event of the research -> GCRetStarRsPlauerInfo: the rival met,
        /// the other player made last (guid, name, battle value, level, rank).
        /// </summary>
        void StarRsPlayerInfo(Wire w, PlayerRecord p)
        {
            PlayerRecord q = Store.Players.FindLast(x => x != p);
            if (q == null) return;
            w.Msg(MsgDef.GCRetStarRsPlauerInfo);
            w.PushSendBuffer(q.Guid);
            w.PushSendBuffer(q.Name);
            w.PushSendBuffer(0u);                       // battle value: the server keeps none (the client computes it)
            w.PushSendBuffer((byte)q.Level);
            w.PushSendBuffer((short)-1);
        }

        /// <summary>
        /// CSReqBattle's BT_STARRS tail (star, rival guid; 0xFFFFFFFF a monster event). A monster event fights the
        /// monster deploy of the star's monster event (StarReSearchEvent mMonsterID, in its opening or level pools),
        /// which the client reads its enemy from; a player event fights that player's team from the records at the star.
        /// </summary>
        uint StarRsDeploy(Wire w, PlayerRecord p, BattleDataPacket packet, uint star)
        {
            w.PopUInt();
            PlayerRecord rival = Store.PlayerByGuid(w.PopUInt());
            if (rival != null)
            {
                PvpEnemy(p, packet, rival);
                return star;
            }
            string[] evt = StarRsEvent(star, StarRsEventType.STAR_RSEVT_MONSTER);
            return evt == null ? star : uint.Parse(evt[2]);
        }

        /// <summary>
        /// A won fight against a player met at a star pays the award pool of the star's player event for the player's
        /// level band (the first band above it), as BattleMsgOperator.StarRsHandle adds it: each AwardInfo row's money
        /// or item, times the system rate of 100%.
        /// </summary>
        void StarRsAward(PlayerRecord p, uint star)
        {
            string[] evt = StarRsEvent(star, StarRsEventType.STAR_RSEVT_PLAYER);
            for (int b = 2; evt != null && b + 1 < evt.Length; b += 2)
                if (p.Level < uint.Parse(evt[b]))
                {
                    string[] awardPool = Row("AwardPool", int.Parse(evt[b + 1]));
                    if (awardPool == null) return;
                    foreach (string id in awardPool[2].Split('|'))
                    {
                        string[] award = Row("AwardInfo", int.Parse(id));
                        if (award == null) continue;
                        if (award[1] == "0") AddCurrency(p, (CurrencyType)int.Parse(award[2]), int.Parse(award[3]));
                        else if (award[1] == "2") AddItem(p, uint.Parse(award[2]), uint.Parse(award[3]));
                    }
                    Store.Save();
                    return;
                }
        }

        /// <summary>The first StarReSearchEvent row of the type in the star's opening pools, then its level pools.</summary>
        string[] StarRsEvent(uint star, StarRsEventType type)
        {
            string[] research = Row("StarReSearch", (int)star);
            if (research == null) return null;
            var pools = new System.Collections.Generic.List<string>(research[1].Split('|'));
            for (int i = 5; i < research.Length; i += 2) pools.Add(research[i]);
            foreach (string pool in pools)
            {
                string[] rates = Row("StarReSearchEventPool", int.Parse(pool));
                for (int i = 1; rates != null && i + 1 < rates.Length; i += 2)
                {
                    string[] evt = rates[i] == "-1" ? null : Row("StarReSearchEvent", int.Parse(rates[i]));
                    if (evt != null && evt[1] == ((int)type).ToString()) return evt;
                }
            }
            return null;
        }
    }
}
