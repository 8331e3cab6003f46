/*
 * Drives story events defined in StoryField rows. Most trigger methods scan the table for the
 * first row that matches a game event and whose ID is above the player's saved progress. PlayStory
 * checks that row and may switch to the Story state, and Excue shows its UI, sets the camera and
 * fires StoryBegin. NotifyPlayFinish ends a story: it either chains to mNextStoryID or, at the end
 * of the chain, reports to the server, saves progress and leaves the Story state. A delayed story
 * interrupts the current one, and PlayDelayStory and ProcDelayStory switch the shared
 * mIsDelayStory, mCurStoryID and mDelayStoryID.
 */
using UnityEngine;

public class StoryManager
{
    public delegate void OnStoryBegin();
    public static OnStoryBegin StoryBegin = null;

    public delegate void OnStoryEnd();
    public static OnStoryEnd StoryEnd = null;

    /// <summary>
    /// A non-delayed story that finishes resets this to -1. NotifyPlayFinish ignores any value of 0
    /// or below.
    /// </summary>
    public static int mCurStoryID = 0;                //表示当前播放的剧情id
    /// <summary>
    /// Set while a delayed story plays. ProcDelayStory resets it to -1.
    /// </summary>
    public static int mDelayStoryID = 0;

    //保存状态名
    private static string[] mStateName = { "Home", "Navigate" };

    /// <summary>
    /// Makes LoadSotryAnimation read mDelayStoryID instead of mCurStoryID. PlayDelayStory sets it
    /// and ProcDelayStory clears it.
    /// </summary>
    public static bool mIsDelayStory = false;

    /// <summary>
    /// 检查能否触发剧情
    /// </summary>
    /// <param name="nStoryID"></param>
    /// <returns></returns>
    private static bool CheckCondition(int nStoryID)
    {
        // A story passes only if its row exists, its ID is above the saved progress and its level
        // requirement is met (-1 means no requirement). For example, with progress 4, story 4 is
        // rejected and story 5 passes if the player's level is high enough.
        StoryField Field = Table<StoryField>.GetField(nStoryID);
        if (Field == null)
        {
            return false;
        }

        if (nStoryID <= Player.PlayerBase.mnStoryID)            //如果需要播放的剧情ID <= 已播放剧情ID  不播放
        {
            return false;
        }

        if (Field.mPlayerLevel != -1 && Field.mPlayerLevel > Player.PlayerBase.muLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 触发剧情事件
    /// </summary>
    /// <param name="nStoryID"></param>
    private static void Excue(int nStoryID, bool isdelay)
    {
        StoryField Field = Table<StoryField>.GetField(nStoryID);
        if (Field == null)
        {
            Debug.LogError("剧情获取失败");
            return;
        }

        // A delayed story must not overwrite mCurStoryID, because ProcDelayStory still needs the
        // interrupted story's ID.
        if (isdelay)
        {
            mDelayStoryID = nStoryID;
        }
        else
        {
            mCurStoryID = nStoryID;
        }

        // Type 3 goes through the curtain. LoadSotryAnimation is a parameterless callback and
        // reads mDelayStoryID during a delayed story, otherwise mCurStoryID.
        if (Field.mEventType == 3)
        {
            if (Curtain.IsShow == true)
            {
                LoadSotryAnimation();
            }
            else
            {
                Curtain.ShowCurtain(new Curtain.CurtainCallBack(LoadSotryAnimation));
            }
        }
        else
        {
            // Other types show the prefab named in the row straight away.
            LoadStoryUI(Field.mPrefabName);
        }


        // Type 5 pauses the battle, and NotifyPlayFinish resumes it with BattleContinue.
        if (Field.mEventType == 5)
        {
            BattlePlayer.BattlePause(string.Empty + nStoryID);
        }


        // Type 1 clears the UI camera to transparent black. All other types clear depth only,
        // which is also restored at the end of a story chain.
        if (Field.mEventType == 1)
        {
            Game.UICameraTransform.camera.clearFlags = CameraClearFlags.SolidColor;
            Game.UICameraTransform.camera.backgroundColor = new Color(0, 0, 0, 0);
        }
        else
        {
            Game.UICameraTransform.camera.clearFlags = CameraClearFlags.Depth;
        }

        // Only stories 1 and 5 start looping background music.
        if (nStoryID == 1)
            PlayBackSound.Play(PlayBackSound.BackSoundType.Story1, true);
        else if (nStoryID == 5)
            PlayBackSound.Play(PlayBackSound.BackSoundType.Story2, true);

        PlatformUtil.TrackEventWithLabel("Story", nStoryID.ToString());

        // Listeners run after the story UI has been requested.
        if (StoryBegin != null)
        {
            StoryBegin();
        }
    }

    //info:从文件中播放剧情
    public static void PlayStory(int nStoryID)
    {
        if (!CheckCondition(nStoryID))
        {
            return;
        }
        StoryField Field = Table<StoryField>.GetField(nStoryID);
        // The story itself does not run here. The ID is stored for StoryGameState, whose loader
        // calls PlayStory again once the current state is Story, so this branch is skipped the
        // second time.
        if (Field.mIsChangeState == 1 && GameState.Current.GetName() != "Story")   //情节一转场，需切换状态
        {
            GameState.ChangeState("Story");
            StoryGameState.SetCurPlayStoryID(nStoryID);
            return;
        }
        // The skip button appears for every type except 2, 4 and 5.
        if (Field.mEventType != 2 && Field.mEventType != 4 && Field.mEventType != 5)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.SkipButtonPath, 0);
        }

        Excue(nStoryID, false);                 //触发该剧情
    }

