/*
 * Describes one money-shop row. Parse fills it from 33 string columns, turning '|'-separated time
 * and MDInfo triples into DateTime values and MDInfo objects, then registers the row in two static
 * dictionaries keyed by its Legent value. The properties read live player state through Player and
 * Player.PlayerBase, so buy counts, first-purchase status and sale flags are worked out on each
 * read rather than stored. Legents, LegentHasNew and GetItemList expose the dictionaries that
 * Parse builds, so they return data only after rows are parsed. WipePlayerBuyCount walks the
 * loaded table and zeroes per-player counters for limited rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MoneyShopField : Field{
    /*
    0	 ID	商品ID
    1	 ShopType	商品所属商城类型，0钻石，1矿石
    2	 ResType	资源类型（用并半气加减声量）1元宝，2燃料，3金属，4晶体，5氢气，7英勇徽章，9军令，10战功，20声望，22阵营值
    3	 ResNum	资源值

    4	 ItemType	物品类型

    5	 ItemNum	物品数目
    6	 ConsumeMoney	消耗货币类型，1元宝，2燃料，3金属，4晶体，5氢气，7英勇徽章，9军令，10战功，20声望，22阵营值
    7	 CostMoneyNum	消耗货币数目
    8	 DiscountID	折扣ID
        限时特价或者长期抢购的DiscountID是商品ID，
        连续多少天的用连续多少天ID

    9	 LongPayDays	长期购买的天数，若此值不为0，则使用长期购买方式，反之使用折扣方式
        为1则用限时特价
        大于1则用长期抢购
    10	 LongPayResType	长期购买需要的资源类型
    11	 LongPayResNum	长期购买需要的资源数目

    12	SellBeginTime	售卖开始时间
    13	SellEndTime	售卖结束时间

    14	RMB_Rate	RMB_Rate (RMB*100)
        如果需要充值, 这个值是购买需要花费的钱的数量。
        如果用元宝就是花费的元宝的数量。
        
    15	PlayerParam	记录玩家一些参数或属性
        索引1	取出字段第一值 ：int
        索引2	取出字段第一值 ：int
        ........以此类推

    16	 BuyCount	玩家限购次数，若不能限购则为0
        当  BuyType == 0  为基础购买次数(基础购买次数为0则不限购）
        当  BuyType == 1  为总购买次数

     17	BuyType   0： 用vip加上basecount    1：只有basecount

    18	 isLegent	在商城中的传说购买位置，0是普通位置，1是传说位置
    19	ListIndex (>0为次序，<0或=0为随机)
    20	 AtlasDir	图集目录
    21	 SpriteName	图片名
    22	 GoodName	名件（可以用来寻找相对应的*_des）

    23	 ItemCondition	标记的条件：0正常，1新品，2推荐， 3云阙藏宝， 4英勇补给，5黄巾总部，6远征城，7蜃楼，8迷宫，9资源抢夺，10阵营战，12皆非

    24	 Identifier	 标识该道具ID，RMB支付使用（请遵循文档中的ID定义）
    */

    public int ID;

    public int ShopType;

    public int ResType;
    public int ResNum;

    public int ItemID;
    public int ItemNum;

    public int ConsumeMoneyType;
    public int ConsumeMoneyNum;
    
    /// <summary>
    /// Filled from column 8, which the header calls DiscountID.
    /// </summary>
    public int CutOff;

    /// <summary>
    /// 长期抢购的天数 或 限时特价的天数（这时为1）
    /// </summary>
    public int LongPayDays;
    public int LongPayType;
    public int LongPayNum;

    /// <summary>
    /// Raw times from columns 12 and 13 with no time-zone shift. Both stay default(DateTime) when
    /// column 12 is empty.
    /// </summary>
    public System.DateTime mSellBeginTime;
    public System.DateTime mSellEndTime;

    public System.DateTime SellBeginTime
    {
        get
        {
			System.DateTime dtTmp = mSellBeginTime;
			double fTz = Player.GetCurServerTimeZone ();
			// An unset begin time is not shifted, so it still compares equal to default(DateTime).
			if (mSellBeginTime != default(System.DateTime))
			{
				dtTmp = dtTmp.AddHours(fTz);
			}				
			return dtTmp;
        }
    }
    public System.DateTime SellEndTime
    {
        get
        {
			System.DateTime dtTmp = mSellEndTime;
			// Adds the server offset to the raw end time. For example, a raw hour of 10 with an
			// offset of 8 reads back as 18, and AddHours rolls into the next day past midnight.
			dtTmp = dtTmp.AddHours(Player.GetCurServerTimeZone ());
			return dtTmp;
        }
    }
    public int RMB_Rate;
    /// <summary>
    /// Per-player counter keys parsed from column 15. The list is empty when the column is empty or
    /// has neither 3 nor 9 parts, holds one entry for 3 parts and three entries for 9. CurBuyCount
    /// and WipePlayerBuyCount act only when it holds exactly one.
    /// </summary>
    public List<MDInfo> MoneyShopMD = new List<MDInfo>();

    public int BuyCount;
    /// <summary>
    /// Parsed by casting an int to byte, so only the low 8 bits survive. MaxBuyCount treats 0 as
    /// VIP-scaled and 1 as fixed.
    /// </summary>
    public byte BuyType;

    /// <summary>
    /// Legent groups the row and LegentIndex is its slot within the group. AddToDic skips the row
    /// when either is 0.
    /// </summary>
    public int Legent;
    public int LegentIndex;

    //no parser
    static Dictionary<int, SortedIntDictionary> mMoneyShopLegentInfo = new Dictionary<int, SortedIntDictionary>();
    /// <summary>
    /// Static: for each Legent group, whether any row registered in it has IsNew set. Its keys are
    /// added in step with mMoneyShopLegentInfo.
    /// </summary>
    static Dictionary<int, bool> mMoneyShopLegentNew = new Dictionary<int, bool>();


	public string AtlasDir;
	public string SpriteName;

	public string GoodName;

    public MoneyShopItemCondition ItemCondition;

    public bool IsNew
    {
        get
        {
            return ItemCondition == MoneyShopItemCondition.eNew;
        }
    }

    public string Identifier;
    public string pruductId;
    public string feePointId;

    /// <summary>
    /// 双倍首充描述
    /// </summary>
    public string FirstBuyDesc;
    
    /// <summary>
    /// 双倍首充标志
    /// </summary>
    public MDInfo FirstBuyMD;

    /// <summary>
    /// 是否双倍商品
    /// </summary>
    public bool IsDouble
    {
        get { return FirstBuyMD != null; }
    }

    public bool IsStillFirst
    {
        get 
        {
            // A row without FirstBuyMD is never still-first. With one, the row counts as
            // still-first while the player's MD value for it is 0.
            if (FirstBuyMD != null)
            {
                return Player.PlayerBase.GetPlayerMD(FirstBuyMD) == 0;
            }
            return false;
        }
    }

    /// <summary>
    /// 标记是不是还可以购买，（针对vip成长礼包）
    /// </summary>
    public MDInfo SaleFlagMD;
    /// <summary>
    /// Column 28, read with TryParse, so blank or bad text leaves 0. SaleFlag falls back to it only
    /// when SaleFlagMD is null.
    /// </summary>
    public int SecSaleFlag;

    public MoneyShopSaleType SaleFlag
    {
        get
        {
            // When SaleFlagMD is set, the player's parameter takes precedence over SecSaleFlag and
            // is cast straight to MoneyShopSaleType.
            if (SaleFlagMD != null)
            {
                int vlue = Player.PlayerBase.GetPlayerParam(SaleFlagMD);
                return (MoneyShopSaleType)vlue;
            }
            return (MoneyShopSaleType)SecSaleFlag;
        }
    }

    /// <summary>
    /// 当前已经购买的数量
    /// </summary>
    public int CurBuyCount
    {
        get 
        {
            // Only single-key rows report a count. Rows with zero or three MDInfo entries read as
            // 0.
            if (MoneyShopMD.Count == 1)
            {
                return Player.PlayerBase.GetPlayerParam(MoneyShopMD[0]);
            }
            return 0;
        }
    }

    /// <summary>
    /// 最大购买数量
    /// </summary>
    public int MaxBuyCount
    {
        get 
        {
            // A BuyCount of 0 or below yields 0. BuyType 0 adds the current VIP level's
            // mMoneyShopBuyCount, so BuyCount 2 at a level granting 3 gives 5. BuyType 1 returns
            // BuyCount alone, and any other BuyType yields 0.
            if (BuyCount > 0)
            {
                if (BuyType== 0)
                {
                    int level = Player.GetVIPLevel();
                    VipInfoField vipinfo = Table<VipInfoField>.GetField(level);
                    return BuyCount + vipinfo.mMoneyShopBuyCount;
                }
                if(BuyType == 1)
                {
                    return BuyCount;
                }
            }
            return 0;
        }
    }

    public int ExtraAddCount;
    public string ExtraAddString;

	public override int GetKey()
	{
		return ID;
	}

	static uint count = 33;
	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);

            ShopType = int.Parse(fields[1]);

            ResType = int.Parse(fields[2]);
            ResNum = int.Parse(fields[3]);

            ItemID = int.Parse(fields[4]);
            ItemNum = int.Parse(fields[5]);

            ConsumeMoneyType = int.Parse(fields[6]);
            ConsumeMoneyNum = int.Parse(fields[7]);

            CutOff = int.Parse(fields[8]);

            LongPayDays = int.Parse(fields[9]);
            LongPayType = int.Parse(fields[10]);
            LongPayNum = int.Parse(fields[11]);

            string BeginStr = fields[12];
            string EndStr = fields[13];

            RMB_Rate = int.Parse(fields[14]);

            string MoneyShopMDStr = fields[15];

            BuyCount = int.Parse(fields[16]);
            BuyType = (byte)int.Parse(fields[17]);
            
            Legent = int.Parse(fields[18]);
            LegentIndex = int.Parse(fields[19]);
            // Prefixes the language folder from Game.LanguageText at parse time, so a later
            // language change does not update this path.
            AtlasDir = Game.LanguageText+'/'+fields[20];
            SpriteName = fields[21];

            GoodName = fields[22];
            ItemCondition = (MoneyShopItemCondition)int.Parse(fields[23]);
            Identifier = fields[24];


            FirstBuyDesc = fields[25];
            string FirstBuyMDstr = fields[26];

            string saleflagMDStr = fields[27];

			int.TryParse(fields[28], out SecSaleFlag);

			// SecSaleFlag above and ExtraAddCount here use TryParse, so a blank column gives 0
			// instead of rejecting the row.
			int.TryParse(fields[29], out ExtraAddCount);
			ExtraAddString = fields[30];
			pruductId= fields[31];
			feePointId= fields[32];

            // An empty column 12 means no sell window. Otherwise both columns must read
            // year|month|day|hour, with minutes and seconds set to zero. A missing part or an
            // invalid date throws and rejects the row. The end time is parsed only when a begin
            // time is present.
            if (!string.IsNullOrEmpty(BeginStr))
            {
                string[] time0 = BeginStr.Split('|');
                int year0 = int.Parse(time0[0]);
                int month0 = int.Parse(time0[1]);
                int day0 = int.Parse(time0[2]);
                int hour0 = int.Parse(time0[3]);

                mSellBeginTime = new DateTime(year0, month0, day0, hour0,0,0);

                string[] time1 = EndStr.Split('|');
                int year1 = int.Parse(time1[0]);
                int month1 = int.Parse(time1[1]);
                int day1 = int.Parse(time1[2]);
                int hour1 = int.Parse(time1[3]);
                mSellEndTime = new DateTime(year1, month1, day1, hour1,0,0);
            }
            else
            {
                mSellBeginTime = default(DateTime);
                mSellEndTime = default(DateTime);
            }

            if (!string.IsNullOrEmpty(MoneyShopMDStr))
            {
                string[] datas = MoneyShopMDStr.Split('|');

                // Three parts form one MDInfo. Nine parts form three, taken as consecutive triples
                // at offsets 0, 3 and 6. Any other count leaves the list empty.
                if (datas.Length == 3)
                {
                    MDInfo buymd = new  MDInfo(int.Parse(datas[0]),int.Parse(datas[1]),int.Parse(datas[2]));
                    MoneyShopMD.Add(buymd);
                }
                else if (datas.Length == 9)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        MDInfo buymd = new  MDInfo(int.Parse(datas[0 + i * 3]),int.Parse(datas[1 + i * 3]),int.Parse(datas[2 + i * 3]));
                        MoneyShopMD.Add(buymd);
                    }
                }
            }

            // FirstBuyMD and SaleFlagMD below take the first three parts. Fewer than three parts
            // throws and rejects the row.
            if (!string.IsNullOrEmpty(FirstBuyMDstr))
            {
                string[] datas = FirstBuyMDstr.Split('|');
                FirstBuyMD = new  MDInfo(int.Parse(datas[0]), int.Parse(datas[1]),int.Parse(datas[2]));
            }

            if (!string.IsNullOrEmpty(saleflagMDStr))
            {
                string[] datas = saleflagMDStr.Split('|');
                SaleFlagMD = new  MDInfo(int.Parse(datas[0]), int.Parse(datas[1]),int.Parse(datas[2]));
            }

            // Runs last so that IsNew reflects the ItemCondition parsed above, and only for rows
            // whose columns all parsed.
            AddToDic(ID, Legent, LegentIndex, IsNew);
        }
		catch(Exception e)
		{
			// Any parse failure is logged and reported as false. Fields set before the failure
			// keep their values, and the row is not registered.
			Debug.LogException(e);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Registers the row under _legent at slot _listindex. For example, a row with ID 1001, Legent
	/// 2 and LegentIndex 5 adds 5 → 1001 to group 2, creating the group and its new-flag entry when
	/// the group is first seen.
	/// </summary>
	void  AddToDic(int _id,int _legent, int _listindex, bool hasNew)
	{
		// Negative indices are accepted; only 0 is excluded.
		if (_legent == 0 || _listindex == 0) return;//不是统一级新品推荐特惠或者无效增加索引则不加入

        if (mMoneyShopLegentInfo.ContainsKey(_legent))
        {
            SortedIntDictionary tempData = mMoneyShopLegentInfo[_legent];

            // A repeated slot in the same group logs both IDs and keeps the first row. The later
            // row's new flag is not merged.
            if (tempData.ContainsKey(_listindex))
            {
                Debug.LogError("出错啦， 显示索引配重了！ ID_1：" + tempData[_listindex] + " ID_2: " + _id);
            }
            else
            {
                tempData.Add(_listindex, _id);
                // ORs the flag, so one new row marks the whole group as new.
                mMoneyShopLegentNew[_legent] = mMoneyShopLegentNew[_legent] || hasNew;
            }
        }
        else
        {
            SortedIntDictionary tempData = new SortedIntDictionary();
            tempData.Add(_listindex, _id);
            mMoneyShopLegentInfo.Add(_legent, tempData);
            mMoneyShopLegentNew.Add(_legent, hasNew);
        }
	}

    /// <summary>
    /// Builds a fresh list of group keys on each call, in the dictionary's enumeration order.
    /// </summary>
    public static IntList Legents
    {
        get
        {
            IntList rlst = new IntList();
            foreach(KeyValuePair<int,SortedIntDictionary >  kvp in mMoneyShopLegentInfo)
            {
                rlst.Add(kvp.Key);
            }
            return rlst;
        }
    }

    public static bool LegentHasNew(int legentID)
    {
        if (mMoneyShopLegentNew.ContainsKey(legentID))
        {
            return mMoneyShopLegentNew[legentID];
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the shared map itself, so a caller's changes are seen by every later caller. Returns
    /// null for an unknown group.
    /// </summary>
    public static SortedIntDictionary GetItemList(int legentID)
    {
        if (mMoneyShopLegentInfo.ContainsKey(legentID))
        {
            return mMoneyShopLegentInfo[legentID];
        }
        return null;
    }

    /// <summary>
    /// Zeroes the player's counter for each loaded row that has a positive BuyCount, a BuyType
    /// other than 1 and exactly one MDInfo. Rows with three MDInfo keys are left untouched.
    /// </summary>
    public static void WipePlayerBuyCount()
    {
        foreach (MoneyShopField shopField in Table<MoneyShopField>.GetElemAt())
        {
            //跳过基础购买次数统计的物品
            if (shopField.BuyType == 1) continue;
            //跳过不限制购买次数的物品
            if (shopField.BuyCount <= 0) continue;

            //只统计Plist 只有一个MD的物品
            if (shopField.MoneyShopMD.Count == 1)
            {
                //重置MD值
                Player.PlayerBase.SetPlayerMD(shopField.MoneyShopMD[0], 0);
            }

        }
    }
}
