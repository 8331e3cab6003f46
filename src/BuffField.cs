/*
 * Turns one row of the buff table's text columns into a BuffField, and one row of the buff-lottery
 * table into a BuffLotterField made of five fixed packs and one weighted random pack. Each Parse
 * walks the columns with a running index and converts numeric cells with int.Parse or uint.Parse.
 * On any exception it logs and returns false, and fields assigned before the failure keep their
 * new values. BuffLotterCost, StaticBuffLotter, BuffLotterBuffRandom and RandomBuffLotter hold the
 * parsed lottery data, and GetAllRandom sums the random pack's weights.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///buff表每一个字段
/// </summary>
public class BuffField : Field
{
    //Buff状态效果最大数目定义
  private const int MAX_BUFF_EFFECT_NUM = 10;  
    /// <summary>
    /// buff的ID
    /// </summary>
    public int ID;
    /// <summary>
    ///功能，static static_Buff中已定义说明
    /// </summary>
    public int mBuffLogic;
    /// <summary>
    /// Buff名称
    /// </summary>
    public string mBuffName;
    /// <summary>
    /// Buff说明
    /// </summary>
    public string mBuffTip;
    /// <summary>
    /// 持续时间，单位为秒
    /// </summary>
    public int mLiveTime;
     /// <summary>
    /// 是否允许叠加
    /// </summary>
    public bool mbOverLay;
      /// <summary>
    /// 玩家在战斗中可以反弹，而在后台系统计算时不可以反弹
    /// </summary>
    public bool mbIgnoreRebound;
    /// <summary>
    /// 全局buff互斥几种类型的buff(是指互斥互斥别的buff，而不是被别的buff免疫)
    /// </summary>
    public List<int> mMutualType = new List<int>(); 
    /// <summary>
    /// 效果数目
    /// </summary>
    public int mEffectCount;
    /// <summary>
    /// buff信息的提示
    /// </summary>
    public string mShowTip;
    /// <summary>
    /// buff图标
    /// </summary>
    public string mAtlas;
    /// <summary>
    /// buff图片名起作用
    /// </summary>
    public string mSpriteName;
    /// <summary>
    /// buff图片对应的预设路径
    /// </summary>
    public string mBundleDir;
    /// <summary>
    /// buff衰减道具,OutWord
    /// </summary>
    public string mszOutWord;
    /// <summary>
    /// Buff状态效果枚举列表--属性的变化、概率上升
    /// </summary>
    public int[] mAttrList =new int [MAX_BUFF_EFFECT_NUM];

    public BuffField()
    {
    }

    /// <summary>
    /// 字段个数
    /// </summary>
    private static uint count = 34;
    public override int GetKey()
    {
        return ID;
    }

    /// <summary>
    /// Reports 34 columns: the sequential walk covers columns 0 to 29, and the tail reads columns
    /// 29 to 33.
    /// </summary>
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            // Running column cursor; every read advances it, so the order of statements below is
            // the column order of the table.
            int i = 0;
            ID = int.Parse(fields[i++]);
            mBuffLogic = int.Parse(fields[i++]);
            mBuffName = fields[i++];
            mBuffTip = fields[i++];
            mLiveTime = int.Parse(fields[i++]);     
            // Any nonzero value, not only 1, enables stacking; a non-numeric cell throws and makes
            // Parse return false.
            int nOverLay=int.Parse(fields[i++]); //是否允许叠加
            if(nOverLay==0)
                mbOverLay=false;
            else
                mbOverLay=true;
            
			//玩家在战斗中可以反弹，而在后台系统计算(市场)时不可以反弹
		    int nIgnoreRebound=int.Parse(fields[i++]);
			// Same rule as stacking: zero clears the flag, and any other integer sets it.
			if(nIgnoreRebound==0)
                mbIgnoreRebound=false;
            else
                mbIgnoreRebound=true;
			
			     
            string[] splitter1 = new string[] { "|" };
            // Column 7 holds '|'-separated IDs, for example "3|7" adds 3 and 7. An empty cell
            // leaves the list unchanged, but an empty piece, as in "3||7", makes int.Parse throw.
            // Entries are appended, so parsing twice into one instance accumulates them.
            string Type1 = fields[i++];
            if (!String.IsNullOrEmpty(Type1))
            {
                string[] tempArr = Type1.Split(splitter1, StringSplitOptions.None);
                int tempInt;
                for (int index = 0; index < tempArr.Length; ++index)
                {
                    tempInt = int.Parse(tempArr[index]);
                    mMutualType.Add(tempInt);
                }
            }
           // Column 8; column 9, a description, is passed over by the increment that follows.
           mEffectCount = int.Parse(fields[i++]);
            i++;//效果描述,不需要
            // Each effect uses two columns, a value then an unused duration: effect 0 reads column
            // 10, effect 9 reads column 28, and the cursor ends at 30.
            for (int ii = 0; ii < MAX_BUFF_EFFECT_NUM; ii++)
            {
                string k = fields[i++];
                // An empty cell means no effect and stores 0 instead of reaching int.Parse.
                if (string.Empty == k)
                {
                    mAttrList[ii] = 0;
                }
                else
                {
                    mAttrList[ii] = int.Parse(k);
                }
                i++;//持续时间不需要
            }
            // The cursor is set to 29 explicitly, so the five tail columns are read from fixed
            // positions 29 to 33 whatever span the effect loop covers.
            i = 29;//确保， static_buff中后面列可能扩展影响索引
            mShowTip = fields[i++];
            // The atlas gets the current Game.LanguageText and a '/' as prefix, read at parse time
            // rather than cached.
            mAtlas = Game.LanguageText + "/" + fields[i++];
            mSpriteName = fields[i++];
            mBundleDir = fields[i++];
            mszOutWord = fields[i++];
        }
        catch (Exception e)
        {
            // Any exception, including an index past the end of a short row, is logged and
            // reported as false.
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}

/// <summary>
/// buff供应商每次消耗
/// </summary>
public class BuffLotterCost
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public int mType;
    /// <summary>
    /// 数量
    /// </summary>
    public uint mCount;
    
    public BuffLotterCost()
    {
        mCount = 0;
    }
}
/// <summary>
/// 固定BuffPackage
/// </summary>
public class StaticBuffLotter
{
    /// <summary>
    /// buffID
    /// </summary>
    public uint mBuffID;
    /// <summary>
    /// 消耗物品数目列表
    /// </summary>
    public List<BuffLotterCost> mCostList = new List<BuffLotterCost>();    
    /// <summary>
    /// 构造
    /// </summary>
    public StaticBuffLotter()
    {
       
    }
}
/// <summary>
/// 随机buff包
/// </summary>
public class BuffLotterBuffRandom
{
    /// <summary>
    /// 权重
    /// </summary>
    public int mRandomNum;
    /// <summary>
    /// buffID
    /// </summary>
    public uint mBuff;
    public BuffLotterBuffRandom()
    {
        mRandomNum = 0;
        mBuff = 0;
    }
}
/// <summary>
/// 随机buffPackage
/// </summary>
public class RandomBuffLotter
{
    /// <summary>
    /// 消耗物品数目列表,这个
    /// </summary>
    public List<BuffLotterCost> mCostList = new List<BuffLotterCost>();
    /// <summary>
    /// 随机表
    /// </summary>
    public List<BuffLotterBuffRandom> mBuffRandom = new List<BuffLotterBuffRandom>();
    public RandomBuffLotter()
    {
    }
    /// <summary>
    /// 得到总的随机权重
    /// </summary>
    /// <returns></returns>
    public int GetAllRandom()
    {
        // Total of all weights in mBuffRandom, the upper bound for a weighted pick. For example,
        // weights 10 and 30 give 40, and an empty pack gives 0. Parse only keeps positive weights.
        int result = 0;
        foreach (BuffLotterBuffRandom each in mBuffRandom)
        {
            result += each.mRandomNum;
        }
        return result;
    }
}

/// <summary>
/// One lottery row has 78 columns: the ID, five fixed packs of three columns, two cost columns for
/// the random pack, then thirty ID/weight pairs.
/// </summary>
public class BuffLotterField : Field
{
    /// <summary>
    /// ID
    /// </summary>
    public int ID;
    /// <summary>
    /// 静态buff包的消耗和BuffID集合
    /// </summary>
    public List<StaticBuffLotter> mStaticLotter = new List<StaticBuffLotter>();
    /// <summary>
    /// 随机buff包的消耗和BuffID集合
    /// </summary>
    public RandomBuffLotter mRandomLotter = new RandomBuffLotter();

    /// <summary>
    /// 静态Buff个数
    /// </summary>
    public static int GetStaticBuffCount()
    {
        // Parse consumes three columns for each fixed pack, so 5 packs occupy columns 1 to 15.
        return 5;
    }
    /// <summary>
    /// 随机Buff的索引
    /// </summary>
    public static int GetRandomBuffIndex()
    {
        return 5;
    }
    /// <summary>
    /// 随机buff个数
    /// </summary>
    public static int GetRandomBuffCount()
    { 
        // Each random candidate uses an ID column and a weight column, so 30 candidates occupy
        // columns 18 to 77.
        return 30;
    }

    public BuffLotterField()
    {
       
    }

    /// <summary>
    /// 1 + 5 * 3 + 2 + 30 * 2 = 78 columns.
    /// </summary>
    private static uint count = 78;
    public override int GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int colIndex = 0;
            ID = int.Parse(fields[colIndex++]);
            string[] splitter1 = new string[] { "|" }; //每一个子格子分隔
            string tempVal1=string.Empty;
            string tempVal2=string.Empty;
            // Each pack reads a '|'-list of resource types, a parallel '|'-list of counts and a
            // buff ID. For example, types "1|2" with counts "100|0" keep only type 1 at a cost of
            // 100.
            for (int index = 0; index < GetStaticBuffCount(); ++index)
            {
                StaticBuffLotter tempStaticBuffLotter = new StaticBuffLotter();
                tempVal1 = fields[colIndex++];
                tempVal2 = fields[colIndex++];
                tempStaticBuffLotter.mBuffID = uint.Parse(fields[colIndex++]);
                string[] strArray1 = tempVal1.Split(splitter1, StringSplitOptions.None);
                string[] strArray2 = tempVal2.Split(splitter1, StringSplitOptions.None);
                // Types and counts pair by position, so differing lengths reject the whole row. An
                // empty cell splits into one empty piece, which int.Parse rejects.
                if (strArray2.Length != strArray1.Length)
                {
                    Debug.LogError("read buff lotter money cols not equal, ID=" + ID);
                    return false;
                }
                for (int valIndex = 0; valIndex < strArray1.Length; ++valIndex)
                {
                    BuffLotterCost tempBuffLotterCost = new BuffLotterCost();
                    tempBuffLotterCost.mType = int.Parse(strArray1[valIndex]);
                    tempBuffLotterCost.mCount = uint.Parse(strArray2[valIndex]);
                    // Zero-count costs are dropped, so a pack can end up with an empty cost list.
                    if (tempBuffLotterCost.mCount == 0)
                    {
                        continue;
                    }
                    tempStaticBuffLotter.mCostList.Add(tempBuffLotterCost);
                }
                mStaticLotter.Add(tempStaticBuffLotter);
            }
            // Columns 16 and 17 hold the random pack's cost types and counts, and follow the same
            // pairing and zero-skip rules.
            tempVal1 = fields[colIndex++];
            tempVal2 = fields[colIndex++];
            string[] strArray3 = tempVal1.Split(splitter1, StringSplitOptions.None);
            string[] strArray4 = tempVal2.Split(splitter1, StringSplitOptions.None);
            if (strArray4.Length != strArray3.Length)
            {
                Debug.LogError("read buff lotter money cols not equal, ID=" + ID);
                return false;
            }
            for (int valIndex = 0; valIndex < strArray3.Length; ++valIndex)
            {
                BuffLotterCost tempBuffLotterCost = new BuffLotterCost();
                tempBuffLotterCost.mType = int.Parse(strArray3[valIndex]);
                tempBuffLotterCost.mCount = uint.Parse(strArray4[valIndex]);
                if (tempBuffLotterCost.mCount == 0)
                {
                    continue;
                }
                mRandomLotter.mCostList.Add(tempBuffLotterCost);
            }
            for (int index = 0; index < GetRandomBuffCount(); ++index)
            {
                int myBuffID = int.Parse(fields[colIndex++]);//BuffID
                int myBuffWeight = int.Parse(fields[colIndex++]);//Weight
                // A candidate is kept only when both its weight and its ID are positive, so unused
                // slots can hold 0; the cursor has already moved past both columns.
                if (myBuffWeight <= 0)
                {
                    continue;
                }
                if (myBuffID <= 0)
                {
                    continue;
                }
                BuffLotterBuffRandom tempBuffLotterBuffRandom = new BuffLotterBuffRandom();
                tempBuffLotterBuffRandom.mRandomNum = myBuffWeight;
                tempBuffLotterBuffRandom.mBuff = (uint)myBuffID;
                mRandomLotter.mBuffRandom.Add(tempBuffLotterBuffRandom);
               
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