    /// <summary>
    /// 播放结束，通知服务器，处理下一步
    /// </summary>
    /// <param name="isdelay"></param>
    public static void NotifyPlayFinish(bool isdelay)
    {
        // Nothing is playing: the value is 0 at start and -1 after a finished story.
        if (mCurStoryID <= 0)
        {
            return;
        }

        int playID = 0;
        if (!isdelay)
        {
            playID = mCurStoryID;
        }
        else
        {
            playID = mDelayStoryID;
        }
        StoryField nextfield = Table<StoryField>.GetField(playID);
        if (nextfield == null)
        {
            return;
        }

        // A delayed story resumes the interrupted one. A normal story is marked finished with -1.
        if (isdelay)
        {
            ProcDelayStory();
        }
        else
        {
            mCurStoryID = -1;
        }

        if (nextfield.mEventType == 5)
        {
            BattlePlayer.BattleContinue(string.Empty);
        }

        // Chained stories go straight to Excue, which bypasses CheckCondition and the skip button.
        // Excue then sets mCurStoryID again.
        if (nextfield.mNextStoryID != -1)
        {
            Excue(nextfield.mNextStoryID, false);                 //触发该剧情
        }

        //通知服务器去更新
        if (!isdelay && nextfield.mNextStoryID == -1)
        {
            // The story whose ID matches the SetName config value is not reported to the server
            // here.
            if (nextfield.ID != (int)GameConfigField.GetValue(GameConfigKeys.SetName))
            {
                CSUpDateStory xmsg = new CSUpDateStory();           //通知服务器，剧情结束
                xmsg.StoryID = (ushort)playID;
                Player.SendMessage(xmsg, Player.GameSession);
            }

            // At the end of a non-delayed chain the camera is reset. If the game is in the Story
            // state, it leaves to the row's mGameState or else to the initial state.
            Game.UICameraTransform.camera.clearFlags = CameraClearFlags.Depth;
            if (GameState.Current.GetName() == "Story")
            {
                if (nextfield.mIsChangeState == 1 && nextfield.mGameState != string.Empty)
                {
                    GameState.ChangeState(nextfield.mGameState);
                }
                else
                {
                    GameState.ChangeState(SettingMgr.GetGameInitState());
                }
            }

            StorySkip.DestoryPrefab();
            // Saving the progress makes every trigger skip this story and all lower IDs from now
            // on.
            Player.PlayerBase.mnStoryID = (ushort)nextfield.ID;
        }

        // These checks run for delayed and chained stories as well.
        if (nextfield.ID == (int)GameConfigField.GetValue(GameConfigKeys.SetName))
        {
            UIMgr.GetInstence().ShowUI(PathConfig.NewResetNameUI);

        }

        if (nextfield.ID == (int)GameConfigField.GetValue(GameConfigKeys.StartGuidance))
        {
            GuidanceManager.ChangeStateGuidance(GameState.Current.GetName());
        }
        if (StoryEnd != null)
        {
            StoryEnd();
        }
    }

