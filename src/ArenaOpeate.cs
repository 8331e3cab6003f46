/*
 * Holds the arena's static client data: the paged top list, four opponent tiers, the drawn
 * challenger list, the player's own entry and the top five. The list setters clear the held list
 * and refill it, so outside references to a list stay attached. The top list can be saved to and
 * restored from a per-player text file, and GetCRC sums one 20-entry page. BuildChallengerList and
 * BuildChallengerListEx fill ChallengerList from the tiers, and ProcBuildEvent sets attempt counts
 * when the arena building is built or upgraded.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ArenaOpeate
{
    /// <summary>
    /// Orders entries by ascending mRank.
    /// </summary>
    static Comparison<ArenaStruct> mRankComparison = delegate(ArenaStruct a, ArenaStruct b)
    {
        return a.mRank.CompareTo(b.mRank);
    };

	/// <summary>
	/// Top list stored in pages of 20: page p, index i lives at p * 20 + i.
	/// </summary>
	static List<SimpleArenaStruct>  mTopDataList = new List<SimpleArenaStruct>();
    public static List<SimpleArenaStruct> TopList
    {
        set 
        {
	        mTopDataList.Clear();
            foreach(SimpleArenaStruct info in value)
            {
                mTopDataList.Add(info);
            }
        }

        get { return mTopDataList;  }
    }

    static List<ArenaStruct>  mChallengerList = new List<ArenaStruct>();
    public static List<ArenaStruct> ChallengerList
    {
        get { return mChallengerList; }

        set 
        {
            ChallengerList.Clear();
            foreach(ArenaStruct info in value)
            {
                ChallengerList.Add(info);
            }
        }
    }

    static List<ArenaStruct>  mChallenger1 = new List<ArenaStruct>();
    public static List<ArenaStruct> Challenger1
    {
        get { return mChallenger1; }
        set
        {
            mChallenger1.Clear();
            foreach(ArenaStruct info in value)
            {
                mChallenger1.Add(info);
            }
        }
    }

    static List<ArenaStruct>  mChallenger2 = new List<ArenaStruct>();
    public static List<ArenaStruct> Challenger2
    {
        get { return mChallenger2; }
        set 
        {
            mChallenger2.Clear();
            foreach(ArenaStruct info in value)
            {
                mChallenger2.Add(info);
            }
        }
    }

    static List<ArenaStruct>  mChallenger3 = new List<ArenaStruct>();
    public static List<ArenaStruct> Challenger3
    {
        get { return mChallenger3; }

        set
        {
            mChallenger3.Clear();
            foreach(ArenaStruct info in value)
            {
                mChallenger3.Add(info);
            }
        }
    }

    static List<ArenaStruct>  mChallenger4 = new List<ArenaStruct>();
    public static List<ArenaStruct> Challenger4
    {
        set
        {
            mChallenger4.Clear();
            foreach(ArenaStruct info in value)
            {
                mChallenger4.Add(info);
            }
        }

        get { return mChallenger4; }
    }

    static ArenaStruct  mSlefArenaData = new ArenaStruct();
    public static ArenaStruct SelfData
    {
        set { value.CopyTo(mSlefArenaData); }
        get { return mSlefArenaData; }
    }

    static List<SimpleArenaStruct> mTopPlayerList = new List<SimpleArenaStruct>();
    public static List<SimpleArenaStruct> TopPlayerList
    {
        set 
        {
             mTopPlayerList.Clear();
            foreach(SimpleArenaStruct info in value)
            {
                mTopPlayerList.Add(info);
            }
        }
        get { return mTopPlayerList; }
    }

    //顶部五个玩家
    static List<ArenaStruct> mTopListFive = new List<ArenaStruct>();
    public static List<ArenaStruct> TopListFive
    {
        set 
        {
            mTopListFive.Clear();
            foreach(ArenaStruct info in value)
            {
                mTopListFive.Add(info);
            }
        }
        get { return mTopListFive; }
    }

    //修改顶部排行的某个数据
    public static void ModiyTopListByPage(int nPage, int nIndex, SimpleArenaStruct data)
    {
        // For example, page 2, index 3 gives 43. If the list holds 43 or fewer entries, the data
        // is appended at the end rather than placed at 43; otherwise it is copied into the
        // existing entry.
        int nPos = nPage * 20 + nIndex;
        if (nPos >= mTopDataList.Count)
        {
            TopList.Add(data);
        }
        else
        {
            data.CopyTo(mTopDataList[nPos]);
        }
    }

    //保存所有数据到文件
    public static void SaveTopDataToFile()
    {
        //写入到文件中
        string szFileTop = GameConfig.ApplicationDataPath + "/" + Player.PlayerBase.mszName + "01.c";
        // The file is deleted and rewritten: a count line, then five lines per entry in the order
        // GUID, level, rank, battle value, name.
        if (File.Exists(szFileTop))
        {
            File.Delete(szFileTop);
        }
        StreamWriter outfileTop = new StreamWriter(szFileTop);

        outfileTop.WriteLine(mTopDataList.Count);
        for (int i = 0; i < mTopDataList.Count; i++)
        {
            outfileTop.WriteLine(mTopDataList[i].mGUID);
            outfileTop.WriteLine(mTopDataList[i].mLevel);
            outfileTop.WriteLine(mTopDataList[i].mRank);
            outfileTop.WriteLine(mTopDataList[i].mBattleValue);
            outfileTop.WriteLine(mTopDataList[i].mszName);
        }
        outfileTop.Flush();
        outfileTop.Close();
    }

    //读取数据
    public static void ReadTopListData()
    {
        // A list already in memory takes precedence over the file.
        if (mTopDataList.Count > 0)
        {
            return;
        }

        //从文件中读取
        string szFileTop = GameConfig.ApplicationDataPath + "/" + Player.PlayerBase.mszName + "01.c";
        if (!File.Exists(szFileTop))
        {
            return;
        }
        StreamReader outfileTop = new StreamReader(szFileTop);

        // Lines are read back in the order SaveTopDataToFile writes them; level and rank parse as
        // byte and short, so Parse throws on values outside those ranges.
        int nTopCount = int.Parse(outfileTop.ReadLine());
        for (int i = 0; i < nTopCount; i++)
        {
            SimpleArenaStruct info = new SimpleArenaStruct();
            info.mGUID = uint.Parse(outfileTop.ReadLine());
            info.mLevel = byte.Parse(outfileTop.ReadLine());
            info.mRank = short.Parse(outfileTop.ReadLine());
            info.mBattleValue = uint.Parse(outfileTop.ReadLine());
            info.mszName = outfileTop.ReadLine();
            mTopDataList.Add(info);
        }
        outfileTop.Close();
    }

    //获取CRC
    public static uint GetCRC(int nPage)
    {
        // Sums GUID, rank, level, battle value and a hash of the name over entries page*20 to
        // page*20+19, stopping at the list end; a page past the end yields 0.
        uint nCRC = 0;
        int nBegin = nPage * 20;
        int nEnd = (nPage + 1) * 20;
        for(int i = nBegin; i < mTopDataList.Count && i < nEnd; ++i)
        {
            nCRC += mTopDataList[i].mGUID;
            nCRC += (uint)mTopDataList[i].mRank;
            nCRC += (uint)mTopDataList[i].mLevel;
            nCRC += mTopDataList[i].mBattleValue;
            nCRC += GameTool.MyCRC(mTopDataList[i].mszName);
        }

        return nCRC;
    }

    //初始化竞技场次数
    public static void  ProcBuildEvent(PLAYER_EVENT type, int nParam0, int nParam1, int nParam2)
    {
        // Building type 12 being built sets attempts to the table count of its highest level and
        // records today as the reset day, so CheckArenaCount finds no reset due today.
        if (type == PLAYER_EVENT.EVENT_BUILDINT && nParam0 == 12)
        {
            int nLv = HomeData.GetBuildHighestLvByType(12);
            ArenaBuildField build = Table<ArenaBuildField>.GetField(nLv);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
                GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, build.mNum);

            int nCurDay = GameTool.GetDayCount(Player.GetCurServerTime());
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_RESETDAY.mIndex,
                GameMD.MD_ARENA_RESETDAY.mStart, GameMD.MD_ARENA_RESETDAY.mLen, (uint)nCurDay);
        }
        else if (type == PLAYER_EVENT.EVENT_BUILDLV && nParam0 == 12)
        {
            int nCurLv = nParam1;

            ArenaBuildField curBuild = Table<ArenaBuildField>.GetField(nCurLv);
            uint nAddCount = 0;
            // An upgrade adds only the difference between the new and previous levels' counts;
            // e.g. 15 at level 3 and 12 at level 2 add 3, while level 1 adds nothing.
            if (nCurLv > 1)
            {
                nAddCount = curBuild.mNum;
                ArenaBuildField lastBuild = Table<ArenaBuildField>.GetField(nCurLv - 1);
                nAddCount = curBuild.mNum - lastBuild.mNum;
            }

            int nCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
                GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
                GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, (uint)nCount + nAddCount);
        }
    }

    //生成挑战者队列
    public static void BuildChallengerList()
    {
        //生成挑战列表，保证每个档次要有一个对象,如果第四档位没有，那么从第三档位中取
        ChallengerList.Clear();

        //第一档位
        int nRandSeed = UnityEngine.Random.Range(0, Challenger1.Count);
        // One random entry from each of tiers one to three; the indexing needs each of these tiers
        // to hold at least one entry.
        ArenaStruct data = Challenger1[nRandSeed];
        ChallengerList.Add(data);

        //第二档位
        nRandSeed = UnityEngine.Random.Range(0, Challenger2.Count);
        data = Challenger2[nRandSeed];
        ChallengerList.Add(data);

        //第三档位
        nRandSeed = UnityEngine.Random.Range(0, Challenger3.Count);
        data = Challenger3[nRandSeed];
        ChallengerList.Add(data);

        // Without a fourth tier, the entry after the tier-three pick is taken with wrap-around:
        // with 3 entries and pick 2, that is index 0. A single-entry tier three yields the same
        // opponent twice.
        if (Challenger4.Count <= 0)
        {
            //表示没有第四档位
            int nPos = (nRandSeed + 1) % Challenger3.Count;
            data = Challenger3[nPos];
            ChallengerList.Add(data);
        }
        else
        {
            nRandSeed = UnityEngine.Random.Range(0, Challenger4.Count);
            data = Challenger4[nRandSeed];
            ChallengerList.Add(data);
        }

        ChallengerList.Sort(mRankComparison);
    }

    /// <summary>
    /// Scratch pool used by BuildChallengerListEx and rebuilt on each call.
    /// </summary>
    static List<ArenaStruct>  mChallengerAll = new List<ArenaStruct>();
    //生成挑战者队列
    public static void BuildChallengerListEx()
    {
        //将所有挑战者组合
        mChallengerAll.Clear();
        ChallengerList.Clear();

        // Tier one is deduplicated with List.Contains and tiers two to four by equal mRank, so a
        // rank that appears in several tiers enters the pool once.
        for (int i = 0; i < Challenger1.Count; i++)
        {
            if (mChallengerAll.Contains(Challenger1[i]))
            {
                continue;
            }
            mChallengerAll.Add(Challenger1[i]);
        }
        for (int i = 0; i < Challenger2.Count; i++)
        {
            ArenaStruct data = Challenger2[i];
            ArenaStruct ranData = mChallengerAll.Find((ArenaStruct arenadata) =>
            {
                if (arenadata.mRank == data.mRank)
                {
                    return true;
                }
                return false;
            });
            if (ranData == null)
            {
                mChallengerAll.Add(data);
            }
        }
        for (int i = 0; i < Challenger3.Count; i++)
        {
            ArenaStruct data = Challenger3[i];
            ArenaStruct ranData = mChallengerAll.Find((ArenaStruct arenadata) =>
            {
                if (arenadata.mRank == data.mRank)
                {
                    return true;
                }
                return false;
            });
            if (ranData == null)
            {
                mChallengerAll.Add(data);
            }
        }
        for (int i = 0; i < Challenger4.Count; i++)
        {
            ArenaStruct data = Challenger4[i];
            ArenaStruct ranData = mChallengerAll.Find((ArenaStruct arenadata) =>
            {
                if (arenadata.mRank == data.mRank)
                {
                    return true;
                }
                return false;
            });
            if (ranData == null)
            {
                mChallengerAll.Add(data);
            }
        }

        //生成挑战列表，保证每个档次要有一个对象,如果第四档位没有，那么从第三档位中取
        int nAllCount = mChallengerAll.Count;
        // An empty pool gives Random.Range(0, 0) = 0 and the loop adds nothing, leaving
        // ChallengerList empty.
        int nRandSeed = UnityEngine.Random.Range(0, nAllCount);

        // Takes four consecutive entries (fewer when the pool is smaller) from a random start with
        // wrap-around.
        for (int i = 0; i < 4 && i < nAllCount; i++)
        {
            // E.g. with 6 entries and start 4, the picks are 4, 5, 0, 1.
            int nPos = (nRandSeed + i) % nAllCount;
            ChallengerList.Add(mChallengerAll[nPos]);
        }

        ChallengerList.Sort(mRankComparison);
    }
}
