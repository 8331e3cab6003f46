/*
 * Keeps two static in-memory lists of battle records, one for arena and one for mining, and
 * mirrors them to Unity PlayerPrefs. Incoming records are copied, deduplicated by mIndex, sorted
 * newest first by mTime and trimmed to ten. Saving flattens each record into many keys through a
 * tree of Save helpers; each key is built from the player GUID, a list tag, the slot number and
 * per-field suffixes. The Read helpers walk the same tree with the same suffixes and the same
 * array lengths to fill a fresh record, and the loaded batch is then merged back through the Add
 * methods. Arena and mining run identical code over separate lists and key tags.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRecordOperator
{
    /// <summary>
    /// Arena records, ordered newest first after any Add call and capped there at ten entries;
    /// being static, one list is shared by every caller.
    /// </summary>
    static List<BTRecordArchive> mBtArenaRecord = new List<BTRecordArchive>();
    /// <summary>
    /// Mining records, kept under the same ordering and ten-entry cap as the arena list but saved
    /// under their own key tag.
    /// </summary>
    static List<BTRecordArchive> mBtMiningRecord = new List<BTRecordArchive>(); 

    /// <summary>
    /// Returns the live list rather than a copy, so changes made through it bypass the
    /// deduplication, sorting and cap that AddArenaBTR applies.
    /// </summary>
    public static List<BTRecordArchive> BtArenaRecord
    {
        get { return mBtArenaRecord; }
    }

    public static List<BTRecordArchive> BtMiningRecord
    {
        get { return mBtMiningRecord; }
    }

    #region Battle Record Operator

    /// <summary>
    /// Merges a batch into the arena list. Each input is copied into a new BTRecordArchive through
    /// CopyTo, so the list holds its own object rather than the caller's. Any stored record with
    /// the same mIndex is removed first, so the newest arrival for an index wins. An empty batch
    /// still re-sorts and trims the existing list.
    /// </summary>
    public static void AddArenaBTR(List<BTRecordArchive> ArenaRecordList)
    {
        foreach (BTRecordArchive btArchive in ArenaRecordList)
        {
            BTRecordArchive record = new BTRecordArchive();
            btArchive.CopyTo(record);
            // 删除相同索引的Record   
            DelArenaBTR(record.mIndex);
            mBtArenaRecord.Add(record);
        }

        // 按从晚到早的顺序排序,如果战报超过10个则删除最早的战报
        mBtArenaRecord.Sort((BTRecordArchive a1, BTRecordArchive a2) =>
        {
           // Comparing a2 to a1 reverses the natural order and gives descending mTime; times 5, 9,
           // 7 become 9, 7, 5.
           return a2.mTime.CompareTo(a1.mTime);
        }
        );
        // After the sort the oldest records sit at the end, so repeatedly removing the last index
        // drops them. With 12 records the loop runs twice and discards the two smallest mTime
        // values.
        while (mBtArenaRecord.Count > 10)
        {
            int nIndex = mBtArenaRecord.Count - 1;
            mBtArenaRecord.Remove(mBtArenaRecord[nIndex]);
        }
    }

    /// <summary>
    /// Removes the first arena record whose mIndex equals nIndex and does nothing if none match.
    /// The break right after Remove is required, because continuing a foreach over a List after
    /// changing it makes the enumerator throw InvalidOperationException.
    /// </summary>
    static void DelArenaBTR(int nIndex)
    {
        foreach (BTRecordArchive record in mBtArenaRecord)
        {
            if (nIndex == record.mIndex)
            {
                mBtArenaRecord.Remove(record);
                break;
            }
        }
    }

    /// <summary>
    /// Applies the same merge as AddArenaBTR to the mining list: copy each input, drop any stored
    /// record with the same mIndex, add, sort by descending mTime and trim to the ten newest.
    /// </summary>
    public static void AddMiningBTR(List<BTRecordArchive> MiningRecordList)
    {
        foreach (BTRecordArchive btArchive in MiningRecordList)
        {
            BTRecordArchive record = new BTRecordArchive();
            btArchive.CopyTo(record);
            DelMiningBTR(record.mIndex);
            mBtMiningRecord.Add(record);
        }

        mBtMiningRecord.Sort((BTRecordArchive a1, BTRecordArchive a2) =>
        {
            return a2.mTime.CompareTo(a1.mTime);
        }
        );
        while (mBtMiningRecord.Count > 10)
        {
            int nIndex = mBtMiningRecord.Count - 1;
            mBtMiningRecord.Remove(mBtMiningRecord[nIndex]);
        }
    }

    /// <summary>
    /// Mining counterpart of DelArenaBTR; here too the break after Remove keeps the foreach from
    /// stepping on a modified list.
    /// </summary>
    static void DelMiningBTR(int nIndex)
    {
        foreach (BTRecordArchive record in mBtMiningRecord)
        {
            if (nIndex == record.mIndex)
            {
                mBtMiningRecord.Remove(record);
                break;
            }
        }
    }

    /// <summary>
    /// Writes each arena record to slot i, where i is its position in the list; after an Add the
    /// list is newest first, so slot 0 then holds the latest battle. The slot key joins the player
    /// GUID, the tag ArenaBtrIndex and i, so GUID 42 and i 3 give 42ArenaBtrIndex3. Every field key
    /// of that record is this string plus a suffix.
    /// </summary>
    public static void SaveArenaBTRToFile()
    {
        string strKey = string.Empty;
        int nTest = 10001;
        for (int i = 0; i < mBtArenaRecord.Count; i ++ )
        {
            strKey = Player.PlayerBase.muGUID.ToString() + "ArenaBtrIndex" + i.ToString();
            PlayerPrefs.SetString(strKey, strKey);
            // The read methods load a slot only when GetInt on this slot key returns 10001, so
            // this value and the check in ReadArenaBTRFormFile must stay equal.
            PlayerPrefs.SetInt(strKey, nTest);
            // All field keys hang off the slot key, so a slot's data and its marker share one
            // prefix.
            SaveBtRecord(strKey, mBtArenaRecord[i]);
        }
    }

    /// <summary>
    /// Mining counterpart of SaveArenaBTRToFile, using the tag MiningBtrIndex so the two lists are
    /// written to separate slots.
    /// </summary>
    public static void SaveMinintBTRToFile()
    {
        string strKey = string.Empty;
        int nTest = 10001;
        for (int i = 0; i < mBtMiningRecord.Count; i++)
        {
            strKey = Player.PlayerBase.muGUID.ToString() + "MiningBtrIndex" + i.ToString();
            PlayerPrefs.SetString(strKey, strKey);
            PlayerPrefs.SetInt(strKey, nTest);
            SaveBtRecord(strKey, mBtMiningRecord[i]);
        }
    }

    /// <summary>
    /// Probes slots 0 to 9 for the current player, rebuilds each valid slot into a new record and
    /// merges the batch through AddArenaBTR. Records already in memory therefore stay, and any with
    /// a matching mIndex are replaced. Missing slots are skipped, and a slot whose marker is not
    /// 10001 is deleted rather than loaded.
    /// </summary>
    public static void ReadArenaBTRFormFile()
    {
        string strKey = string.Empty;
        List<BTRecordArchive> BtArenaRecordList = new List<BTRecordArchive>();
        // Ten matches the cap kept by the Add methods.
        for (int i = 0; i < 10; i ++)
        {
            strKey = Player.PlayerBase.muGUID.ToString() + "ArenaBtrIndex" + i.ToString(); 
            if(!PlayerPrefs.HasKey(strKey))
                continue;

            int nTest = PlayerPrefs.GetInt(strKey, 0);
            if (nTest != 10001)
            {
                // With the slot key gone, later reads skip this slot at the HasKey check.
                PlayerPrefs.DeleteKey(strKey); 
            }
            else
            {
                BTRecordArchive btrArchive = new BTRecordArchive();
                // ReadBtRecord fills the freshly constructed record in place.
                ReadBtRecord(strKey, btrArchive);
                BtArenaRecordList.Add(btrArchive);
            }
        }
        // Runs even when no slot was valid; an empty batch then only re-sorts and trims the
        // in-memory list.
        AddArenaBTR(BtArenaRecordList);
    }

    /// <summary>
    /// Mining counterpart of ReadArenaBTRFormFile, probing the ten MiningBtrIndex slots and merging
    /// through AddMiningBTR.
    /// </summary>
    public static void ReadMiningBTRFormFile()
    {
        string strKey = string.Empty;
        List<BTRecordArchive> BtMiningRecordList = new List<BTRecordArchive>();
        for (int i = 0; i < 10; i++)
        {
            strKey = Player.PlayerBase.muGUID.ToString() + "MiningBtrIndex" + i.ToString();
            if (!PlayerPrefs.HasKey(strKey))
                continue;

            int nTest = PlayerPrefs.GetInt(strKey, 0);
            if (nTest != 10001)
            {
                PlayerPrefs.DeleteKey(strKey); 
            }
            else
            {
                BTRecordArchive btrArchive = new BTRecordArchive();
                ReadBtRecord(strKey, btrArchive);
                BtMiningRecordList.Add(btrArchive);
            }
        }
        AddMiningBTR(BtMiningRecordList);
    }


    // ---------------------save--------------------------

    static void SaveBtRecord(string strKey, BTRecordArchive Btrecord)
    {
        // Suffixes 100 to 106 hold the header fields as decimal strings. ReadBtRecord parses each
        // one back with the matching type, such as uint.Parse for mTime and byte.Parse for mType,
        // so changing a field's type means changing both sides.
        PlayerPrefs.SetString(strKey + "100", Btrecord.mTime.ToString());
        PlayerPrefs.SetString(strKey + "101", Btrecord.mType.ToString());
        // The name passes through GameTool.GetStringByUnicodeStr here and through
        // GetUnicodeStrByString on read, so the two conversions must stay a round-trip pair.
        PlayerPrefs.SetString(strKey + "102", GameTool.GetStringByUnicodeStr(Btrecord.mszName));
        PlayerPrefs.SetString(strKey + "103", Btrecord.mMiningID.ToString());
        PlayerPrefs.SetString(strKey + "104", Btrecord.mParam.ToString());
        PlayerPrefs.SetString(strKey + "105", Btrecord.mRandSeed.ToString());
        PlayerPrefs.SetString(strKey + "106", Btrecord.mIndex.ToString());
        // The attack side and then the defence side are flattened under suffixes 107 to 118. Each
        // suffix is handed to a helper as its own prefix, and ReadBtRecord uses the identical
        // suffix text for the same part, so any change must be made on both sides together.
        BG_PvpBattleBody tempBodys = Btrecord.mRecord.mAttackData.mBodys;
        SaveBRTTeam(strKey + "BRT_Attack107", tempBodys);
        CommanderArchive tempCommander = Btrecord.mRecord.mAttackData.mBodys.mTroopAttData.mCommander;
        SaveBRTCommander(strKey + "BRT_Attack108", tempCommander);
        ShipMemory tempMainShip = Btrecord.mRecord.mAttackData.mMainShip;
        SaveBRTMainShip(strKey + "109", tempMainShip);
        tempBodys = Btrecord.mRecord.mDefenceData.mBodys;
        SaveBRTTeam(strKey + "BRT_Def110", tempBodys);
        tempCommander = Btrecord.mRecord.mDefenceData.mBodys.mTroopAttData.mCommander;
        SaveBRTCommander(strKey + "BRT_Def111", tempCommander);
        tempMainShip = Btrecord.mRecord.mDefenceData.mMainShip;
        SaveBRTMainShip(strKey + "112", tempMainShip);
        SaveBTRTalent(strKey + "BRT_Attack113", Btrecord.mRecord.mAttackData.mTalent);
        SaveBTRTalent(strKey + "BRT_Def114", Btrecord.mRecord.mDefenceData.mTalent);
        SaveBTREquip(strKey + "BRT_Attack115", Btrecord.mRecord.mAttackData.mBodys.mTroopAttData.mEquipList);
        SaveBTREquip(strKey + "BRT_Def116", Btrecord.mRecord.mDefenceData.mBodys.mTroopAttData.mEquipList);
        SaveTroopStrengthenData(strKey + "BRT_Def117", Btrecord.mRecord.mAttackData.mBodys.mTroopStrengthen);
        SaveTroopStrengthenData(strKey + "BRT_Def118", Btrecord.mRecord.mDefenceData.mBodys.mTroopStrengthen);
    }

    /// <summary>
    /// Stores one side's team. Suffixes 1 and 2 hold the main ship index and m_FubenBuff, then a
    /// running counter from 3 numbers the entries of m_EnemyDataID, m_nStarID and m_TopLvList in
    /// that order. Where each array starts depends on the lengths before it: with 5 enemy IDs and 5
    /// star IDs, the enemies use 3 to 7, the stars use 8 to 12, and the top levels begin at 13.
    /// </summary>
    static void SaveBRTTeam(string strKey, BG_PvpBattleBody tempBodys)
    {
        PlayerPrefs.SetString(strKey + "1", tempBodys.m_MainShipIndex.ToString());
        PlayerPrefs.SetString(strKey + "2", tempBodys.mTroopAttData.m_FubenBuff.ToString());
        int nNum = 3;
        for (int i = 0; i < tempBodys.m_EnemyDataID.Length; i++)
        {
            PlayerPrefs.SetString(strKey + nNum.ToString(), tempBodys.m_EnemyDataID[i].ToString());
            ++nNum;
        }
        for (int i = 0; i < tempBodys.mTroopAttData.m_nStarID.Length; i++)
        {
            // Star IDs and top levels are written with SetInt rather than SetString, and
            // ReadBRTTeam reads them with GetInt, so these keys must keep the int type.
            PlayerPrefs.SetInt(strKey + nNum.ToString(), tempBodys.mTroopAttData.m_nStarID[i]);
            ++nNum;
        }
        for (int i = 0; i < tempBodys.mTroopAttData.m_TopLvList.Length; i++)
        {
            PlayerPrefs.SetInt(strKey + nNum.ToString(), tempBodys.mTroopAttData.m_TopLvList[i]);
            ++nNum;
        }
    }

    /// <summary>
    /// Scalar stats take suffixes 1 to 14. From 15 a counter numbers the battle-eye entries as
    /// attribute ID and value pairs, then the skills as ID, type and active triples. With 3 eye
    /// entries the eye keys run from 15 to 20 and the first skill starts at 21, so ReadBRTCommander
    /// must see the same mBattleEyeAttr length to find the skills.
    /// </summary>
    static void SaveBRTCommander(string strKey, CommanderArchive commander)
    {
        PlayerPrefs.SetString(strKey + "1", commander.muCommanderType.ToString());
        PlayerPrefs.SetString(strKey + "2", commander.mAttack.ToString());
        PlayerPrefs.SetString(strKey + "3", commander.mAttackGrowth.ToString());
        PlayerPrefs.SetString(strKey + "4", commander.mDefence.ToString());
        PlayerPrefs.SetString(strKey + "5", commander.mDefGrowth.ToString());
        PlayerPrefs.SetString(strKey + "6", commander.mShield.ToString());
        PlayerPrefs.SetString(strKey + "7", commander.mShieldGrowth.ToString());
        PlayerPrefs.SetString(strKey + "8", commander.mCommand.ToString());
        PlayerPrefs.SetString(strKey + "9", commander.mCommandGrowth.ToString());
        PlayerPrefs.SetString(strKey + "10", commander.mEyeLock.ToString());
        PlayerPrefs.SetString(strKey + "11", commander.mParam.ToString());
        PlayerPrefs.SetString(strKey + "12", commander.mUpGradeLv.ToString());
        PlayerPrefs.SetString(strKey + "13", commander.muLevel.ToString());
        PlayerPrefs.SetString(strKey + "14", commander.muExp.ToString());
        int nNum = 15;
        for (int i = 0; i < commander.mBattleEyeAttr.Length; i++)
        {
            PlayerPrefs.SetString(strKey + nNum.ToString(), commander.mBattleEyeAttr[i].mAttrID.ToString());
            ++nNum;
            PlayerPrefs.SetString(strKey + nNum.ToString(), commander.mBattleEyeAttr[i].mValue.ToString());
            ++nNum;
        }

        for (int i = 0; i < commander.mSkillList.Length; i++)
        {
            PlayerPrefs.SetString(strKey + nNum.ToString(), commander.mSkillList[i].m_uSkillID.ToString());
            ++nNum;
            PlayerPrefs.SetString(strKey + nNum.ToString(), commander.mSkillList[i].m_uSkillType.ToString());
            ++nNum;
            PlayerPrefs.SetString(strKey + nNum.ToString(), commander.mSkillList[i].m_IsActive.ToString());
            ++nNum;
        }
    }

    /// <summary>
    /// Ship type takes suffix 1. Attributes, skills and equip skills then share one counter from 2,
    /// but each adds its own text tag, so a skill key is prefix + Skill + n, where n continues
    /// after the last attribute number. With 4 attributes, those use Attrs2 to Attrs5 and the first
    /// skill is Skill6.
    /// </summary>
    static void SaveBRTMainShip(string strKey, ShipMemory mainship)
    {
        PlayerPrefs.SetString(strKey + "1", mainship.m_Type.ToString());
        int nIndex = 2;

        for (int i = 0; i < mainship.m_Prop.m_Attrs.Length; i++)
        {
            PlayerPrefs.SetString(strKey + "Attrs" + nIndex.ToString(), mainship.m_Prop.m_Attrs[i].ToString());
            ++nIndex;
        }

        for (int i = 0; i < mainship.m_Skill.Length; i++)
        {
            PlayerPrefs.SetString(strKey + "Skill" + nIndex.ToString(), mainship.m_Skill[i].ToString());
            ++nIndex;
        }

        for (int i = 0; i < mainship.m_EquipSkill.Length; i++)
        {
            PlayerPrefs.SetString(strKey + "EquipSkill" + nIndex.ToString(), mainship.m_EquipSkill[i].ToString());
            ++nIndex;
        }
    }

    // --Read ----------------------------------------------
    static void ReadBtRecord(string strKey, BTRecordArchive Btrecord)
    {
        // Each header field is overwritten only when its key exists, so a missing key leaves the
        // value the record had on construction. A key whose text does not fit the target type
        // makes Parse throw FormatException or OverflowException, which propagates out of the
        // read.
        string strtmp = strKey + "100";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mTime = uint.Parse(PlayerPrefs.GetString(strKey + "100"));
        }
        strtmp = strKey + "101";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mType = byte.Parse(PlayerPrefs.GetString(strKey + "101"));
        }
        strtmp = strKey + "102";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mszName = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(strKey + "102"));
        }
        strtmp = strKey + "103";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mMiningID = uint.Parse(PlayerPrefs.GetString(strKey + "103"));
        }
        strtmp = strKey + "104";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mParam = int.Parse(PlayerPrefs.GetString(strKey + "104"));
        }
        strtmp = strKey + "105";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mRandSeed = uint.Parse(PlayerPrefs.GetString(strKey + "105"));
        }
        strtmp = strKey + "106";
        if (PlayerPrefs.HasKey(strtmp))
        {
            Btrecord.mIndex = byte.Parse(PlayerPrefs.GetString(strKey + "106"));
        }

        // The nested parts are filled in place through references reached from Btrecord, so
        // mRecord, both sides' data and their arrays must already exist on a new BTRecordArchive.
        // The suffixes repeat those used by SaveBtRecord one for one.
        BG_PvpBattleBody tempBodys = Btrecord.mRecord.mAttackData.mBodys;
        ReadBRTTeam(strKey + "BRT_Attack107", tempBodys);
        CommanderArchive tempCommander = Btrecord.mRecord.mAttackData.mBodys.mTroopAttData.mCommander;
        ReadBRTCommander(strKey + "BRT_Attack108", tempCommander);
        ShipMemory tempMainShip = Btrecord.mRecord.mAttackData.mMainShip;
        ReadBRTMainShip(strKey + "109", tempMainShip);
        tempBodys = Btrecord.mRecord.mDefenceData.mBodys;
        ReadBRTTeam(strKey + "BRT_Def110", tempBodys);
        tempCommander = Btrecord.mRecord.mDefenceData.mBodys.mTroopAttData.mCommander;
        ReadBRTCommander(strKey + "BRT_Def111", tempCommander);
        tempMainShip = Btrecord.mRecord.mDefenceData.mMainShip;
        ReadBRTMainShip(strKey + "112", tempMainShip);
        ReadBTRTalent(strKey + "BRT_Attack113", Btrecord.mRecord.mAttackData.mTalent);
        ReadBTRTalent(strKey + "BRT_Def114", Btrecord.mRecord.mDefenceData.mTalent);
        ReadBTREquip(strKey + "BRT_Attack115", Btrecord.mRecord.mAttackData.mBodys.mTroopAttData.mEquipList);
        ReadBTREquip(strKey + "BRT_Def116", Btrecord.mRecord.mDefenceData.mBodys.mTroopAttData.mEquipList);
        ReadTroopStrengthenData(strKey + "BRT_Def117", Btrecord.mRecord.mAttackData.mBodys.mTroopStrengthen);
        ReadTroopStrengthenData(strKey + "BRT_Def118", Btrecord.mRecord.mDefenceData.mBodys.mTroopStrengthen);
    }

    /// <summary>
    /// Mirrors SaveBRTTeam and sizes every loop by the target's own array lengths. The counter
    /// starts at 3 and advances even when a key is missing, so later entries still line up with the
    /// positions they were saved at.
    /// </summary>
    static void ReadBRTTeam(string strKey, BG_PvpBattleBody tempBodys)
    {
        string strTime = strKey + "1";
        if (PlayerPrefs.HasKey(strTime))
        {
            tempBodys.m_MainShipIndex = byte.Parse(PlayerPrefs.GetString(strKey + "1"));
        }
        strTime = strKey + "2";
        if (PlayerPrefs.HasKey(strTime))
        {
            tempBodys.mTroopAttData.m_FubenBuff = uint.Parse(PlayerPrefs.GetString(strKey + "2"));
        }
        int nNum = 3;
        for (int i = 0; i < tempBodys.m_EnemyDataID.Length; i++)
        {
            strTime = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                tempBodys.m_EnemyDataID[i] = uint.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
        }
        for (int i = 0; i < tempBodys.mTroopAttData.m_nStarID.Length; i++)
        {
            strTime = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                tempBodys.mTroopAttData.m_nStarID[i] = PlayerPrefs.GetInt(strTime);
            }
            ++nNum;
        }
        for (int i = 0; i < tempBodys.mTroopAttData.m_TopLvList.Length; i++)
        {
            strTime = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                // The cast narrows the stored int to ushort; in the default unchecked context,
                // values outside 0 to 65535 wrap instead of failing.
                tempBodys.mTroopAttData.m_TopLvList[i] = (ushort)PlayerPrefs.GetInt(strTime);
            }
            ++nNum;
        }
    }

    /// <summary>
    /// Reverses SaveBRTCommander, parsing each stat into its own width: mAttack is read as uint but
    /// mAttackGrowth as byte, so growth text above 255 throws OverflowException. The counter from
    /// 15 advances past absent keys, which keeps the skill triples aligned behind the eye pairs.
    /// </summary>
    static void ReadBRTCommander(string strKey, CommanderArchive commander)
    {
        string strtmp = strKey + "1";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.muCommanderType = uint.Parse(PlayerPrefs.GetString(strKey + "1"));
        }
        strtmp = strKey + "2";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mAttack = uint.Parse(PlayerPrefs.GetString(strKey + "2"));
        }
        strtmp = strKey + "3";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mAttackGrowth = byte.Parse(PlayerPrefs.GetString(strKey + "3"));
        }
        strtmp = strKey + "4";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mDefence = uint.Parse(PlayerPrefs.GetString(strKey + "4"));
        }
        strtmp = strKey + "5";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mDefGrowth = byte.Parse(PlayerPrefs.GetString(strKey + "5"));
        }
        strtmp = strKey + "6";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mShield = uint.Parse(PlayerPrefs.GetString(strKey + "6"));
        }
        strtmp = strKey + "7";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mShieldGrowth = byte.Parse(PlayerPrefs.GetString(strKey + "7"));
        }
        strtmp = strKey + "8";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mCommand = uint.Parse(PlayerPrefs.GetString(strKey + "8"));
        }
        strtmp = strKey + "9";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mCommandGrowth = byte.Parse(PlayerPrefs.GetString(strKey + "9"));
        }
        strtmp = strKey + "10";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mEyeLock = byte.Parse(PlayerPrefs.GetString(strKey + "10"));
        }
        strtmp = strKey + "11";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mParam = ushort.Parse(PlayerPrefs.GetString(strKey + "11"));
        }
        strtmp = strKey + "12";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.mUpGradeLv = byte.Parse(PlayerPrefs.GetString(strKey + "12"));
        }
        strtmp = strKey + "13";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.muLevel = ushort.Parse(PlayerPrefs.GetString(strKey + "13"));
        }
        strtmp = strKey + "14";
        if (PlayerPrefs.HasKey(strtmp))
        {
            commander.muExp = uint.Parse(PlayerPrefs.GetString(strKey + "14"));
        }
        int nNum = 15;
        for (int i = 0; i < commander.mBattleEyeAttr.Length; i++)
        {
            strtmp = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strtmp))
            {
                commander.mBattleEyeAttr[i].mAttrID = ushort.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
            strtmp = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strtmp))
            {
                commander.mBattleEyeAttr[i].mValue = ushort.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
        }

        for (int i = 0; i < commander.mSkillList.Length; i++)
        {
            strtmp = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strtmp))
            {
                commander.mSkillList[i].m_uSkillID = ushort.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
            strtmp = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strtmp))
            {
                commander.mSkillList[i].m_uSkillType = byte.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
            strtmp = strKey + nNum.ToString();
            if (PlayerPrefs.HasKey(strtmp))
            {
                commander.mSkillList[i].m_IsActive = byte.Parse(PlayerPrefs.GetString(strKey + nNum.ToString()));
            }
            ++nNum;
        }
    }

    /// <summary>
    /// Reads the ship type, then walks the Attrs, Skill and EquipSkill keys with one counter from
    /// 2, exactly as SaveBRTMainShip numbered them; array entries whose key is absent keep their
    /// current value.
    /// </summary>
    static void ReadBRTMainShip(string strKey, ShipMemory mainship)
    {
        mainship.m_Type = uint.Parse(PlayerPrefs.GetString(strKey + "1"));
        int nIndex = 2;
        string strTime = string.Empty;
        for (int i = 0; i < mainship.m_Prop.m_Attrs.Length; i++)
        {
            strTime = strKey + "Attrs" + nIndex.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                mainship.m_Prop.m_Attrs[i] = int.Parse(PlayerPrefs.GetString(strTime));
            }
            ++nIndex;
        }

        for (int i = 0; i < mainship.m_Skill.Length; i++)
        {
            strTime = strKey + "Skill" + nIndex.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                mainship.m_Skill[i] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            ++nIndex;
        }

        for (int i = 0; i < mainship.m_EquipSkill.Length; i++)
        {
            strTime = strKey + "EquipSkill" + nIndex.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                mainship.m_EquipSkill[i] = int.Parse(PlayerPrefs.GetString(strTime));
            }
            ++nIndex;
        }
    }
    #endregion

    #region Map Record Operator

    /// <summary>
    /// Writes a fixed 80 talent slots, each keyed prefix + Talent + slot and valued from
    /// Talent.GetSkillID. The count does not come from the archive, so ReadBTRTalent must use the
    /// same 80.
    /// </summary>
    static void SaveBTRTalent(string strKey, TalentArchive Talent)
    {
        for (int i = 0; i < 80; i++)
        {
            PlayerPrefs.SetString(strKey + "Talent" + i.ToString(), Talent.GetSkillID(i).ToString());
        }
    }

    /// <summary>
    /// Restores each of the 80 slots found in storage through SetSkillID, parsing the value as
    /// ushort; absent slots are left untouched.
    /// </summary>
    static void ReadBTRTalent(string strKey, TalentArchive Talent)
    {
        string strTime = string.Empty;
        for (int i = 0; i < 80; i++)
        {
            strTime = strKey + "Talent" + i.ToString();
            if (PlayerPrefs.HasKey(strTime))
            {
                Talent.SetSkillID(i, ushort.Parse(PlayerPrefs.GetString(strTime)));
            }
        }
    }

    /// <summary>
    /// Each piece of equipment i gets keys of the form prefix + i + Equip + field number, with 0 to
    /// 10 for the stats and 12 to 16 for mGemID entries 0 to 4. Because indices 0 to 4 are read
    /// directly, every mGemID here needs at least five entries.
    /// </summary>
    static void SaveBTREquip(string strKey, EquipArchive[] EquipList)
    {
        for (int i = 0; i < EquipList.Length; i++)
        {
            PlayerPrefs.SetString(strKey + i + "Equip0", EquipList[i].mEquipTabID.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip1", EquipList[i].mAttack.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip2", EquipList[i].mDefence.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip3", EquipList[i].mShield.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip4", EquipList[i].mShoot.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip5", EquipList[i].mMiss.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip6", EquipList[i].mSpeed.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip7", EquipList[i].mCrit.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip8", EquipList[i].mCritDamage.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip9", EquipList[i].mVampire.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip10", EquipList[i].mMagicAdd.ToString());
            PlayerPrefs.SetString(strKey + i + "Equip12", EquipList[i].mGemID[0].ToString());
            PlayerPrefs.SetString(strKey + i + "Equip13", EquipList[i].mGemID[1].ToString());
            PlayerPrefs.SetString(strKey + i + "Equip14", EquipList[i].mGemID[2].ToString());
            PlayerPrefs.SetString(strKey + i + "Equip15", EquipList[i].mGemID[3].ToString());
            PlayerPrefs.SetString(strKey + i + "Equip16", EquipList[i].mGemID[4].ToString());
        }
    }

    /// <summary>
    /// Rebuilds each piece in place, looping over the length of the array passed in and using the
    /// same field numbers as SaveBTREquip. mEquipTabID, mMagicAdd and the gems parse as uint, the
    /// other stats as ushort.
    /// </summary>
    static void ReadBTREquip(string strKey, EquipArchive[] EquipList)
    {
        string strTime = string.Empty;
        for (int i = 0; i < EquipList.Length; i++)
        {
            strTime = strKey + i + "Equip0";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mEquipTabID = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip1";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mAttack = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip2";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mDefence = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip3";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mShield = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip4";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mShoot = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip5";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mMiss = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip6";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mSpeed = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip7";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mCrit = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip8";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mCritDamage = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip9";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mVampire = ushort.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip10";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mMagicAdd = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip12";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mGemID[0] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip13";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mGemID[1] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip14";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mGemID[2] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip15";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mGemID[3] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
            strTime = strKey + i + "Equip16";
            if (PlayerPrefs.HasKey(strTime))
            {
                EquipList[i].mGemID[4] = uint.Parse(PlayerPrefs.GetString(strTime));
            }
        }
    }

    /// <summary>
    /// Stores a fixed 8 by 4 grid. For each i from 0 to 7, the entry from pData.GetTopLvData(i)
    /// writes its first four m_uStrengthenLv values under prefix + i + TroopStrengthen + j, which
    /// gives 32 keys per side; i 2 and j 3 end in 2TroopStrengthen3.
    /// </summary>
    static void SaveTroopStrengthenData(string strKey, TroopStrengthenData pData)
    {
        for (int i = 0; i < 8; ++i)
        {
            TroopStrengthenDataEx ex = pData.GetTopLvData(i);

            string strTimeKey = strKey + i + "TroopStrengthen";
            for (int j = 0; j < 4; ++j)
            {
                PlayerPrefs.SetString(strTimeKey + j, ex.m_uStrengthenLv[j].ToString());
            }
        }
    }

    /// <summary>
    /// Reads the same 32 keys back into the objects GetTopLvData returns, parsing each as ushort;
    /// absent keys leave that level unchanged.
    /// </summary>
    static void ReadTroopStrengthenData(string strKey, TroopStrengthenData pData)
    {
        string strTime = string.Empty;
        for (int i = 0; i < 8; ++i)
        {
            TroopStrengthenDataEx ex = pData.GetTopLvData(i);
            strTime = strKey + i + "TroopStrengthen";
            for (int j = 0; j < 4; ++j)
            {
                if (PlayerPrefs.HasKey(strTime + j))
                {
                    ex.m_uStrengthenLv[j] = ushort.Parse(PlayerPrefs.GetString(strTime + j));
                }
            }
        }
    }

    #endregion
}