    //播放延时触发的剧情
    public static void PlayDelayStory()
    {
        // The delayed story comes from the current story's row, so a story must be playing.
        StoryField Field = Table<StoryField>.GetField(mCurStoryID);
        if (Field == null)
        {
            return;
        }
        mIsDelayStory = true;           //开启延时剧情标志
        // The flag is set before Excue so that a curtain callback loads the delayed story's
        // prefab.
        Excue(Field.mDelayStoryID, true);

        // The interrupted story is frozen: a type 3 animation stops and a type 4 battle pauses.
        if (Field.mEventType == 3)
        {
            StoryAnimation.Stop();
        }
        else if (Field.mEventType == 4)
        {
            BattlePlayer.BattlePause(string.Empty + mCurStoryID + " mIsDelayStory=" + mIsDelayStory);
        }
        Debug.Log("延时触发的剧情 Play ID:" + mCurStoryID);
    }

    //延时触发的剧情播放完毕后销毁
    public static void ProcDelayStory()
    {
        Debug.Log("延时剧情播放完毕销毁 Destroy ID:" + mCurStoryID);
        // Undoes PlayDelayStory for the interrupted story: a type 3 animation plays again, and
        // type 4 and type 5 battles continue.
        StoryField Field = Table<StoryField>.GetField(mCurStoryID);
        if (Field != null && Field.mEventType == 3)
        {
            StoryAnimation.Play();
        }
        else if (Field.mEventType == 4)
        {
            BattlePlayer.BattleContinue(string.Empty);
        }
        else if (Field.mEventType == 5)
        {
            BattlePlayer.BattleContinue(string.Empty);
        }
        mIsDelayStory = false;           //关闭延时剧情标识
        mDelayStoryID = -1;
    }

