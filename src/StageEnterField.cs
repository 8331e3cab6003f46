/*
 * Parses a 26-column stage-entry row keyed by stage ID. The row holds names, images, entry limits,
 * opening times, three money costs, three item costs, a save index, a level limit, a background
 * sprite and a description. The cost arrays are allocated afresh on each Parse call, and the
 * image-set and background paths are prefixed with Game.LanguageText. A bad numeric cell is logged
 * and Parse returns false.
 */
using System;

using UnityEngine;

// 副本选择界面配置表
public class StageEnterField : Field
{
    /// <summary>
    /// Columns 0 to 25; the running index reaches 22 after the cost pairs (10 + 3×2 + 3×2), before
    /// the fixed-index reads.
    /// </summary>
    private const UInt32 count =             26;
    private const UInt32 moneycount =        3;
    private const UInt32 itemcount =         3;

    public int      ID;                      // 副本ID
    public int      miDeployID;              // 摆阵还是布阵
    public string   mstrFubenName;           // 副本名
    public string   mstrImgSet;              // 图片集名
    public string   mstrImg;                 // 图片名
    public int[]      marrMoneyType;           // 消耗的金钱类型
    public int[]      marrMoney;               // 消耗的金钱
    public int[]      marrItemType;            // 消耗的物品
    public int[]      marrItemNum;             // 消耗的物品数量
    public int      miSaveDataIdx;           // 存储的副本数据索引
    public int      miDayCount;              // 最大可进入次数
    public int      miWeekCount;             // 最大可进入次数
    public string   mstrWeekOpenFlag;        // 每周开启标志
    public int      miStartTime;             // 开启时间
    public int      miContinueTime;          // 开启持续时间
    public int      miLimitPlayerLv;         // 进入副本的等级限制
    public string BackgroundSprite;
    public string   mstrDes;                 // 副本描述

    public StageEnterField() { }

    public override int GetKey()
    {
        return ID;
    }

    public override UInt32 GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            // New arrays on each call, so a second Parse never mixes in values from an earlier
            // row.
            marrMoneyType = new int[moneycount];
            marrMoney = new int[moneycount];
            marrItemType = new int[itemcount];
            marrItemNum = new int[itemcount];

            ID = int.Parse(fields[0]);
            miDeployID = int.Parse(fields[1]);
            mstrFubenName = fields[2];
            // Stored as Game.LanguageText, a slash and the cell text.
            mstrImgSet = Game.LanguageText + "/" + fields[3];
            mstrImg = fields[4];
            miDayCount = int.Parse(fields[5]);
            miWeekCount = int.Parse(fields[6]);
            mstrWeekOpenFlag = fields[7];
            miStartTime = int.Parse(fields[8]);
            miContinueTime = int.Parse(fields[9]);
            int index = 10;
            // Money costs sit in columns 10 to 15 as (type, amount) pairs: 10/11 fill slot 0,
            // 12/13 slot 1 and 14/15 slot 2.
            for (int i = 0; i < moneycount; ++i)
            {
                marrMoneyType[i] = int.Parse(fields[index++]);
                marrMoney[i] = int.Parse(fields[index++]);
            }
            // Item costs follow in columns 16 to 21 with the same pairing.
            for (int i = 0; i < itemcount; ++i)
            {
                marrItemType[i] = int.Parse(fields[index++]);
                marrItemNum[i] = int.Parse(fields[index++]);
            }
            // index is 22 at this point, so these fixed indices continue the run.
            miSaveDataIdx = int.Parse(fields[22]);
            miLimitPlayerLv = int.Parse(fields[23]);
            // Column 24 gets the same prefix as the image set.
            BackgroundSprite = Game.LanguageText + "/" + fields[24];
            mstrDes = fields[25];
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
