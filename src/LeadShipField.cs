/*
 * Parses a 46-column ship definition row, then builds asset paths and talent-adjusted stats from
 * it. Parse reads base stats, a skill list, four parallel type/count cost list pairs, asset names,
 * five stage item pairs and level data, using one shared column cursor. A mismatched type/count
 * pair logs an error and returns false without throwing; other bad cells throw and are logged by
 * the catch. After Parse, the directory properties join static folder roots with the parsed names,
 * and the Get methods pass base stats with the ship ID to TalentOperator.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class LeadShipField : Field
{
    public int ID;
    public int mMaxLv;
    public int mHit;
    public int mFloatHit;
    public int mMiss;
    public int mFloatMiss;
    public int mAttack;
    public int mFloatAttack;
    public int mDefence;
    public int mFloatDefence;
    public int mHP;
    public int mFloatHp;
    public int mSpeed;
    public int mFloatSpeed;
    public List<UInt32> mSkill = new List<UInt32>();
    public uint mMakeNeedTime;
    public List<OperNeedRes> mMakeNeedMoney = new List<OperNeedRes>();
    public List<OperNeedRes> mMakeNeedTool = new List<OperNeedRes>();
    public List<OperNeedRes> mUpgradeNeedMoney = new List<OperNeedRes>();
    public List<OperNeedRes> mUpgradeNeedTool = new List<OperNeedRes>();
    public uint mUpgradeBuildLv;
    public int mCommand;
    public string name;
    public string info;
    public string atlasName;
    public string spriteName;
    public string prefabName;
    public string bundleName;
    public int mNeedLevel;
    public string naviBundleDir;
    public string mIconAtlas;
    public string mIconSprite;
    public byte mIsStageLv;
    public byte mCurStageLv;
    public byte mShipLevel;
    public List<int> mStageLvItemID = new List<int>();
    public List<int> mStageLvItemCount = new List<int>();
    public int mShipRadius;
    public int mNextLvID;

    /// <summary>
    /// 15 + 18 + 13 = 46, which covers columns 0 through 45; Parse reads column 45 last.
    /// </summary>
    private static uint count = 15 + 18 + 13;
    /// <summary>
    /// Static roots are built once, when the type initializes, so mAtlasDir and mIconAtlasDir keep
    /// the Game.LanguageText value from that moment.
    /// </summary>
    private static string mDir = "Ship/";
    private static string mAtlasDir = Game.LanguageText+"/UI/Icons/Shipicon/";
    private static string mIconAtlasDir = Game.LanguageText + "/UI/Icons/Shipicon/";

    /// <summary>
    /// Last two decimal digits of the ID; for example, ID 10305 gives 5.
    /// </summary>
    public int GetLevel()
    {
        return ID % 100;
    }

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
            unsafe
            {
                // One uint cursor for the whole row; after the base stats it is set explicitly to
                // 15.
                uint index = 0;
                ID = int.Parse(fields[index++]);
                mMaxLv = int.Parse(fields[index++]);
                mHit = int.Parse(fields[index++]);
                mFloatHit = int.Parse(fields[index++]);
                mMiss = int.Parse(fields[index++]);
                mFloatMiss = int.Parse(fields[index++]);
                mAttack = int.Parse(fields[index++]);
                mFloatAttack = int.Parse(fields[index++]);
                mDefence = int.Parse(fields[index++]);
                mFloatDefence = int.Parse(fields[index++]);
                mHP = int.Parse(fields[index++]);
                mFloatHp = int.Parse(fields[index++]);
                mSpeed = int.Parse(fields[index++]);
                mFloatSpeed = int.Parse(fields[index++]);

                // Jumps to column 15; column 14 is not read by Parse.
                index = 15;
                string[] Split = new string[] { "|" };
                string skill = fields[index++];
                // Each '|' piece must be an unsigned integer, so an empty skill cell fails the
                // row.
                string[] skills = skill.Split(Split, StringSplitOptions.None);
                for (int i = 0; i < skills.Length; ++i)
                {
                    mSkill.Add(UInt32.Parse(skills[i]));
                }

                string needtype = fields[index++];
                string needcount = fields[index++];
                string[] needtypes = needtype.Split(Split, StringSplitOptions.None);
                string[] needcounts = needcount.Split(Split, StringSplitOptions.None);
                // Type and count columns are parallel: "1|2" with "100|50" yields {1,100} and
                // {2,50}. A length mismatch returns false directly, bypassing the catch, and lists
                // filled earlier in this call stay filled.
                if (needcounts.Length != needtypes.Length)
                {
                    UnityEngine.Debug.LogError("read ship money cols not equal, ID=" + ID);
                    return false;
                }
                for (int i = 0; i < needtypes.Length; ++i)
                {
                    OperNeedRes temp = new OperNeedRes();
                    temp.mType = UInt32.Parse(needtypes[i]);
                    temp.mCount = UInt32.Parse(needcounts[i]);
                    mMakeNeedMoney.Add(temp);
                }

                string toolType = fields[index++];
                string toolCount = fields[index++];
                string[] toolTypes = toolType.Split(Split, StringSplitOptions.None);
                string[] toolCounts = toolCount.Split(Split, StringSplitOptions.None);
                // Same parallel-list rule as the money columns, applied to the make tools.
                if (toolCounts.Length != toolTypes.Length)
                {
                    UnityEngine.Debug.LogError("read ship tool cols not equal, ID=" + ID);
                    return false;
                }
                for (int i = 0; i < toolTypes.Length; ++i)
                {
                    OperNeedRes temp = new OperNeedRes();
                    temp.mType = UInt32.Parse(toolTypes[i]);
                    temp.mCount = UInt32.Parse(toolCounts[i]);
                    mMakeNeedTool.Add(temp);
                }
                // Make time sits after the two make pairs, at column 20.
                mMakeNeedTime = uint.Parse(fields[index++]);

                // Reuses the locals for the upgrade money and tool pairs, in the same order and
                // with the same length checks as the make pairs.
                needtype = fields[index++];
                needcount = fields[index++];
                needtypes = needtype.Split(Split, StringSplitOptions.None);
                needcounts = needcount.Split(Split, StringSplitOptions.None);
                if (needcounts.Length != needtypes.Length)
                {
                    UnityEngine.Debug.LogError("read ship money cols not equal, ID=" + ID);
                    return false;
                }
                for (int i = 0; i < needtypes.Length; ++i)
                {
                    OperNeedRes temp = new OperNeedRes();
                    temp.mType = UInt32.Parse(needtypes[i]);
                    temp.mCount = UInt32.Parse(needcounts[i]);
                    mUpgradeNeedMoney.Add(temp);
                }

                toolType = fields[index++];
                toolCount = fields[index++];
                toolTypes = toolType.Split(Split, StringSplitOptions.None);
                toolCounts = toolCount.Split(Split, StringSplitOptions.None);
                if (toolCounts.Length != toolTypes.Length)
                {
                    UnityEngine.Debug.LogError("read ship tool cols not equal, ID=" + ID);
                    return false;
                }
                for (int i = 0; i < toolTypes.Length; ++i)
                {
                    OperNeedRes temp = new OperNeedRes();
                    temp.mType = UInt32.Parse(toolTypes[i]);
                    temp.mCount = UInt32.Parse(toolCounts[i]);
                    mUpgradeNeedTool.Add(temp);
                }
                // Column 25, right after the upgrade pairs.
                mUpgradeBuildLv = uint.Parse(fields[index++]);

                mCommand = int.Parse(fields[index++]);
                name = fields[index++];
                info = fields[index++];
                atlasName = fields[index++];
                spriteName = fields[index++];
                bundleName = fields[index++];

                mNeedLevel = int.Parse(fields[index++]);
                naviBundleDir = fields[index++];
                mIconAtlas = fields[index++];
                mIconSprite = fields[index++];
                mIsStageLv = (byte)int.Parse(fields[index++]);
                // Five fixed stage columns, each "itemID|count" with both parts required. For
                // example, "2001|3" adds 2001 to mStageLvItemID and 3 at the same position in
                // mStageLvItemCount, so the two lists stay index-aligned.
                for (int i = 0; i < 5; ++i)
                {
                    string[] str = fields[index++].Split(new char[] { '|' });
                    mStageLvItemID.Add(Int32.Parse(str[0]));
                    mStageLvItemCount.Add(Int32.Parse(str[1]));
                }
                mCurStageLv = (byte)int.Parse(fields[index++]);
                // Byte.Parse throws on values outside 0..255, which fails the row.
                mShipLevel = Byte.Parse(fields[index++]);
                // A blank or non-numeric radius leaves 0 instead of failing the row.
                int.TryParse(fields[index++], out mShipRadius);
                mNextLvID = int.Parse(fields[index++]);

                // Derived last, from the bundle path and its final segment: "Ships/Cruiser"
                // becomes "Ships/Cruiser/Cruiser".
                prefabName = bundleName + "/" + Path.GetFileName(bundleName);
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Prepends the "Ship/" root, giving for example "Ship/Ships/Cruiser/Cruiser"; the result is
    /// meaningful only after Parse has set prefabName.
    /// </summary>
    public string PrefabDir
    {
        get
        {
            return mDir + prefabName;
        }
    }

    public string BundleDir
    {
        get
        {
            return mDir + bundleName;
        }
    }

    public string NaviBundleDir
    {
        get
        {
            return mDir + naviBundleDir;
        }
    }

    /// <summary>
    /// Joins the language-prefixed icon folder fixed at type initialization with the parsed atlas
    /// name.
    /// </summary>
    public string AtlasDir
    {
        get
        {
            return mAtlasDir + atlasName;
        }
    }

    public string IconAtlasDir
    {
        get
        {
            return mIconAtlasDir + mIconAtlas;
        }
    }

    /// <summary>
    /// Passes the ship ID and base attack to TalentOperator.GetShipAttack and returns its result
    /// unchanged. GetDefence, GetShield and GetSpeed follow the same pattern with defence, HP and
    /// speed.
    /// </summary>
    public int GetAttack(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipAttack(Talent, (uint)ID, mAttack);
        return Value;
    }

    public int GetDefence(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipDef(Talent, (uint)ID, mDefence);
        return Value;
    }

    /// <summary>
    /// The shield value is derived from mHP, not from a separate shield column.
    /// </summary>
    public int GetShield(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipShield(Talent, (uint)ID, mHP);
        return Value;
    }

    /// <summary>
    /// Divides the talent-adjusted miss by 10 with integer division, so 57 gives 5; FloorToInt then
    /// receives a value that is already whole.
    /// </summary>
    public int GetMiss(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipMiss(Talent, (uint)ID, mMiss);
        return (UnityEngine.Mathf.FloorToInt(Value/10));
    }

    /// <summary>
    /// Same divide-by-10 scaling as GetMiss, applied to the hit value.
    /// </summary>
    public int GetHit(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipHit(Talent, (uint)ID, mHit);
        return (UnityEngine.Mathf.FloorToInt(Value / 10));
    }

    public int GetSpeed(TalentArchive Talent)
    {
        int Value = TalentOperator.GetShipSpeed(Talent, (uint)ID, mSpeed);
        return Value;
    }
}
