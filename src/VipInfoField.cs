// UI层访问Vip相关信息时，访问的表

using System;
using UnityEngine;

public class VipInfoField : Field
{
    /// <summary>
    /// Number of columns per row, matching fields 0 to 29 read in Parse.
    /// </summary>
    private const UInt32 count = 30;

    public int miVipLv;
    public int miWipeResetCount;//VIP最大扫荡重置次数
    public int miWipeOutCoolTime;//VIP扫荡冷却时间
    public int miPhysicalBuyCount;//体力VIP最大购买次数,无日期限制
    public int miTowerResetCount;
    public int miTowerWipeResetCount;//VIP爬塔扫荡上限次数
    public int miEndlessMarchEnter;//VIP无尽进入上限
    public int mAlnBatAttCount;//联盟进攻上限
    public int mAlnBatDefCount;//联盟防守上限
    public int miPvpDefendTimeBuyCount;//比武队列增加数量
    public int mBossFuBenCount;
    public int miTrialFubenCount;//VIP军团试炼进入上限
    public int mEndlessDouble;    
	public int[] mVipAwardMoneyType;
    public int[] mVipAwardMoneyNum;
    public int[] mVipAwardItemType;
    public int[] mVipAwardItemNum;
    public int[] mVipAwardEquipType;
    public int mMoneyShopBuyCount;//购买次数    
    public int mArenaMaxBuyCount;    
    public int mTalentSwitchCount;//洗点次数
    public string mstrImgSet;
    public string mstrImg;
    public int miSpeedUpValue;
    /// <summary>
    /// The default of 1 remains only if Parse fails before column 24.
    /// </summary>
    public int miArenaReward = 1;
    public int miFriendNum;//好友数量
    public int miSealFubenCount; //封印幻境次数
    public int miCommanderRefreshTimeRate; //统帅冷却减少vip
    public int miBuildSpeedCostRate; //建筑升级VIP
    public int miTroopFactorySpeedCostRate; //部队升级VIP
    /// <summary>
    /// Rows are keyed by VIP level.
    /// </summary>
    override public int GetKey()
    {
        return miVipLv;
    }

    override public UInt32 GetCount()
    {
        return count;
    }

    /// <summary>
    /// Reads columns by fixed position. A bad number logs the exception and returns false, leaving
    /// the columns before it already assigned.
    /// </summary>
    override public bool Parse(string[] fields)
    {
        try
        {
            miVipLv = int.Parse(fields[0]);
            miWipeResetCount = int.Parse(fields[1]);
            miWipeOutCoolTime = int.Parse(fields[2]);
            miPhysicalBuyCount = int.Parse(fields[3]);
            miTowerResetCount = int.Parse(fields[4]);
            miTowerWipeResetCount = int.Parse(fields[5]);
            miEndlessMarchEnter = int.Parse(fields[6]);
            mAlnBatAttCount = int.Parse(fields[7]);
            mAlnBatDefCount = int.Parse(fields[8]);
            miPvpDefendTimeBuyCount = int.Parse(fields[9]);
            mBossFuBenCount = int.Parse(fields[10]);
            miTrialFubenCount = int.Parse(fields[11]);
            mEndlessDouble = int.Parse(fields[12]);

            string[] splits = null;

            // Columns 13 to 17 hold '|'-separated integer lists; for example '1|2|3' gives [1, 2,
            // 3]. An empty cell fails int.Parse and rejects the row, and each list keeps its own
            // length without being compared to the others.
            splits = fields[13].Split('|');
            mVipAwardMoneyType = new int[splits.Length];
            for (int i = 0; i < splits.Length; i++)
            {
                mVipAwardMoneyType[i] = int.Parse(splits[i]);
            }

            splits = fields[14].Split('|');
            mVipAwardMoneyNum = new int[splits.Length];
            for (int i = 0; i < splits.Length; i++)
            {
                mVipAwardMoneyNum[i] = int.Parse(splits[i]);
            }

            splits = fields[15].Split('|');
            mVipAwardItemType = new int[splits.Length];
            for (int i = 0; i < splits.Length; i++)
            {
                mVipAwardItemType[i] = int.Parse(splits[i]);
            }

            splits = fields[16].Split('|');
            mVipAwardItemNum = new int[splits.Length];
            for (int i = 0; i < splits.Length; i++)
            {
                mVipAwardItemNum[i] = int.Parse(splits[i]);
            }

            splits = fields[17].Split('|');
            mVipAwardEquipType = new int[splits.Length];
            for (int i = 0; i < splits.Length; i++)
            {
                mVipAwardEquipType[i] = int.Parse(splits[i]);
            }

            mMoneyShopBuyCount = int.Parse(fields[18]);
            mArenaMaxBuyCount = int.Parse(fields[19]);
            mTalentSwitchCount = int.Parse(fields[20]);
            // The image set name is prefixed with the current language folder from
            // Game.LanguageText.
            mstrImgSet = Game.LanguageText + "/" + fields[21];
            mstrImg = fields[22];
            miSpeedUpValue = int.Parse(fields[23]);
            miArenaReward = int.Parse(fields[24]);
            miFriendNum = int.Parse(fields[25]);
            miSealFubenCount = int.Parse(fields[26]);
			miCommanderRefreshTimeRate = int.Parse(fields[27]);
			miBuildSpeedCostRate = int.Parse(fields[28]);
			miTroopFactorySpeedCostRate = int.Parse(fields[29]);
        }
        catch (Exception except)
        {
            Debug.LogException(except);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Column 23 is stored in hundredths; for example 150 returns 1.5.
    /// </summary>
    public float SpeedUpValue
    {
        get
        {
            return miSpeedUpValue / 100.0f;
        }
    }

    /// <summary>
    /// Scans every parsed row instead of relying on row order, and returns 0 when the table is
    /// empty.
    /// </summary>
    public static int GetMaxVipLv()
    {
        int result = 0;
        foreach (VipInfoField field in Table<VipInfoField>.GetElemAt())
        {
            if (field.miVipLv > result)
            {
                result = field.miVipLv;
            }
        }

        return result;
    }
}
