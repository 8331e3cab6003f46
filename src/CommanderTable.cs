/*
 * Turns rows of string columns into typed records for game data tables. Most classes derive from
 * Field: Parse fills the public members by fixed column position, GetKey gives the lookup key and
 * GetCount gives the expected column count. When a conversion or an index fails, Parse logs the
 * exception and returns false, and members already set stay as they are. CommanderField and
 * CommanderRecruitField also feed static dictionaries while parsing, so their static lookups cover
 * only rows parsed before the call and add up across all instances. CostTipField and CurrencyField
 * read finished rows back through Table<T>, and many atlas paths are stored with Game.LanguageText
 * and a slash in front of the column text.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row per mCommanderID holding five upgrade steps, kept in mUpGradeDataList in column order so
/// list index k is step k.
/// </summary>
public class ComUpGradeField : Field
{
    /// <summary>
    /// One upgrade step: the level needed, four stat values and three skill pairs, where
    /// mSkillID[k] and mNewSkillID[k] come from adjacent columns.
    /// </summary>
    public struct UpGradeData
    {
        public int mNeedLv;
        public int mAttack;
        public int mDefence;
        public int mShield;
        public int mCommand;
        public int[] mSkillID;
        public int[] mNewSkillID;
    }
    
    /// <summary>
    /// Each step takes 5 stat columns plus 2 * 3 skill columns, which is 11. Five steps give 55,
    /// and the ID column makes 56, the same number Parse reads. The constants used here are
    /// declared below, which C# allows for const.
    /// </summary>
    const uint count = (5 + 2 * Cost_Param_Count) * Max_UpGrade_num + 1;
    
    public const int Cost_Param_Count = 3;
    public const int Max_UpGrade_num = 5;

    public int mCommanderID;
    public List<UpGradeData> mUpGradeDataList = new List<UpGradeData>();

    public override int GetKey()
    {
        return mCommanderID;
    }

    public override uint GetCount()
    {
		return count;
    }

    /// <summary>
    /// Reads column 0 as the ID, then five blocks of 11 columns, where block k begins at 1 + 11k.
    /// For example, the third step (k = 2) reads its mNeedLv from fields[23] and its last
    /// mNewSkillID from fields[33]. Skill IDs alternate old and new: offset 5 is mSkillID[0] and
    /// offset 6 is mNewSkillID[0].
    /// </summary>
    public override bool Parse( string[] fields )
    {
        try
        {
            mCommanderID = System.Int32.Parse(fields[0]);
            int index = 1;
            for (int data = 0; data < Max_UpGrade_num; data++)
            {
                UpGradeData upGradeData = new UpGradeData();
                upGradeData.mNeedLv= System.Int32.Parse(fields[index++]);
                upGradeData.mAttack    = System.Int32.Parse(fields[index++]);
                upGradeData.mDefence = System.Int32.Parse(fields[index++]);
                upGradeData.mShield = System.Int32.Parse(fields[index++]);
                upGradeData.mCommand = System.Int32.Parse(fields[index++]);
                // The three pairs below are read by fixed index 0 to 2, while the array sizes and
                // count follow Cost_Param_Count.
                upGradeData.mSkillID = new int[Cost_Param_Count];
                upGradeData.mNewSkillID = new int[Cost_Param_Count];
                upGradeData.mSkillID[0] = System.Int32.Parse(fields[index++]);
                upGradeData.mNewSkillID[0] = System.Int32.Parse(fields[index++]);
                upGradeData.mSkillID[1] = System.Int32.Parse(fields[index++]);
                upGradeData.mNewSkillID[1] = System.Int32.Parse(fields[index++]);
                upGradeData.mSkillID[2] = System.Int32.Parse(fields[index++]);
                upGradeData.mNewSkillID[2] = System.Int32.Parse(fields[index++]);
                mUpGradeDataList.Add(upGradeData);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

/// <summary>
/// Maps an upgrade level to a sprite, keyed by mUpGradeLv.
/// </summary>
public class ComUpGradeLvSpriteFleld : Field
{
    const uint count = 3;

    public int mUpGradeLv;
    public string mAltas;
    public string mImageName;

    public override int GetKey()
    {
        return mUpGradeLv;
    }

	public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mUpGradeLv = System.Int32.Parse(fields[0]);
            // The atlas path is Game.LanguageText, a slash, then column 1. The image name in
            // column 2 is stored as read.
            mAltas = Game.LanguageText+"/" + fields[1];
            mImageName = fields[2];
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

/// <summary>
/// A row keyed by mID with experience, a currency amount, two counts and ten return items, each
/// made of an item ID, a number and a rate.
/// </summary>
public class CommanderDelField : Field
{
	public struct ComReturnItem
    {
        public int mItemID;
        public int mItemNum;
        public int mRate;
    }
    /// <summary>
    /// 5 + 10 * 3 + 1 = 36: six leading columns (0 to 5) plus ten three-column items, the same
    /// number Parse reads.
    /// </summary>
    const uint count = 5 + ReturnItemCount * 3 + 1;
    public const uint ReturnItemCount = 10;
    public int mID;
    public int mExp;
    public int mCurrencyID;
    public int mCurrencyNum;
    public int mCount;
    public int mAllRate;

    public List<ComReturnItem> mComReturnList = new List<ComReturnItem>();

    public override int GetKey()
    {
        return mID;
    }

	public override uint GetCount()
    {
		return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID = System.Int32.Parse(fields[0]);
            mExp = System.Int32.Parse(fields[1]);
            mCurrencyID = System.Int32.Parse(fields[2]);
            mCurrencyNum = System.Int32.Parse(fields[3]);
            mCount = System.Int32.Parse(fields[4]);
            mAllRate = System.Int32.Parse(fields[5]);
            // Items start right after column 5, and item i uses columns 6 + 3i to 8 + 3i, so the
            // last item (i = 9) reads columns 33, 34 and 35. mAllRate comes from its own column
            // and is not computed from the item rates.
            int startIdxItem = 5 + 1;
            // mComReturnList gets exactly ten entries per Parse, whatever value mCount holds.
            for (uint i = 0; i < ReturnItemCount; ++i)
            {
                ComReturnItem newItem = new ComReturnItem();
                newItem.mItemID = System.Int32.Parse(fields[startIdxItem++]);
                newItem.mItemNum = System.Int32.Parse(fields[startIdxItem++]);
                newItem.mRate = System.Int32.Parse(fields[startIdxItem++]);
                mComReturnList.Add(newItem);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}

/// <summary>
/// A commander row of 42 columns: stat ranges, growth and cost settings, names, and several
/// atlas/image pairs. Parse also registers two static reverse lookups from head sprite names to
/// commander ID.
/// </summary>
public class CommanderField : Field
{
	/// <summary>
	/// 36 + 1 + 5 = 42, covering columns 0 to 41.
	/// </summary>
	private static uint count = 36+1+5;
    /// <summary>
    /// Keyed by the last path segment of mAltas joined with mImageName. It is shared by all
    /// instances and filled only by Parse.
    /// </summary>
    private static Dictionary<string, int> mHeadToId = new Dictionary<string, int>();
    /// <summary>
    /// Built the same way from mQualityAltas and mQualityImageName.
    /// </summary>
    private static Dictionary<string, int> mHighHeadToID = new Dictionary<string, int>();

    public int mID;
    public ushort mLevel;
    public int mAttackMin;
    public int mAttackMax;
    public int mDefMin;
    public int mDefMax;
    public int mShieldMin;
    public int mShieldMax;
    public int mCommandMin;
    public int mCommandMax;
    public int mGrowthGroup;
    public int mGrowthPurview;
	public int mEyeGroupID;
	public uint mAllGrowthRate;
    public int mResetBattleEyeMonseyID;
    public int mBattleEyeCostMoney;
    public int mResetSkillMoneyID;
    public int mSkillCostMoney;
    public int mQuality;
    public string mCommanderName;
    public int mIsBroadcast;
    public string mAltas;
    public string mImageName;
    public string mQualityAltas;
    public string mQualityImageName;
    public string mSelectAltas;
    public string mSelectImageName;
	public string mBigHeadAltas;
	public string mBigHeadImageName;
	public string mBigQualityAltas;
	public string mBigQualityImageName;
	public string mLetterAltas;
	public string mLetterImageName;
    public int mMaxAttactGrowth;
    public int mMaxDefenceGrowth;
    public int mMaxShieldGrowth;
    public int mMaxCommandGrowth;
    public int mHandBookId;
    public byte mIsBaseCommander;
    public string mOutPutTips;
    public int mGoToId;
    public string mTips1;
    public string mTips2;

    public override int GetKey()
    {
        return mID;
    }

	public override uint GetCount()
    {
		return count;
    }
	
    public override bool Parse(string[] fields)
    {
        try
        {
            mID = System.Int32.Parse(fields[0]);
            // ushort.Parse throws on negative values or values above 65535, which fails the whole
            // row.
            mLevel = ushort.Parse(fields[1]);
            mAttackMin = System.Int32.Parse(fields[2]);
            mAttackMax = System.Int32.Parse(fields[3]);
            mDefMin = System.Int32.Parse(fields[4]);
            mDefMax = System.Int32.Parse(fields[5]);
            mShieldMin= System.Int32.Parse(fields[6]);
            mShieldMax = System.Int32.Parse(fields[7]);
            mCommandMin = System.Int32.Parse(fields[8]);
            mCommandMax = System.Int32.Parse(fields[9]);
            mGrowthGroup = System.Int32.Parse(fields[10]);
            mGrowthPurview = System.Int32.Parse(fields[11]);
			mEyeGroupID = System.Int32.Parse(fields[12]);
            mResetBattleEyeMonseyID = System.Int32.Parse(fields[13]);
            mBattleEyeCostMoney = System.Int32.Parse(fields[14]);
            mResetSkillMoneyID = System.Int32.Parse(fields[15]);
            mSkillCostMoney = System.Int32.Parse(fields[16]);
            mQuality = System.Int32.Parse(fields[17]);
            mCommanderName = fields[18];
            mIsBroadcast = System.Int32.Parse(fields[19]);
			mAltas = Game.LanguageText + "/" + fields[20];
            mImageName = fields[21];
			mQualityAltas = Game.LanguageText + "/" + fields[22];
            mQualityImageName = fields[23];
			mSelectAltas = Game.LanguageText + "/" + fields[24];
            mSelectImageName = fields[25];
            // Only the part after the last slash is kept, which drops the Game.LanguageText prefix
            // added above. For example, with column 20 "Head" and column 21 "c01", the key is
            // "Headc01" whatever language is active.
            string[] spiltStr = mAltas.Split(new char[] { '/' });
            string strKey = spiltStr[spiltStr.Length - 1] + mImageName;
            // The first row to register a key keeps it. Later rows with the same sprite are
            // skipped, where Dictionary.Add alone would throw on the duplicate.
            if (!mHeadToId.ContainsKey(strKey))
            {
                mHeadToId.Add(strKey, mID);
            }

            string[] spiltStrHigh = mQualityAltas.Split(new char[] {'/'});
            string strHighKey = spiltStrHigh[spiltStrHigh.Length -1] + mQualityImageName ;
            if (!mHighHeadToID.ContainsKey(strHighKey))
            {
                mHighHeadToID.Add(strHighKey, mID);
            }

			// Both keys are registered before columns 26 to 41 are parsed, so a row that throws
			// later still leaves its entries in both dictionaries.
			mBigHeadAltas = Game.LanguageText + "/" + fields[26];
			mBigHeadImageName = fields[27];
			mBigQualityAltas = Game.LanguageText + "/" + fields[28];
			mBigQualityImageName = fields[29];
			mLetterAltas = Game.LanguageText + "/" + fields[30];
			mLetterImageName = fields[31];
		
            mMaxAttactGrowth = System.Int32.Parse(fields[32]);
            mMaxDefenceGrowth = System.Int32.Parse(fields[33]);
            mMaxShieldGrowth = System.Int32.Parse(fields[34]);
            mMaxCommandGrowth = System.Int32.Parse(fields[35]);
            mHandBookId = System.Int32.Parse(fields[36]);
            // The int is cast to byte without a range check. In the default unchecked context, 256
            // becomes 0 and -1 becomes 255.
            mIsBaseCommander = (byte)System.Int32.Parse(fields[37]);
            mOutPutTips = fields[38];
            mGoToId = System.Int32.Parse(fields[39]);
            mTips1 = fields[40];
            mTips2 = fields[41];
		}
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes a key in the same form the dictionaries use: the atlas's last segment plus the image
    /// name. The plain head map is checked before the quality map, and 0 comes back when neither
    /// has the key. Only rows parsed before the call can be found.
    /// </summary>
    public static int GetCommanderIDByStr(string strKey)
    {
        if (mHeadToId.ContainsKey(strKey))
        {
            return mHeadToId[strKey];
        }
        if (mHighHeadToID.ContainsKey(strKey))
        {
            return mHighHeadToID[strKey];
        }

        return 0;
    }
};

/// <summary>
/// Min/max ranges for attack, defence, shield and command under mID, read from columns 1 to 8 in
/// that order.
/// </summary>
public class CommanderGroupField : Field
{
	const uint count = 9;
	
	public int mID;
	public int mAttackMin;
	public int mAttackMax;
	public int mDefMin;
	public int mDefMax;
	public int mShieldMin;
	public int mShieldMax;
	public int mCommandMin;
	public int mCommandMax;
	
	public override int GetKey()
	{
		return mID;
	}
	
	public override uint GetCount()
	{
		return count;
	}
	
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = System.Int32.Parse(fields[0]);
			mAttackMin = System.Int32.Parse(fields[1]);
			mAttackMax = System.Int32.Parse(fields[2]);
			mDefMin = System.Int32.Parse(fields[3]);
			mDefMax = System.Int32.Parse(fields[4]);
			mShieldMin = System.Int32.Parse(fields[5]);
			mShieldMax = System.Int32.Parse(fields[6]);
			mCommandMin = System.Int32.Parse(fields[7]);
			mCommandMax = System.Int32.Parse(fields[8]);
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		
		return true;
	}
};

/// <summary>
/// One row per level: experience, required build level and required upgrade level, keyed by mLevel.
/// </summary>
public class CommanderLevelField : Field
{
	const uint count = 3 + 1;
	
	public int mLevel;
	public int mExp;
    public int mNeedBuildLv;
	public int mNeedUpGradeLv;
	
	public override int GetKey()
	{
		return mLevel;
	}
	
	public override uint GetCount()
	{
		return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mLevel = System.Int32.Parse(fields[0]);
            mExp = System.Int32.Parse(fields[1]);
            mNeedBuildLv = System.Int32.Parse(fields[2]);
            mNeedUpGradeLv = System.Int32.Parse(fields[3]);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

/// <summary>
/// A recruit row with a currency type, a cost and ten rate columns. Parse also adds the rates into
/// static per-column totals.
/// </summary>
public class CommanderRecruitField : Field
{
	/// <summary>
	/// 3 + 10 + 1 = 14. The constant it uses is declared below, which C# allows for const.
	/// </summary>
	const uint count = 3 + mRateCount + 1;
    const uint mRateCount = 10;
    /// <summary>
    /// Static sum of mRate[i] over every parsed row, keyed by column index i from 0 to 9, and
    /// shared by all instances.
    /// </summary>
    private static Dictionary<int, int> mAllRate = new Dictionary<int,int>();
	
	public int mID;
	public int mCurrencyType;
	public int mCostMoney;
    /// <summary>
    /// Rate i comes from column i + 3, so mRate[9] is column 12.
    /// </summary>
    public int[] mRate = new int[mRateCount];

	public override int GetKey()
	{
		return mID;
	}
	
	public override uint GetCount()
	{
		return count;
	}
	
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = System.Int32.Parse(fields[0]);
			mCurrencyType = System.Int32.Parse(fields[1]);
			mCostMoney = System.Int32.Parse(fields[2]);
            for (int i = 0; i < mRateCount; ++i)
            {
                mRate[i] = System.Int32.Parse(fields[i + 3]);
                // The first row creates each key and later rows add to it. For example, two rows
                // whose rate 0 is 30 and 70 make GetMaxRate(0) return 100. A row that throws
                // partway still leaves the rates added before the failing column.
                if (mAllRate.ContainsKey(i))
                {
                    mAllRate[i] += mRate[i];
                }
                else
                {
                    mAllRate.Add(i, mRate[i]);
                }
            }
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Returns the running total for column nKey. It returns 0 for an index outside 0 to 9 or
    /// before any row is parsed, and the total covers only rows parsed so far.
    /// </summary>
    public static int GetMaxRate(int nKey)
    {
        if (mAllRate.ContainsKey(nKey))
        {
            return mAllRate[nKey];
        }
        return 0;
    }
};

/// <summary>
/// A skill row keyed by mSkillID, with a name, a logic ID, an unsigned value, a description and an
/// icon atlas/image pair.
/// </summary>
public class CommanderSkillField : Field
{
    private static uint count = 6 + 1;

	public int mSkillID;
	public string mSkillName;
	public int mLogicID;
    public uint mValue;
	public string mSkillDesc;
	public string mAltas;
	public string mImageName;
	
	public override int GetKey()
	{
		return mSkillID;
	}
	
	public override uint GetCount()
	{
		return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mSkillID = System.Int32.Parse(fields[0]);
            mSkillName = fields[1];
            mLogicID = System.Int32.Parse(fields[2]); 
            // UInt32.Parse rejects negative text, which makes the row fail.
            mValue = System.UInt32.Parse(fields[3]);
            mSkillDesc = fields[4];
			mAltas = Game.LanguageText + "/" + fields[5];
            mImageName = fields[6];
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

//-----------------------------------------------------------

public class CommanderTalkTable : Table<CommanderTalkField>
{
}

/// <summary>
/// Keyed lines of text. Column 1 holds several entries separated by '|', stored in mStrings for
/// random or indexed picks.
/// </summary>
public class CommanderTalkField : Field
{
	public int mID;
	public List<string> mStrings = new List<string>();

    private static uint count = 2;
    
    public override int GetKey()
    {
        return mID;
    }
    
    public override uint GetCount()
    {
        return count;
    }
    
    public override bool Parse( string[] fields )
    {
        try
        {
            mID = System.Int32.Parse(fields[0]);
            string strWords = fields[1];

            // Empty pieces are skipped, so "a||b|" gives the two entries "a" and "b". An empty
            // column gives an empty list without failing.
            string[] aWords = strWords.Split(new char[] { '|' } );
            foreach (string itrWord in aWords)
            {
                if (string.IsNullOrEmpty(itrWord))
                {
                    continue;
                }
                mStrings.Add(itrWord);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        
        return true;
    }

    public string GetRandWord()
    {
        if (mStrings.Count == 0)
        {
            return string.Empty;
        }
        // Random.Range with int arguments excludes the upper bound, so idx runs from 0 to Count -
        // 1. The empty check above keeps it from indexing an empty list.
        int idx = UnityEngine.Random.Range(0, mStrings.Count);
        return mStrings[idx];
    }

    public string GetWord(int idx)
    {
        // Out-of-range indexes, negatives included, give string.Empty instead of throwing.
        if (idx < 0 || idx >= mStrings.Count)
        {
            return string.Empty;
        }

        return mStrings[idx];
    }
};

//-----------------------------------------------------------
public class CostTipField : Field
{
    public enum CostType
    {
        eMoney = 0,
        eItem,
    }

    private static uint count = 3;

    public int ID;//费用类型：金钱，道具
    public string mStrContent; //对应的提示文本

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
            ID = System.Int32.Parse(fields[0]);
            mStrContent = fields[1];
           
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks the ID up in the CostTipField table and returns its text, or string.Empty when no row
    /// has that key.
    /// </summary>
    public static string GetStr(int id)
    {
        int key = id;
        if (Table<CostTipField>.IsHaveField(key))
        {
            return Table<CostTipField>.GetField(key).mStrContent;
        }
        else
        {
            return string.Empty;
        }
    }
}//Table.CostTipField

//-----------------------------------------------------------

public class CurrencyField : Field
{
    /// <summary>
    /// 10 + 1 = 11 columns, 0 to 10.
    /// </summary>
    private static uint count = 10+1;

    
    //货币ID
    public int ID;
    public int CanExChange;
    //兑换比例
    public int Unit;
    public int ExUnit;
    //货币Name
    public string mMoneyName;
    public string mStrAtlas;     //小图图集
    public string mStrSpriteName;  //小图图片名称
 
    public string mStrBigAtlasDir;    //大图目录
    public string mStrBigSpriteName; //大图图片名

    public string mStrTip; //Tip
    public string mStrNumTip; //Num Tip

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
            ID = System.Int32.Parse(fields[0]);
            CanExChange = System.Int32.Parse(fields[1]);
            Unit = System.Int32.Parse(fields[2]);
            ExUnit = System.Int32.Parse(fields[3]);
            mMoneyName = fields[4];
			// Both atlas columns get the Game.LanguageText prefix. The sprite names, the money
			// name and the tips are kept as read.
			mStrAtlas = Game.LanguageText + "/" + fields[5];
            mStrSpriteName = fields[6];    
 			mStrBigAtlasDir = Game.LanguageText + "/" + fields[7];
            mStrBigSpriteName = fields[8];
            mStrTip = fields[9];
            mStrNumTip = fields[10];

        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Picks the small-icon atlas path when abSmallIcon is true and the big-icon directory
    /// otherwise. GetMoneyIconImgName makes the same choice for sprite names, so calling both with
    /// the same flag and type gives a matching atlas and sprite.
    /// </summary>
    public static string GetMoneyIconAssetPath(bool abSmallIcon, int aiMoneyType)
    {
        CurrencyField currencyField = Table<CurrencyField>.GetField(aiMoneyType);
        if (abSmallIcon)
        {
            return currencyField.mStrAtlas;
        }
        else
        {
            return currencyField.mStrBigAtlasDir;
        }
    }

    public static string GetMoneyIconImgName(bool abSmallIcon, int aiMoneyType)
    {
        CurrencyField currencyField = Table<CurrencyField>.GetField(aiMoneyType);
        if (abSmallIcon)
        {
            return currencyField.mStrSpriteName;
        }
        else
        {
            return currencyField.mStrBigSpriteName;
        }
    }

    //根据金钱类型获取名称
    public static string GetMoneyNameByMoneyType(int liType)
    {
        CurrencyField field = Table<CurrencyField>.GetField(liType);
        return field.mMoneyName;
    }
}//CurrencyTable

/// <summary>
/// A sign-in reward row with reward type, type, value and icon, plus a VIP level with its own icon.
/// </summary>
public class DailySignField : Field
{
    
    /// <summary>
    /// 7 + 1 + 1 = 9 columns, 0 to 8.
    /// </summary>
    const uint count = 7 + 1 + 1;

    public int mID;
    public int mRewardType;
    public int mType;
    public int mValue;
    public string mAtlasName;
    public string mImageName;
	//增加VIP奖励
    public int mVipLv;
    public string mVipAtlas;
    public string mVipImageName;

    public override int GetKey()
    {
        return mID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID = System.Int32.Parse(fields[0]);
            mRewardType = System.Int32.Parse(fields[1]);
            mType = System.Int32.Parse(fields[2]);
            mValue = System.Int32.Parse(fields[3]);
            mAtlasName = Game.LanguageText + "/" + fields[4];
            mImageName = fields[5];
            mVipLv = System.Int32.Parse(fields[6]);
			mVipAtlas = Game.LanguageText + "/" + fields[7];
            mVipImageName = fields[8];

        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}//Table.DailySignField

//-----------------------------------------------------------
//十二宫阵型
public class DeployField : Field
{
    /// <summary>
    /// SLOT_k is bit k - 1, so SLOT_1 is 1 and SLOT_8 is 128. IsRelayPos tests m_uPreRely values
    /// with this bit layout.
    /// </summary>
    public enum DependFlag
    {
        SLOT_1 = 1 << 0,
        SLOT_2 = 1 << 1,
        SLOT_3 = 1 << 2,
        SLOT_4 = 1 << 3,
        SLOT_5 = 1 << 4,
        SLOT_6 = 1 << 5,
        SLOT_7 = 1 << 6,
        SLOT_8 = 1 << 7,
    }
    /// <summary>
    /// Set from m_ID only at the end of a successful Parse. When a row fails, it keeps its earlier
    /// value, which is 0 on a fresh instance.
    /// </summary>
    public int ID = 0;
    /// <summary>
    /// Property types below 100 are plain indexes into BasePropertyType. Values from 100 up are the
    /// same range shifted by 100, as Parse checks.
    /// </summary>
    public const int PROPERTY_TYPE_SPLIT_LINE = 100;
    /// <summary>
    /// One ID column plus 8 slots, each with 3 timing/dependency columns and 3 type/value pairs: 1
    /// + 8 * 9 = 73.
    /// </summary>
    private const uint count = 1 + 8 * (3 + 3 * 2);
    public uint m_ID = 0;
    /// <summary>
    /// These three arrays receive copies of the 8-slot arrays below at the end of Parse. CopyTo
    /// needs BattleBody.MAX_PLAYER_FIGHTING_NUM to be at least 8, or it throws and the row fails.
    /// </summary>
    public uint[] mTime = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    public uint[] mDepend = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    public uint[] mDependTime = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    public LineupPair[] m_LinePair = new LineupPair[8];
    public uint[] m_uPrepareTime = new uint[8];
    public uint[] m_uPreRely = new uint[8];
    public uint[] m_uPreRelyTime = new uint[8];

    public override int  GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return count;
    }

    /// <summary>
    /// Tests whether bit nSelfPos is set in m_uPreRely[nRelyPos]. For example, with m_uPreRely[2] =
    /// 5 (bits 0 and 2), IsRelayPos(0, 2) and IsRelayPos(2, 2) are true and IsRelayPos(1, 2) is
    /// false. Both positions must be below 8, as the assert states.
    /// </summary>
    public bool IsRelayPos(uint nSelfPos, uint nRelyPos)
    {
        Validatable.Assert(nSelfPos < 8 && nRelyPos < 8);

        int oneBit = 1;
        int flagRely = (int)m_uPreRely[nRelyPos];
        int flagSelf = oneBit << (int)nSelfPos;
        if((flagRely & flagSelf) > 0)
        {
            return true;
        }

        return false;
    }

    //解析一行数据到结构体
    public override bool Parse( string[] fields )
    {
        try
        {
            m_ID = System.UInt32.Parse(fields[0]);
            // nArrayIndex is incremented before each read, so the first slot starts at fields[1]
            // and slot i occupies fields[1 + 9i] to fields[9 + 9i].
            uint nArrayIndex = 0;
            for (uint i = 0; i < 8; i++)
            {
                uint nTime      = System.UInt32.Parse(fields[++nArrayIndex]);
                m_uPrepareTime[i] = nTime;
                uint nPreRely   = System.UInt32.Parse(fields[++nArrayIndex]);
                m_uPreRely[i] = nPreRely;
                uint nPreTime   = System.UInt32.Parse(fields[++nArrayIndex]);
                m_uPreRelyTime[i] = nPreTime;

                for(uint j = 0; j < 3; j++)
                {
                    int iProp = 0; //属性类型
                    // int.TryParse leaves 0 when the text does not parse, and that 0 passes the
                    // range check below as property type 0. The value read further down behaves
                    // the same way.
                    int.TryParse(fields[++nArrayIndex], out iProp);

                    // With N = BasePropertyType.ePROYERTY_NUMBER, accepted types are 0 to N - 1
                    // and 100 to 99 + N. For example, with N = 10, types 7 and 107 pass, while -1,
                    // 12 and 110 fail.
                    if (iProp < DeployField.PROPERTY_TYPE_SPLIT_LINE)
                    {
                        if (!(iProp < (int)BasePropertyType.ePROYERTY_NUMBER && iProp >= 0))
                        {
                            Debug.LogError("{DeployField.Parse}解析失败 !(iProp < BasePropertyType.ePROYERTY_NUMBER && iProp >= 0) ");
                            // Returning here skips the copies at the end, so ID, mTime, mDepend
                            // and mDependTime keep their earlier values while earlier slots are
                            // already written.
                            return false;
                        }
                    }
                    else
                    {
                        if (!(iProp < DeployField.PROPERTY_TYPE_SPLIT_LINE + (int)BasePropertyType.ePROYERTY_NUMBER))
                        {
                            Debug.LogError("{DeployField.Parse}解析失败 !(iProp < PROPERTY_TYPE_SPLIT_LINE + BasePropertyType.ePROYERTY_NUMBER) ");
                            return false;
                        }
                    }
                    m_LinePair[i].m_AttPair[j].m_PropType = iProp;
                    
                    int.TryParse(fields[++nArrayIndex], out m_LinePair[i].m_AttPair[j].m_PropValue);

                }
            }
            ID = (int)m_ID;
            m_uPrepareTime.CopyTo(mTime,0);
            m_uPreRely.CopyTo(mDepend,0);
            m_uPreRelyTime.CopyTo(mDependTime,0);

        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates each of the eight LineupPair entries before Parse writes m_AttPair values into them.
    /// </summary>
    public DeployField()
    {
        //初始化队形
        for (int i = 0; i < m_LinePair.Length; i++)
        {
            m_LinePair[i] = new LineupPair();
        }
    }
}
//-----------------------------------------------------------
public class DropListField : Field
{
    /// <summary>
    /// 30 entries of 4 columns plus the ID column: 121.
    /// </summary>
    private static uint count = 30 * 4 + 1;

    public int mID;

    /// <summary>
    /// Sum of probability over the entries kept. For example, with entries of probability 10 and 20
    /// before an item ID of -1, it ends at 30.
    /// </summary>
    public int mMaxDropSum;
    /// <summary>
    /// Counts the entries added, so on a fresh instance it equals mDropItem.Count after Parse.
    /// </summary>
    public int mMaxInvalidItemCount;

    public class DropItem
    {
        public byte dropType;
        public int itemID;
        public int num;
        public int probability;
    }

    public List<DropItem> mDropItem = new List<DropItem>();

    public override int GetKey()
    {
        return mID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            mID = System.Int32.Parse(fields[nIndex++]);
            // Each entry reads type, item ID, count and probability in that order, and entry i
            // starts at fields[1 + 4i].
            for (int i = 0; i < 30; ++i)
            {
                DropItem tmpDrop = new DropItem();
                tmpDrop.dropType = (byte)System.Int32.Parse(fields[nIndex++]);
                tmpDrop.itemID = System.Int32.Parse(fields[nIndex++]);
                if (tmpDrop.itemID == -1) //-1标识结束
                {
                    // The stop comes after the type and item ID columns are read but before count
                    // and probability, and the -1 entry itself is not added. With no -1, all 30
                    // entries are read.
                    break;
                }
                tmpDrop.num = System.Int32.Parse(fields[nIndex++]);
                tmpDrop.probability = System.Int32.Parse(fields[nIndex++]);
                mMaxDropSum += tmpDrop.probability;
                ++mMaxInvalidItemCount;
                mDropItem.Add(tmpDrop);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

//-----------------------------------------------------------
//九宫格商店字段

public class DynamicShopField : Field
{
    //商品类型
    public enum SellType
    {
        /// <summary>
        /// Money is 0, Item is 1 and Equip is 2, matching the integer in column 4 that Parse casts.
        /// </summary>
        Money,      //金钱
        Item,       //道具
        Equip       //装备
    }

    /// <summary>
    /// 11 columns, read in order 0 to 10 through nIndex.
    /// </summary>
    const uint count = 11;
    
    public int mShopIndex;//商店编号
    public ShopType mShopType;//商店类型
    public CurrencyType mNeedMoneyType;//货币类型
    public int mNeedMoneyCount;//需要货币
    public SellType mSellType;//商品类型
    public int mBindNum;//绑定数量
    public int mSellID; //商品ID
    public int mRandom; //权重
    public int mMinBuyLevel;//可购买最小等级
    public int mMaxBuyLevel;//可购买最大等级
    public string mTips;//提示

    public override int GetKey()
    {
        return mShopIndex;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            mShopIndex = System.Int32.Parse(fields[nIndex++]);
            // Casting an int to an enum does not check that the value is defined. An unknown
            // number is stored as is rather than failing the row.
            mShopType = (ShopType)(System.Int32.Parse(fields[nIndex++]));
            mNeedMoneyType = (CurrencyType)(System.Int32.Parse(fields[nIndex++]));
            mNeedMoneyCount = System.Int32.Parse(fields[nIndex++]);
            mSellType = (SellType)(System.Int32.Parse(fields[nIndex++]));
            mBindNum = System.Int32.Parse(fields[nIndex++]);
            mSellID = System.Int32.Parse(fields[nIndex++]);
            mRandom = System.Int32.Parse(fields[nIndex++]);
            mMinBuyLevel = System.Int32.Parse(fields[nIndex++]);
            mMaxBuyLevel = System.Int32.Parse(fields[nIndex++]);
            mTips = fields[nIndex++];
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
};

//-----------------------------------------------------------
//EndlessField.cs
public class EndlessField : Field
{
    /// <summary>
    /// Nine columns, of which Parse reads only 0, 4, 6, 7 and 8.
    /// </summary>
    const uint count = 9;

    public int miStepID;
    public int miRegularAwardMoneyType;//定额奖金货币类型
    public int[] mRegularAwardEndless;//无尽模式使用，定额奖金
    public int miEndlessMoneyNum;//无尽模式使用，币数
    public string mstrBoxModelPath;
    
    public override int GetKey()
    {
        return miStepID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            miStepID = System.Int32.Parse(fields[0]);
            miRegularAwardMoneyType = int.Parse(fields[4]);
            // Column 6 holds '|'-separated integers, one per array slot, so "100|200|300" gives
            // {100, 200, 300}. Unlike CommanderTalkField, empty pieces are not skipped, so a
            // doubled or trailing '|' makes int.Parse throw and the row fail.
            string[] aitemcount = fields[6].Split('|');
            mRegularAwardEndless = new int[aitemcount.Length];
            for (int i = 0; i < aitemcount.Length; i++)
            {
                mRegularAwardEndless[i] = int.Parse(aitemcount[i]);
            }
            miEndlessMoneyNum = System.Int32.Parse(fields[7]);
            mstrBoxModelPath = fields[8];
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;

    }
}

//-----------------------------------------------------------
//EnterFubenCostField.cs
public class EnterFubenCostField : Field
{
    /// <summary>
    /// Five columns keyed by the map ID in column 0, read in declaration order.
    /// </summary>
    const uint count = 5;

    public int miFubenMapID;//副本ID
    public int miCostItemType;//扣除道具类型
    public int miCostItemNum;//扣除道具数量
    public int miCostMoneyType;//扣除金钱类型
    public int miCostMoneyNum;//扣除金币单次数量

    public override int GetKey()
    {
        return miFubenMapID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            miFubenMapID = System.Int32.Parse(fields[0]);
            miCostItemType = System.Int32.Parse(fields[1]);
            miCostItemNum = System.Int32.Parse(fields[2]);
            miCostMoneyType = System.Int32.Parse(fields[3]);
            miCostMoneyNum = System.Int32.Parse(fields[4]);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
//-----------------------------------------------------------
//EquipTable.cs
public class EquipField : Field
{
    //装备ID
    public int mEquipID;
    //装备类型
    public int mEquipType;
    //基础值与浮动值
    public ushort mShoot;
    /// <summary>
    /// Each of the nine attributes is a ushort base value followed by an EquipRandAttr filled from
    /// three columns: probability, min and max.
    /// </summary>
    public EquipRandAttr mShootFluctuate = new EquipRandAttr();
    public ushort mMiss;
    public EquipRandAttr mMissFluctuate = new EquipRandAttr();
    public ushort mAttack;
    public EquipRandAttr mAttackFluctuate = new EquipRandAttr();
    public ushort mDefence;
    public EquipRandAttr mDefenceFluctuate = new EquipRandAttr();
    public ushort mShield;
    public EquipRandAttr mShieldFluctuate = new EquipRandAttr();
    public ushort mSpeed;
    public EquipRandAttr mSpeedFluctuate = new EquipRandAttr();
    public ushort mCrit;
    public EquipRandAttr mCritFluctuate = new EquipRandAttr();
    public ushort mCritDamage;
    public EquipRandAttr mCritDamageFluctuate  = new EquipRandAttr();
    public ushort mVampire;
    public EquipRandAttr mVampireFluctuate = new EquipRandAttr();
    //打孔数量
    public int mHoleNum;
    //使用等级
    public int mUseLevel;
    public int mSkillID;
    public int mFeatureSkillID;
    public int mArentpoint;
    public int mIsArenaequip;
	public int mSkillPool;
    public string mEquipName;
	public string mColor;
    //装备颜色(品质)
    public EquipColorLevel mColorType;
    public string mEquipAltasName;
    //装备图标
    public string mImageName;
    //装备描述
    public string mEquipDesc;
    //金钱
    public int mMoney;
    //装备等级
    public string mEquipGradeLv;
    //是否显示在装备图鉴 控制屏蔽 1表示可以显示
    public int mIsEquiphandbook;
    public string mOutPutTips;
    public int mGoToId;
    public int mHandBookId;

    /// <summary>
    /// 2 leading columns, 9 attributes of 4 columns, then 19 more: 57 in all, columns 0 to 56.
    /// </summary>
    private static uint count = 2 + (9 * 4) + 19;
	
	public override int GetKey()
	{
		return mEquipID;
	}

    public override uint GetCount()
    {
		return count;
	}
	
	//解析一行数据到结构体
    public override bool Parse(string[] fields)
    {
        try
        {
            mEquipID = System.Int32.Parse(fields[0]);
            mEquipType = System.Int32.Parse(fields[1]);
            // Attribute k (Shoot = 0 through Vampire = 8) starts at column 2 + 4k. For example,
            // Crit (k = 6) reads its base from column 26 and its range from 27 to 29. UInt16.Parse
            // fails the row on negative values or values above 65535.
            mShoot = System.UInt16.Parse(fields[2]);
            mShootFluctuate.mProbability = System.Int32.Parse(fields[3]);
            mShootFluctuate.mMinValue = System.Int32.Parse(fields[4]);
            mShootFluctuate.mMaxValue = System.Int32.Parse(fields[5]);
            mMiss = System.UInt16.Parse(fields[6]);
            mMissFluctuate.mProbability = System.Int32.Parse(fields[7]);
            mMissFluctuate.mMinValue = System.Int32.Parse(fields[8]);
            mMissFluctuate.mMaxValue = System.Int32.Parse(fields[9]);
            mAttack = System.UInt16.Parse(fields[10]);
            mAttackFluctuate.mProbability = System.Int32.Parse(fields[11]);
            mAttackFluctuate.mMinValue = System.Int32.Parse(fields[12]);
            mAttackFluctuate.mMaxValue = System.Int32.Parse(fields[13]);
            mDefence = System.UInt16.Parse(fields[14]);
            mDefenceFluctuate.mProbability = System.Int32.Parse(fields[15]);
            mDefenceFluctuate.mMinValue = System.Int32.Parse(fields[16]);
            mDefenceFluctuate.mMaxValue = System.Int32.Parse(fields[17]);
            mShield = System.UInt16.Parse(fields[18]);
            mShieldFluctuate.mProbability = System.Int32.Parse(fields[19]);
            mShieldFluctuate.mMinValue = System.Int32.Parse(fields[20]);
            mShieldFluctuate.mMaxValue = System.Int32.Parse(fields[21]);
            mSpeed = System.UInt16.Parse(fields[22]);
            mSpeedFluctuate.mProbability = System.Int32.Parse(fields[23]);
            mSpeedFluctuate.mMinValue = System.Int32.Parse(fields[24]);
            mSpeedFluctuate.mMaxValue = System.Int32.Parse(fields[25]);
            mCrit = System.UInt16.Parse(fields[26]);
            mCritFluctuate.mProbability = System.Int32.Parse(fields[27]);
            mCritFluctuate.mMinValue = System.Int32.Parse(fields[28]);
            mCritFluctuate.mMaxValue = System.Int32.Parse(fields[29]);
            mCritDamage = System.UInt16.Parse(fields[30]);
            mCritDamageFluctuate.mProbability = System.Int32.Parse(fields[31]);
            mCritDamageFluctuate.mMinValue = System.Int32.Parse(fields[32]);
            mCritDamageFluctuate.mMaxValue = System.Int32.Parse(fields[33]);
            mVampire = System.UInt16.Parse(fields[34]);
            mVampireFluctuate.mProbability = System.Int32.Parse(fields[35]);
            mVampireFluctuate.mMinValue = System.Int32.Parse(fields[36]);
            mVampireFluctuate.mMaxValue = System.Int32.Parse(fields[37]);
            mHoleNum = System.Int32.Parse(fields[38]);
            mUseLevel = System.Int32.Parse(fields[39]);
            mSkillID = System.Int32.Parse(fields[40]);
            mFeatureSkillID = System.Int32.Parse(fields[41]);
            // Column order here differs from declaration order: mMoney is column 42, between
            // mFeatureSkillID and mArentpoint.
            mMoney = System.Int32.Parse(fields[42]);
            mArentpoint = System.Int32.Parse(fields[43]);
            mIsArenaequip = System.Int32.Parse(fields[44]);
            mSkillPool = System.Int32.Parse(fields[45]);
            mEquipName = fields[46];
            // The colour level is cast from column 47, and the colour text comes from the separate
            // column 48.
            mColorType = (EquipColorLevel)(System.Int32.Parse(fields[47]));
            mColor = fields[48];
            mEquipAltasName = Game.LanguageText + "/" + fields[49];
            mImageName = fields[50];
            mEquipDesc = fields[51];
            mEquipGradeLv = fields[52];
            mIsEquiphandbook = System.Int32.Parse(fields[53]);
            mOutPutTips = fields[54];
            mGoToId = System.Int32.Parse(fields[55]);
            mHandBookId = System.Int32.Parse(fields[56]);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
	}
    
}