    //进入地图的情节
    public static bool ChangeMapStory(int nMapID)
    {
        // Picks the first row, in table order, for this map with no monster (-1) and an ID above
        // the saved progress. It returns true when that row's mIsChangeState is positive, and
        // false when no row matches.
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mMapID != nMapID || story.mMonsterID != -1 )
            {
                continue;
            }
            if (story.ID > Player.PlayerBase.mnStoryID)
            {
                PlayStory(story.ID);
                return story.mIsChangeState>0;
            }
        }
        return false;
    }

    //离开副本的情节,只有通过副本才播放,需要客户端验证
    public static void LeaveFubenStory(int nMapID)
    {
        // Only rows whose finish map matches count, and only when the player has at least one star
        // on that map.
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mFinishMapID <= 0 || story.mFinishMapID != nMapID)
            {
                continue;
            }
            if (story.ID > Player.PlayerBase.mnStoryID && FubenMgr.GetStarByFubenMapID(nMapID)>0)
            {
                PlayStory(story.ID);
                return;
            }
        }
    }

    //触发建造情节
    public static void BuildLevelStory(uint nBuildID)
    {
        // Unlike the other scans, a missing building, a missing BulidField row or too low a level
        // ends the whole search instead of trying the next row. The level checked is the
        // BulidField row's mLevel.
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mBuildID == -1 || story.mBuildID != nBuildID)
            {
                continue;
            }
            BuildingArchive build = HomeData.GetBuildByID(story.mBuildID);
            if (build == null)
            {
                Debug.Log("建筑物不存在");
                return;
            }
            BulidField bf = Table<BulidField>.GetField(story.mBuildID);
            if (bf == null)
            {
                Debug.Log("建筑表中不存在");
                return;
            }
            if (story.mBuildLevel > bf.mLevel)
            {
                Debug.Log("建筑等级不足");
                return;
            }

            if (story.ID > Player.PlayerBase.mnStoryID)
            {
                PlayStory(story.ID);
                return;
            }
        }

    }

    //打怪掉落关卡
    public static void MonsterDieStory(int IsExitFuben)
    {
        // A target ID of 0 means there is no monster to match. A row's mFlag must also equal
        // IsExitFuben.
        int monsterID = Player.TargetID;
        if (monsterID == 0)
        {
            return;
        }

        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mMonsterID != monsterID)
            {
                continue;
            }
            if (story.mFlag != IsExitFuben)
            {
                continue;
            }
            if (story.ID > Player.PlayerBase.mnStoryID)
            {
                PlayStory(story.ID);
                return;
            }
        }
    }


    //切换状态的剧情
    public static void ChangeStateStory(string statename)
    {
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mStateID == -1 )
            {
                continue;
            }
            // mStateID indexes mStateName, so only 0 and 1 can match.
            if (statename != mStateName[story.mStateID])
            {
                continue;
            }
            // A row whose guidance step has not yet been reached stops the whole scan.
            if (story.mGuidanceID != -1)
            {
                if (Player.PlayerBase.mGuidanceID < story.mGuidanceID)
                {
                    return;
                }
            }
            if (story.ID > Player.PlayerBase.mnStoryID)
            {
                PlayStory(story.ID);
                return;
            }
        }
    }

    //升级剧情
    public static void LevelUpStory()
    {
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            // Takes the first unplayed row whose level requirement is met. Rows without a
            // requirement (-1) are skipped.
            if (story.mPlayerLevel == -1 || story.mPlayerLevel > Player.PlayerBase.muLevel)
            {
                continue;
            }
            if (story.ID > Player.PlayerBase.mnStoryID )
            {
                PlayStory(story.ID);
                return;
            }
        }
        return;
    }

    //引导结束剧情
    public static void GuidanceOver(int aiGuidanceID)
    {
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mGuidanceID == -1 )
            {
                continue;
            }

            if (story.mGuidanceID != aiGuidanceID)
                continue;

            if (story.ID > Player.PlayerBase.mnStoryID)
            {
                PlayStory(story.ID);
                return;
            }
        }
    }

    //进入战斗对话
    public static void StoryEnterBattle(int nMapID, int nMonsterIndex)
    {
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mMapID == nMapID && story.mMonsterID == nMonsterIndex)//#重新加入一个monsterindex的变量来区分多个情节对应
            {
                if (story.ID > Player.PlayerBase.mnStoryID)
                {
                    // Instead of calling PlayStory, this spawns a BattleDialogLoad object with the
                    // story ID and the row's delay time.
                    GameObject objectHolder = new GameObject("BattleDialog");
                    objectHolder.AddComponent<BattleDialogLoad>();
                    objectHolder.GetComponent<BattleDialogLoad>().StoryID = story.ID;
                    objectHolder.GetComponent<BattleDialogLoad>().DealyTime = story.mDelayTime;
                    return;
                }
            }
        }
    }

    //判断是否发生情节
    public static void StoryBattlePosReady(int nMapID, int nMonsterIndex, int nPos)
    {
        foreach (StoryField story in Table<StoryField>.GetElemAt())
        {
            if (story.mMapID == nMapID && story.mTriggerPos == nPos && story.mMonsterID == nMonsterIndex)
            {
                if (story.ID > Player.PlayerBase.mnStoryID)
                {
                    // Rows with a delay type are not started here.
                    if (story.mDelayType != 0)
                    {
                        return;
                    }
                    PlayStory(story.ID);
                    return;
                }
            }
        }
    }

    public static void LoadStoryUI(string strdir)
    {
        UIMgr.GetInstence().ShowUI(strdir);
    }

    public static void LoadSotryAnimation()
    {
        // Chooses the delayed ID while mIsDelayStory is set, matching what Excue recorded.
        StoryField Field = Table<StoryField>.GetField(mIsDelayStory ? mDelayStoryID : mCurStoryID);
        LoadStoryUI(Field.mPrefabName);
    }

    //战斗一开始
    public static void BattleBegin()
    {
        if (GameState.Current.GetName() == "Home")
        {
            return;
        }
        // Battle stories never run in Home. They run only on fuben maps and not during playback
        // from file, and use the dead-monster count as the monster index.
        if (FubenMgr.IsFubenMap(Player.PlayerBase.miMapID)&& !BattlePlayer.mIsFormFilePlay)
        {
            StoryEnterBattle(Player.PlayerBase.miMapID, FubenMgr.GetDieMonsterCount());
        }
    }

    //海上跳关卡
    public static void BattleShipReady(int aiIdx)
    {
        if (GameState.Current.GetName() == "Home")
        {
            return;
        }
        if (FubenMgr.IsFubenMap(Player.PlayerBase.miMapID) && !BattlePlayer.mIsFormFilePlay)
        {
            StoryBattlePosReady(Player.PlayerBase.miMapID, FubenMgr.GetDieMonsterCount(), aiIdx);
        }
    }
}
