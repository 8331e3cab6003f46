/*
 * Parses a 38-column building row into costs, footprint, limits and asset names, and derives
 * bundle and atlas paths from them. Parse mostly reads fixed column positions. It collects up to
 * four optional upgrade resources into two parallel lists and decodes the footprint from column 10
 * near the end. The path properties reduce a configured path to its last segment under
 * "Building/".
 */
using UnityEngine;
using System;

public class BulidField : Field
{
    public int mIndex;          //建筑索引
    public string mName;        //名字
    public int mType;           //类型
    public int mLevel;          //等级
    public int mModel;          //模型
    public int mTime;           //建筑时间
    public int mNeedMoney;      //建筑需求铜币
    public int mNeedOre;        //普通矿石
    public int mNeedSeniorOre;  //高级矿石
    public int mNeedToken;      //代币
    public int mRowX;           //占地X
    public int mRowY;           //占地Y
    public int mPlayerLevel;    //玩家等级
    public int mSole;           //准备兵种
    public int mCanDestroy;     //是否能拆除
    public string mTips;        //TIPS
    public string mPath;        //路径
    public int mNextIndex;      //下级建筑
    public int mUpIndex;        //升级建筑
    public int mBigType;        //功能建筑大类
    public string mSprite;      //建筑图标
    public string mSpriteName;  //建筑图标名称
    public int mResGainMax;     //资源建筑产出上限
    public int mBuildUpTimeGainMax; //建造建筑加速上限
    public int mBuildProduceTimeGainMax; //制造建筑加速上限
    public int mDayMissionCount; //日常任务上限
    public int mWeekMissionCount; //周常任务上限
    public int mMonthMissionCount; //月常任务上限
    
    public string mBuildingPath; //建造时预设模型路径
    public string mLeveingPath;  //拆除时预设模型路径

    public string mLookOnTips;

    /// <summary>
    /// 此建筑升级所需的资源列表
    /// </summary>
    public System.Collections.Generic.List<int> mResList = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<string> mResNameList = new System.Collections.Generic.List<string>();

    public BulidField() { }

    /// <summary>
    /// Game.LanguageText is read once, when the static field is initialized, so AtlasDir keeps that
    /// prefix for the rest of the run.
    /// </summary>
    static string mAtlasFolder = Game.LanguageText + "/UI/Icons/";
    private static uint count = 38;
    public override int GetKey()
    {
        return mIndex;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mName = fields[1];
            mType = int.Parse(fields[2]);
            mLevel = int.Parse(fields[3]);
            mModel = int.Parse(fields[4]);
            mTime = int.Parse(fields[5]);
            mNeedMoney = int.Parse(fields[6]);
            mNeedOre = int.Parse(fields[7]);
            mNeedSeniorOre = int.Parse(fields[8]);
            mNeedToken = int.Parse(fields[9]);
            // Column 10 is passed over here and decoded further down as the footprint.
            mPlayerLevel = int.Parse(fields[11]);
            mSole = int.Parse(fields[12]);
            mCanDestroy = int.Parse(fields[13]);
            mTips = fields[14];
            mPath = fields[15];
            mNextIndex = int.Parse(fields[16]);
            mUpIndex = int.Parse(fields[17]);
            // Columns 18 to 25 are four name/amount pairs. An empty name skips the pair without
            // parsing its amount, which keeps mResNameList and mResList the same length and
            // aligned.
            if (fields[18] != string.Empty)
            {
                mResNameList.Add(fields[18]);
                mResList.Add(int.Parse(fields[19]));
            }
            if (fields[20] != string.Empty)
            {
                mResNameList.Add(fields[20]);
                mResList.Add(int.Parse(fields[21]));
            }
            if (fields[22] != string.Empty)
            {
                mResNameList.Add(fields[22]);
                mResList.Add(int.Parse(fields[23]));
            }
            if (fields[24] != string.Empty)
            {
                mResNameList.Add(fields[24]);
                mResList.Add(int.Parse(fields[25]));
            }
            mBigType = int.Parse(fields[26]);
            mResGainMax = int.Parse(fields[27]);
            mBuildUpTimeGainMax = int.Parse(fields[28]);
            mBuildProduceTimeGainMax = int.Parse(fields[29]);
            mDayMissionCount = int.Parse(fields[30]);
            mWeekMissionCount = int.Parse(fields[31]);
            mMonthMissionCount = int.Parse(fields[32]);
            mSprite = fields[33];
            mSpriteName = fields[34];
            // Column 10 must hold "X|Y", for example "3|2" gives a 3 by 2 footprint. A value
            // without '|' throws on params1[1], and Parse returns false.
            string[] params1 = fields[10].Split('|');
            mRowX = int.Parse(params1[0]);
            mRowY = int.Parse(params1[1]);
            mBuildingPath = fields[35];
            mLeveingPath = fields[36];
            mLookOnTips = fields[37];
            // Replaces the two characters backslash and n in the cell with a real line break.
            mLookOnTips = mLookOnTips.Replace("\\n", "" + '\n');
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }


        return true;
    }

    public string AtlasDir
    {
        get
        {
            return mAtlasFolder + mSprite;
        }
    }

    public string BundlesPath
    {
        get
        {
            // Keeps only the last segment, for example "Models/Build/house" gives
            // "Building/house".
            string[] path = mPath.Split('/');
            return "Building/" + path[path.Length - 1];
        }
    }

    public string BuildingBundlesPath
    {
        get
        {
            // A null or empty path gives an empty string instead of a bare "Building/".
            if (string.IsNullOrEmpty(mBuildingPath))
            {
                return string.Empty;
            }
            string[] path = mBuildingPath.Split('/');
            return "Building/" + path[path.Length - 1];
        }
    }

    public string LevelingBundlesPath
    {
        get
        {
            if (string.IsNullOrEmpty(mLeveingPath))
            {
                return string.Empty;
            }
            string[] path = mLeveingPath.Split('/');
            return "Building/" + path[path.Length - 1];
        }
    }
}
